/*
 * Holds one direction of date ranges and merges them like the other single-direction filters. A
 * new direction replaces both the list and the direction, and the same direction appends. Ranges
 * are appended as given, without removing duplicates.
 */
using System.Collections.Generic;
using BarBack.Common;
using BarBack.Common.Model;

namespace BarBack.Domain.Drink.Filter.Directional
{
    /// <summary>
    /// #nullable
    /// </summary>
    public class SingleDirectionDateRangeFilter : SingleDirectionFilter<List<DateRange>>
    {
        public void Add(DateRange range, FilterDirection d)
        {
            Add(new List<DateRange>() { range }, d);
        }

        public void Add(IEnumerable<DateRange> ranges, FilterDirection d)
        {
            if (ranges == null)
            {
                return;
            }

            SingleDirectionDateRangeFilter filter = new SingleDirectionDateRangeFilter();
            filter.Values = new List<DateRange>(ranges);
            filter.Direction = d;

            Add(filter);
        }

        public override void Add(SingleDirectionFilter<List<DateRange>> filter)
        {
            if ((filter?.HasValue ?? true) == false)
            {
                return;
            }

            if (!HasValue || Direction != filter.Direction)
            {
                Values = new List<DateRange>(filter.Values);
                Direction = filter.Direction;
            }
            else
            {
                // Example: holding Inclusion [A] and adding Inclusion [A, B] yields [A, A, B],
                // because no Contains check is made here.
                Values.AddRange(filter.Values);
            }
        }
    }
}
