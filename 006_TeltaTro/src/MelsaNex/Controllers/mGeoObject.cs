/*
 * Wraps a native geometry handle so managed code can test and finish the object behind it. Each
 * method locks the handle with LockMIObject to get an OBJECT pointer, reads the object or hands it
 * to a Module1 routine, then calls UnLockMIObject before returning, so no pointer is kept between
 * calls. The type tests read the first byte of the locked object as a type code, and IsLinear and
 * IsNodeObject accept sets of the codes the single tests use. GC.KeepAlive(this) after each unlock
 * keeps the wrapper reachable until the native calls on its handle have returned.
 */
using Interfaces = TeltaTro.MelsaNex.Controllers;
namespace TeltaTro.MelsaNex.Controllers
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;

    public partial class mGeoObject : Interfaces.IGeoObject
    {
        /// <summary>
        /// Locked afresh by every call and returned unlocked by GetUnManagedInternal.
        /// </summary>
        private ulong m_hObj;
        private bool m_bOwnsInternal;

        /// <summary>
        /// Stores the handle and the flag as given, with no check on either.
        /// </summary>
        public mGeoObject(ulong hObj, [MarshalAs(UnmanagedType.U1)] bool bOwns)
        {
            this.m_bOwnsInternal = bOwns;
            this.m_hObj = hObj;
        }

        /// <summary>
        /// Releases the object through FreeInternal, the same way Dispose does.
        /// </summary>
        private void DestroyObject()
        {
            this.FreeInternal();
        }

        /// <summary>
        /// bWithinAlreadySet picks FinishObjectGeometryRespectingWithinFlags over
        /// FinishObjectGeometry. bCalcCentroid is passed as 1 or 0, and any nonzero native result
        /// means true. The object is unlocked before the result is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool Finish([MarshalAs(UnmanagedType.U1)] bool bCalcCentroid, [MarshalAs(UnmanagedType.U1)] bool bWithinAlreadySet)
        {
            OBJECT* pMI_OBJECT = Module1.LockMIObject(this.m_hObj);
            short finished = !bWithinAlreadySet ? Module1.FinishObjectGeometry(pMI_OBJECT, (short) (bCalcCentroid ? 1 : 0)) :
                Module1.FinishObjectGeometryRespectingWithinFlags(pMI_OBJECT, (short) (bCalcCentroid ? 1 : 0));
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return finished != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsArc()
        {
            // The type code is the first byte at the locked pointer. This test and the others like
            // it differ only in the value compared.
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 3;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsClosed()
        {
            short closed = Module1.ObjIsClosed(Module1.LockMIObject(this.m_hObj));
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return closed != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsCollection()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 14;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsEllipse()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 9;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsEmpty()
        {
            short empty = Module1.IsObjectEmpty(Module1.LockMIObject(this.m_hObj));
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return empty != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsLine()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 2;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Accepts codes 2, 3 and 4, the values tested by IsLine, IsArc and IsPline.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsLinear()
        {
            bool result;
            switch (*((byte*) Module1.LockMIObject(this.m_hObj)))
            {
                case 2:
                case 3:
                case 4:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsMpoint()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 13;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Accepts codes 4, 5 and 13, the values tested by IsPline, IsRegion and IsMpoint.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsNodeObject()
        {
            bool result;
            switch (*((byte*) Module1.LockMIObject(this.m_hObj)))
            {
                case 4:
                case 5:
                case 13:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsPline()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 4;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsPoint()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 1;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsRect()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 7;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsRegion()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 5;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsRoundRect()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 8;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool IsTextObj()
        {
            bool result = *((byte*) Module1.LockMIObject(this.m_hObj)) == 6;
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Recomputes the bounds through CalcPolyObjBounds on the locked object in place; nothing
        /// is returned.
        /// </summary>
        public unsafe virtual void CalcNodeObjectBounds()
        {
            Module1.CalcPolyObjBounds(Module1.LockMIObject(this.m_hObj));
            Module1.UnLockMIObject(this.m_hObj);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the raw handle without locking it; callers such as
        /// mGeoObjectFactory.CopyObjectIntoCollection lock and unlock it themselves.
        /// </summary>
        public unsafe virtual UIntPtr GetUnManagedInternal()
        {
            GC.KeepAlive(this);
            return (UIntPtr) this.m_hObj;
        }

        /// <summary>
        /// The disposing flag is not consulted; both disposal paths end in FreeInternal.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            this.FreeInternal();
        }

        /// <summary>
        /// Releases the native object, then suppresses finalization so the runtime does not
        /// finalize this wrapper afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
