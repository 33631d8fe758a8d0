/*
 * Pairs a ScoreSet of per-tag values with a ScoreRangeSet of per-tag ranges, and checks whether a
 * candidate ScoreSet falls inside those ranges. An instance can wrap given sets, copy another
 * instance, or parse a flat params array of tag, range and value triples. The manipulation methods
 * pass each operation to both inner sets. TryGetOffSet first requires IsWithinRange, which applies
 * IsFlavorInRange to every tag in ScoreSet.Tags, and only then asks the candidate for its offset
 * against this object's ScoreSet. Equality compares both inner sets, and two nulls in the same
 * slot count as equal.
 */
using System.Collections.Generic;
using System.Linq;
using static BarBack.Core.Score.ScoreSet;

namespace BarBack.Core.Score
{
    public class ScoreSetWithRange : System.IEquatable<ScoreSetWithRange>
    {
        public ScoreSet ScoreSet { get; private set; }

        public ScoreRangeSet ScoreRangeSet { get; private set; }

        public ScoreSetWithRange()
        {
            ScoreSet = new ScoreSet();
            ScoreRangeSet = new ScoreRangeSet();
        }

        /// <summary>
        /// Stores the given reference, replacing the empty set made by this(), so a null s leaves
        /// ScoreSet null.
        /// </summary>
        public ScoreSetWithRange(ScoreSet s) : this() => ScoreSet = s;

        public ScoreSetWithRange(ScoreSet s, ScoreRangeSet sr) : this(s) => ScoreRangeSet = sr;

        /// <summary>
        /// Builds new inner sets through the ScoreSet and ScoreRangeSet constructors that take a
        /// source; s must not be null.
        /// </summary>
        public ScoreSetWithRange(ScoreSetWithRange s)
        {
            ScoreSet = new ScoreSet(s.ScoreSet);
            ScoreRangeSet = new ScoreRangeSet(s.ScoreRangeSet);
        }

        /// <summary>
        /// convenience constructor, mimics Dictionary initializers: tag, range, value repeated
        /// </summary>
        /// <param name="tagsValuesAndRanges"></param>
        public ScoreSetWithRange(params object[] tagsValuesAndRanges) : this()
        {
            // The length must be a multiple of three, so every tag has both a range slot and a
            // value slot. A triple of a known tag, a range and 2 is accepted, while a tag with
            // only a range throws.
            if (tagsValuesAndRanges == null || tagsValuesAndRanges.Length % 3 != 0)
                throw new System.ArgumentException();

            string tag = null;
            for (int i = 0; i < tagsValuesAndRanges.Length; i++)
            {
                if (i % 3 == 0)
                {
                    // Slot 0 of each triple is cast to string. A null passes here but is rejected
                    // when the next slot checks it against Tags.
                    tag = (string)tagsValuesAndRanges[i];
                }
                else if (i % 3 == 2)
                {
                    // Slot 2 is the value. A null leaves the tag without a score, a boxed float or
                    // int is stored, and any other type, such as a double 2.0, throws.
                    if (string.IsNullOrEmpty(tag) || !Tags.Contains(tag))
                    {
                        throw new System.ArgumentException("Missing tag for value and range");
                    }

                    if (tagsValuesAndRanges[i] != null)
                    {
                        float? scoreValue = null;
                        if (tagsValuesAndRanges[i] is float)
                            scoreValue = (float)tagsValuesAndRanges[i];
                        else if (tagsValuesAndRanges[i] is int)
                            scoreValue = (int)tagsValuesAndRanges[i];

                        if (scoreValue == null)
                        {
                            throw new System.ArgumentException("Value provided cannot be converted to float");
                        }

                        ScoreSet[tag] = scoreValue;
                    }
                }
                else
                {
                    // Slot 1 is the range, and a null leaves the tag without a range.
                    if (string.IsNullOrEmpty(tag) || !Tags.Contains(tag))
                    {
                        throw new System.ArgumentException("Missing tag for value and range");
                    }

                    if (tagsValuesAndRanges[i] != null)
                    {
                        if (string.IsNullOrEmpty(tag) || !Tags.Contains(tag))
                        {
                            throw new System.ArgumentException("Missing tag for value and range");
                        }
                        ScoreRangeSet[tag] = tagsValuesAndRanges[i] as ScoreRange;
                    }
                }
            }
        }

