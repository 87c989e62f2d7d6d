using System;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Encapsulates the factory methods which allow development of spatial editing controllers
    /// that can manipulate geometry in a thread-safe way in the editor server task.
    /// </summary>
    public interface IGeoObjectFactory
    {
        /// <summary>
        /// Create a point geometry object. The editor server runs this method on your behalf in 
        /// the editor server task.
        /// </summary>
        IGeoObject CreatePoint( LPoint pnt );

        /// <summary>
        /// Create a multipoint geometry object. The editor server runs this method on your behalf in 
        /// the editor server task.
        /// </summary>
        IGeoObject CreateMultiPoint( LPoint[] pnts, Int32 pointsCount );

        /// <summary>
        /// Create a polyline geometry object. The editor server runs this method on your behalf in 
        /// the editor server task.
        /// </summary>
        IGeoObject CreatePolyline();

        /// <summary>
        /// Insert new nodes (points) into an existing polyline geometry object. The editor server 
        /// runs this method on your behalf in the editor server task.
        /// </summary>
        bool InsertNodessInObject( IGeoObject geoObject, Int32 polyIndex, Int32 nodeIndex, LPoint[] nodes, Int32 newNodesCount, Double[] zValues, Double[] mValues );

        /// <summary>
        /// Create a region geometry object. The editor server runs this method on your behalf in 
        /// the editor server task.
        /// </summary>
        IGeoObject CreateRegion();

        /// <summary>
        /// Add new polygons, with holes, into an existing region geometry object. The editor server 
        /// runs this method on your behalf in the editor server task.
        /// </summary>
        Int32 AddPolygonAndHoles( IGeoObject geoObject, Int32 polygonsCount, Int32 totalNodesCount );

        /// <summary>
        /// Create a collection geometry object. The editor server runs this method on your behalf in 
        /// the editor server task.
        /// </summary>
        IGeoObject CreateCollection();

        /// <summary>
        /// Place a geometry object into another geometry object, making it a collection. The editor server 
        /// runs this method on your behalf in the editor server task.
        /// </summary>
        bool CopyObjectIntoCollection( IGeoObject collectionGeoObject, IGeoObject geoObject, Boolean allowOverride );
    }
}
