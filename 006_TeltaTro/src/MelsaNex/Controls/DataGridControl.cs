/*
 * Builds a WPF browser view in code: a virtualizing DataGrid under a tool bar, whose columns,
 * cursors, fonts, icons and scroll position the controller sets through IDataGridView. Grid events
 * are wired only between SetSubscriptions and Deinitialize, and each handler passes the user's
 * action to Controller, doing nothing while no controller is set. Selection goes to the controller
 * bracketed by NotifyDragBegin and NotifyDragEnd, while DisableSelection and EnableSelection keep
 * the view's own selection updates from being sent back. Each scroll produces
 * RowListChangedEventArgs that tell the controller which rows and columns are in sight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.DataAccess;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The browser window's content: a tool bar over a grid of the table's rows. The rows come
    /// from the controller's VirtualCollection (018), which reads them through the table's
    /// IDataGridProvider; each column header (ColumnIconsHeader) shows its sort arrow and filter
    /// icon. What the user does in the grid goes to the controller (IDataGridController).
    /// </summary>
    public class DataGridControl : UserControl, IDataGridView
    {
        private readonly DataGrid _grid;
        private readonly ToolBar _toolBar;
        private readonly Button _newRecordButton;
        private readonly Button _reapplyButton;
        /// <summary>
        /// Shared by every cell, with _headerStyle shared by every header; AddCursorTrigger can add
        /// triggers to them only until WPF seals them on first use.
        /// </summary>
        private readonly Style _cellStyle = new Style(typeof(DataGridCell));
        private readonly Style _headerStyle = new Style(typeof(DataGridColumnHeader));
        /// <summary>
        /// Backing delegate of RowListChanged, whose accessors keep each handler in it at most
        /// once.
        /// </summary>
        private EventHandler<RowListChangedEventArgs> _rowListChanged;
        private ListCollectionView _collectionView;
        private bool _subscribed;
        /// <summary>
        /// A count rather than a flag, so nested DisableSelection calls need the same number of
        /// EnableSelection calls before Grid_SelectionChanged reacts again.
        /// </summary>
        private int _selectionDisabled;
        /// <summary>
        /// True from a left-button press on a row until its release; Grid_SelectionChanged uses it
        /// to decide whether it must send the drag begin and end itself.
        /// </summary>
        private bool _dragging;
        /// <summary>
        /// The row item of the last plain left click; a later shift click selects from it.
        /// Initialize and ClearShiftClickAnchor clear it.
        /// </summary>
        private object _shiftClickAnchor;
        /// <summary>
        /// The last scroll state sent; Grid_ScrollChanged compares against it to set the Changed
        /// flags. It starts as fresh args, so the first scroll is compared with their default
        /// values.
        /// </summary>
        private RowListChangedEventArgs _lastRowList = new RowListChangedEventArgs();
        /// <summary>
        /// These two hold the column values from the last scroll, compared the same way as
        /// _lastRowList.
        /// </summary>
        private int _lastLeftColumn;
        private int _lastVisibleColumns;

        public DataGridControl()
        {
            // Adding and deleting rows are off because a new record goes through the controller's
            // NewRecord, and columns come only from AddGridColumn.
            _grid = new DataGrid
            {
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                CanUserSortColumns = true,
                EnableRowVirtualization = true,
                EnableColumnVirtualization = true,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                CellStyle = _cellStyle,
                ColumnHeaderStyle = _headerStyle,
            };
            // Recycling reuses row containers, so LoadingRow and UnloadingRow fire as rows scroll
            // in and out, and the controller hears of each through NotifyRowLoading.
            VirtualizingPanel.SetIsVirtualizing(_grid, true);
            VirtualizingPanel.SetVirtualizationMode(_grid, VirtualizationMode.Recycling);
            // With content scrolling the vertical offset counts rows rather than pixels;
            // TopmostRow, RefreshSelection and Grid_ScrollChanged read the offset as a row number.
            ScrollViewer.SetCanContentScroll(_grid, true);

            // The null-conditional calls let the buttons be clicked while no controller is set, as
            // after Deinitialize.
            _newRecordButton = ToolBarButton("New Record", (s, e) => Controller?.NewRecord());
            _reapplyButton = ToolBarButton("Reapply", (s, e) => Controller?.ToolBarButtonClicked((int)IDM.IDM_REAPPLY_FILTERS_SORTS));
            // Starts disabled; the controller turns it on through IsReapplyEnabled.
            _reapplyButton.IsEnabled = false;
            _toolBar = new ToolBar();
            _toolBar.Items.Add(ToolBarButton("Sort", (s, e) => Controller?.ToolBarButtonClicked((int)IDM.IDM_SET_SORT)));
            _toolBar.Items.Add(ToolBarButton("Filter", (s, e) => Controller?.ColumnHeaderFilterMenuClicked()));
            _toolBar.Items.Add(_reapplyButton);
            _toolBar.Items.Add(_newRecordButton);

            DockPanel panel = new DockPanel();
            // The tool bar docks at the top, and the grid, added last, fills the rest because a
            // DockPanel's last child fills by default.
            DockPanel.SetDock(_toolBar, Dock.Top);
            panel.Children.Add(_toolBar);
            panel.Children.Add(_grid);
            Content = panel;
        }

        public IDataGridController Controller { get; set; }

        public ListCollectionView CollectionView
        {
            get { return _collectionView; }
            set
            {
                // The same value becomes the grid's items source, so setting null, as Deinitialize
                // does, empties the grid.
                _collectionView = value;
                _grid.ItemsSource = value;
            }
        }

        /// <summary>A handler is kept once, however often the controller sets up the view again.</summary>
        public event EventHandler<RowListChangedEventArgs> RowListChanged
        {
            // Removing before adding keeps a handler that is added twice from being called twice;
            // removing a handler that is not there does nothing.
            add { _rowListChanged -= value; _rowListChanged += value; }
            remove { _rowListChanged -= value; }
        }

        public bool IsInitializing { get; set; }

        /// <summary>Starts the grid afresh: no columns until the controller adds the table's.</summary>
        public void Initialize(bool isRightToLeft)
        {
            // Only the columns and per-table state are reset here; subscriptions and the
            // controller stay as they are.
            FlowDirection = isRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            _grid.Columns.Clear();
            _shiftClickAnchor = null;
            // With fresh args the next scroll reports its values as changes against the defaults.
            _lastRowList = new RowListChangedEventArgs();
        }

        public void SetSubscriptions()
        {
            // The guard keeps each handler attached once, however often this is called.
            if (_subscribed)
            {
                return;
            }
            _subscribed = true;
            _grid.LoadingRow += Grid_LoadingRow;
            _grid.UnloadingRow += Grid_UnloadingRow;
            _grid.SelectionChanged += Grid_SelectionChanged;
            _grid.PreviewMouseLeftButtonDown += Grid_PreviewMouseLeftButtonDown;
            _grid.PreviewMouseLeftButtonUp += Grid_PreviewMouseLeftButtonUp;
            _grid.MouseDoubleClick += Grid_MouseDoubleClick;
            _grid.BeginningEdit += Grid_BeginningEdit;
            _grid.RowEditEnding += Grid_RowEditEnding;
            _grid.CurrentCellChanged += Grid_CurrentCellChanged;
            _grid.ContextMenuOpening += Grid_ContextMenuOpening;
            _grid.Sorting += Grid_Sorting;
            // ScrollChanged comes up from the grid's inner ScrollViewer, so it is caught with
            // AddHandler on the grid.
            _grid.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(Grid_ScrollChanged));
        }

        public void Deinitialize()
        {
            // Handlers are detached only when attached, but the collection view and controller are
            // cleared in either case.
            if (_subscribed)
            {
                _subscribed = false;
                _grid.LoadingRow -= Grid_LoadingRow;
                _grid.UnloadingRow -= Grid_UnloadingRow;
                _grid.SelectionChanged -= Grid_SelectionChanged;
                _grid.PreviewMouseLeftButtonDown -= Grid_PreviewMouseLeftButtonDown;
                _grid.PreviewMouseLeftButtonUp -= Grid_PreviewMouseLeftButtonUp;
                _grid.MouseDoubleClick -= Grid_MouseDoubleClick;
                _grid.BeginningEdit -= Grid_BeginningEdit;
                _grid.RowEditEnding -= Grid_RowEditEnding;
                _grid.CurrentCellChanged -= Grid_CurrentCellChanged;
                _grid.ContextMenuOpening -= Grid_ContextMenuOpening;
                _grid.Sorting -= Grid_Sorting;
                _grid.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(Grid_ScrollChanged));
            }
            // Goes through the setter, so the grid's ItemsSource is cleared too.
            CollectionView = null;
            Controller = null;
        }

        /// <summary>Shows the grid as read-only (a browser placed in a layout).</summary>
        public void SetReadOnly(bool readOnly)
        {
            _grid.IsReadOnly = readOnly;
            // Before a controller is set, only the grid's own flag changes.
            if (Controller != null)
            {
                Controller.IsReadOnly = readOnly;
            }
        }

        #region Columns and cursors

        /// <summary>
        /// A column of the table: its cells show the display binding and edit through the edit
        /// binding (both read the row's indexer); its header carries the sort and filter icons.
        /// </summary>
        public void AddGridColumn(TeltaTroColumn column, Binding displayBinding, Binding editBinding, bool isReadOnly)
        {
            // The displayed cell is a TextBlock bound to displayBinding and aligned right when
            // column.RightJustified is set.
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, displayBinding);
            text.SetValue(TextBlock.TextAlignmentProperty, column.RightJustified ? TextAlignment.Right : TextAlignment.Left);
            // The editing cell is a TextBox bound to editBinding, shown only while the cell is
            // being edited.
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(TextBox));
            box.SetBinding(TextBox.TextProperty, editBinding);

            // A template column sorts only when SortMemberPath is set. Setting it makes a header
            // click raise Sorting, which Grid_Sorting then takes over.
            _grid.Columns.Add(new DataGridTemplateColumn
            {
                Header = new ColumnIconsHeader(column.Name, 0),
                HeaderTemplate = HeaderTemplate(),
                SortMemberPath = column.Name,
                IsReadOnly = isReadOnly,
                CellTemplate = new DataTemplate { VisualTree = text },
                CellEditingTemplate = new DataTemplate { VisualTree = box },
            });
        }

        public void AddCursorTrigger(TriggerBase trigger, string cursorName)
        {
            AddCursorTrigger(_cellStyle, trigger, cursorName);
        }

        public void AddHeaderCursorTrigger(TriggerBase trigger, string cursorName)
        {
            AddCursorTrigger(_headerStyle, trigger, cursorName);
        }

        /// <summary>The triggers follow the current tool; the cursor under the mouse is asked for again.</summary>
        public void OnCurrentToolChanged()
        {
            // Makes WPF ask for the cursor now instead of at the next mouse move.
            Mouse.UpdateCursor();
        }

        /// <summary>
        /// Scales the columns' widths; columns the user sized themselves keep their width unless
        /// bIgnoreUserModifiedColumns.
        /// </summary>
        public void ResizeColumns(bool bIgnoreUserModifiedColumns, double dScale)
        {
            foreach (DataGridColumn column in _grid.Columns)
            {
                // A column with an absolute width counts as sized by the user. Once scaled, a
                // column's width is absolute, so a later call without bIgnoreUserModifiedColumns
                // leaves it alone. For example, dScale 1.5 turns an automatic 100-pixel column
                // into an absolute 150.
                if (bIgnoreUserModifiedColumns || !column.Width.IsAbsolute)
                {
                    column.Width = new DataGridLength(column.ActualWidth * dScale);
                }
            }
        }

        public int GetColumnDisplayIndex(string columnName)
        {
            // Matches the header as a string against the name, ignoring case; -1 when no column
            // matches.
            DataGridColumn column = _grid.Columns.FirstOrDefault(c => string.Equals(Convert.ToString(c.Header), columnName, StringComparison.OrdinalIgnoreCase));
            return (column == null) ? -1 : column.DisplayIndex;
        }

        public bool GetFontInfo(out string fontName, out double fontSize, out bool isBold, out bool isItalic, out Color fontColor)
        {
            // Always returns true. The colour is black when the foreground is not a solid brush.
            fontName = _grid.FontFamily.Source;
            fontSize = _grid.FontSize;
            // Any weight at or above Bold, such as ExtraBold, counts as bold.
            isBold = _grid.FontWeight >= FontWeights.Bold;
            isItalic = _grid.FontStyle == FontStyles.Italic;
            SolidColorBrush brush = _grid.Foreground as SolidColorBrush;
            fontColor = (brush != null) ? brush.Color : Colors.Black;
            return true;
        }

        public void SetFont(string fontName, double fontSize, bool isBold, bool isItalic, Color fontColor)
        {
            // An empty font name or a size of 0 or less keeps the current one, but weight, style
            // and colour are always set.
            if (!string.IsNullOrEmpty(fontName))
            {
                _grid.FontFamily = new FontFamily(fontName);
            }
            if (fontSize > 0)
            {
                _grid.FontSize = fontSize;
            }
            _grid.FontWeight = isBold ? FontWeights.Bold : FontWeights.Normal;
            _grid.FontStyle = isItalic ? FontStyles.Italic : FontStyles.Normal;
            _grid.Foreground = new SolidColorBrush(fontColor);
        }

        public void SetAlternatingRowColor(Color rowColor)
        {
            // An AlternationCount of 2 gives every second row the alternating brush.
            _grid.AlternationCount = 2;
            _grid.AlternatingRowBackground = new SolidColorBrush(rowColor);
        }

        #endregion Columns and cursors

        #region Position

        /// <summary>The first row in sight, counted from 1.</summary>
        public int TopmostRow
        {
            get
            {
                ScrollViewer viewer = Viewer;
                // The offset counts rows, so an offset of 0 gives row 1 and 12.4 gives 13. Before
                // the grid's template is applied there is no viewer, and 1 is reported.
                return (viewer == null) ? 1 : (int)viewer.VerticalOffset + 1;
            }
            set
            {
                // Valid values run from 1 to the row count; for example, 5 scrolls to offset 4.
                // With no rows, every value throws.
                if (value < 1 || value > _grid.Items.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ScrollViewer viewer = Viewer;
                if (viewer != null)
                {
                    viewer.ScrollToVerticalOffset(value - 1);
                }
            }
        }

        /// <summary>The first column in sight, by display position from 0.</summary>
        public int LeftmostColumn
        {
            get
            {
                ScrollViewer viewer = Viewer;
                // Adds up column widths in display order until the total passes the horizontal
                // offset. With widths 80, 120 and 60 and offset 150, the total reaches 80 and then
                // 200, so display index 1 is returned. Returns 0 when the offset lies past all
                // columns or there are none.
                double offset = (viewer == null) ? 0 : viewer.HorizontalOffset;
                double left = 0;
                foreach (DataGridColumn column in _grid.Columns.OrderBy(c => c.DisplayIndex))
                {
                    left += column.ActualWidth;
                    if (left > offset)
                    {
                        return column.DisplayIndex;
                    }
                }
                return 0;
            }
            set
            {
                if (value < 0 || value >= _grid.Columns.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ScrollViewer viewer = Viewer;
                if (viewer != null)
                {
                    // Scrolls to the total width of the columns displayed before value, so value 2
                    // with widths 80 and 120 scrolls to 200.
                    viewer.ScrollToHorizontalOffset(_grid.Columns.Where(c => c.DisplayIndex < value).Sum(c => c.ActualWidth));
                }
            }
        }

        public int CurrentColumn
        {
            // This is the index in Columns, the order the columns were added in.
            // CurrentColumnDisplayIndex below is the position shown, and the two differ once the
            // user drags columns into a new order.
            get { return (_grid.CurrentColumn == null) ? -1 : _grid.Columns.IndexOf(_grid.CurrentColumn); }
        }

        public int CurrentColumnDisplayIndex
        {
            get { return (_grid.CurrentColumn == null) ? -1 : _grid.CurrentColumn.DisplayIndex; }
        }

        public void GetCurrentCellInfo(out int row, out int column, bool displayIndex)
        {
            DataGridCellInfo cell = _grid.CurrentCell;
            // Each part is -1 when there is no current cell; displayIndex chooses between the
            // shown position and the index in Columns.
            row = (cell.Item == null) ? -1 : _grid.Items.IndexOf(cell.Item);
            column = (cell.Column == null) ? -1 : (displayIndex ? cell.Column.DisplayIndex : _grid.Columns.IndexOf(cell.Column));
        }

        #endregion Position

        #region Selection and editing

        /// <summary>The rows in sight are shown selected as the core's selection has them.</summary>
        public void RefreshSelection()
        {
            if (Controller == null)
            {
                return;
            }
            // Selection handling is off during the loop so that setting IsSelected is not sent
            // back to the controller; the finally block turns it on again even if the controller
            // throws.
            DisableSelection();
            try
            {
                ScrollViewer viewer = Viewer;
                int first = (viewer == null) ? 0 : (int)viewer.VerticalOffset;
                // Only rows from the offset to the offset plus the rounded-up viewport height are
                // visited, clipped to the last item; offset 10 and height 20.3 visit rows 10 to
                // 31. Without a viewer, last is -1 and nothing is visited.
                int last = (viewer == null) ? -1 : Math.Min(_grid.Items.Count - 1, first + (int)Math.Ceiling(viewer.ViewportHeight));
                for (int i = first; i <= last; i++)
                {
                    DataGridRow row = (DataGridRow)_grid.ItemContainerGenerator.ContainerFromIndex(i);
                    if (row != null)
                    {
                        row.IsSelected = Controller.IsSelected(row.Item);
                    }
                }
            }
            finally
            {
                EnableSelection();
            }
        }

        public void DisableSelection()
        {
            _selectionDisabled++;
        }

        public void EnableSelection()
        {
            // Extra EnableSelection calls never take the count below zero.
            if (_selectionDisabled > 0)
            {
                _selectionDisabled--;
            }
        }

        public void ClearShiftClickAnchor()
        {
            _shiftClickAnchor = null;
        }

        public bool IsEditingItem
        {
            // Read from the collection view; false while none is set.
            get { return _collectionView != null && _collectionView.IsEditingItem; }
        }

        public void CloseEdit(bool save)
        {
            if (save)
            {
                // When a row is being edited, committing or cancelling it raises RowEditEnding and
                // so NotifyDoneEditing.
                _grid.CommitEdit(DataGridEditingUnit.Row, true);
            }
            else
            {
                _grid.CancelEdit(DataGridEditingUnit.Row);
            }
        }

        /// <summary>Each column is read-only again as the controller says.</summary>
        public void ResetReadOnly()
        {
            if (Controller == null)
            {
                return;
            }
            for (int i = 0; i < _grid.Columns.Count; i++)
            {
                // Asks the controller by index in Columns, the same index Grid_BeginningEdit uses.
                _grid.Columns[i].IsReadOnly = Controller.IsReadOnlyColumn(i);
            }
        }

        public bool IsNewRowEnabled
        {
            get { return _newRecordButton.IsEnabled; }
            set { _newRecordButton.IsEnabled = value; }
        }

        /// <summary>An edit command (undo, cut, copy, paste, delete) for the grid; false when it cannot run.</summary>
        public bool OnDataGridCommand(RoutedCommand command)
        {
            // The grid is the target, so CanExecute and Execute go through the grid's command
            // bindings. A null command returns false.
            if (command == null || !command.CanExecute(null, _grid))
            {
                return false;
            }
            command.Execute(null, _grid);
            return true;
        }

        public void SetFocusToContent()
        {
            _grid.Focus();
        }

        #endregion Selection and editing

        #region Sort and filter icons

        public void SetSortIcon(int columnIndex, int direction)
        {
            // Out-of-range indices and headers that are not ColumnIconsHeader are ignored;
            // ClearSortIcons sets 0 on every header.
            if (columnIndex >= 0 && columnIndex < _grid.Columns.Count)
            {
                ColumnIconsHeader header = _grid.Columns[columnIndex].Header as ColumnIconsHeader;
                if (header != null)
                {
                    header.SetSortDirection(direction);
                }
            }
        }

        public void ClearSortIcons()
        {
            foreach (ColumnIconsHeader header in _grid.Columns.Select(c => c.Header).OfType<ColumnIconsHeader>())
            {
                header.SetSortDirection(0);
            }
        }

        public void SetFilterIcon(string columnName, bool show, string toolTip)
        {
            foreach (ColumnIconsHeader header in _grid.Columns.Select(c => c.Header).OfType<ColumnIconsHeader>())
            {
                // Every header whose name matches, ignoring case, is set, not only the first.
                if (string.Equals(header.ToString(), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    header.SetFilter(show, toolTip);
                }
            }
        }

        public void ClearFilterIcons()
        {
            foreach (ColumnIconsHeader header in _grid.Columns.Select(c => c.Header).OfType<ColumnIconsHeader>())
            {
                header.SetFilter(false, null);
            }
        }

        public bool IsReapplyEnabled
        {
            get { return _reapplyButton.IsEnabled; }
            set { _reapplyButton.IsEnabled = value; }
        }

        #endregion Sort and filter icons

        #region What is shown

        public bool ShowGridLines
        {
            get { return _grid.GridLinesVisibility != DataGridGridLinesVisibility.None; }
            set { _grid.GridLinesVisibility = value ? DataGridGridLinesVisibility.All : DataGridGridLinesVisibility.None; }
        }

        public bool ShowRowHeaders
        {
            get { return (_grid.HeadersVisibility & DataGridHeadersVisibility.Row) != 0; }
            // Hiding row headers keeps the column headers, and showing them turns both on.
            set { _grid.HeadersVisibility = value ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column; }
        }

        public bool ShowScrollBars
        {
            // Only the vertical bar is read, while the setter sets both bars to the same value.
            get { return ScrollViewer.GetVerticalScrollBarVisibility(_grid) != ScrollBarVisibility.Hidden; }
            set
            {
                ScrollBarVisibility visibility = value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;
                ScrollViewer.SetVerticalScrollBarVisibility(_grid, visibility);
                ScrollViewer.SetHorizontalScrollBarVisibility(_grid, visibility);
            }
        }

        public bool ShowToolBar
        {
            get { return _toolBar.Visibility == Visibility.Visible; }
            // Collapsed rather than hidden, so the grid takes the tool bar's space.
            set { _toolBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        #endregion What is shown

        #region Grid events

        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            Controller?.NotifyRowLoading(e.Row.Item, true);
        }

        private void Grid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            Controller?.NotifyRowLoading(e.Row.Item, false);
        }

        /// <summary>
        /// The user's selection goes to the controller; outside a drag it is handed on at once,
        /// within one when the mouse button is let go.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while selection is disabled for the view's own updates, during
            // initialization, and for SelectionChanged raised by an element inside the grid rather
            // than the grid itself.
            if (Controller == null || _selectionDisabled > 0 || IsInitializing || e.OriginalSource != _grid)
            {
                return;
            }
            // With Control held, the change adds to the selection instead of replacing it.
            bool addToSelection = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (_dragging)
            {
                // Inside a drag, the begin was sent on button down and the end follows on button
                // up.
                Controller.NotifySelectionChanged(e.AddedItems, e.RemovedItems, addToSelection);
            }
            else
            {
                // Outside a drag, for example from the keyboard, this change is bracketed on its
                // own.
                Controller.NotifyDragBegin();
                Controller.NotifySelectionChanged(e.AddedItems, e.RemovedItems, addToSelection);
                Controller.NotifyDragEnd();
            }
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = RowOf(e.OriginalSource);
            if (Controller == null || row == null)
            {
                return;
            }
            // A shift click with an anchor goes to the controller as a range from the anchor. It
            // is marked handled so the grid does not select by itself, and the anchor stays put.
            // The last argument is true when Control is not held.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && _shiftClickAnchor != null)
            {
                Controller.NotifyRecordShiftClick(_shiftClickAnchor, row, (Keyboard.Modifiers & ModifierKeys.Control) == 0);
                e.Handled = true;
                return;
            }
            // A plain click moves the anchor and starts a drag that Grid_PreviewMouseLeftButtonUp
            // ends.
            _shiftClickAnchor = row.Item;
            _dragging = true;
            Controller.NotifyDragBegin();
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Controller == null)
            {
                return;
            }
            // The drag ends first and then the row under the release is reported; a release
            // outside any row only ends the drag.
            if (_dragging)
            {
                _dragging = false;
                Controller.NotifyDragEnd();
            }
            DataGridRow row = RowOf(e.OriginalSource);
            if (row != null)
            {
                Controller.NotifyRecordChosen(row, CurrentColumn);
            }
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = RowOf(e.OriginalSource);
            // Marked handled only when the controller reports that it dealt with the double click.
            if (Controller != null && row != null && Controller.NotifyRecordDoubleClick(row, CurrentColumn))
            {
                e.Handled = true;
            }
        }

        private void Grid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (Controller == null)
            {
                return;
            }
            // A read-only column cancels the edit before it starts, with a beep only when the
            // controller asks for one.
            if (Controller.IsReadOnlyColumn(_grid.Columns.IndexOf(e.Column)))
            {
                e.Cancel = true;
                if (Controller.BeepOnReadOnly)
                {
                    SystemSounds.Beep.Play();
                }
                return;
            }
            // Otherwise the controller is told which row is starting to edit.
            Controller.NotifyStartedEditing(e.Row);
        }

        private void Grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            Controller?.NotifyDoneEditing();
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            Controller?.OnCellEnter(CurrentColumn);
        }

        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (Controller != null)
            {
                Controller.OnContextMenuRequested();
                // Marked handled so the grid shows no menu of its own; the controller shows its
                // own.
                e.Handled = true;
            }
        }

        /// <summary>A header click sorts the table by that column (not the grid by its cells).</summary>
        private void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Set before any check, so the grid never reorders its own items, even without a
            // controller.
            e.Handled = true;
            ColumnIconsHeader header = e.Column.Header as ColumnIconsHeader;
            if (Controller == null || header == null)
            {
                return;
            }
            // The controller picks the direction from the column's index and display position. The
            // sort is then by that header's name alone.
            bool ascending = Controller.ShouldClickSortAscending(_grid.Columns.IndexOf(e.Column), e.Column.DisplayIndex);
            Controller.Sort(new List<string> { header.ToString() }, new List<bool> { ascending }, true, false);
        }

        /// <summary>Tells the controller which rows and columns are in sight now.</summary>
        private void Grid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Offsets count rows, so TopRow is the first row in sight counted from 0, while
            // TopmostRow counts from 1. A VerticalOffset of 7.6 gives TopRow 7 and TopmostRow 8.
            RowListChangedEventArgs args = new RowListChangedEventArgs
            {
                TopRow = (int)e.VerticalOffset,
                VisibleRowsCount = (int)Math.Ceiling(e.ViewportHeight),
                TotalRowsCount = _grid.Items.Count,
            };
            int leftColumn = LeftmostColumn;
            // Only columns whose Visibility is Visible are counted.
            int visibleColumns = _grid.Columns.Count(c => c.Visibility == Visibility.Visible);
            args.TopRowChanged = args.TopRow != _lastRowList.TopRow;
            args.VisibleRowsCountChanged = args.VisibleRowsCount != _lastRowList.VisibleRowsCount;
            args.LeftColumnChanged = leftColumn != _lastLeftColumn;
            // Only a rise is flagged; fewer visible columns give false.
            args.VisibleColumnsCountIncreased = visibleColumns > _lastVisibleColumns;
            // The state is stored before handlers run, so a handler that scrolls again is compared
            // with this state.
            _lastRowList = args;
            _lastLeftColumn = leftColumn;
            _lastVisibleColumns = visibleColumns;
            _rowListChanged?.Invoke(this, args);
        }
        #endregion Grid events

        private ScrollViewer Viewer
        {
            // Searched afresh on each read; null before the grid's template is applied.
            get { return FindChild<ScrollViewer>(_grid); }
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth first: each child and then its subtree are searched before the next sibling,
            // and the first match is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = (child as T) ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static DataGridRow RowOf(object source)
        {
            DependencyObject element = source as DependencyObject;
            // Climbs from the clicked element to its DataGridRow. Elements that are not Visual,
            // such as text runs, use the logical parent, because VisualTreeHelper.GetParent
            // accepts only visuals. Returns null outside any row, for example on a header.
            while (element != null && !(element is DataGridRow))
            {
                element = (element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return (DataGridRow)element;
        }

        private static Button ToolBarButton(string text, RoutedEventHandler click)
        {
            Button button = new Button { Content = text };
            button.Click += click;
            return button;
        }

        /// <summary>The header's name, its sort arrow (up or down) and its filter icon with the filter as tip.</summary>
        private static DataTemplate HeaderTemplate()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            // An empty Binding shows the header object itself as text, while the icons bind to
            // properties of that same object.
            name.SetBinding(TextBlock.TextProperty, new Binding());
            panel.AppendChild(name);
            panel.AppendChild(Icon("\u25B2", "UpArrowVisibility", null));
            panel.AppendChild(Icon("\u25BC", "DownArrowVisibility", null));
            panel.AppendChild(Icon("\u22BD", "FilterVisibility", "FilterToolTip"));
            return new DataTemplate { VisualTree = panel };
        }

        private static FrameworkElementFactory Icon(string glyph, string visibilityPath, string toolTipPath)
        {
            FrameworkElementFactory icon = new FrameworkElementFactory(typeof(TextBlock));
            icon.SetValue(TextBlock.TextProperty, glyph);
            icon.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 0, 0));
            // Each icon's visibility is bound by property name to the ColumnIconsHeader that is
            // the header's content.
            icon.SetBinding(UIElement.VisibilityProperty, new Binding(visibilityPath));
            if (toolTipPath != null)
            {
                icon.SetBinding(FrameworkElement.ToolTipProperty, new Binding(toolTipPath));
            }
            return icon;
        }

        /// <summary>
        /// The trigger sets the cursor it was given (by its name); triggers come in while the
        /// controller sets the view up, before the style is first used.
        /// </summary>
        private static void AddCursorTrigger(Style style, TriggerBase trigger, string cursorName)
        {
            // A sealed style can no longer change, so the trigger is dropped.
            if (style.IsSealed)
            {
                return;
            }
            Setter setter = new Setter(FrameworkElement.CursorProperty, CursorOf(cursorName));
            // The cursor setter is added only to a Trigger or DataTrigger; any other trigger is
            // added without it.
            if (trigger is Trigger)
            {
                ((Trigger)trigger).Setters.Add(setter);
            }
            else if (trigger is DataTrigger)
            {
                ((DataTrigger)trigger).Setters.Add(setter);
            }
            style.Triggers.Add(trigger);
        }

        private static System.Windows.Input.Cursor CursorOf(string cursorName)
        {
            // An unknown cursor name gives the arrow.
            switch (cursorName)
            {
                case "CursorIBeam":
                    return Cursors.IBeam;
                case "CursorCrossHair":
                    return Cursors.Cross;
                case "CursorPointLink":
                    return Cursors.Hand;
                default:
                    return Cursors.Arrow;
            }
        }
    }
}
