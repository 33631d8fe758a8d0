/*
 * Pairs a ScoreSet of per-tag values with a ScoreRangeSet of per-tag ranges, and uses the pair as
 * a tolerance window to test another ScoreSet against. Instances are built empty, from given sets,
 * by copying another instance, or from a flat array of tag, range and value triples. The mutators
 * forward each operation to both inner sets. IsWithinRange checks each tag of ScoreSet.Tags
 * through IsFlavorInRange, optionally skipping proof. TryGetOffSet asks the other set for an
 * offset only after that check passes.
 */
using System;
using System.Collections.Generic;

namespace BarBack.Core.Score
{
    public class ScoreSetWithRange : IEquatable<ScoreSetWithRange>
    {
        public ScoreSet ScoreSet { get; private set; }
        public ScoreRangeSet ScoreRangeSet { get; private set; }
        #region Track

        /// <summary>
        /// Starts with two empty sets so that the mutators and lookups have objects to work on.
        /// </summary>
        public ScoreSetWithRange() : base()
        {
            ScoreSet = new ScoreSet();
            ScoreRangeSet = new ScoreRangeSet();
        }

        /// <summary>
        /// Keeps the given instance itself rather than a copy, and keeps the fresh empty range set.
        /// </summary>
        public ScoreSetWithRange(ScoreSet s) : this()
        {
            ScoreSet = s;
        }

        public ScoreSetWithRange(ScoreSet s, ScoreRangeSet sr) : this(s)
        {
            ScoreRangeSet = sr;
        }

        /// <summary>
        /// Does not chain to the default constructor. It copies both inner sets through their own
        /// copy constructors, so later changes to this instance do not reach the source's inner
        /// sets.
        /// </summary>
        public ScoreSetWithRange(ScoreSetWithRange s)
        {
            ScoreSet = new ScoreSet(s.ScoreSet);
            ScoreRangeSet = new ScoreRangeSet(s.ScoreRangeSet);
        }

        /// <summary>
        /// this method requires that tagsValuesAndRanges is divisible by 3 and
        /// at i%3 = 0 is a valid score set tag,
        /// at i%3 = 1 is a ScoreRange;
        /// at i%3 = 2 is a float;
        /// </summary>
        /// <param name="tagsValuesAndRanges"></param>
        public ScoreSetWithRange(params Object[] tagsValuesAndRanges) : this()
        {
            // The array must be whole triples, so 3 or 6 elements are accepted and 4 throws. A
            // null array also throws.
            if(tagsValuesAndRanges == null || tagsValuesAndRanges.Length % 3 != 0)
            {
                throw new ArgumentException();
            }
            // Set by the first element of each triple and then checked by the range and value
            // elements that follow it.
            String tag = null;
            for(int i = 0; i < tagsValuesAndRanges.Length; ++i)
            {
                switch(i%3)
                {
                    case 0:
                        // A non-string tag throws on this cast. A null tag passes here and is
                        // rejected at the next element.
                        tag = (String) tagsValuesAndRanges[i];
                        break;
                    case 2:
                        // Rejects a value whose triple has no tag or a tag outside ScoreSet.Tags.
                        if(String.IsNullOrEmpty(tag) || !ScoreSet.Tags.Contains(tag))
                        {
                            throw new ArgumentException("Missing tag for value and range");
                        }
                        // A null value leaves that tag's score as it was.
                        if(tagsValuesAndRanges[i] != null)
                        {
                            float? value = null;
                            // Only float and int are accepted, so 5 becomes 5.0f while a double
                            // such as 5.0 throws.
                            if(tagsValuesAndRanges[i] is float)
                                value = (float) tagsValuesAndRanges[i];
                            else if(tagsValuesAndRanges[i] is int)
                                value = (float) (int) tagsValuesAndRanges[i];
                            if(!value.HasValue)
                            {
                                throw new ArgumentException("Value provided cannot be converted to float");
                            }
                            ScoreSet[tag] = value;
                        }
                        break;
                    case 1:
                        // A null range is allowed and leaves that tag's range unset. Any object
                        // that is not a ScoreRange is stored as null because of the as cast.
                        if(String.IsNullOrEmpty(tag) || !ScoreSet.Tags.Contains(tag))
                        {
                            throw new ArgumentException("Missing tag for value and range");
                        }
                        if(tagsValuesAndRanges[i] != null)
                        {
                            if(String.IsNullOrEmpty(tag) || !ScoreSet.Tags.Contains(tag))
                            {
                                throw new ArgumentException("Missing tag for value and range");
                            }
                            ScoreRangeSet[tag] = tagsValuesAndRanges[i] as ScoreRange;
                        }
                        break;
                }
            }
        }
        #endregion
        #region Accessors

