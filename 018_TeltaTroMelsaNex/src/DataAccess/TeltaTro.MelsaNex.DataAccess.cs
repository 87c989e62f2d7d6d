/*
 * Presents a data provider's rows as a read-only, virtualized list that a grid can bind to,
 * fetching rows only when asked for and turning the provider's PropertyChanged notifications into
 * CollectionChanged events. VirtualCollection holds the provider, a row cache chosen by the
 * provider's IsLiveTable flag, a lazily loaded count and the last enumerator it handed out. Its
 * indexer tries the cache first, then fetches from the provider and stores the result.
 * VirtualizingEnumerator walks the collection by index through that indexer and re-reads Count on
 * each step. Alongside these sit a column descriptor, a notifier for the current tool, and filter
 * items that build condition text from numeric operator codes, kept in a list that stores a copy
 * of each filter added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace TeltaTro.MelsaNex.DataAccess
{
    /// <summary>
    /// Describes one column by name and CLR type; the constructor derives a default Formatting from
    /// the type, and callers can change it afterwards.
    /// </summary>
    public class TeltaTroColumn
    {
        public TeltaTroColumn(string colName, Type colType)
        {
            // A null or empty name raises ArgumentException with no message; colType is not
            // checked, so a null type is stored and every Is* property then returns false.
            if (string.IsNullOrEmpty(colName))
                throw new ArgumentException();
            Name = colName;
            // Type is assigned before Formatting is derived from it, so a DateTime column gets
            // ColumnFormatting.DateTime and any other type, null included, gets Generic.
            Type = colType;

            // Setup some reasonable defaults for common column properties

            Formatting = Type == typeof(DateTime)
                    ? ColumnFormatting.DateTime
                    : ColumnFormatting.Generic;
        }

        public string Name { get; private set; }
        public System.Type Type { get; private set; }
        /// <summary>
        /// Each Is* helper compares against exactly one type, so a column typed DateTime? or bool?
        /// reports false.
        /// </summary>
        public bool IsString { get { return this.Type == typeof(string); } }
        public bool IsDate { get { return this.Type == typeof(DateTime); } }
        public bool IsLogical { get { return this.Type == typeof(bool); } }
        /// <summary>
        /// RightJustified starts false because the constructor never sets it.
        /// </summary>
        public bool RightJustified { get; set; }
        public ColumnFormatting Formatting { get; set; }
    }



}
namespace TeltaTro.MelsaNex.DataAccess
{
    /// <summary>
    /// Only the indexers, Count, Add, Contains and IndexOf do work here; Insert, Remove, RemoveAt,
    /// Clear, CopyTo and the setters throw NotSupportedException. T is a reference type, so a null
    /// from the cache can stand for a miss.
    /// </summary>
    public class VirtualCollection<T> : IDisposable, IList<T>, IList, INotifyCollectionChanged
        where T : class
  {
        private bool _disposed = false;
        /// <summary>
        /// -1 means the count has not been read yet; the Count getter loads it from the provider on
        /// first use.
        /// </summary>
        private int _count = -1;
        private Interop.IDataCache<T> _rowCache = null;
        /// <summary>
        /// Holds only the most recent enumerator, so GetEnumerator can dispose it before handing
        /// out a new one.
        /// </summary>
        private IEnumerator<T> _enumerator = null;
        /// <summary>
        /// The handler is attached before the cache is built; a null provider fails at the
        /// subscription with NullReferenceException.
        /// </summary>
        public VirtualCollection(Interop.IDataGridProvider<T> dataProvider)
        {
            DataProvider = dataProvider;
            DataProvider.PropertyChanged += DataProvider_PropertyChanged;
            _enumerator = null;
            // Live tables get a LiveDataCache and all others a DataCache, and both are given the
            // same provider.
            _rowCache = dataProvider.IsLiveTable ? new Interop.LiveDataCache<T>(dataProvider) as Interop.IDataCache<T> : new Interop.DataCache<T>(dataProvider);
        }
        /// <summary>
        /// The finalizer path only marks the object disposed; unsubscribing and disposing the cache
        /// happen only through an explicit Dispose.
        /// </summary>
        ~VirtualCollection()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. Afterwards DataProvider and
        /// _rowCache are null, so the collection must not be read or refreshed again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {//Dispose Managed assets
                    // Detaching first drops the provider's reference to this collection through
                    // the handler before the provider reference itself is cleared.
                    DataProvider.PropertyChanged -= DataProvider_PropertyChanged;
                    DataProvider = null;
                    if (_rowCache != null)
                    {
                        _rowCache.Dispose();
                        _rowCache = null;
                    }

                    if (_enumerator != null)
                    {
                        _enumerator.Dispose();
                        _enumerator = null;
                    }
                }

                _disposed = true;
            }
        }
        #region PropertyChanged
        //this method recieves the data updated from the DataProvider;
        //it's thus translating it into a CollectionChanged notification
        private void DataProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Count", "AddRow" and "UpdateRow" are handled; any other property name is
            // ignored.
            switch (e.PropertyName)
            {
                case "Count":
                    // A count change only reloads _count and raises no CollectionChanged.
                    LoadCount();
                    break;
                case "AddRow":
                    LoadCount();
                    // The count is reloaded first so that Count - 1 points at the new last row;
                    // going from 10 to 11 rows fetches index 10.
                    var row = DataProvider.Fetch(Count - 1);
                    if (row != null)
                    {
                        // The Add event carries no index. Consumers are notified before the cache
                        // gets the same arguments.
                        NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, row);
                        if (CollectionChanged != null) CollectionChanged(this, args);
                        _rowCache.CollectionChanged(this, args);
                    }

                    break;
                case "UpdateRow":
                    LoadCount();
                    // Arguments that are not RowChangedEventArgs do nothing beyond the count
                    // reload above.
                    VirtualCollection<T>.RowChangedEventArgs ruv = e as VirtualCollection<T>.RowChangedEventArgs;
                    if (ruv != null)
                    {
                        // A record id of zero or more targets a single row; a negative id sends a
                        // full Reset below.
                        if (ruv.ID >= 0)
                        {
                            // A negative index means the record is not in the current view, so
                            // UiRow stays null and no event is raised.
                            int _currentRow = DataProvider.IndexFromRecordId(ruv.ID);
                            // Reading through this[...] returns the instance the cache and the UI
                            // already hold, while the Fetch below returns a separate fresh copy to
                            // compare against.
                            var UiRow = _currentRow < 0 ? default(T) : this[_currentRow];
                            if (UiRow != null)
                            {
                                var crowClone = DataProvider.Fetch(_currentRow);
                                // If this row has the same UI concept, then we'll just notify 
                                // replace that row (Please note this will happen for the most 
                                //part even if the row existed in the IDataCache. So we should
                                //not be doing an invalidation of the entire cache for every update row
                                // call (perf issue ).
                                // On the other hand if the row has changed, then we'll tell consumer to reset
                                // the entire cache, and on next request data cache will invalidate entire cache
                                //on contiguity, and recapture the information...

                                if (DataProvider.UpdateRowAttributes(UiRow, crowClone))
                                {
                                    // Old and new item are the same object at the same index, so
                                    // bound views redraw that one row; the cache is not notified
                                    // on this path.
                                    NotifyCollectionChangedEventArgs arg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, UiRow, UiRow, _currentRow);
                                    // Notify consumer of the event. 
                                    if (CollectionChanged != null) CollectionChanged(this, arg);
                                }
                                else
                                {
                                    // A Reset goes to consumers and to the cache, so both drop
                                    // what they hold for the table.
                                    NotifyCollectionChangedEventArgs arg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                                    // Notify consumer of the event. 
                                    if (CollectionChanged != null) CollectionChanged(this, arg);
                                    _rowCache.CollectionChanged(this, arg);
                                }
                             
                                // The fresh copy is disposed once the comparison is done, when its
                                // type supports it; UiRow is kept.
                                if (crowClone is IDisposable)
                                {
                                    (crowClone as IDisposable).Dispose();
                                    crowClone = default(T);
                                }
                            }
                        }
                        else
                        {
                            // A negative id resets the whole view and cache in the same order as
                            // the single-row Reset.
                            NotifyCollectionChangedEventArgs arg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset); ;
                            if (CollectionChanged != null) CollectionChanged(this, arg);
                            _rowCache.CollectionChanged(this, arg);
                        }
                    }
                    break;
            }
        }

        #endregion
   #region IList
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public Interop.IDataGridProvider<T> DataProvider { get; private set; }

        /// <summary>
        /// Number of rows in the Table/Collection
        /// </summary>
        public int Count
        {
            get
            {
                // Later reads return the stored value until LoadCount runs again from the event
                // handler or Add changes it.
                if (_count == -1)
                    this.LoadCount();
                return _count;
            }
            protected set { _count = value; }
        }

        public T this[int index]
        {
            // The UI implicitly calls this method and passes along the index.
            // Its then up to us to return an instance of the object at the appropriate position in our collection
            // In .NET we'd normally return an object in a List for this position, but here we want to fetch it from
            // our datasource and then generate a T object to return
            get
            {
                // A null from the cache counts as a miss; the row is then fetched from the
                // provider and stored under the same index.
                T ret = _rowCache.GetValue(index);
                if (ret == null)
                {
                    ret = DataProvider.Fetch(index);
                    try
                    {
                        _rowCache.Add(index, ret);
                    }
                    catch (ArgumentException)
                    {
                        //The data already exists in the cache. Calling GetValue has probably
                        //forced a whole page onto the cache. So return the cached row instead
                        ret = _rowCache.GetValue(index);
                    }
                }
                return ret;
            }
            set
            {
                // Rows come from the provider, so writing through either indexer is not supported.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each call disposes the previous enumerator, which nulls its collection reference.
        /// Overlapping enumerations are therefore not supported, and an older enumerator throws on
        /// its next MoveNext.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            if (_enumerator != null)
                _enumerator.Dispose();
            _enumerator = new VirtualizingEnumerator<T>(this);
            return _enumerator;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The item is ignored and only the count grows. With Count at 5, the getter returns 5, the
        /// setter stores 6, and Add returns 5.
        /// </summary>
        public int Add(T item)
        {
            // This method is normally used to add an item to a collection of T objects
            // However in this case since we are using an IList to display the data in our grid
            // we don't care adding stuff to our collection, so we just return the index
            // of where the item would be
            Count += 1;
            return Count - 1;
        }
        /// <summary>
        /// A value that is not a T raises InvalidCastException here, unlike IList.IndexOf, which
        /// returns -1.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            return Add((T)value);
        }
        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains((T)value);
        }
        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        int System.Collections.IList.IndexOf(object value)
        {
            if (value is T)
                return IndexOf((T)value);
            else
                return -1;
        }
        /// <summary>
        /// The provider's index is accepted only below the current Count; with Count 10, a provider
        /// result of 10 is reported as -1, just like "not found".
        /// </summary>
        public int  IndexOf(T item)
        {
            int ret = DataProvider.IndexOf(item);
            if (ret >= Count)
                return -1;
            return ret;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The cast runs before Insert, so a wrong type raises InvalidCastException rather than
        /// NotSupportedException.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException();
        }
        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        #endregion
        /// <summary>
        /// SyncRoot is the collection itself.
        /// </summary>
        public object SyncRoot { get { return this; } }
        public bool IsSynchronized { get { return false; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }

        /// <summary>
        /// The UpdateRow branch acts only on this type; ID is the provider's record id, and a
        /// negative value requests a full reset.
        /// </summary>
        public class RowChangedEventArgs : PropertyChangedEventArgs
        {
            public int ID { get; set; }
            public RowChangedEventArgs(string propertyName, int id) : base(propertyName) { ID = id; }
        }
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }
        /// <summary>
        /// This overwrites _count with the provider's count and discards any increments made by
        /// Add.
        /// </summary>
        protected void LoadCount()
        {
            Count = FetchCount();
        }
        protected int FetchCount()
        {
            return DataProvider.Count;
        }

        /// <summary>
        /// LimitCacheSize and the Refresh methods below only pass their arguments on to the row
        /// cache.
        /// </summary>
        public void LimitCacheSize(bool b)
        {
            _rowCache.IsCacheSizeLimited = b;
        }
        /// <summary>
        /// The visible window lets the cache refresh just the rows on screen, and
        /// visibleColumnsChanged is passed through with it.
        /// </summary>
        public void RefreshVisible(int firstVisibleRowIndex, int numVisibleRows, bool visibleColumnsChanged)
        {
            _rowCache.Refresh(firstVisibleRowIndex, numVisibleRows, visibleColumnsChanged);
        }
        public void Refresh(int rowIndex)
        {
            _rowCache.Refresh(rowIndex);
        }
        public void RefreshAll()
        {
            _rowCache.RefreshAll();
        }
    }
}
namespace TeltaTro.MelsaNex.DataAccess
{
    using System.Collections.Generic;
    /// <summary>
    /// This class will enumerate a VirtualCollection<T> obj
    /// </summary>
    internal class VirtualizingEnumerator<T> : IEnumerator<T>
        where T : class
    {
        private bool _disposed = false;
        /// <summary>
        /// -1 is the position before the first row, where Current returns null.
        /// </summary>
        private int _currentIndex = -1;
        /// <summary>
        /// Cleared by Dispose, so a disposed enumerator throws on MoveNext or on Current after a
        /// successful MoveNext.
        /// </summary>
        private VirtualCollection<T> _collection = null;

        /// <summary>
        /// Constructor for a VirtualizingEnumerator
        /// </summary>
        public VirtualizingEnumerator(VirtualCollection<T> collection)
        {
            _collection = collection;
        }

        ~VirtualizingEnumerator()
        {
            Dispose(false);
        }
        /// <summary>
        /// This method returns a collection element
        /// </summary>
        public T Current
        {
            get
            {
                // Every read goes through the collection indexer, so each access can hit the cache
                // or the provider.
                if (_currentIndex >= 0)
                    return _collection[_currentIndex];
                else
                    return default(T);
            }
        }

        /// <summary>
        /// This method returns a collection element 
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }

        public bool MoveNext()
        {
            // Count is read again on every step, so rows added during enumeration extend it. With
            // Count 3 the index goes 0, 1, 2, each returning true, and the next call returns
            // false.
            if (_currentIndex < (_collection.Count - 1))
            {
                this._currentIndex++;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            this._currentIndex = -1;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the collection reference is released; the finalizer path does the same.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _collection = null;
                _disposed = true;
            }
        }
    }
  }
namespace TeltaTro.MelsaNex.Controllers
{
    using TeltaTro.MelsaNex.Utilities;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Raises PropertyChanged for "CurrentTool" only when the new value differs from the previous
    /// one, so assigning the same tool again is silent.
    /// </summary>
    public class CursorBinder : INotifyPropertyChanged
    {
        private MelsaNexTool _currentTool;
        public MelsaNexTool CurrentTool
        {
            get
            {
                return this._currentTool;
            }
            set
            {
                var prev = this._currentTool;
                this._currentTool = value;
                if (this._currentTool != prev) OnPropertyChanged("CurrentTool");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

    }
}
namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Holds one column filter: up to two comparisons of the column against constants, joined by
    /// "or" or "and", plus public and internal condition strings that may be rebuilt for a renamed
    /// column.
    /// </summary>
    public class FilterItem
    {
        public FilterItem(
            string originalExpression,
            string colExpression,
            string originalColumnName,
            string columnName,
            string publicCondition,
            string internalCondition,
            int firstOperator,
            string firstConstant,
            int secondOperator,
            string secondConstant,
            bool bCombineWithOr)
        {
            // The names, conditions, operators and constants are all stored before the rewrites
            // below, which build text from them.
            Expression = originalExpression;
            ColExpression = colExpression;
            OriginalColumnName = originalColumnName;
            ColumnName = columnName;

            InternalCondition = internalCondition;
            PublicCondition = publicCondition;

            FirstOperator = firstOperator;
            FirstConstant = firstConstant;
            SecondOperator = secondOperator;
            SecondConstant = secondConstant;
            CombineWithOr = bCombineWithOr;

            // Apply the new name when we regenerate the string
            if (!Expression.Equals(ColumnName, StringComparison.OrdinalIgnoreCase))
                if (internalCondition.ToLower().Contains(columnName.ToLower()))
                    InternalCondition = GetConditionWithNewColumnName(originalExpression);
            // The first check compares Expression with ColumnName and rewrites InternalCondition
            // using Expression; this one compares Expression with ColExpression and rewrites
            // PublicCondition using ColExpression. Each rewrite happens only if the existing
            // condition contains columnName, ignoring case. With Expression "Price*2", ColumnName
            // "Price", operator 25 and constant "5", the internal condition becomes " (Price*2 >
            // 5) ".
            if (!Expression.Equals(ColExpression, StringComparison.OrdinalIgnoreCase))
                if (publicCondition.ToLower().Contains(columnName.ToLower()))
                    PublicCondition = GetConditionWithNewColumnName(ColExpression);
        }

        /// <summary>
        /// A null name returns null. A SecondOperator of 0 means one comparison only. With
        /// operators 23 and 22, constants "1" and "9" and "and", the result is " (X &gt;= 1 and X
        /// &lt;= 9) ".
        /// </summary>
        public string GetConditionWithNewColumnName(
            string newColumnName)
        {
            if (newColumnName == null)
                return null;

            string colString = string.Format(" ({0} {1} {2}",
                newColumnName,
                GetFilterTokenText(FirstOperator),
                FirstConstant);

            if (SecondOperator != 0)
            {
                colString += CombineWithOr ? " or " : " and ";
                colString += string.Format("{0} {1} {2}) ",
                     newColumnName,
                     GetFilterTokenText(SecondOperator),
                     SecondConstant);
            }
            else
                colString += ") ";

            return colString;
        }

        /// <summary>
        /// Parse operator
        /// </summary>
        private string GetFilterTokenText(int tokenNum)
        {

            // Any code not listed, 0 included, gives empty text, which leaves two spaces between
            // the column and the constant in the condition.
            string tokenText = null;
            switch (tokenNum)
            {
                case 20: tokenText = "="; break;
                case 21: tokenText = "<>"; break;
                case 22: tokenText = "<="; break;
                case 23: tokenText = ">="; break;
                case 24: tokenText = "<"; break;
                case 25: tokenText = ">"; break;
                case 36: tokenText = "like"; break;
                // Negating the "like" code selects the negated form.
                case -36: tokenText = "not like"; break;
                default: tokenText = string.Empty; break;
            }
            return tokenText;
        }

        public string ColExpression { get; private set; }
        public string Expression { get; private set; }
        public string OriginalColumnName { get; private set; }
        public string ColumnName { get; private set; }
        public string PublicCondition { get; private set; }
        public string InternalCondition { get; private set; }
        /// <summary>
        /// Operators and constants can be changed after construction, but the condition strings are
        /// not rebuilt when they are.
        /// </summary>
        public int FirstOperator { get; set; }
        public string FirstConstant { get; set; }
        public int SecondOperator { get; set; }
        public string SecondConstant { get; set; }
        public bool CombineWithOr { get; set; }
    }

    /// <summary>
    /// Keeps filters in insertion order; every lookup matches on Expression, ignoring case, and
    /// returns the first match.
    /// </summary>
    public class FilterItems
    {
        #region Public Methods

        public FilterItems()
        {
            Filters = new List<FilterItem>();
        }

        /// <summary>
        /// Copies each filter through AddFilter, so the new list shares no FilterItem objects with
        /// items; a null items throws.
        /// </summary>
        public FilterItems(FilterItems items)
        {
            Filters = new List<FilterItem>();

            foreach (FilterItem filter in items.Filters)
                AddFilter(filter);
        }

        /// <summary>
        /// A new FilterItem is built from the given one's fields, so the constructor's rename logic
        /// runs again on the copied conditions. Duplicates are not checked, and the lookups then
        /// find only the first.
        /// </summary>
        public void AddFilter(FilterItem filter)
        {
            FilterItem newFilter = new FilterItem(
                filter.Expression,
                filter.ColExpression,
                filter.OriginalColumnName,
                filter.ColumnName,
                filter.PublicCondition,
                filter.InternalCondition,
                filter.FirstOperator,
                filter.FirstConstant,
                filter.SecondOperator,
                filter.SecondConstant,
                filter.CombineWithOr);

            Filters.Add(newFilter);
        }

        public bool RemoveFilter(FilterItem filter)
        {
            // Removal is by Expression, not by reference, so the filter removed can be a different
            // object with the same expression; a null filter returns false.
            return (filter != null) ? RemoveFilter(filter.Expression) : false;
        }

        public bool RemoveFilter(string columnExpression)
        {
            // Only the first match is removed, and the method returns straight away, so the list
            // never changes while the loop is still running.
            for (int i = 0; i < Count; i++)
            {
                FilterItem filter = Filters[i];
                if (filter.Expression.Equals(columnExpression, StringComparison.OrdinalIgnoreCase))
                {
                    Filters.Remove(filter);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if a filter (case insensitive) with the same
        /// column expression exists
        /// </summary>
        public bool HasFilter(string columnExpression)
        {
            // A null columnExpression never matches, because the comparing Equals returns false
            // for null.
            bool bHasFilter = false;
            foreach (var filter in Filters)
            {
                if (filter.Expression.Equals(columnExpression, StringComparison.OrdinalIgnoreCase))
                {
                    bHasFilter = true;
                    break;
                }
            }
            return bHasFilter;
        }
        /// <summary>
        /// Gets a matched filter item if there is one
        /// </summary>
        public FilterItem GetFilter(string columnExpression)
        {
            // Returns the first filter whose Expression matches, or null when none does.
            FilterItem matchedFilter = null;
            foreach (var filter in Filters)
            {
                if (filter.Expression.Equals(columnExpression, StringComparison.OrdinalIgnoreCase))
                {
                    matchedFilter = filter;
                    break;
                }
            }
            return matchedFilter;
        }

        /// <summary>
        /// Filters is a public List, so callers can also add to it directly, which skips the copy
        /// that AddFilter makes.
        /// </summary>
        public void Clear()
        {
            Filters.Clear();
        }
        #endregion

        #region Public Properties
        /// <summary> gets list of FilterItems </summary>
        public List<FilterItem> Filters { get; private set; }

        /// <summary> gets count of FilterItems </summary>
        public int Count { get { return Filters.Count; } }
        #endregion
    }
}
