// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): builds objects, properties, resources and templates from XAML elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Walks one XAML document: creates each element, sets its attributes (plain values, markup extensions,
    /// attached properties, events), property elements and content, and keeps the chain of objects being
    /// built for StaticResource lookups. DataTemplate content is built anew by each CreateContent.
    /// </summary>
    internal sealed class XamlBuilder
    {
        #region Fields

        const BindingFlags c_Instance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Returned for an element the stand-in leaves out (settings of another platform's types it lacks).</summary>
        static readonly object s_Skip = new object();

        readonly Assembly m_Assembly;
        readonly string m_ResourcePath;
        readonly object m_Root;
        readonly Dictionary<string, object> m_Names;
        readonly List<object> m_Ancestors;

        /// <summary>The Forms name scope of the root (Element.FindByName), when the root is a BindableObject.</summary>
        INameScope m_Scope;

        /// <summary>For a template's content: the builder of the XAML around the template (x:Reference reaches its names).</summary>
        XamlBuilder m_Outer;

        #endregion

        public XamlBuilder(Assembly assembly, string resourcePath, object root, Dictionary<string, object> names,
            IEnumerable<object> ancestors = null)
        {
            m_Assembly = assembly;
            m_ResourcePath = resourcePath;
            m_Root = root;
            m_Names = names;
            m_Ancestors = ancestors == null ? new List<object>() : new List<object>(ancestors);
        }

        #region Elements

        public void BuildRoot(XElement element)
        {
            m_Scope = StartScope(m_Root);
            Populate(m_Root, element);
        }

        static INameScope StartScope(object root)
        {
            if (!(root is BindableObject bindable))
            {
                return null;
            }
            INameScope scope = NameScope.GetNameScope(bindable);
            if (scope == null)
            {
                scope = new NameScope();
                NameScope.SetNameScope(bindable, scope);
            }
            return scope;
        }

        /// <summary>The value of a child element: a new object, a value element, a resource or a template.</summary>
        object CreateValue(XElement element)
        {
            try
            {
                return CreateValueCore(element);
            }
            catch (PlatformSpecificException)
            {
                return s_Skip;
            }
        }

        object CreateValueCore(XElement element)
        {
            string ns = element.Name.NamespaceName;
            string local = element.Name.LocalName;
            if (ns == XamlNames.Forms && local == "StaticResource")
            {
                return Lookup(Attr(element, "Key") ?? element.Value.Trim(), element);
            }
            if (ns == XamlNames.Forms && (local == "OnPlatform" || local == "OnIdiom"))
            {
                return OnPlatformElement(element);
            }
            if (XamlNames.IsX(ns) && local == "Null")
            {
                return null;
            }
            if (XamlNames.IsX(ns) && local == "Array")
            {
                return ArrayElement(element);
            }

            Type type = ResolveElementType(element);
            if (IsTemplate(type))
            {
                return CreateTemplate(type, element);
            }
            if ((type.IsValueType || type == typeof(string) || type == typeof(Uri) || type == typeof(TimeSpan))
                && !element.Elements().Any())
            {
                return XamlValues.FromString(element.Value, type);
            }

            object instance = Instantiate(type, element);
            Populate(instance, element);
            if (instance is IMarkupExtension extension)
            {
                return extension.ProvideValue(new ServiceProvider(instance, null, m_Root));
            }
            return instance;
        }

        /// <summary>
        /// Xamarin.Forms also honours x:Arguments and x:FactoryMethod. Here they are never read,
        /// because Populate skips every x: attribute other than x:Name. Objects come only from a
        /// parameterless constructor, from a constructor taking the TargetType, or from a public
        /// constructor with no arguments.
        /// </summary>
        object Instantiate(Type type, XElement element)
        {
            try
            {
                if (type.GetConstructor(c_Instance, null, Type.EmptyTypes, null) != null)
                {
                    return Activator.CreateInstance(type, true);
                }
                // Style, Trigger, DataTrigger: made from their TargetType.
                ConstructorInfo byType = type.GetConstructor(new[] { typeof(Type) });
                string targetType = Attr(element, "TargetType", null);
                if (byType != null && targetType != null)
                {
                    return byType.Invoke(new object[] { ResolveTypeName(targetType, element) });
                }
                return Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                throw Error("Cannot create " + type.FullName + ": " + e.InnerException?.Message, element, e.InnerException);
            }
            catch (MissingMethodException e)
            {
                throw Error("Cannot create " + type.FullName + ": " + e.Message, element, e);
            }
        }

        /// <summary>Sets x:Name, the attributes, the property elements and the content of <paramref name="target"/>.</summary>
        void Populate(object target, XElement element)
        {
            string name = XAttr(element, "Name");
            if (name != null)
            {
                RegisterName(name.Trim(), target);
            }

            m_Ancestors.Add(target);
            try
            {
                // The Property of a Setter is needed to convert its Value; a TargetType before the setters.
                IEnumerable<XAttribute> attributes = element.Attributes()
                    .Where(a => !a.IsNamespaceDeclaration && !XamlNames.IsX(a.Name.NamespaceName))
                    .OrderBy(a => a.Name.LocalName == "Property" || a.Name.LocalName == "TargetType" ? 0 : 1);
                foreach (XAttribute attribute in attributes)
                {
                    if (IsIgnorable(attribute.Name.NamespaceName, element))
                    {
                        continue;
                    }
                    if (attribute.Name.LocalName == "TargetType" && IsTargetTypeSet(target))
                    {
                        continue;
                    }
                    SetAttribute(target, attribute, element);
                }

                var content = new List<XElement>();
                foreach (XElement child in element.Elements())
                {
                    if (IsIgnorable(child.Name.NamespaceName, element))
                    {
                        continue;
                    }
                    if (child.Name.LocalName.Contains("."))
                    {
                        SetPropertyElement(target, child);
                    }
                    else
                    {
                        content.Add(child);
                    }
                }

                if (content.Count > 0)
                {
                    SetContent(target, element, content);
                }
                else if (!element.HasElements && element.Value.Trim().Length > 0)
                {
                    string property = ContentPropertyName(target.GetType());
                    if (property != null)
                    {
                        SetMember(target, null, property, element.Value, element);
                    }
                }
            }
            finally
            {
                m_Ancestors.RemoveAt(m_Ancestors.Count - 1);
            }
        }

        void SetContent(object target, XElement element, List<XElement> content)
        {
            if (target is ResourceDictionary dictionary)
            {
                foreach (XElement child in content)
                {
                    AddToDictionary(dictionary, child, CreateValue(child));
                }
                return;
            }

            string property = ContentPropertyName(target.GetType());
            if (property == null)
            {
                MethodInfo add = XamlValues.AddMethod(target);
                if (add != null && !(target is BindableObject))
                {
                    foreach (XElement child in content)
                    {
                        AddTo(target, add, CreateValue(child), child);
                    }
                    return;
                }
                property = new[] { "Content", "Children", "View", "Setters", "Value" }
                    .FirstOrDefault(p => target.GetType().GetProperty(p, BindingFlags.Public | BindingFlags.Instance) != null);
            }
            if (property == null)
            {
                throw Error("No content property on " + target.GetType().FullName, content[0]);
            }
            SetCollectionOrValue(target, null, property, content);
        }

        /// <summary>&lt;Owner.Property&gt; children: a value, or the items of a collection property.</summary>
        void SetPropertyElement(object target, XElement propertyElement)
        {
            string local = propertyElement.Name.LocalName;
            int dot = local.LastIndexOf('.');
            string ownerName = local.Substring(0, dot);
            string property = local.Substring(dot + 1);
            Type owner = XamlTypes.Resolve(propertyElement.Name.NamespaceName, ownerName, m_Assembly, false);
            if (owner == null)
            {
                if (IsPlatformSpecific(propertyElement.Name.NamespaceName))
                {
                    return;
                }
                throw Error("Type " + ownerName + " not found", propertyElement);
            }
            List<XElement> children = propertyElement.Elements().ToList();
            if (children.Count == 0)
            {
                if (propertyElement.Value.Trim().Length > 0)
                {
                    SetMember(target, owner, property, propertyElement.Value, propertyElement);
                }
                return;
            }
            m_Ancestors.Add(target);
            try
            {
                SetCollectionOrValue(target, owner, property, children);
            }
            finally
            {
                m_Ancestors.RemoveAt(m_Ancestors.Count - 1);
            }
        }

        void SetCollectionOrValue(object target, Type owner, string property, List<XElement> children)
        {
            Member member = FindMember(target, owner, property);
            object current = member.Get(target);

            if (children.Count == 1 && !(current is ResourceDictionary && IsDictionaryItem(children[0])))
            {
                XElement only = children[0];
                object value = CreateValue(only);
                if (value == s_Skip)
                {
                    return;
                }
                bool assignable = value == null || member.Type.IsInstanceOfType(value) || value is string || value is BindingBase
                    || (member.Type.IsValueType && value is IConvertible);
                MethodInfo add = XamlValues.AddMethod(current);
                if (assignable && (member.CanSet || add == null))
                {
                    SetMember(target, owner, property, value, only);
                    return;
                }
                AddTo(current, add, value, only);
                return;
            }

            if (current == null && member.CanSet && member.Type.GetConstructor(Type.EmptyTypes) != null)
            {
                current = Activator.CreateInstance(member.Type);
                member.Set(target, current);
            }
            if (current is ResourceDictionary dictionary)
            {
                foreach (XElement child in children)
                {
                    AddToDictionary(dictionary, child, CreateValue(child));
                }
                return;
            }
            MethodInfo addMethod = XamlValues.AddMethod(current);
            if (addMethod == null)
            {
                throw Error("Property " + property + " of " + target.GetType().Name + " takes one value", children[1]);
            }
            foreach (XElement child in children)
            {
                AddTo(current, addMethod, CreateValue(child), child);
            }
        }

        bool IsDictionaryItem(XElement element)
        {
            return XAttr(element, "Key") != null || element.Name.LocalName == "Style";
        }

        void AddTo(object collection, MethodInfo add, object value, XElement element)
        {
            if (value == s_Skip)
            {
                return;
            }
            if (collection == null || add == null)
            {
                throw Error("Cannot add to a property that holds no collection", element);
            }
            Type itemType = add.GetParameters()[0].ParameterType;
            add.Invoke(collection, new[] { XamlValues.Convert(value, itemType) });
        }

        void AddToDictionary(ResourceDictionary dictionary, XElement element, object value)
        {
            if (value == s_Skip)
            {
                return;
            }
            string key = XAttr(element, "Key");
            if (key != null)
            {
                dictionary.Add(key, value);
            }
            else if (value is ResourceDictionary merged)
            {
                dictionary.MergedDictionaries.Add(merged);
            }
            else if (value is Style style)
            {
                dictionary.Add(style);
            }
            else
            {
                throw Error("Resources in a ResourceDictionary need an x:Key", element);
            }
        }

        #endregion

        #region Members

        /// <summary>A settable member: a BindableProperty, a CLR property or an attached static Get/Set pair.</summary>
        sealed class Member
        {
            public BindableProperty Bindable;
            public PropertyInfo Property;
            public MethodInfo StaticSet;
            public MethodInfo StaticGet;
            public Type Type = typeof(object);
            public string Name;

            public bool CanSet => Bindable != null || StaticSet != null || (Property != null && Property.SetMethod != null);

            public object Get(object target)
            {
                if (Property != null && Property.GetMethod != null)
                {
                    return Property.GetValue(target);
                }
                if (Bindable != null && target is BindableObject bindable)
                {
                    return bindable.GetValue(Bindable);
                }
                if (StaticGet != null)
                {
                    return StaticGet.Invoke(null, new[] { target });
                }
                return null;
            }

            public void Set(object target, object value)
            {
                if (Bindable != null && target is BindableObject bindable)
                {
                    bindable.SetValue(Bindable, value);
                }
                else if (Property != null && Property.SetMethod != null)
                {
                    Property.SetValue(target, value);
                }
                else if (StaticSet != null)
                {
                    StaticSet.Invoke(null, new[] { target, value });
                }
                else
                {
                    throw Error("Property " + Name + " cannot be set");
                }
            }
        }

        static Member FindMember(object target, Type owner, string name)
        {
            Type targetType = target.GetType();
            bool attached = owner != null && !owner.IsAssignableFrom(targetType);
            var member = new Member { Name = name };
            member.Bindable = FindBindable(attached ? owner : targetType, name);
            if (!attached)
            {
                member.Property = FindProperty(targetType, name);
            }
            else
            {
                member.StaticSet = owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
                member.StaticGet = owner.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
            }
            member.Type = member.Bindable?.ReturnType ?? member.Property?.PropertyType
                ?? member.StaticSet?.GetParameters().ElementAtOrDefault(1)?.ParameterType ?? typeof(object);
            if (member.Bindable == null && member.Property == null && member.StaticSet == null)
            {
                throw Error("No property " + name + " on " + (attached ? owner : targetType).FullName);
            }
            return member;
        }

        static BindableProperty FindBindable(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && field.FieldType == typeof(BindableProperty))
                {
                    return (BindableProperty)field.GetValue(null);
                }
            }
            return null;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, c_Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        void SetAttribute(object target, XAttribute attribute, XElement element)
        {
            string ns = attribute.Name.NamespaceName;
            string local = attribute.Name.LocalName;
            Type owner = null;
            int dot = local.LastIndexOf('.');
            if (dot >= 0)
            {
                string ownerName = local.Substring(0, dot);
                string xmlns = ns.Length == 0 ? element.GetDefaultNamespace().NamespaceName : ns;
                owner = XamlTypes.Resolve(xmlns, ownerName, m_Assembly, false);
                if (owner == null)
                {
                    if (IsPlatformSpecific(xmlns))
                    {
                        return;
                    }
                    throw Error("Type " + ownerName + " not found", attribute);
                }
                local = local.Substring(dot + 1);
            }
            if (owner == null && target is ResourceDictionary dictionary && local == "Source")
            {
                AttachSource(dictionary, attribute.Value.Trim(), attribute);
                return;
            }
            SetMember(target, owner, local, attribute.Value, attribute);
        }

        /// <summary>Sets one member from XAML text or a built value.</summary>
        void SetMember(object target, Type owner, string name, object raw, XObject where)
        {
            XElement scope = where as XElement ?? where.Parent;
            Type targetType = target.GetType();

            if (owner == null || owner.IsAssignableFrom(targetType))
            {
                EventInfo info = targetType.GetEvent(name, c_Instance);
                if (info != null && raw is string handler && !MarkupExpression.IsMarkup(handler))
                {
                    HookEvent(target, info, handler.Trim(), where);
                    return;
                }
            }

            Member member;
            try
            {
                member = FindMember(target, owner, name);
            }
            catch (XamlParseException e)
            {
                throw Error(e.Message, where as IXmlLineInfo);
            }
            Type type = ValueType(target, member);

            object value;
            try
            {
                value = raw is string text ? FromText(text, scope, target, member, type) : raw;
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (PlatformSpecificException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw Error("Cannot set " + name + ": " + e.Message, where as IXmlLineInfo, e);
            }

            if (value is DynamicResourceReference dynamic)
            {
                if (member.Bindable != null && target is Element element)
                {
                    element.SetDynamicResource(member.Bindable, dynamic.Key);
                    return;
                }
                value = Lookup(dynamic.Key, where);
            }
            if (value is AppThemeBinding theme)
            {
                ConvertTheme(theme, type, name);
            }
            if (value is BindingBase binding && member.Bindable != null && target is BindableObject bindable
                && !typeof(BindingBase).IsAssignableFrom(member.Bindable.ReturnType))
            {
                bindable.SetBinding(member.Bindable, binding);
                return;
            }
            if (!(value is BindingBase))
            {
                value = XamlValues.Convert(value, type, name);
            }
            try
            {
                member.Set(target, value);
            }
            catch (TargetInvocationException e)
            {
                throw Error("Cannot set " + name + ": " + e.InnerException?.Message, where as IXmlLineInfo, e.InnerException);
            }
        }

        /// <summary>The type a member's value converts to; a Setter's Value takes the type of its Property.</summary>
        static Type ValueType(object target, Member member)
        {
            if (member.Name == "Value" && member.Bindable == null)
            {
                PropertyInfo property = target.GetType().GetProperty("Property", BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.PropertyType == typeof(BindableProperty)
                    && property.GetValue(target) is BindableProperty bindable)
                {
                    return bindable.ReturnType;
                }
            }
            return member.Type;
        }

        object FromText(string text, XElement scope, object target, Member member, Type type)
        {
            if (MarkupExpression.IsMarkup(text))
            {
                return ProvideValue(MarkupExpression.Parse(text), scope, target, member, type);
            }
            text = MarkupExpression.Unescape(text);
            if (type == typeof(BindableProperty))
            {
                return ResolveBindableProperty(text.Trim(), scope);
            }
            if (type == typeof(Type))
            {
                return ResolveTypeName(text.Trim(), scope);
            }
            return XamlValues.FromString(text, type, member.Name);
        }

        void ConvertTheme(AppThemeBinding theme, Type type, string name)
        {
            theme.Light = XamlValues.Convert(theme.Light, type, name);
            theme.Dark = XamlValues.Convert(theme.Dark, type, name);
            theme.Default = XamlValues.Convert(theme.Default, type, name);
        }

        void HookEvent(object target, EventInfo info, string handlerName, XObject where)
        {
            MethodInfo invoke = info.EventHandlerType.GetMethod("Invoke");
            int count = invoke.GetParameters().Length;
            for (Type t = m_Root.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(c_Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == handlerName && m.GetParameters().Length == count);
                if (method == null)
                {
                    continue;
                }
                Delegate handler = method.IsStatic
                    ? Delegate.CreateDelegate(info.EventHandlerType, method)
                    : Delegate.CreateDelegate(info.EventHandlerType, m_Root, method);
                info.GetAddMethod(true).Invoke(target, new object[] { handler });
                return;
            }
            throw Error("No method " + handlerName + " on " + m_Root.GetType().FullName + " for event " + info.Name,
                where as IXmlLineInfo);
        }

        /// <summary>ResourceDictionary Source="path[;assembly=Name]", relative to this XAML's path in the project.</summary>
        void AttachSource(ResourceDictionary dictionary, string source, XObject where)
        {
            int suffix = source.IndexOf(";assembly=", StringComparison.Ordinal);
            string path = suffix >= 0 ? source.Substring(0, suffix) : source;
            dictionary.SetAndLoadSource(new Uri(source, UriKind.RelativeOrAbsolute), XamlResources.Combine(m_ResourcePath, path),
                m_Assembly, where as IXmlLineInfo);
        }

        #endregion

        #region Markup extensions

        sealed class DynamicResourceReference
        {
            public string Key;
        }

        object ProvideValue(MarkupExpression markup, XElement scope, object target, Member member, Type type)
        {
            string xmlns = scope.GetNamespaceOfPrefix(markup.Prefix.Length == 0 ? "xmlns" : markup.Prefix)?.NamespaceName;
            if (markup.Prefix.Length == 0)
            {
                xmlns = scope.GetDefaultNamespace().NamespaceName;
            }
            if (xmlns == null)
            {
                throw Error("Undeclared prefix " + markup.Prefix, scope);
            }
            if (XamlNames.IsX(xmlns))
            {
                switch (markup.Name)
                {
                    case "Null":
                    case "NullExtension":
                        return null;
                    case "Static":
                    case "StaticExtension":
                        return ResolveStatic(Text(markup.Get("Member", 0), scope), scope);
                    case "Type":
                    case "TypeExtension":
                        return ResolveTypeName(Text(markup.Get("TypeName", 0), scope), scope);
                    case "Reference":
                    case "ReferenceExtension":
                        return FindReference(Text(markup.Get("Name", 0), scope), scope);
                }
                throw Error("Unknown markup extension x:" + markup.Name, scope);
            }
            if (xmlns == XamlNames.Forms)
            {
                switch (markup.Name)
                {
                    case "StaticResource":
                        return Lookup(Text(markup.Get("Key", 0), scope), scope);
                    case "DynamicResource":
                        return new DynamicResourceReference { Key = Text(markup.Get("Key", 0), scope) };
                    case "Binding":
                        return CreateBinding(markup, scope);
                    case "AppThemeBinding":
                        return new AppThemeBinding
                        {
                            Light = Evaluate(markup.Get("Light"), scope),
                            Dark = Evaluate(markup.Get("Dark"), scope),
                            Default = Evaluate(markup.Get("Default"), scope),
                        };
                    case "OnPlatform":
                    case "OnIdiom":
                        {
                            string choice = markup.Name == "OnPlatform" ? Device.RuntimePlatform : "Phone";
                            object picked = markup.Get(choice) ?? markup.Get("Default");
                            object value = Evaluate(picked, scope);
                            return value is string text ? XamlValues.FromString(text, type, member?.Name) : value;
                        }
                }
            }

            Type extensionType = XamlTypes.Resolve(xmlns, markup.Name, m_Assembly, true);
            if (extensionType == null)
            {
                throw Error("Markup extension " + markup.Name + " not found", scope);
            }
            object extension = Activator.CreateInstance(extensionType, true);
            if (markup.Positional.Count > 0)
            {
                string contentProperty = ContentPropertyName(extensionType)
                    ?? throw Error(extensionType.Name + " takes no positional argument", scope);
                SetMember(extension, null, contentProperty, Evaluate(markup.Positional[0], scope), scope);
            }
            foreach (KeyValuePair<string, object> pair in markup.Named)
            {
                SetMember(extension, null, pair.Key, Evaluate(pair.Value, scope), scope);
            }
            if (extension is IMarkupExtension provider)
            {
                return provider.ProvideValue(new ServiceProvider(target, member?.Bindable ?? (object)member?.Property, m_Root));
            }
            return extension;
        }

        object CreateBinding(MarkupExpression markup, XElement scope)
        {
            var binding = new Binding(Text(markup.Get("Path", 0), scope) ?? Binding.SelfPath);
            foreach (KeyValuePair<string, object> pair in markup.Named)
            {
                object value = Evaluate(pair.Value, scope);
                switch (pair.Key)
                {
                    case "Path":
                        break;
                    case "Mode":
                        binding.Mode = (BindingMode)XamlValues.Convert(value, typeof(BindingMode));
                        break;
                    case "Converter":
                        binding.Converter = (IValueConverter)value;
                        break;
                    case "ConverterParameter":
                        binding.ConverterParameter = value;
                        break;
                    case "StringFormat":
                        binding.StringFormat = (string)value;
                        break;
                    case "Source":
                        binding.Source = value;
                        break;
                    case "FallbackValue":
                        binding.FallbackValue = value;
                        break;
                    case "TargetNullValue":
                        binding.TargetNullValue = value;
                        break;
                    default:
                        // Named arguments outside this list throw here. That includes
                        // UpdateSourceEventName, which the Xamarin.Forms Binding extension
                        // accepts.
                        throw Error("Binding has no " + pair.Key, scope);
                }
            }
            return binding;
        }

        /// <summary>A markup argument: nested extensions are provided, text stays text.</summary>
        object Evaluate(object argument, XElement scope)
        {
            if (argument is MarkupExpression nested)
            {
                object value = ProvideValue(nested, scope, null, null, typeof(object));
                return value is DynamicResourceReference dynamic ? Lookup(dynamic.Key, scope) : value;
            }
            return argument;
        }

        string Text(object argument, XElement scope)
        {
            return Evaluate(argument, scope) as string;
        }

        /// <summary>&lt;OnPlatform x:TypeArguments="T" Android=".." iOS=".."&gt; or with &lt;On Platform=".." Value=".."/&gt; children.</summary>
        object OnPlatformElement(XElement element)
        {
            bool platform = element.Name.LocalName == "OnPlatform";
            // As with the inline form, OnIdiom as an element always matches On Platform="Phone" or
            // the Phone attribute, not the running device's idiom as in Xamarin.Forms.
            string choice = platform ? Device.RuntimePlatform : "Phone";
            string typeArguments = XAttr(element, "TypeArguments");
            Type type = typeArguments == null ? typeof(object) : ResolveTypeName(typeArguments.Trim(), element);

            object picked = null;
            bool found = false;
            foreach (XElement on in element.Elements().Where(e => e.Name.LocalName == "On"))
            {
                string platforms = Attr(on, "Platform") ?? string.Empty;
                if (platforms.Split(',').Any(p => string.Equals(p.Trim(), choice, StringComparison.OrdinalIgnoreCase)))
                {
                    XAttribute value = on.Attribute("Value");
                    XElement valueElement = on.Elements().FirstOrDefault(e => e.Name.LocalName == "On.Value")?.Elements().FirstOrDefault()
                        ?? on.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
                    picked = value != null ? (object)value.Value : valueElement != null ? CreateValue(valueElement) : null;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                XAttribute attribute = element.Attribute(choice) ?? element.Attribute("Default");
                if (attribute == null)
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                picked = attribute.Value;
            }
            if (picked is string text)
            {
                return MarkupExpression.IsMarkup(text)
                    ? XamlValues.Convert(Evaluate(MarkupExpression.Parse(text), element), type)
                    : XamlValues.FromString(text, type);
            }
            return XamlValues.Convert(picked, type);
        }

        /// <summary>&lt;x:Array Type="{x:Type T}"&gt; with its items as children.</summary>
        object ArrayElement(XElement element)
        {
            string typeText = Attr(element, "Type") ?? throw Error("x:Array needs a Type", element);
            Type type = MarkupExpression.IsMarkup(typeText)
                ? Evaluate(MarkupExpression.Parse(typeText), element) as Type
                : ResolveTypeName(typeText.Trim(), element);
            List<object> items = element.Elements().Select(CreateValue).Where(v => v != s_Skip).ToList();
            Array array = Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(XamlValues.Convert(items[i], type), i);
            }
            return array;
        }

        /// <summary>IServiceProvider handed to IMarkupExtension.ProvideValue.</summary>
        sealed class ServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider
        {
            public ServiceProvider(object targetObject, object targetProperty, object root)
            {
                TargetObject = targetObject;
                TargetProperty = targetProperty;
                RootObject = root;
            }

            public object TargetObject { get; }
            public object TargetProperty { get; }
            public object RootObject { get; }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IProvideValueTarget) || serviceType == typeof(IRootObjectProvider) ? this : null;
            }
        }

        #endregion

        #region Resources, names, templates

        /// <summary>StaticResource: the objects being built (their Resources), then the application's resources.</summary>
        object Lookup(string key, XObject where)
        {
            if (key == null)
            {
                throw Error("StaticResource without a key", where as IXmlLineInfo);
            }
            for (int i = m_Ancestors.Count - 1; i >= 0; i--)
            {
                object ancestor = m_Ancestors[i];
                ResourceDictionary resources = ancestor as ResourceDictionary;
                if (resources == null)
                {
                    // The dictionary an element already has (OwnResources), without making an empty one.
                    PropertyInfo property = ancestor.GetType().GetProperty("OwnResources", BindingFlags.NonPublic | BindingFlags.Instance)
                        ?? ancestor.GetType().GetProperty("Resources", BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && typeof(ResourceDictionary).IsAssignableFrom(property.PropertyType))
                    {
                        resources = property.GetValue(ancestor) as ResourceDictionary;
                    }
                }
                if (resources != null && resources.TryGetValue(key, out object value))
                {
                    return value;
                }
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
            {
                return appValue;
            }
            throw Error("StaticResource not found for key " + key
                + (m_ResourcePath != null ? " (in " + m_ResourcePath + ")" : string.Empty), where as IXmlLineInfo);
        }

        /// <summary>x:Reference: a name of this XAML, or of the XAML around the template being built.</summary>
        object FindReference(string name, XElement scope)
        {
            for (XamlBuilder builder = this; builder != null; builder = builder.m_Outer)
            {
                if (builder.m_Names.TryGetValue(name, out object value))
                {
                    return value;
                }
            }
            throw Error("x:Reference: no element named " + name, scope);
        }

        void RegisterName(string name, object value)
        {
            if (m_Names.ContainsKey(name))
            {
                throw Error("An element with the name \"" + name + "\" already exists in this name scope");
            }
            m_Names.Add(name, value);
            m_Scope?.RegisterName(name, value);
            if (value is Element element && string.IsNullOrEmpty(element.StyleId))
            {
                element.StyleId = name;
            }
        }

        static bool IsTemplate(Type type)
        {
            return typeof(DataTemplate).IsAssignableFrom(type) && !typeof(DataTemplateSelector).IsAssignableFrom(type);
        }

        /// <summary>A DataTemplate whose content is built from its XAML each time, with the resources around its definition.</summary>
        object CreateTemplate(Type type, XElement element)
        {
            XElement content = element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
            List<object> ancestors = new List<object>(m_Ancestors);
            Func<object> load = () =>
            {
                if (content == null)
                {
                    return null;
                }
                var names = new Dictionary<string, object>(StringComparer.Ordinal);
                var builder = new XamlBuilder(m_Assembly, m_ResourcePath, m_Root, names, ancestors);
                builder.m_Scope = new NameScope();
                builder.m_Outer = this;
                object made = builder.CreateValue(content);
                if (made is BindableObject bindable && names.Count > 0)
                {
                    NameScope.SetNameScope(bindable, builder.m_Scope);
                }
                return made;
            };
            ConstructorInfo ctor = type.GetConstructor(new[] { typeof(Func<object>) });
            object template = ctor != null ? ctor.Invoke(new object[] { load }) : Activator.CreateInstance(type, true);
            if (ctor == null)
            {
                PropertyInfo loadTemplate = type.GetProperty("LoadTemplate", c_Instance);
                if (loadTemplate == null || loadTemplate.SetMethod == null)
                {
                    throw Error("Cannot make template " + type.FullName, element);
                }
                loadTemplate.SetValue(template, load);
            }
            string name = XAttr(element, "Name");
            if (name != null)
            {
                RegisterName(name.Trim(), template);
            }
            return template;
        }

        #endregion

        #region Types

        Type ResolveElementType(XElement element)
        {
            string typeArguments = XAttr(element, "TypeArguments");
            string name = element.Name.LocalName;
            Type[] arguments = null;
            if (typeArguments != null)
            {
                arguments = typeArguments.Split(',').Select(a => ResolveTypeName(a.Trim(), element)).ToArray();
                name += "`" + arguments.Length;
            }
            // A markup extension written as an element (<local:ImageResource Source=".."/>) is found as NameExtension too.
            Type type = XamlTypes.Resolve(element.Name.NamespaceName, name, m_Assembly, false)
                ?? (arguments == null ? XamlTypes.Resolve(element.Name.NamespaceName, name, m_Assembly, true) : null);
            if (type == null)
            {
                if (IsPlatformSpecific(element.Name.NamespaceName))
                {
                    throw new PlatformSpecificException();
                }
                throw Error("Type " + element.Name.LocalName + " not found in xmlns " + element.Name.NamespaceName, element);
            }
            return arguments != null ? type.MakeGenericType(arguments) : type;
        }

        /// <summary>"prefix:Name" or "Name" (default xmlns) as a type.</summary>
        Type ResolveTypeName(string qualified, XElement scope)
        {
            int colon = qualified.IndexOf(':');
            string xmlns = colon < 0 ? scope.GetDefaultNamespace().NamespaceName
                : scope.GetNamespaceOfPrefix(qualified.Substring(0, colon))?.NamespaceName;
            string name = colon < 0 ? qualified : qualified.Substring(colon + 1);
            Type type = xmlns == null ? null : XamlTypes.Resolve(xmlns, name, m_Assembly, false);
            if (type == null)
            {
                throw Error("Type " + qualified + " not found", scope);
            }
            return type;
        }

        /// <summary>x:Static "prefix:Type.Member": a static field, property or enum value.</summary>
        object ResolveStatic(string member, XElement scope)
        {
            int dot = member.LastIndexOf('.');
            if (dot < 0)
            {
                throw Error("x:Static needs Type.Member: " + member, scope);
            }
            Type type = ResolveTypeName(member.Substring(0, dot), scope);
            string name = member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            FieldInfo field = type.GetField(name, flags);
            if (field != null)
            {
                return field.GetValue(null);
            }
            PropertyInfo property = type.GetProperty(name, flags);
            if (property != null)
            {
                return property.GetValue(null);
            }
            throw Error("No static member " + member, scope);
        }

        /// <summary>Setter Property: "Name" on the Style's TargetType, or "prefix:Type.Name".</summary>
        object ResolveBindableProperty(string text, XElement scope)
        {
            Type owner;
            string name;
            int dot = text.LastIndexOf('.');
            if (dot >= 0)
            {
                string ownerName = text.Substring(0, dot);
                int colon = ownerName.IndexOf(':');
                string xmlns = colon < 0 ? scope.GetDefaultNamespace().NamespaceName
                    : scope.GetNamespaceOfPrefix(ownerName.Substring(0, colon))?.NamespaceName;
                owner = xmlns == null ? null : XamlTypes.Resolve(xmlns, colon < 0 ? ownerName : ownerName.Substring(colon + 1), m_Assembly, false);
                if (owner == null && xmlns != null && IsPlatformSpecific(xmlns))
                {
                    throw new PlatformSpecificException();
                }
                name = text.Substring(dot + 1);
            }
            else
            {
                owner = m_Ancestors.Select(TargetTypeOf).LastOrDefault(t => t != null);
                name = text;
            }
            BindableProperty property = owner == null ? null : FindBindable(owner, name);
            if (property == null)
            {
                throw Error("No BindableProperty " + text + (owner != null ? " on " + owner.FullName : string.Empty), scope);
            }
            return property;
        }

        static Type TargetTypeOf(object ancestor)
        {
            PropertyInfo property = ancestor.GetType().GetProperty("TargetType", BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.PropertyType == typeof(Type) ? property.GetValue(ancestor) as Type : null;
        }

        static bool IsTargetTypeSet(object target)
        {
            PropertyInfo property = target.GetType().GetProperty("TargetType", BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.PropertyType == typeof(Type) && property.SetMethod == null && property.GetValue(target) != null;
        }

        static string ContentPropertyName(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (object attribute in t.GetCustomAttributes(false))
                {
                    if (attribute.GetType().Name == "ContentPropertyAttribute")
                    {
                        return attribute.GetType().GetProperty("Name")?.GetValue(attribute) as string;
                    }
                }
            }
            return null;
        }

        /// <summary>xmlns of the Forms platform-specifics (iOS, Windows…), which the Android stand-in may leave out.</summary>
        static bool IsPlatformSpecific(string xmlns)
        {
            return xmlns != null && xmlns.StartsWith("clr-namespace:Xamarin.Forms.PlatformConfiguration", StringComparison.Ordinal);
        }

        /// <summary>Design-time namespaces (d:, mc:) listed in mc:Ignorable.</summary>
        static bool IsIgnorable(string xmlns, XElement element)
        {
            // The element argument and the prefixes listed in mc:Ignorable are not read. Only
            // these two fixed namespaces are skipped, whereas Xamarin.Forms skips the namespaces
            // whose prefixes mc:Ignorable names.
            return xmlns == "http://schemas.openxmlformats.org/markup-compatibility/2006"
                || xmlns == "http://xamarin.com/schemas/2014/forms/design";
        }

        static string XAttr(XElement element, string name)
        {
            return (element.Attribute(XName.Get(name, XamlNames.X2009)) ?? element.Attribute(XName.Get(name, XamlNames.X2006)))?.Value;
        }

        static string Attr(XElement element, string name, string fallback = null)
        {
            return element.Attribute(name)?.Value ?? fallback;
        }

        /// <summary>A XamlParseException whose message tells the position in the XAML.</summary>
        static XamlParseException Error(string message, IXmlLineInfo where = null, Exception inner = null)
        {
            if (where != null && where.HasLineInfo())
            {
                message = "Position " + where.LineNumber + ":" + where.LinePosition + ". " + message;
            }
            return inner == null ? new XamlParseException(message) : new XamlParseException(message, inner);
        }

        sealed class PlatformSpecificException : Exception
        {
        }

        #endregion
    }
}
