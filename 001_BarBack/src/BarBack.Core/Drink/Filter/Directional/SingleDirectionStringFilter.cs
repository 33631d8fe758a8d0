using BarBack.Laboratory.Description;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Core.Drink.Filter.Directional
{
    /// <summary>
    /// Represents a filter where a collection of strings will be used where the underlying task will happen in a single direction. Simply used a single operator.
    /// </summary>
    public class SingleDirectionStringFilter : SingleDirectionFilter<List<string>>
    {

        public void Add(string s, FilterDirection d)
            => Add(new List<string>() { s }, d);

        public void Add(IEnumerable<string> s, FilterDirection d)
        {

            if (s == null)
                return;

            SingleDirectionStringFilter filter = new SingleDirectionStringFilter();
            // Duplicates are dropped with the default string comparison, which is case-sensitive,
            // so "Gin" and "gin" both stay.
            filter.Values = new List<string>(s.Distinct());
            filter.Direction = d;
            Add(filter);

        }

        public override void Add(SingleDirectionFilter<List<string>> filter)
        {

            if (!filter.HasValue)
                return;

            // A different direction replaces the strings and switches direction instead of
            // combining them.
            if (!HasValue || Direction != filter.Direction)
            {
                Values = new List<string>(filter.Values);
                Direction = filter.Direction;
            }
            else
            {
                // The same direction appends only strings not already present, again comparing
                // case-sensitively.
                Values.AddRange(filter.Values.Where(x => !Values.Contains(x)));
            }

        }

    }
}
