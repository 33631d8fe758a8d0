using BarBack.Core.Score;

namespace BarBack.Core.Drink.Filter.Directional
{
    /// <summary>
    /// A new instance leaves DescriptionInclusiveSet null until a caller assigns a score set.
    /// </summary>
    public class FilterExecutionContext
    {
        /// <summary>
        /// Indicates that any description with a score intersection with the values of 
        /// this <see cref="ScoreSetWithRange"/> should not be included as MultiDirectionFilter
        /// values
        /// </summary>
        public ScoreSetWithRange DescriptionInclusiveSet { get; set; }
        public FilterExecutionContext()
        {
        }
    }
}
