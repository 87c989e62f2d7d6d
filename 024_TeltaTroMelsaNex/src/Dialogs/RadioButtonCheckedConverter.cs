/*
 * Maps a radio button's IsChecked to and from a shared bound value: the button is checked when the
 * value equals the ConverterParameter, and unchecking returns Binding.DoNothing, which leaves the
 * source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Dialogs
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
