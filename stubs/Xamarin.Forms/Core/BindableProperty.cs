// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): BindableProperty, the key of a BindableObject's value store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime,
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsAttached { get; }

        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isAttached)
        {
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
            // This stub accepts a null declaring type, and ToString then shows the bare property
            // name. Xamarin.Forms throws ArgumentNullException for a null declaring type.
            DeclaringType = declaringType;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }
            // This stub stores a default value of the wrong type as given. Xamarin.Forms throws an
            // ArgumentException when the default value does not match the return type.
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsAttached = isAttached;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true);
        }

        /// <summary>
        /// Finds the public static field "{name}Property" on the type or its bases (for the XAML loader:
        /// attributes, property elements, attached properties "Grid.Row" and Style setters by name).
        /// </summary>
        public static BindableProperty Find(Type type, string name)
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

        internal object GetDefaultValue(BindableObject bindable)
        {
            return DefaultValueCreator != null ? DefaultValueCreator(bindable) : DefaultValue;
        }

        /// <summary>
        /// Converts a value to this property's type the way bindings need it (numbers, enums from strings,
        /// implicit operators such as string to ImageSource). Returns false when it can't.
        /// </summary>
        internal bool TryConvert(ref object value)
        {
            return TypeConversion.TryConvert(ref value, ReturnType);
        }

        public override string ToString()
        {
            return (DeclaringType != null ? DeclaringType.Name + "." : "") + PropertyName;
        }
    }

    /// <summary>
    /// The value conversions a binding or a setter needs between the app's values and a property's type.
    /// </summary>
    public static class TypeConversion
    {
        public static bool TryConvert(ref object value, Type target)
        {
            if (target == typeof(object))
            {
                return true;
            }
            Type underlying = Nullable.GetUnderlyingType(target);
            if (value == null)
            {
                // This stub turns null into the type's default value, so null set on an int
                // property gives 0. Xamarin.Forms's BindableProperty rejects null for a
                // non-nullable value type.
                if (target.IsValueType && underlying == null)
                {
                    value = Activator.CreateInstance(target);
                }
                return true;
            }
            if (underlying != null)
            {
                target = underlying;
            }
            Type source = value.GetType();
            if (target.IsAssignableFrom(source))
            {
                return true;
            }
            try
            {
                if (target == typeof(string))
                {
                    value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return true;
                }
                // This stub converts strings to enums by name, ignoring case, for SetValue as well
                // as for bindings. Xamarin.Forms's BindableProperty check does not parse enum
                // names when a value is set directly.
                if (target.IsEnum)
                {
                    if (value is string text)
                    {
                        value = Enum.Parse(target, text, true);
                    }
                    else
                    {
                        value = Enum.ToObject(target, value);
                    }
                    return true;
                }
                MethodInfo op = FindImplicit(target, source, target) ?? FindImplicit(source, source, target);
                if (op != null)
                {
                    value = op.Invoke(null, new[] { value });
                    return true;
                }
                // This stub converts any IConvertible pair, such as a string into a double
                // property. Xamarin.Forms's BindableProperty allows only a fixed set of numeric
                // widenings and a few well-known types when a value is set directly.
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        static MethodInfo FindImplicit(Type owner, Type from, Type to)
        {
            return owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }
    }
}
