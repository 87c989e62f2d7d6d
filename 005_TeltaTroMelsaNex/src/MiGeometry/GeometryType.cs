namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// The CurveSegmentType enumeration defines the kind of a curve segment.
    /// </summary>
    public enum CurveSegmentType
    {
        /// <summary>Indicates a line that is not an arc.</summary>
        Linear,
    }

    /// <summary>
    /// The GeometryType enumeration defines the shape of a point, polyline, or polygon in a feature geometry.
    /// </summary>
    public enum GeometryType
    {
        /// <summary>Bounding box around a geometric object.</summary>
        Envelope,

        /// <summary>A single location in the geographic area.</summary>
        Point,

        /// <summary>An array of points in the same feature geometry.</summary>
        MultiPoint,

        /// <summary>Curve</summary>
        MultiCurve,

        /// <summary>MultiPolygon.</summary>
        MultiPolygon,

        /// <summary>Collection of rings, curves and points.</summary>
        FeatureGeometryCollection,

        /// <summary>Curve.</summary>
        Curve,

        /// <summary>Ring</summary>
        Ring,

        /// <summary>A closed ring.</summary>
        Polygon,

        /// <summary>An array of two or more points.</summary>
        LineString,

        /// <summary>Text object that is part of a feature geometry.</summary>
        LegacyText,

        /// <summary>A rectangular object.</summary>
        Rectangle,

        /// <summary>A rectangle with rounded corners.</summary>
        RoundedRectangle,

        /// <summary>An ellipse or circle.</summary>
        Ellipse,

        /// <summary>Arc</summary>
        LegacyArc,
    }
}
