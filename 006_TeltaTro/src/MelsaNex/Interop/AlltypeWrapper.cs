using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// AlltypeWrapper is a managed wrapper around the native C++ Alltype union.
    /// </summary>
    public partial class AlltypeWrapper : IDisposable
    {
        /// <summary>
        /// Owns a native container that is freed in DisposeUnmanagedObject. Null means none is held
        /// or it was already freed.
        /// </summary>
        private unsafe AlltypeContainer* _pContainer = null;

        [CLSCompliant(false)]
        public unsafe void GetValue(ALLTYPE * val)
        {
            // Copies the held value into val. KeepAlive stops the wrapper from being collected
            // while the native call uses _pContainer.
            Module1.DupAlltype2(val, (ALLTYPE*)_pContainer);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Manages the release of the native Alltype data when the wrapper is no longer required.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            //
            // No critical managed resources to dispose.
            //
            DisposeUnmanagedObject();
        }

        /// <summary>
        /// Public point of entry for disposing of the wrapper.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void KillAlltypeWrapper()
        {
            DisposeUnmanagedObject();
        }

        private unsafe void DisposeUnmanagedObject()
        {
            // The pointer is nulled after freeing, so a second call does nothing.
            AlltypeContainer* pContainer = _pContainer;
            if(pContainer != null)
            {
                //
                // Destroy the unmanaged data as well as the container.
                //
                Module1.FreeAlltype((ALLTYPE*)pContainer);
                // The value's contents are freed first, then the container; the reverse order
                // would read freed memory.
                Module1.delete(pContainer);                
            };
            _pContainer = null;
        }
    }
}
