using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.UndoRedo;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Contract for the print-layout designer view: frame creation, lookup by item number and page
    /// index, selection, stacking order, pages, grid, zoom, clipboard, keyboard commands and undo.
    /// Most lookups take an item number together with a page index, so both must refer to the same
    /// page; the bool-returning getters report through their return value whether the item was
    /// found.
    /// </summary>
    public interface ILayoutView : IFrameMovement
    {
        // controller
        ILayoutController Controller { get; set; }

        // undo redo
        UndoStack UndoRedoStack { get; }
        /// <summary>
        /// Undo is active while an undo or redo is being applied, so that changes made during it
        /// are not recorded as new actions.
        /// </summary>
        bool IsUndoActive { get; }

        // cleanup
        void Deinitialize();

        // designer thumbnail
        void NotifyFrameContentChanged();

        // add items
        // add empty frame
        IFrame AddEmptyFrame(LayoutFrameProperties layoutFrameProperties, IFontProperties fontProperties, int itemIndex);
        // add ellipse
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddEllipseFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add rectangle
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddRectangleFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add polyline
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddPolylineFrame(
                Brush borderBrush,
                short penWidth,
                LayoutFrameProperties layoutFrameProperties,
                List<System.Windows.Point> points,
                int frameIndex);
        /// <summary>
        /// Adds one polyline frame per inner list, all sharing the same brush, pen width and frame
        /// properties. No index is taken, so the new frames take the default stacking position; the
        /// returned list lets callers reach each created frame.
        /// </summary>
        List<IFrame> AddPolylineFrames(
                Brush borderBrush,
                short penWidth,
                LayoutFrameProperties layoutFrameProperties,
                List<List<System.Windows.Point>> polylines);
        // add polygon
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddPolygonFrame(
                Brush fillBrush,
                Brush borderBrush,
                short penWidth,
                LayoutFrameProperties layoutFrameProperties,
                List<System.Windows.Point> points,
                int frameIndex);
        /// <summary>
        /// Adds one polygon frame per inner point list, sharing fill, border and pen settings. As
        /// with the polyline batch, no stacking index is given, and the returned list holds the
        /// created frames.
        /// </summary>
        List<IFrame> AddPolygonFrames(
                Brush fillBrush,
                Brush borderBrush,
                short penWidth,
                LayoutFrameProperties layoutFrameProperties,
                List<List<System.Windows.Point>> polygons);
        // add rounded rectangle
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddRoundedRectangleFrame(double radiusX, double radiusY, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add line
        // if frameIndex < 0, then frame will be at top of ZOrder
        IFrame AddLineFrame(double x1, double y1, double x2, double y2, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add symbol
        // if frameIndex < 0, then frame will be at top of ZOrder
        bool AddSymbolFrame(ISymbolFrameControl symbolFrame, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add map frame
        // if frameIndex < 0, then frame will be at top of ZOrder
        IActivatableFrame AddMapFrame(IntPtr srcWinId, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // add user control frame
        // if frameIndex < 0, then frame will be at top of ZOrder
        IActivatableFrame AddFrame(UserControl userControl, LayoutFrameProperties layoutFrameProperties, int frameIndex);
        // Add bDoingWorkspaceOpen to prevent annoying UpdateLayout() calls and re-positioning of the
        // text frame that seem to screw up the Z-toOrder of other text frames, so that subsequent operations with
        // selected text frames (such as font open/close via the format toolbar) might apply to the wrong frame.
        // The text frame should probably be re-positioned after adding all of the other text frames, anyway, 
        // since it can be big, and might actually be 'in front' of all of the other frames...
        // if frameIndex < 0, then frame will be at top of ZOrder
        bool AddTextFrame(ITextFrameControl textFrame, LayoutFrameProperties layoutFrameProperties, bool isUiCreated, bool bDoingWorkspaceOpen, int frameIndex);
        // Used for placeholder frames for unopened custom user control frames created using an Addin dll
        // add only unactivatable/unselectable placeholder frame for custom frame with no loaded addin
        bool AddNoAddinCustomFrame(string addinMbxFileName, string seriliazedFileName, string xpsFileName, LayoutFrameProperties layoutFrameProperties);


        // add frame which has already been created (by View.AddItem(DesignerItem item, int layoutPageIndex, int itemNum)
        // used by LibraryWindow
        bool AddItem(DesignerItem item, int layoutPageIndex, int itemIndex = -1, bool trySnapToGrid = true);

        /// <summary>
        /// Returns only text frames among the current selection; the list is empty rather than null
        /// when none are selected, if the implementation follows the list-returning pattern of the
        /// other methods.
        /// </summary>
        List<ITextFrameControl> GetSelectedTextFrames();
        /// <summary>
        /// Returns the currently selected designer items, in no stated order;
        /// GetZOrderSortedSelectedItems gives them in stacking order.
        /// </summary>
        List<DesignerItem> GetSelectedItems();
        bool HasSelectedTextFrames();
        /// <summary>
        /// Adds an image frame; frameIndex follows the same stacking rule as the other add methods,
        /// where a negative value places the frame on top.
        /// </summary>
        bool AddImageFrame(ImageFrameControl imageFrameControl, LayoutFrameProperties layoutFrameProperties, int frameIndex);

        /// <summary>
        /// Returns the canvas hosting the given page; the index must be within 0 and NumberOfPages
        /// - 1.
        /// </summary>
        LayoutCanvas GetLayoutCanvasForPage(int layoutPageIndex);


        // get item num of IFrame
        int GetItemNum(IFrame iFrame, int layoutPageIndex);

        // get item num (int) and layoutPageIndex of IFrame
        int GetItemNumAndPageIndex(IFrame iFrame, out int layoutPageIndex);

        // get position
        bool GetItemPosition(int itemNum, int layoutPageIndex, out double x, out double y);
        // DesignerItem versions used by RemoveSelectedItems
        DesignerItem GetDesignerItem(int itemNum, int layoutPageIndex);
        /// <summary>
        /// DesignerItem versions skip the item-number lookup, which suits multiselect, where items
        /// are held directly and indices may shift as frames are removed.
        /// </summary>
        bool GetDesignerItemPosition(DesignerItem designerItem, out double x, out double y);

		        // get size
        bool GetItemSize(int itemNum, int layoutPageIndex, out double width, out double height);
        // DesignerItem version used by RemoveSelectedItems
        bool GetDesignerItemSize(DesignerItem designerItem, out double width, out double height);

        // update layout
        bool ItemUpdateLayout(int itemNum, int layoutPageIndex);

        // get user control frame window id
        // used for duplicating
        IntPtr GetItemWin(int itemNum, int layoutPageIndex);

        // get user control frame's content
        // used for printing
        object GetItemContent(int itemNum, int layoutPageIndex);

        // get user control frame aspect ratio (height / width)
        // used for grouping
        double? GetItemAspectRatio(int itemNum, int layoutPageIndex);

        // get window handle of legend designer used for legend frame
        // used in WS_L_ActSingleFrame_Experiment.cpp
        IntPtr GetItemLegendDesignerWin(int itemNum, int layoutPageIndex);
        // get legend frame id
        // used in WS_L_ActSingleFrame_Experiment.cpp
        int GetItemLegendFrameId(int itemNum, int layoutPageIndex);

        // get size min and max
        // used by resizing
        bool GetItemSizeMinMax(int itemNum, int layoutPageIndex, out double minWidth, out double minHeight, out double maxWidth, out double maxHeight);

        // get pen
        bool GetItemPen(int itemNum, int layoutPageIndex, out Brush penBrush, out short penWidth);

        // get fill brush
        bool GetItemFillBrush(int itemNum, int layoutPageIndex, out Brush fillBrush);

        // get the frame's zPriority (build canvas order)
        int GetFrameZPriority(int itemNum, int layoutPageIndex);

        /// <summary>
        /// Releases frames held by the view; Deinitialize is the broader cleanup.
        /// </summary>
        void CleanupFrames();

        /// <summary>
        /// Returns a text form of the item for the legacy side, as the Mb suffix used by the other
        /// MapBasic names suggests.
        /// </summary>
        string GetItemMbString(int itemNum, int layoutPageIndex);

        // deactive all except the selected
        void MakeAllInactive(IActivatableFrame except);
        /// <summary>
        /// Clears the multiselect state of all frames; activation is handled separately by
        /// MakeAllInactive.
        /// </summary>
        void DeselectAll();
        /// <summary>
        /// Selects every frame on the current page.
        /// </summary>
        void SelectAll();
        /// <summary>
        /// Lets the given activated frame receive WPF mouse events again, after hosted content has
        /// handled them.
        /// </summary>
        void EnableWpfMouseEvents(IActivatableFrame frame);

        // get current active frame
        IActivatableFrame GetActiveFrame();

        // pages
        void RemovePage(int layoutPageIndex);

        // remove frame notification
        // dispose if:
        // getting rid of a layout designer window without saving or closing, dispose
        // getting rid of a layout designer window where the file was saved or closed, dont dispose
        void RemoveItem(int id, int layoutPageIndex, bool dispose);

        // used by mod op bulk delete to delete multiple frames in one pass and
        // refresh designer canvas thumbnail only for the last frame.
        // List is not sorted - may not be in consecutive order.
        // Disposes Frames.
        void RemoveItems(List<int> indices, int layoutPageIndex);

        // used by Main Menu edit command to delete selected frames
        void RemoveSelectedItems();

        //selection and activation
        // used by Designer Thumbnails to get items state - activated or not
        bool GetItemIsActivated(int itemNum, int layoutPageIndex, out bool isActivated);
        // used by Designer Thumbnails to get items state - selected or not
        bool GetItemIsSelected(int itemNum, int layoutPageIndex, out bool isSelected);
        // used by Designer Thumbnails to get items state - empty or not
        bool GetItemIsEmpty(int itemNum, int layoutPageIndex, out bool isEmpty);
        // used by Designer Thumbnails to set selected state
        bool SetItemIsSelected(int itemNum, int layoutPageIndex, bool isSelected);

        // ZOrder
        // used by menu to bring frame to front
        bool MoveFrameToZTop(IFrame iFrame);
        // used by menu to bring frame to back
        bool MoveFrameToZBottom(IFrame iFrame);
        // used by designer thumbnail to find ZOrdered frames
        // use -1 if the itemIndex is unknown
        int GetFrameZPriority(IFrame iFrame);

        // get properties
        // used by Designer Thumbnails to display border brush
        bool GetBorderBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetBorderBrush(DesignerItem designerItem, out SolidColorBrush brush);
        // used by Designer Thumbnails to display border pen width
        bool GetBorderPenWidth(int itemNum, int layoutPageIndex, out short penWidth);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetBorderPenWidth(DesignerItem designerItem, out short penWidth);
        // used by Designer Thumbnails to display fill brush
        bool GetForegroundBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetForegroundBrush(DesignerItem designerItem, out SolidColorBrush brush);
        // used by Designer Thumbnails to display background brush
        bool GetBackgroundBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetBackgroundBrush(DesignerItem designerItem, out SolidColorBrush brush);

        // gets the state of the item from WS_L_ActSingleFrame_Experiment.cpp
        // thus this function must remain available to the legacy code through WS_L_LayoutLegacy.cs.
        bool GetItemProperties(int itemNum, int layoutPageIndex, out LayoutFrameProperties layoutFrameProperties);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetItemProperties(DesignerItem designerItem, out LayoutFrameProperties layoutFrameProperties);
        // gets the state of a symbol from WS_L_ActSingleFrame_Experiment.cpp
        // thus this function must remain available to the legacy code through WS_L_LayoutLegacy.cs.
        bool GetItemSymbolProperties(int itemNum, int layoutPageIndex, out SymbolProperties symbolProperties);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        bool GetItemSymbolProperties(DesignerItem designerItem, out SymbolProperties symbolProperties);
        // gets the state of a text frame from WS_L_ActSingleFrame_Experiment.cpp
        // thus this function must remain available to the legacy code through WS_L_LayoutLegacy.cs.
        IFontProperties GetItemFontProperties(int itemNum, int layoutPageIndex);
        // DesignerItem version used by UI_MI_Dispatcher::GetObjectGraphicPropertyList for multiselect
        IFontProperties GetItemFontProperties(DesignerItem designerItem);
        // set properties for a frame with no symbol (rectangle, line, ellipse, empty frame (text), etc.)
        // NOTE: this dispatches to a number of smaller, more localized change methods in LayoutPropertyChangeUtilities.cs
        bool SetItemProperties(int itemNum, int layoutPageIndex, LayoutFrameProperties layoutFrameProperties, bool addToUndoRedoStack);
        // DesignerItem version used by UI_MI_Dispatcher::SetObjectGraphicPropertyList for multiselect
        bool SetItemProperties(DesignerItem designerItem, LayoutFrameProperties layoutFrameProperties, bool addToUndoRedoStack);

        // set properties for a symbol
        bool UpdateSymbolItem(DesignerItem item, SymbolProperties oldSymbolProperties, SymbolProperties newSymbolProperties, bool addToUndoRedoStack);
        /// <summary>
        /// Index-based overload of the symbol update. centerX and centerY give the position the
        /// updated symbol is placed at, since a changed symbol may differ in size from the old one.
        /// Both old and new properties are passed so that an undo action can restore the old state.
        /// </summary>
        bool UpdateSymbolItem(
            int itemNum,
            int layoutPageIndex,
            SymbolProperties oldSymbolProperties,
            SymbolProperties newSymbolProperties,
            double centerX,
            double centerY,
            bool addToUndoRedoStack);

        /// <summary>
        /// Page size is shared by all pages; margins are set together with it through SetPageSize.
        /// </summary>
        void GetPageSize(out double width, out double height);
        void GetPageMargins(out double left, out double top, out double right, out double bottom);
        /// <summary>
        /// Sets page size and all four margins in one call, so that the margins are never checked
        /// against a stale page size.
        /// </summary>
        void SetPageSize(double width, double height, double leftMargin, double topMargin, double rightMargin, double bottomMargin);

        /// <summary>
        /// The unmaximized variant works out the center for a window of the given size rather than
        /// the current extents.
        /// </summary>
        void GetCenter(out double x, out double y);
        void GetCenterUnmaximized(out double x, out double y, double windowWidth, double windowHeight);
        void SetCenter(double x, double y);

        /// <summary>
        /// Zoom is a scale factor passed out through a parameter to match the other getters.
        /// </summary>
        void GetZoom(out double zoom);
        void SetZoom(double zoom);

        /// <summary>
        /// PageIndex is the current page and lies within 0 and NumberOfPages - 1 while at least one
        /// page exists.
        /// </summary>
        int NumberOfPages { get; }

        // paging
        int PageIndex { get; }

        // setCurrentPage is called from librarywindow switch if it is ever made paged otherwise no point
        void SetCurrentPage(int pageNum);

        /// <summary>
        /// Item numbers on a page run from 0 to this count minus one, which bounds the itemNum
        /// arguments of the per-page lookups.
        /// </summary>
        int GetNumItemsOnPage(int layoutPageIndex);

        // used by designer window file > new 
        // and LayoutDesignerWindow::AddEmptyPageToContainer()
        // I guess Library and Designer share a container
        void AddPage();



        /// <summary>
        /// Abandons any drawing of a shape that is in progress, for example when a command arrives
        /// mid-draw.
        /// </summary>
        void CancelDrawing();

        // make this the frame which currently has keyboard focus
        void SetFrameFocus(IFrame frame);

        // Simplified version of Copy/Paste until we can generalize cut and copy interop
        // The arrangement is simplified by allowing the group created to remain bound to selection until move and the group remains with Bitmap Files in workspace
        // After move single frames are translated to separated group bindings and group done to cache bitmap in TLS
        void SelectLastNItems(int numItemsToSelect, int layoutPageIndex);
        /// <summary>
        /// When bAddToSelection is false the current selection is presumably replaced; the
        /// two-argument overload leaves this choice to the implementation. Counting from the end
        /// relies on newly pasted frames being the last items on the page.
        /// </summary>
        void SelectLastNItems(int numItemsToSelect, int layoutPageIndex, bool bAddToSelection);

        // used by designer controller when alignment is toggled on and then the last item selected when alignment toggled on needs to be moved.
        // also used by cut and pasta.
        void OffsetItem(int itemId, int layoutPageIndex, double xoffset, double yoffset);

        // used by cut and pasta see ammendum above to understand the simplification
        void OffsetLastNItems(int lastNItems, int layoutPageIndex, double xoffset, double yoffset);

        // set position
        bool SetItemPosition(int itemNum, int layoutPageIndex, double x, double y);
        // DesignerItem version used for multiselect
        bool SetItemPosition(DesignerItem designerItem, int layoutPageIndex, double x, double y);

        // set size
        bool SetItemSize(int itemNum, int layoutPageIndex, double width, double height);
        /// <summary>
        /// Width and height setters change one dimension and keep the other.
        /// </summary>
        bool SetItemWidth(int itemNum, int layoutPageIndex, double width);
        bool SetItemHeight(int itemNum, int layoutPageIndex, double height);

        /// <summary>
        /// The frame name and angle are kept per frame; an angle is given in degrees.
        /// </summary>
        string GetItemFrameName(int itemNum, int layoutPageIndex);
        bool SetItemFrameName(int itemNum, int layoutPageIndex, string name);

        /// <summary>
        /// Angle getter; no failure flag is returned, so an invalid item yields an
        /// implementation-defined value.
        /// </summary>
        double GetItemFrameAngle(int itemNum, int layoutPageIndex);
        bool SetItemFrameAngle(int itemNum, int layoutPageIndex, double angle);

        // used by library and designer thumbnail
        // used for rounded rectangle corner radius, but not sure where it's used.
        bool GetItemVisibleRect(int itemNum, int layoutPageIndex, out Rect visibleRect);

        // used by UI_L_ActSingleFrame_Experiment.cpp when execuing the layout frame pen width menu command.
        // This control can be in various shape frame states and that is valuable information to have.
        // The method name is a bit misleading but the value is actually the state of BindFramePenWidthDataToUi()
        // as used in LayoutCanvas.cs, it seems any filled shape will be in the native pixels state.
        bool GetShapePenWidthIsNativePixels(int itemNum, int layoutPageIndex);

        // used by LayoutDesignerWindow::TogglePageSize
        // used to autosize map frames to match new page size
        void ResizeItem(int itemNum, int layoutPageIndex);
        // used by LayoutDesignerWindow::TogglePageOrientation
        // if autosized since it can't resize to an arbitrary size, so we do some backward calcs to get new size
        bool ItemIsAutoSized(int itemNum, int layoutPageIndex);

        // used to determine if Pro is in viewor mode or if layout designer is turned off for other reasons.
        // With designer turned off the mouse event handler manager must be set up for some dumb dependency
        // between the mouse events and a secondary edit tool.
        void DisableLayoutDesignerWindowForProViewer();

        // Called from the Main Menu, Main ToolBar or the WPF Designer Canvas or the hosted Designer control.
        // This allows all of Pro to pass command handling to this function without getting focused on Layout<->Non-Layout non-sense.
        // A layout designer with any open window must forward shortcut command keys to this function.
        // It may not be desirable to always allow certain commands, 
        // e.g. when Alignment is in progress you cannot look at thumbnails (which gives you focus away from the canvas) and 
        // expect to receive keypresses.  In general these conditions of keyboard access are given to the view to determine.
        // The cheap way to allow focus for such working conditions is a hack, the move toward hosted WPF long term will allow this.
        //
        // returns TRUE if a Doc Frame command (delete, paste, snap to grid) is executed (Pro needs this)
        bool OnLayoutCommand(RoutedCommand command);

        // Same command handling treatment as above, but this is a shortcut command handler, so this is the keyboard input
        // sink for ctrl-left, ctrl- delete etc..
        // Same decision condition as above, must forward shortcut command keys to OnLayoutCommand(RoutedCommand command);
        // if this function returns TRUE.
        bool SelectCommandFromKeyInput();

        // During a team suite session TAB key is trapped and cannot be allowed to propogate downward 
        // i.e. letting the the XAML automation focus it.  So this is a super cheap markup language issue patch.
        // Avoid using this wherever possible, you probably have a design consistency issue.
        void SetFocusToContent();

        // used to refresh all text and graphics for the item
        // used to update clones, don't know why we need to update all the stuff else
        bool RefreshItem(int id, int layoutPageIndex);

        // used by center string to ensure ruler units == grid units
        void SetGridUnit(GridSizeHelper.GridUnit gridUnit, string unitDisplayName, string unitMapBasicName);

        // used for map frame duplication
        // or
        // change cloned map frame when source map changes
        IActivatableFrame ReplaceWithMap(int frameId, int layoutPageIndex, IntPtr srcWinId, double width, double height);

        // used in WS_L_ActSingleFrame_Experiment.cpp when executing the layout frame menu command "clear object"
        bool ClearFrame(int itemNum, int layoutPageIndex);
        // used in WS_L_ActSingleFrame_Experiment.cpp when executing the layout frame menu command "changing the custom frame content"
        bool ReplaceFrame(int itemNum, int layoutPageIndex, UserControl userControl);

        // e.g. of domain specific API usage, setting focus for keyboard handling actual canvas
        LayoutCanvas CurrentPageCanvas { get; }

        // used in WS_L_ActSingleFrame_Experiment.cpp, support for swapping in "clear object" command menu option.
        // usage corresponds to enabling/disabling the clear command
        bool CanExecuteClipboardCutCopy();

        // This may at some point correspond to when the cut/copy/paste is actually started.
        // Most or all of the offset calculation leaves this state to be determined by an actual clipboard operation request.
        // That will be a start, we may not want the entire layout designer menu to be active of memory is suggesting
        // the pre-emptive search UI is to exhaust.
        void EnablePasteCommand(bool bEnable);

        // get the visible extents of the designer
        void GetCanvasRect(out Rect canvasRect);

        // used by designer thumbnails to get the selected items where "selected" is multiselect selected - the frame.IsSelected property
        List<DesignerItem> GetZOrderSortedSelectedItems();

        // used by LayoutDesignerWindow::PadTextFrame(int padAmount) to pad clone text frame
        void PadTextFrameDesignerItem(int itemNum, int layoutPageIndex);

        // used by designer settings dialog "hide thumbnails" checkbox
        // returns previous visibility state
        bool EnableThumbnails(bool bEnable);

        // used by LayoutDesignerWindow::IsCloned(int itemNum, int layoutPageIndex) to determine which frames to pad after changes
        bool GetItemMbr(int itemNum, int layoutPageIndex, out Rect itemMbr);

        // properties
        bool GridLinesVisible { get; set; }
        // initialized by LayoutSettings
        bool SnapToGrid { get; set; }

        // initialized by LayoutSettings
        double GridSize { get; }
        /// <summary>
        /// Grid size, unit and both unit names are set together so that rulers and grid stay in the
        /// same units.
        /// </summary>
        void SetGridSize(double value, GridSizeHelper.GridUnit gridUnit, string unitDisplayName, string unitMapBasicName);


        /// <summary>
        /// Grid size used before LayoutSettings supplies a value.
        /// </summary>
        double DefaultGridSize { get; }

        /// <summary>
        /// Unit the grid and rulers are currently shown in.
        /// </summary>
        GridSizeHelper.GridUnit DisplayedGridUnit { get; }

        // layout removal confirmation notification
        // use of static function necessary in WS_L_LayoutLegacy.cpp until we know how to call virtual functions in cpp
        // see vwrmfc/cli/WS_L_LayoutLegacy.cpp
        bool ConfirmFrameRemoval();

        // when layout designer is open, Pro ClassExt listens for this event on the mapview.
        // if this event happens while an in-place editor is open (e.g. SteWin)
        // we need to invalidate the undo stack in case the deleted objects are being referenced by the in-place editor.
        bool FrameRemovalInvalidatesUndoStack(List<int> list);



        // layout printing notification
        // used by LayoutDesignerWindow
        // see vwrmfc/cli/WS_L_LayoutDesigner.cpp, line 106
        event EventHandler LayoutPrintingOrExporting;
        // use of static function necessary in WS_L_LayoutLegacy.cpp until we know how to call virtual functions in cpp
        void RaiseLayoutPrintingOrExporting();

        // undo/redo

        // no groups in old style undo/redo means both of the functions do nothing
        UndoRedoActionGroup CreateUndoGroup(DesignerCanvasPropertyChangingType propertyChangingType);
        // no groups in old style undo/redo means both of the functions do nothing
        void DestroyUndoGroup(UndoRedoActionGroup undoGroup, bool cancel);

        //For use by FramesPropertyPage
        void BeginFramePropertiesChangeGroup(DesignerCanvasPropertyChangingType propertyChangingType);
        /// <summary>
        /// Must pair with BeginFramePropertiesChangeGroup; cancel discards the grouped changes
        /// instead of adding them to the undo stack.
        /// </summary>
        void EndFramePropertiesChangeGroup(bool cancel);

        // no groups in old style undo/redo but this function does do something so may depend on current state of undo redo stack
        void AddFramePropertiesActionToUndoRedoStack(int itemNum, int layoutPageIndex, DesignerCanvasPropertyChangingType propertyChangingType, LayoutFrameProperties currentLayoutFrameProperties, SymbolProperties currentSymbolProperties);
        /// <summary>
        /// Records a text frame change as a single undo step.
        /// </summary>
        void AddFrameChangeActionToUndoRedoStack(ITextFrameControl textFrameControl, DesignerCanvasPropertyChangingType propertyChangingType);
        /// <summary>
        /// Builds the undo action without pushing it, so the caller can place it into a group.
        /// </summary>
        TeltaTro.MelsaNex.Controls.Layout.UndoRedo.DesignerItemUndoRedoAction CreateTextFrameUndoAction(ITextFrameControl textFrameControl, DesignerCanvasPropertyChangingType propertyChangingType);

        /// <summary>
        /// Empties the undo stack, for example after frame removal has invalidated references held
        /// by its actions.
        /// </summary>
        void ClearUndoStack();
    }
}
