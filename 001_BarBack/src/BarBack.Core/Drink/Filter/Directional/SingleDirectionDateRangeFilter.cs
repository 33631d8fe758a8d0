/*
 * Holds date ranges applied in one direction and merges them through Add. A merge in the same
 * direction appends the ranges, and a merge in a different direction replaces them.
 */
using BarBack.Common.Class;
using System.Collections.Generic;

namespace BarBack.Core.Drink.Filter.Directional
{
    public class SingleDirectionDateRangeFilter : SingleDirectionFilter<List<DateRange>>
    {

        public void Add(DateRange range, FilterDirection d)
            => Add(new List<DateRange> { range }, d);

        public void Add(IEnumerable<DateRange> ranges, FilterDirection d)
        {

            if (ranges == null)
                return;

            SingleDirectionDateRangeFilter filter = new SingleDirectionDateRangeFilter();
            // Ranges are kept as given, with no deduplication here or in the merge, so the same
            // range can be stored twice.
            filter.Values = new List<DateRange>(ranges);
            filter.Direction = d;
            Add(filter);

        }

        public override void Add(SingleDirectionFilter<List<DateRange>> filter)
        {

            if (!filter.HasValue)
                return;

            // A change of direction discards the held ranges and takes the incoming ones.
            if (!HasValue || Direction != filter.Direction)
            {
                Values = new List<DateRange>(filter.Values);
                Direction = filter.Direction;
            }
            else
                Values.AddRange(filter.Values);

        }

    }
}
