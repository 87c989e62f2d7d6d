using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents an OGC collection of simple <see cref="Curve"/> objects. This class cannot be inherited.
    /// </summary>
    public sealed class MultiCurve : FeatureGeometry
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiCurve"/> class
        /// using the specified <see cref="CoordSys"/> and an array of one or more <see cref="Curve"/> objects.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="curves">An array of one or more <see cref="Curve"/> objects defining the <see cref="MultiCurve"/>.
        /// This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null. </exception>
        /// <exception cref="ArgumentNullException">curves - curves is null. </exception>
        /// <exception cref="ArgumentException">curves - curves.Length == 0.</exception>
        public MultiCurve(CoordSys coordSys, Curve[] curves)
            : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (curves == null)
                throw new ArgumentNullException("curves");

            if (curves.Length == 0)
                throw new ArgumentException("curves");

            int resultIndex = curves.Length;
            IGeoObject polyObj = GeometryFactory.Instance.CreatePolyline();
            bool bSuccess = true;

            // Counts polygons written into polyObj, starting at -1 so the first non-empty one is
            // index 0. Every polygon of every curve is copied in order. For example, curves
            // holding 2 and 1 non-empty polygons fill polygons 0, 1 and 2.
            int i = -1;
            for (int subIndex = 0; subIndex < resultIndex && bSuccess; subIndex++)
            {
                // A null element throws NullReferenceException here.
                IGeoObject tempObj = curves[subIndex].GetInternal();

                // Curves without an internal object are skipped.
                if (tempObj != null)
                {
                    int nPolyCount = tempObj.GetPolyCount();

                    for (int j = 0; j < nPolyCount && bSuccess; j++)
                    {
                        int intNodesCount = tempObj.GetNodesCount(j);

                        // Empty polygons are skipped and use no index.
                        if (intNodesCount > 0)
                        {
                            i++;
                            // A fresh array per polygon, sized exactly to its node count.
                            LPoint[] pIntPts = new LPoint[intNodesCount];

                            bSuccess = tempObj.GetNodes(j, 0, pIntPts, intNodesCount) &&
                                                        GeometryFactory.Instance.InsertNodessInObject(polyObj, i, 0, pIntPts, intNodesCount, null, null);
                        }
                    }
                }
            }

            // Stored and finished only when the copy succeeded. Otherwise GetInternal returns
            // null.
            if (bSuccess)
            {
                SetInternal(polyObj);
                // Finish reaches the engine at most once per instance.
                Finish(true, true);
            }
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="MultiCurve"/>.
        /// </summary>
        ~MultiCurve()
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
            get { return GeometryType.MultiCurve; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "MultiCurve"; }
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
                IGeoObject geometry = GetInternal();
                if (geometry != null)
                    geometry.Dispose();

                _disposed = true;
            }
        }

        #endregion Private Methods
    }
}
