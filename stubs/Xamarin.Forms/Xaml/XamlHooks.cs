// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): plugs the XAML loader into ResourceDictionary when the assembly loads.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Xaml
{
    internal static class XamlHooks
    {
        /// <summary>ResourceDictionary.Source and the bare LoadFromXaml of a dictionary's code-behind go to the XAML loader.</summary>
#pragma warning disable CA2255 // the loader has to be in place before any XAML or ResourceDictionary.Source is used
        [ModuleInitializer]
        internal static void Register()
        {
            ResourceDictionary.SourceLoader = LoadSource;
            ResourceDictionary.XamlLoader = (dictionary, type) => XamlLoader.Load(dictionary, type);
        }
#pragma warning restore CA2255

        /// <summary>
        /// The dictionary a Source names. <paramref name="resourcePath"/> is the path resolved against the XAML
        /// that declares it (null when Source is set from code); a ";assembly=Name" suffix of the Uri picks the assembly.
        /// </summary>
        static ResourceDictionary LoadSource(ResourceDictionary dictionary, Uri source, string resourcePath, Assembly assembly)
        {
            string original = source.OriginalString;
            int suffix = original.IndexOf(";assembly=", StringComparison.Ordinal);
            string path = resourcePath ?? (suffix >= 0 ? original.Substring(0, suffix) : original);
            if (suffix >= 0)
            {
                path += original.Substring(suffix);
            }
            return XamlLoader.LoadResourceDictionary(path, null, assembly);
        }
    }
}
