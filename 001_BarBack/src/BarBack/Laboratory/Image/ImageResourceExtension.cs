using System;
using System.IO;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Laboratory.Image
{
    /// <summary>
    /// XAML: {image:ImageResource Source=BarBack.Resource.Image...png}, an image embedded in the app; missing art is a blank placeholder
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            Assembly assembly = typeof(ImageResourceExtension).GetTypeInfo().Assembly;
            return ImageSource.FromStream(() => assembly.GetManifestResourceStream(Source) ?? new MemoryStream());
        }
    }
}
