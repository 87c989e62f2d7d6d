using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Host-supplied engine that creates and fills geometry objects. Polylines and regions are
    /// created empty and then filled polygon by polygon through InsertNodessInObject. Multipoints
    /// are created in a single call, and collections are filled by copying existing objects into
    /// them. GeometryFactory forwards every call here only after Initialize has supplied an
    /// instance.
    /// </summary>
    public interface IGeoObjectFactory
    {
        /// <summary>
        /// Creates the point.
        /// </summary>
        /// <param name="pnt">The PNT.</param>
        /// <returns></returns>
        IGeoObject CreatePoint(LPoint pnt);

        /// <summary>
        /// Creates the multi point.
        /// </summary>
        /// <param name="pnts">The PNTS.</param>
        /// <param name="pointsCount">The points count.</param>
        /// <returns></returns>
        IGeoObject CreateMultiPoint(LPoint[] pnts, int pointsCount);

        /// <summary>
        /// Creates the polyline.
        /// </summary>
        /// <returns></returns>
        IGeoObject CreatePolyline();

        /// <summary>
        /// Inserts the nodess in object.
        /// </summary>
        /// <param name="geoObject">The geo object.</param>
        /// <param name="polyIndex">Index of the poly.</param>
        /// <param name="nodeIndex">Index of the node.</param>
        /// <param name="nodes">The nodes.</param>
        /// <param name="newNodesCount">The new nodes count.</param>
        /// <param name="zValues">The z values.</param>
        /// <param name="mValues">The m values.</param>
        /// <returns></returns>
        bool InsertNodessInObject(IGeoObject geoObject, int polyIndex, int nodeIndex, LPoint[] nodes, int newNodesCount,
                                  double[] zValues, double[] mValues);

        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <returns></returns>
        IGeoObject CreateRegion();

        /// <summary>
        /// Adds the polygon and holes.
        /// </summary>
        /// <param name="geoObject">The geo object.</param>
        /// <param name="polygonsCount">The polygons count.</param>
        /// <param name="totalNodesCount">The total nodes count.</param>
        /// <returns></returns>
        int AddPolygonAndHoles(IGeoObject geoObject, int polygonsCount, int totalNodesCount);

        /// <summary>
        /// Creates the collection.
        /// </summary>
        /// <returns></returns>
        IGeoObject CreateCollection();

        /// <summary>
        /// Copies the object into collection.
        /// </summary>
        /// <param name="collectionGeoObject">The collection geo object.</param>
        /// <param name="geoObjectToAdd">The geo object to add.</param>
        /// <param name="allowOverride">if set to <c>true</c> [allow override].</param>
        /// <returns></returns>
        bool CopyObjectIntoCollection(IGeoObject collectionGeoObject, IGeoObject geoObjectToAdd, bool allowOverride);
    }
}
