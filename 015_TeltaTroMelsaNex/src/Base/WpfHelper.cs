using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using System.Linq;
using System.Linq.Expressions;

namespace TeltaTro.MelsaNex.Base
{
    public static class WpfHelper
    {
        /// <summary>
        /// Determines, using a set precision, if pixel positions are equal
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public static bool PixelsEqual(double val1, double val2)
        {
            // Both values are rounded to 10 decimal places, so differences below about 5e-11
            // usually compare equal. Two values on either side of a rounding boundary still
            // differ.
            return Math.Round(val1, 10).Equals(Math.Round(val2, 10));
        }
        /// <summary>
        /// Determines, using a set precision, if doubles are equal
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public static bool DoublesEqual(this double val1, double val2)
        {
            // double.Epsilon is the smallest positive double, so this holds only when the
            // difference is exactly zero. The overload below takes an explicit tolerance.
            return (Math.Abs(val1 - val2) < double.Epsilon);
        }
        public static bool DoublesEqual(double val1, double val2, double epsilon)
        {
            return (Math.Abs(val1 - val2) < epsilon);
        }
        public static bool DoublesGt(double val1, double val2)
        {
            // Subtracting double.Epsilon changes only values very close to zero, so for ordinary
            // magnitudes this is a plain greater-than.
            return val1 - double.Epsilon > val2;
        }
        public static bool DoublesLt(double val1, double val2)
        {
            return val1 + double.Epsilon < val2;
        }
        public static bool DoublesGtEq(double val1, double val2)
        {
            return DoublesGt(val1, val2) || DoublesEqual(val1, val2);
        }
        public static bool DoublesLtEq(double val1, double val2)
        {
            return DoublesLt(val1, val2) || DoublesEqual(val1, val2);
        }
        /// <summary>
        /// Get the size of one device independent pixel in inches
        /// </summary>
        public static double DeviceIndependentPixelValue
        {
            // One WPF unit is 1/96 inch, about 0.0104 inch.
            get { return 1 / GetWpfDeviceIndPixel; }
        }

        /// <summary>
        /// Returns the WPF device independent pixel size often referred to as dpi.
        /// </summary>
        public static double GetWpfDeviceIndPixel
        {
            // Fixed at 96 whatever the monitor DPI. The actual device DPI comes from GetSystemDpi.
            get { return 96; } 
        }
        /// <summary>
        /// ConvertToWpfPixel
        /// </summary>
        /// <param name="pointSize"></param>
        public static double PointsToWpfPixels(double pointSize)
        {
            // There are 72 points per inch, so 12 pt is 12 * 96 / 72 = 16 WPF pixels.
            return (pointSize * GetWpfDeviceIndPixel) / 72;
        }
        /// <summary>
        /// ConvertToPoint
        /// </summary>
        /// <param name="wpfPixels"></param>
        public static double WpfPixelsToPoints(double wpfPixels)
        {
            return (wpfPixels * 72) / GetWpfDeviceIndPixel;
        }
        /// <summary>
        /// ToDevice
        /// </summary>
        /// <param name="inchSize"></param>
        public static double InchesToWpfPixels(double inchSize)
        {
            // NaN, which WPF uses for an automatic size, is passed through rather than scaled.
            if (Double.IsNaN(inchSize))
            {
                return Double.NaN;
            }

            return inchSize * GetWpfDeviceIndPixel;
        }
        /// <summary>
        /// ConvertToInch
        /// </summary>
        /// <param name="wpfPixels"></param>
        public static double WpfPixelsToInches(double wpfPixels)
        {
            if (Double.IsNaN(wpfPixels))
            {
                return Double.NaN;
            }

            return wpfPixels / GetWpfDeviceIndPixel;
        }
        /// <summary>
        /// Convert To TenthsOfMillimeters
        /// </summary>
        /// <param name="wpfPixels"></param>
        /// <returns></returns>
        public static short WpfPixelsToTenthsOfMillimeters(double wpfPixels)
        {
            if (Double.IsNaN(wpfPixels))
            {
                return 0;
            }

            // 96 pixels is one inch, which is 254 tenths of a millimetre. Convert.ToInt16 rounds
            // halves to even and throws OverflowException above 32767, that is above about 12384
            // pixels (129 inches).
            return System.Convert.ToInt16(((wpfPixels * TenthsOfMillimetersPerInch) / GetWpfDeviceIndPixel));
        }

        private const double TenthsOfMillimetersPerInch = 254.0;

