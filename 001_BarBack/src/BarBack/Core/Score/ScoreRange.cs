/*
 * Holds a lower and an upper float bound. Add sums the bounds pairwise, Merge averages them, and
 * IsWithinRange tests a value against them. Equality compares both bounds exactly.
 */
using System;
using System.Diagnostics;

using BarBack.Utility;

namespace BarBack.Core.Score
{
    [DebuggerDisplay("lb:{LowerBound}, ub:{UpperBound}")]
    public class ScoreRange : IEquatable<ScoreRange>
    {
        public float LowerBound { get; internal set; }
        public float UpperBound { get; internal set; }

        /// <summary>
        /// With applyMinimum left true, a negative bound is raised to 0, so (-3, 5) becomes (0, 5);
        /// passing false keeps negatives. The bounds are never reordered.
        /// </summary>
        public ScoreRange(float lowerBound, float upperBound, bool applyMinimum = true)
        {
            LowerBound = (lowerBound < 0f) && applyMinimum ? 0f : lowerBound;
            UpperBound = (upperBound < 0f) && applyMinimum ? 0f : upperBound;
        }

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
            ScoreRange r = obj as ScoreRange;
            return r != null && Equals(r);
        }

        public override int GetHashCode()
        {
            return LowerBound.GetHashCode() ^ UpperBound.GetHashCode();
        }

        public void Add(ScoreRange s)
        {
            if (s == null)
            {
                return;
            }

            LowerBound += s.LowerBound;
            UpperBound += s.UpperBound;
        }


        /// <summary>
        /// Averages each bound with the other range's, so (2, 6) merged with (4, 10) becomes (3,
        /// 8). A null argument leaves this range unchanged.
        /// </summary>
        public void Merge(ScoreRange s)
        {
            if (s == null)
            {
                return;
            }
            LowerBound = (LowerBound + s.LowerBound) / 2f;
            UpperBound = (UpperBound + s.UpperBound) / 2f;
        }

        /// <summary>
        /// The range is half-open, so (0, 5) accepts 0 but rejects 5.
        /// </summary>
        public bool IsWithinRange(float value)
        {
            return value >= LowerBound && value < UpperBound;
        }
    }
}
