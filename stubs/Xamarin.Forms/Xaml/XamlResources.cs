// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): finds the .xaml resources of an assembly by x:Class or by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// The .xaml manifest resources of an assembly. The build step names them by their path in the project
    /// ("src/Page/Foo.xaml"); any other name ending in ".xaml" is taken as it is.
    /// </summary>
    internal sealed class XamlResources
    {
        static readonly Dictionary<Assembly, XamlResources> s_Cache = new Dictionary<Assembly, XamlResources>();

        readonly Assembly m_Assembly;
        readonly List<string> m_Names = new List<string>();
        readonly Dictionary<string, string> m_ClassToName = new Dictionary<string, string>(StringComparer.Ordinal);
        readonly Dictionary<string, string> m_NameToClass = new Dictionary<string, string>(StringComparer.Ordinal);

        XamlResources(Assembly assembly)
        {
            m_Assembly = assembly;
            string[] names;
            try
            {
                names = assembly.GetManifestResourceNames();
            }
            catch (NotSupportedException)
            {
                names = new string[0];
            }
            foreach (string name in names.Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
            {
                m_Names.Add(name);
                string xClass = ReadClass(name);
                if (xClass != null)
                {
                    m_NameToClass[name] = xClass;
                    if (!m_ClassToName.ContainsKey(xClass))
                    {
                        m_ClassToName.Add(xClass, name);
                    }
                }
            }
        }

        public Assembly Assembly => m_Assembly;

        public static XamlResources Of(Assembly assembly)
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(assembly, out XamlResources resources))
                {
                    resources = new XamlResources(assembly);
                    s_Cache.Add(assembly, resources);
                }
                return resources;
            }
        }

        /// <summary>The resource holding the XAML of x:Class <paramref name="type"/>, or null.</summary>
        public string NameOfClass(Type type)
        {
            return m_ClassToName.TryGetValue(type.FullName, out string name) ? name : null;
        }

        public string ClassOf(string resourceName)
        {
            return m_NameToClass.TryGetValue(resourceName, out string xClass) ? xClass : null;
        }

        public string Read(string resourceName)
        {
            using (Stream stream = m_Assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Finds the resource a ResourceDictionary Source points at: the path relative to the XAML that holds it
        /// (or to the project with a leading '/'); when no resource has that path, the one with the same file
        /// name that shares the most trailing folders with it.
        /// </summary>
        public string Find(string source, string basePath)
        {
            string path = Combine(basePath, source);
            string exact = m_Names.FirstOrDefault(n => string.Equals(Normalize(n), path, StringComparison.OrdinalIgnoreCase));
            if (exact != null)
            {
                return exact;
            }
            string[] wanted = path.Split('/');
            string fileName = wanted[wanted.Length - 1];
            return m_Names
                .Where(n => string.Equals(FileName(n), fileName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(n => CommonTail(Normalize(n).Split('/'), wanted))
                .FirstOrDefault();
        }

        static string FileName(string resourceName)
        {
            string normalized = Normalize(resourceName);
            int slash = normalized.LastIndexOf('/');
            if (slash >= 0)
            {
                return normalized.Substring(slash + 1);
            }
            // Dotted manifest names ("Asm.Folder.File.xaml"): the file name is the last part before ".xaml".
            string stem = normalized.Substring(0, normalized.Length - ".xaml".Length);
            int dot = stem.LastIndexOf('.');
            return (dot < 0 ? stem : stem.Substring(dot + 1)) + ".xaml";
        }

        static int CommonTail(string[] a, string[] b)
        {
            int count = 0;
            while (count < a.Length && count < b.Length
                && string.Equals(a[a.Length - 1 - count], b[b.Length - 1 - count], StringComparison.OrdinalIgnoreCase))
            {
                count++;
            }
            return count;
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>Joins a Source path to the folder of the XAML holding it and resolves "." and "..".</summary>
        internal static string Combine(string basePath, string source)
        {
            source = Normalize(source);
            var parts = new List<string>();
            if (!source.StartsWith("/", StringComparison.Ordinal) && !string.IsNullOrEmpty(basePath))
            {
                parts.AddRange(Normalize(basePath).Split('/'));
                parts.RemoveAt(parts.Count - 1);
            }
            foreach (string part in source.Split('/'))
            {
                if (part.Length == 0 || part == ".")
                {
                    continue;
                }
                if (part == "..")
                {
                    if (parts.Count > 0)
                    {
                        parts.RemoveAt(parts.Count - 1);
                    }
                    continue;
                }
                parts.Add(part);
            }
            return string.Join("/", parts);
        }

        string ReadClass(string resourceName)
        {
            try
            {
                using (Stream stream = m_Assembly.GetManifestResourceStream(resourceName))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            return reader.GetAttribute("Class", XamlNames.X2009) ?? reader.GetAttribute("Class", XamlNames.X2006);
                        }
                    }
                }
            }
            catch (XmlException)
            {
            }
            return null;
        }
    }
}
