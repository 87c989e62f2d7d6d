namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// This class simply creates an envelope for the purpose of making a query in the map canvas.
    /// 
    /// Using the Envelope for any other purpose will result in an invalid Geometry object.
    /// </summary>
    public class Envelope : Geometry
    {
        /// <summary>
        /// Kept in user coordinates. It is not converted to the engine's integer coordinates here.
        /// </summary>
        private DRect _bounds;

        /// <summary>
        /// Initializes a new instance of the <see cref="Envelope"/> class
        /// using specified CoordSys and DRect.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object.</param>
        /// <param name="rect">The <see cref="DRect"/> of the object.</param>
        public Envelope(CoordSys coordSys, DRect rect) : base(coordSys)
        {
            // No engine object is created, so GetInternal returns null for an envelope.
            _bounds = rect;
        }

        /// <summary>
        /// Returns the OGC <see cref="GeometryType"/> of the object
        /// </summary>
        public override GeometryType Type
        {
            get { return GeometryType.Envelope; }
        }

        /// <summary>
        /// Gets the dimension of the underlying <see cref="Geometry"/> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            // Treated as a surface: 0 for a point, 1 for a curve, 2 for a surface.
            get { return 2; }
        }

        /// <summary>
        /// True if the current geometry is a part of a multi-geometry or geometry collection.
        /// </summary>
        public override bool IsGeometryPart
        {
            get
            {
                // Always reported as standalone. The only constructor takes a coordinate system,
                // never a parent.
                return false;
            }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "Envelope"; }
        }
    }
}
