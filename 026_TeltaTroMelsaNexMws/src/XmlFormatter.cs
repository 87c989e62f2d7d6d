/*
 * Converts doubles to and from text with the invariant culture, so the decimal separator is always
 * a period whatever the machine's regional settings.
 */
using System;
using System.Globalization;

namespace TeltaTro.MelsaNex.Mws
{
    static class MapBasicFormatter
    {
        internal static string DoubleToMbString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    static class XmlFormatter
    {
        internal static double XmlStringToDouble(string value)
        {
            return Double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
