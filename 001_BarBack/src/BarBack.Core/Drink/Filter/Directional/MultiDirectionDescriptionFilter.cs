/*
 * Keeps inclusive and exclusive lists of scored descriptions and compares entries by their Tag,
 * not by object. Additions are deduplicated by tag, placed in a temporary one-sided filter and
 * merged in. A tag added on one side that already exists on the other is removed from that side
 * instead of being added. Unlike the ID filter, neither Add overload here changes either operator.
 */
using BarBack.Laboratory.Description;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Core.Drink.Filter.Directional
{
    public class MultiDirectionDescriptionFilter : MultiDirectionFilter<List<ScoredDescription>>
    {

        public void Add(ScoredDescription desc, FilterDirection d)
            => Add(new List<ScoredDescription> { desc }, d);

        public void Add(IEnumerable<ScoredDescription> descs, FilterDirection d)
        {

            if (descs == null)
                return;

            MultiDirectionDescriptionFilter filter = new MultiDirectionDescriptionFilter();

            // DistinctBy keeps the first description for each tag, so two entries tagged X with
            // different scores collapse to the first one.
            if (d == FilterDirection.Inclusive)
                filter.InclusiveValues = new List<ScoredDescription>(descs.DistinctBy(x => x.Tag));
            else
                filter.ExclusiveValues = new List<ScoredDescription>(descs.DistinctBy(x => x.Tag));

            Add(filter);

        }

        public override void Add(MultiDirectionFilter<List<ScoredDescription>> filter)
        {

            if (filter == null || !filter.HasValue)
                return;

            if (!HasValue)
            {

                if (filter.IsInclusive)
                    InclusiveValues = new List<ScoredDescription>(filter.InclusiveValues);

                if (filter.IsExclusive)
                    ExclusiveValues = new List<ScoredDescription>(filter.ExclusiveValues);

            }
            else
            {

                if (filter.IsInclusive)
                {

                    if (!IsInclusive)
                    {

                        InclusiveValues = new List<ScoredDescription>(filter.InclusiveValues);
                        // When the inclusive side was empty, any excluded description that shares
                        // a tag with the new inclusive list is dropped; the exclusive branch below
                        // does no such check.
                        ExclusiveValues?.RemoveAll(y => InclusiveValues.Any(x => x.Tag.Equals(y.Tag)));

                    }
                    else
                    {

                        // The tags are captured before the loop, so the incoming entries are
                        // compared only with what was held beforehand and not with each other.
                        List<string> inclusiveTags = InclusiveValues.Select(x => x.Tag).ToList();
                        List<string> exclusiveTags = ExclusiveValues?.Select(x => x.Tag).ToList() ?? new List<string>();

                        filter.InclusiveValues.ForEach(x =>
                        {

                            // A tag that is present on the exclusive side cancels: every excluded
                            // entry with that tag is removed and the incoming entry is not added.
                            if (exclusiveTags.Contains(x.Tag))
                                ExclusiveValues.RemoveAll(y => y.Tag.Equals(x.Tag));
                            else if (!inclusiveTags.Contains(x.Tag))
                                InclusiveValues.Add(x);

                        });

                    }

                }

                if (filter.IsExclusive)
                {

                    if (!IsExclusive)
                    {

                        ExclusiveValues = new List<ScoredDescription>(filter.ExclusiveValues);

                    }
                    else
                    {

                        // This mirrors the inclusive merge: an incoming excluded tag that is
                        // currently included removes all included entries with that tag and is not
                        // itself added.
                        List<string> inclusiveTags = InclusiveValues?.Select(x => x.Tag).ToList() ?? new List<string>();
                        List<string> exclusiveTags = ExclusiveValues.Select(x => x.Tag).ToList();

                        filter.ExclusiveValues.ForEach(x =>
                        {

                            if (inclusiveTags.Contains(x.Tag))
                                InclusiveValues.RemoveAll(y => y.Tag.Equals(x.Tag));
                            else if (!exclusiveTags.Contains(x.Tag))
                                ExclusiveValues.Add(x);

                        });

                    }

                }

            }
        }

    }
}
