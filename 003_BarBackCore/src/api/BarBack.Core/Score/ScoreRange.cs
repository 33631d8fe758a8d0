/*
 * Defines a float interval with value equality, plus in-place addition and averaging of bounds;
 * ScoreRangeSet keeps one of these per score tag.
 */
using System;
using System.Diagnostics;

namespace BarBack.Core.Score
{
    [DebuggerDisplay("lb:{LowerBound}, ub:{UpperBound}")]
    public class ScoreRange : IEquatable<ScoreRange>
    {
        public float LowerBound { get; set; }
        public float UpperBound { get; set; }

        public ScoreRange(float lowerBound, float upperBound, bool applyMinimum = true)
        {
            // By default a negative bound is clamped to 0, so new ScoreRange(-3, 5) gives [0, 5].
            // Passing applyMinimum as false keeps the -3. Nothing here requires the lower bound to
            // be below the upper bound.
            LowerBound = lowerBound < 0 && applyMinimum ? 0 : lowerBound;
            UpperBound = upperBound < 0 && applyMinimum ? 0 : upperBound;
        }
        /// <summary>
        /// Copies the bounds as they are, without applying the negative clamp.
        /// </summary>
        public ScoreRange(ScoreRange s)
        {
            LowerBound = s.LowerBound;
            UpperBound = s.UpperBound;
        }

        public bool Equals(ScoreRange other)
        {
            return other.LowerBound == LowerBound && other.UpperBound == UpperBound;
        }
        public override bool Equals(object obj)
        {
            var other = obj as ScoreRange;
            if (other == null) return false;

            return Equals(other);
        }
        public override int GetHashCode()
        {
            // XORs the hashes of the two bounds, so equal ranges produce equal hashes.
            return LowerBound.GetHashCode() ^ UpperBound.GetHashCode();
        }

        /// <summary>
        /// Adds bound by bound with no clamping. A null argument leaves the range unchanged.
        /// </summary>
        public void Add(ScoreRange s)
        {
            if (s == null) return;

            LowerBound += s.LowerBound;
            UpperBound += s.UpperBound;
        }
        /// <summary>
        /// Averages each bound: [2, 6] merged with [4, 10] becomes [3, 8].
        /// </summary>
        public void Merge(ScoreRange s)
        {
            if (s == null) return;

            LowerBound = (LowerBound + s.LowerBound) / 2;
            UpperBound = (UpperBound + s.UpperBound) / 2;
        }
        /// <summary>
        /// The lower bound is inclusive and the upper bound exclusive: for [0, 5], 0 is inside and
        /// 5 is not.
        /// </summary>
        public bool IsWithinRange(float value)
        {
            return value >= LowerBound && value < UpperBound;
        }
    }
}
