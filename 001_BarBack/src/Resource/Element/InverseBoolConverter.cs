using System;
using System.Globalization;
using Xamarin.Forms;

namespace BarBack.Resource.Element
{
    /// <summary>
    /// Binds a view property to the opposite of a boolean view-model property.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool boolValue && boolValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool boolValue && boolValue);
        }
    }
}
