/*
 * Two one-way WPF converters turn a library-service AvailabilityMode into what the status display
 * shows: one picks a localized status string from resources, the other a coloured brush. Both map
 * UNKNOWN and any value outside the three named members to the same fallback, and both refuse
 * conversion back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Dialogs
{
  [ValueConversion(typeof(TeltaTro.MelsaNex.LibraryServices.AvailabilityMode), typeof(string))]
  public class AvailabilityModeToAvailabilityTextConverter : IValueConverter
  {
    #region IValueConverter Members

    public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      // The cast unboxes the bound value directly, so anything other than an AvailabilityMode,
      // including null, throws instead of falling back.
      TeltaTro.MelsaNex.LibraryServices.AvailabilityMode avlMode = (TeltaTro.MelsaNex.LibraryServices.AvailabilityMode)value;

      // return the appropriate
      switch (avlMode)
      {
        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.AVAILABLE:
          return MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusAvailable;
        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNAVAILABLE:
          return MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusUnavailable;
        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNKNOWN:
        // Values not listed above share the UNKNOWN text rather than raising an error.
        default:
          return MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusUnknown;
      }
    }

    public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      // Bindings using this converter must be one-way; a write-back throws NotSupportedException.
      throw new NotSupportedException();
    }
    #endregion
  }

  [ValueConversion(typeof(TeltaTro.MelsaNex.LibraryServices.AvailabilityMode), typeof(System.Windows.Media.Brush))]
  public class AvailabilityModeToForegroundConverter : IValueConverter
  {
    #region IValueConverter Members

    public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      TeltaTro.MelsaNex.LibraryServices.AvailabilityMode avlMode = (TeltaTro.MelsaNex.LibraryServices.AvailabilityMode)value;
      // A new brush is built per call, so each bound element gets its own instance.
      SolidColorBrush brush = new SolidColorBrush();
      // return the appropriate
      switch (avlMode)
      {
        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.AVAILABLE:
          brush.Color = System.Windows.Media.Colors.DarkGreen;
          break;

        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNAVAILABLE:
          brush.Color = System.Windows.Media.Colors.Red;
          break;

        case TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNKNOWN:
        default:
          // Unknown and unlisted modes get a fixed RGB colour rather than a named one.
          brush.Color = Color.FromRgb(244, 168, 61);
          break;
      }
      return brush;
    }

    public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
    #endregion
  }
}