        /// <summary>
        /// Each inner set is compared with its own Equals, and a null set is unequal to a non-null
        /// one.
        /// </summary>
        public bool Equals(ScoreSetWithRange other)
        {
            if (other == null)
                return false;

            if (ScoreSet != null && other.ScoreSet != null)
            {
                if (!ScoreSet.Equals(other.ScoreSet))
                    return false;
            }
            else
            {
                // if one is null and the other is not then they are incompatible
                if ((ScoreSet != null && other.ScoreSet == null) ||
                    (ScoreSet == null && other.ScoreSet != null))
                    return false;
            }

            if (ScoreRangeSet != null && other.ScoreRangeSet != null)
            {
                if (!ScoreRangeSet.Equals(other.ScoreRangeSet))
                    return false;
            }
            else
            {
                if ((ScoreRangeSet != null && other.ScoreRangeSet == null) ||
                    (ScoreRangeSet == null && other.ScoreRangeSet != null))
                    return false;
            }

            return true;
        }

        #region Overrides

        public override bool Equals(object obj)
        {
            ScoreSetWithRange s = obj as ScoreSetWithRange;
            return s != null && Equals(s);
        }

        public override int GetHashCode()
        {
            // Only ScoreRangeSet is hashed, with a fallback to ScoreSet when it is null and to 0
            // when both are null.
            return ScoreRangeSet?.GetHashCode() ?? ScoreSet?.GetHashCode() ?? 0;
        }

        #endregion

        #region Manipulation

        /// <summary>
        /// Add, Merge, CrossMerge and Subtract all ignore a null argument, apply the same operation
        /// to the scores and the ranges, and return nothing.
        /// </summary>
        public void Add(ScoreSetWithRange s)
        {
            if (s == null)
                return;

            ScoreSet.Add(s.ScoreSet);
            ScoreRangeSet.Add(s.ScoreRangeSet);
        }

        public void Merge(ScoreSetWithRange s)
        {
            if (s == null)
                return;

            ScoreSet.Merge(s.ScoreSet);
            ScoreRangeSet.Merge(s.ScoreRangeSet);
        }

        public void CrossMerge(ScoreSetWithRange s)
        {
            if (s == null)
                return;

            ScoreSet.CrossMerge(s.ScoreSet);
            ScoreRangeSet.CrossMerge(s.ScoreRangeSet);
        }

        public void Subtract(ScoreSetWithRange s)
        {
            if (s == null)
                return;

            ScoreSet.Subtract(s.ScoreSet);
            ScoreRangeSet.Subtract(s.ScoreRangeSet);
        }

        #endregion

        /// <summary>
        /// offset stays 0 whenever false is returned. The range check runs first, so a candidate
        /// outside any range never reaches s.TryGetOffSet.
        /// </summary>
        public bool TryGetOffSet(ScoreSet s, out float offset, bool includeProof = false)
        {
            offset = 0;

            if (s == null)
                return false;

            if (!IsWithinRange(s, includeProof))
                return false;

            if (!s.TryGetOffSet(ScoreSet, out offset, includeProof))
                return false;

            return true;
        }

        /// <summary>
        /// The proof tag is skipped unless includeProof is set. A null s passes every tag, because
        /// IsFlavorInRange accepts null.
        /// </summary>
        public bool IsWithinRange(ScoreSet s, bool includeProof = false)
        {
            foreach (string flavorTag in Tags)
            {
                if (flavorTag.Equals(TAG_PROOF) && !includeProof)
                    continue;

                if (!IsFlavorInRange(flavorTag, s))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when either the scores or the ranges intersect, not only when both do.
        /// </summary>
        public bool Intersects(ScoreSetWithRange s)
        {
            if (s == null)
                return false;

            return ScoreSet.Intersects(s.ScoreSet) ||
                   ScoreRangeSet.Intersects(s.ScoreRangeSet);
        }

        public float? GetScore(string tag) => ScoreSet.GetScore(tag);

        public ScoreRange GetRange(string tag) => ScoreRangeSet.GetRange(tag);

        /// <summary>
        /// A tag constrains the candidate only if this object has both a score and a range for it;
        /// otherwise the tag passes. A candidate without that tag fails. The range is open below
        /// and closed above: with LowerBound 2 and UpperBound 5, a value of 2 fails, 3 and 5 pass,
        /// and 5.5 fails.
        /// </summary>
        public bool IsFlavorInRange(string flavorTag, ScoreSet s)
        {
            if (s == null)
                return true;

            float? flavorScore = GetScore(flavorTag);
            ScoreRange flavorRange = GetRange(flavorTag);
            float? proofScore = s.GetScore(flavorTag);

            if (!flavorScore.HasValue || flavorRange == null)
                return true;

            if (!proofScore.HasValue)
                return false;

            // if achieved is not above the minimum, it is out of range
            if (flavorRange.LowerBound >= proofScore.Value) // LowerBound >= Value, o < |
                return false;

            if (flavorRange.UpperBound < proofScore.Value)// |_____o__| UpperBound < Value
                return false;

            return true;
        }
    }
}
