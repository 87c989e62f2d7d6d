/*
 * Declares the view side of the legend designer. The view holds a controller reference and places
 * LegendControl frames on a canvas with position, size, z-order, brushes and a frame name. It also
 * handles automatic arrangement, grid and guideline snapping, and sizing queries. Separate
 * interfaces cover moving selected frames, guideline and grid settings, and title text frames, so
 * a class can implement only the parts it needs.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Kept apart from ILegendDesignerView, which inherits it, so frame movement can be requested
    /// through this narrower type.
    /// </summary>
    public interface IFrameMovement
    {
        bool MoveSelectedFrames();
    }

    /// <summary>
    /// Gathers grid, guideline and toolbar settings, plus Can... flags that report whether the
    /// matching command is available.
    /// </summary>
    public interface ILegendDesignerGuiSettings
    {
        void ShowHideGuidelines(bool show);
        void RemoveAllGuidelines();
        void SetGuidelineSettings(Color color);
        void SetGridSettings(Color color, bool showGrid, bool snapToGrid);
        bool CanRemoveAllGuideLines { get; }
        bool CanRemoveFrames { get; }
        bool CanEditProperties { get; }
        bool IsToolBarVisible { get; set; }
    }

    /// <summary>
    /// The Controller property lets the view call back into its controller, which has its own
    /// InitializeView taking an ILegendDesignerView.
    /// </summary>
    public interface ILegendDesignerView : IFrameMovement
    {
        ILegendDesignerController Controller { get; set; }
        void NotifyLegendContentChanged();
        /// <summary>
        /// Returns separate horizontal and vertical factors, because the two DPIs can differ.
        /// </summary>
        void GetDpiScaleFactors(out double dpiDx, out double dpiDy);
        /// <summary>
        /// The fullest AddLegend overload, which sets position, brushes, border width, z-order,
        /// frame name and index in one call.
        /// </summary>
        bool AddLegend(LegendControl legendControl, double x, double y, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex);
        bool AddLegend(LegendControl legendControl, double x, double y);
        bool AddLegend(LegendControl legend);
        bool AddLegend(LegendControl legend, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex);
        /// <summary>
        /// Arranges the given legends from the start point (x, y). The other overloads take only
        /// the orientation, or a start index.
        /// </summary>
        void AutoArrange(bool bVerticalLayout, IEnumerable<LegendControl> legends, double x, double y);
        void AutoArrange(bool bVerticalLayout);
        void AutoArrange(bool bVerticalLayout, int startIndex);
        void RemoveLegend(LegendControl legendControl);
        void SetLegendVisibility(LegendControl legendControl, bool bVisible);
        bool IsLegendFrameSelected(LegendControl legendControl);
        void FrameProperties();
        void ModifyTheme();
        void ToggleGrid();
        void ToggleSnapToGrid();
        void AddHorizontalGuideline();
        void AddVerticalGuideline();
        bool GetGuidelineVisibility();
        bool CanSnapToGuideline(bool bHorizontal);
        void SnapToLeftGuideline();
        void SnapToRightGuideline();
        void SnapToTopGuideline();
        void SnapToBottomGuideline();
        void QuickRefresh();
        bool SetLegendPosition(LegendControl item, double x, double y);
        /// <summary>
        /// The position comes back through the ref parameters, and the bool reports whether it
        /// could be read.
        /// </summary>
        bool GetLegendPosition(LegendControl legend, ref double x, ref double y);
        double GetLegendHeight(LegendControl legend);
        double GetLegendWidth(LegendControl legend);
        int GetLegendZPriority(LegendControl legend);
        int GetLegendItemNum(LegendControl legend);
        string GetLegendFrameName(LegendControl legend);
        SolidColorBrush GetLegendBackgroundBrush(LegendControl legend);
        SolidColorBrush GetLegendForegroundBrush(LegendControl legend);
        SolidColorBrush GetLegendBorderBrush(LegendControl legend);
        short GetLegendBorderPenWidth(LegendControl legend);
        bool SetLegendHeight(LegendControl legend, double height);
        void SetLegendColumns(LegendControl legend, int numColumns);
        bool SetLegendOrder(LegendControl legend, Order orderType);
        bool SetLegendRowDisplayIndex(LegendControl legend, int rowIndexToChange, int newDisplayIndex);
        void UpdateControl(LegendControl legend, bool bUpdateRowDisplay);
        /// <summary>
        /// RenderAsBitmap passes 1.0 for both values and, only when this returns true, uses
        /// Math.Min(width / visibleWidth, height / visibleHeight) as the render scale. For example,
        /// an 800x600 target over a 400x400 visible area gives min(2, 1.5) = 1.5.
        /// </summary>
        bool GetVisibleSize(ref double width, ref double height);
        void DisableLegendDesignerWindow();
        void BringIntoView(UserControl userControl);
        void SetFocusToContent();
    }

    /// <summary>
    /// Counterpart of the legend frame calls for LegendTextFrame title frames, covering add,
    /// position, selection, size and update.
    /// </summary>
    public interface ILegendTextView
    {
        bool AddTitleFrame(LegendTextFrame titleFrame, double x, double y);
        bool SetTitleFramePosition(LegendTextFrame item, double x, double y);
        void RemoveTitleFrame(LegendTextFrame legendTextFrame);
        bool IsTitleFrameSelected(LegendTextFrame legendTextFrame);
        bool SelectTitleFrame(LegendTextFrame titleLegend);
        bool GetTextFramePosition(LegendTextFrame textFrame, ref double x, ref double y);
        double GetTextFrameWidth(LegendTextFrame textFrame);
        double GetTextFrameHeight(LegendTextFrame textFrame);
        bool SetTextFrameWidth(LegendTextFrame textFrame, double height);
        void UpdateTextControl(LegendTextFrame textFrame);
    }
}
