using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a simple Feature OGC <see cref="MiGeometry.LineString"/>, a curve segment defined by enough points to capture the curve.
    /// There must be at least two points, and these points might be an our user defined points, or a subset of the original (decimated).
    /// </summary>
    public sealed class LineString : CurveSegment
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LineString"/> class
        /// using the specified <see cref="CoordSys"/> and an array of points.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="points">An array of two or more points that define the <see cref="LineString"/>.
        /// This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null.</exception>
        /// <exception cref="ArgumentNullException">points - points is null.</exception>
        /// <exception cref="ArgumentException">points - points.Length = 0.</exception>
        public LineString(CoordSys coordSys, DPoint[] points)
            : base(coordSys)
        {
            // Validation happens inside InitFromDPoints, after base(coordSys) has already stored
            // coordSys.
            InitFromDPoints(coordSys, points);
        }

        /// <summary>
        /// Initializes the <see cref="LineString"/>.
        /// </summary>
        /// <param name="coordSys">The coord sys.</param>
        /// <param name="nodes">The nodes.</param>
        /// <exception cref="System.ArgumentNullException">
        /// coordSys - coordSys is null.
        /// or
        /// nodes - nodes is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">nodes - nodes.Length = 0.</exception>
        internal void InitFromDPoints(CoordSys coordSys, DPoint[] nodes)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (nodes == null)
                throw new ArgumentNullException("nodes");

            // Only an empty array is rejected here. A single point passes.
            if (nodes.Length == 0)
                throw new ArgumentException("nodes");

            // One integer point per user point. For example, 2 DPoints become 2 LPoints.
            int nodesCount = nodes.Length;
            LPoint[] l_pnts = new LPoint[nodesCount];

            //convert the coords
            coordSys._internalCoordSys.UserToSys(nodes, l_pnts, nodesCount);

            // Stored as polygon 0 of a polyline. CurveSegmentList later reads only polygon 0 of
            // each segment.
            IGeoObject poly = GeometryFactory.Instance.CreatePolyline();

            // If the insert fails, no internal object is set and GetInternal returns null.
            if (GeometryFactory.Instance.InsertNodessInObject(poly, 0, 0, l_pnts, nodesCount, null, null))
                SetInternal(poly);
        }
        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="LineString"/>.
        /// </summary>
        ~LineString()
        {
            // Finalizer path, reached only when Dispose was never called.
            Dispose(false);
        }

        #endregion Protected Destructors

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="CurveSegmentType"/> (Arc or LineString) of the CurveSegment-derived object.
        /// </summary>
        /// <value>
        /// The CurveSegmentType of the object.
        /// </value>
        public override CurveSegmentType CurveSegmentType
        {
            // LineString always reports Linear.
            get { return CurveSegmentType.Linear; }
        }

        /// <summary>
        /// Gets the <see cref="GeometryType"/> of the <see cref="Geometry"/>-derived object.
        /// </summary>
        /// <value>
        /// The <see cref="GeometryType"/> of the object.
        /// </value>
        public override GeometryType Type
        {
            get { return GeometryType.LineString; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "LineString"; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Performs application defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Private Methods

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // May be null when construction could not insert the nodes.
                IGeoObject geometry = GetInternal();

                if (geometry != null)
                    geometry.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
