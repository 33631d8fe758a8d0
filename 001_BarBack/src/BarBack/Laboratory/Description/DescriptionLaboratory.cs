/*
 * Holds a fixed catalogue of size, strength and flavor descriptions and picks which of them a
 * drink is shown with. Sizes and strengths are ranged: a number of ounces or a proof maps to the
 * range that contains it, or to the nearest end. Each flavor ranges over one score tag. A drink's
 * ScoreSet is matched against the flavors, ranked by how far its scores reach past the lower
 * bounds, and capped at three. Flavor results are cached per drink object under a lock until
 * ClearDrinksCache runs. Every lookup goes through the lazily built Descriptions list, so a
 * description field not listed there is never returned.
 */
using BarBack.Core.Drink.Interface;
using BarBack.Core.Score;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BarBack.Laboratory.Description
{
    /// <summary>
    /// The catalogue of words that describe a drink: its size (ounces), its strength (proof) and its flavors (scores),
    /// and which of them fit a given drink
    /// </summary>
    public static class DescriptionLaboratory
    {
        #region Constants

        /// <summary>
        /// This must stay above the description fields: static initializers run in textual order,
        /// and the tags below read this value when they are built.
        /// </summary>
        private static string TAG_PREFIX = "DESCRIPTION_";

        /// <summary>
        /// Most flavor descriptions a drink is shown with
        /// </summary>
        public static int DISPLAY_FLAVOR_DESCRIPTIONS_MAX = 3;

        #endregion

        #region Sizes (ounces consumed)

        /// <summary>
        /// Neighbouring size ranges share their bounds (2.5, 5, 8). GetDisplayRangedDescription
        /// checks ranges by ascending lower bound, so a shared bound such as 5 ounces goes to the
        /// lower range whenever that range includes its upper end.
        /// </summary>
        public static RangedDescription DESCRIPTION_SIZE_SMALL = new RangedDescription(DescriptionType.Size, DescriptionPurpose.DrinkAndFilter, "Small", $"{TAG_PREFIX}SIZE_SMALL", 0f, 2.5f);
        public static RangedDescription DESCRIPTION_SIZE_MEDIUM = new RangedDescription(DescriptionType.Size, DescriptionPurpose.DrinkAndFilter, "Medium", $"{TAG_PREFIX}SIZE_MEDIUM", 2.5f, 5f);
        public static RangedDescription DESCRIPTION_SIZE_LARGE = new RangedDescription(DescriptionType.Size, DescriptionPurpose.DrinkAndFilter, "Large", $"{TAG_PREFIX}SIZE_LARGE", 5f, 8f);
        public static RangedDescription DESCRIPTION_SIZE_EXTRA_LARGE = new RangedDescription(DescriptionType.Size, DescriptionPurpose.DrinkAndFilter, "Extra large", $"{TAG_PREFIX}SIZE_EXTRA_LARGE", 8f, 99f);

        #endregion

        #region Strengths (proof)

        /// <summary>
        /// Strengths serve only as filters in the catalogue. GetDisplayStrengthDescription still
        /// finds them because it asks for DescriptionPurpose.Any; 40 proof, for example, lands in
        /// Medium (30 to 50).
        /// </summary>
        public static RangedDescription DESCRIPTION_STRENGTH_NONE = new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, "Non-alcoholic", $"{TAG_PREFIX}STRENGTH_NONE", 0f, 1f);
        public static RangedDescription DESCRIPTION_STRENGTH_LIGHT = new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, "Light", $"{TAG_PREFIX}STRENGTH_LIGHT", 1f, 30f);
        public static RangedDescription DESCRIPTION_STRENGTH_MEDIUM = new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, "Medium", $"{TAG_PREFIX}STRENGTH_MEDIUM", 30f, 50f);
        public static RangedDescription DESCRIPTION_STRENGTH_STRONG = new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, "Strong", $"{TAG_PREFIX}STRENGTH_STRONG", 50f, 70f);
        public static RangedDescription DESCRIPTION_STRENGTH_VERY_STRONG = new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, "Very strong", $"{TAG_PREFIX}STRENGTH_VERY_STRONG", 70f, 200f);

        #endregion

        #region Flavors (scores from 0 to 10)

        /// <summary>
        /// Each flavor reads one score tag. The next two numbers are the description's score and
        /// its lower bound, and the upper bound defaults to the scale ceiling, so Sweet fits any
        /// sweet score from 5 up.
        /// </summary>
        public static ScoredDescription DESCRIPTION_SCORE_SWEET = CreateFlavor("Sweet", "SCORE_SWEET", ScoreSet.TAG_SWEET, 7f, 5f, DescriptionPurpose.All);
        /// <summary>
        /// Dry also reads the sweet score, but over an explicit range of -1 to 2. A drink with a
        /// sweet score of 1 is therefore Dry and not Sweet, and the two ranges never overlap.
        /// </summary>
        public static ScoredDescription DESCRIPTION_SCORE_DRY = CreateFlavor("Dry", "SCORE_DRY", ScoreSet.TAG_SWEET, 1f, -1f, 2f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_TART = CreateFlavor("Tart", "SCORE_TART", ScoreSet.TAG_TART, 7f, 5f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_BITTER = CreateFlavor("Bitter", "SCORE_BITTER", ScoreSet.TAG_BITTER, 7f, 5f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_FRUITY = CreateFlavor("Fruity", "SCORE_FRUITY", ScoreSet.TAG_FRUIT, 7f, 5f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_CITRUSY = CreateFlavor("Citrusy", "SCORE_CITRUSY", ScoreSet.TAG_CITRUS, 7f, 5f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_HERBAL = CreateFlavor("Herbal", "SCORE_HERBAL", ScoreSet.TAG_HERBAL, 6f, 4f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_SAVORY = CreateFlavor("Savory", "SCORE_SAVORY", ScoreSet.TAG_SAVORY, 6f, 4f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_SMOKEY = CreateFlavor("Smokey", "SCORE_SMOKEY", ScoreSet.TAG_SMOKEY, 6f, 4f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_NUTTY = CreateFlavor("Nutty", "SCORE_NUTTY", ScoreSet.TAG_NUTTY, 6f, 4f, DescriptionPurpose.All);
        /// <summary>
        /// Two Smooth entries share a text and a score tag. This one, from 5 up, describes drinks
        /// and collections, while the filter entry below accepts scores from 4 up.
        /// </summary>
        public static ScoredDescription DESCRIPTION_SCORE_SMOOTH = CreateFlavor("Smooth", "SCORE_SMOOTH", ScoreSet.TAG_SMOOTH, 7f, 5f, DescriptionPurpose.DrinkAndCollections);
        public static ScoredDescription DESCRIPTION_FILTER_SCORE_SMOOTH = CreateFlavor("Smooth", "FILTER_SCORE_SMOOTH", ScoreSet.TAG_SMOOTH, 6f, 4f, DescriptionPurpose.Filter);
        public static ScoredDescription DESCRIPTION_SCORE_COMPLEX = CreateFlavor("Complex", "SCORE_COMPLEX", ScoreSet.TAG_COMPLEX, 7f, 5f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_CREAMY = CreateFlavor("Creamy", "SCORE_CREAMY", ScoreSet.TAG_CREAM, 7f, 5f, DescriptionPurpose.All);
        /// <summary>
        /// This flavor is shown only on drinks, and its range of 2 to 5 ends where Creamy's begins.
        /// </summary>
        public static ScoredDescription DESCRIPTION_SCORE_A_LITTLE_CREAMY = CreateFlavor("A little creamy", "SCORE_A_LITTLE_CREAMY", ScoreSet.TAG_CREAM, 2.5f, 2f, 5f, DescriptionPurpose.Drink);
        public static ScoredDescription DESCRIPTION_SCORE_SPICY = CreateFlavor("Spicy", "SCORE_SPICY", ScoreSet.TAG_HEAT, 6f, 4f, DescriptionPurpose.All);
        public static ScoredDescription DESCRIPTION_SCORE_REFRESHING = CreateFlavor("Refreshing", "SCORE_REFRESHING", ScoreSet.TAG_COOL, 6f, 4f, DescriptionPurpose.All);

        #endregion

        #region Privates

        private static List<BaseDescription> m_Descriptions;
        /// <summary>
        /// The list is built on first read from the fields above, which are initialized by then.
        /// Its order is the order GetDescriptions returns, and it breaks ties when flavors are
        /// ranked, because LINQ ordering is stable.
        /// </summary>
        private static List<BaseDescription> Descriptions
        {
            get
            {
                if (m_Descriptions == null)
                {
                    m_Descriptions = new List<BaseDescription>
                    {
                        DESCRIPTION_SIZE_SMALL, DESCRIPTION_SIZE_MEDIUM, DESCRIPTION_SIZE_LARGE, DESCRIPTION_SIZE_EXTRA_LARGE,
                        DESCRIPTION_STRENGTH_NONE, DESCRIPTION_STRENGTH_LIGHT, DESCRIPTION_STRENGTH_MEDIUM, DESCRIPTION_STRENGTH_STRONG, DESCRIPTION_STRENGTH_VERY_STRONG,
                        DESCRIPTION_SCORE_SWEET, DESCRIPTION_SCORE_DRY, DESCRIPTION_SCORE_TART, DESCRIPTION_SCORE_BITTER, DESCRIPTION_SCORE_FRUITY,
                        DESCRIPTION_SCORE_CITRUSY, DESCRIPTION_SCORE_HERBAL, DESCRIPTION_SCORE_SAVORY, DESCRIPTION_SCORE_SMOKEY, DESCRIPTION_SCORE_NUTTY,
                        DESCRIPTION_SCORE_SMOOTH, DESCRIPTION_FILTER_SCORE_SMOOTH, DESCRIPTION_SCORE_COMPLEX, DESCRIPTION_SCORE_CREAMY,
                        DESCRIPTION_SCORE_A_LITTLE_CREAMY, DESCRIPTION_SCORE_SPICY, DESCRIPTION_SCORE_REFRESHING,
                    };
                }
                return m_Descriptions;
            }
        }

        /// <summary>
        /// This lock guards every read, write and clear of m_DrinksCache. That table is keyed by
        /// drink object identity and loses an entry once its drink is garbage-collected.
        /// </summary>
        private static readonly object m_DrinksCacheLock = new object();
        /// <summary>
        /// Flavors by drink context: a saved custom recipe or an editor's draft is a new context, and is worked out anew
        /// </summary>
        private static ConditionalWeakTable<IDrink, List<ScoredDescription>> m_DrinksCache = new ConditionalWeakTable<IDrink, List<ScoredDescription>>();

        #endregion

        #region Public Methods

        /// <summary>
        /// The descriptions of the given type and class that serve the given purpose (<see cref="DescriptionPurpose.Any"/>: all)
        /// </summary>
        public static List<T> GetDescriptions<T>(DescriptionType type, DescriptionPurpose purpose) where T : BaseDescription
        {
            // A description matches when its purpose shares at least one flag bit with the
            // requested purpose; Any skips that test. Each call builds a new list, so callers may
            // change it freely.
            return Descriptions.OfType<T>()
                               .Where(x => x.Type == type && (purpose == DescriptionPurpose.Any || (x.Purpose & purpose) != 0))
                               .ToList();
        }

        /// <summary>
        /// The size a drink of so many ounces is shown with
        /// </summary>
        public static RangedDescription GetDisplaySizeDescription(float ounces)
        {
            // Ounces past either end fall back to the nearest size; 120 ounces, for example, gives
            // Extra large.
            return GetDisplayRangedDescription(DescriptionType.Size, ounces);
        }

        /// <summary>
        /// The strength a drink of this proof is shown with: one of the strength descriptions, with the proof as its score
        /// </summary>
        public static ScoredDescription GetDisplayStrengthDescription(float proof)
        {
            // Each call makes a new description from the range's text, tag and bounds, with the
            // proof as its score under the proof tag, so the shared catalogue entry is left
            // unchanged.
            RangedDescription range = GetDisplayRangedDescription(DescriptionType.Strength, proof);
            return new ScoredDescription(DescriptionType.Strength, DescriptionPurpose.Drink, range.Text, range.Tag,
                new ScoreSetWithRange(ScoreSet.TAG_PROOF, range.ScoreRange, proof));
        }

        /// <summary>
        /// The flavors the drink is shown with, the strongest first; kept until <see cref="ClearDrinksCache"/>
        /// </summary>
        public static List<ScoredDescription> GetDisplayFlavorDescriptionsForDrink(IDrink drink)
        {
            // A null drink gets an empty list, and that list is not cached.
            if (drink == null)
            {
                return new List<ScoredDescription>();
            }

            lock (m_DrinksCacheLock)
            {
                // A copy is handed out here and at the end, so a caller that edits its list cannot
                // change the cached one.
                if (m_DrinksCache.TryGetValue(drink, out List<ScoredDescription> cached))
                {
                    return new List<ScoredDescription>(cached);
                }
            }

            // This work runs outside the lock, so two threads may compute the same drink at once.
            // That is harmless, because AddOrUpdate below overwrites an existing key where Add
            // would throw.
            ScoreSet scores = drink.ScoreSet;
            List<ScoredDescription> flavors = GetDescriptions<ScoredDescription>(DescriptionType.Flavor, DescriptionPurpose.Drink);
            // Suppose a drink has sweet 8 and tart 6. Sweet ranks 8 - 5 = 3 and Tart ranks 6 - 5 =
            // 1, so Sweet comes first; at most three flavors are kept.
            List<ScoredDescription> result = flavors
                .Where(x => IsDescribing(x, scores))
                .OrderByDescending(x => GetStrength(x, scores))
                .Take(DISPLAY_FLAVOR_DESCRIPTIONS_MAX)
                .ToList();
            // With null scores no flavor fits, and the empty list is cached as it is. Otherwise
            // the fallback takes the least misfit. With sweet 4 and no other scores, Sweet misses
            // by 1, Dry by 2, A little creamy by 2 and Tart by 5, so Sweet is picked.
            if (result.Count == 0 && scores != null)
            {
                // a drink always tastes of something: the flavor its scores come nearest to describes it
                result = flavors.OrderBy(x => GetMisfit(x, scores)).Take(1).ToList();
            }

            lock (m_DrinksCacheLock)
            {
                // The result is cached even when empty, so a drink that fits nothing is not worked
                // out again until ClearDrinksCache.
                m_DrinksCache.AddOrUpdate(drink, result);
            }
            return new List<ScoredDescription>(result);
        }

        /// <summary>
        /// Whether the description fits these scores: every score the description ranges over lies in its range
        /// </summary>
        public static bool IsDescribing(ScoredDescription description, ScoreSet scores)
        {
            // The second argument is true only for strength descriptions, such as those made by
            // GetDisplayStrengthDescription.
            return description != null && scores != null && description.ScoreSetWithRange.IsWithinRange(scores, description.Type == DescriptionType.Strength);
        }

        /// <summary>
        /// Forgets the flavors worked out for drinks (their scores change with the inventory and the settings)
        /// </summary>
        public static void ClearDrinksCache()
        {
            lock (m_DrinksCacheLock)
            {
                // Call this after scores change, because cached entries are keyed by the drink
                // object and not by its scores.
                m_DrinksCache.Clear();
            }
        }

        #endregion

        #region Helpers

        private static ScoredDescription CreateFlavor(string text, string tag, string scoreTag, float score, float lowerBound, DescriptionPurpose purpose)
        {
            // Only the upper bound is filled in here, set to the normalized scale ceiling.
            return CreateFlavor(text, tag, scoreTag, score, lowerBound, ScoreSet.NORMALIZED_SCALE_CEILING, purpose);
        }

        private static ScoredDescription CreateFlavor(string text, string tag, string scoreTag, float score, float lowerBound, float upperBound, DescriptionPurpose purpose)
        {
            // The shared prefix is added here, so callers pass the tag without it.
            return new ScoredDescription(DescriptionType.Flavor, purpose, text, TAG_PREFIX + tag,
                new ScoreSetWithRange(scoreTag, new ScoreRange(lowerBound, upperBound, false), score));
        }

        private static RangedDescription GetDisplayRangedDescription(DescriptionType type, float value)
        {
            // This needs at least one ranged description of the type, since ranges[0] would throw
            // on an empty list. Sorting by lower bound makes the first match the lowest fitting
            // range, and makes the first and last entries the two ends.
            List<RangedDescription> ranges = GetDescriptions<RangedDescription>(type, DescriptionPurpose.Any).OrderBy(x => x.LowerBound).ToList();
            RangedDescription result = ranges.FirstOrDefault(x => x.ScoreRange.IsWithinRange(value));
            if (result == null)
            {
                // beyond the ends of the ranges: the nearest end
                result = value < ranges[0].LowerBound ? ranges[0] : ranges[ranges.Count - 1];
            }
            return result;
        }

        /// <summary>
        /// How far the scores lie outside the description's ranges
        /// </summary>
        private static float GetMisfit(ScoredDescription description, ScoreSet scores)
        {
            // The misfit sums, over each tag the description has a range for, the score's distance
            // to the nearer bound, and adds zero when the score lies inside. A missing score
            // counts as 0, so Tart (from 5 up) misses a drink with no tart score by 5.
            float misfit = 0f;
            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange range = description.ScoreSetWithRange.GetRange(tag);
                if (range != null)
                {
                    float score = scores.GetScore(tag) ?? 0f;
                    misfit += Math.Max(0f, Math.Max(range.LowerBound - score, score - range.UpperBound));
                }
            }
            return misfit;
        }

        /// <summary>
        /// How far the scores reach into the description's ranges, for ordering
        /// </summary>
        private static float GetStrength(ScoredDescription description, ScoreSet scores)
        {
            // Unlike GetMisfit, a missing score adds nothing here. A present score adds its
            // distance above the lower bound, so Dry (from -1) with a sweet score of 1 adds 2.
            float strength = 0f;
            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange range = description.ScoreSetWithRange.GetRange(tag);
                float? score = scores.GetScore(tag);
                if (range != null && score.HasValue)
                {
                    strength += score.Value - range.LowerBound;
                }
            }
            return strength;
        }

        #endregion
    }
}
