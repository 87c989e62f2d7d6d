// Stand-in for the GIS4Mobile library's geometry (not served): a point, a line (one part or
// several) or a polygon (one ring or several), as GSFot.GML2Geo reads it from WKT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GIS4Mobile
{
    public class myXYZ
    {
        public double x;
        public double y;
        public double z;

        public myXYZ(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class myGeo
    {
        /// <summary>"POINT", "LINESTRING" or "POLYGON".</summary>
        internal string Kind;
        /// <summary>The parts of a line or the rings of a polygon; a point has one part of one node.</summary>
        internal List<List<myXYZ>> Parts = new List<List<myXYZ>>();

        /// <summary>The geometry as WKT with 2 (x y) or 3 (x y z) coordinates a node.</summary>
        public string wkt(int dimension)
        {
            var parts = Parts.Select(p => "(" + string.Join(",", p.Select(n => Node(n, dimension))) + ")").ToList();
            if (Kind == "LINESTRING" && parts.Count > 1)
                return "MULTILINESTRING(" + string.Join(",", parts) + ")";
            if (Kind == "POLYGON")
                return "POLYGON(" + string.Join(",", parts) + ")";
            return Kind + parts[0];
        }

        static string Node(myXYZ n, int dimension)
        {
            var s = n.x.ToString(CultureInfo.InvariantCulture) + " " + n.y.ToString(CultureInfo.InvariantCulture);
            return dimension > 2 ? s + " " + n.z.ToString(CultureInfo.InvariantCulture) : s;
        }

        /// <summary>Sets min and max to the corners of the bounding box.</summary>
        public void MinMax(myXYZ min, myXYZ max)
        {
            var nodes = Parts.SelectMany(p => p).ToList();
            min.x = nodes.Min(n => n.x); min.y = nodes.Min(n => n.y); min.z = nodes.Min(n => n.z);
            max.x = nodes.Max(n => n.x); max.y = nodes.Max(n => n.y); max.z = nodes.Max(n => n.z);
        }
    }
}
