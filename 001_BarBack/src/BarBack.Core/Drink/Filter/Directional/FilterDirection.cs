/*
 * Two values, Inclusive and Exclusive, naming a directional drink filter's direction.
 */
namespace BarBack.Core.Drink.Filter.Directional
{
    public enum FilterDirection
    {
        Inclusive,
        Exclusive
    }
}
