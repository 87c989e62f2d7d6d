using System.Windows.Media;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Colours and fonts of the core as the layout window and the legend designer read and set
    /// them.
    /// </summary>
    public partial class InteropUtility
    {
        /// <summary>
        /// A core colour (0xRRGGBB) as a WPF colour; ClrToNativeColor is the other way.
        /// </summary>
        public static Color NativeToClrColor(uint color)
        {
            return Color.FromRgb((byte)(color >> 16), (byte)(color >> 8), (byte)color);
        }

        /// <summary>
        /// The face, size (points), weight, slant and colour of a core font; false when the core
        /// could not read it.
        /// </summary>
        public static unsafe bool GetFontInfo(XFONT* font, out string face, out double points, out bool bold, out bool italic, out Color color)
        {
            char* faceBuffer = stackalloc char[FaceLength];
            double size = 0;
            short isBold = 0;
            short isItalic = 0;
            uint nativeColor = 0;
            bool read = font != null && Module1.xfont_info(font, faceBuffer, FaceLength, &size, &isBold, &isItalic, &nativeColor) != 0;
            face = read ? new string(faceBuffer) : null;
            points = size;
            bold = isBold != 0;
            italic = isItalic != 0;
            color = NativeToClrColor(nativeColor);
            return read;
        }

        /// <summary>
        /// Sets a core font; false when the core refused it.
        /// </summary>
        public static unsafe bool SetFontInfo(XFONT* font, string face, double points, bool bold, bool italic, Color color)
        {
            if (font == null || string.IsNullOrEmpty(face))
            {
                return false;
            }
            fixed (char* faceText = face)
            {
                return Module1.xfont_set(font, faceText, points, (short)(bold ? 1 : 0), (short)(italic ? 1 : 0), ClrToNativeColor(color)) != 0;
            }
        }

        /// <summary>
        /// A font as the WPF frames report it (LegendControl.GetTitleFont ...).
        /// </summary>
        public delegate bool FontReader(out string face, out double size, out bool italic, out bool bold, out Color color);

        /// <summary>
        /// A font as the WPF frames take it (LegendControl.SetTitleFont ...).
        /// </summary>
        public delegate bool FontWriter(string face, double size, bool italic, bool bold, Color color);

        /// <summary>
        /// Copies a frame's font into a core font; false when either side cannot.
        /// </summary>
        public static unsafe bool FontToCore(FontReader read, XFONT* font)
        {
            string face;
            double size;
            bool italic;
            bool bold;
            Color color;
            return read(out face, out size, out italic, out bold, out color) && SetFontInfo(font, face, size, bold, italic, color);
        }

        /// <summary>
        /// Gives a frame a core font; false when either side cannot.
        /// </summary>
        public static unsafe bool FontFromCore(XFONT* font, FontWriter write)
        {
            string face;
            double size;
            bool bold;
            bool italic;
            Color color;
            return GetFontInfo(font, out face, out size, out bold, out italic, out color) && write(face, size, italic, bold, color);
        }

        private const int FaceLength = 64;
    }
}
