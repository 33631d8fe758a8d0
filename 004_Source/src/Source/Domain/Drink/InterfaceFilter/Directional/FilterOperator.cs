namespace BarBack.Domain.Drink.Filter.Directional
{
    public enum FilterOperator
    {
        And,
        Or
    }
}
