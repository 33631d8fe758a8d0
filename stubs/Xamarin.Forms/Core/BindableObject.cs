// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): BindableObject with its value store, bindings and inherited BindingContext.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    /// <summary>Where a stored value came from; a higher source wins over a lower one.</summary>
    internal enum ValueSource
    {
        Default,
        Style,
        Inherited,
        Local,
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal sealed class PropertyEntry
        {
            public object Value;
            public ValueSource Source;
            public BoundValue Binding;
            public bool BindingFromStyle;
        }

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(
            nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.OnBindingContextChanged());

        readonly Dictionary<BindableProperty, PropertyEntry> m_Properties = new Dictionary<BindableProperty, PropertyEntry>();
        internal object m_InheritedContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get { return GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        #region Value store

        internal PropertyEntry GetEntry(BindableProperty property, bool create)
        {
            if (!m_Properties.TryGetValue(property, out PropertyEntry entry) && create)
            {
                entry = new PropertyEntry { Value = property.GetDefaultValue(this), Source = ValueSource.Default };
                m_Properties.Add(property, entry);
            }
            return entry;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            PropertyEntry entry = GetEntry(property, property.DefaultValueCreator != null);
            return entry != null ? entry.Value : property.DefaultValue;
        }

        /// <summary>
        /// Unlike Xamarin.Forms, which throws InvalidOperationException when SetValue is given a
        /// read-only property, this stub makes no read-only check and stores the value.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(property.ReturnType))
            {
                SetBinding(property, binding);
                return;
            }
            PropertyEntry entry = GetEntry(property, true);
            if (entry.Binding != null)
            {
                BindingMode mode = entry.Binding.Mode;
                if (mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource)
                {
                    SetValueCore(property, value, ValueSource.Local, true);
                    return;
                }
                RemoveBinding(property);
            }
            if (property == BindingContextProperty)
            {
                entry.Source = ValueSource.Local;
            }
            SetValueCore(property, value, ValueSource.Local, true);
        }

        /// <summary>Sets a value as the source says; false when a stronger source holds the property.</summary>
        internal bool SetValueCore(BindableProperty property, object value, ValueSource source, bool throwOnBadType)
        {
            PropertyEntry entry = GetEntry(property, true);
            if (source < entry.Source && !(source == ValueSource.Inherited && entry.Source == ValueSource.Default))
            {
                return false;
            }
            if (!property.TryConvert(ref value))
            {
                if (throwOnBadType)
                {
                    throw new ArgumentException($"{value} ({value.GetType().Name}) is not a value of {property} ({property.ReturnType.Name})");
                }
                return false;
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                if (throwOnBadType)
                {
                    throw new ArgumentException($"{value} is not a valid value of {property}");
                }
                return false;
            }
            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }
            entry.Source = source;
            object old = entry.Value;
            if (Equals(old, value))
            {
                entry.Value = value;
                return true;
            }
            property.PropertyChanging?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            entry.Value = value;
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
            if (entry.Binding != null && (entry.Binding.Mode == BindingMode.TwoWay || entry.Binding.Mode == BindingMode.OneWayToSource)
                && !entry.Binding.IsApplying)
            {
                entry.Binding.PushBack(value);
            }
            return true;
        }

        /// <summary>The value a binding delivers (bindings take the place of a local value).</summary>
        internal void SetValueFromBinding(BindableProperty property, object value, bool fromStyle)
        {
            PropertyEntry entry = GetEntry(property, true);
            SetValueCore(property, value, fromStyle ? ValueSource.Style : ValueSource.Local, false);
        }

        /// <summary>
        /// Unlike Xamarin.Forms, which throws InvalidOperationException when ClearValue is given a
        /// read-only property, this stub makes no read-only check and clears the value.
        /// </summary>
        public void ClearValue(BindableProperty property)
        {
            PropertyEntry entry = GetEntry(property, false);
            if (entry == null)
            {
                return;
            }
            RemoveBinding(property);
            object value = property == BindingContextProperty ? m_InheritedContext : property.GetDefaultValue(this);
            entry.Source = ValueSource.Default;
            SetValueCore(property, value, ValueSource.Default, false);
            if (property == BindingContextProperty)
            {
                entry.Source = ValueSource.Inherited;
            }
        }

        /// <summary>Takes back a value a style set (when the style goes).</summary>
        internal void ClearStyleValue(BindableProperty property)
        {
            PropertyEntry entry = GetEntry(property, false);
            if (entry == null)
            {
                return;
            }
            if (entry.Binding != null && entry.BindingFromStyle)
            {
                RemoveBinding(property);
            }
            if (entry.Source == ValueSource.Style)
            {
                entry.Source = ValueSource.Default;
                SetValueCore(property, property.GetDefaultValue(this), ValueSource.Default, false);
            }
        }

        public bool IsSet(BindableProperty property)
        {
            PropertyEntry entry = GetEntry(property, false);
            return entry != null && (entry.Source == ValueSource.Local || entry.Source == ValueSource.Style);
        }

        #endregion

        #region Bindings

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            SetBinding(targetProperty, binding, false);
        }

        internal void SetBinding(BindableProperty targetProperty, BindingBase binding, bool fromStyle)
        {
            if (targetProperty == null)
            {
                throw new ArgumentNullException(nameof(targetProperty));
            }
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }
            PropertyEntry entry = GetEntry(targetProperty, true);
            if (fromStyle && entry.Binding != null && !entry.BindingFromStyle)
            {
                return;
            }
            if (fromStyle && entry.Binding == null && entry.Source == ValueSource.Local)
            {
                return;
            }
            entry.Binding?.Detach();
            entry.Binding = binding.Attach(this, targetProperty, fromStyle);
            entry.BindingFromStyle = fromStyle;
            entry.Binding.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            PropertyEntry entry = GetEntry(property, false);
            if (entry?.Binding != null)
            {
                entry.Binding.Detach();
                entry.Binding = null;
            }
        }

        /// <summary>Ends every binding of this object (its view is thrown away: it stops following its sources).</summary>
        internal virtual void UnbindAll()
        {
            foreach (PropertyEntry entry in m_Properties.Values)
            {
                entry.Binding?.Detach();
                entry.Binding = null;
            }
        }

        internal BindingBase GetBinding(BindableProperty property)
        {
            return GetEntry(property, false)?.Binding?.Binding;
        }

        internal void ApplyBindings()
        {
            foreach (KeyValuePair<BindableProperty, PropertyEntry> pair in m_Properties.ToList())
            {
                if (pair.Value.Binding != null && pair.Key != BindingContextProperty)
                {
                    pair.Value.Binding.Apply();
                }
            }
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable.m_InheritedContext = value;
            PropertyEntry entry = bindable.GetEntry(BindingContextProperty, true);
            if (entry.Binding != null)
            {
                entry.Binding.Apply();
                return;
            }
            if (entry.Source == ValueSource.Local)
            {
                return;
            }
            bindable.SetValueCore(BindingContextProperty, value, ValueSource.Inherited, false);
        }

        protected virtual void OnBindingContextChanged()
        {
            ApplyBindings();
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }
}
