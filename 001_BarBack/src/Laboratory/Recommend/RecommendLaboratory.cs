using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Score;

namespace BarBack.Laboratory.Recommend
{
    /// <summary>
    /// Ranks drinks against flavor preferences ("Ask the BarBack") and finds the drinks
    /// closest to a given drink (similar recipes), by the distance between score sets.
    /// </summary>
    public static class RecommendLaboratory
    {
        // weights of each part of a score sheet in its weighted score
        private static float WEIGHT_FLAVOR = 1.0f;
        /// <summary>
        /// Strength counts three quarters and quantity half as much as flavor. Only the parts a
        /// sheet actually has enter the weighted mean.
        /// </summary>
        private static float WEIGHT_STRENGTH = 0.75f;
        private static float WEIGHT_QUANTITY = 0.5f;

        // a difference of this many proof counts as one point on the normalized (flavor) scale
        private static float PROOF_PER_SCALE_POINT = (ScoreSet.PROOF_CEILING - ScoreSet.PROOF_FLOOR) / (ScoreSet.NORMALIZED_SCALE_CEILING - ScoreSet.NORMALIZED_SCALE_FLOOR);

        // a difference of this many ounces counts as one point on the normalized (flavor) scale
        private static float OUNCES_PER_SCALE_POINT = 1.0f;

        /// <summary>
        /// One lock guards both caches, but only for lookups and stores. Results are computed
        /// outside it, so two threads may build the same key, and the last store wins.
        /// </summary>
        private static readonly object m_Lock = new object();

        // score sets prepared for ranking (flavors filled, optionally normalized) per drink collection
        private static Dictionary<string, Dictionary<string, ScoreSet>> m_ScoreSetCache = new Dictionary<string, Dictionary<string, ScoreSet>>();

        // similar drinks per drink, count and drink collection
        private static Dictionary<string, List<IDrink>> m_SimilarCache = new Dictionary<string, List<IDrink>>();

        #region Public

        /// <summary>
        /// Returns up to <see cref="RecommendParams.ResultSize"/> drinks of the params' collection, best match first.
        /// Flavors are matched against the params' flavor preferences (normalized over the collection if asked),
        /// strength against the preferred proof and size against the preferred quantity.
        /// Returns an empty collection when there is nothing to rank by.
        /// </summary>
        public static DrinkCollection GetRecommendations(RecommendParams parameters)
        {
            if (parameters?.DrinkCollection == null || parameters.DrinkCollection.Count == 0 || parameters.ResultSize <= 0)
            {
                return new DrinkCollection();
            }

            // Constrain is called on this new ScoreSet rather than on
            // parameters.FlavorPreferences.
            ScoreSet preferences = parameters.FlavorPreferences == null ? new ScoreSet() : new ScoreSet(parameters.FlavorPreferences);
            preferences.Constrain();

            // Flavor tags and proof are read after Constrain, so they see its result.
            List<string> flavorTags = GetFlavorTags(preferences);
            float? preferredProof = preferences.GetScore(ScoreSet.TAG_PROOF);
            float? preferredQuantity = parameters.PreferredQuantity;

            // With no flavor, proof or quantity preference, every weighted score would be 0, and
            // the order would come from names alone.
            if (flavorTags.Count == 0 && !preferredProof.HasValue && !preferredQuantity.HasValue)
            {
                return new DrinkCollection();
            }

            // Prepared sets are cached per collection key and normalize flag, and reused until
            // ClearCache.
            Dictionary<string, ScoreSet> scoreSets = GetRecommendScoreSets(parameters.DrinkCollection, parameters.NormalizeFlavors);

            List<RecommendScoreSheet> sheets = new List<RecommendScoreSheet>();
            foreach (IDrink drink in parameters.DrinkCollection)
            {
                if (drink == null)
                {
                    continue;
                }

                // Every non-null drink was added under its ContextKey, so this lookup finds it.
                RecommendScoreSheet sheet = new RecommendScoreSheet(drink, scoreSets[drink.ContextKey]);

                if (flavorTags.Count > 0)
                {
                    sheet.FlavorRecommendScore = GetFlavorOffset(preferences, sheet.RecommendScoreSet, flavorTags);
                }

                if (preferredProof.HasValue)
                {
                    // A drink without a proof score counts as PROOF_FLOOR.
                    float proof = sheet.RecommendScoreSet.GetScore(ScoreSet.TAG_PROOF) ?? ScoreSet.PROOF_FLOOR;
                    // With a span of 200 proof over a 10-point scale, 20 proof apart scores 1
                    // point.
                    sheet.StrengthRecommendScore = Math.Abs(preferredProof.Value - proof) / PROOF_PER_SCALE_POINT;
                }

                if (preferredQuantity.HasValue)
                {
                    // A drink without instructions counts as 0 ounces.
                    float ounces = drink.Instructions?.ConsumedSizeOunces ?? 0f;
                    // At 1 ounce per point, 2.5 oz against a preferred 4 oz scores 1.5.
                    sheet.QuantityRecommendScore = Math.Abs(preferredQuantity.Value - ounces) / OUNCES_PER_SCALE_POINT;
                }

                sheet.WeightedRecommendScore = GetWeightedScore(sheet);
                sheets.Add(sheet);
            }

            // Lower scores are better. Ties are ordered by name, ignoring case, so equal scores
            // always come out in the same order.
            List<IDrink> results = sheets
                .OrderBy(x => x.WeightedRecommendScore.Value)
                .ThenBy(x => x.Drink.Name, StringComparer.OrdinalIgnoreCase)
                .Take(parameters.ResultSize)
                .Select(x => x.Drink)
                .ToList();

            return new DrinkCollection(results);
        }

