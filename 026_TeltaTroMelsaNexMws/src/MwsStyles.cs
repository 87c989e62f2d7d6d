/*
 * Turns the style elements of a workspace into MapBasic style clauses. Each class reads its
 * attributes in its constructor from an XmlReader positioned on its element, keeps the converted
 * numbers in fields, and appends the clause text in GenerateMapbasic. Area, composite and
 * text-object styles build nested style readers for their child elements and join those children's
 * clauses, so a border or a composite part writes the same text it would on its own. Opacity is
 * stored through SetOpacityValue apart from the clause. The area and composite styles take it over
 * from a child when they have none themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
    // The style elements carry their values as svg-named attributes (stroke, fill, width, family ...),
    // colours as understood by ConvertColorStrToNumber. Each reader consumes its whole element and
    // writes the MapBasic clause: Pen/Line (width, pattern, color), Brush (pattern, fore[, back]),
    // Symbol (...), Font ("name", style, size, fore[, back]) or the raster display settings.

    /// <summary>
    /// LineStyle: stroke, stroke-opacity, width, width-unit and pattern. Written as Pen (borders,
    /// label lines) or as Line (line features).
    /// </summary>
    internal class MwsLineStyle : MwsAbstractStyle
    {
        /// <summary>
        /// Only chooses the keyword; the three numbers are written the same way for Pen and Line.
        /// </summary>
        private readonly bool _mIsPen;
        private uint _mColor;
        /// <summary>
        /// Width 1 stays when the width attribute is missing or only whitespace.
        /// </summary>
        private int _mWidth = 1;
        private int _mPattern = (int)PatternStyle.Solid;

        internal MwsLineStyle(XmlReader xmlReader, bool isPen)
        {
            _mIsPen = isPen;
            ReadXml(xmlReader);
            // Attributes are read while the reader still sits on the element; Skip then moves past
            // the element and any children, so the caller's loop sees the next sibling.
            xmlReader.Skip();
        }

        private void ReadXml(XmlReader xmlReader)
        {
            _mColor = ReadColor(xmlReader, "stroke", 0);
            // The current pattern, Solid, is handed to ReadPattern as its fallback argument.
            _mPattern = ReadPattern(xmlReader, _mPattern);
            string width = xmlReader.GetAttribute("width");
            if (!string.IsNullOrWhiteSpace(width))
            {
                double value = XmlFormatter.XmlStringToDouble(width);
                // Only the exact string "teltatro:length pt" selects points; any other or missing
                // width-unit means pixels. Example: 1.5 pt gives 10 + 15 = 25, and 2.6 pixels
                // rounds to 3. Math.Round rounds halves to even, so 2.5 pixels gives 2.
                LineWidthUnit unit = "teltatro:length pt".Equals(xmlReader.GetAttribute("width-unit")) ? LineWidthUnit.Point : LineWidthUnit.Pixel;
                // MapBasic counts pixel widths 1..7 and point widths as 10 + tenths of a point.
                _mWidth = unit == LineWidthUnit.Point ? 10 + (int)Math.Round(value * 10) : (int)Math.Round(value);
            }
            SetOpacityValue(xmlReader.GetAttribute("stroke-opacity"));
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            // The colour is written as the decimal uint returned by ReadColor.
            sb.AppendFormat("{0} ({1},{2},{3})", _mIsPen ? "Pen" : "Line", _mWidth, _mPattern, _mColor);
            return true;
        }
    }

    /// <summary>
    /// AreaStyle: fill (fore colour, "none" for hollow), color-2 (back colour, none is transparent),
    /// fill-opacity and pattern; a LineStyle child is the border.
    /// </summary>
    internal class MwsAreaStyle : MwsAbstractStyle
    {
        /// <summary>
        /// Flags recording which of fill, pattern and color-2 were present. Brush uses them to
        /// decide whether to write anything and whether to include the back colour.
        /// </summary>
        private StyleAttributes.InteriorAttributes _mAttributes;
        private int _mPattern = (int)PatternStyle.Solid;
        /// <summary>
        /// White is the fallback handed to ReadColor when fill is present.
        /// </summary>
        private uint _mForeColor = 0xFFFFFF;
        private uint _mBackColor;
        private MwsLineStyle _mBorder;

        internal MwsAreaStyle(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        private void ReadXml(XmlReader xmlReader)
        {
            string fill = xmlReader.GetAttribute("fill");
            if (fill != null)
            {
                _mAttributes |= StyleAttributes.InteriorAttributes.ForeColor;
                // A fill of "none" (after trimming) makes the pattern Hollow, and any other fill
                // keeps the current pattern. A pattern attribute still overrides this, because it
                // is read afterwards.
                _mPattern = "none".Equals(fill.Trim()) ? (int)PatternStyle.Hollow : _mPattern;
                _mForeColor = ReadColor(xmlReader, "fill", _mForeColor);
            }
            if (xmlReader.GetAttribute("pattern") != null)
            {
                _mAttributes |= StyleAttributes.InteriorAttributes.Pattern;
                _mPattern = ReadPattern(xmlReader, _mPattern);
            }
            // Without color-2 the Transparent flag is set, so Brush writes only the pattern and
            // fore colour. The back colour is still read, with 0 as its fallback.
            _mAttributes |= xmlReader.GetAttribute("color-2") != null
                ? StyleAttributes.InteriorAttributes.BackColor
                : StyleAttributes.InteriorAttributes.Transparent;
            _mBackColor = ReadColor(xmlReader, "color-2", 0);
            SetOpacityValue(xmlReader.GetAttribute("fill-opacity"));
            // The assignment inside the condition is never null, so the lambda gives true exactly
            // for a LineStyle child, which becomes the border as a Pen.
            ReadChildren(xmlReader, name => "LineStyle".Equals(name) && (_mBorder = new MwsLineStyle(xmlReader, true)) != null);
            // An opacity of -1 or less counts as unset here; the border's opacity is then taken
            // over.
            if (GetOpacityValue() <= -1.0 && _mBorder != null)
            {
                SetOpacityValue(_mBorder.GetOpacityValue());
            }
        }

        /// <summary>
        /// The Brush clause, or "" when the element gives no fill and no pattern.
        /// </summary>
        internal string Brush()
        {
            // With neither fill nor pattern there is no Brush at all, even when color-2 was given.
            if ((_mAttributes & (StyleAttributes.InteriorAttributes.ForeColor | StyleAttributes.InteriorAttributes.Pattern)) == 0)
            {
                return "";
            }
            // Transparent set gives Brush (pattern,fore); otherwise it gives Brush
            // (pattern,fore,back).
            return (_mAttributes & StyleAttributes.InteriorAttributes.Transparent) != 0
                ? string.Format("Brush ({0},{1})", _mPattern, _mForeColor)
                : string.Format("Brush ({0},{1},{2})", _mPattern, _mForeColor, _mBackColor);
        }

        /// <summary>
        /// The border's Pen clause, or "" without a border.
        /// </summary>
        internal string Pen()
        {
            // The border writes into a scratch builder so that callers get a string, "" when there
            // is no border.
            var sb = new StringBuilder();
            if (_mBorder != null)
            {
                _mBorder.GenerateMapbasic(sb);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the Brush alone and leaves out the border's Pen.
        /// </summary>
        internal void GenerateMapbasicBrushOnly(StringBuilder sb)
        {
            sb.Append(Brush());
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            // Trim drops the separating space when either clause is empty, so an element with
            // neither clause writes nothing.
            sb.Append((Pen() + " " + Brush()).Trim());
            return true;
        }
    }

    /// <summary>
    /// PointStyle: color, size and opacity, with a FontSymbol child (family, value = character code,
    /// angle and the font attributes) or a Bitmap child (uri, style = BitmapStyles names). Without a
    /// child, or in the vector symbol font, it is a vector symbol.
    /// </summary>
    internal class MwsPointStyle : MwsAbstractStyle
    {
        /// <summary>
        /// A FontSymbol in this family stays a SimpleVector symbol, writing only the code, colour
        /// and size.
        /// </summary>
        private const string VectorSymbolFontName = "TeltaTro 3.0 Compatible";
        private PointStyleType _mType = PointStyleType.SimpleVector;
        /// <summary>
        /// Default code and angle, used when there is no FontSymbol child or it lacks value or
        /// angle.
        /// </summary>
        private string _mCode = "35";
        private string _mName;
        private int _mStyle;
        private string _mAngle = "0";
        internal uint _color;
        internal int _size = 12;

        internal MwsPointStyle(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        private void ReadXml(XmlReader xmlReader)
        {
            _color = ReadColor(xmlReader, "color", 0);
            string size = xmlReader.GetAttribute("size");
            if (!string.IsNullOrWhiteSpace(size))
            {
                // Rounds halves to even, so a size of 12.5 gives 12.
                _size = (int)Math.Round(XmlFormatter.XmlStringToDouble(size));
            }
            SetOpacityValue(xmlReader.GetAttribute("opacity"));
            ReadChildren(xmlReader, name => ReadSymbol(xmlReader, name));
        }

        /// <summary>
        /// Reads the attributes of a FontSymbol or Bitmap child; the child is then skipped.
        /// </summary>
        private bool ReadSymbol(XmlReader xmlReader, string name)
        {
            if ("FontSymbol".Equals(name))
            {
                _mName = xmlReader.GetAttribute("family");
                // A FontSymbol without a family also stays SimpleVector.
                _mType = _mName == null || VectorSymbolFontName.Equals(_mName) ? PointStyleType.SimpleVector : PointStyleType.TrueTypeFont;
                // A missing value or angle keeps what was there before, at first 35 and 0.
                _mCode = xmlReader.GetAttribute("value") ?? _mCode;
                _mAngle = xmlReader.GetAttribute("angle") ?? _mAngle;
                _mStyle = MwsFontStyle.ReadFontStyle(xmlReader);
            }
            else if ("Bitmap".Equals(name))
            {
                _mType = PointStyleType.Bitmap;
                _mName = xmlReader.GetAttribute("uri");
                BitmapStyles style;
                // A missing or unparsable style gives 0. A parsed one, matched ignoring case, is
                // masked with BitmapStyles.All so only those bits remain.
                _mStyle = Enum.TryParse(xmlReader.GetAttribute("style"), true, out style) ? (int)(style & BitmapStyles.All) : 0;
            }
            // Returns false for every name, FontSymbol and Bitmap included.
            return false;
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            switch (_mType)
            {
                case PointStyleType.TrueTypeFont:
                    // Quotes in the font name are doubled for the MapBasic string literal. _mName
                    // is not null here, because TrueTypeFont is only chosen for a non-null family.
                    sb.AppendFormat("Symbol ({0},{1},{2},\"{3}\",{4},{5})", _mCode, _color, _size, _mName.Replace("\"", "\"\""), _mStyle, _mAngle);
                    break;
                case PointStyleType.Bitmap:
                    // A Bitmap without uri writes an empty file name.
                    sb.AppendFormat("Symbol (\"{0}\",{1},{2},{3})", (_mName ?? "").Replace("\"", "\"\""), _color, _size, _mStyle);
                    break;
                default:
                    sb.AppendFormat("Symbol ({0},{1},{2})", _mCode, _color, _size);
                    break;
            }
            return true;
        }
    }

    /// <summary>
    /// FontStyle: family, size, stroke (text colour), stroke-opacity, font-weight, font-style,
    /// text-decoration, shadow, text-case, expand, effect-type (box, halo) and effect (its colour).
    /// </summary>
    internal class MwsFontStyle : MwsAbstractStyle
    {
        /// <summary>
        /// Arial and size 10 remain when family or size is absent.
        /// </summary>
        private string _mFamily = "Arial";
        private int _mSize = 10;
        private int _mStyle;
        private uint _mColor;
        private string _mEffectColor;
        /// <summary>
        /// Kept as trimmed text, "" when absent, instead of going through SetOpacityValue; it is
        /// not part of the Font clause written below.
        /// </summary>
        internal string _strokeOpacity = "";

        internal MwsFontStyle(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
            xmlReader.Skip();
        }

        private void ReadXml(XmlReader xmlReader)
        {
            _mFamily = xmlReader.GetAttribute("family") ?? _mFamily;
            string size = xmlReader.GetAttribute("size");
            if (!string.IsNullOrWhiteSpace(size))
            {
                _mSize = (int)Math.Round(XmlFormatter.XmlStringToDouble(size));
            }
            _mColor = ReadColor(xmlReader, "stroke", 0);
            _strokeOpacity = (xmlReader.GetAttribute("stroke-opacity") ?? "").Trim();
            _mStyle = ReadFontStyle(xmlReader);
            // The effect colour is read only when Box or Halo is set and the effect attribute
            // exists. Otherwise it stays null and the clause gets four values.
            if ((_mStyle & (int)(TextEffect.Box | TextEffect.Halo)) != 0 && xmlReader.GetAttribute("effect") != null)
            {
                // Kept as text so GenerateMapbasic can append it as it is.
                _mEffectColor = ReadColor(xmlReader, "effect", 0).ToString();
            }
        }

        /// <summary>
        /// The MapBasic font style number: the bits of the text enums and of StyleAttributes.FontAttributes.
        /// </summary>
        internal static int ReadFontStyle(XmlReader xmlReader)
        {
            // Each attribute is compared exactly and case-sensitively; any other value adds no
            // bit.
            int style = 0;
            if ("bold".Equals(xmlReader.GetAttribute("font-weight")))
                style |= (int)StyleAttributes.FontAttributes.FontWeight;
            if ("italic".Equals(xmlReader.GetAttribute("font-style")))
                style |= (int)FontFaceStyle.Italic;
            // One value such as "underline line-through" sets both bits. Contains also matches
            // these words inside longer text.
            string decoration = xmlReader.GetAttribute("text-decoration") ?? "";
            if (decoration.Contains("underline"))
                style |= (int)TextDecoration.Underline;
            if (decoration.Contains("line-through"))
                style |= (int)TextDecoration.Strikeout;
            if ("true".Equals(xmlReader.GetAttribute("shadow")))
                style |= (int)StyleAttributes.FontAttributes.Shadow;
            if ("upper".Equals(xmlReader.GetAttribute("text-case")))
                style |= (int)TextCase.AllCaps;
            if ("expanded".Equals(xmlReader.GetAttribute("expand")))
                style |= (int)StyleAttributes.FontAttributes.DblSpace;
            string effect = xmlReader.GetAttribute("effect-type");
            // The two effects exclude each other, so at most one of Box and Halo is set.
            if ("box".Equals(effect))
                style |= (int)TextEffect.Box;
            else if ("halo".Equals(effect))
                style |= (int)TextEffect.Halo;
            return style;
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            // Writes, for example, Font ("Arial",style,10,colour), with a fifth number when an
            // effect colour was read.
            sb.AppendFormat("Font (\"{0}\",{1},{2},{3}{4})", _mFamily.Replace("\"", "\"\""), _mStyle, _mSize, _mColor,
                _mEffectColor == null ? "" : "," + _mEffectColor);
            return true;
        }
    }

    /// <summary>
    /// CompositeStyle: any of the other style elements, written one after the other; the first
    /// opacity among them is the composite's.
    /// </summary>
    internal class MwsCompositeStyle : MwsAbstractStyle
    {
        private readonly List<MwsAbstractStyle> _mStyles = new List<MwsAbstractStyle>();

        internal MwsCompositeStyle(XmlReader xmlReader)
        {
            // Each child goes to a new MwsStyleReader and its _msList is appended. Comparing the
            // count before and after, the lambda reports true only when that added at least one
            // style.
            ReadChildren(xmlReader, name =>
            {
                int count = _mStyles.Count;
                _mStyles.AddRange(new MwsStyleReader(xmlReader)._msList);
                return count < _mStyles.Count;
            });
            // The first child with an opacity above -1 sets the composite's; later ones are
            // ignored.
            foreach (MwsAbstractStyle style in _mStyles)
            {
                if (style.GetOpacityValue() > -1.0)
                {
                    SetOpacityValue(style.GetOpacityValue());
                    break;
                }
            }
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            // Children are written in document order, separated by single spaces. A child that
            // writes nothing still gets its separator.
            for (int i = 0; i < _mStyles.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(" ");
                }
                _mStyles[i].GenerateMapbasic(sb);
            }
            return true;
        }
    }

    /// <summary>
    /// TeltatroTextObjectStyle: the FontStyle of a text object and the LineStyle of its label line.
    /// </summary>
    internal class MwsTextObjectStyle : MwsAbstractStyle
    {
        private MwsFontStyle _mFont;
        private MwsLineStyle _mLine;

        internal MwsTextObjectStyle(XmlReader xmlReader)
        {
            // FontStyle and LineStyle children are read, the line as a Pen; any other child gets
            // false.
            ReadChildren(xmlReader, name =>
                "FontStyle".Equals(name) ? (_mFont = new MwsFontStyle(xmlReader)) != null
                : "LineStyle".Equals(name) && (_mLine = new MwsLineStyle(xmlReader, true)) != null);
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            var clause = new StringBuilder();
            if (_mFont != null)
            {
                _mFont.GenerateMapbasic(clause);
            }
            if (_mLine != null)
            {
                clause.Append(" ");
                _mLine.GenerateMapbasic(clause);
            }
            // Trim drops the leading space when there is a label line but no font.
            sb.Append(clause.ToString().Trim());
            return true;
        }
    }

    /// <summary>
    /// RasterStyle: contrast, brightness, grayscale, transparent, transparent-color and opacity; only
    /// the settings present are written.
    /// </summary>
    internal class MwsRasterStyle : MwsAbstractStyle
    {
        /// <summary>
        /// Protected so that MwsGridStyle can add its Inflect clause to the same list.
        /// </summary>
        protected StyleAttributes.ImageAttributes _mAttributes;
        protected readonly List<string> _mClauses = new List<string>();

        internal MwsRasterStyle(XmlReader xmlReader)
        {
            ReadImageAttributes(xmlReader, StyleAttributes.ImageAttributes.RasterAll);
            xmlReader.Skip();
        }

        /// <summary>
        /// Lets MwsGridStyle call ReadImageAttributes with its own set of supported attributes;
        /// reads nothing itself.
        /// </summary>
        protected MwsRasterStyle()
        {
        }

        protected void ReadImageAttributes(XmlReader xmlReader, StyleAttributes.ImageAttributes supported)
        {
            // Returns an attribute's trimmed value only when its flag is in supported, and records
            // its presence in _mAttributes. An unsupported attribute counts as absent even if the
            // element has it.
            Func<string, StyleAttributes.ImageAttributes, string> read = (name, flag) =>
            {
                string value = (supported & flag) != 0 ? xmlReader.GetAttribute(name) : null;
                _mAttributes |= value != null ? flag : StyleAttributes.ImageAttributes.None;
                return value == null ? null : value.Trim();
            };
            string contrast = read("contrast", StyleAttributes.ImageAttributes.Contrast);
            string brightness = read("brightness", StyleAttributes.ImageAttributes.Brightness);
            string grayscale = read("grayscale", StyleAttributes.ImageAttributes.Grayscale);
            string transparent = read("transparent", StyleAttributes.ImageAttributes.Transparent);
            // These two are read only for their flags; their values are fetched again below.
            read("transparent-color", StyleAttributes.ImageAttributes.TransparentColor);
            read("show-hillshade", StyleAttributes.ImageAttributes.Hillshade);
            SetOpacityValue(xmlReader.GetAttribute("opacity"));

            // Clauses follow this fixed order whatever the attribute order. Contrast and
            // brightness text is copied unchanged.
            if (contrast != null)
                _mClauses.Add("Contrast " + contrast);
            if (brightness != null)
                _mClauses.Add("Brightness " + brightness);
            if (grayscale != null)
                _mClauses.Add("GrayScale " + ("true".Equals(grayscale) ? "On" : "Off"));
            // transparent="true" writes the transparent-color, white when ReadColor falls back.
            // Any other value writes Transparency Off.
            if (transparent != null)
                _mClauses.Add("true".Equals(transparent)
                    ? "Transparency Color " + ReadColor(xmlReader, "transparent-color", 0xFFFFFF)
                    : "Transparency Off");
            // Relief is written only when show-hillshade is supported and present; any value other
            // than "true" gives Off.
            if ((_mAttributes & StyleAttributes.ImageAttributes.Hillshade) != 0)
                _mClauses.Add("Relief " + ("true".Equals(xmlReader.GetAttribute("show-hillshade")) ? "On" : "Off"));
        }

        internal override bool GenerateMapbasic(StringBuilder sb)
        {
            sb.Append(string.Join(" ", _mClauses));
            return true;
        }
    }

    /// <summary>
    /// GridStyle: the raster settings a grid shares (no transparency), show-hillshade and a
    /// GridInflectionList of GridInflection elements (color, value).
    /// </summary>
    internal class MwsGridStyle : MwsRasterStyle
    {
        internal MwsGridStyle(XmlReader xmlReader)
        {
            // The raster clauses come first and the Inflect clause follows them.
            ReadImageAttributes(xmlReader, StyleAttributes.ImageAttributes.GridAll);
            var inflections = new List<string>();
            // Only a GridInflectionList child is accepted (true). Inside it every child gets
            // false, and each GridInflection adds one colour:value pair.
            ReadChildren(xmlReader, list =>
            {
                if ("GridInflectionList".Equals(list))
                {
                    ReadChildren(xmlReader, name =>
                    {
                        if ("GridInflection".Equals(name))
                        {
                            // Colour 255 with value 10 gives "255:10"; a missing value leaves
                            // "255:".
                            inflections.Add(ReadColor(xmlReader, "color", 0) + ":" + xmlReader.GetAttribute("value"));
                        }
                        return false;
                    });
                    return true;
                }
                return false;
            });
            if (inflections.Count > 0)
            {
                // Two inflections write, for example, Inflect 2 at 255:10, 65280:20. Pairs from
                // several lists are pooled.
                _mClauses.Add(string.Format("Inflect {0} at {1}", inflections.Count, string.Join(", ", inflections)));
            }
        }
    }
}
