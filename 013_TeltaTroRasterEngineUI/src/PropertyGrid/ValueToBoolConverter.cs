using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// Converts a value to true when it equals TrueValue, and a bool back to TrueValue or FalseValue.
    /// </summary>
    public abstract class ValueToBoolConverter<T> : MarkupExtension, IValueConverter
    {
        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, TrueValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }
    }
}
