/*
 * Premium, Expansion and Free take values 0 to 2, and Custom is fixed at 4, so no member has value
 * 3.
 */
using System;

namespace BarBack.Common.Enum
{
    public enum DrinkPackType
    {
        Premium, Expansion, Free,
        Custom = 4
    }
}
