namespace TeltaTro.MelsaNex.Controllers
{
    using System;
    using TeltaTro.MelsaNex.MiGeometry;

    /// <summary>
    /// The half of mGeoObject that reads the native object's polygons and frees it.
    /// </summary>
    public partial class mGeoObject
    {
        public unsafe virtual LRect Mbr()
        {
            int* rect = stackalloc int[4];
            Module1.ObjMBR(Module1.LockMIObject(this.m_hObj), rect);
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return new LRect(rect[0], rect[1], rect[2], rect[3]);
        }

        /// <summary>
        /// Copies numNodes nodes of one polygon, from nodeIndex on, into pNodes.
        /// </summary>
        public unsafe virtual bool GetNodes(int polyIndex, int nodeIndex, LPoint[] pNodes, int numNodes)
        {
            short result;
            fixed (LPoint* pPoints = pNodes)
            {
                result = Module1.ObjGetNodes(Module1.LockMIObject(this.m_hObj), polyIndex, nodeIndex, (int*)pPoints, numNodes);
            }
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result != 0;
        }

        /// <summary>
        /// The nodes of all the object's polygons.
        /// </summary>
        public virtual int GetNodesCount()
        {
            return GetNodesCount(-1);
        }

        public unsafe virtual int GetNodesCount(int polyIndex)
        {
            int count = Module1.ObjNodeCount(Module1.LockMIObject(this.m_hObj), polyIndex);
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return count;
        }

        public unsafe virtual int GetPolyCount()
        {
            int count = Module1.ObjPolyCount(Module1.LockMIObject(this.m_hObj));
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return count;
        }

        /// <summary>
        /// Frees the native object when this wrapper owns it; a borrowed one is left to its owner.
        /// </summary>
        private void FreeInternal()
        {
            if (this.m_bOwnsInternal && this.m_hObj != 0)
            {
                Module1.FreeMIObject(this.m_hObj);
            }
            this.m_hObj = 0;
        }
    }
}
