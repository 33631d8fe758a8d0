/*
 * Lists the theme choices: a fixed dark or light look, or Auto.
 */
using System;

namespace BarBack.Common.Enum
{
    public enum ApplicationTheme
    {
        Dark,
        Light,
        Auto
    }


}
