/*
 * Declares what a legend designer controller must offer on top of the modal dialog contract:
 * command handling, layout switching, swatch and style refreshes, the frame property dialogs,
 * window title and handle queries, and frame removal. A legend is identified either by its
 * LegendControl or by an integer frame number or id, and native handles are passed as UIntPtr or
 * IntPtr.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    public interface ILegendDesignerController : IModalDialogController
    {
        bool OnCommand(RoutedCommand command);
        void NotifyWinContentsChanged();
        void SetCustomLayout();
        /// <summary>
        /// True selects the vertical automatic layout, false the horizontal one.
        /// </summary>
        void SetAutoLayout(bool bVertical);
        bool InitializeView();
        bool UpdateSwatches(UIntPtr hParentVl);
        bool UpdateReferenceSamples();
        bool RefreshStyles();
        /// <summary>
        /// Same refresh as the parameterless overload, but scoped by a native parent handle.
        /// </summary>
        bool RefreshStyles(UIntPtr hParentVl);
        void OnContextMenuRequested();
        void ReportErrors(bool bImmediate);
        void OnFramePropertiesDialog(int legendNum);
        /// <summary>
        /// Overload that identifies the frame by its control instead of its legend number.
        /// </summary>
        void OnFramePropertiesDialog(LegendControl legendControl);
        void OnTitleFramePropertiesDialog(int legendNum);
        void OnModifyThematics(int legendNum);
        void NotifyKeyDown(KeyEventArgs e);
        void OnFrameSelectionChanged();
        void OnGuidelinesChanged();
        bool UpdateThemeColumnsNumber(LegendControl legend);
        bool QuickRefresh();
        string GetWindowTitle();
        bool SetWindowTitle(string windowTitle);
        bool RunMapBasicCommand(string mbCommand);
        IntPtr GetLegendMapWindow();
        IntPtr GetLegendDesignerWindow();
        /// <summary>
        /// Maps a control to the integer id used by IsThemeFrame, GetLegendAlpha and
        /// RemoveLegendFrame.
        /// </summary>
        int GetLegendFrameId(LegendControl legend);
        bool IsThemeFrame(int frameId);
        string GetStringResource(int resId);
        IEnumerable<string> GetPaperUnitsList();
        void UpdateMenuItemState();
        /// <summary>
        /// Unlike the parameterless InitializeView, this binds a specific view and a starting
        /// position for placing frames.
        /// </summary>
        bool InitializeView(ILegendDesignerView view, double x, double y);
        void SetAutoArrangeStart(double x, double y);
        bool AddToView(double x, double y);
        void ScrollIntoView();
        void RemoveSelectedLegendFrames();
        void RemoveLegendFrame(int frameId);
        int GetFramesCount();
        int GetLegendAlpha(int frameId);
        bool GetLegendSwatchSmoothing();
        void NotifyLegendControlRemoved(LegendControl legend);
    }
}
