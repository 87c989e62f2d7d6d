using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents an OGC Simple Feature point. Although inherited from FeatureGeometry, this class cannot be inherited.
    /// </summary>
    public sealed class Point : FeatureGeometry
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class
        /// using the specified <see cref="CoordSys"/> and a <see cref="DPoint"/>.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object.</param>
        ///  <param name="point">The <see cref="MiGeometry.DPoint"/> of the object.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null.</exception>
        public Point(CoordSys coordSys, DPoint point)
            : base(coordSys)
        {
            // base(coordSys) has already run before this check.
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            // convert the coords
            LPoint lPt = coordSys._internalCoordSys.UserToSys(point);
            // Stored unconditionally. Finish is not called here, unlike MultiPoint. FinishBounds
            // computes bounds for node objects such as points.
            SetInternal(GeometryFactory.Instance.CreatePoint(lPt));
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="Point"/>.
        /// </summary>
        ~Point()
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
            get { return GeometryType.Point; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "Point"; }
        }

        /// <summary>
        /// Gets the dimension of the underlying <see cref="Geometry" /> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            // A point is dimension 0.
            get { return 0; }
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
                IGeoObject geoObject = GetInternal();

                if (geoObject != null)
                    geoObject.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
