/*
 * Wraps a list of ScoreSet objects behind IList, passing each list operation straight to the inner
 * list. It adds two operations over the whole collection. Sum folds all sets into a new ScoreSet
 * through ScoreSet.Add without touching the members. Normalize rescales the members in place in
 * two passes. The first records the smallest and largest score of each tag across all sets. The
 * second maps each score from that span onto the tag's scale.
 */
using System.Collections;
using System.Collections.Generic;

using BarBack.Utility;

namespace BarBack.Core.Score
{
    public class ScoreSetCollection : IList<ScoreSet>
    {
        /// <summary>
        /// Contains, IndexOf and Remove follow List&lt;ScoreSet&gt;, which uses ScoreSet.Equals.
        /// They therefore match a set with the same tags and values, not only the same instance.
        /// </summary>
        private List<ScoreSet> ScoreSets { get; set; }

        public ScoreSetCollection()
        {
            ScoreSets = new List<ScoreSet>();
        }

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
        public int Count => ScoreSets.Count;

        public bool IsReadOnly => false;

        public void Add(ScoreSet item)
        {
            ScoreSets.Add(item);
        }

        public void Clear()
        {
            ScoreSets.Clear();
        }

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

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ScoreSets.GetEnumerator();
        }

        /// <summary>
        /// Copies the first set and then adds the rest in order, so no member changes. Flavors add
        /// up, but proof goes through Combine's averaging one step at a time. Proofs 80, 40 and 100
        /// give (80+40)/2 = 60, then (60+100)/2 = 80, so later sets weigh more. An empty collection
        /// yields an empty set.
        /// </summary>
        public ScoreSet Sum()
        {
            if (Count == 0)
            {
                return new ScoreSet();
            }

            ScoreSet sum = new ScoreSet(this[0]);
            for (int i = 1; i < Count; i++)
            {
                sum.Add(this[i]);
            }

            return sum;
        }

        /// <summary>
        /// Proof is left out of both passes unless includeProof is true, and is then mapped onto 0
        /// to 200 instead of 0 to 10. A tag absent from a set stays absent.
        /// </summary>
        public void Normalize(bool includeProof = false)
        {
            // These two sets serve only as tag-to-float maps for the running minimum and maximum
            // of each tag.
            ScoreSet minFlavors = new ScoreSet();
            ScoreSet maxFlavors = new ScoreSet();

            // Find the min and max for each flavor
            foreach (ScoreSet testedSet in this)
            {
                foreach (string tag in ScoreSet.Tags)
                {
                    if (tag.Equals(ScoreSet.TAG_PROOF) && !includeProof)
                    {
                        continue;
                    }
                    CheckMinAndMaxForFlavor(tag, testedSet, minFlavors, maxFlavors);
                }
            }

            // Go through each flavor for each fSet and map it to [0, scale] keeping in mind the min and max
            foreach (ScoreSet testedSet in this)
            {
                foreach (string tag in ScoreSet.Tags)
                {
                    float ceiling = ScoreSet.NORMALIZED_SCALE_CEILING;
                    float floor = ScoreSet.NORMALIZED_SCALE_FLOOR;

                    if (tag.Equals(ScoreSet.TAG_PROOF))
                    {
                        if (!includeProof)
                        {
                            continue;
                        }

                        ceiling = ScoreSet.PROOF_CEILING;
                        floor = ScoreSet.PROOF_FLOOR;
                    }

                    NormalizeForFlavor(tag, floor, ceiling, testedSet, minFlavors, maxFlavors);
                }
            }
        }

        /// <summary>
        /// Widens the running min and max for one tag with this set's score. Sets lacking the tag
        /// are skipped, and the first score seen becomes both min and max.
        /// </summary>
        private void CheckMinAndMaxForFlavor(string flavorTag, ScoreSet testedSet, ScoreSet minScoreSet, ScoreSet maxScoreSet)
        {
            float? testedScore = testedSet.GetScore(flavorTag);
            if (!testedScore.HasValue)
            {
                return;
            }

            float? minScore = minScoreSet.GetScore(flavorTag);
            if (!minScore.HasValue || minScore > testedScore)
            {
                minScoreSet.SetScore(flavorTag, testedScore);
            }

            float? maxScore = maxScoreSet.GetScore(flavorTag);
            if (!maxScore.HasValue || maxScore < testedScore)
            {
                maxScoreSet.SetScore(flavorTag, testedScore);
            }
        }

        /// <summary>
        /// Passes the score, the collection-wide min and max for the tag, and the target scale to
        /// MathUtility.TransformValueToScale, then writes the result back into the member set.
        /// </summary>
        private void NormalizeForFlavor(string flavorTag, float scaleMin, float scaleMax, ScoreSet testedSet, ScoreSet minScoreSet, ScoreSet maxScoreSet)
        {
            float? mySetValue = testedSet.GetScore(flavorTag);
            if (!mySetValue.HasValue)
            {
                return;
            }

            float? minFlavor = minScoreSet.GetScore(flavorTag);
            float? maxFlavor = maxScoreSet.GetScore(flavorTag);

            if (!minFlavor.HasValue || !maxFlavor.HasValue)
            {
                return;
            }

            testedSet.SetScore(flavorTag, MathUtility.TransformValueToScale(mySetValue.Value, minFlavor.Value, maxFlavor.Value, scaleMin, scaleMax));
        }
    }
}
