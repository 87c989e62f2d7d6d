using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.DataAccess;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The browser's view as its controller (DataGridController) and the core's entry points
    /// (Module1) drive it: the grid of a table's rows, its column headers with their sort and
    /// filter icons, and its tool bar.
    /// </summary>
    public interface IDataGridView
    {
        IDataGridController Controller { get; set; }
        ListCollectionView CollectionView { get; set; }
        event EventHandler<RowListChangedEventArgs> RowListChanged;

        void Initialize(bool isRightToLeft);
        void SetSubscriptions();
        void Deinitialize();
        bool IsInitializing { get; set; }

        // columns and cursors
        void AddGridColumn(TeltaTroColumn column, Binding displayBinding, Binding editBinding, bool isReadOnly);
        void AddCursorTrigger(TriggerBase trigger, string cursorName);
        void AddHeaderCursorTrigger(TriggerBase trigger, string cursorName);
        void OnCurrentToolChanged();
        void ResizeColumns(bool bIgnoreUserModifiedColumns, double dScale);
        int GetColumnDisplayIndex(string columnName);
        bool GetFontInfo(out string fontName, out double fontSize, out bool isBold, out bool isItalic, out Color fontColor);
        void SetFont(string fontName, double fontSize, bool isBold, bool isItalic, Color fontColor);
        void SetAlternatingRowColor(Color rowColor);

        // position
        int TopmostRow { get; set; }
        int LeftmostColumn { get; set; }
        int CurrentColumn { get; }
        int CurrentColumnDisplayIndex { get; }
        void GetCurrentCellInfo(out int row, out int column, bool displayIndex);

        // selection and editing
        void RefreshSelection();
        void DisableSelection();
        void EnableSelection();
        void ClearShiftClickAnchor();
        bool IsEditingItem { get; }
        void CloseEdit(bool save);
        void ResetReadOnly();
        bool IsNewRowEnabled { get; set; }
        bool OnDataGridCommand(RoutedCommand command);
        void SetFocusToContent();

        // sort and filter icons
        void SetSortIcon(int columnIndex, int direction);
        void ClearSortIcons();
        void SetFilterIcon(string columnName, bool show, string toolTip);
        void ClearFilterIcons();
        bool IsReapplyEnabled { get; set; }

        // what is shown
        bool ShowGridLines { get; set; }
        bool ShowRowHeaders { get; set; }
        bool ShowScrollBars { get; set; }
        bool ShowToolBar { get; set; }
    }
}
