// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): markup extensions and the services the loader hands them.
using System;

namespace Xamarin.Forms.Xaml
{
    /// <summary>A XAML markup extension, {prefix:Name Arg=Value}: the loader calls ProvideValue for the property's value.</summary>
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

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

    /// <summary>Resolves "prefix:Name" type names the way the XAML being loaded declares them.</summary>
    public interface IXamlTypeResolver
    {
        Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
        bool TryResolve(string qualifiedTypeName, out Type type);
    }
}
