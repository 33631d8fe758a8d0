/*
 * Describes a recommendation request as an optional drink filter and an optional flavor score set;
 * constructors build new objects from their inputs, Add merges another request into this one, and
 * Intersects tests for overlap in either part.
 */
using BarBack.Core.Drink.Filter;
using BarBack.Core.Score;

namespace BarBack.Laboratory.Recommend
{
    public class RecommendRequest
    {
        public DrinkFilter Filter { get; set; } = null;
        public ScoreSet Flavor { get; set; } = null;

        public bool HasValue { get
            {
                return Filter != null || Flavor != null;
            } }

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
        /// Starts empty and merges the source through Add, so a null source yields an empty request
        /// and each set part is built anew from the source's part.
        /// </summary>
        public RecommendRequest(RecommendRequest request) : this() { Add(request); }

        /// <summary>
        /// Null is ignored. For each part set on the source, an existing part here absorbs it in
        /// place; otherwise a new object is built from it, so the source's objects are never stored
        /// here.
        /// </summary>
        public void Add(RecommendRequest request)
        {
            if (request is null)
                return;

            // Filter
            if (request.Filter != null) {
                if (Filter != null)
                    Filter.AddFilter(request.Filter);
                else
                    Filter = new DrinkFilter(request.Filter);
            }
            // Flavor
            if (request.Flavor != null) {
                if (Flavor != null)
                    Flavor.Add(request.Flavor);
                else
                    Flavor = new ScoreSet(request.Flavor);
            }
        }

        public bool Intersects(RecommendRequest request)
        {
            if (request is null)
                return false;

            //Filter
            if (Filter != null && Filter.Intersects(request.Filter))
                return true;

            //Flavor
            if (Flavor != null && Flavor.Intersects(request.Flavor))
                return true;

            //Nothing intersected
            return false;
        }
    }
}
