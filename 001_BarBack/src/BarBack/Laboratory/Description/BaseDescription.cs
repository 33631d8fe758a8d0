/*
 * Holds a drink description's type, purpose and text, all set once by a constructor, and gives the
 * text as both names required by IWithName.
 */
using BarBack.Common.Interface;

namespace BarBack.Laboratory.Description
{
    /// <summary>
    /// A word or phrase that describes a drink (its size, strength or flavor)
    /// </summary>
    public class BaseDescription : IWithName
    {
        /// <summary>
        /// The setters are private, so a description cannot change after it is built.
        /// </summary>
        public DescriptionType Type { get; private set; }
        public DescriptionPurpose Purpose { get; private set; }
        public string Text { get; private set; }

        #region IWithName

        public string Name => Text;
        public string AltName => Text;

        #endregion

        /// <summary>
        /// When no purpose is given, the description serves DescriptionPurpose.All.
        /// </summary>
        public BaseDescription(DescriptionType type, string text)
            : this(type, DescriptionPurpose.All, text)
        {
        }

        public BaseDescription(DescriptionType type, DescriptionPurpose purpose, string text)
        {
            Type = type;
            Purpose = purpose;
            Text = text;
        }
    }
}
