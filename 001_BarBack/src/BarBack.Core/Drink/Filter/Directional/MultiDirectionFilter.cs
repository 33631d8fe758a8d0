/*
 * Base for filters that hold an inclusive value set and an exclusive value set side by side, each
 * with its own operator, which subclasses combine through Add.
 */
namespace BarBack.Core.Drink.Filter.Directional
{
    public abstract class MultiDirectionFilter<T>
    {

        #region PROPERTIES

        public FilterOperator InclusiveOperator { get; set; }
        public FilterOperator ExclusiveOperator { get; set; }
        public T InclusiveValues { get; set; }
        public T ExclusiveValues { get; set; }
        /// <summary>
        /// A side counts as set when its value is non-null, even if that value is an empty list.
        /// </summary>
        public bool HasValue => InclusiveValues != null || ExclusiveValues != null;
        public bool IsInclusive => InclusiveValues != null;
        public bool IsExclusive => ExclusiveValues != null;

        #endregion

        #region CONSTRUCTORS

        public MultiDirectionFilter()
        {
            // Both operators start as Or.
            InclusiveOperator = FilterOperator.Or;
            ExclusiveOperator = FilterOperator.Or;
        }

        public abstract void Add(MultiDirectionFilter<T> filter);

        #endregion

    }

}
