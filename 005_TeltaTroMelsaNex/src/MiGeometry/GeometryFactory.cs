using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Process-wide wrapper around the host's IGeoObjectFactory. Every geometry constructor goes
    /// through Instance, so Initialize must run first.
    /// </summary>
    public sealed class GeometryFactory
    {
        private static GeometryFactory _instance;

        private static IGeoObjectFactory _factory;

        GeometryFactory()
        {
        }

        /// <summary>
        /// Gets the instance of the GeometryFactory
        /// </summary>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        /// <value>
        /// The instance.
        /// </value>
        public static GeometryFactory Instance
        {
            get
            {
                // The message below is the only signal that the host skipped Initialize.
                if (_instance == null)
                    throw new Exception("GeometryFactory not Initialized");

                return _instance;
            }
        }

        /// <summary>
        /// Initializes the specified factory.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public static void Initialize(ref IGeoObjectFactory factory)
        {
            // Only the first call takes effect. Later calls are ignored and the first factory
            // stays in use.
            if (_instance == null)
            {
                _instance = new GeometryFactory();
                _factory = factory;
            }
        }

        /// <summary>
        /// Creates the point.
        /// </summary>
        /// <param name="pnt">The pnt.</param>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal IGeoObject CreatePoint(LPoint pnt)
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            // Forwarded unchanged. Point stores the result as its internal object without checking
            // it.
            return _factory.CreatePoint(pnt);
        }

        /// <summary>
        /// Creates the multi point.
        /// </summary>
        /// <param name="pnts">The pnts.</param>
        /// <param name="pointsCount">The points count.</param>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal IGeoObject CreateMultiPoint(LPoint[] pnts, int pointsCount)
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            // The count is passed separately from the array. MultiPoint passes the full array
            // length.
            return _factory.CreateMultiPoint(pnts, pointsCount);
        }

        /// <summary>
        /// Creates the polyline.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal IGeoObject CreatePolyline()
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            return _factory.CreatePolyline();
        }

        /// <summary>
        /// Inserts the nodess in object.
        /// </summary>
        /// <param name="geoObject">The geo object.</param>
        /// <param name="polyIndex">Index of the poly.</param>
        /// <param name="nodeIndex">Index of the node.</param>
        /// <param name="nodes">The nodes.</param>
        /// <param name="newNodesCount">The new nodes count.</param>
        /// <param name="zValues">The z values.</param>
        /// <param name="mValues">The M values.</param>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal bool InsertNodessInObject(IGeoObject geoObject, int polyIndex, int nodeIndex, LPoint[] nodes,
                                    int newNodesCount, double[] zValues, double[] mValues)
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            // polyIndex selects the polygon to fill. Single-part builders pass 0, and multi-part
            // builders pass a running index. Every caller passes null z and m arrays.
            return _factory.InsertNodessInObject(geoObject, polyIndex, nodeIndex, nodes, newNodesCount, zValues, mValues);
        }

        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal IGeoObject CreateRegion()
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");
            // Used for rings and multipolygons. Polylines come from CreatePolyline.
            return _factory.CreateRegion();
        }

        /// <summary>
        /// Adds the polygon and holes.
        /// </summary>
        /// <param name="geoObject">The geo object.</param>
        /// <param name="polygonsCount">The polygons count.</param>
        /// <param name="totalNodesCount">The total nodes count.</param>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal int AddPolygonAndHoles(IGeoObject geoObject, int polygonsCount, int totalNodesCount)
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            // MultiPolygon uses the returned int as the exterior polygon's index and puts the
            // holes at the following indices.
            return _factory.AddPolygonAndHoles(geoObject, polygonsCount, totalNodesCount);
        }

        /// <summary>
        /// Creates the collection.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal IGeoObject CreateCollection()
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            return _factory.CreateCollection();
        }

        /// <summary>
        /// Copies the object into collection.
        /// </summary>
        /// <param name="collectionGeoObject">The collection geo object.</param>
        /// <param name="geoObject">The geo object.</param>
        /// <param name="allowOverride">if set to <c>true</c> [allow override].</param>
        /// <returns></returns>
        /// <exception cref="Exception">GeometryFactory not Initialized</exception>
        internal bool CopyObjectIntoCollection(IGeoObject collectionGeoObject, IGeoObject geoObject, bool allowOverride)
        {
            if (_instance == null)
                throw new Exception("GeometryFactory not Initialized");

            // FeatureGeometryCollection passes allowOverride true for every member type it copies.
            return _factory.CopyObjectIntoCollection(collectionGeoObject, geoObject, allowOverride);
        }  
    }
}
