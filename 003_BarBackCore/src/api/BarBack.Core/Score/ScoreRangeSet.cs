/*
 * Maps score tags to ScoreRange objects and combines two such maps tag by tag. The params
 * constructor takes alternating tag and range arguments and accepts only tags listed in
 * ScoreSet.Tags. Add, Subtract, Merge and CrossMerge each walk ScoreSet.Tags, so any stored key
 * outside that list is left alone. Each of these methods changes this set in place and treats a
 * null argument as an empty set. In Add and Subtract the proof tag is averaged or halved instead
 * of summed, in the same way as ScoreSet.Combine.
 */
using System;
using System.Collections.Generic;

namespace BarBack.Core.Score
{
    public class ScoreRangeSet : IEquatable<ScoreRangeSet>
    {
        private Dictionary<string, ScoreRange> Ranges { get; set; }

        public ScoreRangeSet() { Ranges = new Dictionary<string, ScoreRange>(); }
        /// <summary>
        /// Builds a new ScoreRange for each entry, so later in-place changes to the source's ranges
        /// do not reach this copy.
        /// </summary>
        public ScoreRangeSet(ScoreRangeSet s) : this()
        {
            if (s == null) return;

            foreach (var key in s.Ranges.Keys)
                Ranges.Add(key, new ScoreRange(s.Ranges[key]));
        }
        /// <summary>
        /// For example, (ScoreSet.TAG_SWEET, new ScoreRange(1, 3), ScoreSet.TAG_TART, null) stores
        /// only the sweet range. A null value skips its tag, an odd argument count throws, and a
        /// repeated tag keeps its last range.
        /// </summary>
        public ScoreRangeSet(params object[] tagsAndRanges) : this()
        {
            if (tagsAndRanges == null || tagsAndRanges.Length % 2 != 0) throw new ArgumentException();

            string curTag = null;
            for (int i = 0; i < tagsAndRanges.Length; i++)
            {
                if (i % 2 == 0)
                    curTag = (string)tagsAndRanges[i];
                else if(tagsAndRanges[i] != null)
                {
                    // The tag is checked only when its value is non-null, so a null value is
                    // skipped whatever its tag.
                    if (string.IsNullOrEmpty(curTag) || !ScoreSet.Tags.Contains(curTag)) throw new ArgumentException("Missing tag for value");

                    var curScoreRange = tagsAndRanges[i] as ScoreRange;
                    if (curScoreRange == null) throw new ArgumentException("Value provided was not a ScoreRange");

                    // The caller's ScoreRange object is stored by reference rather than copied.
                    if (Ranges.ContainsKey(curTag))
                        Ranges[curTag] = curScoreRange;
                    else
                        Ranges.Add(curTag, curScoreRange);
                }
            }
        }

        public bool Equals(ScoreRangeSet other)
        {
            if (other == null || other.Ranges.Count != Ranges.Count) return false;

            foreach (var key in Ranges.Keys)
            {
                if (!other.Ranges.ContainsKey(key)) return false;
                // The static object.Equals handles nulls and identical references, and otherwise
                // falls through to ScoreRange.Equals(object) for bound-by-bound comparison.
                if (!Equals(Ranges[key], other.Ranges[key])) return false;
            }

            return true;
        }
        public override bool Equals(object obj)
        {
            var other = obj as ScoreRangeSet;
            if (other == null) return false;

            return Equals(other);
        }
        public override int GetHashCode()
        {
            return Ranges.GetHashCode();
        }

