using System;
using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.MelsaNex.DataAccess;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The half of DataGridProvider that reads the browser's rows and columns from the core's
    /// browse document (hDataGridDoc), and hands the grid's edits, selections, new records and
    /// clicks back to it.
    /// </summary>
    public partial class DataGridProvider
    {
        private List<TeltaTroColumn> _columns;
        private bool _isReadOnly;

        public DataGridProvider(long win, ulong hDataGridDoc)
        {
            if (_windowDataProviderMap == null)
            {
                _windowDataProviderMap = new Dictionary<IntPtr, DataGridProvider>();
            }
            _windowId = win;
            _hDataGridDoc = hDataGridDoc;
            _hTable = Module1.browse_table(hDataGridDoc);
            _isLive = Module1.browse_is_live(hDataGridDoc) != 0;
            _deferUpdates = false;
            _deferUpdateId = NO_UPDATES;
            unsafe
            {
                _baseTableNeedsKeyList = GetKeyList() != null;
            }
            _usingKeyList = _baseTableNeedsKeyList;
            _eventBroker = EventBroker.GetEventBroker();
            SubscribeEvents();
        }

        public virtual int Count
        {
            get { return Module1.browse_row_count(_hDataGridDoc); }
        }

        public virtual int ColumnsCount
        {
            get { return Columns.Count; }
        }

        /// <summary>The browser's columns, read from the core once and again after a change.</summary>
        public virtual IList<TeltaTroColumn> Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new List<TeltaTroColumn>();
                    int count = Module1.browse_column_count(_hDataGridDoc);
                    for (int i = 0; i < count; i++)
                    {
                        _columns.Add(ReadColumn(i));
                    }
                }
                return _columns;
            }
        }

        /// <summary>
        /// The row at index: its record id, one value per column, and whether the record could be
        /// read (a deleted record cannot). Edits of its cells come back through TeltaTroRowChanged.
        /// </summary>
        public virtual TeltaTroRow Fetch(int index)
        {
            IList<TeltaTroColumn> columns = Columns;
            TeltaTroRow row = new TeltaTroRow(columns.Count);
            row.BrowserRowIndex = index;
            row.RowId = RecordIdFromIndex(index);
            bool isValid = true;
            unsafe
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    short type = 0;
                    int width = 0;
                    int decplaces = 0;
                    GetFieldMetadata(i, ref type, ref width, ref decplaces);
                    ALLTYPE value = default(ALLTYPE);
                    if (Module1.browse_get_value(_hDataGridDoc, row.RowId, i, &value) == 0)
                    {
                        isValid = false;
                    }
                    row.Add(new AlltypeWrapper(&value, decplaces));
                    Module1.FreeAlltype(&value);
                }
            }
            row.IsValid = isValid;
            row.PropertyChanged += TeltaTroRowChanged;
            return row;
        }

        /// <summary>
        /// The row index after (or before) start; past the last (or first) row it wraps round when
        /// bWrap is set, else gives -1.
        /// </summary>
        public virtual int FetchNext(int start, bool bForward, bool bWrap)
        {
            int count = Count;
            int next = bForward ? start + 1 : start - 1;
            if (next >= count || next < 0)
            {
                if (!bWrap || count == 0)
                {
                    return -1;
                }
                next = bForward ? 0 : count - 1;
            }
            return next;
        }

        public virtual void UpdateColumnsOrder(int oldIndex, int newIndex)
        {
            Module1.browse_move_column(_hDataGridDoc, oldIndex, newIndex);
            _columns = null;
        }

        /// <summary>
        /// Selects (or unselects) the records first to last in the core, then tells it the
        /// browser's selection changed.
        /// </summary>
        public virtual void FireSelectionChanged(int first, int last, bool bSelecting, bool bUnselectPrev)
        {
            Module1.browse_select_records(_hDataGridDoc, first, last, (short)(bSelecting ? 1 : 0), (short)(bUnselectPrev ? 1 : 0));
            InteropDataGrid.FireSelectionChanged(_windowId, _hDataGridDoc, bUnselectPrev);
        }

        public virtual bool IsSelected(int rowId)
        {
            return Module1.browse_is_selected(_hDataGridDoc, rowId) != 0;
        }

        /// <summary>Whether the browser shows the selection itself.</summary>
        public virtual bool IsSelectionBased()
        {
            return _hTable != 0 && _hTable == InteropUtility.GetSelectionTable();
        }

        /// <summary>The core added a record: the grid gets a row more.</summary>
        public virtual void InsertRow()
        {
            FirePropertyChanged("AddRow");
        }

        /// <summary>The core changed record id (-1: records it cannot name): the grid reads it again.</summary>
        public virtual void UpdateRow(int id)
        {
            FirePropertyChanged("UpdateRow", id);
        }

        /// <summary>Asks the core for a new, blank record; it tells the browser when added (InsertRow).</summary>
        public virtual bool NewRow()
        {
            return Module1.browse_new_record(_hDataGridDoc) != 0;
        }

        public virtual bool DeleteSelection()
        {
            return Module1.browse_delete_selection(_hDataGridDoc) != 0;
        }

        /// <summary>The grid's font, which the core sizes the browser's rows and columns by.</summary>
        public virtual void NotifyFontInfo(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
        {
            unsafe
            {
                fixed (char* family = fontFamily)
                {
                    Module1.browse_font_info(_hDataGridDoc, family, size, (short)(bItalic ? 1 : 0), (short)(bBold ? 1 : 0), InteropUtility.ClrToNativeColor(fgColor));
                }
            }
        }

        /// <summary>A click on a cell, for the current tool (the info tool, a hotlink).</summary>
        public virtual bool HandleRecordChosen(TeltaTroRow row, int columnNumber)
        {
            return row != null && Module1.browse_record_chosen(_hDataGridDoc, row.RowId, columnNumber, 0) != 0;
        }

        public virtual bool HandleRecordDoubleClick(TeltaTroRow row, int columnNumber)
        {
            return row != null && Module1.browse_record_chosen(_hDataGridDoc, row.RowId, columnNumber, 1) != 0;
        }

        public virtual bool IsHyperlinkColumn(int columnNumber)
        {
            return Module1.browse_is_hyperlink_column(_hDataGridDoc, columnNumber) != 0;
        }

        public virtual bool IsReadOnlyColumn(int columnNumber)
        {
            return _isReadOnly || Module1.browse_is_read_only_column(_hDataGridDoc, columnNumber) != 0;
        }

        /// <summary>A read-only browser (one shown in a layout) does not beep at edits.</summary>
        public virtual bool BeepOnReadOnly
        {
            get { return !_isReadOnly; }
        }

        public virtual bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>The grid left the row it edited: the core ends the record's edit.</summary>
        public virtual void NotifyDoneEditing()
        {
            Module1.browse_done_editing(_hDataGridDoc);
        }

        /// <summary>The columns, the record order and all rows are read again.</summary>
        public virtual void Reset()
        {
            _columns = null;
            unsafe
            {
                _usingKeyList = _baseTableNeedsKeyList && GetKeyList() != null;
            }
            FirePropertyChanged("UpdateRow", -1);
        }

        public virtual bool GetFieldMetadata(int columnIndex, ref short type, ref int width, ref int decplaces)
        {
            unsafe
            {
                short fieldType = type;
                int fieldWidth = width;
                int fieldDecplaces = decplaces;
                if (Module1.browse_field_metadata(_hDataGridDoc, columnIndex, &fieldType, &fieldWidth, &fieldDecplaces) == 0)
                {
                    return false;
                }
                type = fieldType;
                width = fieldWidth;
                decplaces = fieldDecplaces;
                return true;
            }
        }

        /// <summary>The record ids in the browser's order; null where row n shows record n + 1.</summary>
        private unsafe keylist* GetKeyList()
        {
            return Module1.browse_keylist(_hDataGridDoc);
        }

        /// <summary>An edited cell's text (column, value) goes to the core; false when it refuses it.</summary>
        private bool Update(int rowId, int column, string value)
        {
            unsafe
            {
                fixed (char* text = value)
                {
                    return Module1.browse_set_value(_hDataGridDoc, rowId, column, text) != 0;
                }
            }
        }

        private void EventBroker_MultipleTablesSaved(object sender, MultipleTablesSavedEventArgs e)
        {
            if (_usingKeyList && Module1.table_list_contains(e.TableList, _hTable) != 0)
            {
                Reset();
            }
        }

        private TeltaTroColumn ReadColumn(int columnIndex)
        {
            short type = 0;
            int width = 0;
            int decplaces = 0;
            GetFieldMetadata(columnIndex, ref type, ref width, ref decplaces);
            string name;
            unsafe
            {
                char* columnName = Module1.browse_column_name(_hDataGridDoc, columnIndex);
                name = (columnName == null) ? null : new string(columnName);
            }
            if (string.IsNullOrEmpty(name))
            {
                name = string.Format("col{0}", columnIndex + 1);
            }
            Type columnType = GetTypeCode((byte)type);
            TeltaTroColumn column = new TeltaTroColumn(name, columnType);
            column.RightJustified = columnType != null && columnType != typeof(string) && columnType != typeof(bool) && columnType != typeof(DateTime);
            if (type == (short)e.MIColumnType.MITypeFloat)
            {
                column.Formatting = ColumnFormatting.FLOAT;
            }
            else if (type == (short)e.MIColumnType.MITypeLogical)
            {
                column.Formatting = ColumnFormatting.BYTE_BOOL_TRUTH;
            }
            else if (type == (short)e.MIColumnType.MITypeTime)
            {
                column.Formatting = ColumnFormatting.TIME;
            }
            else if (type == (short)e.MIColumnType.MITypeDate)
            {
                column.Formatting = ColumnFormatting.Date;
            }
            return column;
        }
    }
}
