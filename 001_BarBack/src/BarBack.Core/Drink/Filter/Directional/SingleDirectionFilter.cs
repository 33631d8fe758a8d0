/*
 * Base for filters that hold one value set, one direction and one operator, which subclasses
 * combine through Add.
 */
namespace BarBack.Core.Drink.Filter.Directional
{
    public abstract class SingleDirectionFilter<T>
    {

        #region PROPERITES

        public T Values { get; set; }
        public FilterDirection Direction { get; set; }
        public FilterOperator Operator { get; set; }
        /// <summary>
        /// Set means non-null; an empty list still counts.
        /// </summary>
        public bool HasValue => Values != null;

        #endregion

        #region CONSTRUCTORS

        public SingleDirectionFilter()
        {
            // Operator defaults to Or, while Direction is not set here and keeps its enum default.
            Operator = FilterOperator.Or;
        }

        public abstract void Add(SingleDirectionFilter<T> filter);

        #endregion

    }
}
