using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a grouping of 2 or more <see cref="Point"/>-derived objects.
    /// </summary>
    public sealed class MultiPoint : FeatureGeometry
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPoint"/> class
        /// using the specified <see cref="CoordSys"/> and an array of one or more points.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="points">An array of one or more points that define the <see cref="MultiPoint"/>.
        /// This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null. </exception>
        /// <exception cref="ArgumentNullException">points - points is null. </exception>
        /// <exception cref="ArgumentException">points - points.Length == 0. </exception>
        public MultiPoint(CoordSys coordSys, DPoint[] points)
            : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (points == null)
                throw new ArgumentNullException("points");

            // Only an empty array is rejected. A single point passes these checks.
            if (points.Length == 0)
                throw new ArgumentException("points");

            int count = points.Length;
            // One integer point per user point. For example, 5 DPoints become 5 LPoints.
            LPoint[] l_pnts = new LPoint[count];

            //convert the coords
            coordSys._internalCoordSys.UserToSys(points, l_pnts, count);

            // Built in one factory call from all converted points. There is no separate insert
            // step to fail.
            IGeoObject multipoint = GeometryFactory.Instance.CreateMultiPoint(l_pnts, count);
            // Stored unconditionally, whatever the factory returned.
            SetInternal(multipoint);

            // Finished at construction. Later Finish calls on this instance return true without
            // touching the engine.
            Finish(true, true);
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="MultiPoint"/>.
        /// </summary>
        ~MultiPoint()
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
            get { return GeometryType.MultiPoint; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "MultiPoint"; }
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
            // Reported as dimension 0, the same as a single point.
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
                IGeoObject geometry = GetInternal();
                if (geometry != null)
                    geometry.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
