/*
 * Lists the kinds of part that make up a drink summary.
 */
namespace BarBack.Domain.Laboratory.Personal
{
    public enum DrinkSummaryPartType
    {
        Name,
        Type,
        Size,
        Flavor,
        Strength,
        Temp,
        Pack,
        Hero,
        DrinkUnit
    }
}
