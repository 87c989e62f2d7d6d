/*
 * Turns a WPF PointCollection into the ReadOnlyPointCollection type used for chart data points,
 * for use as a one-way binding converter that can be declared inline in XAML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    [ValueConversion(typeof(PointCollection), typeof(ReadOnlyPointCollection))]
    public class PointCollectionToDataPointsConverter : MarkupExtension,
                                                          IValueConverter
    {
        private PointCollectionToDataPointsConverter converter = null;
        /// <summary>
        /// Hands back a second converter, created on this extension's first call and reused on
        /// later calls, rather than this instance itself.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new PointCollectionToDataPointsConverter();
            }
            return converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PointCollection)
            {
                // ToList gives Points, so each is wrapped as a PointWithData with no attached
                // data.
                return new ReadOnlyPointCollection((value as PointCollection).ToList());
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only.
            throw new NotSupportedException();
        }
    }
}