        /// <summary>
        /// Resize To Screen
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="hRes"></param>
        /// <param name="vRes"></param>
        public static void ResizeToWpfPixels(ref double width, ref double height, double hRes, double vRes)
        {
            double hScale, vScale;
            // The scale is 96 / resolution, so a width of 3000 at 300 dpi becomes 960. A
            // resolution of zero or less leaves that axis unscaled.
            CalculateDpiScaleFactors(out hScale, hRes, out vScale, vRes);

            width = width * hScale ;
            height = height * vScale ;
        }
        /// <summary>
        /// Resize From Screen
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="hRes"></param>
        /// <param name="vRes"></param>
        public static void ResizeFromWpfPixels(ref double width, ref double height, double hRes, double vRes)
        {
            double hScale, vScale;
            CalculateDpiScaleFactors(out hScale, hRes, out vScale, vRes);

            // This is the inverse of ResizeToWpfPixels for the same resolutions: 960 at 300 dpi
            // gives back 3000.
            width = width / hScale;
            height = height / vScale;
        }
        /// <summary>
        /// Calculate Dpi Scale Factors. To convert to the correct result: (double)(res / 96.0))
        /// </summary>
        /// <param name="hScale"></param>
        /// <param name="hRes"></param>
        /// <param name="vScale"></param>
        /// <param name="vRes"></param>
        private static void CalculateDpiScaleFactors(out double hScale, double hRes, out double vScale, double vRes)
        {
            hScale = 1;
            if (hRes > 0)
            {
                hScale = GetWpfDeviceIndPixel / hRes;
            }
            vScale = 1;
            if (vRes > 0)
            {
                vScale = GetWpfDeviceIndPixel / vRes;
            }
        }
        /// <summary>
        /// Convert From Wpf To Dpi X
        /// </summary>
        /// <param name="wpfSize"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static double ConvertFromWpfToDevice(double wpfSize, double dpi)
        {
            // 96 WPF pixels at 144 dpi are 144 device pixels. A dpi of zero gives 0 here, and
            // Infinity or NaN in ConvertFromDeviceToWpf.
            double devScaleFactor = dpi / GetWpfDeviceIndPixel;
            double devSize = wpfSize * devScaleFactor;
            return devSize;
        }
        /// <summary>
        /// Convert Wpf To Device
        /// </summary>
        /// <param name="wpfSize"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        /// <returns></returns>
        public static Size ConvertFromWpfToDevice(Size wpfSize, double dpiX, double dpiY)
        {
            double deviceSizeX = ConvertFromWpfToDevice(wpfSize.Width, dpiX);
            double deviceSizeY = ConvertFromWpfToDevice(wpfSize.Height, dpiY);
            return new Size(deviceSizeX, deviceSizeY);
        }
        /// <summary>
        /// Convert From Wpf To Device
        /// </summary>
        /// <param name="wpfRect"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        public static Rect ConvertFromWpfToDevice(Rect wpfRect, double dpiX, double dpiY)
        {
            // X position and width use dpiX; Y position and height use dpiY.
            double deviceRectX = ConvertFromWpfToDevice(wpfRect.X, dpiX);
            double deviceRectY = ConvertFromWpfToDevice(wpfRect.Y, dpiY);
            double deviceRectWidth = ConvertFromWpfToDevice(wpfRect.Width, dpiX);
            double deviceRectHeight = ConvertFromWpfToDevice(wpfRect.Height, dpiY);
            return new Rect(deviceRectX, deviceRectY, deviceRectWidth, deviceRectHeight);
        }
        /// <summary>
        /// Convert From Device To Wpf
        /// </summary>
        /// <param name="deviceSize"></param>
        /// <param name="dpi"></param>
        public static double ConvertFromDeviceToWpf(double deviceSize, double dpi)
        {
            double devScaleFactor = dpi / GetWpfDeviceIndPixel;
            double wpfSize = deviceSize / devScaleFactor;
            return wpfSize;
        }
        /// <summary>
        /// Convert From Device To Wpf
        /// </summary>
        /// <param name="deviceSize"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        public static Size ConvertFromDeviceToWpf(Size deviceSize, double dpiX, double dpiY)
        {
            double wpfSizeX = ConvertFromDeviceToWpf(deviceSize.Width, dpiX);
            double wpfSizeY = ConvertFromDeviceToWpf(deviceSize.Height, dpiY);
            return new Size(wpfSizeX, wpfSizeY);
        }
        /// <summary>
        /// Convert From Device To Wpf
        /// </summary>
        /// <param name="deviceRect"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        /// <returns></returns>
        public static Rect ConvertFromDeviceToWpf(Rect deviceRect, double dpiX, double dpiY)
        {

            double wpfRectX = ConvertFromDeviceToWpf(deviceRect.X, dpiX);
            double wpfRectY = ConvertFromDeviceToWpf(deviceRect.Y, dpiY);
            double wpfRectWidth = ConvertFromDeviceToWpf(deviceRect.Width, dpiX);
            double wpfRectHeight = ConvertFromDeviceToWpf(deviceRect.Height, dpiY);
            return new Rect(wpfRectX, wpfRectY, wpfRectWidth, wpfRectHeight);
        }


