using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents an OGC Simple Feature Curve.
    /// A curve is a path in space, parameterized by a single variable.
    /// </summary>
    public sealed class Curve : CurveSegmentList, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once, whether Dispose is called
        /// directly or from the finalizer.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Curve"/> class
        /// using the specified <see cref="CoordSys"/>, <see cref="CurveSegmentType"/>, and an an array of points.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="type">The <see cref="CurveSegmentType"/> of the objects.</param>
        /// <param name="points">An array of one or more points that define the <see cref="Curve"/>.
        /// This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null.</exception>
        /// <exception cref="ArgumentNullException">points - points is null.</exception>
        /// <exception cref="ArgumentException">points - points.Length == 0.</exception>
        /// <exception cref="ArgumentException">type - The type parameter is not a defined <see cref="CurveSegmentType"/> value.</exception>
        public Curve(CoordSys coordSys, CurveSegmentType type, DPoint[] points)
            : base(coordSys)
        {
            // base(coordSys) has already run before this check, so the base constructor sees a
            // null coordSys first.
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (points == null)
                throw new ArgumentNullException("points");

            if (points.Length == 0)
                throw new ArgumentException("points");

            // Rejects integer values cast to CurveSegmentType that match no declared member.
            if (!Enum.IsDefined(typeof(CurveSegmentType), type))
                throw new ArgumentException("type");

            // One integer point per user point. For example, 3 DPoints become 3 LPoints after
            // UserToSys.
            int count = points.Length;
            LPoint[] l_pnts = new LPoint[count];

            //convert the coords
            coordSys._internalCoordSys.UserToSys(points, l_pnts, count);

            // All points go into polygon 0 of a single polyline, starting at node 0.
            IGeoObject poly = GeometryFactory.Instance.CreatePolyline();

            // If the insert fails, SetInternal is skipped. The curve then has no internal object
            // and GetInternal returns null.
            if (GeometryFactory.Instance.InsertNodessInObject(poly, 0, 0, l_pnts, count, null, null))
                SetInternal(poly);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Curve"/> class
        /// using the specified <see cref="CoordSys"/> and an an array of <see cref="CurveSegment"/> objects.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="curveSegments">An array of one or more <see cref="CurveSegment"/>-derived objects
        /// that define the <see cref="Curve"/>. This value cannot be a null reference or an empty array.</param>
        public Curve(CoordSys coordSys, CurveSegment[] curveSegments)
            : base(coordSys, curveSegments, GeometryType.Curve)
        {
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="Curve"/>.
        /// </summary>
        ~Curve()
        {
            // Finalizer path, reached only when Dispose was never called, because Dispose
            // suppresses finalization.
            Dispose(false);
        }

        #endregion Protected Destructors

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="GeometryType"/> of the <see cref="Geometry"/>-derived object.
        /// </summary>
        /// <value>
        /// The <see cref="GeometryType"/> of the object.
        /// </value>
        public override GeometryType Type
        {
            get { return GeometryType.Curve; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "Curve"; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Performs application defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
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
                IGeoObject geoObject = GetInternal();

                if (geoObject != null)
                    geoObject.Dispose();

                // Set even when there was no internal object, so repeated calls do nothing.
                _disposed = true;
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Gets the dimension of the underlying <see cref="Geometry"/> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            get { return 1; }
        }
    }
}
