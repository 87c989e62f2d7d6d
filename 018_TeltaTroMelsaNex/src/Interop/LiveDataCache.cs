using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// An implementation of the IDataCache interface for caching elements of type T.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LiveDataCache<T> : DataCache<T>
             where T : class
    {
        /// <summary>
        /// The cache only tracks the observer it is given here. Unlike the base class, this class
        /// relies on Refresh rather than Add to drop entries that are no longer bound.
        /// </summary>
        public LiveDataCache(IBindingStateObserver<T> bindingStateObserver)
            : base(bindingStateObserver)
        {
        }

        /// <summary>
        /// Adds an item to the cache with the key provided
        /// </summary>
        /// <param name="key">Integer key for the item in the cache</param>
        /// <param name="item">Item to be stored in the cache</param>
        public override void Add(int key, T item)
        {
            // Null items are ignored. A duplicate key makes Dictionary.Add throw before the list
            // is touched, so the map and the list stay in step.
            if (item != null)
            {
                // Unlike the base Add, this never purges at the size limit. The cache can grow
                // past MaxSize until Refresh removes unbound entries.
                CacheItem<int, T> cachedVal = new CacheItem<int, T>(key, item);
                _cacheMap.Add(key, cachedVal);
                _cache.AddFirst(cachedVal);
            }
        }

        /// <summary>
        /// Walks from the least recently used end toward the front. Unbound entries are dropped
        /// only while the size is limited. Rows outside the visible range are marked stale. Visible
        /// rows are re-read when stale or when columns changed, but never while in edit.
        /// </summary>
        public override void Refresh(int firstVisibleRowIndex, int visibleRowCount, bool visibleColumnsChanged)
        {
            // The visible range is inclusive, e.g. first row 10 with 5 rows visible gives 10..14.
            int lastVisibleRowIndex = firstVisibleRowIndex + visibleRowCount - 1;
            LinkedListNode<CacheItem<int, T>> node = _cache.Last;

            while (node != null)
            {
                if (_bindingStateObserver != null)
                {
                    // Is the value still bound
                    if (IsCacheSizeLimited && !_bindingStateObserver.IsBound(node.Value.Value))
                    {
                        _cacheMap.Remove(node.Value.Key);
                        // Capture Previous before removing, because LinkedList.Remove detaches the
                        // node and clears its links.
                        LinkedListNode<CacheItem<int, T>> next = node.Previous;
                        _cache.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Is the value still visible
                        if (node.Value.Key < firstVisibleRowIndex || node.Value.Key > lastVisibleRowIndex)
                        {
                            // Passed by ref so the observer can replace the stored value itself.
                            _bindingStateObserver.SetStale(ref node.Value.Value, true);
                        }
                        else if ((_bindingStateObserver.IsStale(node.Value.Value) || visibleColumnsChanged) && !_bindingStateObserver.IsInEdit(node.Value.Value))
                        {
                            // Must call UpdateItem on the cached value at least once
                            // if _IsStale is true or a refresh is needed due to visible 
                            // columns changing.
                            // The cached reference will be updated to point to live (updated) data 
                            _bindingStateObserver.UpdateItem(node.Value.Key, ref node.Value.Value);
                            // Clearing the flag stops later refreshes from re-reading this row
                            // unless it goes stale again or columns change.
                            _bindingStateObserver.SetStale(ref node.Value.Value, false);
                        }
                        node = node.Previous;
                    }
                }
                else
                {
                    node = node.Previous;
                }
            }
        }
    }
}
