/*
 * Describes what a recommendation should match: a drink filter, a flavor score set, or both.
 * Constructors store new DrinkFilter and ScoreSet instances built from their arguments rather than
 * the arguments themselves. Add merges another request into this one part by part, and Intersects
 * checks whether the two requests overlap on either part.
 */
using BarBack.Core.Score;
using BarBack.Domain.Drink.Filter;

namespace BarBack.Domain.Laboratory.Recommend
{
    public class RecommendRequest
    {
        public DrinkFilter Filter { get; set; }

        public ScoreSet Flavor { get; set; }

        /// <summary>
        /// True when either part is set; a request with neither part carries no criteria.
        /// </summary>
        public bool HasValue => (Filter != null) || (Flavor != null);

        public RecommendRequest() { }
        public RecommendRequest(ScoreSet flavor)
        {
            Flavor = new ScoreSet(flavor);
        }
        public RecommendRequest(DrinkFilter filter)
        {
            Filter = new DrinkFilter(filter);
        }
        public RecommendRequest(ScoreSet flavor, DrinkFilter filter)
        {
            Flavor = new ScoreSet(flavor);
            Filter = new DrinkFilter(filter);
        }
        /// <summary>
        /// Delegates to the two-argument constructor, so both parts go through the ScoreSet and
        /// DrinkFilter constructors even when the source part is null.
        /// </summary>
        public RecommendRequest(RecommendRequest request) : this(request?.Flavor, request?.Filter) { }

        public void Add(RecommendRequest request)
        {
            if (request == null) return;

            // An existing part is merged in place; a missing part is created from the other
            // request's part. A null part in the argument leaves this side unchanged.
            if (request.Filter != null)
            {
                if (Filter != null)
                {
                    Filter.AddFilter(request.Filter);
                }
                else
                {
                    Filter = new DrinkFilter(request.Filter);
                }
            }

            if (request.Flavor != null)
            {
                if (Flavor != null)
                {
                    Flavor.Add(request.Flavor);
                }
                else
                {
                    Flavor = new ScoreSet(request.Flavor);
                }
            }
        }

        public bool Intersects(RecommendRequest request)
        {
            if (request == null) return false;

            // Returns true as soon as a non-null part here reports overlap with the matching part
            // of the argument. Parts that are null here are skipped, and the argument's parts are
            // passed on even when null.
            if (Filter != null && Filter.Intersects(request.Filter)) return true;
            if (Flavor != null && Flavor.Intersects(request.Flavor)) return true;

            return false;
        }

    }
}
