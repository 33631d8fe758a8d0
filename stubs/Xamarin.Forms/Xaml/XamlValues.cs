// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): converts XAML text and resource values to property types.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Turns XAML text or another value into a property's type by trying, in a fixed order,
    /// built-in parses, a static member with the same name as the text, number lists matched to
    /// constructors, implicit operators, Parse or FromFile methods and a TypeConverter attribute;
    /// Forms instead gives each type its own converter.
    /// </summary>
    internal static class XamlValues
    {
        /// <summary>Named font sizes of Forms on Android (NamedSize).</summary>
        static readonly (string Name, double Size)[] s_NamedSizes =
        {
            ("Default", 14), ("Micro", 10), ("Small", 14), ("Medium", 17), ("Large", 22),
            ("Body", 16), ("Header", 96), ("Title", 24), ("Subtitle", 16), ("Caption", 12),
        };

        /// <summary>Converts a value (XAML text or a resource) to <paramref name="type"/>.</summary>
        public static object Convert(object value, Type type, string memberName = null)
        {
            if (type == null || type == typeof(object))
            {
                return value;
            }
            if (value is string text)
            {
                return FromString(text, type, memberName);
            }
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            MethodInfo op = FindImplicit(target, value.GetType(), target) ?? FindImplicit(value.GetType(), value.GetType(), target);
            if (op != null)
            {
                return op.Invoke(null, new[] { value });
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            if (target == typeof(string))
            {
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>The type converters of Forms, for the types the XAML uses.</summary>
        public static object FromString(string text, Type type, string memberName = null)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            string trimmed = text.Trim();
            if (target == typeof(object) || target == typeof(string))
            {
                return text;
            }
            if (target == typeof(bool))
            {
                return bool.Parse(trimmed);
            }
            // Named sizes apply only when the member is named FontSize and the target is double.
            // Each name always maps to the fixed number in the table above. Forms'
            // FontSizeConverter instead asks the running platform for the size through
            // Device.GetNamedSize.
            if (target == typeof(double) && memberName == "FontSize")
            {
                foreach (var (name, size) in s_NamedSizes)
                {
                    if (string.Equals(name, trimmed, StringComparison.OrdinalIgnoreCase))
                    {
                        return size;
                    }
                }
            }
            if (target.IsPrimitive || target == typeof(decimal))
            {
                return System.Convert.ChangeType(trimmed, target, CultureInfo.InvariantCulture);
            }
            if (target.IsEnum)
            {
                return Enum.Parse(target, trimmed.Replace('|', ','), true);
            }
            if (target == typeof(TimeSpan))
            {
                return TimeSpan.Parse(trimmed, CultureInfo.InvariantCulture);
            }
            if (target == typeof(Uri))
            {
                return new Uri(trimmed, UriKind.RelativeOrAbsolute);
            }
            // A Type target always throws here. Forms' type converter resolves the name through
            // the XAML namespaces in scope.
            if (target == typeof(Type))
            {
                throw new XamlParseException("A Type needs the XAML's namespaces: " + text);
            }

            // A static member of the type's own type: Color.Transparent, LayoutOptions.Center, Keyboard.Text, Easing.SinOut.
            object named = StaticNamed(target, trimmed);
            if (named != null)
            {
                return named;
            }
            switch (target.Name)
            {
                case "Color":
                    if (trimmed.StartsWith("#", StringComparison.Ordinal))
                    {
                        MethodInfo fromHex = target.GetMethod("FromHex", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                        if (fromHex != null)
                        {
                            return fromHex.Invoke(null, new object[] { trimmed });
                        }
                    }
                    break;
                case "GridLength":
                    return GridLength(trimmed, target);
                case "RowDefinitionCollection":
                case "ColumnDefinitionCollection":
                    return Definitions(trimmed, target);
            }

            // Lists of numbers: Thickness "4,0", CornerRadius "15,15,0,0", Rectangle "0.5, 0.7, -1, -1".
            object numbers = FromNumbers(trimmed, target);
            if (numbers != null)
            {
                return numbers;
            }

            MethodInfo implicitOp = FindImplicit(target, typeof(string), target);
            if (implicitOp != null)
            {
                return implicitOp.Invoke(null, new object[] { text });
            }
            MethodInfo parse = target.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null && target.IsAssignableFrom(parse.ReturnType))
            {
                return parse.Invoke(null, new object[] { trimmed });
            }
            MethodInfo fromFile = target.GetMethod("FromFile", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (fromFile != null && target.IsAssignableFrom(fromFile.ReturnType))
            {
                return fromFile.Invoke(null, new object[] { trimmed });
            }
            object converted = ByTypeConverterAttribute(text, target);
            if (converted != null)
            {
                return converted;
            }
            throw new XamlParseException("Cannot convert \"" + text + "\" to " + target.FullName);
        }

        static object StaticNamed(Type target, string name)
        {
            if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_'))
            {
                return null;
            }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
            FieldInfo field = target.GetField(name, flags);
            if (field != null && target.IsAssignableFrom(field.FieldType))
            {
                return field.GetValue(null);
            }
            PropertyInfo property = target.GetProperty(name, flags);
            if (property != null && target.IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(null);
            }
            return null;
        }

        static double[] Numbers(string text)
        {
            string[] parts = text.Split(',');
            var values = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                {
                    return null;
                }
            }
            return values;
        }

        static object FromNumbers(string text, Type target)
        {
            double[] values = Numbers(text);
            if (values == null || !target.IsValueType)
            {
                return null;
            }
            ConstructorInfo ctor = target.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().Length == values.Length && c.GetParameters().All(p => p.ParameterType == typeof(double)));
            if (ctor == null)
            {
                return null;
            }
            return ctor.Invoke(values.Cast<object>().ToArray());
        }

        static object GridLength(string text, Type target)
        {
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return StaticNamed(target, "Auto");
            }
            ConstructorInfo ctor = target.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().Length == 2 && c.GetParameters()[1].ParameterType.IsEnum);
            Type unitType = ctor.GetParameters()[1].ParameterType;
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                string number = text.Substring(0, text.Length - 1).Trim();
                double value = number.Length == 0 ? 1 : double.Parse(number, CultureInfo.InvariantCulture);
                return ctor.Invoke(new[] { value, Enum.Parse(unitType, "Star") });
            }
            return ctor.Invoke(new[] { double.Parse(text, CultureInfo.InvariantCulture), Enum.Parse(unitType, "Absolute") });
        }

        /// <summary>"*,Auto,2*" into a Row/ColumnDefinitionCollection.</summary>
        static object Definitions(string text, Type target)
        {
            object collection = Activator.CreateInstance(target);
            MethodInfo add = target.GetMethods().First(m => m.Name == "Add" && m.GetParameters().Length == 1);
            Type definitionType = add.GetParameters()[0].ParameterType;
            PropertyInfo size = definitionType.GetProperty("Height") ?? definitionType.GetProperty("Width");
            foreach (string part in text.Split(','))
            {
                object definition = Activator.CreateInstance(definitionType);
                size.SetValue(definition, FromString(part, size.PropertyType));
                add.Invoke(collection, new[] { definition });
            }
            return collection;
        }

        static object ByTypeConverterAttribute(string text, Type target)
        {
            foreach (object attribute in target.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name != "TypeConverterAttribute")
                {
                    continue;
                }
                string typeName = attribute.GetType().GetProperty("ConverterTypeName")?.GetValue(attribute) as string;
                Type converterType = typeName == null ? null : Type.GetType(typeName) ?? target.Assembly.GetType(typeName.Split(',')[0]);
                if (converterType == null)
                {
                    continue;
                }
                object converter = Activator.CreateInstance(converterType);
                MethodInfo convert = converterType.GetMethod("ConvertFromInvariantString", new[] { typeof(string) });
                if (convert != null)
                {
                    return convert.Invoke(converter, new object[] { text });
                }
                if (converter is TypeConverter componentConverter && componentConverter.CanConvertFrom(typeof(string)))
                {
                    return componentConverter.ConvertFromInvariantString(text);
                }
            }
            return null;
        }

        static MethodInfo FindImplicit(Type owner, Type from, Type to)
        {
            return owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }

        /// <summary>The element type a collection property adds, or null when it is no collection.</summary>
        public static MethodInfo AddMethod(object collection)
        {
            if (collection == null || collection is string)
            {
                return null;
            }
            return collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1)
                ?? (collection is IList ? typeof(IList).GetMethod("Add") : null);
        }
    }
}
