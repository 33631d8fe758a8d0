/*
 * Holds one settable score set, named as the inclusive description set, for filter execution.
 */
using BarBack.Core.Score;

namespace BarBack.Domain.Drink.Filter.Directional
{
    public class FilterExecutionContext 
    {
        public ScoreSetWithRange DescriptionInclusiveSet { get; set; }
    }
}
