/*
 * Flag enums that mark which font, line, point, interior and image style properties are present,
 * each with combined masks for common sets.
 */
using System;

namespace TeltaTro.MelsaNex.Mws
{
  public class StyleAttributes
  {
    [Flags]
    public enum FontAttributes
    {
      None = 0,
      /// <summary>
      /// The bit positions have gaps, for example bits 3, 4, 6 and 7, so a raw value can carry
      /// unnamed bits.
      /// </summary>
      FontWeight = 1 << 0,
      FontFaceStyle = 1 << 1,
      TextDecoration = 1 << 2,
      Shadow = 1 << 5,
      TextEffect = 1 << 8,
      TextCase = 1 << 9,
      DblSpace = 1 << 10,
      Size = 1 << 11,
      ForeColor = 1 << 12,
      BackColor = 1 << 13,
      Name = 1 << 17,
      /// <summary>
      /// All combines all eleven font flags, giving the value 147239.
      /// </summary>
      All = Name | FontWeight | FontFaceStyle |
            TextDecoration | Shadow | TextEffect |
            TextCase | DblSpace | Size | ForeColor | BackColor
    }

    [Flags]
    public enum LineAttributes
    {
      None = 0,
      Width = 1 << 0,
      Color = 1 << 1,
      Pattern = 1 << 2,
      Interleaved = 1 << 3,
      SimpleLineAll = Width | Color | Pattern | Interleaved,
    }

    [Flags]
    public enum PointAttributes
    {
      None = 0,
      Color = 1 << 0,
      Size = 1 << 1,
      /// <summary>
      /// BaseAll is included in every other point mask, so each of them also covers color and size.
      /// </summary>
      BaseAll = Color | Size,
      VectorCode = 1 << 5,
      SimpleVectorAll = BaseAll | VectorCode,
      BitmapName = 1 << 8,
      BitmapNativeSize = 1 << 9,
      BitmapShowWhiteBackground = 1 << 10,
      BitmapApplyColor = 1 << 11,
      BitmapAll = BaseAll | BitmapName | BitmapNativeSize | BitmapShowWhiteBackground | BitmapApplyColor,
      Font = 1 << 12,
      FontAngle = 1 << 13,
      FontCode = 1 << 15,
      FontAll = BaseAll | Font | FontAngle | FontCode
    }

    [Flags]
    public enum InteriorAttributes
    {
      None = 0,
      Pattern = 1 << 0,
      ForeColor = 1 << 1,
      BackColor = 1 << 2,
      Transparent = 1 << 3,
      SimpleInteriorAll = Pattern | ForeColor | BackColor | Transparent
    }

    [Flags]
    public enum ImageAttributes
    {
      None = 0,

      // Raster
      Grayscale = 1 << 0,
      Transparent = 1 << 1,
      TransparentColor = 1 << 2,
      Alpha = 1 << 3,
      Contrast = 1 << 4,
      Brightness = 1 << 5,
      RasterAll = Grayscale | Transparent | TransparentColor |
                  Alpha | Contrast | Brightness,

      // Grid
      Hillshade = 1 << 8,
      Inflections = 1 << 9,
      NullIsTransparent = 1 << 10,
      NullColor = 1 << 11,
      /// <summary>
      /// GridAll reuses four raster bits but leaves out Transparent and TransparentColor.
      /// </summary>
      GridAll = Hillshade | Inflections | NullIsTransparent | NullColor |
                Grayscale | Alpha | Contrast | Brightness
    }
  }
}
