using System;

namespace BarBack.Laboratory.Personal
{
    public enum PersonalDrinkSummaryPartType
    {
        /// <summary>
        /// Name is 0 and so the default; members are numbered by position.
        /// </summary>
        Name,
        Type,
        Size,

        /// <summary>
        /// A short word like Sweet, Sour, Spicy, etc.
        /// </summary>
        Flavor,
        Strength,
        Temp,

        Pack,
        Hero,
        DrinkUnit,
    }

}
