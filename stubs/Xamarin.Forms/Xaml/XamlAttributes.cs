// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): the attributes the app's code-behind carries.
using System;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1 << 0,
        Compile = 1 << 1,
    }

    /// <summary>Asks for XamlC; the stand-in always loads XAML at run time, so it is only kept.</summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    /// <summary>The project path of the .xaml a class was generated from.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "")
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
