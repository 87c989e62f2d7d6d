using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Controls.Layout
{
	/// <summary>
	///   The Boolean visibility converter.
	/// </summary>
	public class BooleanVisibilityConverter : IValueConverter
	{
        /// <summary>
        /// The Convert method.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The convert.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The target must be a boolean.
        /// </exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a Visibility target is accepted; any other binding target throws.
			if (targetType != typeof (Visibility))
			{
				throw new InvalidOperationException("The target must be a boolean");
			}
			// ConverterParameter must be a boxed bool. A missing parameter, or one written as
			// plain text in XAML and so passed as a string, throws on this cast.
			var negate = (bool) parameter;
			// true gives Visible and false gives Collapsed; a true negate swaps the two. Hidden is
			// never returned.
			return (bool) value ?
                        (negate ? Visibility.Collapsed: Visibility.Visible) :
                        (negate ? Visibility.Visible : Visibility.Collapsed);
		}

        /// <summary>
        /// The ConvertBack method.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The convert back.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// This method is not supported.
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// This converter is one-way only.
			throw new NotSupportedException();
		}
	}
}