        /// <summary>
        /// Changes a WPF clr color to an mb rgb value
        /// </summary>
        public static string ClrColorToRgbValue(Color color)
        {
            // Packs the colour as R * 65536 + G * 256 + B and drops alpha. Example: (255, 128, 0)
            // gives 16744448. The largest result, 16777215, fits in an int.
            int r = color.R * 65536;
            int g = color.G * 256;
            int b = color.B;

            int rgb = r + g + b;
            
            return rgb.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Changes a WPF brushes to an mb brush teltatro language string.
        /// </summary>
        public static string WpfBrushToMapBasicBrush(Brush foregroundBrush, Brush backgroundBrush)
        {
            string mbString = "";
            
            var fgbrush = foregroundBrush as SolidColorBrush;
            var bgbrush = backgroundBrush as SolidColorBrush;

            if (fgbrush != null && bgbrush != null)
            {
                // Pattern 1 is written only when the foreground equals Colors.Transparent exactly.
                // Any other colour gets 2, even one with zero alpha. Example: opaque red on white
                // gives "Brush(2,16711680,16777215)". Returns an empty string unless both brushes
                // are SolidColorBrush.
                mbString = String.Format("Brush({0},{1},{2})", 
                    fgbrush.Color == Colors.Transparent ? 1:2,
                    ClrColorToRgbValue(fgbrush.Color),
                    ClrColorToRgbValue(bgbrush.Color));
            }

            return mbString;
        }

        public static string WpfBrushToMapBasicPen(Int16 penWidth, Brush brush)
        {
            string mbString = "";
            var fgbrush = brush as SolidColorBrush;

            if (fgbrush != null)
            {
                // The argument order is width, pattern, colour, which is the order
                // GetBrushFromMbPenString reads back. Example: width 1 in opaque black gives
                // "Pen(1,2,0)". A non-solid brush gives an empty string.
                mbString = String.Format("Pen({0},{1},{2})",
                    penWidth,
                    fgbrush.Color == Colors.Transparent ? 1 : 2,
                    ClrColorToRgbValue(fgbrush.Color)
                    );
            }

            return mbString;
        }

        /// <summary>
        /// Gets the DPI based on data in the WPF presentation source.
        /// </summary>
        public static void GetSystemDpi(System.Windows.Media.Visual visual, out double dpiX, out double dpiY)
        {
            // Falls back to 96 on both axes when the visual is not connected to a presentation
            // source, for instance before its window is shown.
            PresentationSource presentationSource = PresentationSource.FromVisual(visual);

            dpiX = GetWpfDeviceIndPixel;
            dpiY = GetWpfDeviceIndPixel;

            if (presentationSource != null && presentationSource.CompositionTarget != null)
            {
                // TransformToDevice scales WPF units to device pixels, so a factor of 1.5 gives
                // 144 dpi.
                dpiX = GetWpfDeviceIndPixel * presentationSource.CompositionTarget.TransformToDevice.M11;
                dpiY = GetWpfDeviceIndPixel * presentationSource.CompositionTarget.TransformToDevice.M22;
            }
        }

        /// <summary>
        /// Gets scale factor
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="dpiDx"></param>
        /// <param name="dpiDy"></param>
        public static void GetDpiScaleFactors(System.Windows.Media.Visual visual, out double dpiDx, out double dpiDy)
        {
            dpiDx = 1;
            dpiDy = 1;
            PresentationSource presentationSource = PresentationSource.FromVisual(visual);

            if (presentationSource != null && presentationSource.CompositionTarget != null)
            {
                Matrix matrix = presentationSource.CompositionTarget.TransformToDevice;
                double deviceScaleX = matrix.M11;
                double deviceScaleY = matrix.M22;

                if (deviceScaleX > 0 && deviceScaleY > 0)
                {
                    // The reciprocal of the device scale, so 1.25 gives 0.8. Non-positive factors
                    // leave both values at 1.
                    dpiDx = 1/deviceScaleX;
                    dpiDy = 1/deviceScaleY;
                }
            }
        }

        /// <summary>
        /// Formats a double in TeltaTro format, with no thousands separator, and a period for the decimal separator.
        /// </summary>
        /// <param name="value"></param>
        public static string DoubleToMbString(double value)
        {
            // Invariant culture keeps '.' as the decimal separator with no grouping, whatever the
            // user's locale.
            return value.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Double to MbString overloaded 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sigDigits"></param>
        public static string DoubleToMbString(double value, int sigDigits)
        {
            // sigDigits is the maximum number of decimals, and trailing zeros are dropped:
            // (3.14159, 2) gives "3.14" and (2.5, 3) gives "2.5". A negative count makes PadRight
            // throw.
            string decimals = "".PadRight(sigDigits, '#');
            return value.ToString("0." + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts radians to degrees
        /// </summary>
        /// <param name="radians"></param>
        public static double RadiansToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI/180);
        }

        /// <summary>
        /// This method gets the point at a given angle and distance from the start
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="distance"></param>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        public static System.Windows.Point GetPointOnLine(System.Windows.Point startPt, double distance, double angleDeg)
        {
            double angleRad = DegreesToRadians(angleDeg);
            // Angle 0 points along +X. WPF Y grows downward, so positive angles turn clockwise on
            // screen. Example: 10 units at 90 degrees from (0, 0) lands near (0, 10), below the
            // start.
            System.Windows.Point point = new System.Windows.Point()
            {
                X = startPt.X + distance * Math.Cos(angleRad),
                Y = startPt.Y + distance * Math.Sin(angleRad),
            };

            return point;
        }

        /// <summary>
        /// This method retrieves a clockwise angle based on two points
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double GetAngle(System.Windows.Point pt1, System.Windows.Point pt2)
        {
            // Atan2 gives -180 to 180 with Y pointing down, so the result agrees with
            // GetPointOnLine. Example: (0, 0) to (0, -1) gives -90, which is shifted to 270.
            double angle1 = Math.Atan2(pt2.Y-pt1.Y, pt2.X-pt1.X);
            angle1 *= 180/Math.PI;

            //If the angle is negative, turn it into the equivalent clockwise angle (between 0 and 360)
            if (angle1 < 0)
            {
                angle1 += 360;
            }
            return angle1;
        }

        /// <summary>
        /// This method compares the colors and opacity of 2 brushes
        /// </summary>
        /// <param name="brush1"></param>
        /// <param name="brush2"></param>
        /// <returns></returns>
        public static bool SolidColorBrushEquals(Brush brush1, Brush brush2)
        {
            // Both null
            if (brush1 == null && brush2 == null)
            {
                return true;
            }

            // One null the other not
            if (brush1 == null)
            {
                return false;
            }

            if (brush2 == null)
            {
                return false;
            }

            // Have to have the same type
            if ((brush1.GetType()) != (brush2.GetType()))
            {
                return false;
            }

            // We only know how to compare solid color brush at this point
            if (brush1 is SolidColorBrush && brush2 is SolidColorBrush)
            {
                // Colour includes its own alpha. Brush Opacity is compared separately, so equal
                // colours with different Opacity are unequal.
                if ((brush1 as SolidColorBrush).Color == (brush2 as SolidColorBrush).Color)
                {
                    return (brush1 as SolidColorBrush).Opacity.Equals((brush2 as SolidColorBrush).Opacity);
                }
                return false;
            }

            // Non-solid brushes compare unequal even when both arguments are the same instance.
            return false;
        }

        /// <summary>
        /// This method turns a map basic pen string into a brush.
        /// </summary>
        /// <param name="mbPenString">A valid map basic pen string</param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static SolidColorBrush GetBrushFromMbPenString(string mbPenString, out short width)
        {
            SolidColorBrush brush = null;
            width = 0;

            if (!string.IsNullOrEmpty(mbPenString))
            {
                // Expects "Pen(width, pattern, colour)". Anything other than exactly three parts
                // returns null with width 0. An unparseable width gives 0, while the colour is
                // still read.
                var mbStrings = GetMbStyleClauseValues(mbPenString);
                //should also have an length of three
                if (mbStrings != null && mbStrings.Length == 3)
                {
                    var width_Mb = mbStrings[0];
                    var pattern_Mb = mbStrings[1];
                    var rgb_Mb = mbStrings[2];

                    if (!string.IsNullOrEmpty(width_Mb) && !string.IsNullOrEmpty(pattern_Mb) && !string.IsNullOrEmpty(rgb_Mb))
                    {
                        //get the width
                        if (!Int16.TryParse(width_Mb, out width))
                        {
                            width = 0;
                        }

                        //get the brush
                        brush = GetSolidColorBrushFromMbRgb(rgb_Mb, pattern_Mb);
                    }
                }
            }
            return brush;
        }


        /// <summary>
        /// This method retrieves the foreground and background brushes from a given brush style string.
        /// </summary>
        /// <param name="mbBrushString"></param>
        /// <param name="backgroundBrush"></param>
        /// <returns></returns>
        public static SolidColorBrush GetBrushesFromMbBrushString(string mbBrushString, out SolidColorBrush backgroundBrush)
        {
            SolidColorBrush foregroundBrush = null;
            backgroundBrush = null;

            if (!string.IsNullOrEmpty(mbBrushString))
            {
                // Expects "Brush(pattern, foreground, background)". The single pattern sets the
                // alpha of both brushes, so pattern 1 makes the background transparent too.
                var mbStrings = GetMbStyleClauseValues(mbBrushString);
                //should also have an length of three
                if (mbStrings != null && mbStrings.Length == 3)
                {
                    var pattern_Mb = mbStrings[0];
                    var fg_Mb = mbStrings[1];
                    var bg_Mb = mbStrings[2];
                    
                    if (!string.IsNullOrEmpty(pattern_Mb) && !string.IsNullOrEmpty(fg_Mb) && !string.IsNullOrEmpty(bg_Mb))
                    {
                        backgroundBrush = GetSolidColorBrushFromMbRgb(bg_Mb, pattern_Mb);
                        foregroundBrush = GetSolidColorBrushFromMbRgb(fg_Mb, pattern_Mb);
                    }
                }

            }
            return foregroundBrush;
        }

        /// <summary>
        /// This method converts a map basic pen or brush string into its appropriate parts.
        /// </summary>
        /// <param name="mbString"></param>
        /// <returns></returns>
        public static string[] GetMbStyleClauseValues(string mbString)
        {
            // Null or empty input returns three null entries, which callers reject through their
            // IsNullOrEmpty checks.
            string[] mbStrings = new string[3];

            if (!string.IsNullOrEmpty(mbString))
            {
                mbString = mbString.ToLower();
                if (!string.IsNullOrEmpty(mbString))
                {
                    // Takes the text between the first '(' and the first ')'. Without a ')' the
                    // length is negative and Substring throws. Parts are not trimmed, but
                    // Int32.TryParse accepts leading and trailing spaces.
                    int indexFirstP = mbString.IndexOf('(');
                    int indexLastP = mbString.IndexOf(')');

                    mbStrings = mbString.Substring(indexFirstP + 1, indexLastP - indexFirstP - 1).Split(',');
                }
            }
            return mbStrings;
        }

        /// <summary>
        /// This method converts an rgb int to the appropriate RGB Int32 value.
        /// </summary>
        /// <param name="rgbString"></param>
        /// <param name="mbPattern"></param>
        /// <returns></returns>
        public static SolidColorBrush GetSolidColorBrushFromMbRgb(string rgbString, string mbPattern)
        {

            SolidColorBrush newBrush= null;
            if (!string.IsNullOrEmpty(rgbString))
            {
                Int32 rgb;
                // Text that is not an integer gives 0, which is black. Bits 16-23 are red, 8-15
                // green and 0-7 blue, the reverse of ClrColorToRgbValue. Higher bits are ignored.
                if (!Int32.TryParse(rgbString, out rgb))
                {
                    rgb = 0;
                }
                //get individual int values for ARGB
                int red = ((rgb >> 16) & 0xFF);
                int green = ((rgb >> 8) & 0xFF);
                int blue = ((rgb) & 0xFF);

                //Alpha 
                int pattern;
                int alpha = 0;
                // Only pattern 2 gives an opaque colour. Pattern 1 and any other or unparseable
                // pattern give alpha 0, which is fully transparent. Example: ("16744448", "2")
                // gives opaque (255, 128, 0).
                if (Int32.TryParse(mbPattern, out pattern) && pattern == 2)
                {
                    alpha = 255;
                }

                newBrush = new SolidColorBrush(Color.FromArgb((byte) alpha, (byte) red, (byte) green, (byte) blue));
            }

            return newBrush;
        }
    }
}
