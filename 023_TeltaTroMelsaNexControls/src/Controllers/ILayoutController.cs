using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of one layout window: the host side of a LayoutControl. The view and its
    /// frames report what the user does through the Notify* members and ask the host (its
    /// windows, MapBasic, dialogs, printing) through the others. Positions and sizes are in
    /// inches unless a name says pixels; item numbers and page indices are as in ILayoutView.
    /// </summary>
    public interface ILayoutController
    {
        #region Frames

        /// <summary>
        /// Adds a symbol frame with the current symbol style at (x, y); null when none was added.
        /// </summary>
        ISymbolFrameControl AddCurrentSymbol(double x, double y);

        /// <summary>
        /// Adds a text frame at (x, y) from the host's text frame spec (UIntPtr.Zero for a new,
        /// empty one); null when none was added.
        /// </summary>
        TextFrameControl AddTextFrame(UIntPtr hTextFrameSpec, double x, double y);

        /// <summary>
        /// Adds a frame for a window dropped on the layout at (x, y); false when the drop was not
        /// used.
        /// </summary>
        bool AddFrameByDragDrop(double x, double y, LayoutDragSource dragSource, string windowId);

        /// <summary>
        /// Adds a frame showing the host window windowId at (x, y); option is handed on to the
        /// host as given (false from the frame menus).
        /// </summary>
        void CreateFrameForWindow(IntPtr windowId, double x, double y, bool option);

        void RemoveSelectedFrames();

        void RemoveLegendFrame(int itemNum, int layoutPageIndex);

        void SelectLastNItems(int numItemsToSelect, int layoutPageIndex);

        void SelectAll();

        void DeselectAll();

        /// <summary>
        /// Deactivates every activatable frame except except (null: all).
        /// </summary>
        void MakeAllInactive(IActivatableFrame except);

        /// <summary>
        /// Activates or deactivates the frame that shows the host window frameWin.
        /// </summary>
        void ActivateFrame(IntPtr frameWin, bool activate);

        /// <summary>
        /// Refreshes the inactive pictures of the map frames.
        /// </summary>
        void UpdateInactiveContent();

        /// <summary>
        /// Marks the inactive picture of the frame showing frameWin as out of date (or not).
        /// </summary>
        void SetInactiveContentDirty(IntPtr frameWin, bool dirty);

        int GetCurrentPageIndex();

        /// <summary>
        /// The item number of the frame on its page; -1 when it is on none.
        /// </summary>
        int GetFrameItemNum(IFrame frame);

        /// <summary>
        /// The frame's rank in the z-order of its page, 0 at the back; -1 when it is not found.
        /// </summary>
        int GetFrameZPriority(IFrame frame);

        /// <summary>
        /// The 1-based number of the page that holds the frame showing frameWin; null when none
        /// does.
        /// </summary>
        int? GetPageNumberForWindow(IntPtr frameWin);

        #endregion

        #region Notifications from the view

        void NotifyFrameAdded(IFrame frame);

        void NotifyFrameRemoved(int frameIndex, int layoutPageIndex, string uniqueFrameId);

        void NotifyFrameContentsRemoved(int itemNum, int layoutPageIndex, string uniqueFrameId);

        void NotifyFrameMoved(IFrame frame);

        void NotifyFrameResized(IFrame frame);

        void NotifyFrameMouseDown(IFrame frame);

        void NotifyFrameMouseUp(IFrame frame);

        void NotifyFrameMouseDoubleClicked(IFrame frame);

        void NotifyFrameKeyDown(IFrame frame, KeyEventArgs e);

        void NotifyFrameKeyUp(IFrame frame, KeyEventArgs e);

        void NotifyKeyDown(KeyEventArgs e);

        void NotifySelectionChanged();

        /// <summary>
        /// While suspended (a marquee selection is being dragged out) selection changes are not
        /// reported to the host.
        /// </summary>
        void SuspendSelectionChanged(bool suspend);

        void NotifySymbolFramePropertiesChanged(ISymbolFrameControl frame);

        /// <summary>
        /// The layout's contents changed: the host redraws and marks the window modified.
        /// </summary>
        void NotifyWinContentsChanged();

        void NotifyZoomChanged();

        #endregion

        #region Undo and menus

        bool CanUndoFrameRemoval(int itemNum, int layoutPageIndex);

        bool CanUndoMapOrBrowserFrame(int itemNum, int layoutPageIndex);

        void BeginFrameChangeGroup(DesignerCanvasPropertyChangingType propertyChangingType);

        void EndFrameChangeGroup(bool cancel);

        void UpdateUndoRedoEnabledState();

        /// <summary>
        /// False while a text frame is being edited, so the undo buttons are left alone.
        /// </summary>
        bool UpdateUndoButtons { get; set; }

        void UpdateContextMenuItemState();

        void UpdateMenuItems();

        /// <summary>
        /// Runs a layout command (Undo, Cut, Copy, Paste, Delete) from the host's menu; true when
        /// it was carried out.
        /// </summary>
        bool OnCommand(RoutedCommand command);

        void ExecuteClipboardOperation(ClipboardOperation operation);

        #endregion

        #region Host windows

        /// <summary>
        /// Creates the host window that shows srcWinId in a frame, as a child of hwndParent, of
        /// the given size in pixels; IntPtr.Zero when it could not.
        /// </summary>
        IntPtr CreateFrameWindow(IntPtr hwndParent, IntPtr srcWinId, int widthPixels, int heightPixels, bool visible);

        void CloseFrameWindow(IntPtr frameWin);

        void ResizeFrameWindow(IntPtr frameWin, double width, double height);

        /// <summary>
        /// Gives the frame window the layout's zoom.
        /// </summary>
        void SetContainerZoom(IntPtr frameWin);

        /// <summary>
        /// The size in device pixels of width x height inches at the current zoom.
        /// </summary>
        void CalculateZoomedPixelSize(double width, double height, out int widthPixels, out int heightPixels);

        /// <summary>
        /// A picture of the frame window at width x height inches, shown while the frame is not
        /// active; null when none could be made.
        /// </summary>
        Bitmap CreateRasterFrameWindow(IntPtr frameWin, double width, double height);

        System.Drawing.Color GetTransparentBitmapColor();

        void InvalidateContent(IntPtr frameWin);

        /// <summary>
        /// The zoom in percent.
        /// </summary>
        void GetZoom(ref double zoom);

        void SetFrontWindow(IActivatableFrame frame, bool active, bool activated);

        void MakeLayoutFront();

        int GetMappableTableCount();

        int GetBrowseableTableCount();

        /// <summary>
        /// Fills captions and windowIds (in step) with the host windows of windowType that can be
        /// put in a frame, those already in one (hasFrames) or the others.
        /// </summary>
        void GetFramableWindows(List<string> captions, List<string> windowIds, bool hasFrames, int windowType);

        /// <summary>
        /// The largest frame size, in inches.
        /// </summary>
        double GetMaxSizeOfEmbeddedWindow();

        /// <summary>
        /// The largest frame coordinate, in WPF pixels.
        /// </summary>
        double GetMaxPositionOfEmbeddedWindow();

        string GetPartialPathRelativeToWor(string fileName);

        IntPtr GetDialogOwner();

        /// <summary>
        /// The MapBasic id of the layout window.
        /// </summary>
        long LayoutWindow();

        int MapBasicWindowIdFromWindow(IntPtr win);

        /// <summary>
        /// Runs a MapBasic statement; false when it failed.
        /// </summary>
        bool RunMapBasicCommand(string command);

        /// <summary>
        /// Runs a MapBasic statement; the flags are handed on to the host's command runner.
        /// </summary>
        bool RunMapBasicCommand(string command, bool flag1, bool flag2);

        void RunMenuCommand(int menuId, bool flag);

        #endregion

        #region Pens, symbols and styles

        double SystemDpi { get; }

        /// <summary>
        /// A MapBasic pen width (pixels up to 7, points above) in WPF pixels; isPixels tells
        /// which it was.
        /// </summary>
        double PenWidthToWpfPixels(short penWidth, out bool isPixels);

        short WpfPixelsToPenWidth(double wpfPixels, double dpi, bool isPixels);

        SymbolProperties GetCurrentSymbolProperties();

        void SetCurrentSymbol(SymbolProperties symbolProperties);

        /// <summary>
        /// Shows the symbol dialog for the style passed by ref, which it replaces; true on OK.
        /// </summary>
        bool ShowSymbolDialog(ref object symbolProperties);

        /// <summary>
        /// Shows the symbol dialog for the given symbol frames and applies the result to them.
        /// </summary>
        bool ShowSymbolDialog(List<DesignerItem> items);

        /// <summary>
        /// Draws the symbol; width and height come back in pixels.
        /// </summary>
        bool GetSymbolDrawing(SymbolProperties symbolProperties, ref SwatchDrawing symbolDrawing, ref int width, ref int height);

        void ShowFrameStyleDialog(List<DesignerItem> items, bool isLine);

        void ShowTextStyleDialog();

        void ShowFramePropertiesDialog(IFrame frame);

        void ShowPrintDialog();

        void ShowPageSetupDialog();

        void ShowAddLegendsDialog(IntPtr mapWindow);

        void RefreshLegends(IntPtr mapWindow);

        bool HasMapLegends(IntPtr mapWindow);

        void SetSelectedTextFramesLineSpacing(LineSpacing lineSpacing);

        void SetSelectedTextFramesAlignment(TextAlignment alignment);

        #endregion

        #region Print and export

        /// <summary>
        /// Prints the page shown by layoutCanvas into printWindow (rectUpdate, resX x resY dpi).
        /// </summary>
        bool Print(LayoutCanvas layoutCanvas, IntPtr printWindow, Rectangle rectUpdate, int resX, int resY);

        bool Export(LayoutCanvas layoutCanvas, IntPtr exportWindow, Rectangle rectUpdate, int resX, int resY);

        #endregion
    }
}