        /// <summary>
        /// Returns up to <paramref name="count"/> drinks of <paramref name="all"/> closest to <paramref name="drink"/>
        /// by flavor and strength, closest first. The drink itself is never part of the result.
        /// </summary>
        public static DrinkCollection GetSimilar(DrinkCollection all, IDrink drink, int count)
        {
            if (all == null || drink == null || count <= 0)
            {
                return new DrinkCollection();
            }

            // The key covers the drink, the count and the collection's keys, so asking for a
            // different count computes again.
            string cacheKey = drink.ContextKey + "|" + count + "|" + GetCollectionKey(all);
            lock (m_Lock)
            {
                if (m_SimilarCache.TryGetValue(cacheKey, out List<IDrink> cached))
                {
                    return new DrinkCollection(cached);
                }
            }

            // the drink takes part in the normalizing so that its score set is on the same scale as the others
            DrinkCollection pool = new DrinkCollection(all);
            // If the drink is already in all, GetRecommendScoreSets keeps only the first entry per
            // ContextKey.
            pool.Add(drink);

            // Similarity always uses normalized sets.
            Dictionary<string, ScoreSet> scoreSets = GetRecommendScoreSets(pool, true);
            ScoreSet target = scoreSets[drink.ContextKey];
            // Prepared sets have every flavor filled, so this returns every flavor tag, not just
            // the ones the drink named.
            List<string> flavorTags = GetFlavorTags(target);

            List<RecommendScoreSheet> sheets = new List<RecommendScoreSheet>();
            foreach (IDrink other in all)
            {
                // Anything sharing the drink's ContextKey is skipped, not only the same instance.
                if (other == null || other.ContextKey.Equals(drink.ContextKey))
                {
                    continue;
                }

                RecommendScoreSheet sheet = new RecommendScoreSheet(other, scoreSets[other.ContextKey]);
                sheet.FlavorRecommendScore = GetFlavorOffset(target, sheet.RecommendScoreSet, flavorTags);

                float targetProof = target.GetScore(ScoreSet.TAG_PROOF) ?? ScoreSet.PROOF_FLOOR;
                float otherProof = sheet.RecommendScoreSet.GetScore(ScoreSet.TAG_PROOF) ?? ScoreSet.PROOF_FLOOR;
                // No quantity part is used here. With flavor 2 and strength 4 the weighted score
                // is (2 + 3) / 1.75 ≈ 2.86.
                sheet.StrengthRecommendScore = Math.Abs(targetProof - otherProof) / PROOF_PER_SCALE_POINT;

                sheet.WeightedRecommendScore = GetWeightedScore(sheet);
                sheets.Add(sheet);
            }

            List<IDrink> results = sheets
                .OrderBy(x => x.WeightedRecommendScore.Value)
                .ThenBy(x => x.Drink.Name, StringComparer.OrdinalIgnoreCase)
                .Take(count)
                .Select(x => x.Drink)
                .ToList();

            lock (m_Lock)
            {
                // Later callers are handed this same list.
                m_SimilarCache[cacheKey] = results;
            }

            return new DrinkCollection(results);
        }

        /// <summary>
        /// Forgets the prepared score sets and similar drinks (drinks' scores change with the inventory,
        /// alternatives and owned packs).
        /// </summary>
        public static void ClearCache()
        {
            lock (m_Lock)
            {
                m_ScoreSetCache.Clear();
                m_SimilarCache.Clear();
            }
        }

        #endregion

        #region Private

