using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Win32.SafeHandles;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Throttles single-row refreshes. A row is re-read when it differs from the last refreshed
    /// row, or when the same row was last refreshed more than TimeDelay seconds ago.
    /// </summary>
    public class RefreshRowOptimization
    {
        public const double TimeDelay = 5.0; // seconds

        public RefreshRowOptimization()
        {
            // -1 and MinValue make the first NeedToRefresh call return true for any row.
            LastRowIndex = -1;
            LastRefreshTime = DateTime.MinValue;
        }

        public int LastRowIndex { get; private set; }
        public DateTime LastRefreshTime { get; private set; }

        /// <summary>
        /// Example: row 7 refreshed at time t. Asking for row 7 at t+3s gives false, at t+6s gives
        /// true, and asking for row 8 gives true at once.
        /// </summary>
        public bool NeedToRefresh(int currRowIndex)
        {
            bool retVal = false;
            if (currRowIndex != LastRowIndex)
            {
                retVal = true;
            }
            else if (DateTime.Now.Subtract(LastRefreshTime).TotalSeconds > TimeDelay)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Call only after an update actually happened, or the throttle will suppress a needed
        /// refresh.
        /// </summary>
        public void Refreshed(int currRowIndex)
        {
            LastRowIndex = currRowIndex;
            LastRefreshTime = DateTime.Now;
        }
    }

    /// <summary>
    /// An implementation of the IDataCache interface for caching elements of type T.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataCache<T> : IDataCache<T>, IDisposable
            where T : class
    {
        // Flag: Has Dispose already been called?
        private bool _disposed = false;

        // The maximum size of the cache
        private const int _defaultSize = 250;

        // When purging the cache, we attempt to remove this many elements.
        private const int _defaultRecyclingCount = 12;

        public int MaxSize
        {
            get
            {
                return _maxSize;
            }
        }

        public int Count
        {
            get { return _cache.Count; }
        }

        // A dictionary of cache elements versus thier keys
        protected readonly Dictionary<int, CacheItem<int, T>> _cacheMap = new Dictionary<int, CacheItem<int, T>>();

        const int _maxSize = _defaultSize;
        const int _recyclingCount = _defaultRecyclingCount;

        // A doubly linked list that holds cache entries. For LRU purging.
        protected readonly LinkedList<CacheItem<int, T>> _cache;

        /// <summary>
        /// Size limiting is on by default; Add purges once 250 entries are held.
        /// </summary>
        private bool _bIsCacheSizeLimited = true;

        // A helper to determine if we can dispose of cache elements or not
        protected readonly IBindingStateObserver<T> _bindingStateObserver;

        // Helps us to avoid repeated overhead of updating row data that did not change.
        protected RefreshRowOptimization _refreshRowOptimization;

        /// <summary>
        /// The observer may be null. Purging then treats every entry as unbound, and GetValue still
        /// works.
        /// </summary>
        public DataCache(IBindingStateObserver<T> bindingStateObserver)
        {
            _bindingStateObserver = bindingStateObserver;
            _cache = new LinkedList<CacheItem<int, T>>();
            _cacheMap = new Dictionary<int, CacheItem<int, T>>();
            _refreshRowOptimization = new RefreshRowOptimization();
        }

        // use C# destructor syntax for finalization code.
        // this destructor will run only if the Dispose method
        // does not get called.
        // This is a backup, do not rely on the destructor to
        // dispose or release resources.
        ~DataCache()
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

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Cached values are disposed only on explicit Dispose, never from the
                    // finalizer, since they may already have been finalized.
                    ClearCache();
                }

                // Let us not forget that we disposed already
                _disposed = true;
            }
        }

        /// <summary>
        /// Each CacheItem is reachable from both the list and the map, so it is disposed twice
        /// here. CacheItem's _disposed flag makes the second call a no-op.
        /// </summary>
        private void ClearCache()
        {
            if (_cache.Count > 0)
            {
                foreach (CacheItem<int, T> item in _cache)
                {
                    item.Dispose();
                }
                _cache.Clear();
            }

            if (_cacheMap.Count > 0)
            {
                foreach (var element in _cacheMap)
                {
                    element.Value.Dispose();
                }
                _cacheMap.Clear();
            }
        }

        #region Public Methods

        /// <summary>
        /// Add keeps existing cached rows unless rows are inserted at or before a cached row index,
        /// in which case it clears the cache; an Add without an index is a row appended at the end.
        /// Replace swaps one cached row in place. Every other
        /// action (Remove, Move, Reset) clears the whole cache, because keys are row indices that
        /// may no longer match.
        /// </summary>
        public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    bool shifted = false;
                    foreach (int key in _cacheMap.Keys)
                    {
                        shifted |= e.NewStartingIndex >= 0 && key >= e.NewStartingIndex;
                    }
                    if (shifted)
                    {
                        CollectionChangedReset();
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    CollectionChangedReplace(e);
                    break;

                default:
                    CollectionChangedReset();
                    break;
            }
        }

        private void CollectionChangedReplace(NotifyCollectionChangedEventArgs e)
        {
            int newStartingIndex = e.NewStartingIndex;
            // Only a single-item replace at a known index is applied; any other replace leaves the
            // cache as it is.
            if (newStartingIndex >= 0 && e.NewItems != null && e.NewItems.Count == 1)
            {
                // false so a replace does not count as a read and leaves the entry's LRU position
                // unchanged.
                CacheItem<int, T> cachedVal = GetValueHelper(newStartingIndex, false);
                if (cachedVal != null)
                {
                    // The cache owns the old value, so it is disposed before being overwritten.
                    if (cachedVal.Value is IDisposable)
                    {
                        ((IDisposable)cachedVal.Value).Dispose();
                    }
                    cachedVal.Value = (T)e.NewItems[0];
                }
            }
        }

        private void CollectionChangedReset()
        {
            ClearCache();
        }

        #region LRU cache implementation

        // A property to whether the cache size is limited or not. Value of false means 
        // the cache will expand indefinitely. Set it to false to improve performance when scrolling.
        public bool IsCacheSizeLimited
        {
            get { return _bIsCacheSizeLimited; }
            set { _bIsCacheSizeLimited = value; }
        }


        /// <summary>
        /// Obtains a value corresponding to the key input.
        /// <param name="key">Integer key</param>
        public T GetValue(int key)
        {
            CacheItem<int, T> cachedVal = GetValueHelper(key, true);
            if (cachedVal == null)
            {
                return null;
            }
            return cachedVal.Value;
        }

        /// <summary>
        /// Returns null when the key is absent. A read moves the entry to the front so that
        /// purging, which starts from the back, removes it last.
        /// </summary>
        private CacheItem<int, T> GetValueHelper(int key, bool isReadAccess)
        {
            CacheItem<int, T> cachedVal;
            if (_cacheMap.TryGetValue(key, out cachedVal))
            {
                if (isReadAccess)
                {
                    // found a stored value. retrieving it would represent a "read". 
                    // So we need to move this element to the front of the queue order.
                    _cache.Remove(cachedVal);
                    _cache.AddFirst(cachedVal);
                }

                return cachedVal;
            }
            return null;
        }

        /// <summary>
        /// Adds an item to the cache with the key provided
        /// <param name="key">Integer key for the item in the cache</param>
        /// <param name="item">Item to be stored in the cache</param>
        /// </summary>
        public virtual void Add(int key, T item)
        {
            // Null items are not cached, so GetValue returning null always means "not cached". A
            // duplicate key throws ArgumentException, possibly after a purge has already run.
            if (item != null)
            {
                if (IsCacheSizeLimited && _cache.Count >= _maxSize)
                {
                    // Swap out items that are no longer bound since the cache has reached the maximum cache size
                    PurgeCache();
                }
                
                CacheItem<int, T> cachedVal = new CacheItem<int, T>(key, item);
                _cacheMap.Add(key, cachedVal);
                _cache.AddFirst(cachedVal);
            }
        }

        private void PurgeCache()
        {
            // To implement a LRU, 
            //   we use a doubly linked list that holds all cache elements. 
            //   when we get a cache access, we can instantly locate the node in the cache and 
            //   move it ot the top of the list since it just got accessed.
            //   By moving elements ot the ddubly linked lists at every read/write, 
            //   the elements at the bottom of the list are the least recently used component
            //   
            // Dumping of elements is a special situation - we keep dumping till we have space
            //   a cache element may be in use but no reason to keep "re-accessing" them 
            //   once dumping is in progress. Therefore we may move some elements from their "natural"
            //   positions (as defined by the LRU view) due to dumping initiation.
            //   So a node in the middle of the list may be down stream of it's "natural" position
            //   therefore it may get dumped before nodes that are actually more active after dumping come to an end.

            LinkedListNode<CacheItem<int, T>> node = _cache.Last;
            int count = 0;
            // Stops after 100 removals or once Count falls to 238 (250 - 12). Example: at 250
            // entries, 12 unbound tail entries are removed and Add then brings Count to 239. Bound
            // entries are skipped, so fewer may go. If the limit was switched off and Count grew,
            // each Add removes at most 100.
            while (node != null && count < 100 && _cache.Count > (_maxSize - 12))
            {
                // With no observer, every entry can be removed.
                if (_bindingStateObserver != null && _bindingStateObserver.IsBound(node.Value.Value))
                {
                    node = node.Previous;
                }
                else
                {
                    _cacheMap.Remove(node.Value.Key);
                    LinkedListNode<CacheItem<int, T>> next = node.Previous;
                    _cache.Remove(node);
                    node = next;
                    count++;
                }
            }
        }

        /// <summary>
        /// Determines if an item is present cache or not
        /// <param name="item">Item to check against</param>
        /// </summary>        
        public bool Contains(T item)
        {
            // Linear scan of the list using the item's Equals; the map is keyed by row index and
            // cannot answer this.
            for (LinkedListNode<CacheItem<int, T>> node = _cache.First; node != null; node = node.Next)
            {
                if (node.Value.Value.Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion LRU cache implementation
        #endregion Public Methods

        #region Virtual Public Methods
        /// <summary>
        /// No-op here; LiveDataCache supplies the visible-range refresh.
        /// </summary>
        public virtual void Refresh(int firstVisibleRowIndex, int visibleRowCount, bool visibleColumnsChanged)
        {
        }

        /// <summary>
        /// GetValue also marks the row as most recently used. Rows in edit are skipped without
        /// touching the throttle, so they are refreshed on the first call after editing ends.
        /// </summary>
        public virtual void Refresh(int rowIndex)
        {
            T item = GetValue(rowIndex);
            if (item != null && _bindingStateObserver != null && !_bindingStateObserver.IsInEdit(item)
                && _refreshRowOptimization.NeedToRefresh(rowIndex))
            {
                _bindingStateObserver.UpdateItem(rowIndex, ref item);
                _bindingStateObserver.SetStale(ref item, false);
                _refreshRowOptimization.Refreshed(rowIndex);
            }
        }

        /// <summary>
        /// Unlike LiveDataCache.Refresh, this removes unbound entries even when the size is not
        /// limited. It updates every bound entry without clearing its stale flag.
        /// </summary>
        public void RefreshAll()
        {
            LinkedListNode<CacheItem<int, T>> node = _cache.Last;
            while (node != null)
            {
                if (_bindingStateObserver != null)
                {
                    // Is the value still bound
                    if (!_bindingStateObserver.IsBound(node.Value.Value))
                    {
                        _cacheMap.Remove(node.Value.Key);
                        LinkedListNode<CacheItem<int, T>> next = node.Previous;
                        _cache.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // The cached reference will be updated to point to live (updated) data 
                        _bindingStateObserver.UpdateItem(node.Value.Key, ref node.Value.Value);
                        node = node.Previous;
                    }
                }
                else
                {
                    node = node.Previous;
                }
            }
        }
        #endregion Virtual Public Methods
    }
}
