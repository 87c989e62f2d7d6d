/*
 * Converts an AlltypeWrapper to its display-format string for WPF binding, and returns values
 * unchanged in the reverse direction.
 */
using System;
using System.Security;
using TeltaTro.MelsaNex.Data;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Interop
{
    public class AllTypeDisplayConverter : IValueConverter
    {
        public virtual object Convert(object alltypeWrapper, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AlltypeWrapper item = (AlltypeWrapper)alltypeWrapper;
            // A null input is returned as null, while a non-null value that is not an
            // AlltypeWrapper makes the cast above throw InvalidCastException.
            if (item != null)
            {
                return (item.DisplayFormat());
            }
            return alltypeWrapper;
        }

        public virtual object ConvertBack(object stringValue, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return stringValue;
        }
    }
}
