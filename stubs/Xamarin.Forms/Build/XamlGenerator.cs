// Stand-in for Xamarin.Forms (Xamarin.Forms.Build.Tasks, XamlG): gives each .xaml its partial class.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    /// <summary>
    /// Reads every .xaml AdditionalFile and, for its x:Class, emits the partial class with the root
    /// element as base type, one field per x:Name and an InitializeComponent that runs the XAML loader.
    /// </summary>
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        #region Constants

        internal const string XmlnsForms = "http://xamarin.com/schemas/2014/forms";
        internal const string XmlnsX2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string XmlnsX2006 = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly DiagnosticDescriptor s_ParseError = new DiagnosticDescriptor(
            "XFB001", "XAML parse error", "{0}: {1}", "Xamarin.Forms.Build", DiagnosticSeverity.Error, true);

        private static readonly DiagnosticDescriptor s_DuplicateClass = new DiagnosticDescriptor(
            "XFB002", "Duplicate x:Class", "{0}: x:Class '{1}' is already generated from {2}", "Xamarin.Forms.Build",
            DiagnosticSeverity.Warning, true);

        private static readonly DiagnosticDescriptor s_BaseMismatch = new DiagnosticDescriptor(
            "XFB003", "x:Class base type differs from the XAML root", "{0}: {1} derives from {2}, but the XAML root element is {3}",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, true);

        /// <summary>Types of the x: namespace, as XAML 2009 names them.</summary>
        private static readonly Dictionary<string, string> s_XTypes = new Dictionary<string, string>
        {
            { "Object", "object" }, { "Boolean", "bool" }, { "Char", "char" }, { "String", "string" },
            { "Decimal", "decimal" }, { "Single", "float" }, { "Double", "double" }, { "Byte", "byte" },
            { "Int16", "short" }, { "Int32", "int" }, { "Int64", "long" }, { "TimeSpan", "global::System.TimeSpan" },
            { "Uri", "global::System.Uri" }, { "Array", "global::System.Array" },
        };

        /// <summary>Namespaces the default Forms xmlns stands for, in lookup order.</summary>
        private static readonly string[] s_FormsNamespaces =
        {
            "Xamarin.Forms", "Xamarin.Forms.Shapes", "Xamarin.Forms.Xaml",
        };

        #endregion

        #region IIncrementalGenerator

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            IncrementalValuesProvider<XamlFile> files = context.AdditionalTextsProvider
                .Where(text => text.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((text, token) => XamlFile.Read(text.Path, text.GetText(token)?.ToString()));

            IncrementalValueProvider<(ImmutableArray<XamlFile> Left, Compilation Right)> all =
                files.Collect().Combine(context.CompilationProvider);

            context.RegisterSourceOutput(all, (spc, pair) => Execute(spc, pair.Left, pair.Right));
        }

        #endregion

        #region Generation

        private static void Execute(SourceProductionContext context, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var done = new Dictionary<string, string>(StringComparer.Ordinal);

            foreach (XamlFile file in files.OrderBy(f => f.Path, StringComparer.Ordinal))
            {
                if (file.Error != null)
                {
                    context.ReportDiagnostic(Diagnostic.Create(s_ParseError, Location.None, file.Path, file.Error));
                    continue;
                }
                if (file.ClassName == null)
                {
                    continue;
                }
                if (done.TryGetValue(file.ClassName, out string first))
                {
                    context.ReportDiagnostic(Diagnostic.Create(s_DuplicateClass, Location.None, file.Path, file.ClassName, first));
                    continue;
                }
                done.Add(file.ClassName, file.Path);

                string source;
                try
                {
                    source = Emit(file, compilation, out string mismatch);
                    if (mismatch != null)
                    {
                        context.ReportDiagnostic(Diagnostic.Create(s_BaseMismatch, Location.None, file.Path, file.ClassName,
                            mismatch.Split('|')[0], mismatch.Split('|')[1]));
                    }
                }
                catch (Exception e)
                {
                    context.ReportDiagnostic(Diagnostic.Create(s_ParseError, Location.None, file.Path, e.Message));
                    continue;
                }
                context.AddSource(file.ClassName + ".xaml.g.cs", SourceText.From(source, Encoding.UTF8));
            }
        }

        private static string Emit(XamlFile file, Compilation compilation, out string mismatch)
        {
            mismatch = null;
            XElement root = file.Document.Root;
            string className = file.ClassName;
            int dot = className.LastIndexOf('.');
            string ns = dot < 0 ? null : className.Substring(0, dot);
            string shortName = dot < 0 ? className : className.Substring(dot + 1);

            // What the hand-written pieces of the class already declare.
            INamedTypeSymbol existing = compilation.GetTypeByMetadataName(className);
            var declared = new HashSet<string>(StringComparer.Ordinal);
            bool hasInitializeComponent = false;
            bool hasBase = false;
            if (existing != null && existing.DeclaringSyntaxReferences.Length > 0)
            {
                foreach (ISymbol member in existing.GetMembers())
                {
                    declared.Add(member.Name);
                    if (member is IMethodSymbol method && method.Name == "InitializeComponent" && method.Parameters.Length == 0)
                    {
                        hasInitializeComponent = true;
                    }
                }
                hasBase = existing.BaseType != null && existing.BaseType.SpecialType != SpecialType.System_Object;
            }
            else
            {
                existing = null;
            }

            string classModifier = null;
            XAttribute classModifierAttribute = XAttr(root, "ClassModifier");
            if (classModifierAttribute != null)
            {
                classModifier = classModifierAttribute.Value.Trim().ToLowerInvariant() == "public" ? "public" : "internal";
            }
            else if (existing == null)
            {
                classModifier = "public";
            }

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated>");
            sb.AppendLine("// Generated by Xamarin.Forms.Build (stand-in for XamlG) from " + Path.GetFileName(file.Path));
            sb.AppendLine("// </auto-generated>");
            sb.AppendLine("#pragma warning disable");
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns);
                sb.AppendLine("{");
            }

            string rootType = TypeName(root, compilation);
            string baseType = hasBase ? null : rootType;
            if (hasBase)
            {
                string declaredBase = "global::" + existing.BaseType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat).Replace("global::", string.Empty);
                if (declaredBase != rootType && compilation.GetTypeByMetadataName(rootType.Replace("global::", string.Empty)) != null)
                {
                    mismatch = declaredBase.Replace("global::", string.Empty) + "|" + rootType.Replace("global::", string.Empty);
                }
            }
            sb.Append("    ");
            if (classModifier != null)
            {
                sb.Append(classModifier).Append(' ');
            }
            sb.Append("partial class ").Append(shortName);
            if (baseType != null)
            {
                sb.Append(" : ").Append(baseType);
            }
            sb.AppendLine();
            sb.AppendLine("    {");

            var fields = new List<KeyValuePair<string, string>>();
            foreach (XElement element in NamedElements(root))
            {
                string name = XAttr(element, "Name").Value.Trim();
                if (name.Length == 0 || declared.Contains(name) || fields.Any(f => f.Key == name))
                {
                    continue;
                }
                string type = TypeName(element, compilation);
                string modifier = FieldModifier(XAttr(element, "FieldModifier")?.Value);
                sb.AppendLine("        [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build\", \"1.0.0.0\")]");
                sb.AppendLine("        " + modifier + " " + type + " " + name + ";");
                fields.Add(new KeyValuePair<string, string>(name, type));
            }

            if (!hasInitializeComponent)
            {
                string self = "global::" + className;
                sb.AppendLine();
                sb.AppendLine("        [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build\", \"1.0.0.0\")]");
                sb.AppendLine("        private void InitializeComponent()");
                sb.AppendLine("        {");
                sb.AppendLine("            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(" + self + "));");
                foreach (KeyValuePair<string, string> field in fields)
                {
                    sb.AppendLine("            " + field.Key + " = global::Xamarin.Forms.Xaml.XamlLoader.FindByName<" + field.Value + ">(this, \"" + field.Key + "\");");
                }
                sb.AppendLine("        }");
            }

            sb.AppendLine("    }");
            if (ns != null)
            {
                sb.AppendLine("}");
            }
            return sb.ToString();
        }

        /// <summary>Elements with x:Name in the root's name scope (templates have their own).</summary>
        private static IEnumerable<XElement> NamedElements(XElement element)
        {
            foreach (XElement child in element.Elements())
            {
                if (!child.Name.LocalName.Contains(".") && XAttr(child, "Name") != null)
                {
                    yield return child;
                }
                if (child.Name.NamespaceName == XmlnsForms
                    && (child.Name.LocalName == "DataTemplate" || child.Name.LocalName == "ControlTemplate"))
                {
                    continue;
                }
                foreach (XElement inner in NamedElements(child))
                {
                    yield return inner;
                }
            }
        }

        private static string FieldModifier(string value)
        {
            switch ((value ?? "private").Trim().ToLowerInvariant())
            {
                case "public":
                    return "public";
                case "internal":
                case "notpublic":
                    return "internal";
                case "protected":
                    return "protected";
                case "protectedinternal":
                case "protected internal":
                    return "protected internal";
                default:
                    return "private";
            }
        }

        #endregion

        #region Types

        /// <summary>The C# name of an element's type (with x:TypeArguments).</summary>
        private static string TypeName(XElement element, Compilation compilation)
        {
            string name = TypeName(element.Name.NamespaceName, element.Name.LocalName, compilation);
            XAttribute typeArguments = XAttr(element, "TypeArguments");
            if (typeArguments != null)
            {
                IEnumerable<string> arguments = typeArguments.Value.Split(',')
                    .Select(a => a.Trim())
                    .Where(a => a.Length > 0)
                    .Select(a => TypeName(ResolvePrefixed(element, a, out string local), local, compilation));
                name += "<" + string.Join(", ", arguments) + ">";
            }
            return name;
        }

        private static string ResolvePrefixed(XElement scope, string qualified, out string local)
        {
            int colon = qualified.IndexOf(':');
            if (colon < 0)
            {
                local = qualified;
                return scope.GetDefaultNamespace().NamespaceName;
            }
            local = qualified.Substring(colon + 1);
            XNamespace ns = scope.GetNamespaceOfPrefix(qualified.Substring(0, colon));
            return ns?.NamespaceName ?? string.Empty;
        }

        private static string TypeName(string xmlns, string local, Compilation compilation)
        {
            if (xmlns == XmlnsX2009 || xmlns == XmlnsX2006)
            {
                return s_XTypes.TryGetValue(local, out string xType) ? xType : "global::System." + local;
            }
            if (xmlns == XmlnsForms || xmlns.Length == 0)
            {
                foreach (string candidate in s_FormsNamespaces)
                {
                    if (compilation.GetTypeByMetadataName(candidate + "." + local) != null)
                    {
                        return "global::" + candidate + "." + local;
                    }
                }
                return "global::Xamarin.Forms." + local;
            }
            string clrNamespace = ClrNamespace(xmlns);
            if (clrNamespace != null)
            {
                return "global::" + clrNamespace + "." + local;
            }
            return "global::" + local;
        }

        /// <summary>The CLR namespace of a "clr-namespace:N;assembly=A" or "using:N" xmlns.</summary>
        internal static string ClrNamespace(string xmlns)
        {
            string value = null;
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                value = xmlns.Substring("clr-namespace:".Length);
            }
            else if (xmlns.StartsWith("using:", StringComparison.Ordinal))
            {
                value = xmlns.Substring("using:".Length);
            }
            if (value == null)
            {
                return null;
            }
            int semicolon = value.IndexOf(';');
            return (semicolon < 0 ? value : value.Substring(0, semicolon)).Trim();
        }

        internal static XAttribute XAttr(XElement element, string name)
        {
            return element.Attribute(XName.Get(name, XmlnsX2009)) ?? element.Attribute(XName.Get(name, XmlnsX2006));
        }

        #endregion

        #region XamlFile

        /// <summary>One parsed .xaml file.</summary>
        internal sealed class XamlFile : IEquatable<XamlFile>
        {
            public string Path { get; private set; }
            public string Text { get; private set; }
            public XDocument Document { get; private set; }
            public string ClassName { get; private set; }
            public string Error { get; private set; }

            public static XamlFile Read(string path, string text)
            {
                var file = new XamlFile { Path = path, Text = text ?? string.Empty };
                try
                {
                    file.Document = XDocument.Parse(file.Text, LoadOptions.None);
                    file.ClassName = XAttr(file.Document.Root, "Class")?.Value.Trim();
                }
                catch (XmlException e)
                {
                    file.Error = e.Message;
                }
                return file;
            }

            public bool Equals(XamlFile other)
            {
                return other != null && other.Path == Path && other.Text == Text;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as XamlFile);
            }

            public override int GetHashCode()
            {
                return (Path ?? string.Empty).GetHashCode() ^ Text.GetHashCode();
            }
        }

        #endregion
    }
}
