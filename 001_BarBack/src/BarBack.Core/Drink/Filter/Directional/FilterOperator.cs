/*
 * Two values, And and Or, for combining directional drink filters.
 */
namespace BarBack.Core.Drink.Filter.Directional
{
    public enum FilterOperator
    {
        And,
        Or
    }
}
