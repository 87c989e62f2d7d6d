using System.Globalization;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// A font as the designer dialogs edit it: family, size in points, style and colour.
    /// </summary>
    public interface IFontProperties
    {
        string FontFamily { get; set; }
        double Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        Color Color { get; set; }
        bool RightToLeft { get; set; }

        /// <summary>
        /// True once a property was changed after the font was made.
        /// </summary>
        bool IsEdited { get; }

        /// <summary>
        /// The MapBasic font clause, Font ("family",style,size,color); null without a family.
        /// </summary>
        string GetFontClause();
    }

    public class FontProperties : IFontProperties
    {
        private string _fontFamily;
        private double _size;
        private bool _bold;
        private bool _italic;
        private Color _color = Colors.Black;
        private bool _rightToLeft;

        public FontProperties(string fontFamily, double size)
        {
            _fontFamily = fontFamily;
            _size = size;
        }

        public FontProperties(string fontFamily, double size, bool italic, bool bold, Color color)
            : this(fontFamily, size)
        {
            _italic = italic;
            _bold = bold;
            _color = color;
        }

        public bool IsEdited { get; private set; }

        public string FontFamily
        {
            get { return _fontFamily; }
            set { Edit(ref _fontFamily, value); }
        }

        public double Size
        {
            get { return _size; }
            set { Edit(ref _size, value); }
        }

        public bool Bold
        {
            get { return _bold; }
            set { Edit(ref _bold, value); }
        }

        public bool Italic
        {
            get { return _italic; }
            set { Edit(ref _italic, value); }
        }

        public Color Color
        {
            get { return _color; }
            set { Edit(ref _color, value); }
        }

        public bool RightToLeft
        {
            get { return _rightToLeft; }
            set { Edit(ref _rightToLeft, value); }
        }

        private void Edit<T>(ref T field, T value)
        {
            if (!Equals(field, value))
            {
                field = value;
                IsEdited = true;
            }
        }

        /// <summary>
        /// Style is 1 for bold plus 2 for italic; the colour is R * 65536 + G * 256 + B. For
        /// example, bold 10 pt red Arial gives Font ("Arial",1,10,16711680).
        /// </summary>
        public string GetFontClause()
        {
            if (string.IsNullOrEmpty(FontFamily))
            {
                return null;
            }
            int style = (Bold ? 1 : 0) + (Italic ? 2 : 0);
            return string.Format(CultureInfo.InvariantCulture, "Font (\"{0}\",{1},{2},{3})",
                FontFamily.Replace("\"", "\"\""), style, Size, WpfHelper.ClrColorToRgbValue(Color));
        }
    }
}