        // The drinks' score sets with every flavor present (a flavor a drink doesn't have scores at the floor);
        // when normalizing, each flavor is mapped onto the normalized scale over the collection. Proof is kept as is.
        private static Dictionary<string, ScoreSet> GetRecommendScoreSets(DrinkCollection drinks, bool normalize)
        {
            // The prefix keeps raw and normalized sets of the same collection apart.
            string cacheKey = (normalize ? "N|" : "R|") + GetCollectionKey(drinks);
            lock (m_Lock)
            {
                if (m_ScoreSetCache.TryGetValue(cacheKey, out Dictionary<string, ScoreSet> cached))
                {
                    return cached;
                }
            }

            Dictionary<string, ScoreSet> results = new Dictionary<string, ScoreSet>();
            ScoreSetCollection scoreSets = new ScoreSetCollection();
            foreach (IDrink drink in drinks)
            {
                // Only the first drink per ContextKey is kept.
                if (drink == null || results.ContainsKey(drink.ContextKey))
                {
                    continue;
                }

                ScoreSet scoreSet = new ScoreSet(drink.ScoreSet);
                foreach (string tag in ScoreSet.Tags)
                {
                    // Proof is never filled. A drink without it keeps no proof score, which
                    // callers read as PROOF_FLOOR.
                    if (!tag.Equals(ScoreSet.TAG_PROOF) && !scoreSet.GetScore(tag).HasValue)
                    {
                        scoreSet[tag] = ScoreSet.NORMALIZED_SCALE_FLOOR;
                    }
                }

                scoreSets.Add(scoreSet);
                results.Add(drink.ContextKey, scoreSet);
            }

            if (normalize)
            {
                scoreSets.Normalize();

                // a flavor every drink scores the same has no range to map from (0/0): it tells no drink apart
                foreach (ScoreSet scoreSet in scoreSets)
                {
                    foreach (string tag in ScoreSet.Tags)
                    {
                        // A missing score reads as 0, not NaN, so it is left alone.
                        if (float.IsNaN(scoreSet.GetScore(tag) ?? 0f))
                        {
                            scoreSet[tag] = ScoreSet.NORMALIZED_SCALE_FLOOR;
                        }
                    }
                }
            }

            lock (m_Lock)
            {
                // Every caller gets these same ScoreSet instances, so they must not be changed
                // after this point.
                m_ScoreSetCache[cacheKey] = results;
            }

            return results;
        }

        // mean absolute difference over the given flavors
        private static float GetFlavorOffset(ScoreSet wanted, ScoreSet candidate, List<string> flavorTags)
        {
            // With no tags the flavor part is 0. GetSimilar still counts that 0 in its weighted
            // mean.
            if (flavorTags.Count == 0)
            {
                return 0f;
            }

            ScoreSet wantedFlavors = new ScoreSet();
            foreach (string tag in flavorTags)
            {
                wantedFlavors[tag] = wanted.GetScore(tag);
            }

            // A comparison that fails scores NORMALIZED_SCALE_CEILING, whatever the tag count.
            if (!wantedFlavors.TryGetOffSet(candidate, out float offset))
            {
                return ScoreSet.NORMALIZED_SCALE_CEILING;
            }

            // A total offset of 3 over 2 tags gives 1.5.
            return offset / flavorTags.Count;
        }

        /// <summary>
        /// Weighted mean of the parts that are set, or 0 when none is.
        /// </summary>
        private static float GetWeightedScore(RecommendScoreSheet sheet)
        {
            float total = 0f;
            float weights = 0f;

            if (sheet.FlavorRecommendScore.HasValue)
            {
                total += sheet.FlavorRecommendScore.Value * WEIGHT_FLAVOR;
                weights += WEIGHT_FLAVOR;
            }

            if (sheet.StrengthRecommendScore.HasValue)
            {
                total += sheet.StrengthRecommendScore.Value * WEIGHT_STRENGTH;
                weights += WEIGHT_STRENGTH;
            }

            if (sheet.QuantityRecommendScore.HasValue)
            {
                total += sheet.QuantityRecommendScore.Value * WEIGHT_QUANTITY;
                weights += WEIGHT_QUANTITY;
            }

            return weights > 0f ? total / weights : 0f;
        }

        private static List<string> GetFlavorTags(ScoreSet scoreSet)
        {
            return ScoreSet.Tags
                .Where(x => !x.Equals(ScoreSet.TAG_PROOF) && scoreSet.GetScore(x).HasValue)
                .ToList();
        }

        private static string GetCollectionKey(DrinkCollection drinks)
        {
            // The key follows the order of Keys, so the same drinks in another order get another
            // cache entry.
            return string.Join(",", drinks.Keys);
        }

        #endregion
    }
}
