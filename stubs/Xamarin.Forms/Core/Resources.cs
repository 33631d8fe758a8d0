// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): ResourceDictionary (Source, MergedDictionaries), Style/Setter and the triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Xamarin.Forms
{
    /// <summary>
    /// Keeps a string-keyed resource store that falls back first to the dictionary its Source
    /// loaded and then to its merged dictionaries. It also holds styles whose setters and triggers
    /// are applied to elements, and later removed, along their BasedOn chain. A trigger saves each
    /// property's earlier value or binding when its condition starts to hold. It puts that back
    /// when the condition stops, unless something else has changed the property in between. Source
    /// and x:Class XAML are loaded only through the static SourceLoader and XamlLoader delegates,
    /// and the calls that need them throw while they are unset.
    /// </summary>
    public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Loads the dictionary a Source names; set by the XAML loader. Arguments: the dictionary whose Source is set,
        /// the Source as written, the resource path resolved against the declaring XAML (null when set from code
        /// without one) and the assembly holding it. Returns the dictionary to merge in.
        /// </summary>
        public static Func<ResourceDictionary, Uri, string, Assembly, ResourceDictionary> SourceLoader { get; set; }

        /// <summary>Loads the XAML of a ResourceDictionary's x:Class into it (the bare LoadFromXaml call); set by the XAML loader.</summary>
        public static Action<ResourceDictionary, Type> XamlLoader { get; set; }

        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        readonly ObservableCollection<ResourceDictionary> m_MergedDictionaries = new ObservableCollection<ResourceDictionary>();
        ResourceDictionary m_MergedInstance;
        Uri m_Source;

        public ICollection<ResourceDictionary> MergedDictionaries => m_MergedDictionaries;

        public Uri Source
        {
            get { return m_Source; }
            // Setting Source from code loads it through SourceLoader here; in Xamarin.Forms this
            // setter throws InvalidOperationException unless the value is unchanged.
            set { SetAndLoadSource(value, null, null, null); }
        }

        public void SetAndLoadSource(Uri value, string resourcePath, Assembly assembly, IXmlLineInfo lineInfo)
        {
            m_Source = value;
            if (value == null)
            {
                m_MergedInstance = null;
                return;
            }
            if (SourceLoader == null)
            {
                throw new InvalidOperationException("No XAML loader is set to load ResourceDictionary.Source " + value);
            }
            m_MergedInstance = SourceLoader(this, value, resourcePath, assembly);
        }

        /// <summary>Fills this dictionary from the XAML of its x:Class.</summary>
        public ResourceDictionary LoadFromXaml(Type callingType)
        {
            if (XamlLoader == null)
            {
                throw new InvalidOperationException("No XAML loader is set to load " + callingType);
            }
            XamlLoader(this, callingType);
            return this;
        }

        public int Count => m_Values.Count;
        public ICollection<string> Keys => m_Values.Keys;
        public ICollection<object> Values => m_Values.Values;

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out object value))
                {
                    return value;
                }
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set { m_Values[index] = value; }
        }

        public void Add(string key, object value)
        {
            if (m_Values.ContainsKey(key))
            {
                throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            }
            m_Values.Add(key, value);
        }

        /// <summary>A Style without key: found by its TargetType (an implicit style).</summary>
        public void Add(Style style)
        {
            if (style.TargetType == null)
            {
                throw new ArgumentException("A Style without key needs a TargetType.");
            }
            // The style is stored under the type's full name, silently replaces any earlier entry,
            // and its Class is ignored; Xamarin.Forms throws on a duplicate key and stores a style
            // that has a Class under a class-style key instead.
            m_Values[style.TargetType.FullName] = style;
        }

        public void Add(ResourceDictionary mergedResourceDictionary)
        {
            m_MergedDictionaries.Add(mergedResourceDictionary);
        }

        public void Clear()
        {
            m_Values.Clear();
        }

        public bool ContainsKey(string key)
        {
            return m_Values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return m_Values.Remove(key);
        }

        /// <summary>Own keys first, then the dictionary its Source loaded, then MergedDictionaries (last added first).</summary>
        public bool TryGetValue(string key, out object value)
        {
            if (key != null && m_Values.TryGetValue(key, out value))
            {
                return true;
            }
            if (key != null && m_MergedInstance != null && m_MergedInstance.TryGetValue(key, out value))
            {
                return true;
            }
            if (key != null)
            {
                for (int i = m_MergedDictionaries.Count - 1; i >= 0; i--)
                {
                    if (m_MergedDictionaries[i] != null && m_MergedDictionaries[i].TryGetValue(key, out value))
                    {
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();

        IEnumerable<Style> Chain(Element target)
        {
            var chain = new List<Style>();
            for (Style style = this; style != null && !chain.Contains(style); )
            {
                chain.Insert(0, style);
                Style next = style.BasedOn;
                if (next == null && style.BaseResourceKey != null && target != null
                    && target.TryFindResource(style.BaseResourceKey, out object found))
                {
                    next = found as Style;
                }
                style = next;
            }
            return chain;
        }

        internal void Apply(VisualElement target)
        {
            foreach (Style style in Chain(target))
            {
                foreach (Setter setter in style.Setters)
                {
                    if (setter.Property == null)
                    {
                        continue;
                    }
                    if (setter.Value is BindingBase binding)
                    {
                        target.SetBinding(setter.Property, binding, true);
                    }
                    else
                    {
                        target.SetValueCore(setter.Property, setter.Value, ValueSource.Style, false);
                    }
                }
                foreach (TriggerBase trigger in style.Triggers)
                {
                    trigger.AttachTo(target);
                }
            }
        }

        internal void UnApply(VisualElement target)
        {
            foreach (Style style in Chain(target))
            {
                foreach (TriggerBase trigger in style.Triggers)
                {
                    trigger.DetachFrom(target);
                }
                foreach (Setter setter in style.Setters)
                {
                    if (setter.Property != null)
                    {
                        target.ClearStyleValue(setter.Property);
                    }
                }
            }
        }
    }

    /// <summary>A trigger: while its condition holds on a target, its setters apply there; after, the earlier values come back.</summary>
    [ContentProperty("Setters")]
    public abstract class TriggerBase
    {
        sealed class Applied
        {
            public BindingBase PreviousBinding;
            public object PreviousValue;
            public bool PreviousSet;
            public object SetValue;
        }

        sealed class Attachment
        {
            public bool Active;
            public Action Detach;
            public readonly Dictionary<Setter, Applied> Applied = new Dictionary<Setter, Applied>();
        }

        readonly Dictionary<BindableObject, Attachment> m_Attachments = new Dictionary<BindableObject, Attachment>();

        protected TriggerBase(Type targetType)
        {
            // A null targetType is accepted here; the Xamarin.Forms TriggerBase constructor throws
            // ArgumentNullException for it.
            TargetType = targetType;
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public bool IsSealed { get; private set; }

        internal void AttachTo(BindableObject target)
        {
            if (m_Attachments.ContainsKey(target))
            {
                return;
            }
            IsSealed = true;
            var attachment = new Attachment();
            m_Attachments.Add(target, attachment);
            attachment.Detach = Watch(target, () => Evaluate(target));
            Evaluate(target);
        }

        internal void DetachFrom(BindableObject target)
        {
            if (!m_Attachments.TryGetValue(target, out Attachment attachment))
            {
                return;
            }
            attachment.Detach?.Invoke();
            if (attachment.Active)
            {
                Deactivate(target, attachment);
            }
            m_Attachments.Remove(target);
        }

        /// <summary>Starts following what the condition reads; calls changed when it may have changed. Returns the undo.</summary>
        internal abstract Action Watch(BindableObject target, Action changed);

        internal abstract bool IsMet(BindableObject target);

        static bool Matches(object actual, object expected)
        {
            if (actual != null && expected != null && actual.GetType() != expected.GetType())
            {
                object converted = expected;
                if (TypeConversion.TryConvert(ref converted, actual.GetType()))
                {
                    expected = converted;
                }
            }
            return Equals(actual, expected);
        }

        internal static bool ValueMatches(object actual, object expected)
        {
            return Matches(actual, expected);
        }

        void Evaluate(BindableObject target)
        {
            if (!m_Attachments.TryGetValue(target, out Attachment attachment))
            {
                return;
            }
            bool met = IsMet(target);
            if (met && !attachment.Active)
            {
                attachment.Active = true;
                foreach (Setter setter in Setters)
                {
                    if (setter.Property == null)
                    {
                        continue;
                    }
                    var applied = new Applied
                    {
                        PreviousBinding = target.GetBinding(setter.Property),
                        PreviousValue = target.GetValue(setter.Property),
                        PreviousSet = target.IsSet(setter.Property),
                        SetValue = setter.Value,
                    };
                    attachment.Applied[setter] = applied;
                    if (setter.Value is BindingBase binding)
                    {
                        target.SetBinding(setter.Property, binding);
                    }
                    else
                    {
                        target.RemoveBinding(setter.Property);
                        target.SetValue(setter.Property, setter.Value);
                    }
                }
            }
            else if (!met && attachment.Active)
            {
                Deactivate(target, attachment);
            }
        }

        void Deactivate(BindableObject target, Attachment attachment)
        {
            attachment.Active = false;
            foreach (KeyValuePair<Setter, Applied> pair in attachment.Applied)
            {
                BindableProperty property = pair.Key.Property;
                Applied applied = pair.Value;
                bool stillOurs = applied.SetValue is BindingBase binding
                    ? target.GetBinding(property) == binding
                    : target.GetBinding(property) == null && Equals(target.GetValue(property), applied.SetValue);
                if (!stillOurs)
                {
                    continue;
                }
                if (applied.PreviousBinding != null)
                {
                    target.SetBinding(property, applied.PreviousBinding);
                }
                else if (applied.PreviousSet)
                {
                    target.RemoveBinding(property);
                    target.SetValue(property, applied.PreviousValue);
                }
                else
                {
                    target.ClearValue(property);
                }
            }
            attachment.Applied.Clear();
        }
    }

    /// <summary>Holds while its Binding (against the target's BindingContext) gives Value.</summary>
    public sealed class DataTrigger : TriggerBase
    {
        sealed class Probe : BindableObject
        {
            public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(Probe), null,
                propertyChanged: (b, o, n) => ((Probe)b).Changed?.Invoke());

            public Action Changed;

            public object Value => GetValue(ValueProperty);
        }

        readonly Dictionary<BindableObject, Probe> m_Probes = new Dictionary<BindableObject, Probe>();

        public DataTrigger(Type targetType)
            : base(targetType)
        {
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override Action Watch(BindableObject target, Action changed)
        {
            var probe = new Probe();
            m_Probes[target] = probe;
            probe.BindingContext = target.BindingContext;
            if (Binding != null)
            {
                probe.SetBinding(Probe.ValueProperty, Binding);
            }
            probe.Changed = changed;
            EventHandler contextChanged = (s, e) => probe.BindingContext = target.BindingContext;
            target.BindingContextChanged += contextChanged;
            return () =>
            {
                target.BindingContextChanged -= contextChanged;
                probe.Changed = null;
                probe.RemoveBinding(Probe.ValueProperty);
                m_Probes.Remove(target);
            };
        }

        internal override bool IsMet(BindableObject target)
        {
            return m_Probes.TryGetValue(target, out Probe probe) && ValueMatches(probe.Value, Value);
        }
    }

    /// <summary>Holds while the target's Property has Value.</summary>
    public sealed class Trigger : TriggerBase
    {
        public Trigger(Type targetType)
            : base(targetType)
        {
        }

        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal override Action Watch(BindableObject target, Action changed)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = (s, e) =>
            {
                if (Property != null && e.PropertyName == Property.PropertyName)
                {
                    changed();
                }
            };
            target.PropertyChanged += handler;
            return () => target.PropertyChanged -= handler;
        }

        internal override bool IsMet(BindableObject target)
        {
            return Property != null && ValueMatches(target.GetValue(Property), Value);
        }
    }
}
