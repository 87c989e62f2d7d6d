using System;
using System.Collections.Specialized;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// A row cache keyed by row index.
    /// </summary>
    public interface IDataCache<T> : IDisposable
    {
        T GetValue(int key);
        void Add(int key, T item);
        bool IsCacheSizeLimited { get; set; }
        void Refresh(int firstVisibleRowIndex, int visibleRowCount, bool visibleColumnsChanged);
        void Refresh(int rowIndex);
        void RefreshAll();
        void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    }
}
