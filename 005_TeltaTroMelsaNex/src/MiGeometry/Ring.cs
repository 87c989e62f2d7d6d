using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a simple Feature OGC <see cref="Ring"/>, an area enclosed by <see cref="CurveSegment"/>-derived objects.
    /// You can add multiple <see cref="CurveSegment"/> objects to a polygon - when you do this, the polygon becomes the external ring
    /// for all of its <see cref="CurveSegment"/> objects.
    /// </summary>
    public sealed class Ring : CurveSegmentList
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Ring"/> class
        /// using the specified <see cref="CurveSegment"/> objects and Boolean IsInterior value.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object.</param>
        /// <param name="curveSegments">An array of one or more <see cref="CurveSegment"/>-derived objects
        /// that define the ring - (combined output should create a closed figure).</param>
        /// <param name="isInterior">Indicates if the <see cref="Ring"/> defines an interior or an exterior.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null - (inherited from CurveSegmentList).</exception>
        /// <exception cref="ArgumentNullException">sections - curveSegments is null - (inherited from CurveSegmentList).</exception>
        /// <exception cref="ArgumentException">sections - curveSegments.Length is 0 (inherited from CurveSegmentList).</exception>
        public Ring(CoordSys coordSys, CurveSegment[] curveSegments, bool isInterior)
            : base(coordSys, curveSegments, GeometryType.Ring)
        {
            // Set after the base has built the region from the segments. MultiPolygon reads this
            // flag to group holes under the exterior before them.
            IsInterior = isInterior;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ring"/> class using the specified <see cref="CoordSys"/>,
        /// <see cref="CurveSegmentType"/>, and an array of points.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="type">The <see cref="CurveSegmentType"/> of the objects.</param>
        /// <param name="points">An array of one or more points that define the <see cref="Ring"/> (combined output should create a closed figure).
        ///  This value cannot be a null reference or an empty array.</param>
        /// <param name="isInterior"> Indicates if the <see cref="Ring"/> defines an interior or an exterior.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null.</exception>
        /// <exception cref="ArgumentNullException">points - points is null.</exception>
        /// <exception cref="ArgumentException">points - points.Length is 0.</exception>
        /// <exception cref="ArgumentOutOfRangeException">type - The type parameter is not a defined <see cref="CurveSegmentType"/> value.</exception>
        /// <exception cref="InvalidOperationException">The specified points must define a closed figure. - points - points[0] != points[points.Length-1].</exception>
        public Ring(CoordSys coordSys, CurveSegmentType type, DPoint[] points, bool isInterior)
            : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (points == null)
                throw new ArgumentNullException("points");

            if (points.Length == 0)
                throw new ArgumentException("points");

            // Throws ArgumentOutOfRangeException, whereas Curve throws ArgumentException for the
            // same undefined type.
            if (!Enum.IsDefined(typeof(CurveSegmentType), type))
                throw new ArgumentOutOfRangeException("type");

            // Closure uses exact DPoint equality, so (1.0, 2.0) and (1.0000001, 2.0) fail. A
            // one-point array passes, because its first and last points are the same element.
            if (points[0] != points[points.Length - 1])
                throw new InvalidOperationException("RingNotClosed");

            // Set only after every check has passed.
            IsInterior = isInterior;

            int count = points.Length;
            // One integer point per user point, including the repeated closing point. For example,
            // a closed square of 5 DPoints gives 5 LPoints.
            LPoint[] l_pnts = new LPoint[count];

            // convert the coords
            coordSys._internalCoordSys.UserToSys(points, l_pnts, count);

            // All points form polygon 0 of a region.
            IGeoObject poly = GeometryFactory.Instance.CreateRegion();

            // If the insert fails, no internal object is set and GetInternal returns null.
            if (GeometryFactory.Instance.InsertNodessInObject(poly, 0, 0, l_pnts, count, null, null))
                SetInternal(poly);
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="Ring"/>.
        /// </summary>
        ~Ring()
        {
            // Finalizer path, reached only when Dispose was never called.
            Dispose(false);
        }

        #endregion Protected Destructors

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="GeometryType" /> of the <see cref="Geometry" />-derived object.
        /// </summary>
        /// <value>
        /// The <see cref="GeometryType" /> of the object.
        /// </value>
        public override GeometryType Type
        {
            get { return GeometryType.Ring; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "Ring"; }
        }

        /// <summary>
        ///  Gets the dimension of the underlying <see cref="Geometry" /> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            // A ring is a surface, so dimension 2.
            get { return 2; }
        }

        /// <summary>
        /// Determines whether [is interior].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is interior]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInterior { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Performs application defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Ring does not implement IDisposable, so a using statement cannot dispose it. Call
            // Dispose directly.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Private Methods

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // May be null when construction failed.
                IGeoObject geometry = GetInternal();

                if (geometry != null)
                    geometry.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
