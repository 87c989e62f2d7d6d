using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
	/// <summary>
	/// A converter that reports a PropertyGridItem as expanded if it is expanded by default or if its item is the only child.
	/// </summary>
	public class PropertyGridItemCheckedConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// One shared converter is returned for every markup use; it keeps no per-use state.
		/// </summary>
		private static IValueConverter _converter;
		/// <summary>
		/// Markup support
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if(_converter == null)
			{
				_converter = new PropertyGridItemCheckedConverter();
			}
			return _converter;
		}

		#region IValueConverter Members

		/// <summary>
		/// Convert
		/// </summary>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
		    // Anything that is not a PropertyDescriptorGridItem, null included, reports collapsed.
		    if (!(value is Controls.PropertyDescriptorGridItem)) return false;
		    if ((value as Controls.PropertyDescriptorGridItem).IsExpandedByDefault)
		    {
		        return true;
		    }
	        Controls.PropertyGridItem parent = (value as Controls.PropertyDescriptorGridItem).Parent;
	        // A child with no siblings shows expanded even when it is not expanded by default.
	        if (parent != null && parent.Children.Count == 1)
		    {
		        return true;
		    }
		    return false;
		}

		/// <exception cref="NotSupportedException"></exception>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
