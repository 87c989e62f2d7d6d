using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a heterogenous collection of simple <see cref="FeatureGeometry"/>-derived objects.
    /// </summary>
    public sealed class FeatureGeometryCollection : FeatureGeometry
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the collection's engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureGeometryCollection"/> class
        /// using the specified <see cref="CoordSys"/> and array of one or more <see cref="FeatureGeometry"/>-derived objects.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="geometries">An array of one or more simple <see cref="FeatureGeometry"/>-derived objects
        /// that define the collection. This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null </exception>
        /// <exception cref="ArgumentNullException">geometries - geometries is null</exception>
        /// <exception cref="ArgumentException">geometries - geometries.Length == 0 </exception>
        public FeatureGeometryCollection(CoordSys coordSys, FeatureGeometry[] geometries)
            : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (geometries == null)
                throw new ArgumentNullException("geometries");

            if (geometries.Length == 0)
                throw new ArgumentException("geometries");

            bool bSuccess = true;

            // Starts as an empty engine collection. Each supported member is copied into it in
            // array order.
            IGeoObject geoObject = GeometryFactory.Instance.CreateCollection();

            // Stops at the first failed copy.
            for (int i = 0, resultIndex = geometries.Length; i < resultIndex && bSuccess; i++)
            {
                FeatureGeometry tempGeom = geometries[i];

                // A null element throws NullReferenceException here.
                switch (tempGeom.Type)
                {
                    // Points and multipoints are copied with allowOverride true, as are the other
                    // supported types.
                    case GeometryType.Point:
                    case GeometryType.MultiPoint:
                        IGeoObject geomObj = tempGeom.GetInternal();
                        bSuccess = GeometryFactory.Instance.CopyObjectIntoCollection(geoObject, geomObj, true);
                        break;

                    case GeometryType.MultiCurve:
                        IGeoObject multiCurveGeom = tempGeom.GetInternal();
                        bSuccess = GeometryFactory.Instance.CopyObjectIntoCollection(geoObject, multiCurveGeom, true);
                        break;

                    case GeometryType.MultiPolygon:
                        IGeoObject multiPolyGeom = tempGeom.GetInternal();
                        bSuccess = GeometryFactory.Instance.CopyObjectIntoCollection(geoObject, multiPolyGeom, true);
                        break;

                    // Any other member type, such as a nested FeatureGeometryCollection, is
                    // skipped and leaves bSuccess unchanged.
                    default:
                        break;
                }
            }

            // The collection is only stored and finished after every supported member has copied.
            // Otherwise the engine collection is released and an exception is thrown.
            if (bSuccess)
            {
                SetInternal(geoObject);
                // Finish runs at most once per instance, because Geometry sets _isFinished before
                // calling the engine.
                Finish(true, true);
            }
            else
            {
                geoObject.Dispose();
                throw new ArgumentException("A member geometry could not be copied into the collection.", "geometries");
            }
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="FeatureGeometryCollection"/>.
        /// </summary>
        ~FeatureGeometryCollection()
        {
            // Finalizer path, reached only when Dispose was never called.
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
            get { return GeometryType.FeatureGeometryCollection; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "FeatureGeometryCollection"; }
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
            get { return 1; }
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
                // May be null when a copy failed during construction.
                IGeoObject geoObject = GetInternal();

                if (geoObject != null)
                    geoObject.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
