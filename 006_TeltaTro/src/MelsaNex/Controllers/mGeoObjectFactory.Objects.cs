/*
 * Creates the core's geometry objects and wraps each in an mGeoObject constructed with true.
 * Points and multipoints get their nodes at once through CreateWithNodes. Polylines, regions and
 * collections start empty, and callers add polygons with AddPolygonAndHoles and then nodes with
 * InsertNodessInObject. Each node or polygon call locks the object's handle for the native call
 * and unlocks it afterwards.
 */
using Interfaces = TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controllers
{
    using System.Runtime.InteropServices;
    using TeltaTro.MelsaNex.MiGeometry;

    /// <summary>
    /// The half of the factory that creates the core's geometry objects and fills their nodes.
    /// Each new object is owned by the mGeoObject that wraps it.
    /// </summary>
    public partial class mGeoObjectFactory
    {
        // The core's object types.
        private const byte OBJ_POINT = 1;
        private const byte OBJ_PLINE = 4;
        private const byte OBJ_REGION = 5;
        private const byte OBJ_MPOINT = 13;
        private const byte OBJ_COLLECTION = 14;

        public virtual Interfaces.IGeoObject CreatePoint(LPoint pnt)
        {
            return CreateWithNodes(OBJ_POINT, new LPoint[] { pnt }, 1);
        }

        public virtual Interfaces.IGeoObject CreateMultiPoint(LPoint[] pnts, int pointsCount)
        {
            return CreateWithNodes(OBJ_MPOINT, pnts, pointsCount);
        }

        public virtual Interfaces.IGeoObject CreatePolyline()
        {
            return new mGeoObject(Module1.CreateMIObject(OBJ_PLINE), true);
        }

        public virtual Interfaces.IGeoObject CreateRegion()
        {
            return new mGeoObject(Module1.CreateMIObject(OBJ_REGION), true);
        }

        public virtual Interfaces.IGeoObject CreateCollection()
        {
            return new mGeoObject(Module1.CreateMIObject(OBJ_COLLECTION), true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool InsertNodessInObject(Interfaces.IGeoObject geoObject, int polyIndex, int nodeIndex, LPoint[] nodes, int newNodesCount, double[] zValues, double[] mValues)
        {
            // The wrapper's native handle is read as a ulong so that it can be locked for the
            // core.
            ulong hObject = (ulong)geoObject.GetUnManagedInternal();
            short inserted;
            // The fixed blocks pin nodes, zValues and mValues while the core reads them. A null
            // array gives a null pointer, which is how CreateWithNodes passes no Z or M values.
            fixed (LPoint* pNodes = nodes)
            fixed (double* pZ = zValues)
            fixed (double* pM = mValues)
            {
                inserted = Module1.ObjInsertNodes(Module1.LockMIObject(hObject), polyIndex, nodeIndex, (int*)pNodes, newNodesCount, pZ, pM);
            }
            // The object is unlocked only after the pinned block ends, so the lock covers the
            // whole insertion.
            Module1.UnLockMIObject(hObject);
            // The core's short result becomes a bool, and any nonzero value counts as success.
            return inserted != 0;
        }

        /// <summary>
        /// Adds polygonsCount empty polygons (an exterior ring and its holes) for totalNodesCount
        /// nodes; returns the index of the first.
        /// </summary>
        public unsafe virtual int AddPolygonAndHoles(Interfaces.IGeoObject geoObject, int polygonsCount, int totalNodesCount)
        {
            ulong hObject = (ulong)geoObject.GetUnManagedInternal();
            // The core adds the polygons to the locked object and returns the index of the first
            // one added; that index is passed on unchanged.
            int first = Module1.ObjAddPolys(Module1.LockMIObject(hObject), polygonsCount);
            Module1.UnLockMIObject(hObject);
            return first;
        }

        /// <summary>
        /// Inserts the first count nodes into polygon 0 from node 0, with no Z or M values.
        /// CreatePoint passes a one-element array with count 1.
        /// </summary>
        private Interfaces.IGeoObject CreateWithNodes(byte type, LPoint[] nodes, int count)
        {
            Interfaces.IGeoObject geoObject = new mGeoObject(Module1.CreateMIObject(type), true);
            InsertNodessInObject(geoObject, 0, 0, nodes, count, null, null);
            return geoObject;
        }
    }
}
