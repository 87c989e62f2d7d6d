using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace TeltaTro.MelsaNex.Collections
{
    /// <summary>
    /// A list of a dialog model: it is dirty once items are added, removed or moved, or while an
    /// item is dirty, and reports each such change with DirtyChanged.
    /// </summary>
    public class PropertyCollection<T> : ObservableCollection<T>, IModelPart, IDisposable
    {
        private bool _changed;
        private int _merging;
        private bool _changedWhileMerging;

        public event EventHandler DirtyChanged;

        public bool Dirty
        {
            get { return _changed || this.OfType<IModelPart>().Any(item => item.Dirty); }
        }

        public virtual void Reset()
        {
            _changed = false;
            foreach (IModelPart item in this.OfType<IModelPart>())
                item.Reset();
        }

        /// <summary>A new list of the same kind holding copies of the items.</summary>
        public virtual object Clone()
        {
            var copy = (PropertyCollection<T>)Activator.CreateInstance(GetType());
            foreach (T item in this)
                copy.Add(item is ICloneable ? (T)((ICloneable)item).Clone() : item);
            copy._changed = _changed;
            return copy;
        }

        /// <summary>
        /// Takes over the items of another list: item by item where both hold as many, else
        /// copies of the other's items. The changes are reported once, when it is done.
        /// </summary>
        public virtual void MergePart(object other, bool cascade)
        {
            _merging++;
            try
            {
                MergeItems((PropertyCollection<T>)other, cascade);
            }
            finally
            {
                _merging--;
            }
            if (_merging == 0 && _changedWhileMerging)
            {
                _changedWhileMerging = false;
                OnDirtyChanged();
            }
        }

        private void MergeItems(PropertyCollection<T> list, bool cascade)
        {
            if (list.Count == Count)
            {
                for (int i = 0; i < Count; i++)
                {
                    var item = this[i] as IModelPart;
                    if (item != null)
                        item.MergePart(list[i], cascade);
                    else if (!Equals(this[i], list[i]))
                        this[i] = list[i];
                }
            }
            else
            {
                Clear();
                foreach (T item in list)
                    Add(item is ICloneable ? (T)((ICloneable)item).Clone() : item);
            }
        }

        public virtual void Dispose()
        {
            foreach (IDisposable item in this.OfType<IDisposable>())
                item.Dispose();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IModelPart item in e.OldItems.OfType<IModelPart>())
                    item.DirtyChanged -= Item_DirtyChanged;
            if (e.NewItems != null)
                foreach (IModelPart item in e.NewItems.OfType<IModelPart>())
                    item.DirtyChanged += Item_DirtyChanged;
            _changed = true;
            base.OnCollectionChanged(e);
            OnDirtyChanged();
        }

        protected override void ClearItems()
        {
            foreach (IModelPart item in this.OfType<IModelPart>())
                item.DirtyChanged -= Item_DirtyChanged;
            base.ClearItems();
        }

        private void Item_DirtyChanged(object sender, EventArgs e)
        {
            OnDirtyChanged();
        }

        private void OnDirtyChanged()
        {
            if (_merging > 0)
            {
                _changedWhileMerging = true;
                return;
            }
            EventHandler handler = DirtyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