        /// <summary>
        /// For flavor tags present on both sides, the bounds are summed: [1, 3] plus [2, 4] gives
        /// [3, 7], and the clamping constructor turns any negative sum into 0. A tag found only in
        /// the argument is stored by reference to the argument's range. A tag found only here stays
        /// unchanged.
        /// </summary>
        public void Add(ScoreRangeSet s)
        {
            if (s == null) s = new ScoreRangeSet();

            foreach(var tag in ScoreSet.Tags)
            {
                var curScoreRange = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                var checkScoreRange = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                // Proof is averaged rather than summed. A proof range present on only one side is
                // halved: own [40, 60] with no proof in s becomes [20, 30].
                if (tag.Equals(ScoreSet.TAG_PROOF))
                {
                    if (curScoreRange != null && checkScoreRange != null)
                        Ranges[tag] = new ScoreRange((curScoreRange.LowerBound + checkScoreRange.LowerBound) / 2, (curScoreRange.UpperBound + checkScoreRange.UpperBound) / 2);
                    else if (curScoreRange != null && checkScoreRange == null)
                        Ranges[tag] = new ScoreRange(curScoreRange.LowerBound / 2, curScoreRange.UpperBound / 2);
                    else if (curScoreRange == null && checkScoreRange != null)
                        Ranges.Add(tag, new ScoreRange(checkScoreRange.LowerBound / 2, checkScoreRange.UpperBound / 2));
                }
                else
                {
                    if (curScoreRange != null && checkScoreRange != null)
                        Ranges[tag] = new ScoreRange(curScoreRange.LowerBound + checkScoreRange.LowerBound, curScoreRange.UpperBound + checkScoreRange.UpperBound);
                    else if (curScoreRange == null && checkScoreRange != null)
                        Ranges.Add(tag, checkScoreRange);
                }
            }
        }
        /// <summary>
        /// A flavor tag changes only when both sides have it, becoming the bound difference clamped
        /// at 0: [5, 8] minus [2, 10] gives [3, 0]. Flavor tags found only in s are not added.
        /// </summary>
        public void Subtract(ScoreRangeSet s)
        {
            if (s == null) s = new ScoreRangeSet();

            foreach (var tag in ScoreSet.Tags)
            {
                var curScoreRange = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                var checkScoreRange = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                // Proof becomes half the difference. If only s has proof, the negated half-bounds
                // go through the clamping constructor, so non-negative bounds in s produce [0, 0].
                if (tag.Equals(ScoreSet.TAG_PROOF))
                {
                    if (curScoreRange != null && checkScoreRange != null)
                        Ranges[tag] = new ScoreRange((curScoreRange.LowerBound - checkScoreRange.LowerBound) / 2, (curScoreRange.UpperBound - checkScoreRange.UpperBound) / 2);
                    else if (curScoreRange != null && checkScoreRange == null)
                        Ranges[tag] = new ScoreRange(curScoreRange.LowerBound / 2, curScoreRange.UpperBound / 2);
                    else if (curScoreRange == null && checkScoreRange != null)
                        Ranges.Add(tag, new ScoreRange(-checkScoreRange.LowerBound / 2, -checkScoreRange.UpperBound / 2));
                }
                else
                {
                    if (curScoreRange != null && checkScoreRange != null)
                        Ranges[tag] = new ScoreRange(curScoreRange.LowerBound - checkScoreRange.LowerBound, curScoreRange.UpperBound - checkScoreRange.UpperBound);
                }
            }
        }
        /// <summary>
        /// Applies the proof rule to every tag: ranges on both sides are averaged, and a range on
        /// only one side is halved and stored here.
        /// </summary>
        public void Merge(ScoreRangeSet s)
        {
            if (s == null) s = new ScoreRangeSet();

            foreach (var tag in ScoreSet.Tags)
            {
                var curScoreRange = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                var checkScoreRange = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (curScoreRange != null && checkScoreRange != null)
                    Ranges[tag] = new ScoreRange((curScoreRange.LowerBound + checkScoreRange.LowerBound) / 2, (curScoreRange.UpperBound + checkScoreRange.UpperBound) / 2);
                else if (curScoreRange != null && checkScoreRange == null)
                    Ranges[tag] = new ScoreRange(curScoreRange.LowerBound / 2, curScoreRange.UpperBound / 2);
                else if (curScoreRange == null && checkScoreRange != null)
                    Ranges.Add(tag, new ScoreRange(checkScoreRange.LowerBound / 2, checkScoreRange.UpperBound / 2));
            }
        }
        /// <summary>
        /// Averages only where both sides have a range. A range present only here is kept as it is,
        /// and one present only in s is copied in at full value rather than halved.
        /// </summary>
        public void CrossMerge(ScoreRangeSet s)
        {
            if (s == null) s = new ScoreRangeSet();

            foreach (var tag in ScoreSet.Tags)
            {
                var curScoreRange = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                var checkScoreRange = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (curScoreRange != null && checkScoreRange != null)
                    Ranges[tag] = new ScoreRange((curScoreRange.LowerBound + checkScoreRange.LowerBound) / 2, (curScoreRange.UpperBound + checkScoreRange.UpperBound) / 2);
                else if(curScoreRange == null && checkScoreRange != null)
                        Ranges.Add(tag, new ScoreRange(checkScoreRange));
            }
        }

        /// <summary>
        /// Returns true as soon as any tag key appears in both sets, whatever the range values are.
        /// An empty set never intersects.
        /// </summary>
        public bool Intersects(ScoreRangeSet s)
        {
            if (s == null) return false;

            foreach (var tag in Ranges.Keys)
                if (s.Ranges.ContainsKey(tag)) return true;

            return false;
        }

        /// <summary>
        /// Reading a missing tag returns null; assigning null removes the tag.
        /// </summary>
        public ScoreRange this[string tag]
        {
            get
            {
                return GetRange(tag);
            }
            set
            {
                SetRange(tag, value);
            }
        }
        /// <summary>
        /// Returns the stored instance, so changing its bounds changes this set.
        /// </summary>
        public ScoreRange GetRange(string tag)
        {
            if (Ranges.ContainsKey(tag))
                return Ranges[tag];

            return null;
        }
        /// <summary>
        /// Null removes the tag; any other value inserts or replaces it. The tag is not checked
        /// against ScoreSet.Tags here.
        /// </summary>
        internal void SetRange(string tag, ScoreRange value)
        {
            if (Ranges.ContainsKey(tag))
            {
                if (value == null)
                    Ranges.Remove(tag);
                else
                    Ranges[tag] = value;
            }
            else if (value != null)
                Ranges.Add(tag, value);
        }
    }
}
