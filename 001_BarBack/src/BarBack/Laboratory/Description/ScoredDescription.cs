/*
 * Attaches a set of scores to a tagged text, always holding it as a ScoreSetWithRange and exposing
 * the plain ScoreSet read through it. Constructors accept either a ScoreSet or a
 * ScoreSetWithRange. After TaggedDescription stores the type, optional purpose, text and tag, the
 * constructor wraps the given set in a new ScoreSetWithRange.
 */
#region Using Directives


using BarBack.Core.Score;
using BarBack.Common.Interface;

#endregion

namespace BarBack.Laboratory.Description
{
    /// <summary>
    /// Description
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Tag}")]
    public class ScoredDescription : TaggedDescription
    {
        #region ScoreSetWithRange & ScoreSet

        public ScoreSetWithRange ScoreSetWithRange { get; private set; }
        /// <summary>
        /// Computed on each read, so it always reflects the ScoreSetWithRange held at that moment.
        /// </summary>
        public ScoreSet ScoreSet { get => ScoreSetWithRange.ScoreSet; }

        #endregion

        #region Constructor

        public ScoredDescription(DescriptionType type, string text, string tag, ScoreSet ss)
    : base(type, text, tag)
        {
            ScoreSetWithRange = new ScoreSetWithRange(ss);
        }

        public ScoredDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag, ScoreSet ss)
            : base(type, purpose, text, tag)
        {
            ScoreSetWithRange = new ScoreSetWithRange(ss);
        }

        public ScoredDescription(DescriptionType type, string text, string tag, ScoreSetWithRange ss)
    : base(type, text, tag)
        {
            // Even an existing ScoreSetWithRange is wrapped in a new one rather than kept as
            // given.
            ScoreSetWithRange = new ScoreSetWithRange(ss);
        }

        public ScoredDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag, ScoreSetWithRange ss)
            : base(type, purpose, text, tag)
        {
            ScoreSetWithRange = new ScoreSetWithRange(ss);
        }

        #endregion
    }
}
