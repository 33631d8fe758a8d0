/*
 * Adds a tag string to BaseDescription and serves it for IWithTag. Each constructor hands the
 * type, text and optional purpose to the base and stores the tag as given, null included.
 */
#region Using Directives


using BarBack.Common.Interface;

#endregion

namespace BarBack.Laboratory.Description
{
    /// <summary>
    /// Tagged Description
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Tag}")]
    public class TaggedDescription : BaseDescription, IWithTag
    {
        public string Tag { get; private set; }

        /// <summary>
        /// The interface member returns the same value as the public Tag.
        /// </summary>
        string IWithTag.Tag => Tag;

        public TaggedDescription(DescriptionType type, string text, string tag)
            : base(type, text)
        {
            Tag = tag;
        }

        public TaggedDescription(DescriptionType type, DescriptionPurpose purpose, string text, string tag)
            : base(type, purpose, text)
        {
            Tag = tag;
        }

    }
}
