using System;

namespace BarBack.Common.Class
{
    /// <summary>
    /// A span of time from <see cref="Start"/> to <see cref="End"/>, both included
    /// </summary>
    public class DateRange
    {
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        public DateRange(DateTime from, DateTime to)
        {
            // keep the range in order whichever way round it was given
            Start = from <= to ? from : to;
            End = from <= to ? to : from;
        }

        public DateRange(DateRange range)
            : this(range.Start, range.End)
        {
        }

        public bool Contains(DateTime date)
        {
            return date >= Start && date <= End;
        }
    }
}
