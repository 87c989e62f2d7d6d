/*
 * Keeps a static map from data grid window handles to DataGridProvider instances, and each
 * instance serves rows, index conversions, row binding state and change notifications to its grid.
 * RegisterDataGridWindow, GetDataGridProvider, UnregisterDataGridWindow and UnregisterAll manage
 * the map. Instances convert between zero-based grid indices and one-based record ids, either
 * directly or through a key list in Module1. Notifications go out through PropertyChanged; while
 * DeferUpdates is on, a full-refresh notification with id -1 is held back and fired when deferral
 * ends. Row edits arrive in TeltaTroRowChanged as "rowid<separator>value" property names and are
 * passed to Update. EventBroker table-saved events reset the key list.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TeltaTro;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Interop;
using __miretain = System.Collections;
using __mbretain = System.Collections.Generic;
using __mcretain = System.ComponentModel;
namespace TeltaTro.MelsaNex.Interop
{
    public partial class DataGridProvider : IDataGridProvider<TeltaTroRow>
    {
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Keyed by the window handle converted to IntPtr. Dictionary.Add throws ArgumentException
        /// if the same window is registered twice without being unregistered first.
        /// </summary>
        private static Dictionary<IntPtr, DataGridProvider> _windowDataProviderMap = null;
        /// <summary>
        /// One-element buffer for String.Split, filled lazily from TeltaTroRow.SeperatorChar on the
        /// first row change, while its slot still holds '\0'.
        /// </summary>
        private static char[] _separator = new char[1];
        private long _windowId;
        private ulong _hDataGridDoc;
        private ulong _hTable;
        private bool _isLive;
        private bool _deferUpdates;
        private int _deferUpdateId;
        private bool _baseTableNeedsKeyList;
        private bool _usingKeyList;
        private EventBroker _eventBroker;
        /// <summary>
        /// Sentinel stored in _deferUpdateId to mean that no deferred update is pending.
        /// </summary>
        private static int NO_UPDATES = -100;

        public static void RegisterDataGridWindow(long win, ulong hDataGridDoc)
        {
            IntPtr ptr;
            DataGridProvider provider = new DataGridProvider(win, hDataGridDoc);
#pragma warning disable 618
            ptr = (IntPtr) win;
#pragma warning restore 618
            _windowDataProviderMap.Add(ptr, provider);
        }

        public static void UnregisterDataGridWindow(long win)
        {
            if (_windowDataProviderMap != null)
            {
                IntPtr ptr;
#pragma warning disable 618
                // Windows that are not in the map are ignored.
                if (_windowDataProviderMap.ContainsKey((IntPtr) win))
                {
#pragma warning disable 618
                    ptr = (IntPtr) win;
#pragma warning restore 618
                    _windowDataProviderMap.Remove(ptr);
                }
#pragma warning restore 618
            }
        }

        public static IDataGridProvider<TeltaTroRow> GetDataGridProvider(long win)
        {
            if (_windowDataProviderMap != null)
            {
                IntPtr ptr;
#pragma warning disable 618
                // Returns null for a window that is not registered, and for every window after
                // UnregisterAll.
                if (_windowDataProviderMap.ContainsKey((IntPtr) win))
                {
#pragma warning disable 618
                    ptr = (IntPtr) win;
#pragma warning restore 618
                    return _windowDataProviderMap[ptr];
                }
#pragma warning restore 618
            }
            return null;
        }

        /// <summary>
        /// Disposes each provider that implements IDisposable, then clears the map and sets it to
        /// null. After this, lookups return null and unregistering does nothing.
        /// </summary>
        public static void UnregisterAll()
        {
            if (_windowDataProviderMap != null)
            {
                using (Dictionary<IntPtr, DataGridProvider>.Enumerator enumerator = _windowDataProviderMap.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<IntPtr, DataGridProvider> entry = enumerator.Current;
                        IDisposable valueAsIDisposable = entry.Value as IDisposable;
                        if (valueAsIDisposable != null)
                        {
                            valueAsIDisposable.Dispose();
                        }
                    }
                }
                _windowDataProviderMap.Clear();
                IDisposable disposable = _windowDataProviderMap as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                _windowDataProviderMap = null;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose each
            // other's changes to the delegate chain.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._propertyChanged = (PropertyChangedEventHandler) Delegate.Combine(this._propertyChanged, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._propertyChanged = (PropertyChangedEventHandler) Delegate.Remove(this._propertyChanged, value);
            }
        }

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copied to a local first, so a handler removed at the same moment cannot leave a null
            // delegate to be invoked.
            PropertyChangedEventHandler propertyChanged = this._propertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Without a key list, the record id is index + 1; for example, index 0 gives record 1.
        /// With a key list, Module1.dsu looks up position index + 1. If it returns -1 at the last
        /// index, Count is used instead; for example, with Count 10, index 9 gives 10.
        /// </summary>
        public virtual int RecordIdFromIndex(int index)
        {
            if (!this._usingKeyList)
            {
                return index + 1;
            }
            unsafe
            {
                int recordId = Module1.dsu(this.GetKeyList(), index + 1);
                if ((recordId == -1) && (this.Count - 1 == index))
                {
                    recordId = this.Count;
                }
                return recordId;
            }
        }

        /// <summary>
        /// The inverse of RecordIdFromIndex. Without a key list, rowid 5 gives index 4. With a key
        /// list, the dsw result is decremented only when positive, so 0 or a negative result is
        /// returned unchanged.
        /// </summary>
        public virtual int IndexFromRecordId(int rowid)
        {
            if (!this._usingKeyList)
            {
                return (rowid - 1);
            }
            unsafe
            {
                int index = Module1.dsw(this.GetKeyList(), rowid);
                if (index > 0)
                {
                    index--;
                }
                return index;
            }
        }

        /// <summary>
        /// A null row maps to index 0, which is the same as the first row.
        /// </summary>
        public virtual int IndexOf(TeltaTroRow miRow)
        {
            int rowIndex;
            if ((null != miRow))
            {
                rowIndex = miRow.BrowserRowIndex;
            }
            else
            {
                rowIndex = 0;
            }

            return rowIndex;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UpdateRowAttributes(TeltaTroRow rowDest, TeltaTroRow rowSrc)
        {
            bool attributes = false;
            if (rowDest != null)
            {
                attributes = rowDest.UpdateAttributes(rowSrc);
            }
            return attributes;
        }

        public virtual bool IsLiveTable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isLive;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsBound(TeltaTroRow miRow)
        {
            if (miRow == null)
            {
                return false;
            }
            return ((IBindingState) miRow).IsBound;
        }

        /// <summary>
        /// Fetches a fresh row at index and copies its attributes into the caller's item. An
        /// invalid fetched row raises the full-refresh notification (-1) instead, which may be
        /// deferred. The fetched row is disposed afterwards either way.
        /// </summary>
        public virtual void UpdateItem(int index, ref TeltaTroRow item)
        {
            if (item != null)
            {
                TeltaTroRow row = this.Fetch(index);
                if (!row.IsValid)
                {
#pragma warning disable 618
                    this.FirePropertyChanged("UpdateRow", -1);
#pragma warning restore 618
                }
                else if (row != null)
                {
                    item.UpdateAttributes(row);
                }
                if (row != null)
                {
                    row.Dispose();
                }
            }
        }

        /// <summary>
        /// The reference is passed by ref but never replaced; only the row's IsStale flag changes.
        /// </summary>
        public virtual void SetStale(ref TeltaTroRow miRow, [MarshalAs(UnmanagedType.U1)] bool isStale)
        {
            TeltaTroRow row = miRow;
            if (row != null)
            {
                ((IBindingState) row).IsStale = isStale;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsStale(TeltaTroRow miRow)
        {
            if (miRow == null)
            {
                return false;
            }
            return ((IBindingState) miRow).IsStale;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInEdit(TeltaTroRow miRow)
        {
            if (miRow == null)
            {
                return false;
            }
            return ((IBindingState) miRow).IsInEdit;
        }

        public virtual bool DeferUpdates
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._deferUpdates;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Turning deferral on increments Module1.nProcessingUpdateEvent once. Repeated
                // true assignments do nothing, so the counter goes back down by exactly one when
                // deferral ends.
                if (value)
                {
                    if (!this._deferUpdates)
                    {
                        this._deferUpdates = true;
                        Module1.nProcessingUpdateEvent = (char) (Module1.nProcessingUpdateEvent + '\x0001');
                    }
                }
                else if (this._deferUpdates)
                {
                    this._deferUpdates = false;
                    // Adding '\xffff' to a char wraps around and subtracts one; for example, 1 +
                    // 0xFFFF = 0x10000, which becomes 0 when cast to char.
                    Module1.nProcessingUpdateEvent = (char) (Module1.nProcessingUpdateEvent + '\xffff');
                    // A pending notification is fired once, and then the marker is reset so it
                    // cannot fire again.
                    int deferUpdateId = this._deferUpdateId;
                    if (deferUpdateId != NO_UPDATES)
                    {
                        this.FirePropertyChanged("UpdateRow", deferUpdateId);
                        this._deferUpdateId = NO_UPDATES;
                    }
                }
            }
        }

        public virtual UIntPtr GetDataGridDocHandle()
        {
#pragma warning disable 618
            var pHDataGridDoc = (UIntPtr) this._hDataGridDoc;
#pragma warning restore 618
            return pHDataGridDoc;
        }

        public virtual void Deinitialize()
        {
            this.UnsubscribeEvents();
        }

        protected void FirePropertyChanged(string changedProperty, int ID)
        {
            // Only "UpdateRow" with id -1 is held back during deferral; every other property or id
            // fires at once. So in the code here, _deferUpdateId is only ever NO_UPDATES or -1.
            if (this._deferUpdates && (changedProperty.Equals("UpdateRow") && (ID == -1)))
            {
                this._deferUpdateId = -1;
            }
            else
            {
                this.raise_PropertyChanged(this, new VirtualCollection<TeltaTroRow>.RowChangedEventArgs(changedProperty, ID));
            }
        }

        protected void FirePropertyChanged(string changedProperty)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(changedProperty));
        }

        /// <summary>
        /// Maps a byte type code to a CLR type. Codes in the long empty case group, and codes not
        /// listed at all, return null.
        /// </summary>
        private Type GetTypeCode(byte mimbType)
        {
            Type type = null;
            switch (mimbType)
            {
                case 0:
                case 1:
                case 7:
                case 10:
                case 0x10:
                    type = typeof(string);
                    break;

                case 2:
                    type = typeof(decimal);
                    break;

                case 3:
                case 0x29:
                case 0x2a:
                    type = typeof(int);
                    break;

                case 4:
                    type = typeof(short);
                    break;

                case 5:
                case 0x25:
                case 0x26:
                    type = typeof(DateTime);
                    break;

                case 6:
                    type = typeof(bool);
                    break;

                case 8:
                    type = typeof(double);
                    break;

                case 9:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 0x11:
                case 0x12:
                case 0x13:
                case 20:
                case 0x15:
                case 0x16:
                case 0x17:
                case 0x18:
                case 0x19:
                case 0x1a:
                case 0x1b:
                case 0x1c:
                case 0x1d:
                case 30:
                case 0x1f:
                case 0x20:
                case 0x21:
                case 0x22:
                case 0x23:
                case 0x24:
                    break;

                case 0x27:
                    type = typeof(long);
                    break;

                case 0x28:
                    // The type for code 0x28 depends on Module1.CheckIntPtrTypeIsLargeInt: a
                    // nonzero result gives long, and zero gives int.
                    if (Module1.CheckIntPtrTypeIsLargeInt() != 0)
                    {
                        type = typeof(long);
                    }
                    else
                    {
                        type = typeof(int);
                    }
                    break;
            }
            return type;
        }

        private ulong GetTableHandle()
        {
            return this._hTable;
        }

        private void TeltaTroRowChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_separator[0] == '\0')
            {
                _separator[0] = TeltaTroRow.SeperatorChar[0];
            }
            // Splitting with a count of 2 keeps any later separators inside the value, so
            // "12<separator>a<separator>b" gives "12" and "a<separator>b". Names without a
            // separator are ignored.
            string[] parts = e.PropertyName.Split(_separator, 2);
            if (parts.Length == 2)
            {
                // int.Parse throws FormatException if the text before the separator is not an
                // integer.
                int rowid = int.Parse(parts[0]);
                TeltaTroRow row = (TeltaTroRow) sender;
                if ((null != row) && !this.Update(row.RowId, rowid, parts[1]))
                {
                    // When Update rejects the change, OperationCanceledException propagates back
                    // to the code that raised the row's PropertyChanged.
                    throw new OperationCanceledException();
                }
            }
        }

        private void EventBroker_TableSaved(object sender, TableEventArgs e)
        {
            // Only reacts when the saved table's handle matches this provider's table, and only
            // providers using a key list reset.
            if (InteropUtility.TableAliasToHandle(e.GetTableAlias()) == this._hTable)
            {
                if (this._usingKeyList)
                {
                    this.Reset();
                }
            }
        }

        private void SubscribeEvents()
        {
            // Must be balanced by UnsubscribeEvents, which Deinitialize calls. Removal works with
            // new delegate instances because delegate equality compares the target and the method.
            this._eventBroker.TableSaved += new TableEventHandler(this.EventBroker_TableSaved);
            this._eventBroker.MultipleTablesSaved += new MultipleTablesSavedEventHandler(this.EventBroker_MultipleTablesSaved);
        }

        private void UnsubscribeEvents()
        {
            this._eventBroker.TableSaved -= new TableEventHandler(this.EventBroker_TableSaved);
            this._eventBroker.MultipleTablesSaved -= new MultipleTablesSavedEventHandler(this.EventBroker_MultipleTablesSaved);
        }
    }
}
