namespace BarBack.Domain.Drink.Filter.Directional
{
    public enum FilterDirection
    {
        Inclusive,
        Exclusive
    }
}
