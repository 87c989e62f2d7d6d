using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a base class for <see cref="Curve"/> and <see cref="Ring"/> objects.
    /// </summary>
    public abstract class CurveSegmentList : Geometry
    {
        #region Protected Constructors

        /// <summary>
        /// Leaves the internal object unset. The derived constructor that uses this overload builds
        /// it and calls SetInternal itself.
        /// </summary>
        internal CurveSegmentList(CoordSys coordSys)
            : base(coordSys)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveSegmentList"/>-derived object
        /// using the specified <see cref="CoordSys"/> and an array of one or more
        /// <see cref="CurveSegment"/>-derived objects.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="sections">An array of one or more <see cref="CurveSegment"/>-derived objects
        /// defining a <see cref="Curve"/> or <see cref="Ring"/>.</param>
        /// <param name="geometryType">An OGC simple feature type - must be Curve or Ring</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null.</exception>
        /// <exception cref="ArgumentNullException">sections - sections is null.</exception>
        /// <exception cref="ArgumentException">sections - sections.Length is 0.</exception>
        /// <exception cref="ArgumentException">geometryType - geometryType is not <see cref="GeometryType.Curve"/> or <see cref="GeometryType.Ring"/>.</exception>
        internal CurveSegmentList(CoordSys coordSys, CurveSegment[] sections, GeometryType geometryType) : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (sections == null)
                throw new ArgumentNullException("sections");

            if (sections.Length == 0)
                throw new ArgumentException("sections");

            // Curve yields a polyline and Ring yields a region. Any other type is rejected.
            if (geometryType != GeometryType.Curve && geometryType != GeometryType.Ring)
                throw new ArgumentException("geometryType");

            // Initially create a polyline or region based on type - will change to polyline or region with multiple polygons if necessary
            IGeoObject geoObj = geometryType == GeometryType.Curve ?
                GeometryFactory.Instance.CreatePolyline() : GeometryFactory.Instance.CreateRegion();

            int resultIndex = sections.Length;

            bool bSuccess = true;
            // Counts polygons actually written, starting at -1 so the first non-empty section
            // lands in polygon 0. Sections with no internal object or no nodes use no index. For
            // example, sections with 4, 0 and 3 nodes fill polygons 0 and 1.
            int i = -1;

            for (int subIndex = 0; subIndex < resultIndex && bSuccess; subIndex++)
            {
                IGeoObject tempObj = sections[subIndex].GetInternal();

                if (tempObj != null)
                {
                    int intNodesCount = tempObj.GetNodesCount();

                    if (intNodesCount > 0)
                    {
                        i++;
                        LPoint[] pIntPts = new LPoint[intNodesCount];

                        // Reads only polygon 0 of each section. The loop condition stops at the
                        // first failed read or insert.
                        bSuccess = tempObj.GetNodes(0, 0, pIntPts, intNodesCount) &&
                                                    GeometryFactory.Instance.InsertNodessInObject(geoObj, i, 0, pIntPts, intNodesCount, null, null);
                    }
                }
            }

            // After any failure, no internal object is set, and GetInternal returns null.
            if (bSuccess)
                SetInternal(geoObj);
        }

        #endregion Protected Constructors
    }
}
