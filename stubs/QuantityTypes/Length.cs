// Stand-in for the third-party QuantityTypes library (QuantityTypes.Length), which NuGet does not
// serve here: only the members the tree calls. A length is kept in metres; the units are the exact
// international (and US survey) definitions.
namespace QuantityTypes
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>A length, with the units as static fields.</summary>
    public struct Length
    {
        public static readonly Length Metre = new Length(1);
        public static readonly Length Millimetre = new Length(0.001);
        public static readonly Length Centimetre = new Length(0.01);
        public static readonly Length Kilometre = new Length(1000);
        public static readonly Length Inch = new Length(0.0254);
        public static readonly Length Foot = new Length(0.3048);
        public static readonly Length Yard = new Length(0.9144);
        public static readonly Length Mile = new Length(1609.344);
        public static readonly Length NauticalMile = new Length(1852);
        public static readonly Length SurveyFeet = new Length(1200.0 / 3937);
        public static readonly Length Chains = new Length(20.1168);
        public static readonly Length Rods = new Length(5.0292);
        public static readonly Length Links = new Length(0.201168);
        public static readonly Length Points = new Length(0.0254 / 72);
        public static readonly Length Picas = new Length(0.0254 / 6);

        // The unit texts Parse accepts (the abbreviations the add-ins pass).
        static readonly Dictionary<string, Length> Units = new Dictionary<string, Length>(StringComparer.OrdinalIgnoreCase)
        {
            { "m", Metre }, { "mm", Millimetre }, { "cm", Centimetre }, { "km", Kilometre },
            { "in", Inch }, { "ft", Foot }, { "yd", Yard }, { "mi", Mile }, { "nmi", NauticalMile },
            { "sft", SurveyFeet }, { "ch", Chains }, { "rd", Rods }, { "li", Links },
            { "pt", Points }, { "pa", Picas },
        };

        readonly double _metres;

        Length(double metres)
        {
            _metres = metres;
        }

        /// <summary>Parses a number followed by a unit, such as "2.5 mi".</summary>
        /// <exception cref="FormatException">The number or the unit is not recognised.</exception>
        public static Length Parse(string text, IFormatProvider provider)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            text = text.Trim();
            int split = text.LastIndexOf(' ');
            Length unit;
            double value;
            if (split < 0 || !Units.TryGetValue(text.Substring(split + 1), out unit)
                || !double.TryParse(text.Substring(0, split), NumberStyles.Float, provider, out value))
            {
                throw new FormatException(string.Format("\"{0}\" is not a length.", text));
            }
            return new Length(value * unit._metres);
        }

        /// <summary>The length expressed in the given unit.</summary>
        public double ConvertTo(Length unit)
        {
            return _metres / unit._metres;
        }
    }
}
