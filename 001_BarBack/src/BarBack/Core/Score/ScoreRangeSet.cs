/*
 * Maps score tags to ScoreRange values and combines whole sets tag by tag. Add, Subtract, Merge
 * and CrossMerge walk ScoreSet.Tags, so they never change a key outside that list. In Add and
 * Subtract the proof tag is not summed or subtracted. Instead it is averaged with the other side,
 * and a side that lacks proof counts as zero. Results are built with the default ScoreRange
 * constructor, so a bound that a calculation drives below zero is stored as 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BarBack.Core.Score
{
    public class ScoreRangeSet : IEquatable<ScoreRangeSet>
    {
        /// <summary>
        /// A tag is either absent or maps to a non-null range, because SetRange removes the key
        /// instead of storing null.
        /// </summary>
        private Dictionary<string, ScoreRange> Ranges { get; set; }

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

        public ScoreRangeSet()
        {
            Ranges = new Dictionary<string, ScoreRange>();
        }

        /// <summary>
        /// Copies each range into a new ScoreRange, so later in-place changes to one set's ranges
        /// do not show in the other. A null source gives an empty set.
        /// </summary>
        public ScoreRangeSet(ScoreRangeSet s) : this()
        {
            if (s == null)
            {
                return;
            }

            foreach (string tag in s.Ranges.Keys)
            {
                Ranges.Add(tag, new ScoreRange(s.Ranges[tag]));
            }
        }

        /// <summary>
        /// Takes alternating tag and ScoreRange arguments, for example (ScoreSet.TAG_SWEET, new
        /// ScoreRange(2, 4)). A null array or an odd count throws, and a pair whose range is null
        /// is skipped. A repeated tag keeps the last range, and ranges are stored as passed, not
        /// copied.
        /// </summary>
        public ScoreRangeSet(params object[] tagsAndRanges) : this()
        {
            if (tagsAndRanges == null || tagsAndRanges.Length % 2 != 0)
            {
                throw new ArgumentException();
            }

            string tag = null;
            for (int i = 0; i < tagsAndRanges.Length; i++)
            {
                // We have a tag
                if (i % 2 == 0)
                {
                    // A non-string in a tag position makes this cast throw InvalidCastException.
                    tag = (string)tagsAndRanges[i];
                }
                // We have a value
                else if (tagsAndRanges[i] != null)
                {
                    // Only tags listed in ScoreSet.Tags are accepted. The check runs only when a
                    // non-null value is reached, so a bad tag paired with a null value is not
                    // rejected.
                    if (string.IsNullOrEmpty(tag) || !ScoreSet.Tags.Contains(tag))
                    {
                        throw new ArgumentException("Missing tag for value");
                    }

                    if (!(tagsAndRanges[i] is ScoreRange value))
                    {
                        throw new ArgumentException("Value provided was not a ScoreRange");
                    }

                    if (Ranges.ContainsKey(tag))
                    {
                        Ranges[tag] = value;
                    }
                    else
                    { 
                        Ranges.Add(tag, value);
                    }
                }
            }
        }

        /// <summary>
        /// Two sets are equal when they hold the same tags and each pair of ranges has identical
        /// bounds. Because the counts are checked first, testing one direction in the loop is
        /// enough.
        /// </summary>
        public bool Equals(ScoreRangeSet other)
        {
            if (other == null || other.Ranges.Count != Ranges.Count)
            {
                return false;
            }

            foreach (string tag in Ranges.Keys)
            {
                if (!other.Ranges.ContainsKey(tag))
                {
                    return false;
                }

                if (!Ranges[tag].Equals(other.Ranges[tag]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            ScoreRangeSet sSet = obj as ScoreRangeSet;
            return sSet != null && Equals(sSet);
        }

        public override int GetHashCode()
        {
            return Ranges.GetHashCode();
        }

        /// <summary>
        /// A null argument counts as an empty set. An ordinary tag held by both sets has its bounds
        /// summed. A tag only in s is added, and a tag only here is left unchanged.
        /// </summary>
        public void Add(ScoreRangeSet s)
        {
            if (s == null)
            {
                s = new ScoreRangeSet();
            }

            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange myValue = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                ScoreRange otherValue = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (tag.Equals(ScoreSet.TAG_PROOF))
                {
                    if (myValue != null && otherValue != null)
                    {
                        // When both sets hold proof it is averaged rather than summed: (40, 80)
                        // with (60, 100) gives (50, 90).
                        Ranges[tag] = new ScoreRange((myValue.LowerBound + otherValue.LowerBound) / 2f, (myValue.UpperBound + otherValue.UpperBound) / 2f);
                    }
                    else if (myValue != null && otherValue == null)
                    {
                        // Proof held only here is halved, as if the other side were zero: (40, 80)
                        // becomes (20, 40).
                        Ranges[tag] = new ScoreRange(myValue.LowerBound / 2f , myValue.UpperBound / 2f);
                    }
                    else if (myValue == null && otherValue != null)
                    {
                        Ranges.Add(tag, new ScoreRange(otherValue.LowerBound / 2f, otherValue.UpperBound / 2f));
                    }
                }
                else if (myValue != null && otherValue != null)
                {
                    Ranges[tag] = new ScoreRange(myValue.LowerBound + otherValue.LowerBound, myValue.UpperBound + otherValue.UpperBound);
                }
                else if (myValue == null && otherValue != null)
                {
                    // This stores s's own ScoreRange object, so both sets hold the same instance
                    // until one side replaces it.
                    Ranges.Add(tag, otherValue);
                }
            }
        }

        /// <summary>
        /// Mirrors Add with subtraction. An ordinary tag changes only when both sets hold it; a tag
        /// only in s is not added. Results pass through the ScoreRange constructor, so a difference
        /// below zero is stored as 0: (2, 5) minus (3, 4) gives (0, 1).
        /// </summary>
        public void Subtract(ScoreRangeSet s)
        {
            if (s == null)
            {
                s = new ScoreRangeSet();
            }

            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange myValue = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                ScoreRange otherValue = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (tag.Equals(ScoreSet.TAG_PROOF))
                {
                    if (myValue != null && otherValue != null)
                    {
                        // Proof becomes the halved difference: (60, 100) minus (20, 40) gives (20,
                        // 30).
                        Ranges[tag] = new ScoreRange((myValue.LowerBound - otherValue.LowerBound) / 2f, (myValue.UpperBound - otherValue.UpperBound) / 2f);
                    }
                    else if (myValue != null && otherValue == null)
                    {
                        Ranges[tag] = new ScoreRange(myValue.LowerBound / 2f, myValue.UpperBound / 2f);
                    }
                    else if (myValue == null && otherValue != null)
                    {
                        // The negated halves are passed to the constructor, which raises negative
                        // bounds to 0. So when s's proof bounds are not negative, the range added
                        // is (0, 0).
                        Ranges.Add(tag, new ScoreRange(-otherValue.LowerBound / 2f, -otherValue.UpperBound / 2f));
                    }
                }
                else if (myValue != null && otherValue != null)
                {
                    Ranges[tag] = new ScoreRange(myValue.LowerBound - otherValue.LowerBound, myValue.UpperBound - otherValue.UpperBound);
                }
            }
        }

        /// <summary>
        /// Averages every tag in ScoreSet.Tags and counts a side that lacks the tag as zero. (4, 8)
        /// here with nothing in s becomes (2, 4), and (4, 8) held only in s is added as (2, 4).
        /// </summary>
        public void Merge(ScoreRangeSet s)
        {
            if (s == null)
            {
                s = new ScoreRangeSet();
            }

            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange myValue = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                ScoreRange otherValue = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (myValue != null && otherValue != null)
                {
                    Ranges[tag] = new ScoreRange((myValue.LowerBound + otherValue.LowerBound) / 2f, (myValue.UpperBound + otherValue.UpperBound) / 2f);
                }
                else if (myValue != null && otherValue == null)
                {
                    Ranges[tag] = new ScoreRange(myValue.LowerBound / 2f, myValue.UpperBound / 2f);
                }
                else if (myValue == null && otherValue != null)
                {
                    Ranges.Add(tag, new ScoreRange(otherValue.LowerBound / 2f, otherValue.UpperBound / 2f));
                }
            }
        }

        /// <summary>
        /// Works like Merge, but a tag held by only one side keeps its full range. A range only
        /// here stays as it is, and a range only in s is copied in unchanged.
        /// </summary>
        public void CrossMerge(ScoreRangeSet s)
        {
            if (s == null)
            {
                s = new ScoreRangeSet();
            }

            foreach (string tag in ScoreSet.Tags)
            {
                ScoreRange myValue = Ranges.ContainsKey(tag) ? Ranges[tag] : null;
                ScoreRange otherValue = s.Ranges.ContainsKey(tag) ? s.Ranges[tag] : null;

                if (myValue != null && otherValue != null)
                {
                    Ranges[tag] = new ScoreRange((myValue.LowerBound + otherValue.LowerBound) / 2f, (myValue.UpperBound + otherValue.UpperBound) / 2f);
                }
                else if (myValue == null && otherValue != null)
                {
                    Ranges.Add(tag, new ScoreRange(otherValue));
                }
            }
        }

        /// <summary>
        /// Reports whether the two sets share at least one tag, without comparing the ranges. A
        /// null argument gives false.
        /// </summary>
        public bool Intersects(ScoreRangeSet s)
        {
            if (s == null)
            {
                return false;
            }

            foreach (string tag in Ranges.Keys)
            {
                if (s.Ranges.ContainsKey(tag))
                {
                    return true;
                }
            }
            return false;
        }

        public ScoreRange GetRange(string tag)
        {
            if (!Ranges.ContainsKey(tag))
            {
                return null;
            }

            return Ranges[tag];
        }

        /// <summary>
        /// Null removes the tag if it is present and otherwise does nothing. A non-null range is
        /// stored as the same object, not a copy.
        /// </summary>
        internal void SetRange(string tag, ScoreRange value)
        {
            // Has this tag, remove or replace it
            if (Ranges.ContainsKey(tag))
            {
                if (value == null)
                {
                    Ranges.Remove(tag);
                }
                else
                {
                    Ranges[tag] = value;
                }
            }
            // Doesn't have this tag, add it
            else
            {
                if (value != null)
                {
                    Ranges.Add(tag, value);
                }
            }
        }
    }
}
