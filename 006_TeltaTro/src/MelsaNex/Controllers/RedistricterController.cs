using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Automation;
using System.Windows.Interop;

using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    using global::TeltaTro.MelsaNex.Interop;

    /// <summary>
    /// Grid controller for the redistricting view; selection is not tracked here, so the selection
    /// overrides return fixed answers.
    /// </summary>
    public class RedistricterController : DataGridController
    {
        /// <summary>
        /// Constructs the RedistricterController object
        /// </summary>
        /// <param name="hwndSource">The window source of the window displaying a data grid view</param>
        /// <param name="dataGridView">Alternative version of data grid view to be used when the view is not visible</param>
        /// <param name="dataProvider">A data provider object that provides row data that can be used by a DataGrid</param>
        public RedistricterController(HwndSource hwndSource, IDataGridView dataGridView,
                                        IDataGridProvider<TeltaTroRow> dataProvider) :
            base(hwndSource, dataGridView, dataProvider)
        {
        }

        /// <summary>
        /// Called to display the context menu based on what the context menu is having focus. 
        /// </summary>
        public override void OnContextMenuRequested()
        {
            TeltaTro.MelsaNex.Interop.InteropUtility.DisplayContextMenu(22);
        }

        /// <summary>
        /// Called by SelectionChanged event handler, to de-select(remove) rows in this view that were removed from the selection in another data view,
        /// and to select rows in this data view that were just selected in another data view.
        /// </summary>
        /// <param name="added">List containing the newly-selected rows</param>
        /// <param name="removed">List containing the rows that were removed from the selection</param>
        /// <param name="bControlKey">True if either of the Control keys is currently down.</param>
        public override void NotifySelectionChanged(IList added, IList removed, [MarshalAs(UnmanagedType.U1)] bool bControlKey)
        {
        }

        /// <summary>
        /// Reset the cells to reflect cell updates to the grid.
        /// </summary>
        /// <param name="preserveColumnPosition">If true, reaset the columns to the position they were at the beginning of the current Redistrict session (Cancel Preview).
		///  If false, reset the columns to the positions they were at the beginning of the previous apply (Reset Columns). NOTE:
		///   Additional columns resulting from calculation statistics are always removed after each Redistrict. </param>
        public override void Reset([MarshalAs(UnmanagedType.U1)] bool preserveColumnPosition)
        {
            // Just start and finish the set up view in this controller (Redistricter)
            // Everything else seems to be set up correctly in Winform
            StartSetupView();
            // StartSetupView and FinishSetUpView are called as a pair; the preserveColumnPosition
            // flag is not used by this override.
            FinishSetUpView();
        }

        /// <summary>
        /// Rows are never reported as selected in this view.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsSelected(object row)
        {
            return false;
        }

        /// <summary>
        /// Returns TRUE if the specified row is valid. If the specified row is null, return false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsValid(object row)
        {
            TeltaTroRow rowTeltaTro = null;
            if (row == null) return false;

            // The cast throws InvalidCastException for a non-row object; the null check that
            // follows is only reached for a real row.
            rowTeltaTro = (TeltaTroRow)row;
            if (rowTeltaTro == null) return false;
            return rowTeltaTro.IsValid;
        }

        /// <summary>
        /// Returns TRUE if the specified row is bound. If the specified row is null, return false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsBound(object row)
        {
            TeltaTroRow rowTeltaTro = null;
            if (row == null) return false;

            // Same cast rule as IsValid: a non-row object throws instead of returning false.
            rowTeltaTro = (TeltaTroRow)row;
            if (rowTeltaTro == null) return false;
            return rowTeltaTro.IsBound;
        }

        public override void OnSelectionCleared()
        {
        }

        /// <summary>
        /// Reports all rows selected, which agrees with NoneSelected returning false even though
        /// IsSelected is false for every row.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AllSelected()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool NoneSelected()
        {
            return false;
        }

        public override void CleanUpSubscriptions()
        {
            return;
        }

    }
}
