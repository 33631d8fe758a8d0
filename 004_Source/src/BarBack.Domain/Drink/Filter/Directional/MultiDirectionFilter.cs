/*
 * Base class for filters that hold an inclusive and an exclusive value set at the same time, each
 * with its own operator. A side counts as present only when its value is non-null, so an empty
 * list still counts, and HasValue is true if either side is present. Subclasses define how another
 * filter is merged in through Add.
 */
namespace BarBack.Domain.Drink.Filter.Directional
{
    /// <summary>
    /// #nullable
    /// </summary>
    public abstract class MultiDirectionFilter<T>
    {
        public abstract void Add(MultiDirectionFilter<T> filter);

        public FilterOperator InclusiveOperator { get; set; }

        public FilterOperator ExclusiveOperator { get; set; }

        public T InclusiveValues { get; set; }

        public T ExclusiveValues { get; set; }

        public bool HasValue
        {
            get
            {
                return InclusiveValues != null || ExclusiveValues != null;
            }
        }

        public bool IsInclusive
        {
            get
            {
                return InclusiveValues != null;
            }
        }

        public bool IsExclusive
        {
            get
            {
                return ExclusiveValues != null;
            }
        }

        public MultiDirectionFilter()
        {
            InclusiveOperator = FilterOperator.Or;
            ExclusiveOperator = FilterOperator.Or;
        }
    }
}
