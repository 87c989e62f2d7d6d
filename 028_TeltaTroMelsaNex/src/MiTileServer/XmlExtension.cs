using System;
using System.Linq;
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiTileServer
{
    public static class XmlExtension
    {
        /// <summary>
        /// Exoteric method to parse an xml document using xpath
        /// </summary>
        /// <param name="path">Xpath is schema/node[@attr='value']</param>
        public static XElement XPathSelectElement(this XElement element, string path, XNamespace ns)
        {
            if (element == null || string.IsNullOrEmpty(path))
                return null;

            // A malformed filter, such as one without "=", is swallowed here and the element
            // reached so far is returned, which may be a parent rather than the target.
            try
            {
                foreach (string subPath in path.Split('/'))
                {
                    // Once a step matches nothing, the remaining path is skipped and null is
                    // returned.
                    if (element == null)
                        break;

                    if (subPath.Contains("[@"))
                    {
                        // Only the first attribute filter is used, and the value keeps any "="
                        // after the first one out, so a value containing "=" is cut short.
                        var valueSplit = subPath.Split(new[] { "[@" }, StringSplitOptions.None).ElementAt(1);
                        var nodeName = subPath.Split(new[] { "[@" }, StringSplitOptions.None).First();

                        var attName = valueSplit.Split('=').First();
                        // Trimming quotes and brackets turns "[@id='abc']" into abc; the
                        // comparison is case-sensitive.
                        var value = valueSplit.Split('=').ElementAt(1).Trim('\'', ']');

                        // excute an select element with the corresponding att name and value
                        element = element.Elements(XName.Get(nodeName, ns.NamespaceName)).FirstOrDefault(elt => elt.GetAttributeValue(XName.Get(attName)) == value);

                        continue;
                    }

                    element = element.Element(XName.Get(subPath, ns.NamespaceName));
                }

            }
            catch (Exception)
            {

            }
            return element;
        }

        /// <summary>
        /// Get the att value from an element
        /// </summary>
        public static string GetAttributeValue(this XElement element, XName attName)
        {
            return element?.Attribute(attName)?.Value;
        }

        /// <summary>
        /// Get the Value from an element
        /// </summary>
        public static string GetValue(this XElement element)
        {
            return element?.Value;
        }

        /// <summary>
        /// Get MapPoint from an element
        /// </summary>
        public static WmtsCapabilities.MapPoint GetMapPoint(this XElement element)
        {
            var values = element?.GetValue().Split(' ');
            // Needs exactly two space-separated values; extra or doubled spaces give null, while
            // non-numeric parts still throw a FormatException.
            if (values?.Length != 2)
                return null;

            return new WmtsCapabilities.MapPoint(double.Parse(values.First(), System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(values.Last(), System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Get Double value from element
        /// </summary>
        public static double GetDoubleValue(this XElement element)
        {
            double val = 0;
            // A null element yields 0 instead of throwing, so a missing element cannot be told
            // apart from a real zero.
            if (element != null && !double.TryParse(element.GetValue(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out val))
                throw new WmtsException(String.Format(Resources.WMTS_DoubleParsingError, element));

            return val;
        }

        /// <summary>
        /// Get Int value from element
        /// </summary>
        public static int GetIntValue(this XElement element)
        {
            int val = 0;
            // NumberStyles.None rejects a sign or surrounding whitespace, so "-1" or " 5" throws.
            if (element != null && !int.TryParse(element.GetValue(), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out val))
                throw new WmtsException(String.Format(Resources.WMTS_IntParsingError, element));

            return val;
        }

        /// <summary>
        /// Get boolean value from element
        /// </summary>
        public static bool GetBoolValue(this XElement element)
        {
            var value = element.GetValue();
            // Only "true" in any case or "1" count as true; a missing element is false.
            return !string.IsNullOrEmpty(value) && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");
        }

        /// <summary>
        /// Get CRS epsg code from CRS element
        /// </summary>
        /// <param name="element">CRS element</param>
        public static string GetEpsgCode(this XElement element)
        {
            if (element == null)
                return null;

            return GetEpsgCode(element.GetValue());
        }

        /// <summary>
        /// Get Epsg code from CRS string
        /// </summary>
        /// <param name="crs">"urn:ogc:def:crs:EPSG::4326"</param>
        public static string GetEpsgCode(string crs)
        {
            // A null string returns "" rather than null, while the element overload returns null
            // for a null element.
            var result = "";
            if (crs != null)
            {
                int epsgcode = 0;
                if (crs.Contains("EPSG:"))
                {
                    // Takes the text after the last colon, so "urn:ogc:def:crs:EPSG::4326" yields
                    // 4326; NumberStyles.None rejects signs and surrounding whitespace.
                    if (!int.TryParse(crs.Trim().Split(':').Last(), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out epsgcode))
                        throw new WmtsException(string.Format(Resources.WMTS_CrsParseError, crs));


                }
                else if (crs.Trim().EndsWith("CRS84"))
                    epsgcode = 4326;

                // Covers a parsed code of 0 and a string that names neither EPSG nor CRS84, so
                // every non-null input either gives a nonzero code or throws.
                if (epsgcode == 0)
                    throw new WmtsException(string.Format(Resources.WMTS_CrsParseError, crs));

                result = epsgcode.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return result;
        }
    }

    /// <summary>
    /// Wmts exception.
    /// </summary>
    public class WmtsException : TileServerInfo.TileServerLoadException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WmtsException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public WmtsException(string message) : base(message)
        {
        }
    }
}