        /// <summary>
        /// Two null inner sets count as equal and one null counts as unequal. Otherwise the
        /// comparison is left to each inner set's own Equals.
        /// </summary>
        public bool Equals(ScoreSetWithRange other)
        {
            if(other == null)
            {
                return false;
            }

            if(ScoreSet != null && other.ScoreSet != null && !ScoreSet.Equals(other.ScoreSet))
                return false;
            if(ScoreSet != null && other.ScoreSet == null || (ScoreSet == null && other.ScoreSet != null))
                return false;

            if(ScoreRangeSet != null && other.ScoreRangeSet != null && !ScoreRangeSet.Equals(other.ScoreRangeSet))
                return false;
            if(ScoreRangeSet != null && other.ScoreRangeSet == null || (ScoreRangeSet == null && other.ScoreRangeSet != null))
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            var ss = obj as ScoreSetWithRange;
            if(ss != null)
                return Equals(ss);
            return false;
        }
        /// <summary>
        /// Uses the range set's hash when it exists, falls back to the score set's hash, and gives
        /// 0 when both are null.
        /// </summary>
        public override int GetHashCode()
        {
            return ScoreRangeSet?.GetHashCode() ?? (ScoreSet?.GetHashCode()).GetValueOrDefault();
        }
        #endregion
        #region Mutators
        /// <summary>
        /// A null argument is ignored. Otherwise both inner sets receive the same Add, as in each
        /// mutator below.
        /// </summary>
        public void Add(ScoreSetWithRange s)
        {
            if(s == null)
                return;
            ScoreSet.Add(s.ScoreSet);
            ScoreRangeSet.Add(s.ScoreRangeSet);
        }

        public void Merge(ScoreSetWithRange s)
        {
            if(s == null)
                return;
            ScoreSet.Merge(s.ScoreSet);
            ScoreRangeSet.Merge(s.ScoreRangeSet);
        }

        public void CrossMerge(ScoreSetWithRange s)
        {
            if(s == null)
                return;
            ScoreSet.CrossMerge(s.ScoreSet);
            ScoreRangeSet.CrossMerge(s.ScoreRangeSet);
        }

        public void Subtract(ScoreSetWithRange s)
        {
            if(s == null)
                return;
            ScoreSet.Subtract(s.ScoreSet);
            ScoreRangeSet.Subtract(s.ScoreRangeSet);
        }
        #endregion

        /// <summary>
        /// Returns false with offset 0 when s is null or outside this window. Only when every
        /// checked tag is in range does the offset come from s measured against this instance's
        /// ScoreSet.
        /// </summary>
        public bool TryGetOffSet(ScoreSet s, out float offset, bool includeProof = false)
        {
            offset = 0.0f;
            if(s == null)
                return false;
            if(!IsWithinRange(s, includeProof))
                return false;
            if(!s.TryGetOffSet(ScoreSet, out offset, includeProof))
                return false;
            return true;
        }

        /// <summary>
        /// Walks every known tag, not just the ones set here. Tags with no score or range of their
        /// own pass automatically, and proof is skipped unless includeProof is true.
        /// </summary>
        public bool IsWithinRange(ScoreSet s, bool includeProof = false)
        {
            foreach(var tag in ScoreSet.Tags)
            {
                if(!includeProof && tag.Equals(ScoreSet.TAG_PROOF))
                    continue;
                if(!IsFlavorInRange(tag, s))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when either the scores or the ranges overlap, and false for null.
        /// </summary>
        public bool Intersects(ScoreSetWithRange s)
        {
            if(s == null)
                return false;
            return ScoreSet.Intersects(s.ScoreSet) || ScoreRangeSet.Intersects(s.ScoreRangeSet);
        }

        public float? GetScore(string tag)
        {
            return ScoreSet.GetScore(tag);
        }
        public ScoreRange GetRange(string tag)
        {
            return ScoreRangeSet.GetRange(tag);
        }

        /// <summary>
        /// The lower bound is exclusive and the upper bound is inclusive. With a range of 2 to 5, a
        /// score of 2 fails, 5 passes and 5.1 fails. A tag needs both its own score and range to
        /// constrain anything, and then a missing score in s fails. A null s passes.
        /// </summary>
        public bool IsFlavorInRange(string flavorTag, ScoreSet s)
        {
            if(s == null)
                return true;

            float? myScore = GetScore(flavorTag);
            ScoreRange myRange = GetRange(flavorTag);
            float? theirScore = s.GetScore(flavorTag);
            if (!myScore.HasValue || myRange == null)//if we don't define a range, we're tolerant of everything. 
                return true;
            else if (!theirScore.HasValue)//if we don't have a score to compare, we're intolerant
                return false;
            else if(myRange.LowerBound >= theirScore)
                return false;
            else if(myRange.UpperBound < theirScore)
                return false;
            return true;
        }
    }
}
