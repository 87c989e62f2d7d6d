/*
 * Gathers GML element local names as constants so parsing code compares against one spelling;
 * values must match the XML exactly because XML names are case-sensitive, and GML capitalises
 * object elements (Polygon) but not property elements (exterior).
 */
namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// GML XML element names.
    /// </summary>
    internal static class GmlElements
    {
        /// <summary>
        /// boundedBy may hold a Box with coord children (GML 2) or an Envelope with lowerCorner and
        /// upperCorner (GML 3).
        /// </summary>
        public const string BoundedBy = "boundedBy";
        public const string Box = "Box";
        public const string Coord = "coord";
        public const string LowerCorner = "lowerCorner";
        public const string UpperCorner = "upperCorner";

        public const string CompositeCurve = "CompositeCurve";
        /// <summary>
        /// coordinates holds tuples as delimited text governed by the cs, ts and decimal
        /// attributes, whereas pos and posList hold space-separated numbers.
        /// </summary>
        public const string Coordinates = "coordinates";
        public const string Curve = "Curve";
        public const string CurveMember = "curveMember";
        public const string CurveMembers = "curveMembers";

        public const string Description = "description";

        public const string Envelope = "Envelope";
        public const string Exterior = "exterior";

        public const string FeatureMembers = "featureMembers";
        public const string FeatureMember = "featureMember";

        public const string GeometryCollection = "GeometryCollection";
        public const string GeometryMember = "geometryMember";
        public const string GeometryMembers = "geometryMembers";

        /// <summary>
        /// innerBoundaryIs and outerBoundaryIs are the GML 2 polygon boundaries; interior and
        /// exterior play the same role in GML 3.
        /// </summary>
        public const string InnerBoundaryIs = "innerBoundaryIs";
        public const string Interior = "interior";

        public const string LinearRing = "LinearRing";
        public const string LineString = "LineString";
        public const string LineStringMember = "lineStringMember";
        public const string LineStringSegment = "LineStringSegment";

        public const string Member = "member";
        public const string MetadataProperty = "metaDataProperty";

        /// <summary>
        /// MultiCurve and MultiSurface are the GML 3 counterparts of MultiLineString and
        /// MultiPolygon.
        /// </summary>
        public const string MultiCurve = "MultiCurve";
        public const string MultiGeometry = "MultiGeometry";
        public const string MultiLineString = "MultiLineString";
        public const string MultiPoint = "MultiPoint";
        public const string MultiPolygon = "MultiPolygon";
        public const string MultiSurface = "MultiSurface";
        public const string Name = "name";
        /// <summary>
        /// Null is the element GML places inside boundedBy when a feature has no extent.
        /// </summary>
        public const string Null = "Null";

        public const string OuterBoundaryIs = "outerBoundaryIs";

        public const string Patches = "patches";
        public const string Pos = "pos";
        public const string PosList = "posList";

        public const string Point = "Point";
        public const string PointMember = "pointMember";
        public const string PointMembers = "pointMembers";

        public const string Polygon = "Polygon";
        public const string PolygonMember = "polygonMember";
        public const string PolygonPatch = "PolygonPatch";

        public const string Ring = "Ring";

        public const string Segments = "segments";
        public const string Surface = "Surface";
        public const string SurfaceMembers = "surfaceMembers";
        public const string SurfaceMember = "surfaceMember";

        /// <summary>
        /// X, Y and Z are the per-axis children of a GML 2 coord element.
        /// </summary>
        public const string X = "X";

        public const string Y = "Y";

        public const string Z = "Z";
    }
}
