/*
 * Connects a WPF data grid view to a row provider through a virtual collection, and keeps the
 * grid's sort and filter state in step with command strings run through the interop layer. A
 * controller is built in two steps: StartSetupView creates the virtual collection and its
 * collection view, then FinishSetUpView adds one two-way column binding per provider column,
 * cursor triggers, event subscriptions and menu states; Deinitialize tears this down in reverse.
 * All controllers share a static map from window id to controller and a static list of hidden
 * table handles. Sort, filter, toggle and reapply requests either only record the new history
 * while the grid is toggled off, or build a SortFilterController and have it generate and run a
 * command. The state they share is _sortedItems, _filteredItems and _toggleOffMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using MIProTool = TeltaTro.MelsaNex.Utilities.MelsaNexTool;

namespace TeltaTro.MelsaNex.Controllers
{
    public abstract partial class DataGridController : IDataGridController
    {
        #region Data

        /// <summary>
        /// Returned by HasEditsSinceLastSortFilter; both constructors start it at false.
        /// </summary>
        protected bool _isEditedSinceLastSortFilter;

        /// <summary>
        /// Source of columns, row counts, document handles and row operations; set to null by
        /// Deinitialize, so members that use it are not meant to be called afterwards.
        /// </summary>
        protected IDataGridProvider<TeltaTroRow> _dataProvider;
        /// <summary>
        /// Row cache that the grid's collection view wraps; StartSetupView and Deinitialize dispose
        /// it before dropping it, and RowListChangedHandler refreshes only the visible part of it.
        /// </summary>
        protected VirtualCollection<TeltaTroRow> _virtualCollection;
        protected IDataGridView _dataGridView;

        /// <summary>
        /// Created once by FinishSetUpView; its CurrentTool drives the DataTrigger cursors, and
        /// UpdateCurrentTool changes it only when the cursor name changes.
        /// </summary>
        protected CursorBinder _cursorBinder;
        /// <summary>
        /// Last cursor name that UpdateCurrentTool applied; starts null so the first call always
        /// counts as a change.
        /// </summary>
        protected String _currentCursorName;
        protected String _hiddenQueryName;
        /// <summary>
        /// AllSelected and NoneSelected report these two flags; both constructors start them at
        /// false.
        /// </summary>
        protected bool _allSelected;
        protected bool _noneSelected;
        /// <summary>
        /// A value of -1 means no column header click has been recorded;
        /// ColumnHeaderFilterMenuClicked then falls back to the current cell's column and resets
        /// the field to -1 once it is done.
        /// </summary>
        protected int _clickedColumnDisplayIndex;
        /// <summary>
        /// Provider column index of the last header click; it is used together with
        /// _clickedColumnDisplayIndex.
        /// </summary>
        protected int _clickedColumnIndex;

        /// <summary>
        /// Set only by the toolbar constructor; when present, GetDataGridWindow derives the window
        /// from this source's parent handle instead of from _windowId.
        /// </summary>
        private HwndSource _hwndSource;
        /// <summary>
        /// Window id passed to the browser constructor; the toolbar constructor leaves it at 0.
        /// </summary>
        private long _windowId;
        private bool _embedded;
        /// <summary>
        /// Sort history last recorded by UpdateSortFilterHistory; null means no sort. A previous
        /// value is disposed before it is replaced.
        /// </summary>
        private SortItemRowCollection _sortedItems;
        /// <summary>
        /// Filter history; it holds copies made by CopyFilterItems and is null when there are no
        /// filters, never an empty collection.
        /// </summary>
        private FilterItems _filteredItems;
        /// <summary>
        /// True while the recorded sort and filter are kept but not shown; in this state Sort,
        /// Filter and SortFilter only record history, and the next applied command runs as
        /// QueryType_SortFilter and clears the flag.
        /// </summary>
        private bool _toggleOffMode;
        /// <summary>
        /// When nonzero, the toggle-off paths of Sort, Filter and SortFilter call DropHiddenQuery
        /// before they record the new history.
        /// </summary>
        private UInt64 _hToggledOffDisplayTable;
        /// <summary>
        /// Shared by every controller and keyed by window id cast to IntPtr; StartSetupView creates
        /// it lazily and UnregisterAll sets it back to null.
        /// </summary>
        private static Dictionary<IntPtr, DataGridController> _windowControllerMap;

        /// <summary>
        /// Static list of native table handles that CleanupInfoToolHiddenTables drops queries for;
        /// FinishSetUpView creates it and Deinitialize clears it once no window is registered.
        /// </summary>
        protected static List<UInt64> _infoToolHiddenTableHandles = null;
        #endregion Data

        #region Controller Initialization

        // Public Browser constructor has already created window
        public DataGridController(long win,
            IDataGridView dataGridView,
            IDataGridProvider<TeltaTroRow> dataProvider,
            int winStyle)
        {
            // Every field is set explicitly, so a controller never depends on leftover values
            // before StartSetupView runs.
            _isEditedSinceLastSortFilter = false;
            _dataProvider = dataProvider;
            _virtualCollection = null;
            _dataGridView = dataGridView;
            _cursorBinder = null;
            _currentCursorName = null;
            _hiddenQueryName = null;
            _allSelected = false;
            _noneSelected = false;
            _clickedColumnDisplayIndex = -1;
            _clickedColumnIndex = 0;
            _hwndSource = null;
            _windowId = win;
            _embedded = false;
            _sortedItems = null;
            _filteredItems = null;
            _toggleOffMode = false;
            _hToggledOffDisplayTable = 0;
            // StartSetupView must run first because FinishSetUpView's RowListChangedHandler call
            // and the column bindings depend on the collection view it creates.
            StartSetupView();
            // Other style values skip FinishSetUpView here, so no column bindings, subscriptions
            // or cursor triggers are created by this constructor for them.
            if (winStyle == 7) // DO NOT CALL FOR WINDOW_BASIC_GRID
            {
                FinishSetUpView();
            }
        }

        // Command Info Toolbar constructor creates window
        public DataGridController(HwndSource hwndSource,
            IDataGridView dataGridView,
            IDataGridProvider<TeltaTroRow> dataProvider)
        {
            _isEditedSinceLastSortFilter = false;
            _dataProvider = dataProvider;
            _virtualCollection = null;
            _dataGridView = dataGridView;
            _cursorBinder = null;
            _currentCursorName = null;
            _hiddenQueryName = null;
            _allSelected = false;
            _noneSelected = false;
            _clickedColumnDisplayIndex = -1;
            _clickedColumnIndex = 0;
            // _windowId stays 0 in this constructor, so every window lookup goes through
            // GetDataGridWindow's HwndSource branch.
            _hwndSource = hwndSource;
            _windowId = 0;
            _embedded = false;
            _sortedItems = null;
            _filteredItems = null;
            _toggleOffMode = false;
            _hToggledOffDisplayTable = 0;
            StartSetupView();
            // Unlike the browser constructor, this one always completes both setup steps.
            FinishSetUpView();

            // The hook is added only after setup is complete; Deinitialize removes it before the
            // provider is deinitialized and the source disposed.
            _hwndSource.AddHook(HwndSourceHookHandler);
        }

        public abstract bool IsSelected(object row);

        public abstract bool IsValid(object row);

        public abstract bool IsBound(object row);

        public abstract void OnSelectionCleared();

        public abstract void CleanUpSubscriptions();

        /// <summary>
        /// Inserts a provider row when bInsert is true; otherwise it updates the row with the given
        /// id.
        /// </summary>
        public virtual void UpdateRows(int id, bool bInsert, bool bUnsort)
        {
            if (bInsert)
                _dataProvider.InsertRow();
            else
                _dataProvider.UpdateRow(id);
        }

        /// <summary>
        /// Returns whatever the provider reports for creating a new row.
        /// </summary>
        public virtual bool NewRecord()
        {
            return _dataProvider.NewRow();
        }

        /// <summary>
        /// Makes the view ready to show rows: subscriptions, right-to-left layout, one column per
        /// provider column, cursor triggers, the RowListChanged handler, menu states and font
        /// information, in that order. It expects StartSetupView to have set the collection view
        /// first.
        /// </summary>
        public void FinishSetUpView()
        {
            // The list is static, so only the first controller creates it and later controllers
            // share it.
            if (_infoToolHiddenTableHandles == null)
            {
                _infoToolHiddenTableHandles = new List<UInt64>();
            }

            // Subscriptions are set before Initialize, and the reapply button state is pushed from
            // the current sort, filter and toggle fields.
            _dataGridView.SetSubscriptions();
            RefrehReapplyButton();

            // The text direction is read once here; changing it later needs a new Initialize call.
            bool isRightToLeft = InteropUtility.IsTextRightToLeft();
            _dataGridView.Initialize(isRightToLeft);

            // One display converter and one edit converter instance are shared by every column
            // binding.
            AllTypeDisplayConverter displayConverter = new AllTypeDisplayConverter();
            AllTypeEditConverter editConverter = new AllTypeEditConverter();

            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            int columnCount = columns.Count;
            for (int i = 0; i < columnCount; i++)
            {
                TeltaTroColumn miCol = columns[i];
                // The indexer path binds a column to its position in the row, e.g. column 2 binds
                // to "[2]", so column order in the view must match the provider's Columns list.
                string path = String.Format("[{0}]", i);

                Binding displayBinding = new Binding(path);
                displayBinding.Mode = BindingMode.TwoWay;
                displayBinding.Converter = displayConverter;
                // TwoWay with LostFocus writes an edited value back only when the cell loses
                // focus, not on each keystroke.
                displayBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                Binding editBinding = new Binding(path);
                editBinding.Mode = BindingMode.TwoWay;
                editBinding.Converter = editConverter;
                editBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

                // The read-only flag is fixed per column when it is added, from IsReadOnlyColumn
                // at setup time.
                _dataGridView.AddGridColumn(miCol, displayBinding, editBinding, IsReadOnlyColumn(i));
            }

            // Creating the binder only once keeps repeated FinishSetUpView calls from adding
            // duplicate cursor triggers.
            if (_cursorBinder == null)
            {
                _cursorBinder = new CursorBinder();
                Binding toolBinding = new Binding("CurrentTool");
                toolBinding.Source = _cursorBinder;

                // A plain property trigger gives each editable cell the I-beam cursor whatever the
                // current tool is.
                Trigger editableTrigger = new Trigger();
                editableTrigger.Property = DataGridCell.IsReadOnlyProperty;
                editableTrigger.Value = false;
                _dataGridView.AddCursorTrigger(editableTrigger, "CursorIBeam");

                // The DataTriggers below switch the cell cursor from the binder's CurrentTool; the
                // binding source is the binder, not the row.
                DataTrigger crossHairTrigger = new DataTrigger();
                crossHairTrigger.Binding = toolBinding;
                crossHairTrigger.Value = MIProTool.CrossHair;
                _dataGridView.AddCursorTrigger(crossHairTrigger, "CursorCrossHair");

                DataTrigger infoLinkTrigger = new DataTrigger();
                infoLinkTrigger.Binding = toolBinding;
                infoLinkTrigger.Value = MIProTool.InfoHyperlink;
                _dataGridView.AddCursorTrigger(infoLinkTrigger, "CursorPointLink");

                DataTrigger infoTrigger = new DataTrigger();
                infoTrigger.Binding = toolBinding;
                infoTrigger.Value = MIProTool.Info;
                _dataGridView.AddCursorTrigger(infoTrigger, "CursorPoint");

                // Only the crosshair tool changes the header cursor; other tools leave the headers
                // alone.
                DataTrigger headerCrossHairTrigger = new DataTrigger();
                headerCrossHairTrigger.Binding = toolBinding;
                headerCrossHairTrigger.Value = MIProTool.CrossHair;
                _dataGridView.AddHeaderCursorTrigger(headerCrossHairTrigger, "CursorCrossHair");

                // Sets the binder's initial tool from the current draw mode, so the triggers match
                // from the first paint.
                OnCurrentTool();
            }

            // The subscription is removed in Deinitialize; without that the view would keep this
            // controller alive.
            _dataGridView.RowListChanged += RowListChangedHandler;
            _dataGridView.Controller = this;

            // Enables the sort, filter and query menu items that UnregisterDataGridWindow later
            // disables.
            Module1.EnableMenu((int)IDM.IDM_RESET_SORT, 1);
            Module1.EnableMenu((int)IDM.IDM_TOGGLE_DATA_GRID, 1);
            Module1.EnableMenu((int)IDM.IDM_SET_SORT, 1);
            Module1.EnableMenu((int)IDM.IDM_HIDE_FILTER, 1);
            Module1.EnableMenu((int)IDM.IDM_RESET_FILTER, 1);
            Module1.EnableMenu((int)IDM.IDM_UPDATE_COLUMN, 1);
            Module1.EnableMenu((int)IDM.IDM_DELETE_QUERY, 1);

            FetchAndStoreFontInfo();
            // Passing null args makes the handler show a status of 0, 0, 0 before the view reports
            // any rows.
            RowListChangedHandler(this, null);
        }

        /// <summary>
        /// Creates the static window map if needed, then, when a view exists, replaces any previous
        /// virtual collection with a new one over the provider and gives the view its default
        /// collection view.
        /// </summary>
        protected void StartSetupView()
        {
            if (_windowControllerMap == null)
            {
                _windowControllerMap = new Dictionary<IntPtr, DataGridController>();
            }

            if (_dataGridView != null)
            {
                // The old collection is disposed before it is replaced, so repeated setup does not
                // leave a second cache attached to the provider.
                if (_virtualCollection != null)
                {
                    _virtualCollection.Dispose();
                    _virtualCollection = null;
                }

                _virtualCollection = new VirtualCollection<TeltaTroRow>(_dataProvider);
                // The default view is cast to ListCollectionView; the cast throws if WPF returns
                // another view type for this collection.
                _dataGridView.CollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(_virtualCollection);
            }
        }

        /// <summary>
        /// Passes the view's font to the provider only when GetFontInfo succeeds; otherwise the
        /// provider keeps its previous font settings.
        /// </summary>
        protected virtual void FetchAndStoreFontInfo()
        {
            string fontName = null;
            double fontSize = 0;
            bool isBold = false;
            bool isItalic = false;
            Color fontColor = Colors.Black;

            if (_dataGridView.GetFontInfo(out fontName, out fontSize, out isBold, out isItalic, out fontColor))
            {
                _dataProvider.NotifyFontInfo(fontName, fontSize, isItalic, isBold, fontColor);
            }
        }

        #endregion Controller Initialization

        #region Controller Registration

        /// <summary>
        /// Dictionary.Add throws on a window id that is already registered; the map is created by
        /// StartSetupView, so a controller must have been constructed since the last UnregisterAll.
        /// </summary>
        public static void RegisterDataGridWindow(long win, DataGridController controller)
        {
            _windowControllerMap.Add((IntPtr)win, controller);
        }

        /// <summary>
        /// Removing an unknown id is a no-op, but the toggle item is unchecked and the whole sort,
        /// filter and query menu group is disabled either way.
        /// </summary>
        public static void UnregisterDataGridWindow(long win)
        {
            if (_windowControllerMap != null)
            {
                if (_windowControllerMap.ContainsKey((IntPtr)win))
                {
                    _windowControllerMap.Remove((IntPtr)win);
                }
            }

            Module1.SetChecked((int)IDM.IDM_TOGGLE_DATA_GRID, 0);
            Module1.EnableMenu((int)IDM.IDM_TOGGLE_DATA_GRID, 0);
            Module1.EnableMenu((int)IDM.IDM_SET_SORT, 0);
            Module1.EnableMenu((int)IDM.IDM_HIDE_SORT, 0);
            Module1.EnableMenu((int)IDM.IDM_RESET_SORT, 0);
            Module1.EnableMenu((int)IDM.IDM_SET_FILTER, 0);
            Module1.EnableMenu((int)IDM.IDM_HIDE_FILTER, 0);
            Module1.EnableMenu((int)IDM.IDM_RESET_FILTER, 0);
            Module1.EnableMenu((int)IDM.IDM_SORT_FILTER, 0);
            Module1.EnableMenu((int)IDM.IDM_REAPPLY_FILTERS_SORTS, 0);
            Module1.EnableMenu((int)IDM.IDM_SELECT_QUERY, 0); 
            Module1.EnableMenu((int)IDM.IDM_UPDATE_COLUMN, 0);
            Module1.EnableMenu((int)IDM.IDM_DELETE_QUERY, 0);
        }

        /// <summary>
        /// Returns null when the map does not exist yet or the id is not registered.
        /// </summary>
        public static DataGridController GetDataGridController(long win)
        {
            DataGridController controller = null;
            if (_windowControllerMap != null)
            {
                if (_windowControllerMap.ContainsKey((IntPtr)win))
                {
                    controller = _windowControllerMap[(IntPtr)win];
                }
            }

            return controller;
        }

        /// <summary>
        /// Used for global teardown: every registered controller that implements IDisposable is
        /// disposed before the map is cleared.
        /// </summary>
        public static void UnregisterAll()
        {
            if (_windowControllerMap != null)
            {
                foreach (KeyValuePair<IntPtr, DataGridController> p in _windowControllerMap)
                {
                    IDisposable disposable = p.Value as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                _windowControllerMap.Clear();
                IDisposable dis = _windowControllerMap as IDisposable;
                if (dis != null)
                {
                    dis.Dispose();
                }
                // The map is recreated by the next StartSetupView call, so controllers built
                // afterwards can register again.
                _windowControllerMap = null;
            }
        }

        #endregion Controller Registration

        #region IDataGridController members

        /// <summary>
        /// Reports the stored _allSelected flag rather than asking the provider.
        /// </summary>
        public virtual bool AllSelected()
        {
            return _allSelected;
        }

        public virtual bool NoneSelected()
        {
            return _noneSelected;
        }

        public abstract void OnContextMenuRequested();

        /// <summary>
        /// A window id of 0 means no window could be resolved, and then nothing is notified.
        /// </summary>
        public virtual void NotifyWinContentsChanged()
        {
            long wind = GetDataGridWindow();
            if (wind != 0)
            {
                Module1.dmWinContentsChanged(wind);
            }
        }

        /// <summary>
        /// The cached row is refreshed first so the provider handles current data; a null row is
        /// passed on as a null record.
        /// </summary>
        public virtual bool NotifyRecordChosen(DataGridRow row, int columnNumber)
        {
            RefreshRow(row);
            TeltaTroRow miRow = (null == row) ? null : (TeltaTroRow)row.Item;
            return _dataProvider.HandleRecordChosen(miRow, columnNumber);
        }

        /// <summary>
        /// Same order as NotifyRecordChosen: the cached row is refreshed before the provider
        /// handles the double click.
        /// </summary>
        public virtual bool NotifyRecordDoubleClick(DataGridRow row, int columnNumber)
        {
            RefreshRow(row);
            TeltaTroRow miRow = (null == row) ? null : (TeltaTroRow)row.Item;
            return _dataProvider.HandleRecordDoubleClick(miRow, columnNumber);
        }

        /// <summary>
        /// Selects the span between the anchor row and the clicked row; nothing happens if either
        /// is missing.
        /// </summary>
        public virtual void NotifyRecordShiftClick(object anchorRow, DataGridRow shiftClickRow, bool bUnSelectPrev)
        {
            if (null != anchorRow && shiftClickRow != null && shiftClickRow.Item != null)
            {
                int firstRow = ((TeltaTroRow)anchorRow).RowId,
                    lastRow  = ((TeltaTroRow)shiftClickRow.Item).RowId;
                Module1.wait_cursor2();
                // Min and Max make the span independent of click direction, e.g. anchor RowId 10
                // and clicked RowId 4 give the range 4 to 10.
                _dataProvider.FireSelectionChanged(System.Math.Min(firstRow, lastRow), System.Math.Max(firstRow, lastRow), true, bUnSelectPrev);
            }
        }

        public abstract void NotifySelectionChanged(IList added, IList removed, bool bControlKey);

        /// <summary>
        /// Picks the cell cursor from the host's draw mode; any mode without a case keeps the
        /// I-beam default.
        /// </summary>
        public virtual String CellCursorName(int columnNumber)
        {
            String cursor = "CursorIBeam";
            switch (Module1.GetDrawMode())
            {
                case 0: // DM_SELECT
                    cursor = "CursorIBeam"; // header cursor will be changed seperatly
                    break;

                case 15: // DM_CRY_RADIUS
                case 21: // DM_SPLIT
                    cursor = "CursorCrossHair";
                    break;

                case 45: // DM_INFO_TOOL
                    // In the info tool mode the choice depends on the column, so hyperlink columns
                    // get the link cursor.
                    cursor = (_dataProvider.IsHyperlinkColumn(columnNumber)) ?
                        "CursorPointLink" : "CursorPoint";
                    break;
            }

            return cursor;
        }


        public virtual bool IsReadOnlyColumn(int columnNumber)
        {
            return _dataProvider.IsReadOnlyColumn(columnNumber);
        }

        /// <summary>
        /// An index outside 0 to Count-1 returns false instead of throwing; IsDateTimeColumn and
        /// IsLogicalColumn check the range the same way.
        /// </summary>
        public virtual bool IsStringColumn(int columnNumber)
        {
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            if (columnNumber >= 0 && columnNumber < columns.Count)
            {
                TeltaTroColumn miCol = columns[columnNumber];
                if (miCol.IsString)
                    return true;
            }
            return false;
        }

        public virtual bool IsDateTimeColumn(int columnNumber)
        {
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            if (columnNumber >= 0 && columnNumber < columns.Count)
            {
                TeltaTroColumn miCol = columns[columnNumber];
                if (miCol.IsDate)
                    return true;
            }
            return false;
        }

        // second parameter added solely to support mbx CommandBrowserController class
        public virtual bool IsDataTimeColumn(string columnName, ref short columnType)
        {
            string expression = null;
            string name = null;
            bool hasObjectWidth = false;
            GetColumnExpression(columnName, ref name, ref expression, ref hasObjectWidth);
            
            // A null name from GetColumnExpression means the column could not be resolved, so it
            // is reported as not a date.
            if (name == null) {
                return false;
            }

            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            int numCols = columns.Count;

            for (int i = 0; i < numCols; ++i)
            {
                var miCol = columns[i];
                // The loop returns on the first match, so with duplicate names only the first
                // column counts.
                if (name.Equals(miCol.Name, StringComparison.OrdinalIgnoreCase))
                {
                    if (miCol.Formatting == ColumnFormatting.FLOAT)
                    {
                        columnType = (short)e.MIColumnType.MITypeFloat;
                    }
                    else if (miCol.Formatting == ColumnFormatting.BYTE_BOOL_TRUTH)
                    {
                        columnType = (short)e.MIColumnType.MITypeLogical;
                    }
                    else if (miCol.Formatting == ColumnFormatting.TIME)
                    {
                        columnType = (short)e.MIColumnType.MITypeTime;
                    }
 
                    return miCol.IsDate;
                }
            }
            return false;
        }

        public virtual bool IsLogicalColumn(int columnNumber)
        {
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            if (columnNumber >= 0 && columnNumber < columns.Count)
            {
                TeltaTroColumn miCol = columns[columnNumber];
                if (miCol.IsLogical)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when GetColumnExpression reports an object width and the returned name
        /// is "Object" (if checkForObjectCol) or "Rowid" (if checkForRowidCol), compared without
        /// regard to case; every other case returns false.
        /// </summary>
        public virtual bool IsRestrictedColumn(bool checkForObjectCol, bool checkForRowidCol, int columnNumber)
        {
            bool result = false;
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            // Only the upper bound is checked here; an index at or past Count returns false.
            if (columnNumber < columns.Count)
            {
                string colName   = columns[columnNumber].Name;
                string sortOrExpression   = null;
                string expression = null;
                bool   hasObjectWidth = false;
                string name = GetColumnExpression(colName, ref sortOrExpression, ref expression, ref hasObjectWidth);
                
                if (hasObjectWidth == true)
                {
                    if (checkForObjectCol)
                        result = name.Equals("Object", StringComparison.OrdinalIgnoreCase) ?
                            true : result;

                    // The repeated hasObjectWidth test is always true inside this block; only
                    // checkForRowidCol decides here.
                    if (hasObjectWidth == true && checkForRowidCol)
                        result = name.Equals("Rowid", StringComparison.OrdinalIgnoreCase) ?
                            true : result;
                }
            }
            return result;
        }

        public virtual bool BeepOnReadOnly
        {
            get { return _dataProvider.BeepOnReadOnly; }
        }

        public virtual bool IsReadOnly
        {
            get { return _dataProvider.IsReadOnly; }
            set { _dataProvider.IsReadOnly = value; }
        }

        /// <summary>
        /// True only when this controller's _windowId is the host's front document window; toolbar
        /// controllers have _windowId 0.
        /// </summary>
        public virtual bool IsFrontDocWindow()
        {
            return Module1.get_front_doc_window() == _windowId ? true : false;
        }

        /// <summary>
        /// Marks the row as bound while it is loading; rows that do not implement IBindingState are
        /// ignored.
        /// </summary>
        public virtual void NotifyRowLoading(Object miRow, bool bLoading)
        {
            if (miRow != null)
            {
                IBindingState bindingState = miRow as IBindingState;
                if (bindingState != null)
                {
                    bindingState.IsBound = bLoading;
                }
            }
        }

        /// <summary>
        /// The cache size limit is lifted while a drag is in progress, so rows scrolled through
        /// during the drag stay cached; NotifyDragEnd restores the limit.
        /// </summary>
        public virtual void NotifyDragBegin()
        {
            _virtualCollection.LimitCacheSize(false);
        }

        public virtual void NotifyDragEnd()
        {
            _virtualCollection.LimitCacheSize(true);
        }

        public abstract void Reset(bool preserveColumnPosition);

        /// <summary>
        /// Each call wraps a new virtual collection in its own view; it is neither stored in
        /// _virtualCollection nor disposed by this controller.
        /// </summary>
        public virtual ListCollectionView CreateCollectionView()
        {
            return (ListCollectionView)CollectionViewSource.GetDefaultView(new VirtualCollection<TeltaTroRow>(_dataProvider));
        }

        /// <summary>
        /// Converts the host's integer result into a bool; only 1 means the command bar has focus.
        /// </summary>
        public virtual bool MenuHasFocus()
        {
            return 1 == Module1.CommandBarHasFocus() ? true : false;
        }

        /// <summary>
        /// NotifyStartedEditing refreshes the row so that a cached record does not carry stale
        /// dirty flags into the edit.
        /// </summary>
        public virtual void NotifyStartedEditing(DataGridRow row)
        {
            // virtualCollection may have cached this record
            // if so we need to refresh row to reset data dirty flags
            RefreshRow(row);
        }

        public virtual void NotifyDoneEditing()
        {
            _dataProvider.NotifyDoneEditing();
        }

        /// <summary>
        /// Returns the current cell in edit format, or null when CurrentCellValue finds no cell.
        /// </summary>
        public virtual string GetCurrentCellValue()
        {
            AlltypeWrapper cv = CurrentCellValue;
            if (cv != null)
            {
                return cv.EditFormat(0);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The field is copied to a local first so a concurrent Deinitialize cannot null it between
        /// the check and the use; with no view the getter reports true.
        /// </summary>
        public virtual bool ShowGridLines
        {
            get
            {
                IDataGridView dataGridView = _dataGridView;
                return (dataGridView != null) ? dataGridView.ShowGridLines : true;
            }

            set
            {
                IDataGridView dataGridView = _dataGridView;
                if (dataGridView != null)
                {
                    dataGridView.ShowGridLines = value;
                }
            }
        }

        /// <summary>
        /// Without a view the getter reports row 1, and the setter is ignored.
        /// </summary>
        public virtual int TopmostRow
        {
            get
            {
                IDataGridView dataGridView = _dataGridView;
                return (dataGridView != null) ? dataGridView.TopmostRow : 1;
            }

            set
            {
                IDataGridView dataGridView = _dataGridView;
                if (dataGridView != null)
                {
                    dataGridView.TopmostRow = value;
                }
            }
        }

        /// <summary>
        /// Without a view the getter reports column 0, and the setter is ignored.
        /// </summary>
        public virtual int LeftmostColumn
        {
            get
            {
                IDataGridView dataGridView = _dataGridView;
                return (dataGridView != null) ? dataGridView.LeftmostColumn : 0;
            }

            set
            {
                IDataGridView dataGridView = _dataGridView;
                if (dataGridView != null)
                {
                    dataGridView.LeftmostColumn = value;
                }
            }
        }

        /// <summary>
        /// Tears down in a fixed order: unsubscribe and deinitialize the view, drop the hidden
        /// query, dispose the cache, remove the window hook, deinitialize the provider, then
        /// dispose the HwndSource. Both view and provider are nulled afterwards.
        /// </summary>
        public virtual void Deinitialize()
        {
            if (_dataGridView != null)
            {
                _dataGridView.RowListChanged -= RowListChangedHandler;
                _dataGridView.Deinitialize();
            }

            // The hidden query is dropped while the provider is still available, before the
            // provider is deinitialized.
            DropHiddenQuery();

            if (_virtualCollection != null)
            {
                _virtualCollection.Dispose();
                _virtualCollection = null;
            }

            // The hook is removed before the provider is deinitialized so no window message
            // reaches the controller while the provider is being shut down.
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(HwndSourceHookHandler);
            }

            if (_dataProvider != null)
            {
                _dataProvider.Deinitialize();
            }

            if (_hwndSource != null)
            {
                _hwndSource.Dispose();
                _hwndSource = null;
            }
            // After this point every member that dereferences _dataGridView or _dataProvider
            // without a null check will throw.
            _dataGridView = null;
            _dataProvider = null;

            // Clean-up static List object _infoToolHiddenTableHandles (a hidden query held during info-tool dragging)
            // if this method is called after the last top level window (grid_window) is closed.
            if(_windowControllerMap.Count == 0 && 
                _infoToolHiddenTableHandles != null && 
                    _infoToolHiddenTableHandles.Count > 0)
            { 
                _infoToolHiddenTableHandles.Clear();
            }
        }

        public virtual IDataGridView GetDataGridView()
        {
            return _dataGridView;
        }

        public virtual void ResizeColumns(bool bIgnoreUserModifiedColumns, double dScale)
        {
            _dataGridView.ResizeColumns(bIgnoreUserModifiedColumns, dScale);
        }

        /// <summary>
        /// Tells the view to refresh only when UpdateCurrentTool reports a change; passing -1 means
        /// no particular column.
        /// </summary>
        public virtual void OnCurrentTool()
        {
            if (UpdateCurrentTool(-1))
            {
                _dataGridView.OnCurrentToolChanged();
            }
        }

        /// <summary>
        /// Re-evaluates the cursor for the entered column, which matters in the info tool mode
        /// where hyperlink columns use a different cursor.
        /// </summary>
        public virtual void OnCellEnter(int columnIndex)
        {
            UpdateCurrentTool(columnIndex);
        }

        /// <summary>
        /// Both directions use FetchNext; the second argument picks forward (true) or backward
        /// (false), and bWrap is passed through.
        /// </summary>
        public virtual int GetNextRow(int start, bool bWrap)
        {
            return _dataProvider.FetchNext(start, true, bWrap);
        }

        public virtual int GetPreviousRow(int start, bool bWrap)
        {
            return _dataProvider.FetchNext(start, false, bWrap);
        }

        /// <summary>
        /// Maps the view's current cell to the cached row and its attribute list; it returns null
        /// for a negative row or column, a row past the cache's Count, a null row, or a column past
        /// the attribute count.
        /// </summary>
        public virtual AlltypeWrapper CurrentCellValue
        {
            get
            {
                AlltypeWrapper result = null;

                int row = 0, column = 0;
                _dataGridView.GetCurrentCellInfo(out row, out column, false);

                if (column >= 0 && row >= 0 && row < _virtualCollection.Count)
                {
                    TeltaTroRow teltaTroRow = _virtualCollection[row];
                    if (null != teltaTroRow)
                    {
                        List<AlltypeWrapper> attributes = teltaTroRow.Attributes;
                        if (null != attributes && column < attributes.Count)
                        {
                            result = attributes[column];
                        }
                    }
                }

                return result;
            }
        }

        public virtual void ReportErrors(bool bImmediate)
        {
            InteropUtility.ReportErrors(bImmediate);
        }

        /// <summary>
        /// If the escape check reports a pending escape, calling it again with 1 clears it, so a
        /// stale escape cannot cancel the command that follows.
        /// </summary>
        public virtual void ClearEscapeKey()
        {
            if (Module1.CheckEsc4Update(0) != 0)
            {
                Module1.CheckEsc4Update(1);
            }
        }

        // IDataGridView interface trigger full refresh w/o preserving mouse state
        // i.e after filter /sort / dialog edit update.

        public virtual void RefreshAllRows()
        {
            // The previous IsInitializing value is saved and restored rather than set to false, so
            // a refresh inside an outer initialization keeps that flag set.
            bool bInitializing = _dataGridView.IsInitializing;
            _dataGridView.IsInitializing = true;
            _virtualCollection.RefreshAll();
            _dataGridView.IsInitializing = bInitializing;
        }

        /// <summary>
        /// Toolbar menus are refreshed before the menu is shown, so item states match the current
        /// sort and filter.
        /// </summary>
        public virtual void DisplayToolBarMenu(int menuId, double x, double y)
        {
            RefreshToolBarMenus();
            InteropUtility.DisplayContextMenu(menuId, x, y);
        }

        /// <summary>
        /// Runs the window-front command only when another window is in front, avoiding a redundant
        /// command.
        /// </summary>
        public virtual void MakeFront()
        {
            long win = GetDataGridWindow();
            if (win != Module1.get_front_doc_window())
            {
                InteropUtility.RunMapBasicCommand(string.Format("Set Window {0} Front ",
                    InteropUtility.MapBasicWindowIDFromWindow(win)), false, true);
            }
        }

        /// <summary>
        /// True when there is no provider or it has zero rows.
        /// </summary>
        public virtual bool IsEmpty
        {
            get { return ((null != _dataProvider) && (_dataProvider.Count > 0)) ? false : true; }
        }

        /// <summary>
        /// Clearing DeferUpdates lets the provider apply updates it has been holding;
        /// UpdatesDeferred reads the same flag.
        /// </summary>
        public virtual void FlushPendingUpdates()
        {
            _dataProvider.DeferUpdates = false;
        }

        public virtual void ToolBarButtonClicked(int menuItemId)
        {
            InteropUtility.RunMapBasicCommand(string.Format("Run Menu Command {0}", menuItemId), false, true);
        }

        public virtual bool UpdatesDeferred()
        {
            return _dataProvider.DeferUpdates;
        }

        /// <summary>
        /// Opens the filter dialog for the clicked header column, or for the current cell's column
        /// when no header click was recorded, and then always clears the recorded display index.
        /// </summary>
        public virtual unsafe void ColumnHeaderFilterMenuClicked()
        {
            // If no view exists the index stays -1, and the dialog is not shown.
            if (_clickedColumnDisplayIndex == -1)
            {
                IDataGridView dataGridView = _dataGridView;
                if (dataGridView != null)
                {
                    _clickedColumnIndex = dataGridView.CurrentColumn;
                    _clickedColumnDisplayIndex = _dataGridView.CurrentColumnDisplayIndex;
                }
            }

            if (_clickedColumnDisplayIndex >= 0)
            {
                // The document handle, window and both table aliases are passed to a new
                // SortFilterController for this dialog only.
                var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                long win = GetDataGridWindow();
                string originalTableAlias = GetTheTableAlias(true);
                string viewTableAlias = GetTheTableAlias(false);

                ClearEscapeKey();
                SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                

                IList<TeltaTroColumn> columns = _dataProvider.Columns;
                string colName = null;
                SortItem.ColumnType colType = SortItem.ColumnType.NUMERIC;
                ColumnFormatting colFormatting = ColumnFormatting.AUTO;

                // An index past the column list leaves colName null, the type NUMERIC and the
                // formatting AUTO.
                if (_clickedColumnIndex < columns.Count)
                {
                    TeltaTroColumn miCol = columns[_clickedColumnIndex];
                    colName = miCol.Name;
                    // String wins over logical, and logical over date; anything else stays
                    // NUMERIC.
                    if (miCol.IsString)
                    {
                        colType = SortItem.ColumnType.CHARACTER;
                    }
                    else if (miCol.IsLogical)
                    {
                        colType = SortItem.ColumnType.LOGICAL;
                    }
                    else
                    {
                        colType = miCol.IsDate ? SortItem.ColumnType.DATE : colType;
                    }

                    colFormatting = miCol.Formatting;
                }

                string sortOrderExpression = null;
                string columnExpression    = null;
                bool hasObjectWidth        = false;
                
                // The returned expression is used as the column name unless the column has an
                // object width, in which case the third out value is used.
                string expression = GetColumnExpression(colName, ref columnExpression, ref sortOrderExpression, ref hasObjectWidth);
                string columnName = expression;

                if (hasObjectWidth == true) {
                    columnName = sortOrderExpression;
                }

                // The dialog owner comes from the host for a browser window type, so the dialog is
                // modal to that window.
                IntPtr hOwner = new IntPtr(Module1.obtain_dialog_owner(e_win_type.WIN_BROWSER));
                sortFilterController.ShowFilterDialog(hOwner, _clickedColumnIndex, columnExpression, colName,
                    expression, columnName, colType, colFormatting);
            }

            _clickedColumnDisplayIndex = -1;
        }

        public virtual void ColumnHeaderUnFilterMenuClicked()
        {
            // The column header context menu requested the command, but did not re-activate the Info Toolbar window.
            // Therefore stat variables are used.

            string columnExpression = null;
            // Uses the column recorded by the last header click; an index of -1 or past the
            // columns finds no filter and does nothing.
            if (HasFilter(_clickedColumnIndex, ref columnExpression))
            {
                UnFilter(columnExpression, true);
            }

            // Both recorded indexes are reset, so a later menu command cannot reuse this click.
            _clickedColumnIndex = -1;
            _clickedColumnDisplayIndex = -1;
        }

        /// <summary>
        /// Joins six parts with single spaces: four token texts, with the window id in fourth place
        /// and the last two tokens after it.
        /// </summary>
        public virtual string GeneratePublicUnsortCommand()
        {
            long win = GetDataGridWindow();
            return string.Format("{0} {1} {2} {3} {4} {5}", 
                InteropUtility.TokenText((int)tokens.MI_SO_UNSORT), 
                InteropUtility.TokenText((int)tokens.MI_SO_TABLE), 
                InteropUtility.TokenText((int)tokens.MI_SO_WINDOW), 
                InteropUtility.MapBasicWindowIDFromWindow(win), 
                InteropUtility.TokenText((int)tokens.MI_SO_KEYWORD), 
                InteropUtility.TokenText((int)tokens.MI_SO_DISPLAY));
        }

        /// <summary>
        /// With toggleOff it only records the new sort as history and keeps the grid toggled off;
        /// otherwise it runs a sort command, as a combined sort and filter when toggled off. It
        /// returns false at once for an empty provider.
        /// </summary>
        public virtual bool Sort(List<string> columNames, List<bool> isAscendings, bool useMbCommand, bool toggleOff)
        {
            if (_dataProvider.Count < 1)
            {
                return false;
            }

            // The shift-click anchor is cleared because sorting changes the row order it referred
            // to.
            _dataGridView.ClearShiftClickAnchor();
            SortItemRowCollection sortedItems = GenerateSortCollection(columNames, isAscendings);
            bool success = false;
            



            if (toggleOff)
            {
                // A toggled-off display table left from an earlier state is dropped before the
                // history is replaced.
                if (_hToggledOffDisplayTable != 0)
                {
                    DropHiddenQuery();
                }
                UpdateSortFilterHistory(TeltaTro.MelsaNex.Interop.QueryType.QueryType_Sort,
                                        sortedItems, null);
                // Setting toggle-off mode and then refreshing makes the reapply button enabled
                // even without applied results.
                _toggleOffMode = true;
                RefrehReapplyButton();
                success = true;
            }
            else
            {
                var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                long win = GetDataGridWindow();
                string originalTableAlias = GetTheTableAlias(true);
                string viewTableAlias = GetTheTableAlias(false);
                SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
 
                ClearEscapeKey();

                if (_toggleOffMode)
                {
                    // While toggled off, the new sort replaces the whole state and the filters are
                    // not carried over, since _filteredItems is not passed.
                    success = sortFilterController.GenerateAndRunCommand(sortedItems, null, TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter, useMbCommand);
                    if (success)
                    {
                        _toggleOffMode = false; //Now we got a new Sort command, SetToggleMenu(MenuItemState.TOGGLE_ON) will flash too many times while we so;
                                                //so we just update _toggleOffMode instead of calling SetToggleMenu. 
                    }
                }
                else
                {
                    // In normal mode the current filters are passed along, so they stay applied
                    // together with the new sort.
                    success = sortFilterController.GenerateAndRunCommand(sortedItems, _filteredItems, TeltaTro.MelsaNex.Interop.QueryType.QueryType_Sort, useMbCommand);
                }
            }

            return success;
        }

        /// <summary>
        /// Without filters it returns straight to the original table. With filters it either runs
        /// an unsort that keeps them, or, when toggled off, resets only if a sort is recorded and
        /// otherwise returns before any menu refresh.
        /// </summary>
        public virtual void UnSortAll(bool useMbCommand)
        {
            if (_filteredItems != null)
            {
                if (_toggleOffMode)
                {
                    if (_sortedItems != null)
                    {
                        ResetToOriginalTable(true);
                        _toggleOffMode = false;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                    long win = GetDataGridWindow();
                    string originalTableAlias = GetTheTableAlias(true);
                    string viewTableAlias = GetTheTableAlias(false);
                    SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                    sortFilterController.GenerateAndRunCommand(null, _filteredItems, TeltaTro.MelsaNex.Interop.QueryType.QueryType_Unsort, useMbCommand);
                }
            }
            else
            {
                ResetToOriginalTable(true);
            }

            RefreshBrowseMenu();
            _dataGridView.ClearShiftClickAnchor();
        }

        /// <summary>
        /// Reconciles the recorded sorts and filters with the provider's current columns after the
        /// column set changed. Any sort or filter whose expression no longer matches a column is
        /// dropped, filter column names are renumbered to the current display positions, and the
        /// grid falls back to the original table and toggle-off mode when something was dropped.
        /// </summary>
        public virtual void RefreshSortFilterHistory()
        {
            IList<TeltaTroColumn> columns = _dataProvider.Columns;
            int columnSize = columns.Count;
            bool resetByMB = false;
            //check if it is filtered by column name which doesn't exist any longer. 
            if (_sortedItems != null)
            {
                // A single sort column that no longer matches invalidates the whole sort; sort
                // items with an Index of -1 are skipped.
                foreach (var item in _sortedItems.SortItems)
                {
                    if (item.SortColumn != null && item.SortColumn.Index != -1)
                    {
                        bool foundIt = false;
                        for (int i = 0; i < columnSize; i++)
                        {
                            if (MatchColumnExpression(i, item.SortColumn.Expression))
                            {
                                foundIt = true;
                                break;
                            }
                        }

                        if (!foundIt)
                        {
                            resetByMB = true;
                            break;
                        }
                    }
                }

                if (resetByMB)
                {
                    //destroy sort busness
                    DisposeObject(_sortedItems);
                    _sortedItems = null;
                    _dataGridView.ClearSortIcons();

                    // With a dropped sort and no filters, nothing else is left to reconcile, so
                    // the method resets the table and returns early.
                    if (_filteredItems == null)
                    {
                        DropHiddenQuery();
                        ResetToOriginalTable(false);
                        return;
                    }
                }
                else
                {
                    // All sort columns still match, so each item's Index and Name are updated to
                    // the column's current position and name before the icons are redrawn.
                    foreach (var item in _sortedItems.SortItems)
                    {
                        if (item.SortColumn != null && item.SortColumn.Index != -1)
                        {
                            for (int i = 0; i < columnSize; i++)
                            {
                                var column = columns[i];
                                if (MatchColumnExpression(i, item.SortColumn.Expression))
                                {
                                    TeltaTroColumn miColumn = columns[i];
                                    item.SortColumn.Index = i;
                                    item.SortColumn.Name = miColumn.Name;
                                    break;
                                }
                            }
                        }
                    }
                    ShowSortIcons();
                }
            }

            //filters
            if (_filteredItems != null)
            {
                // Missing filter expressions are collected first and removed afterwards, so the
                // Filters list is not changed while it is being walked.
                int fitlerCount = _filteredItems.Count;
                List<string> filterCorlumns = new List<string>();
                for (int i = 0; i < fitlerCount; i++)
                {
                    FilterItem item = _filteredItems.Filters[i];
                    bool foundIt = false;
                    for (int j = 0; j < columnSize; j++)
                    {
                        var column = columns[j];
                        if (MatchColumnExpression(j, item.Expression))
                        {
                            foundIt = true;
                            break;
                        }
                    }
                    if (!foundIt)
                    {
                        filterCorlumns.Add(item.Expression);
                    }
                }

                if (filterCorlumns.Count > 0)
                {
                    //remove filters
                    int count = filterCorlumns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string col = filterCorlumns[i];
                        _filteredItems.RemoveFilter(col);
                    }

                    // Removing the last filter disposes the collection, so _filteredItems is null
                    // again and never empty; a remaining sort then stays as toggled-off history.
                    if (_filteredItems.Count == 0)
                    {
                        DisposeObject(_filteredItems);
                        _filteredItems = null;
                        DropHiddenQuery();

                        if(_sortedItems != null)
                           _toggleOffMode = true;

                        ResetToOriginalTable(false);
                        _dataGridView.ClearSortIcons();
                        _dataGridView.ClearFilterIcons();
                        return;
                    }
                }

       //adjust display column locations
       //------------------------------------------------------
       for (int k = _filteredItems.Count - 1; k >= 0; k--)
       {
           // Filters are walked from last to first because each renumbered filter is removed and
           // added back inside the loop.
           FilterItem f = _filteredItems.Filters[k];
           for (int j = 0; j < columnSize; j++)
           {
               if (MatchColumnExpression(j, f.Expression))
               {
                   TeltaTroColumn miColumn = columns[j];

                   // A match under the original column name only needs renumbering when the stored
                   // ColumnName differs from the original, i.e. it has the "col" form.
                   if (miColumn.Name.Equals(f.OriginalColumnName, StringComparison.OrdinalIgnoreCase))
                   {
                       if (miColumn.Name.Equals(f.OriginalColumnName, StringComparison.OrdinalIgnoreCase) &&
                            !f.ColumnName.Equals(f.OriginalColumnName, StringComparison.OrdinalIgnoreCase))
                       {
                           // Lower case plus the "col" strip turns e.g. "Col3" into "3"; a name
                           // that does not parse to a number above 0 is left unchanged.
                           string s = f.ColumnName.ToLower();
                           if (s.StartsWith("col"))
                           {
                               s = s.Substring(3);
                           }

                           int displayColumnIndex = -1;
                           if (!int.TryParse(s, out displayColumnIndex) || displayColumnIndex <= 0)
                           {
                               continue;
                           }

                           // The stored name is 1-based and the display index 0-based: if the
                           // original column now sits at display index 4, the expected name is
                           // "col5", so a stored "col3" is rebuilt as "col5".
                           if (displayColumnIndex != _dataGridView.GetColumnDisplayIndex(f.OriginalColumnName) + 1)
                           {
                               string displayColumnName = String.Format("col{0}", _dataGridView.GetColumnDisplayIndex(f.OriginalColumnName) + 1);
                               string newExpression = f.GetConditionWithNewColumnName(displayColumnName);
                               FilterItem filter = new FilterItem(
                                   f.Expression,
                                   f.ColExpression,
                                   f.OriginalColumnName,
                                   displayColumnName,
                                   newExpression,
                                   f.InternalCondition,
                                   f.FirstOperator,
                                   f.FirstConstant,
                                   f.SecondOperator,
                                   f.SecondConstant,
                                   f.CombineWithOr);

                                   // The replacement is added only if removing the old filter
                                   // succeeded, so a filter is never present twice.
                                   if (_filteredItems.RemoveFilter(f.Expression))
                                   {
                                       _filteredItems.AddFilter(filter);
                                   }
                               }
                           }
                       continue;
                   }
                   else
                   {
                       // A column that matches the expression under another name was renamed; the
                       // filter takes the new name and a "col" name from its current display index
                       // plus one.
                       int colIndex = _dataGridView.GetColumnDisplayIndex(miColumn.Name);

                       string rColumnName = String.Format("col{0}", colIndex + 1);
                       string newExpression = f.GetConditionWithNewColumnName(rColumnName);
                       FilterItem filter = new FilterItem(
                           f.Expression,
                           f.ColExpression,
                           miColumn.Name,
                           rColumnName,
                           newExpression,
                           f.InternalCondition,
                           f.FirstOperator,
                           f.FirstConstant,
                           f.SecondOperator,
                           f.SecondConstant,
                           f.CombineWithOr);

                       // After replacing the filter, the break stops the column scan for this
                       // filter, so only the first matching column is used.
                       if (_filteredItems.RemoveFilter(f.Expression))
                       {
                           _filteredItems.AddFilter(filter);
                       }
                       break;
                   }
               }
           }
       }
                //------------------------------------------------------


       //deal with the fake for if we need to invoke MI command or not

       if (filterCorlumns.Count > 0 || resetByMB)
       {
           // If anything was dropped, the remaining sort and filter become toggled-off history
           // instead of being reapplied at once, and all icons are cleared.
           DropHiddenQuery();
           if (_filteredItems != null || _sortedItems != null)
           {
               _toggleOffMode = true;
           }

           ResetToOriginalTable(false);
           _dataGridView.ClearSortIcons();
           _dataGridView.ClearFilterIcons();
       }
       else
       {
                    // Nothing was dropped, so the filter icons are redrawn with the renumbered
                    // names.
                    ShowFilterIcons();
                }
            }
		   
        }
  

        /// <summary>
        /// Returns a short command that rebuilds the recorded sort and filter, prefixed with the
        /// toggle-on tokens when toggled off. is1150Version becomes true when toggled off or
        /// filtered, and usesFiveColumnSort is true when more than four sort items have a valid
        /// column index.
        /// </summary>
        public virtual string GetLastExecutedSortFilter (ref bool is1150Version, ref bool usesFiveColumnSort)
        {
            // This early return writes neither ref argument, so both keep the caller's values.
            if (_sortedItems == null && _filteredItems == null)
            {
                return String.Empty;
            }

            UInt64 docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            long win = GetDataGridWindow();
            string viewTableAlias = GetTheTableAlias(true);
            string originalTableAlias = GetTheTableAlias(false);
            is1150Version = false;

            int sortedCount = 0;
            if (_sortedItems != null)
            {
                foreach (var item in _sortedItems.SortItems)
                {
                    if (item.SortColumn != null && item.SortColumn.Index > -1)
                        sortedCount++;
                }
                // For example, five sort items with Index above -1 make the flag true; four or
                // fewer leave it false.
                usesFiveColumnSort = sortedCount > 4;
            }
            else
            {
                usesFiveColumnSort = false;
            }

            SortFilterController sortFilterController = new SortFilterController(win, docHandle, viewTableAlias, originalTableAlias);
            

            if (_toggleOffMode)
            {
                // Whenever the sort and filter are toggled off that is a 11.5 version thing to do as opposed
                // to 11.0. It requires more expression than just a command to sort and filter.
                // Therefore we are forcing the is1150Version to be true.
                is1150Version = true;

                return string.Concat(
                    String.Format("{0} {1} ", InteropUtility.TokenText((int)tokens.MI_SO_TOGGLE), InteropUtility.TokenText((int)tokens.MI_SO_ON)),
                    sortFilterController.GeneratePublicShortCommand(_sortedItems, _filteredItems));
            }
            else
            {
                // Any recorded filter sets is1150Version even when the grid is not toggled off.
                if (_filteredItems != null)
                {
                    is1150Version = true;
                }
                return sortFilterController.GeneratePublicShortCommand(_sortedItems, _filteredItems);
            }
        }

        /// <summary>
        /// Builds a FilterItems from parallel lists, one entry per filter column, so every list
        /// must be at least as long as filterColumnNames. With toggleOff the filters are only
        /// recorded; otherwise a filter command runs, as a combined sort and filter when toggled
        /// off.
        /// </summary>
        public virtual void Filter(
            List<String> filterColumnNames,
            List<String> whereClauses,
            List<int> firstOperators,
            List<String> firstConstants,
            List<int> secondOperators,
            List<String> secondConstants,
            List<bool> bCombineWithOrs,
            bool useMbCommand,
            bool toggleOff)
        {
            // Null column names or where clauses make the call do nothing, not even clear the
            // shift-click anchor.
            if (filterColumnNames != null && whereClauses != null)
            {
                _dataGridView.ClearShiftClickAnchor();
                FilterItems filteredItems = null;

                // An empty name list leaves filteredItems null, so the command then runs with no
                // filters; names that GenerateFilterItem cannot resolve are skipped.
                if (filterColumnNames.Count > 0)
                {
                    int nCount = filterColumnNames.Count;
                    filteredItems = new FilterItems();
                    for (int i = 0; i < nCount; ++i)
                    {
                        FilterItem filterItem = GenerateFilterItem(filterColumnNames[i],
                                                                   whereClauses[i],
                                                                   firstOperators[i],
                                                                   firstConstants[i],
                                                                   secondOperators[i],
                                                                   secondConstants[i],
                                                                   bCombineWithOrs[i]);
                        if (filterItem != null)
                        {
                            filteredItems.AddFilter(filterItem);
                        }
                    }
                }



                if (toggleOff)
                {
                    if (_hToggledOffDisplayTable != 0)
                    {
                        DropHiddenQuery();
                    }
                    UpdateSortFilterHistory(TeltaTro.MelsaNex.Interop.QueryType.QueryType_Filter,
                                                                null, filteredItems);
                    _toggleOffMode = true;
                    RefrehReapplyButton();
                }
                else
                {
                    TeltaTro.MelsaNex.Interop.QueryType queryType = TeltaTro.MelsaNex.Interop.QueryType.QueryType_Filter;

                    // If exactly one recorded filter is not in the request and every requested
                    // name is already filtered, the request is treated as changing an existing
                    // filter, e.g. three recorded and two requested, both present.
                    if (_filteredItems != null && _filteredItems.Count == filterColumnNames.Count + 1)
                    {
                        bool hasAllFilters = true;
                        int cCount = filterColumnNames.Count;
                        for (int i = 0; i < cCount; ++i)
                        {
                            string alias = null;
                            string expression = null;
                            bool hasObjectWidth = false;
                            
                            string name = GetColumnExpression(filterColumnNames[i], 
                                                              ref alias, 
                                                              ref expression, 
                                                              ref hasObjectWidth);
						    
                            // Requested names are mapped through GetColumnExpression, since
                            // filters are stored by expression, not by display name.
                            if (!_filteredItems.HasFilter(name))
                            {
                                hasAllFilters = false;
                                break;
                            }
                        }
                        if (hasAllFilters)
                        {
                            queryType = TeltaTro.MelsaNex.Interop.QueryType.QueryType_AlteringFilter;
                        }
                    }

                    var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                    long win = GetDataGridWindow();
                    string originalTableAlias = GetTheTableAlias(true);
                    string viewTableAlias = GetTheTableAlias(false);
                    ClearEscapeKey();
                    SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);

                    // While toggled off, the filters are applied alone as a combined command and
                    // toggle-off mode ends only if the command succeeds.
                    if (_toggleOffMode)
                    {
                        if (sortFilterController.GenerateAndRunCommand(null, filteredItems, TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter, useMbCommand))
                        {
                            _toggleOffMode = false; //Now we got a new sort/filter command from dialog, SetToggleMenu(MenuItemState.TOGGLE_ON) will flash too many time while we calling it,
                                                        //so we just update _toggleOffMode instead of calling SetToggleMenu. 
                        }
                    }
                    else
                    {
                        // In normal mode the recorded sort goes along with the new filters, so
                        // sorting is kept.
                        sortFilterController.GenerateAndRunCommand(_sortedItems, filteredItems, queryType, useMbCommand);
                    }
                }
            }
        }

        /// <summary>
        /// With useMbCommand, it either resets from toggle-off mode or runs an unfilter command
        /// that keeps the sort. Without it, a recorded sort is kept through an unfilter command
        /// with useMbCommand false, and with no sort it resets to the original table.
        /// </summary>
        public virtual void UnFilterAll(bool useMbCommand)
        {
            // The filter all command can only come from a ctrl unfilter all. Therefore we do not
            // need to worry about whether the Info Toolbar window is active.

            UInt64 docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            long win = GetDataGridWindow();
            string originalTableAlias = GetTheTableAlias(true);
            string viewTableAlias = GetTheTableAlias(false);

            ClearEscapeKey();
            if (useMbCommand)
            {
                // When toggled off with no recorded filter there is nothing to remove, so the
                // method returns before refreshing the menu or clearing the anchor.
                if (_toggleOffMode)
                {
                    if (_filteredItems != null)
                    {
                        ResetToOriginalTable(true);
                        _toggleOffMode = false;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                    sortFilterController.GenerateAndRunCommand(_sortedItems, null, TeltaTro.MelsaNex.Interop.QueryType.QueryType_UnFilter, useMbCommand);
                }
            }
            else
            {
                if(_sortedItems != null)
                {
                    if (_toggleOffMode)
                    {
                        if(_filteredItems != null)
                        {
                            ResetToOriginalTable(true);
                            _toggleOffMode = false;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                        sortFilterController.GenerateAndRunCommand(_sortedItems, null, TeltaTro.MelsaNex.Interop.QueryType.QueryType_UnFilter, false);
                    }
                }
                else
                {
                    ResetToOriginalTable(true);
                }
                
            }

            RefreshBrowseMenu();
            _dataGridView.ClearShiftClickAnchor();
        }

        /// <summary>
        /// Removes a single filter by expression from a copy of the recorded filters; removing the
        /// last one goes through UnFilterAll, otherwise the remaining filters are reapplied. With
        /// no recorded filters it does nothing.
        /// </summary>
        public virtual void UnFilter(string columnExpression, bool useMbCommand)
        {
            if (_filteredItems != null)
            {
                // Working on a copy leaves _filteredItems unchanged until the command records the
                // new state.
                FilterItems filteredColumns = new FilterItems(_filteredItems);
                filteredColumns.RemoveFilter(columnExpression);
                if (filteredColumns.Count == 0)
                {
                    UnFilterAll(useMbCommand);
                }
                else
                {
                    var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                    long win = GetDataGridWindow();
                    string originalTableAlias = GetTheTableAlias(true);
                    string viewTableAlias = GetTheTableAlias(false);
                    SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);


                    if (_toggleOffMode)
                    {
                        if (sortFilterController.GenerateAndRunCommand(null, filteredColumns, TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter, useMbCommand))
                        {
                            _toggleOffMode = false;
                        }
                    }
                    else
                    {
                        sortFilterController.GenerateAndRunCommand(_sortedItems, filteredColumns, TeltaTro.MelsaNex.Interop.QueryType.QueryType_AlteringFilter, useMbCommand);
                    }

                    _dataGridView.ClearShiftClickAnchor();
                }
            }
        }

        /// <summary>
        /// Acts only when queryType is QueryType_SortFilter; any other value returns without doing
        /// anything. It builds the sort and filter collections like Sort and Filter, where an empty
        /// list gives a null collection.
        /// </summary>
        public virtual void SortFilter(
            List<String> sortColumNames,
            List<bool> isAscendings,
            List<String> filterColumnNames,
            List<String> whereClauses,
            TeltaTro.MelsaNex.Interop.QueryType queryType,
            List<int> firstOperators,
            List<String> firstConstants,
            List<int> secondOperators,
            List<String> secondConstants,
            List<bool> bCombineWithOrs,
            bool useMbCommand,
            bool toggleOff)
        {
            if (queryType == TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter)
            {
                _dataGridView.ClearShiftClickAnchor();
                SortItemRowCollection sortedItems = null;

                if (sortColumNames != null && sortColumNames.Count > 0)
                {
                    sortedItems = GenerateSortCollection(sortColumNames, isAscendings);
                }


                FilterItems filteredItems = null;
                if (filterColumnNames != null && filterColumnNames.Count > 0)
                {
                    int count = filterColumnNames.Count;
                    filteredItems = new FilterItems();
                    for (int i = 0; i < count; i++)
                    {
                        FilterItem filterItem = GenerateFilterItem(filterColumnNames[i],
                                                                   whereClauses[i],
                                                                   firstOperators[i],
                                                                   firstConstants[i],
                                                                   secondOperators[i],
                                                                   secondConstants[i],
                                                                   bCombineWithOrs[i]);
                        if (filterItem != null)
                        {
                            filteredItems.AddFilter(filterItem);
                        }
                    }
                }

                

                // The toggle-off path records sort and filter together, then enables the reapply
                // button through the toggle flag.
                if (toggleOff)
                {
                    if (_hToggledOffDisplayTable != 0)
                    {
                        DropHiddenQuery();
                    }
                    UpdateSortFilterHistory(TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter,
                                                                sortedItems, filteredItems);
                    _toggleOffMode = true;
                    RefrehReapplyButton();
                } 
                else
                {
                    var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                    long win = GetDataGridWindow();
                    string originalTableAlias = GetTheTableAlias(true);
                    string viewTableAlias = GetTheTableAlias(false);

                    ClearEscapeKey();

                    SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                    
                    bool success = sortFilterController.GenerateAndRunCommand(sortedItems, filteredItems,
                                                                TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter, useMbCommand);

                    // Toggle-off mode ends only if the combined command succeeded.
                    if (_toggleOffMode && success)
                    {
                        _toggleOffMode = false; //Now we got a new sort/filter command from dialog, SetToggleMenu(MenuItemState.TOGGLE_ON) will flash too many time while we calling it,
                        //so we just update _toggleOffMode instead of calling SetToggleMenu. 
                    }
                }
            }
        }

        /// <summary>
        /// True whenever any filter is recorded, even while toggled off.
        /// </summary>
        public virtual bool IsFiltered()
        {
            return _filteredItems == null ? false : true;
        }

        public virtual bool IsToggledOff()
        {
            return _toggleOffMode;
        }

        /// <summary>
        /// Reruns the recorded sort and filter as a reapply command; with neither recorded it does
        /// nothing. The toggle flag is not checked here.
        /// </summary>
        public virtual void ReApplySortFilters(bool usMbCommand)
        {
            //Only check _sortedItems and _filteredItems, More checking here don't keep same behavior as WPF Browser.
            if (_sortedItems != null || _filteredItems != null)
            {
                _dataGridView.ClearShiftClickAnchor();
                var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                long win = GetDataGridWindow();
                string originalTableAlias = GetTheTableAlias(true);
                string viewTableAlias = GetTheTableAlias(false);

                ClearEscapeKey();

                SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                sortFilterController.GenerateAndRunCommand(_sortedItems, _filteredItems, TeltaTro.MelsaNex.Interop.QueryType.QueryType_ReApply, usMbCommand);
            }
        }

        /// <summary>
        /// When the column is already sorted and the grid is not toggled off, returns the opposite
        /// of its current order so a click reverses it; otherwise string columns default to
        /// ascending and other columns to descending.
        /// </summary>
        public virtual bool ShouldClickSortAscending(int columnIndex, int columnDisplayIndex)
        {
            //To deal with column with duplicated names.  
            bool foundSortItem = false;
            bool isAscending = false;
            if (!IsToggledOff() && _sortedItems != null)
            {
                foreach (var item in _sortedItems.SortItems)
                {
                    // Sort items are matched on their stored Index against the display index
                    // rather than by name, so columns with duplicate names are told apart.
                    if (item.SortColumn != null && item.SortColumn.Index > -1 && item.SortColumn.Index == columnDisplayIndex)
                    {
                        foundSortItem = true;
                        isAscending = item.ColumnSortOrder.SortOrderType == SortItem.SortOrderType.Ascending;
                        break;
                    }
                }

                if (foundSortItem)
                {
                    return !isAscending;
                }
            }
            return IsStringColumn(columnIndex);
        }

        /// <summary>
        /// Counts columns matching the "rowId" expression among the first endingColumn columns,
        /// e.g. endingColumn 3 checks columns 0, 1 and 2; a value of 0 or less returns 0.
        /// </summary>
        public virtual int GetRowIdColumnCount(int endingColumn)
        {
            int rowIdCount = 0;
            if (_dataProvider != null && _dataProvider.Columns != null)
            {
                IList<TeltaTroColumn> columns = _dataProvider.Columns;
                int columnSize = columns.Count;
                if (endingColumn > 0)
                {
                    for (int i = 0; i < columnSize; i++)
                    {
                        if (MatchColumnExpression(i, "rowId"))
                        {
                            rowIdCount++;
                        }

                        if (i + 1 >= endingColumn)
                        {
                            break;
                        }
                    }
                }
            }

            return rowIdCount;
        }

        /// <summary>
        /// With useMbCommand, a clear command runs; without it, the grid leaves toggle-off mode and
        /// resets to the original table directly. The menu is refreshed either way.
        /// </summary>
        public void ClearSortFilters(bool useMbCommand)
        {
            _dataGridView.ClearShiftClickAnchor();
            var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            long win = GetDataGridWindow();
            string originalTableAlias = GetTheTableAlias(true);
            string viewTableAlias = GetTheTableAlias(false);
            ClearEscapeKey();

            if (useMbCommand)
            {
                SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);
                sortFilterController.GenerateAndRunCommand(null, null, TeltaTro.MelsaNex.Interop.QueryType.QueryType_ClearSortFilter, useMbCommand);
            }
            else
            {
                if (_toggleOffMode)
                {
                    _toggleOffMode = false;
                }
                ResetToOriginalTable(true);
            }
            RefreshBrowseMenu();
        }

        #endregion IDataGridController members

        #region Virtual UI call back
        /// <summary>
        /// Returns the constructor's window id, which is 0 for toolbar controllers, not the window
        /// derived by GetDataGridWindow.
        /// </summary>
        public virtual IntPtr GetWindowIdentifier()
        {
            return (IntPtr)_windowId;
        }

        /// <summary>
        /// Uses _windowId rather than GetDataGridWindow, so it targets the browser window passed at
        /// construction.
        /// </summary>
        public virtual void CloseWindow()
        {
            InteropUtility.RunMapBasicCommand(string.Format("Close Window {0} ", InteropUtility.MapBasicWindowIDFromWindow(_windowId)), false, true);
        }

        public bool IsSelectionBased()
        {
            return _dataProvider.IsSelectionBased();
        }

        /// <summary>
        /// Lets the view cancel a recorded header click, so the next filter menu command falls back
        /// to the current column.
        /// </summary>
        public void ResetClickedColumnDisplayIndex()
        {
            _clickedColumnDisplayIndex = -1;
        }
        #endregion Virtual UI call back

        #region Sort and Filter Controller
        /// <summary>
        /// Exposes the live recorded collections, not copies; callers must not dispose them,
        /// because UpdateSortFilterHistory disposes them on replacement.
        /// </summary>
        public SortItemRowCollection SortedItems
        {
            get { return _sortedItems; }
        }

        public FilterItems FilteredItems
        {
            get { return _filteredItems; }
        }

        public void ClearSortIcons()
        {
            _dataGridView.ClearSortIcons();
        }

        public void ClearFilterIcons()
        {
            _dataGridView.ClearFilterIcons();
        }

        /// <summary>
        /// Clears and redraws all sort icons; items without a column name are skipped, and a null
        /// ColumnSortOrder is drawn as ascending.
        /// </summary>
        public void ShowSortIcons()
        {
            _dataGridView.ClearSortIcons();
            if (null != _sortedItems && null != _sortedItems.SortItems)
            {
                foreach (SortItem item in _sortedItems.SortItems)
                {
                    if (null != item.SortColumn && null != item.SortColumn.Name && item.SortColumn.Name.Length > 0)
                    {
                        if (null != item.ColumnSortOrder && SortItem.SortOrderType.Descending == item.ColumnSortOrder.SortOrderType)
                        {
                            // Direction -1 draws a descending icon and 1 an ascending one at the
                            // sort item's stored Index.
                            _dataGridView.SetSortIcon(item.SortColumn.Index, -1);
                        }
                        else
                        {
                            _dataGridView.SetSortIcon(item.SortColumn.Index, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and redraws the filter icons. Each filter is drawn under its ColumnName unless
        /// that differs from its expression and some column still matches the expression, in which
        /// case the original column name is used, because the column may have been renamed.
        /// </summary>
        public void ShowFilterIcons()
        {
            _dataGridView.ClearFilterIcons();
            if (null != _filteredItems && _filteredItems.Count > 0)
            {
                var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
                int nCount = _filteredItems.Count;

                //possible of cols that rename default column name, so we search it one by one
                IList<TeltaTroColumn> columns = _dataProvider.Columns;
                int columnSize = columns.Count;
                for (int i = 0; i < nCount; i++)
                {
                    FilterItem item = _filteredItems.Filters[i];
                    string columName = item.ColumnName;
                    // The scan does not stop on a match, but every match assigns the same
                    // OriginalColumnName, so the result is the same.
                    if (!item.ColumnName.Equals(item.Expression, StringComparison.OrdinalIgnoreCase))
                    {
                        for (int j = 0; j < columnSize; j++)
                        {
                            TeltaTroColumn column = columns[j];
                            if (MatchColumnExpression(j, item.Expression))
                            {
                                columName = item.OriginalColumnName;
                            }
                        }
                    }

                    _dataGridView.SetFilterIcon(columName, true, item.PublicCondition);
                }
            }
        }

        /// <summary>
        /// Reports the _isEditedSinceLastSortFilter flag unchanged.
        /// </summary>
        public bool HasEditsSinceLastSortFilter()
        {
            return _isEditedSinceLastSortFilter;
        }

        /// <summary>
        /// Switches only when recorded history exists and the requested state differs from the
        /// current one, so repeated calls with the same state do nothing.
        /// </summary>
        public void Toggle(bool bTurnOff, bool useMbCommand)
        {
            if (_sortedItems != null || _filteredItems != null)
            {
                if (_toggleOffMode != bTurnOff)
                {
                    if (_toggleOffMode)
                    {
                        ToggleToViewTable(useMbCommand);
                    }
                    else
                    {
                        ToggleToOriginalTable(useMbCommand);
                    }
                }
            }
        }

        //For use on ESC key event
        public void Toggle(bool useMbCommand)
        {
            // Unlike the two-argument overload, it always flips the state without checking for
            // recorded history.
            if (_toggleOffMode)
            {
                ToggleToViewTable(useMbCommand);
            }
            else
            {
                ToggleToOriginalTable(useMbCommand);
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Moves keyboard focus to the native parent of the toolbar's window; controllers without
        /// an HwndSource do nothing.
        /// </summary>
        private unsafe void OnRightClicked()
        {
            HwndSource hwndSource = _hwndSource;
            if (hwndSource != null)
            {
                HWND__* parent = Module1.GetParent((HWND__*)hwndSource.Handle.ToPointer());
                if (parent != null)
                {
                    Module1.SetFocus(parent);
                }
            }
        }

        /// <summary>
        /// Maps the cursor name for the column to a tool on the binder and returns true only when
        /// the name changed and a binder exists; any name other than the I-beam, crosshair or point
        /// cursors becomes the hyperlink tool.
        /// </summary>
        private bool UpdateCurrentTool(int columnIndex)
        {
            string cursorName = CellCursorName(columnIndex);
            if (_currentCursorName != cursorName && _cursorBinder != null)
            {
                if (cursorName == "CursorIBeam")
                {
                    _cursorBinder.CurrentTool = MIProTool.Select;
                }
                else if (cursorName == "CursorCrossHair")
                {
                    _cursorBinder.CurrentTool = MIProTool.CrossHair;
                }
                else if (cursorName == "CursorPoint")
                {
                    _cursorBinder.CurrentTool = MIProTool.Info;
                }
                else
                {
                    _cursorBinder.CurrentTool = MIProTool.InfoHyperlink;
                }

                _currentCursorName = cursorName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null args object, as sent by FinishSetUpView, only shows a status of 0, 0, 0.
        /// </summary>
        private void RowListChangedHandler(object sender, RowListChangedEventArgs e)
        {
            if (e == null)
            {
                DisplayStatusInfo(0, 0, 0);
            }
            else
            {
                // Only an increase in visible columns counts, since fewer columns need no new
                // data; a left column change counts as well.
                bool columnsChanged = e.LeftColumnChanged || e.VisibleColumnsCountIncreased;
                if (e.TopRowChanged || e.VisibleRowsCountChanged || columnsChanged)
                {
                    // Only the visible window is refreshed, from TopRow for VisibleRowsCount rows,
                    // which keeps scrolling cheap on large tables.
                    _virtualCollection.RefreshVisible(e.TopRow, e.VisibleRowsCount, columnsChanged);
                }

                DisplayStatusInfo(e.TopRow, e.VisibleRowsCount, e.TotalRowsCount);
            }
        }

        /// <summary>
        /// Refreshes one cached record by its provider index; null or invalid rows are ignored.
        /// </summary>
        private void RefreshRow(DataGridRow row)
        {
            if (row != null)
            {
                TeltaTroRow miRow = (TeltaTroRow)row.Item;
                if (miRow != null && miRow.IsValid)
                {
                    int index = _dataProvider.IndexOf(miRow);
                    _virtualCollection.Refresh(index);
                }
            }
        }

        /// <summary>
        /// Builds a sort collection from parallel name and direction lists; isAscendings must be at
        /// least as long as columNames. Each item defaults to descending and becomes ascending when
        /// its flag is true.
        /// </summary>
        private SortItemRowCollection GenerateSortCollection(List<string> columNames, List<bool> isAscendings)
        {
            var docHandle = (UInt64)_dataProvider.GetDataGridDocHandle();
            long win = GetDataGridWindow();
            string originalTableAlias = GetTheTableAlias(true);
            string viewTableAlias = GetTheTableAlias(false);
            SortFilterController sortFilterController = new SortFilterController(win, docHandle, originalTableAlias, viewTableAlias);

            SortItemRowCollection sortedItems = new SortItemRowCollection(sortFilterController.Columns);
            int count = columNames.Count;
            // MinimumColumnCount is set to the number of requested sort columns.
            sortedItems.MinimumColumnCount = count;
            for (int i = 0; i < count; i++)
            {
                // Items are added only when the collection has fewer than i+1, so existing items
                // are reused and overwritten in order.
                if (sortedItems.SortItems.Count < i + 1)
                {
                    sortedItems.SortItems.Add(new SortItem(sortedItems));
                }

                // FindColumn resolves the name against the controller's column list; the result is
                // stored even if the name is not found.
                sortedItems.SortItems[i].SortColumn = sortedItems.FindColumn(columNames[i]);
                sortedItems.SortItems[i].ColumnSortOrder.SortOrderType = SortItem.SortOrderType.Descending;
                if (isAscendings[i])
                {
                    sortedItems.SortItems[i].ColumnSortOrder.SortOrderType = SortItem.SortOrderType.Ascending;
                }
            }

            // The temporary controller is disposed here when it is IDisposable; the returned
            // collection is owned by the caller.
            DisposeObject(sortFilterController);
            return sortedItems;
        }

        /// <summary>
        /// Returns null when GetColumnExpression gives no expression, which Filter and SortFilter
        /// treat as a filter to skip.
        /// </summary>
        private FilterItem GenerateFilterItem(string columName, string whereClause, int firstOperator, string firstConstant, int secondOperator, string secondConstant, bool bCombineWithOr)
        {
            FilterItem filterItem = null;
            string originalColumnName = null;
            string objectExpression = null;
            bool hasObjectWidth = false;

            string expression = GetColumnExpression(columName, ref originalColumnName, ref objectExpression, ref hasObjectWidth);
            // Columns with an object width filter on the object expression; all other columns use
            // the plain expression.
            string columnExpression = hasObjectWidth ? objectExpression : expression;

            if (expression != null)
            {
                // The where clause is passed twice, once for each condition argument, so a new
                // filter starts with both conditions equal.
                filterItem = new FilterItem(expression, columnExpression, originalColumnName, columName, whereClause, whereClause,
                    firstOperator, firstConstant, secondOperator, secondConstant, bCombineWithOr);
            }

            return filterItem;
        }

        /// <summary>
        /// Resolves the host window from the HwndSource's native parent when there is one;
        /// otherwise it returns the constructor's window id.
        /// </summary>
        private unsafe long GetDataGridWindow()
        {
            HwndSource hwndSource = _hwndSource;
            if (hwndSource != null)
            {
                return Module1.xvtwi_hwnd_to_window(Module1.GetParent((HWND__*)hwndSource.Handle.ToPointer()));
            }

            // In debug builds the assert catches a controller with neither an HwndSource nor a
            // window id.
            Debug.Assert(_windowId != 0);
            return _windowId;
        }

        /// <summary>
        /// Drops the queries held for the info tool. While its popup is shown, only tables that the
        /// info tool window no longer depends on are dropped; otherwise every query is dropped and
        /// the list cleared.
        /// </summary>
        private unsafe void CleanupInfoToolHiddenTables()
        {
            if (_infoToolHiddenTableHandles != null && _infoToolHiddenTableHandles.Count > 0)
            {
                if (Module1.InfoToolWin != 0 && Module1.IsPopupWindowShown(Module1.InfoToolWin) != 0)
                {
                    // The walk is from the end because entries are removed during the loop.
                    for (int i = _infoToolHiddenTableHandles.Count - 1; i >= 0; i--)
                    {
                        UInt64 tableHandle = _infoToolHiddenTableHandles[i];
                        if (Module1.WindowDependsOnTableOnly(Module1.GetInfoToolWin(0), tableHandle) == 0)
                        {
                            // The handle is used as a native pointer, and the query name is read
                            // from it as a null-terminated byte string.
                            string queryName = new string((sbyte*)(tableHandle + 8));
                            DropQuery(queryName);
                            _infoToolHiddenTableHandles.Remove(tableHandle);
                        }
                    }
                }
                else
                {
                    int count = _infoToolHiddenTableHandles.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string queryName = new string((sbyte*)(_infoToolHiddenTableHandles[i] + 8));
                        DropQuery(queryName);
                    }
                    _infoToolHiddenTableHandles.Clear();
                }
            }
        }

        /// <summary>
        /// Records the new sort or filter state for the query type, disposing each replaced
        /// collection first, then refreshes the browse menu; unlisted query types change nothing
        /// but still refresh it.
        /// </summary>
        private void UpdateSortFilterHistory(TeltaTro.MelsaNex.Interop.QueryType queryType, SortItemRowCollection sortItems, FilterItems filteredItems)
        {
            switch (queryType)
            {
                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_ClearSortFilter:
                    DisposeObject(_sortedItems);
                    _sortedItems = null;
                    DisposeObject(_filteredItems);
                    _filteredItems = null;
                    break;

                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_Sort:
                    DisposeObject(_sortedItems);
                    _sortedItems = sortItems;
                    break;

                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_Unsort:
                    DisposeObject(_sortedItems);
                    _sortedItems = null;
                    break;

                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_Filter:
                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_AlteringFilter:
                    DisposeObject(_filteredItems);
                    _filteredItems = null;
                    // The filters are copied into a new collection; a null or empty input leaves
                    // _filteredItems null.
                    CopyFilterItems(filteredItems);
                    break;

                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_UnFilter:
                    DisposeObject(_filteredItems);
                    _filteredItems = null;
                    break;

                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_SortFilter:
                case TeltaTro.MelsaNex.Interop.QueryType.QueryType_ReApply:
                    DisposeObject(_sortedItems);
                    _sortedItems = sortItems;
                    DisposeObject(_filteredItems);
                    _filteredItems = null;
                    CopyFilterItems(filteredItems);
                    break;
            }

            RefreshBrowseMenu();
        }

        /// <summary>
        /// Adds each FilterItem from the input to a new collection only when the input has items,
        /// so an empty collection is never stored.
        /// </summary>
        private void CopyFilterItems(FilterItems filteredItems)
        {
            if (filteredItems != null && filteredItems.Count > 0)
            {
                _filteredItems = new FilterItems();
                int count = filteredItems.Count;
                for (int i = 0; i < count; i++)
                {
                    _filteredItems.AddFilter(filteredItems.Filters[i]);
                }
            }
        }

        /// <summary>
        /// Resolves the column at columnIndex to its expression, writes it to columnExpression and
        /// reports whether a filter exists for it; a negative or out-of-range index, or no recorded
        /// filters, returns false and leaves columnExpression unchanged.
        /// </summary>
        private bool HasFilter(int columnIndex, ref string columnExpression)
        {
            if (_filteredItems != null && columnIndex >= 0)
            {
                IList<TeltaTroColumn> columns = _dataProvider.Columns;
                if (columnIndex >= columns.Count)
                {
                    return false;
                }

                TeltaTroColumn miCol = columns[columnIndex];
                string alias = null;
                string expression = null;
                bool hasObjectWidth = false;
                columnExpression = GetColumnExpression(miCol.Name, ref alias, ref expression, ref hasObjectWidth);
                return _filteredItems.HasFilter(columnExpression);
            }

            return false;
        }

        /// <summary>
        /// Reapply is enabled whenever there is a recorded sort, a recorded filter or toggle-off
        /// mode.
        /// </summary>
        private void RefrehReapplyButton()
        {
            IDataGridView dataGridView = _dataGridView;
            if (dataGridView != null)
            {
                dataGridView.IsReapplyEnabled = _sortedItems != null || _filteredItems != null || _toggleOffMode;
            }
        }

        /// <summary>
        /// Disposes only objects that implement IDisposable; null and other objects are ignored.
        /// </summary>
        private static void DisposeObject(object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion Private helpers
    }
}
