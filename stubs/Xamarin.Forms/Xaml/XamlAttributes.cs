// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): the attributes, options and exception the app's code-behinds name,
// and the markup-extension interfaces. (The XAML loader itself is in the other files of this folder.)
using System;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1 << 0,
        Compile = 1 << 1,
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationOptions XamlCompilationOptions { get; set; }

        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public string FilePath { get; }

        /// <summary>
        /// This constructor has no CallerFilePath on its parameter, unlike Xamarin.Forms, so an
        /// omitted argument leaves FilePath empty instead of filling in the caller's source path.
        /// </summary>
        public XamlFilePathAttribute(string filePath = "")
        {
            FilePath = filePath;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }

        public XamlParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }
}
