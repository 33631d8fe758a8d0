/*
 * Base class for filters that hold a single value list with one direction and an operator that
 * starts as Or. HasValue is true whenever the list is non-null, even if it is empty. Subclasses
 * define merging through Add.
 */
namespace BarBack.Domain.Drink.Filter.Directional
{
    /// <summary>
    /// #nullable
    /// </summary>
    public abstract class SingleDirectionFilter<T>
    {
        public abstract void Add(SingleDirectionFilter<T> filter);

        public T Values { get; set; }

        public FilterDirection Direction { get; set; }

        public FilterOperator Operator { get; set; }

        public bool HasValue
        {
            get
            {
                return Values != null;
            }
        }

        public SingleDirectionFilter()
        {
            Operator = FilterOperator.Or;
        }
    }
}
