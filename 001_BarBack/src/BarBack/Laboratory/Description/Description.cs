/*
 * Describes a tagged text that applies within a score range, and exposes that range's bounds
 * directly as UpperBound and LowerBound. Each constructor hands the type, optional purpose, text
 * and tag to TaggedDescription, then builds its own ScoreRange from one of three sources: a given
 * range, two bounds, or another RangedDescription's bounds.
 */
#region Using Directives

using System;

using BarBack.Core.Score;
using BarBack.Common.Interface;

#endregion

namespace BarBack.Laboratory.Description
{
    /// <summary>
    /// Description
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Tag}")]
    public class RangedDescription : TaggedDescription
    {
        /// <summary>
        /// Assigned only in the constructors, so after construction UpperBound and LowerBound
        /// always read from this same range object.
        /// </summary>
        public ScoreRange ScoreRange { get; private set; }

        public float UpperBound => ScoreRange.UpperBound;

        public float LowerBound => ScoreRange.LowerBound;

        #region Constructor

        public RangedDescription(DescriptionType type, string text, string tag, ScoreRange r)
            : base(type, text, tag)
        {
            // A new ScoreRange is built from r rather than holding r itself.
            ScoreRange = new ScoreRange(r);
        }

        public RangedDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag, ScoreRange r)
            : base(type, purpose, text, tag)
        {
            ScoreRange = new ScoreRange(r);
        }

        public RangedDescription(DescriptionType type, string text, string tag, float lowerBound, float upperBound)
            : base(type, text, tag)
        {
            ScoreRange = new ScoreRange(lowerBound, upperBound, true);
        }

        public RangedDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag, float lowerBound, float upperBound)
            : base(type, purpose, text, tag)
        {
            ScoreRange = new ScoreRange(lowerBound, upperBound, true);
        }

        public RangedDescription(RangedDescription description)
            : base(description.Type, description.Purpose, description.Text, description.Tag)
        {
            // The range is rebuilt from the source's bounds with the same flag as the bound-based
            // constructors, so the copy holds its own ScoreRange. A null description throws
            // NullReferenceException while the base arguments are read.
            ScoreRange = new ScoreRange(description.LowerBound, description.UpperBound, true);
        }

        public RangedDescription(string text, string tag, RangedDescription description)
            : base(description.Type, description.Purpose, text, tag)
        {
            ScoreRange = new ScoreRange(description.LowerBound, description.UpperBound, true);
        }

        public RangedDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag, RangedDescription description)
            : base(type, purpose, text, tag)
        {
            ScoreRange = new ScoreRange(description.LowerBound, description.UpperBound, true);
        }

        #endregion
    }
}
