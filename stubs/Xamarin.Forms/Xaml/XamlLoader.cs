// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): the run-time XAML loader that builds the element tree of a .xaml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    internal static class XamlNames
    {
        public const string Forms = "http://xamarin.com/schemas/2014/forms";
        public const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        public const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static bool IsX(string xmlns)
        {
            return xmlns == X2009 || xmlns == X2006;
        }
    }

    /// <summary>
    /// Loads XAML at run time: the generated InitializeComponent calls <see cref="Extensions.LoadFromXaml{TXaml}(TXaml, Type)"/>
    /// and then <see cref="FindByName{T}"/> for each x:Name field.
    /// </summary>
    public static class XamlLoader
    {
        static readonly ConditionalWeakTable<object, Dictionary<string, object>> s_NameScopes =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        static readonly ConditionalWeakTable<Type, ResourceDictionary> s_SourceInstances =
            new ConditionalWeakTable<Type, ResourceDictionary>();

        /// <summary>Builds the XAML whose x:Class is <paramref name="callingType"/> onto <paramref name="view"/>.</summary>
        public static void Load(object view, Type callingType)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            XamlResources resources = XamlResources.Of(callingType.Assembly);
            string name = resources.NameOfClass(callingType);
            if (name == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    resources = XamlResources.Of(assembly);
                    name = resources.NameOfClass(callingType);
                    if (name != null)
                    {
                        break;
                    }
                }
            }
            if (name == null)
            {
                throw new XamlParseException("No embedded XAML resource has x:Class=\"" + callingType.FullName + "\"");
            }
            Load(view, resources.Read(name), resources.Assembly, name);
        }

        /// <summary>Builds the given XAML text onto <paramref name="view"/>; <paramref name="resourcePath"/> is the project path
        /// of the XAML (the base of its ResourceDictionary Source paths), or null.</summary>
        public static void Load(object view, string xaml, Assembly assembly, string resourcePath)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            }
            catch (System.Xml.XmlException e)
            {
                throw new XamlParseException((resourcePath ?? "XAML") + ": " + e.Message);
            }
            var names = new Dictionary<string, object>(StringComparer.Ordinal);
            lock (s_NameScopes)
            {
                s_NameScopes.Remove(view);
                s_NameScopes.Add(view, names);
            }
            var builder = new XamlBuilder(assembly ?? view.GetType().Assembly, resourcePath, view, names);
            builder.BuildRoot(document.Root);
        }

        /// <summary>The object registered by x:Name in the XAML loaded onto <paramref name="root"/>, or default.</summary>
        public static T FindByName<T>(object root, string name)
        {
            object value = FindByName(root, name);
            return value == null ? default(T) : (T)value;
        }

        /// <summary>The object registered by x:Name in the XAML loaded onto <paramref name="root"/>, or null.</summary>
        public static object FindByName(object root, string name)
        {
            if (root != null && s_NameScopes.TryGetValue(root, out Dictionary<string, object> names)
                && names.TryGetValue(name, out object value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// The dictionary a ResourceDictionary Source names: <paramref name="source"/> (may end in ";assembly=Name")
        /// relative to <paramref name="basePath"/>, the project path of the XAML that holds it. A XAML with an
        /// x:Class is made through its class (one shared instance per class); one without is loaded into a new
        /// ResourceDictionary.
        /// </summary>
        public static ResourceDictionary LoadResourceDictionary(string source, string basePath, Assembly assembly)
        {
            int semicolon = source.IndexOf(";assembly=", StringComparison.Ordinal);
            if (semicolon >= 0)
            {
                string assemblyName = source.Substring(semicolon + ";assembly=".Length).Trim();
                source = source.Substring(0, semicolon);
                assembly = XamlTypes.LoadAssembly(assemblyName) ?? assembly;
            }
            XamlResources resources = null;
            string name = null;
            foreach (Assembly candidate in assembly != null ? new[] { assembly }
                : AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray())
            {
                resources = XamlResources.Of(candidate);
                name = resources.Find(source, basePath);
                if (name != null)
                {
                    assembly = candidate;
                    break;
                }
            }
            if (name == null)
            {
                throw new XamlParseException("ResourceDictionary Source not found: " + source
                    + (basePath != null ? " (from " + basePath + ")" : string.Empty));
            }
            string xClass = resources.ClassOf(name);
            Type type = xClass == null ? null : assembly.GetType(xClass);
            if (type != null && typeof(ResourceDictionary).IsAssignableFrom(type))
            {
                lock (s_SourceInstances)
                {
                    if (!s_SourceInstances.TryGetValue(type, out ResourceDictionary instance))
                    {
                        instance = (ResourceDictionary)Activator.CreateInstance(type, true);
                        s_SourceInstances.Add(type, instance);
                    }
                    return instance;
                }
            }
            var dictionary = new ResourceDictionary();
            Load(dictionary, resources.Read(name), assembly, name);
            return dictionary;
        }
    }
}
