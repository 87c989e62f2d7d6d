using System;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Encapsulates common attributes of a geometric object,
    /// and methods to obtain information about the object.
    /// </summary>
    public interface IGeoObject : IDisposable
    {
        /// <summary>
        /// Returns the minimum bounding rectangle of the object. 
        /// The editor server calculates the minimum bounding rectangle if 
        /// you created the object in a server task.
        /// </summary>
        LRect Mbr();

        /// <summary>
        /// Completes the GeoObject. This method must be called after new
        /// geometry has been defined, or after an object is altered.
        /// </summary>
        /// <param name="bCalcCentroid">Typically true. Indicates whether
        /// the centroid should be calculated automatically.</param>
        /// <param name="bWithinAlreadySet">Typically true. Otherwise TeltaTro Pro recalculates
        /// the region object's embedding rect. Ignored unless you're working with a
        /// region object.</param>
        /// <returns>True if the operation completes successfully</returns>
        bool Finish(bool bCalcCentroid, bool bWithinAlreadySet);

        /// <summary>
        /// Returns true if the object is a node object.
        /// </summary>
        bool IsNodeObject();

        /// <summary>
        /// returns TRUE if the object is an arc
        /// </summary>
        bool IsArc();

        /// <summary>
        /// Returns TRUE if the object is an ellipse.
        /// </summary>
        bool IsEllipse();

        /// <summary>
        /// Returns TRUE if the object is a line.
        /// </summary>
        bool IsLine();

        /// <summary>
        /// Returns TRUE if the object is a polyline.
        /// </summary>
        bool IsPline();

        /// <summary>
        /// Returns TRUE if the object contains no nodes.
        /// </summary>
        bool IsEmpty();

        /// <summary>
        /// Returns TRUE if the object is a polygon, rectangle, rounded 
        /// rectangle or ellipse
        /// </summary>
        bool IsClosed();

        /// <summary>
        /// Returns TRUE if the object is a line or polyline
        /// </summary>
        bool IsLinear();

        /// <summary>
        /// Returns TRUE if the object is a point
        /// </summary>
        bool IsPoint();

        /// <summary>
        /// Returns TRUE if the object is a rectangle
        /// </summary>
        bool IsRect();

        /// <summary>
        /// Returns TRUE if the object is a region (or polygon) object.
        /// </summary>
        bool IsRegion();

        /// <summary>
        /// Returns TRUE if the object is a rounded rectangle.
        /// </summary>
        bool IsRoundRect();

        /// <summary>
        /// returns TRUE if the object is a text object
        /// </summary>
        bool IsTextObj();

        /// <summary>
        /// returns TRUE if the object is a multipoint
        /// </summary>
        bool IsMpoint();

        /// <summary>
        /// returns TRUE if the object is a collection
        /// </summary>
        bool IsCollection();

        /// <summary>
        /// Calculates the bounds of node object i.e. the bounds of the object
        /// that contains the node
        /// </summary>
        void CalcNodeObjectBounds();

        /// <summary>
        /// Returns the UnManaged internal pointer to the GeoObject object.
        /// </summary>
        UIntPtr GetUnManagedInternal();

        /// <summary>
        /// Reads nodes of one polygon into a caller-supplied array, starting at nodeIndex within
        /// the polygon selected by polyIndex. The pNodes array must hold at least numNodes points.
        /// GetPolyCount gives the number of polygons, and GetNodesCount(polyIndex) gives the number
        /// of nodes in one. Use them to keep polyIndex, nodeIndex and nodeIndex + numNodes within
        /// range and to size the array. For example, a polygon with 5 nodes read from nodeIndex 2
        /// has at most 3 nodes left to request. Check the returned flag before using the array
        /// contents.
        /// </summary>
        bool GetNodes(int polyIndex, int nodeIndex, LPoint[] pNodes, int numNodes);

        /// <summary>
        /// Counts the total number of nodes in a GeoObject.
        /// </summary>
        int GetNodesCount();

        /// <summary>
        /// Counts the total number of nodes in a polygon.
        /// </summary>
        /// <param name="polyIndex">index of the polygon</param>
        int GetNodesCount(int polyIndex);

        /// <summary>
        /// Returns the total number of polygons in a  polyline, polygon, 
        /// or collection Miobject
        /// </summary>
        /// <returns>Polygons Count.</returns>
        int GetPolyCount();
    }
}
