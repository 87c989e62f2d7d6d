using System;
using Microsoft.Win32.SafeHandles;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// A template class that represents a key-value pair used in the decription of instances of DataCache.
    /// </summary>
    public class CacheItem<K, V> : IDisposable
    {
        // Flag: Has Dispose already been called?
        private bool _disposed = false;

        /// <summary>
        /// Public fields rather than properties so callers can pass Key and Value by ref, as the
        /// refresh code does with Value.
        /// </summary>
        public K Key;
        public V Value;

        public CacheItem(K key, V value)
        {
            Key = key;
            Value = value;
        }

        // use C# destructor syntax for finalization code.
        // this destructor will run only if the Dispose method
        // does not get called.
        // This is a backup, do not rely on the destructor to
        // dispose or release resources.
        ~CacheItem()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        //Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Value is disposed only on an explicit Dispose. The finalizer path does nothing.
        /// _disposed is set only in that branch, so any further explicit Dispose is a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // If the cache element is IDisposable, dispose it
                    if (Value is IDisposable)
                    {
                        using (IDisposable disposableField = Value as IDisposable)
                        {
                            if (disposableField != null) disposableField.Dispose();
                        }
                    }
                    // Let us not forget that we disposed already
                    _disposed = true;
                }
            }
        }
    }
}
