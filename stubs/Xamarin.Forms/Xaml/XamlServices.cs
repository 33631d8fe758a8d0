// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): the services the XAML loader hands to IMarkupExtension.ProvideValue.
using System;

namespace Xamarin.Forms.Xaml
{
    /// <summary>The object and property a markup extension's value goes to.</summary>
    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    /// <summary>The root object of the XAML being loaded (the page or dictionary of x:Class).</summary>
    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }
}
