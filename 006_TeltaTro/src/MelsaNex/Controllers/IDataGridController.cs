using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// What the browser's view (DataGridControl) asks of its controller: the rows it shows and
    /// leaves, the user's selections, clicks and edits, and the sort, filter and tool bar commands.
    /// </summary>
    public interface IDataGridController
    {
        bool IsReadOnly { get; set; }
        bool BeepOnReadOnly { get; }
        bool IsReadOnlyColumn(int columnNumber);
        bool IsSelected(object row);

        void NotifyRowLoading(object miRow, bool bLoading);
        void NotifySelectionChanged(IList added, IList removed, bool bControlKey);
        void NotifyRecordShiftClick(object anchorRow, DataGridRow shiftClickRow, bool bUnSelectPrev);
        void NotifyDragBegin();
        void NotifyDragEnd();
        bool NotifyRecordChosen(DataGridRow row, int columnNumber);
        bool NotifyRecordDoubleClick(DataGridRow row, int columnNumber);
        void NotifyStartedEditing(DataGridRow row);
        void NotifyDoneEditing();
        void OnCellEnter(int columnIndex);
        void OnContextMenuRequested();

        bool ShouldClickSortAscending(int columnIndex, int columnDisplayIndex);
        bool Sort(List<string> columNames, List<bool> isAscendings, bool useMbCommand, bool toggleOff);
        void ColumnHeaderFilterMenuClicked();
        void ToolBarButtonClicked(int menuItemId);
        bool NewRecord();
    }
}
