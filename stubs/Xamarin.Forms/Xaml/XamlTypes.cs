// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): resolves XAML element names (xmlns + name) to types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    internal static class XamlTypes
    {
        static readonly Dictionary<string, Type> s_XTypes = new Dictionary<string, Type>
        {
            { "Object", typeof(object) }, { "Boolean", typeof(bool) }, { "Char", typeof(char) }, { "String", typeof(string) },
            { "Decimal", typeof(decimal) }, { "Single", typeof(float) }, { "Double", typeof(double) }, { "Byte", typeof(byte) },
            { "Int16", typeof(short) }, { "Int32", typeof(int) }, { "Int64", typeof(long) }, { "TimeSpan", typeof(TimeSpan) },
            { "Uri", typeof(Uri) }, { "Array", typeof(Array) },
        };

        /// <summary>Namespaces the default Forms xmlns stands for, in lookup order.</summary>
        static readonly string[] s_FormsNamespaces = { "Xamarin.Forms", "Xamarin.Forms.Shapes", "Xamarin.Forms.Xaml" };

        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>(StringComparer.Ordinal);

        public static Assembly LoadAssembly(string name)
        {
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
            {
                return loaded;
            }
            try
            {
                return Assembly.Load(new AssemblyName(name));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The type of element <paramref name="name"/> in <paramref name="xmlns"/>, trying "NameExtension" too when
        /// <paramref name="extension"/> is set; null when there is none.
        /// </summary>
        public static Type Resolve(string xmlns, string name, Assembly local, bool extension)
        {
            string key = xmlns + "|" + name + "|" + extension + "|" + local?.FullName;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out Type cached))
                {
                    return cached;
                }
            }
            Type type = ResolveCore(xmlns, name, local, extension);
            lock (s_Cache)
            {
                s_Cache[key] = type;
            }
            return type;
        }

        static Type ResolveCore(string xmlns, string name, Assembly local, bool extension)
        {
            if (XamlNames.IsX(xmlns))
            {
                if (s_XTypes.TryGetValue(name, out Type xType))
                {
                    return xType;
                }
                return null;
            }
            var namespaces = new List<string>();
            Assembly named = null;
            if (xmlns == XamlNames.Forms || string.IsNullOrEmpty(xmlns))
            {
                // This stub searches a fixed list of namespaces in the assembly of BindableObject
                // for the default Forms xmlns; Xamarin.Forms instead gathers them from the
                // XmlnsDefinition attributes of the loaded assemblies.
                namespaces.AddRange(s_FormsNamespaces);
                named = typeof(BindableObject).Assembly;
            }
            else
            {
                string value = xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) ? xmlns.Substring("clr-namespace:".Length)
                    : xmlns.StartsWith("using:", StringComparison.Ordinal) ? xmlns.Substring("using:".Length) : null;
                if (value == null)
                {
                    // An xmlns that is neither clr-namespace nor using: resolves to nothing in
                    // this stub, whereas Xamarin.Forms also maps such URIs to namespaces through
                    // XmlnsDefinition attributes.
                    return null;
                }
                string[] parts = value.Split(';');
                namespaces.Add(parts[0].Trim());
                foreach (string part in parts.Skip(1))
                {
                    string trimmed = part.Trim();
                    if (trimmed.StartsWith("assembly=", StringComparison.Ordinal))
                    {
                        named = LoadAssembly(trimmed.Substring("assembly=".Length).Trim());
                    }
                }
            }

            var candidates = new List<string>();
            if (extension)
            {
                candidates.Add(name + "Extension");
            }
            candidates.Add(name);

            var assemblies = new List<Assembly>();
            if (named != null)
            {
                assemblies.Add(named);
            }
            if (local != null && !assemblies.Contains(local))
            {
                assemblies.Add(local);
            }
            if (!assemblies.Contains(typeof(BindableObject).Assembly))
            {
                assemblies.Add(typeof(BindableObject).Assembly);
            }
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !assemblies.Contains(a)));

            foreach (string candidate in candidates)
            {
                foreach (string ns in namespaces)
                {
                    foreach (Assembly assembly in assemblies)
                    {
                        Type type = assembly.GetType(ns + "." + candidate, false);
                        if (type != null)
                        {
                            return type;
                        }
                    }
                }
            }
            return null;
        }
    }
}
