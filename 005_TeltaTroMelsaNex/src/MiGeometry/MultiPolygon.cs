using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a grouping of one or more <see cref="MiGeometry.MultiPolygon"/> objects.
    /// Each of the objects embedded in the MultiPolygon must be a ring. 
    /// The grouping of rings within the MultiPolygon must be organized so that 
    /// interior rings follow the exterior ring that defines them. This class cannot be inherited.
    /// </summary>
    public sealed class MultiPolygon : FeatureGeometry
    {
        #region Private Fields

        /// <summary>
        /// Guards Dispose so the engine object is released at most once.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPolygon"/> class
        /// using the specified <see cref="CoordSys"/> and an array of one or more <see cref="Ring"/> objects.
        /// </summary>
        /// <param name="coordSys">The <see cref="CoordSys"/> of the object. This value cannot be a null reference.</param>
        /// <param name="rings">An array of one or more <see cref="Ring"/> objects defining the <see cref="MultiPolygon"/>.
        /// This value cannot be a null reference or an empty array.</param>
        /// <exception cref="ArgumentNullException">coordSys - coordSys is null. </exception>
        /// <exception cref="ArgumentNullException">rings - rings is null. </exception>
        /// <exception cref="ArgumentException">rings - rings.Length == 0.</exception>
        public MultiPolygon(CoordSys coordSys, Ring[] rings)
            : base(coordSys)
        {
            if (coordSys == null)
                throw new ArgumentNullException("coordSys");

            if (rings == null)
                throw new ArgumentNullException("rings");

            if (rings.Length == 0)
                throw new ArgumentException("rings");

            bool bSuccess = true;

            // One region receives every polygon group. Each group is an exterior ring followed by
            // its holes.
            IGeoObject region = GeometryFactory.Instance.CreateRegion();

            int count = rings.Length;

            // Walks the rings. Each pass consumes one ring plus the run of interior rings right
            // after it.
            int index = 0;

            while (index < count && bSuccess)
            {
                int iIndex = 0;
                int iNodesCount = 0;
                int iExtNodesCount = 0;

                Ring tempRing = rings[index];
                IGeoObject tempObj = tempRing.GetInternal();

                // Rings without an internal object are skipped. A null element throws
                // NullReferenceException at the line above.
                if (tempObj == null)
                {
                    index++;
                    continue;
                }

                // If the ring at index is itself interior, the three counts stay 0 and the group
                // is requested with an empty exterior.
                if (region != null && !tempRing.IsInterior)
                {
                    // Add one polygon and load the external nodes count
                    iIndex = iExtNodesCount = iNodesCount = tempObj.GetNodesCount();
                }

                int nInteriorCounter = 0;
                int resultIndex = -1;
                int lastHoleIndex = index;
                // Scans forward over consecutive interior rings. The first exterior ring ends the
                // run.
                for (int i = index + 1; i < count; i++)
                {
                    Ring holeRing = rings[i];

                    if (!holeRing.IsInterior)
                        break;

                    IGeoObject holeObj = holeRing.GetInternal();
                    // A hole without an internal object is not counted but does not end the run.
                    if (holeObj == null)
                        continue;

                    // Remembers the first hole that has an internal object. Hole loading starts
                    // there.
                    if (resultIndex == -1)
                        resultIndex = i;

                    nInteriorCounter++;
                    lastHoleIndex = i;

                    // Running total of exterior plus hole nodes. For example, an exterior of 5
                    // nodes with holes of 4 and 4 gives 13.
                    iNodesCount += holeObj.GetNodesCount();
                }

                // Add one polygon for the external ring plus one for each of its holes
                int polygonsCount = 1 + nInteriorCounter;
                // Reserves 1 + nInteriorCounter polygons. The returned index is the exterior's
                // polygon, and holes follow at resultCur + 1, resultCur + 2, and so on.
                int resultCur = GeometryFactory.Instance.AddPolygonAndHoles(region, polygonsCount, iNodesCount);

                LPoint[] pIntPts = new LPoint[iExtNodesCount];

                // If reading the exterior nodes fails, bSuccess keeps its previous value and
                // nothing is inserted for the exterior.
                if (tempObj.GetNodes(0, 0, pIntPts, iExtNodesCount))
                {

                    bSuccess = GeometryFactory.Instance.InsertNodessInObject(region, resultCur, 0, pIntPts, iExtNodesCount, null, null);
                }
                if (nInteriorCounter > 0 & bSuccess)
                {
                    // If the incoming nodes belong to a hole and nodes were added to the external ring, load the hole(s)
                    int holeCount = 0;
                    for (int i = resultIndex; i <= lastHoleIndex && bSuccess; i++)
                    {
                        IGeoObject holeObj = rings[i].GetInternal();
                        if (holeObj == null)
                            continue;
                        holeCount++;

                        int intNodesCount2 = holeObj.GetNodesCount();
                        LPoint[] pIntPts2 = new LPoint[intNodesCount2];

                        if (holeObj.GetNodes(0, 0, pIntPts2, intNodesCount2))
                        {
                            // Hole offset within the group. For example, with resultIndex 3, the
                            // holes at 3 and 4 go to resultCur + 1 and resultCur + 2.
                            int polyindex = holeCount;
                            bSuccess = GeometryFactory.Instance.InsertNodessInObject(region, resultCur + polyindex, 0, pIntPts2, intNodesCount2, null, null);
                        }
                    }
                }

                // Step beyond the last hole loaded
                if (nInteriorCounter > 0)
                {
                    // For example, rings ordered exterior, hole, hole, exterior move index from 0
                    // to 3 after the first pass.
                    index = lastHoleIndex + 1;
                }
                else
                {
                    index++;
                }
            }

            // Stored and finished only when every insert succeeded. Otherwise GetInternal returns
            // null.
            if (bSuccess && region != null)
            {
                SetInternal(region);
                Finish(true, true);
            }
        }

        #endregion Public Constructors

        #region Protected Destructors

        /// <summary>
        /// Destructs the <see cref="MultiPolygon"/>.
        /// </summary>
        ~MultiPolygon()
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
            get { return GeometryType.MultiPolygon; }
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public override string TypeName
        {
            get { return "MultiPolygon"; }
        }

        /// <summary>
        /// Gets the dimension of the underlying Geometry type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            get { return 2; }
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
