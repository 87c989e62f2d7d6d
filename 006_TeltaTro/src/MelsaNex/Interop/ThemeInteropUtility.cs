using System;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
  /// <summary>
  /// Static utility class for interoping with theme related utility.
  /// </summary>
  public partial class ThemeInteropUtility
  {
    #region Theme Utility methods

    /// <summary>
    /// Convert UCHAR representing thematic method from Native C to 
    /// corresponding Theme Method enum.
    /// This mapping depends on order of RangeDistributionMethod
    /// declaration in RangeDistributionTypeControl.cs.
    /// </summary>
    /// <returns></returns>
    public static RangeDistributionMethod ConvertUCharThemeMethodToEnum(byte method)
    {
      // Values 0 to 5 must match the native encoding; any other byte falls back to EqualRange.
      switch (method)
      {
        case (byte)0:
          return RangeDistributionMethod.EqualCount;
        case (byte)1:
          return RangeDistributionMethod.EqualRange;
        case (byte)2:
          return RangeDistributionMethod.StandardDeviation;
        case (byte)3:
          return RangeDistributionMethod.Jenks;
        case (byte)4:
          return RangeDistributionMethod.Quantile;
        case (byte)5:
          return RangeDistributionMethod.Logarithmic;
        default:
          return RangeDistributionMethod.EqualRange;
      }
    }

    /// <summary>
    /// Convert Theme Method from their enum to Unsigned Character representation
    /// as used by Native C.
    /// </summary>
    /// <returns></returns>
    public static byte ConvertEnumThemMethodToUChar(RangeDistributionMethod method)
    {
      // Inverse of ConvertUCharThemeMethodToEnum; an unlisted enum value maps to 1, the EqualRange
      // code.
      switch (method)
      {
        case RangeDistributionMethod.EqualCount:
          return 0;
        case RangeDistributionMethod.EqualRange:
          return 1;
        case RangeDistributionMethod.StandardDeviation:
          return 2;
        case RangeDistributionMethod.Jenks:
          return 3;
        case RangeDistributionMethod.Quantile:
          return 4;
        case RangeDistributionMethod.Logarithmic:
          return 5;
        default:
          return 1;
      }
    }

    /// <summary>
    /// Calls the thematic template save as...
    /// </summary>
    /// <param name="hThematic"></param>
    public static void ShowThemeSaveAsTemplateDialog(System.UInt64 hThematic)
    {
      NativeMethods.ShowThmSaveAsTemplateDlg(hThematic);
    }

 
    #endregion
  }
}
