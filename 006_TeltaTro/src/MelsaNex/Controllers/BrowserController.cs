/*
 * Gives a browser data grid its selection handling, running between WPF grid events and the native
 * selection held by the data provider. Both constructors take the shared event broker and
 * subscribe to it, so every broker SelectionChanged refreshes the grid's selection state.
 * Selection changes reported by the grid go into two sorted sets of row ids, one for rows to
 * select and one for rows to unselect. When a drag ends, the ids in each set are sent to the
 * provider as runs of consecutive ids: unselections first, then selections. CleanUpSubscriptions
 * reads the broker field, and Deinitialize sets it to null, so the first must run before the
 * second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Interop;


namespace TeltaTro.MelsaNex.Controllers
{
    public class BrowserController : DataGridController
    {
        /// <summary>
        /// Mode from the most recent NotifySelectionChanged; read only when pending selections are
        /// flushed, where false means the first selected range also clears the previous selection.
        /// </summary>
        private bool _bAddToSelection = false;
        /// <summary>
        /// Row ids waiting to be selected; the SortedSet keeps them in ascending order so
        /// FireSelectionChanged can group them into ranges.
        /// </summary>
        private SortedSet<int> _addToSelectionList = new SortedSet<int>();
        /// <summary>
        /// Row ids waiting to be unselected; an id is only put here if it was not already waiting
        /// in _addToSelectionList.
        /// </summary>
        private SortedSet<int> _removeFromSelectionList = new SortedSet<int>();
        private EventBroker _eventBroker;

        // for HWND
        public BrowserController(long win, IDataGridView dataGridView, IDataGridProvider<TeltaTroRow> dataProvider, int winStyle)
            : base(win, dataGridView, dataProvider, winStyle)
        {
            _eventBroker = EventBroker.GetEventBroker();
            // The broker must be assigned first, because FinishConstruction subscribes to it.
            FinishConstruction();
        }

        // for HWndHost from managed code
        public BrowserController(HwndSource hwndSource, IDataGridView dataGridView, IDataGridProvider<TeltaTroRow> dataProvider)
            : base(hwndSource, dataGridView, dataProvider)
        {
            _eventBroker = EventBroker.GetEventBroker();
            FinishConstruction();
        }

        #region BrowserController
        public override void OnContextMenuRequested()
        {
            // Brings this window to the front before the shared context menu is shown for the
            // browser window type.
            this.MakeFront();
            InteropUtility.DisplayContextMenu(InteropController.TeltaTroWindowType.BROWSER);
        }

        public override void NotifySelectionChanged(IList added, IList removed, [MarshalAs(UnmanagedType.U1)] bool bAddToSelection)
        {
            // Selection changes are only stored here, not applied; they are applied in
            // EndDelayedSelection, which runs when a drag ends.
            UpdateDelayedSelection(added, removed, bAddToSelection);
        }

        public override void Reset([MarshalAs(UnmanagedType.U1)] bool preserveColumnPosition)
        {
            // WPF datagrid control start column index starts from 0
            int currentLeftColumn = 0;
            // Without preservation the view scrolls back to column 0; for example, a grid scrolled
            // to column 4 comes back at column 0 after Reset(false) and at column 4 after
            // Reset(true).
            if (preserveColumnPosition)
            {
                currentLeftColumn = LeftmostColumn;
            }

            // preserve current browser setup
            StartSetupView();
            // StartSetupView and FinishSetUpView are called as a pair to rebuild the view.
            FinishSetUpView();

            // The leftmost column is only restored when the grid has rows after setup.
            if (!IsEmpty)
            {
                LeftmostColumn = currentLeftColumn;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsSelected(object row)
        {
            if (row == null) return false;

            TeltaTroRow miRow = row as TeltaTroRow;
            if (miRow == null)
            {
                return false;
            }

            // The all-or-none flags are checked before the provider, so the per-row lookup only
            // runs when part of the rows are selected.
            if (NoneSelected())
            {
                return false;
            }
            else if (AllSelected())
            {
                return true;
            }

            return _dataProvider.IsSelected(miRow.RowId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsValid(object row)
        {
            if (row == null) return false;

            TeltaTroRow miRow = row as TeltaTroRow;
            if (miRow == null)
            {
                return false;
            }

            // Any object that is not a TeltaTroRow, null included, is reported as invalid.
            return miRow.IsValid;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsBound(object row)
        {
            if (row == null) return false;

            TeltaTroRow miRow = row as TeltaTroRow;
            if (miRow == null)
            {
                return false;
            }

            return miRow.IsBound;
        }

        public override void OnSelectionCleared()
        {
            Module1.wait_cursor2();

            // Fixed arguments are passed to the native selection routine after the wait cursor is
            // shown.
            Module1.sel_select_gid(0, 0, -1, 0);
        }

        public override void CleanUpSubscriptions()
        {
            // Undoes the subscription made in FinishConstruction; after Deinitialize the broker
            // field is null and this line throws.
            _eventBroker.SelectionChanged -= EventBroker_SelectionChanged;

            IDisposable disposableData = GetDataProvider() as IDisposable;
            if (disposableData != null)
            {
                disposableData.Dispose();
            }
        }

        public override void UpdateRows(int id, [MarshalAs(UnmanagedType.U1)] bool bInsert, [MarshalAs(UnmanagedType.U1)] bool bUnsort)
        {
            try
            {
                // Any insert or update marks the data as edited since the last sort or filter.
                _isEditedSinceLastSortFilter = true;
                // Grid selection is turned off while the provider changes rows, and the finally
                // block turns it back on even if the provider throws.
                _dataGridView.DisableSelection();
                if (bInsert)
                {
                    // Inserts always remove sorting and filtering first; updates do so only when
                    // bUnsort is true.
                    UnsortUnfilterIfSortedFiltered();
                    _dataProvider.InsertRow();
                    // A new row is never selected, so the all-selected flag cannot stay true.
                    _allSelected = false;
                }
                else
                {
                    if (bUnsort)
                    {
                        UnsortUnfilterIfSortedFiltered();
                    }
                    _dataProvider.UpdateRow(id);
                }
            }
            finally
            {
                _dataGridView.EnableSelection();
            }
        }

        public override void Deinitialize()
        {
            // Both sets are emptied and set to null; after this, the add and remove helpers do
            // nothing, because they check for null.
            if (_addToSelectionList != null)
            {
                _addToSelectionList.Clear();
                IDisposable disposableData = _addToSelectionList as IDisposable;
                if (null != disposableData)
                {
                    disposableData.Dispose();
                }
                _addToSelectionList = null;
            }

            if (_removeFromSelectionList != null)
            {
                _removeFromSelectionList.Clear();
                IDisposable disposableData = _removeFromSelectionList as IDisposable;
                if (null != disposableData)
                {
                    disposableData.Dispose();
                }
                _removeFromSelectionList = null;
            }

            _eventBroker = null;

            // The base class is deinitialized last, after this class has released its own state.
            base.Deinitialize();
        }

        public override void NotifyDragBegin()
        {
            base.NotifyDragBegin();

            // Starts each drag with empty pending sets, so only changes made during the drag are
            // applied when it ends.
            BeginDelayedSelection();
        }

        public override void NotifyDragEnd()
        {
            // Pending changes are applied before the base class finishes the drag.
            EndDelayedSelection();

            base.NotifyDragEnd();
        }
        #endregion

        #region Private Area
        /// <summary>
        /// Splits the ascending id set into runs of consecutive ids and fires one provider
        /// notification per run; for example {3,4,5,9,10} gives (3,5) and then (9,10).
        /// </summary>
        private void FireSelectionChanged(SortedSet<int> sortedKeyList, [MarshalAs(UnmanagedType.U1)] bool bSelecting, [MarshalAs(UnmanagedType.U1)] bool bUnselectPrev)
        {
            if ((null != sortedKeyList) && (0 < sortedKeyList.Count))
            {
                int startingKey;
                int nextKey;
                int keyIter;

                using (var iter = sortedKeyList.GetEnumerator())
                {
                    if (iter.MoveNext())
                    {
                        startingKey = iter.Current;
                        nextKey = startingKey;

                        // A set with a single id skips the loop and is sent as a range from that
                        // id to itself.
                        if (iter.MoveNext())
                        {
                            do
                            {
                                keyIter = iter.Current;
                                if (keyIter == (nextKey + 1))
                                {
                                    // increasing by 1
                                    nextKey = keyIter;
                                }
                                else
                                {
                                    // notify the broker
                                    _dataProvider.FireSelectionChanged(startingKey, nextKey, bSelecting, bUnselectPrev);

                                    // Only the first range may clear the previous selection; later
                                    // ranges must add to it, or each would undo the one before.
                                    bUnselectPrev = false;

                                    // starts another batch
                                    startingKey = keyIter;
                                    nextKey = keyIter;
                                }

                            } while (iter.MoveNext());
                        }
                        // do the rest
                        _dataProvider.FireSelectionChanged(startingKey, nextKey, bSelecting, bUnselectPrev);
                    }
                }
            }
        }

        private void FinishConstruction()
        {
            // Reads the current selection status before subscribing, so the grid starts with the
            // right state.
            UpdateSelectionStatus();

            _eventBroker.SelectionChanged += EventBroker_SelectionChanged;
        }

        private void EventBroker_SelectionChanged(object sender, EventArgs e)
        {
            UpdateSelectionStatus();

            // The status is updated before the grid is repainted, so the repaint uses the new
            // state.
            _dataGridView.RefreshSelection();
        }

        #region Delayed selection
        /// <summary>
        /// Clears the list of rows in the data grid view that are selected and the list of rows that are unselected.
        /// </summary>
        private void BeginDelayedSelection()
        {
            // Both sets are emptied so that changes left over from earlier notifications are not
            // applied at the end of this drag.
            _addToSelectionList.Clear();
            _removeFromSelectionList.Clear();
        }

        /// <summary>
        /// In the data grid view, unselects the rows in the list of rows to unselect.
        /// Selects the rows in the list of rows to select.  If selecting anew, unselects any previously selected rows.
        /// </summary>
        private void EndDelayedSelection()
        {
            // Unselections are sent before selections, so a row that is unselected and then
            // selected again ends up selected.
            FireSelectionChanged(_removeFromSelectionList, false, false);

            // The flag is inverted: when not adding to the selection, the first selected range
            // replaces the previous selection.
            var bAddToSelection = (byte)((_bAddToSelection) ? 0 : 1);
            FireSelectionChanged(_addToSelectionList, true, bAddToSelection != 0 );

            // The sets are emptied after sending, so the same changes are not sent again at the
            // next drag end.
            _addToSelectionList.Clear();
            _removeFromSelectionList.Clear();
        }

        /// <summary>
        /// Stores which rows to select and unselect in the data grid view.
        /// </summary>
        /// <param name="added">The rows to select.</param>
        /// <param name="removed">The rows to unselect.</param>
        /// <param name="bAddToSelection">If true, adds to what is currently SELECTED; otherwise, selects anew.</param>
        private void UpdateDelayedSelection(IList added, IList removed, [MarshalAs(UnmanagedType.U1)] bool bAddToSelection)
        {
            AddTeltaTroRowsToSelectionList(added);
            RemoveTeltaTroRowsFromSelectionList(removed);
            // Only the most recent mode is kept; it is used for the whole batch when the drag
            // ends.
            _bAddToSelection = bAddToSelection;
        }

        private void AddTeltaTroRowsToSelectionList(IList rowList)
        {
            // Only the first element's type is checked. Every element is then cast to TeltaTroRow,
            // so a mixed list would throw on the cast. The SortedSet ignores duplicate ids.
            if ((null != _addToSelectionList) && (null != rowList) && (0 < rowList.Count) && (rowList[0].GetType() == typeof(TeltaTroRow)))
            {
                for (int i = 0; i < rowList.Count; i++)
                {
                    int rowId = ((TeltaTroRow)(rowList[i])).RowId;
                    if (false == _addToSelectionList.Contains(rowId))
                    {
                        _addToSelectionList.Add(rowId);
                    }
                }
            }
        }

        private void RemoveTeltaTroRowsFromSelectionList(IList rowList)
        {
            // Also requires the add set, because a removal first looks for the id there.
            if ((null != _addToSelectionList) && (null != _removeFromSelectionList) && (null != rowList) && (0 < rowList.Count) && (rowList[0].GetType() == typeof(TeltaTroRow)))
            {
                for (int i = 0; i < rowList.Count; i++)
                {
                    int rowId = ((TeltaTroRow)(rowList[i])).RowId;

                    // if the row in the list of rows to select, remove it from the list
                    if (_addToSelectionList.Contains(rowId))
                    {
                        // A row selected and then unselected during the same drag cancels out; for
                        // example, adding id 5 and then removing it leaves both sets without 5, so
                        // no notification is sent for it.
                        _addToSelectionList.Remove(rowId);
                    }

                    //otherwise, add it to the list of rows to unselect
                    else if (false == _removeFromSelectionList.Contains(rowId))
                    {
                        _removeFromSelectionList.Add(rowId);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
