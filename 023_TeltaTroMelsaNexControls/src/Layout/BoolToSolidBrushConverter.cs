using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls.Layout
{
	[ValueConversion(typeof(bool), typeof(System.Windows.Visibility))]
	public sealed class BoolToSolidBrushConverter : IValueConverter
	{
		public Brush TrueValue { get; set; }
		public Brush FalseValue { get; set; }

	    public BoolToSolidBrushConverter()
		{
			// set defaults
            TrueValue = new SolidColorBrush(Colors.Pink);
            // With FalseValue left null, a false input binds to no brush at all.
            FalseValue = null;
		}

        /// <summary>
        /// Converts an object to an object
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a bool, including null, converts to null rather than to either
            // brush.
            if (!(value is bool))
                return null;
		    return (bool) value == false ? FalseValue : TrueValue;
        }

        /// <summary>
        /// Converts an object back to an object
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrueValue is tested first, so if both properties hold equal brushes the result is
            // true. With the default null FalseValue, a null brush converts back to false, and any
            // other value returns null.
            if (Equals(value, TrueValue))
                return true;
            if (Equals(value, FalseValue))
                return false;
            return null;
        }
    }
}
