// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Binding (path bindings following INotifyPropertyChanged), AppThemeBinding, SetBinding helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }

        /// <summary>Makes the live link between this binding and one target property.</summary>
        internal abstract BoundValue Attach(BindableObject target, BindableProperty property, bool fromStyle);
    }

    /// <summary>One binding applied to one target property.</summary>
    internal abstract class BoundValue
    {
        public BindableObject Target;
        public BindableProperty Property;
        public BindingBase Binding;
        public bool FromStyle;
        public bool IsApplying;

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? Property.DefaultBindingMode : Binding.Mode;

        public abstract void Apply();
        public abstract void Detach();
        public virtual void PushBack(object value) { }

        protected void Deliver(object value)
        {
            IsApplying = true;
            try
            {
                Target.SetValueFromBinding(Property, value, FromStyle);
            }
            finally
            {
                IsApplying = false;
            }
        }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        internal override BoundValue Attach(BindableObject target, BindableProperty property, bool fromStyle)
        {
            return new PathBoundValue { Target = target, Property = property, Binding = this, FromStyle = fromStyle };
        }

        sealed class PathBoundValue : BoundValue
        {
            readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> m_Subscriptions =
                new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
            bool m_Detached;

            Binding PathBinding => (Binding)Binding;

            object Root
            {
                get
                {
                    if (PathBinding.Source != null)
                    {
                        return PathBinding.Source;
                    }
                    return Property == BindableObject.BindingContextProperty ? Target.m_InheritedContext : Target.BindingContext;
                }
            }

            string[] Parts
            {
                get
                {
                    string path = PathBinding.Path?.Trim();
                    if (string.IsNullOrEmpty(path) || path == SelfPath)
                    {
                        return new string[0];
                    }
                    return path.Split('.');
                }
            }

            void Unsubscribe()
            {
                foreach (var (source, handler) in m_Subscriptions)
                {
                    source.PropertyChanged -= handler;
                }
                m_Subscriptions.Clear();
            }

            void Subscribe(object source, string name)
            {
                if (source is INotifyPropertyChanged notifier)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName == name + "[]")
                        {
                            MainLoop.RunOnMainThread(() =>
                            {
                                if (!m_Detached)
                                {
                                    Apply();
                                }
                            });
                        }
                    };
                    notifier.PropertyChanged += handler;
                    m_Subscriptions.Add((notifier, handler));
                }
            }

            /// <summary>Walks the path from the root; returns false when a step is null or missing.</summary>
            bool Walk(int steps, bool subscribe, out object value)
            {
                value = Root;
                string[] parts = Parts;
                for (int i = 0; i < steps && i < parts.Length; i++)
                {
                    if (value == null)
                    {
                        return false;
                    }
                    if (subscribe)
                    {
                        Subscribe(value, PropertyNameOf(parts[i]));
                    }
                    if (!TryGetMember(value, parts[i], out value))
                    {
                        return false;
                    }
                }
                return true;
            }

            public override void Apply()
            {
                Unsubscribe();
                if (m_Detached || Mode == BindingMode.OneWayToSource)
                {
                    return;
                }
                string[] parts = Parts;
                object value;
                if (Root == null || !Walk(parts.Length, true, out value))
                {
                    value = Binding.FallbackValue ?? Property.GetDefaultValue(Target);
                    Deliver(value);
                    return;
                }
                if (PathBinding.Converter != null)
                {
                    value = PathBinding.Converter.Convert(value, Property.ReturnType, PathBinding.ConverterParameter, CultureInfo.CurrentCulture);
                }
                if (value == null && Binding.TargetNullValue != null)
                {
                    value = Binding.TargetNullValue;
                }
                if (Binding.StringFormat != null)
                {
                    value = string.Format(Binding.StringFormat, value);
                }
                Deliver(value);
                if (Mode == BindingMode.OneTime)
                {
                    Unsubscribe();
                }
            }

            public override void PushBack(object value)
            {
                string[] parts = Parts;
                if (m_Detached || parts.Length == 0 || !Walk(parts.Length - 1, false, out object owner) || owner == null)
                {
                    return;
                }
                if (PathBinding.Converter != null)
                {
                    // ConvertBack gets null as its target type in this stub. Xamarin.Forms passes
                    // the type of the source property being written, so a converter that reads
                    // targetType behaves differently here.
                    value = PathBinding.Converter.ConvertBack(value, null, PathBinding.ConverterParameter, CultureInfo.CurrentCulture);
                }
                PropertyInfo info = owner.GetType().GetProperty(PropertyNameOf(parts[parts.Length - 1]));
                if (info == null || !info.CanWrite)
                {
                    return;
                }
                if (TypeConversion.TryConvert(ref value, info.PropertyType))
                {
                    info.SetValue(owner, value);
                }
            }

            public override void Detach()
            {
                m_Detached = true;
                Unsubscribe();
            }
        }

        static string PropertyNameOf(string part)
        {
            int bracket = part.IndexOf('[');
            return bracket < 0 ? part : part.Substring(0, bracket);
        }

        /// <summary>Reads one step of a path: a property, optionally followed by an indexer "[n]" or "[key]".</summary>
        static bool TryGetMember(object source, string part, out object value)
        {
            value = null;
            string name = PropertyNameOf(part).Trim();
            if (name.Length > 0)
            {
                PropertyInfo info = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (info == null || info.GetIndexParameters().Length > 0)
                {
                    return false;
                }
                source = info.GetValue(source);
            }
            int bracket = part.IndexOf('[');
            if (bracket >= 0)
            {
                if (source == null)
                {
                    return false;
                }
                string key = part.Substring(bracket + 1).TrimEnd(']');
                // Only an IList with an integer key, or an IDictionary looked up with the key as a
                // string, can be indexed in this stub; any other source fails the step.
                // Xamarin.Forms resolves a path index through the type's own indexer property.
                if (source is System.Collections.IList list && int.TryParse(key, out int index))
                {
                    if (index < 0 || index >= list.Count)
                    {
                        return false;
                    }
                    source = list[index];
                }
                else if (source is System.Collections.IDictionary dictionary)
                {
                    source = dictionary.Contains(key) ? dictionary[key] : null;
                }
                else
                {
                    return false;
                }
            }
            value = source;
            return true;
        }
    }

    /// <summary>{AppThemeBinding Light=…, Dark=…}: takes the value of the app's current theme and follows theme changes.</summary>
    public sealed class AppThemeBinding : BindingBase
    {
        public object Light { get; set; }
        public object Dark { get; set; }
        public object Default { get; set; }

        internal object Current
        {
            get
            {
                OSAppTheme theme = Application.Current?.RequestedTheme ?? OSAppTheme.Unspecified;
                if (theme == OSAppTheme.Dark)
                {
                    return Dark ?? Default ?? Light;
                }
                return Light ?? Default ?? Dark;
            }
        }

        internal override BoundValue Attach(BindableObject target, BindableProperty property, bool fromStyle)
        {
            var bound = new ThemeBoundValue { Target = target, Property = property, Binding = this, FromStyle = fromStyle };
            lock (s_Bound)
            {
                s_Bound.Add(new WeakReference<ThemeBoundValue>(bound));
            }
            return bound;
        }

        /// <summary>The live theme bindings, held weakly: a thrown-away view does not stay alive for them.</summary>
        static readonly List<WeakReference<ThemeBoundValue>> s_Bound = new List<WeakReference<ThemeBoundValue>>();

        static AppThemeBinding()
        {
            Application.ThemeChanged += (s, e) => MainLoop.RunOnMainThread(ApplyAll);
        }

        static void ApplyAll()
        {
            var alive = new List<ThemeBoundValue>();
            lock (s_Bound)
            {
                s_Bound.RemoveAll(r => !r.TryGetTarget(out ThemeBoundValue bound) || bound.Detached);
                foreach (WeakReference<ThemeBoundValue> reference in s_Bound)
                {
                    if (reference.TryGetTarget(out ThemeBoundValue bound))
                    {
                        alive.Add(bound);
                    }
                }
            }
            foreach (ThemeBoundValue bound in alive)
            {
                bound.Apply();
            }
        }

        sealed class ThemeBoundValue : BoundValue
        {
            public bool Detached;

            public override void Apply()
            {
                if (!Detached)
                {
                    Deliver(((AppThemeBinding)Binding).Current);
                }
            }

            public override void Detach()
            {
                Detached = true;
            }
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }

        public static void SetOnAppTheme<T>(this BindableObject self, BindableProperty targetProperty, T light, T dark)
        {
            self.SetBinding(targetProperty, new AppThemeBinding { Light = light, Dark = dark });
        }

        public static void SetAppThemeColor(this BindableObject self, BindableProperty targetProperty, Color light, Color dark)
        {
            self.SetBinding(targetProperty, new AppThemeBinding { Light = light, Dark = dark });
        }
    }
}
