/*
 * Converts an AlltypeWrapper to its edit-format string for WPF binding, using the
 * FormatUI.EditTableUI setting. ConvertBack returns the incoming value unchanged.
 */
using System;
using System.Security;
using TeltaTro.MelsaNex.Data;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Interop
{
    public class AllTypeEditConverter : IValueConverter
    {
        public virtual object Convert(object alltypeWrapper, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AlltypeWrapper item = (AlltypeWrapper)alltypeWrapper;
            if (item != null)
            {
                return (item.EditFormat(FormatUI.EditTableUI));
            }
            return alltypeWrapper;
        }

        /// <summary>
        /// No parsing happens here, so the binding target receives the string itself rather than an
        /// AlltypeWrapper.
        /// </summary>
        public virtual object ConvertBack(object stringValue, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return stringValue;
        }
    }
}
