/*
 * Builds a filter over numeric IDs that can hold an inclusive list and an exclusive list at once,
 * each with its own operator. Each convenience overload turns its input into an ID list, places it
 * on one side of a temporary filter, and passes that filter to the merging Add. The merge copies
 * the values when this filter is still empty. Otherwise an ID added on one side that already sits
 * on the other side is removed there instead of being added, so opposite requests cancel out.
 */
using BarBack.Core.Model.BarBackModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Core.Drink.Filter.Directional
{
    /// <summary>
    /// A filter for BarBack elements.
    /// 
    /// The common way to utilize this type of filter would be to initialize
    /// the filter with no values and apply the necessary Add(-) methods as needed
    /// </summary>
    public class MultiDirectionBarBackFilter : MultiDirectionFilter<List<int>>
    {

        #region CONSTRUCTORS

        /// <summary>
        /// Without an explicit operator, the current operator of the chosen side is passed along,
        /// so that side's operator stays as it is.
        /// </summary>
        public void Add(int id, FilterDirection d)
            => Add(id, d, d == FilterDirection.Inclusive ? InclusiveOperator : ExclusiveOperator);

        public void Add(IBarBackModel model, FilterDirection d)
            => Add(model, d, d == FilterDirection.Inclusive ? InclusiveOperator : ExclusiveOperator);

        public void Add(IEnumerable<IBarBackModel> models, FilterDirection d)
            => Add(models, d, d == FilterDirection.Inclusive ? InclusiveOperator : ExclusiveOperator);

        public void Add(IEnumerable<int> ids, FilterDirection d)
            => Add(ids, d, d == FilterDirection.Inclusive ? InclusiveOperator : ExclusiveOperator);

        public void Add(int id, FilterDirection d, FilterOperator o)
            => Add(new List<int> { id }, d, o);

        public void Add(IBarBackModel model, FilterDirection d, FilterOperator o)
        {

            // A null model is ignored.
            if (model != null)
                Add(new List<int> { model.ID }, d, o);

        }

        public void Add(IEnumerable<IBarBackModel> models, FilterDirection d, FilterOperator o)
        {

            if (models != null)
                Add(models.Select(x => x.ID), d, o);

        }

        public void Add(IEnumerable<int> ids, FilterDirection d, FilterOperator o)
        {

            // A null list changes nothing. An empty list still gives the temporary filter a value,
            // so it can set a side to an empty list and update that side's operator.
            if (ids == null)
                return;

            // The temporary filter fills only the requested side, so the merge below touches only
            // that side of this filter.
            MultiDirectionBarBackFilter filter = new MultiDirectionBarBackFilter();

            if (d == FilterDirection.Inclusive)
            {
                filter.InclusiveOperator = o;
                filter.InclusiveValues = new List<int>(ids);
            }
            else
            {
                filter.ExclusiveOperator = o;
                filter.ExclusiveValues = new List<int>(ids);
            }

            Add(filter);
        }

        public override void Add(MultiDirectionFilter<List<int>> filter)
        {

            // An incoming filter with neither side set is dropped.
            if (filter == null || !filter.HasValue)
                return;

            // An empty filter takes copies of both incoming sides together with their operators.
            if (!HasValue)
            {

                if (filter.IsInclusive)
                {

                    InclusiveOperator = filter.InclusiveOperator;
                    InclusiveValues = new List<int>(filter.InclusiveValues);

                }

                if (filter.IsExclusive)
                {

                    ExclusiveOperator = filter.ExclusiveOperator;
                    ExclusiveValues = new List<int>(filter.ExclusiveValues);

                }

            }
            else
            {

                if (filter.IsInclusive)
                {

                    // The incoming operator replaces this one whenever the incoming side is set,
                    // even if all of its IDs cancel against the exclusive side.
                    InclusiveOperator = filter.InclusiveOperator;

                    if (!IsInclusive)
                    {

                        // When this side is unset, the incoming IDs are copied without checking
                        // the exclusive list, so one ID can end up on both sides.
                        InclusiveValues = new List<int>(filter.InclusiveValues);

                    }
                    else
                    {


                        // Each incoming ID that is currently excluded is removed from the
                        // exclusive list and is not added. For example, adding 5 as inclusive
                        // while 5 is excluded leaves 5 on neither side. Any other ID is added
                        // unless it is already held.
                        filter.InclusiveValues.ForEach(x =>
                        {
                            if (ExclusiveValues != null && ExclusiveValues.Contains(x))
                            {
                                ExclusiveValues.Remove(x);
                            }
                            else if (!InclusiveValues.Contains(x))
                            {
                                InclusiveValues.Add(x);
                            }
                        });

                    }

                }

                // The exclusive side mirrors the inclusive logic with the roles swapped. It runs
                // second, so an incoming filter holding both sides applies its inclusive IDs
                // first.
                if (filter.IsExclusive)
                {

                    ExclusiveOperator = filter.ExclusiveOperator;

                    if (!IsExclusive)
                    {

                        ExclusiveValues = new List<int>(filter.ExclusiveValues);

                    }
                    else
                    {


                        filter.ExclusiveValues.ForEach(x =>
                        {
                            if (InclusiveValues != null && InclusiveValues.Contains(x))
                            {
                                InclusiveValues.Remove(x);
                            }
                            else if (!ExclusiveValues.Contains(x))
                            {
                                ExclusiveValues.Add(x);
                            }
                        });

                    }

                }

            }

        }

        #endregion

    }
}
