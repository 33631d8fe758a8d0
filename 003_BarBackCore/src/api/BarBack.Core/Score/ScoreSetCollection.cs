/*
 * Holds a list of ScoreSets and implements IList by forwarding every member to an inner List. Sum
 * folds the members into one new set through ScoreSet.Add, starting from the first member's tag
 * scores. Normalize changes every member in place in two passes. The first pass records each tag's
 * minimum and maximum across the collection in two scratch ScoreSets. The second pass maps each
 * value from that observed range onto the tag's scale through MathUtility.TransformValueToScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Common.Utility;

namespace BarBack.Core.Score
{
    public class ScoreSetCollection : IList<ScoreSet>
    {
        private List<ScoreSet> ScoreSets { get; set; }

        public ScoreSetCollection() { ScoreSets = new List<ScoreSet>(); }
        public ScoreSet this[int index]
        {
            get
            {
                return ScoreSets[index];
            }
            set
            {
                ScoreSets[index] = value;
            }
        }
        public int Count
        {
            get
            {
                return ScoreSets.Count;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(ScoreSet item)
        {
            ScoreSets.Add(item);
        }
        public void Clear()
        {
            ScoreSets.Clear();
        }
        /// <summary>
        /// List.Contains, IndexOf and Remove use ScoreSet's IEquatable implementation, so they
        /// match by equal tag scores rather than by reference.
        /// </summary>
        public bool Contains(ScoreSet item)
        {
            return ScoreSets.Contains(item);
        }
        public void CopyTo(ScoreSet[] array, int arrayIndex)
        {
            ScoreSets.CopyTo(array, arrayIndex);
        }
        public IEnumerator<ScoreSet> GetEnumerator()
        {
            return ScoreSets.GetEnumerator();
        }
        public int IndexOf(ScoreSet item)
        {
            return ScoreSets.IndexOf(item);
        }
        public void Insert(int index, ScoreSet item)
        {
            ScoreSets.Insert(index, item);
        }
        public bool Remove(ScoreSet item)
        {
            return ScoreSets.Remove(item);
        }
        public void RemoveAt(int index)
        {
            ScoreSets.RemoveAt(index);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ScoreSets.GetEnumerator();
        }

        /// <summary>
        /// Starts from a copy of the first member's scores and Adds each later member. Proof
        /// therefore follows Combine's averaging: proofs 80, 40, 60 give (80+40)/2 = 60, then
        /// (60+60)/2 = 60. The members themselves are not changed, and an empty collection yields
        /// an empty set.
        /// </summary>
        public ScoreSet Sum()
        {
            if (Count == 0) return new ScoreSet();

            ScoreSet sum = new ScoreSet();
            foreach (var key in ScoreSet.Tags)
                sum.SetScore(key, this[0].GetScore(key));
            for (int i = 1; i < Count; i++)
                sum.Add(this[i]);

            return sum;
        }

        /// <summary>
        /// Proof is left out of both passes unless includeProof is true. When it is included, proof
        /// is scaled onto 0–200 while flavors are scaled onto 0–10.
        /// </summary>
        public void Normalize(bool includeProof = false)
        {
            var minScoreSet = new ScoreSet();
            var maxScoreSet = new ScoreSet();

            foreach (var curSet in this)
            {
                foreach (var key in ScoreSet.Tags)
                {
                    if (!key.Equals(ScoreSet.TAG_PROOF) || includeProof)
                        CheckMinAndMaxForFlavor(key, curSet, minScoreSet, maxScoreSet);
                }
            }

            foreach (var curSet in this)
            {
                foreach (var key in ScoreSet.Tags)
                {
                    float ceiling = ScoreSet.NORMALIZED_SCALE_CEILING;
                    float floor = ScoreSet.NORMALIZED_SCALE_FLOOR;
                    if (key.Equals(ScoreSet.TAG_PROOF))
                    {
                        if (!includeProof) continue;

                        ceiling = ScoreSet.PROOF_CEILING;
                        floor = ScoreSet.PROOF_FLOOR;
                    }

                    NormalizeForFlavor(key, floor, ceiling, curSet, minScoreSet, maxScoreSet);
                }
            }
        }

        /// <summary>
        /// A member without a score for the tag is ignored, so the minimum and maximum come only
        /// from members that have that tag.
        /// </summary>
        private void CheckMinAndMaxForFlavor(string flavorTag, ScoreSet testedSet, ScoreSet minScoreSet, ScoreSet maxScoreSet)
        {
            var testedflavorScore = testedSet.GetScore(flavorTag);
            if (testedflavorScore == null) return;

            var minFlavorScore = minScoreSet.GetScore(flavorTag);
            if (minFlavorScore == null || minFlavorScore > testedflavorScore)
                minScoreSet.SetScore(flavorTag, testedflavorScore);

            var maxFlavorScore = maxScoreSet.GetScore(flavorTag);
            if (maxFlavorScore == null || maxFlavorScore < testedflavorScore)
                maxScoreSet.SetScore(flavorTag, testedflavorScore);
        }

        /// <summary>
        /// A tag missing from a member stays missing. A tag the member does have always has a
        /// minimum and maximum from the first pass, because both passes use the same proof filter.
        /// </summary>
        private void NormalizeForFlavor(string flavorTag, float scaleMin, float scaleMax, ScoreSet testedSet, ScoreSet minScoreSet, ScoreSet maxScoreSet)
        {
            var testedflavorScore = testedSet.GetScore(flavorTag);
            if (testedflavorScore == null) return;

            var minFlavorScore = minScoreSet.GetScore(flavorTag);
            var maxFlavorScore = maxScoreSet.GetScore(flavorTag);

            if (minFlavorScore == null || maxFlavorScore == null) return;

            testedSet.SetScore(flavorTag, MathUtility.TransformValueToScale(testedflavorScore.Value, minFlavorScore.Value, maxFlavorScore.Value, scaleMin, scaleMax));
        }
    }
}
