using System;
using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of DataGridController that knows the browser's table: its columns' expressions, the
    /// hidden query that shows it sorted and filtered, the switch between that view and the table
    /// itself, the browser's menus and status, selection, font and colours.
    /// </summary>
    public abstract partial class DataGridController
    {
        private const int WM_RBUTTONDOWN = 0x0204;

        public IDataGridProvider<TeltaTroRow> GetDataProvider()
        {
            return _dataProvider;
        }

        /// <summary>
        /// The alias of the browser's own table (original), or of the table it shows now: the hidden
        /// query of its sort and filter, or the table itself.
        /// </summary>
        public unsafe string GetTheTableAlias(bool original)
        {
            char* alias = Module1.browse_table_alias((UInt64)_dataProvider.GetDataGridDocHandle(), (short)(original ? 1 : 0));
            return (alias == null) ? null : new string(alias);
        }

        /// <summary>
        /// The expression of the column named columnName (or colN, N counted from 1) in the
        /// browser's table, its original column name, and, for a column with an object width (the
        /// object column), the expression that sorts and filters it. Null for no such column.
        /// </summary>
        public string GetColumnExpression(string columnName, ref string originalColumnName, ref string objectExpression, ref bool hasObjectWidth)
        {
            return GetColumnExpression(FindColumnIndex(columnName), ref originalColumnName, ref objectExpression, ref hasObjectWidth);
        }

        public virtual string FormatEditString(string str, int columnIndex, bool formatToUI)
        {
            unsafe
            {
                fixed (char* text = str)
                {
                    char* formatted = Module1.browse_format_edit_string((UInt64)_dataProvider.GetDataGridDocHandle(), columnIndex, text, (short)(formatToUI ? 1 : 0));
                    return (formatted == null) ? str : new string(formatted);
                }
            }
        }

        /// <summary>
        /// Shows the hidden query that the sort and filter made (resultTable) in place of the one
        /// shown before, and records the sort and filter it applies.
        /// </summary>
        public void ShowSortFilterResult(QueryType queryType, SortItemRowCollection sortItems, FilterItems filterItems, string resultTable)
        {
            DropHiddenQuery();
            _hiddenQueryName = resultTable;
            ShowTable(resultTable);
            UpdateSortFilterHistory(queryType, sortItems, filterItems);
            _toggleOffMode = false;
            _isEditedSinceLastSortFilter = false;
            RefrehReapplyButton();
            ShowSortIcons();
            ShowFilterIcons();
        }

        /// <summary>
        /// Shows the browser's own table again and drops the hidden query; clearHistory forgets the
        /// sort and filter as well (else they stay, to be reapplied).
        /// </summary>
        public void ResetToOriginalTable(bool clearHistory)
        {
            DropHiddenQuery();
            ShowTable(GetTheTableAlias(true));
            if (clearHistory)
            {
                UpdateSortFilterHistory(QueryType.QueryType_ClearSortFilter, null, null);
            }
            _dataGridView.ClearSortIcons();
            _dataGridView.ClearFilterIcons();
            RefrehReapplyButton();
        }

        public virtual void RefreshToolBarMenus()
        {
            RefreshBrowseMenu();
        }

        public virtual void SelectAll()
        {
            if (IsEmpty)
            {
                return;
            }
            Module1.wait_cursor2();
            UInt64 docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            Module1.browse_select_all(docHandle);
            InteropDataGrid.FireSelectionChanged(GetDataGridWindow(), docHandle, true);
            _allSelected = true;
            _noneSelected = false;
            _dataGridView.RefreshSelection();
        }

        /// <summary>The core's font for the browser: the view shows it and the provider is told.</summary>
        public virtual unsafe bool SetFont(XFONT* pXfont)
        {
            char* face = stackalloc char[64];
            double points = 0;
            short bold = 0;
            short italic = 0;
            uint color = 0;
            if (Module1.xfont_info(pXfont, face, 64, &points, &bold, &italic, &color) == 0)
            {
                return false;
            }
            _dataGridView.SetFont(new string(face), points, bold != 0, italic != 0, NativeToColor(color));
            FetchAndStoreFontInfo();
            return true;
        }

        public virtual bool SetAlternatingRowColor(uint rowcolor)
        {
            _dataGridView.SetAlternatingRowColor(NativeToColor(rowcolor));
            return true;
        }

        /// <summary>
        /// Sorts by the column whose header was clicked (or the current one): ascending for a
        /// positive direction, else descending.
        /// </summary>
        public virtual void ColumnHeaderSortMenuClicked(int direction)
        {
            if (_clickedColumnDisplayIndex == -1 && _dataGridView != null)
            {
                _clickedColumnIndex = _dataGridView.CurrentColumn;
                _clickedColumnDisplayIndex = _dataGridView.CurrentColumnDisplayIndex;
            }

            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            if (_clickedColumnDisplayIndex >= 0 && _clickedColumnIndex >= 0 && _clickedColumnIndex < columns.Count)
            {
                Sort(new List<string> { columns[_clickedColumnIndex].Name }, new List<bool> { direction > 0 }, true, false);
            }

            _clickedColumnDisplayIndex = -1;
        }

        protected bool MatchColumnExpression(int columnIndex, string expression)
        {
            string originalColumnName = null;
            string objectExpression = null;
            bool hasObjectWidth = false;
            string columnExpression = GetColumnExpression(columnIndex, ref originalColumnName, ref objectExpression, ref hasObjectWidth);
            return columnExpression != null && expression != null && columnExpression.Equals(expression, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Drops the hidden query of the sort and filter, unless the info tool's window still
        /// shows it: then it is kept until that window lets go of it.
        /// </summary>
        protected void DropHiddenQuery()
        {
            if (_hiddenQueryName != null)
            {
                UInt64 tableHandle = InteropUtility.TableAliasToHandle(_hiddenQueryName);
                if (tableHandle != 0 && Module1.InfoToolWin != 0 && Module1.IsPopupWindowShown(Module1.InfoToolWin) != 0 &&
                    Module1.WindowDependsOnTableOnly(Module1.GetInfoToolWin(0), tableHandle) != 0)
                {
                    _infoToolHiddenTableHandles.Add(tableHandle);
                }
                else
                {
                    DropQuery(_hiddenQueryName);
                }
                _hiddenQueryName = null;
            }
            _hToggledOffDisplayTable = 0;
            CleanupInfoToolHiddenTables();
        }

        protected void DropQuery(string queryName)
        {
            InteropUtility.RunMapBasicCommand(string.Format("Close Table {0} ", queryName), false, true);
        }

        /// <summary>Shows the table itself; the sorted and filtered view is kept to switch back to.</summary>
        protected void ToggleToOriginalTable(bool useMbCommand)
        {
            if (_hiddenQueryName != null)
            {
                _hToggledOffDisplayTable = InteropUtility.TableAliasToHandle(_hiddenQueryName);
            }
            ShowTable(GetTheTableAlias(true));
            _toggleOffMode = true;
            _dataGridView.ClearSortIcons();
            _dataGridView.ClearFilterIcons();
            RefreshBrowseMenu();
        }

        /// <summary>
        /// Shows the sorted and filtered view again: the one kept when toggled off, or a new one
        /// made from the recorded sort and filter.
        /// </summary>
        protected void ToggleToViewTable(bool useMbCommand)
        {
            if (_hToggledOffDisplayTable != 0 && _hiddenQueryName != null &&
                InteropUtility.TableAliasToHandle(_hiddenQueryName) == _hToggledOffDisplayTable)
            {
                ShowTable(_hiddenQueryName);
                _hToggledOffDisplayTable = 0;
                _toggleOffMode = false;
                ShowSortIcons();
                ShowFilterIcons();
                RefreshBrowseMenu();
            }
            else
            {
                ReApplySortFilters(useMbCommand);
            }
        }

        /// <summary>The browser's menu items as its sort, filter and toggle state allows.</summary>
        protected void RefreshBrowseMenu()
        {
            bool sorted = _sortedItems != null;
            bool filtered = _filteredItems != null;
            bool reapply = sorted || filtered || _toggleOffMode;
            Module1.EnableMenu((int)IDM.IDM_RESET_SORT, (short)(sorted ? 1 : 0));
            Module1.EnableMenu((int)IDM.IDM_HIDE_SORT, (short)(sorted ? 1 : 0));
            Module1.EnableMenu((int)IDM.IDM_RESET_FILTER, (short)(filtered ? 1 : 0));
            Module1.EnableMenu((int)IDM.IDM_HIDE_FILTER, (short)(filtered ? 1 : 0));
            Module1.EnableMenu((int)IDM.IDM_REAPPLY_FILTERS_SORTS, (short)(reapply ? 1 : 0));
            Module1.EnableMenu((int)IDM.IDM_TOGGLE_DATA_GRID, (short)(reapply ? 1 : 0));
            Module1.SetChecked((int)IDM.IDM_TOGGLE_DATA_GRID, (short)(_toggleOffMode ? 1 : 0));
            RefrehReapplyButton();
        }

        protected void DisplayStatusInfo(int topRow, int visibleRows, int totalRows)
        {
            Module1.browse_status_info(GetDataGridWindow(), topRow, visibleRows, totalRows);
        }

        /// <summary>
        /// A sorted or filtered browser shows its table itself before rows are added, so the new
        /// row lands in the table's order; the sort and filter stay, to be reapplied.
        /// </summary>
        protected void UnsortUnfilterIfSortedFiltered()
        {
            if ((_sortedItems != null || _filteredItems != null) && !_toggleOffMode)
            {
                ToggleToOriginalTable(false);
            }
        }

        protected void UpdateSelectionStatus()
        {
            int selected = Module1.browse_selected_count((UInt64)_dataProvider.GetDataGridDocHandle());
            _noneSelected = selected == 0;
            _allSelected = _dataProvider.IsSelectionBased() || (selected > 0 && selected >= _dataProvider.Count);
        }

        private IntPtr HwndSourceHookHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_RBUTTONDOWN)
            {
                OnRightClicked();
            }
            return IntPtr.Zero;
        }

        private unsafe void ShowTable(string tableAlias)
        {
            fixed (char* alias = tableAlias)
            {
                Module1.browse_show_table((UInt64)_dataProvider.GetDataGridDocHandle(), alias);
            }
        }

        private int FindColumnIndex(string columnName)
        {
            if (columnName == null)
            {
                return -1;
            }
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                if (columnName.Equals(columns[i].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            int position;
            if (columnName.StartsWith("col", StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(columnName.Substring(3), out position) && position > 0 && position <= columns.Count)
            {
                return position - 1;
            }
            return -1;
        }

        private unsafe string GetColumnExpression(int columnIndex, ref string originalColumnName, ref string objectExpression, ref bool hasObjectWidth)
        {
            if (columnIndex < 0)
            {
                return null;
            }
            UInt64 docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            char* expression = Module1.browse_column_expression(docHandle, columnIndex);
            if (expression == null)
            {
                return null;
            }
            char* originalName = Module1.browse_column_original_name(docHandle, columnIndex);
            originalColumnName = (originalName == null) ? null : new string(originalName);
            char* objectText = Module1.browse_column_object_expression(docHandle, columnIndex);
            hasObjectWidth = objectText != null;
            objectExpression = hasObjectWidth ? new string(objectText) : null;
            return new string(expression);
        }

        /// <summary>A core colour (0xRRGGBB) as a WPF colour.</summary>
        private static Color NativeToColor(uint color)
        {
            return Color.FromRgb((byte)(color >> 16), (byte)(color >> 8), (byte)color);
        }
    }
}
