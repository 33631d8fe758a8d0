// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): LoadFromXaml, as code-behind and the generated InitializeComponent call it.
using System;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        /// <summary>
        /// Builds the element tree of the .xaml whose x:Class is <paramref name="callingType"/> onto <paramref name="view"/>.
        /// </summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }

        /// <summary>Builds the element tree of the given XAML text onto <paramref name="view"/>.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            XamlLoader.Load(view, xaml, view?.GetType().Assembly, null);
            return view;
        }
    }
}
