// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): names the property XAML content goes to.
using System;

namespace Xamarin.Forms
{
    /// <summary>The property that takes a XAML element's content (child elements or the positional markup argument).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
