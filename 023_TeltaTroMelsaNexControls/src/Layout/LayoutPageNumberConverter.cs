namespace TeltaTro.MelsaNex.Controls.Layout
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Converts the index of LayoutPage to a display string
    /// </summary>
    public class LayoutPageNumberConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert a LayoutPage object to a decimal string
        /// </summary>
        /// <param name="values">LayoutPage object</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>string</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects values[0] to be the LayoutPages collection and values[1] the page, so the
            // binding order must match.
            if (values.Length < 2)
            {
                return "0"; //should be unreachable
            }
            TeltaTro.MelsaNex.Controls.Layout.LayoutPages layoutPages = values[0] as TeltaTro.MelsaNex.Controls.Layout.LayoutPages;
            if (layoutPages == null)
            {
                return "0"; //should be unreachable
            }
            TeltaTro.MelsaNex.Controls.Layout.LayoutPage layoutPage = values[1] as TeltaTro.MelsaNex.Controls.Layout.LayoutPage;
            if (layoutPage == null)
            {
                return "0"; //should be unreachable
            }
            // Numbering is one-based: index 0 shows "1". A page not in the collection gets -1 from
            // IndexOf and shows "0".
            int pageNum = layoutPages.IndexOf(layoutPage) + 1;
            // Keeps the output independent of the current UI culture.
            string result = pageNum.ToString(CultureInfo.InvariantCulture);
            return result;

        }

        /// <summary>
        /// unused, not implemented
        /// </summary>
        /// <param name="value">unused</param>
        /// <param name="targetTypes">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }

}
