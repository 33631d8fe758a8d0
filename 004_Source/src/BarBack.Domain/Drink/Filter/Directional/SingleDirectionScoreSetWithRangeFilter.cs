/*
 * Holds one direction of score sets with ranges and merges batches like the other single-direction
 * filters. A different direction or an empty filter replaces both the list and the direction, and
 * the same direction appends. Each stored entry is a new object built through the
 * ScoreSetWithRange(ScoreSetWithRange) constructor.
 */
using System.Collections.Generic;
using System.Linq;
using BarBack.Common;
using BarBack.Common.Model;
using BarBack.Core.Score;

namespace BarBack.Domain.Drink.Filter.Directional
{
    /// <summary>
    /// #nullable
    /// </summary>
    public class SingleDirectionScoreSetWithRangeFilter : SingleDirectionFilter<List<ScoreSetWithRange>>
    {
        public void Add(ScoreSetWithRange scoreSet, FilterDirection d)
        {
            Add(new List<ScoreSetWithRange>() { scoreSet }, d);
        }

        public void Add(IEnumerable<ScoreSetWithRange> scoreSets, FilterDirection d)
        {
            if (scoreSets == null)
            {
                return;
            }

            SingleDirectionScoreSetWithRangeFilter filter = new SingleDirectionScoreSetWithRangeFilter();
            // The batch is not deduplicated here; repeats are only screened against existing
            // values during the merge.
            filter.Values = new List<ScoreSetWithRange>(scoreSets);
            filter.Direction = d;

            Add(filter);
        }

        public override void Add(SingleDirectionFilter<List<ScoreSetWithRange>> filter)
        {
            if ((filter?.HasValue ?? true) == false)
            {
                return;
            }

            if (!HasValue || Direction != filter.Direction)
            {
                Values = new List<ScoreSetWithRange>(filter.Values.Select(x => new ScoreSetWithRange(x)));
                Direction = filter.Direction;
            }
            else
            {
                // Entries for which Values.Contains is true are skipped using ScoreSetWithRange's
                // equality; the rest are rebuilt as new instances and appended.
                Values.AddRange(filter.Values.Where(x => !Values.Contains(x)).Select(x => new ScoreSetWithRange(x)));
            }
        }
    }
}
