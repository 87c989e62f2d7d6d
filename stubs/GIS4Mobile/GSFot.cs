// Stand-in for the GIS4Mobile library's geometry reader (not served): turns the WKT its callers
// hand it (POINT, LINESTRING, MULTILINESTRING, POLYGON) into a myGeo.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GIS4Mobile
{
    public class GSFot
    {
        /// <summary>Sets geo to the geometry of the text; leaves it as it is when the text is no geometry it reads.</summary>
        public void GML2Geo(string text, ref myGeo geo)
        {
            int open = text.IndexOf('('), close = text.LastIndexOf(')');
            if (open < 0 || close < open)
                return;
            string kind = text.Substring(0, open).Trim().ToUpperInvariant();
            string body = text.Substring(open + 1, close - open - 1);
            var result = new myGeo { Kind = kind == "MULTILINESTRING" ? "LINESTRING" : kind };
            // POINT and LINESTRING hold one node list; MULTILINESTRING and POLYGON hold "(...)" lists.
            var lists = new List<string>();
            if (kind == "POINT" || kind == "LINESTRING")
                lists.Add(body);
            else if (kind == "MULTILINESTRING" || kind == "POLYGON")
                foreach (Match m in Regex.Matches(body, @"\(([^()]*)\)"))
                    lists.Add(m.Groups[1].Value);
            int least = kind == "POINT" ? 1 : kind == "POLYGON" ? 3 : 2;
            foreach (var list in lists)
            {
                var part = new List<myXYZ>();
                foreach (var node in list.Split(','))
                {
                    var c = node.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    double x, y, z = 0;
                    if (c.Length < 2 || c.Length > 3 || !Number(c[0], out x) || !Number(c[1], out y) || (c.Length == 3 && !Number(c[2], out z)))
                        return;
                    part.Add(new myXYZ(x, y, z));
                }
                if (part.Count < least || (kind == "POINT" && part.Count > 1))
                    return;
                result.Parts.Add(part);
            }
            if (result.Parts.Count > 0)
                geo = result;
        }

        static bool Number(string s, out double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
