/*
 * Holds one direction of score ranges and merges batches the way the other single-direction
 * filters do. Each stored range is a new object built through the ScoreRange(ScoreRange)
 * constructor, so this filter holds its own instances rather than the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Common;
using BarBack.Core.Score;

namespace BarBack.Domain.Drink.Filter.Directional
{
    /// <summary>
    /// #nullable
    /// </summary>
    public class SingleDirectionScoreRangeFilter : SingleDirectionFilter<List<ScoreRange>>
    {
        public void Add(ScoreRange range, FilterDirection d)
        {
            Add(new List<ScoreRange>() { range }, d);
        }

        public void Add(IEnumerable<ScoreRange> ranges, FilterDirection d)
        {
            if (ranges == null)
            {
                return;
            }

            SingleDirectionScoreRangeFilter filter = new SingleDirectionScoreRangeFilter();
            filter.Values = new List<ScoreRange>(ranges);
            filter.Direction = d;

            Add(filter);
        }

        public override void Add(SingleDirectionFilter<List<ScoreRange>> filter)
        {
            if ((filter?.HasValue ?? true) == false)
            {
                return;
            }

            if (!HasValue || Direction != filter.Direction)
            {
                // On replacement every incoming range is rebuilt, so the list keeps no references
                // to the source filter's objects.
                Values = new List<ScoreRange>(filter.Values.Select(x => new ScoreRange(x)));
                Direction = filter.Direction;
            }
            else
            {
                // Ranges for which Values.Contains is true are skipped; Contains relies on
                // ScoreRange's equality, and only the remaining ranges are rebuilt and appended.
                Values.AddRange(filter.Values.Where(x => !Values.Contains(x)).Select(x => new ScoreRange(x)));
            }
        }
    }
}
