/*
 * Turns one style element of the document into MapBasic style text. MwsStyleReader looks at the
 * current element's name and builds the matching concrete style, then writes each style's clause
 * followed by a space and a trailing Alpha clause. MwsAbstractStyle holds the helpers those styles
 * share: colour parsing to a packed RGB number, pattern and child reading, and an opacity value
 * that stays at -1.0 until a value below 1 is set.
 */
using System.Collections.Generic;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
    internal class MwsStyleReader
    {
        /// <summary>
        /// Both come from attributes of the element the reader is on when constructed; they are
        /// null when the attribute is absent.
        /// </summary>
        private string _mId;
        private string _mname;
        internal List<MwsAbstractStyle> _msList = new List<MwsAbstractStyle>();

        internal MwsStyleReader(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        private void ReadXml(XmlReader xmlReader)
        {
            _mId = xmlReader.GetAttribute("id");
            _mname = xmlReader.GetAttribute("name");
            // Only one style element is read per instance; an element whose name matches none of
            // these branches adds nothing, leaving the list empty.
            if (xmlReader.IsStartElement() && "CompositeStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsCompositeStyle(xmlReader));
            }
            else if ("PointStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsPointStyle(xmlReader));
            }
            else if ("FontStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsFontStyle(xmlReader));
            }
            else if ("LineStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsLineStyle(xmlReader, false));
            }
            else if ("AreaStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsAreaStyle(xmlReader));
            }
            else if ("TeltatroTextObjectStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsTextObjectStyle(xmlReader));
            }
            else if ("RasterStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsRasterStyle(xmlReader));
            }
            else if ("GridStyle".Equals(xmlReader.Name))
            {
                _msList.Add(new MwsGridStyle(xmlReader));
            }
        }

        internal bool GenerateMapbasic(System.Text.StringBuilder sb)
        {
            foreach (MwsAbstractStyle mas in _msList)
            {
                mas.GenerateMapbasic(sb);
                sb.Append(" ");
            }
            // Appended after all style clauses, so the Alpha setting closes the combined style
            // text.
            sb.Append(this.SetTranslucencySetting());
            return true;
        }

        /// <summary>
        /// Returns " Alpha N " for the first style whose opacity was set (above the -1.0 default),
        /// or an empty string if none was set; e.g. opacity 0.5 gives Alpha 128.
        /// </summary>
        internal string SetTranslucencySetting()
        {
            string opacitySetting = "";
            foreach (MwsAbstractStyle mas in _msList)
            {
                if (mas.GetOpacityValue() > -1.0)
                {
                    int alpha = mas.ConvertOpacityToAlpha(mas.GetOpacityValue());
                    opacitySetting = " Alpha " + alpha + " ";
                    break;
                }
            }
            return opacitySetting;
        }

        internal string _id
        {
            get
            {
                return this._mId;
            }
            set
            {
                this._mId = value;
            }
        }
        internal string _name
        {
            get
            {
                return this._mname;
            }
            set
            {
                this._mname = value;
            }
        }
    }

    internal abstract class MwsAbstractStyle
    {
        internal const string _rgbStr = "rgb";
        /// <summary>
        /// Holds 16 colour names, matched in lower case by ConvertColorStrToNumber.
        /// </summary>
        private static readonly Dictionary<string, uint> _mColors;

        protected double _opacityValue;
        internal abstract bool GenerateMapbasic(System.Text.StringBuilder sb);

        protected MwsAbstractStyle()
        {
            // -1.0 marks opacity as unset; SetTranslucencySetting emits no Alpha clause for a
            // style that keeps it.
            _opacityValue = -1.0;
        }

        static MwsAbstractStyle()
        {
            _mColors = new Dictionary<string, uint>();
            _mColors.Add("aqua", ConvertRgbToNumber(0, 255, 255));
            _mColors.Add("black", ConvertRgbToNumber(0, 0, 0));
            _mColors.Add("blue", ConvertRgbToNumber(0, 0, 255));
            _mColors.Add("fuchsia", ConvertRgbToNumber(255, 0, 255));
            _mColors.Add("gray", ConvertRgbToNumber(128, 128, 128));
            _mColors.Add("green", ConvertRgbToNumber(0, 128, 0));
            _mColors.Add("lime", ConvertRgbToNumber(0, 255, 0));
            _mColors.Add("maroon", ConvertRgbToNumber(128, 0, 0));
            _mColors.Add("navy", ConvertRgbToNumber(0, 0, 128));
            _mColors.Add("olive", ConvertRgbToNumber(128, 128, 0));
            _mColors.Add("purple", ConvertRgbToNumber(128, 0, 128));
            _mColors.Add("red", ConvertRgbToNumber(255, 0, 0));
            _mColors.Add("silver", ConvertRgbToNumber(192, 192, 192));
            _mColors.Add("teal", ConvertRgbToNumber(0, 128, 128));
            _mColors.Add("white", ConvertRgbToNumber(255, 255, 255));
            _mColors.Add("yellow", ConvertRgbToNumber(255, 255, 0));
        }

        internal static uint ConvertRgbToNumber(int r, int g, int b)
        {
            // Packs the channels as red in the high byte; e.g. (0,128,128) gives 128*256 + 128 =
            // 32896.
            return (uint)(65536 * r + 256 * g + b);
        }

        /// <summary>
        /// Tries in order: an "rgb(...)" form, a colour name in any case, a plain unsigned number;
        /// anything else gives 0, which is black.
        /// </summary>
        internal uint ConvertColorStrToNumber(string color)
        {
            uint returnVal;
            if (color.StartsWith(_rgbStr))
            {
                int startIndex = color.IndexOf('(') + 1;
                int endIndex = color.IndexOf(')') - 1;
                // Takes the text between the parentheses and splits on commas; a fourth part is
                // never read.
                string[] parts = color.Substring(startIndex, endIndex - startIndex + 1).Split(','); // Ignores alpha value.
                // Each channel is clamped to 0..255, so "rgb(300,10,5)" gives 255*65536 + 10*256 +
                // 5 = 16714245; a non-numeric part makes int.Parse throw.
                int r = System.Math.Max(System.Math.Min(int.Parse(parts[0]), 255), 0);
                int g = System.Math.Max(System.Math.Min(int.Parse(parts[1]), 255), 0);
                int b = System.Math.Max(System.Math.Min(int.Parse(parts[2]), 255), 0);
                return ConvertRgbToNumber(r, g, b);
            }
            if (_mColors.TryGetValue(color.ToLower(), out returnVal))
            {
                return returnVal;
            }
            if (!uint.TryParse(color, out returnVal))
            {
                return 0x000000;
            }

            return returnVal;
        }

        /// <summary>
        /// Reads a colour attribute (rgb(r,g,b), a colour name or a number); absent gives the default.
        /// </summary>
        protected uint ReadColor(XmlReader xmlReader, string name, uint defaultColor)
        {
            string value = xmlReader.GetAttribute(name);
            return string.IsNullOrWhiteSpace(value) ? defaultColor : ConvertColorStrToNumber(value.Trim());
        }

        /// <summary>
        /// Reads the pattern attribute: a PatternStyle name or a MapBasic pattern number, also after
        /// the "teltatro:pen " or "teltatro:brush " prefix ("Cross", "7" and "teltatro:brush 7" give 7).
        /// </summary>
        protected int ReadPattern(XmlReader xmlReader, int defaultPattern)
        {
            string value = xmlReader.GetAttribute("pattern");
            PatternStyle pattern;
            // Only the text after the last space is parsed, ignoring case; Enum.TryParse also
            // accepts a numeric string, so an unparseable value falls back to defaultPattern.
            if (value != null && System.Enum.TryParse(value.Trim().Substring(value.Trim().LastIndexOf(' ') + 1), true, out pattern))
            {
                return (int)pattern;
            }
            return defaultPattern;
        }

        /// <summary>
        /// Reads the children of the current element; a child that readChild does not consume
        /// (returns false) is skipped.
        /// </summary>
        protected static void ReadChildren(XmlReader xmlReader, System.Func<string, bool> readChild)
        {
            // An empty element has no end tag, so it is skipped whole instead of being read as
            // start and end.
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }
            xmlReader.ReadStartElement();
            while (xmlReader.IsStartElement())
            {
                // A child for which readChild returns true must already have been read past;
                // otherwise the loop meets the same element again.
                if (!readChild(xmlReader.Name))
                {
                    xmlReader.Skip();
                }
            }
            xmlReader.ReadEndElement();
        }

        internal void SetOpacityValue(string value)
        {
            // "1" (fully opaque) and blank values leave the -1.0 default in place, so no Alpha
            // clause is emitted for them.
            if (value != "1" && !string.IsNullOrWhiteSpace(value) )
            {
                this._opacityValue = XmlFormatter.XmlStringToDouble(value);
            }
        }
        internal void SetOpacityValue(double value)
        {
            // Values of 1.0 or more are ignored for the same reason: full opacity needs no Alpha
            // clause.
            if (value < 1.0)
            {
                this._opacityValue = value;
            }
        }
        internal double GetOpacityValue()
        {
            return this._opacityValue;
        }
        /// <summary>
        /// Converts opacity value in range of 0..1 to alpha 0...255 mapbasic.
        /// </summary>
        /// <param name="opacity"></param>
        /// <returns></returns>
        internal int ConvertOpacityToAlpha(double opacity)
        {
            // Values outside 0..1, including the -1.0 unset marker, map to 255, which is fully
            // opaque.
            if (opacity >= 0 && opacity <= 1.0)
            {
                return (int)(System.Math.Round(opacity * 255));
            }
            return 0xFF;
        }
    }
}
