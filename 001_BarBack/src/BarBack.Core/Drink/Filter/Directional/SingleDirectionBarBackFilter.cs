/*
 * Filters by a single list of IDs applied in one direction. Inputs are deduplicated and merged
 * through Add. A merge in the same direction appends only new IDs, while a merge in a different
 * direction discards the current list and replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Core.Model.BarBackModel;

namespace BarBack.Core.Drink.Filter.Directional
{
    public class SingleDirectionBarBackFilter : SingleDirectionFilter<List<int>>
    {

        public void Add(int id, FilterDirection d)
            => Add(new List<int> { id }, d);

        public void Add(IBarBackModel model, FilterDirection d)
        {
            if (model != null)
                Add(new List<int> { model.ID }, d);
        }

        public void Add(IEnumerable<IBarBackModel> models, FilterDirection d)
        {
            if (models != null)
                Add(models.Select(x => x.ID), d);
        }

        public void Add(IEnumerable<int> ids, FilterDirection d)
        {

            if (ids == null)
                return;

            SingleDirectionBarBackFilter filter = new SingleDirectionBarBackFilter();
            // Distinct drops repeats within one call, so 3, 3, 7 becomes 3, 7.
            filter.Values = new List<int>(ids.Distinct());
            filter.Direction = d;
            Add(filter);

        }

        public override void Add(SingleDirectionFilter<List<int>> filter)
        {

            // An incoming filter with no list leaves this one unchanged.
            if (!filter.HasValue)
                return;

            // A change of direction replaces the list instead of merging: holding Inclusive 1, 2
            // and adding Exclusive 3 leaves only Exclusive 3.
            if (!HasValue || Direction != filter.Direction)
            {
                Values = new List<int>(filter.Values);
                Direction = filter.Direction;
            }
            else
            {
                // Only IDs not already held are appended.
                Values.AddRange(filter.Values.Where(x => !Values.Contains(x)));
            }

        }

    }
}
