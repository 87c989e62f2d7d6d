/*
 * Connects one core layout window, known by a long id, to its WPF view. Calls from the core arrive
 * as public methods that check that a view exists and forward to ILayoutView. The view's
 * notifications come back here and become EventBroker events, Module1 calls and core menu updates.
 * A static map from window id to controller, created by the first constructor, lets the core find
 * the controller for a window; RegisterWindow must follow construction, and Dispose removes the
 * entry. Frame specs from the core become LayoutFrameProperties, and undo groups are opened and
 * closed around multi-frame edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.UndoRedo;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of one layout window: between the core's layout window (win) and its view
    /// (023's LayoutControl). The core's calls (Module1's Layout* entry points) reach the view
    /// through it; what the view and its frames report goes to the core (frame windows, MapBasic,
    /// menu commands, dialogs) and to the application's event hub (EventBroker).
    /// </summary>
    public class LayoutController : ILayoutController, IDisposable
    {
        #region Constructor

        /// <summary>
        /// The view gets this controller as its Controller. The window-to-controller map is
        /// created here when it does not exist yet (RegisterWindow needs it).
        /// </summary>
        public LayoutController(HwndSource hwndSource, ILayoutView layoutView, long win)
        {
            _hwndSource = hwndSource;
            _layoutView = layoutView;
            _win = win;
            // The provider is built from this controller and the same view; Dispose disposes it
            // along with the controller.
            _layoutProvider = new LayoutProvider(this, layoutView);
            // Both flags start true, so undo menu updates and map redraws run until a caller sets
            // them false.
            UpdateUndoButtons = true;
            MapRedrawEnabled = true;

            // The map is static and made lazily by the first controller; UnregisterAll sets it to
            // null, and the next controller built creates it again.
            if (_windowControllerMap == null)
            {
                _windowControllerMap = new Dictionary<IntPtr, LayoutController>();
            }

            if (_layoutView != null)
            {
                // The view gets this controller only after every field is set, so it never holds a
                // half-built controller.
                _layoutView.Controller = this;
            }
        }

        #endregion Constructor

        #region Controller Registration

        /// <summary>
        /// Null when no controller was registered for the window.
        /// </summary>
        public static LayoutController GetController(long win)
        {
            LayoutController controller = null;
            if (_windowControllerMap != null)
            {
                // TryGetValue leaves controller null for a window that was never registered or has
                // been unregistered.
                _windowControllerMap.TryGetValue((IntPtr)win, out controller);
            }
            return controller;
        }

        /// <summary>
        /// A controller must have been constructed first (it creates the map).
        /// </summary>
        public static void RegisterWindow(long win, LayoutController controller)
        {
            // Registering the same window twice throws ArgumentException, because Dictionary.Add
            // refuses a duplicate key.
            _windowControllerMap.Add((IntPtr)win, controller);
        }

        /// <summary>
        /// Removes only the map entry; the controller is not disposed here.
        /// </summary>
        public static void UnregisterWindow(long win)
        {
            if (_windowControllerMap != null)
            {
                // Remove does nothing for an absent key, so the second removal made by Dispose
                // after an earlier unregister has no effect.
                _windowControllerMap.Remove((IntPtr)win);
            }
        }

        /// <summary>
        /// Disposes every registered controller and drops the map.
        /// </summary>
        public static void UnregisterAll()
        {
            if (_windowControllerMap != null)
            {
                // ToList copies the values first. Each Dispose calls UnregisterWindow, which
                // removes from this same dictionary, and changing it while enumerating Values
                // directly would throw.
                foreach (LayoutController controller in _windowControllerMap.Values.ToList())
                {
                    controller.Dispose();
                }
                // After this, GetController returns null for every window until a new controller
                // recreates the map.
                _windowControllerMap = null;
            }
        }

        #endregion Controller Registration

        #region The view

        public ILayoutView GetLayoutView()
        {
            return _layoutView;
        }

        /// <summary>
        /// The view's commands, which the host's ribbon runs (null without a view).
        /// </summary>
        public ILayoutCommand LayoutCommands
        {
            // The as cast yields null both without a view and when the view does not implement
            // ILayoutCommand; OnCommand and ExecuteClipboardOperation check for that.
            get { return _layoutView as ILayoutCommand; }
        }

        public UndoStack UndoRedoStack
        {
            get { return _layoutView != null ? _layoutView.UndoRedoStack : null; }
        }

        /// <summary>
        /// Layout undo is switched on (the LayoutUndo setting).
        /// </summary>
        public bool IsUndoActive
        {
            get { return _layoutView != null && _layoutView.IsUndoActive; }
        }

        /// <summary>
        /// While false the map frames are not redrawn (the core sets it around bulk changes).
        /// </summary>
        public bool MapRedrawEnabled { get; set; }

        public bool UpdateUndoButtons { get; set; }

        public double SystemDpi
        {
            // The core's horizontal screen metric, used as dots per inch by
            // CalculateZoomedPixelSize and PenWidthToWpfPixels.
            get { return Module1.GetCurHorizontalMetrics(); }
        }

        public void GetNumberOfPages(ref int numberOfPages)
        {
            if (_layoutView != null)
            {
                // numberOfPages keeps the caller's value when there is no view.
                numberOfPages = _layoutView.NumberOfPages;
            }
        }

        public void AddPage()
        {
            _layoutView?.AddPage();
        }

        public bool SetCurrentPage(int pageNum)
        {
            // Pages are 0-based: with 3 pages, only 0, 1 and 2 are accepted.
            if (_layoutView == null || pageNum < 0 || pageNum >= _layoutView.NumberOfPages)
            {
                return false;
            }
            _layoutView.SetCurrentPage(pageNum);
            return true;
        }

        public int GetCurrentPageIndex()
        {
            // 0 is also the answer when there is no view.
            return _layoutView != null ? _layoutView.PageIndex : 0;
        }

        public void SetPageSize(double width, double height, double leftMargin, double topMargin, double rightMargin, double bottomMargin)
        {
            _layoutView?.SetPageSize(width, height, leftMargin, topMargin, rightMargin, bottomMargin);
        }

        public bool SetCenter(double x, double y)
        {
            if (_layoutView == null)
            {
                return false;
            }
            _layoutView.SetCenter(x, y);
            return true;
        }

        /// <summary>
        /// The zoom in percent; a zoom of 0 or less is refused.
        /// </summary>
        public bool SetZoom(double zoom)
        {
            if (_layoutView == null || zoom <= 0)
            {
                return false;
            }
            _layoutView.SetZoom(zoom);
            return true;
        }

        public void GetZoom(ref double zoom)
        {
            // viewZoom stays 0 without a view, and a view answer of 0 or less is also ignored, so
            // zoom keeps whatever the caller put in. Callers in this class preset 100, which makes
            // 100 percent the fallback.
            double viewZoom = 0;
            _layoutView?.GetZoom(out viewZoom);
            if (viewZoom > 0)
            {
                zoom = viewZoom;
            }
        }

        public bool SetGridVisibility(bool visible)
        {
            if (_layoutView == null)
            {
                return false;
            }
            _layoutView.GridLinesVisible = visible;
            return true;
        }

        public bool SetGridSnapMode(bool snap)
        {
            if (_layoutView == null)
            {
                return false;
            }
            _layoutView.SnapToGrid = snap;
            return true;
        }

        /// <summary>
        /// unit is the core's paper unit code (GridSizeHelper.GridUnit); other units are refused.
        /// </summary>
        public bool SetGridSize(double size, short unit)
        {
            // A size of 0 or less, or a unit outside GridSizeHelper.GridUnit, leaves the grid
            // unchanged and returns false.
            if (_layoutView == null || size <= 0 || !Enum.IsDefined(typeof(GridSizeHelper.GridUnit), unit))
            {
                return false;
            }
            // The core unit code is mapped to an OnScreenUnit for its display name and MapBasic
            // string, and both are passed along with the size.
            OnScreenUnit screenUnit = OnScreenUnit.FindUnitType(OnScreenUnit.FindUnitTypeByCoreEnumValue(unit));
            _layoutView.SetGridSize(size, (GridSizeHelper.GridUnit)unit, screenUnit.DisplayName, screenUnit.MbString);
            return true;
        }

        public bool EnableThumbnails(bool bEnable)
        {
            // Without a view this reports success, unlike the setters above, which return false.
            return _layoutView == null || _layoutView.EnableThumbnails(bEnable);
        }

        /// <summary>
        /// The paper units of the session changed: rulers and grid follow them.
        /// </summary>
        public void NotifyPaperUnitsChanged()
        {
            if (_layoutView == null)
            {
                return;
            }
            // Units the grid enum does not know are ignored, so rulers and grid keep their
            // previous unit.
            short unit = Module1.GetPaperUnits();
            if (Enum.IsDefined(typeof(GridSizeHelper.GridUnit), unit))
            {
                OnScreenUnit screenUnit = OnScreenUnit.FindUnitType(OnScreenUnit.FindUnitTypeByCoreEnumValue(unit));
                _layoutView.SetGridUnit((GridSizeHelper.GridUnit)unit, screenUnit.DisplayName, screenUnit.MbString);
            }
        }

        /// <summary>
        /// The enhanced rendering setting changed: the map frames draw their pictures again.
        /// </summary>
        public void EnhancedRenderingChanged()
        {
            // This takes the same path as any redraw request, so it does nothing while
            // MapRedrawEnabled is false.
            UpdateInactiveContent();
        }

        #endregion The view

        #region Frames

        public ISymbolFrameControl AddCurrentSymbol(double x, double y)
        {
            // The frame uses the controller's stored current symbol. If GetSymbolDrawing cannot
            // draw it (anything but a TrueType symbol, or no current core symbol), no frame is
            // made.
            SymbolProperties symbolProperties = GetCurrentSymbolProperties();
            SwatchDrawing drawing = null;
            int width = 0;
            int height = 0;
            if (_layoutView == null || symbolProperties == null || !GetSymbolDrawing(symbolProperties, ref drawing, ref width, ref height))
            {
                return null;
            }
            // The drawing's own size gives the control size in WPF pixels and, converted to
            // inches, the frame's width and height.
            var frame = new SymbolFrameControl(this, drawing.Width, drawing.Height, drawing, symbolProperties);
            LayoutFrameProperties properties = NewFrameProperties(x, y, WpfHelper.WpfPixelsToInches(drawing.Width), WpfHelper.WpfPixelsToInches(drawing.Height));
            // null comes back when the view does not add the frame.
            return _layoutView.AddSymbolFrame(frame, properties, -1) ? frame : null;
        }

        /// <summary>
        /// x and y of -1 place the frame where the spec says.
        /// </summary>
        public TextFrameControl AddTextFrame(UIntPtr hTextFrameSpec, double x, double y)
        {
            if (_layoutView == null)
            {
                return null;
            }
            var frame = new TextFrameControl(this);
            LayoutFrameProperties properties;
            // A spec gives position, size, style and text; without one, the frame starts at x, y
            // with zero size.
            if (hTextFrameSpec != UIntPtr.Zero)
            {
                string text;
                if (!ReadFrameSpec((ulong)hTextFrameSpec, out properties, out text))
                {
                    return null;
                }
                frame.Text = text;
            }
            else
            {
                properties = NewFrameProperties(x, y, 0, 0);
            }
            // Any negative x or y keeps the spec's position, and both must be 0 or more to
            // override it; x 2 with y -1 keeps the spec's X1 and Y1.
            if (x >= 0 && y >= 0)
            {
                properties.X1 = x;
                properties.Y1 = y;
            }
            // The view is told whether the frame came without a spec and whether a workspace is
            // being opened (the core's bDoingWorkspaceOpen flag is nonzero).
            return _layoutView.AddTextFrame(frame, properties, hTextFrameSpec == UIntPtr.Zero, Module1.bDoingWorkspaceOpen != 0, -1) ? frame : null;
        }

        /// <summary>
        /// A shape (line, polyline, polygon, rectangle, ellipse) from the core's spec with its
        /// points (inches).
        /// </summary>
        public bool AddShape(UIntPtr hLayoutShapeFrameSpec, List<System.Windows.Point> points)
        {
            LayoutFrameProperties properties;
            string shape;
            if (_layoutView == null || !ReadFrameSpec((ulong)hLayoutShapeFrameSpec, out properties, out shape))
            {
                return false;
            }
            // The spec's one pen width serves the border of every shape kind.
            short penWidth = properties.BorderPenWidth;
            // Points arrive in inches and become WPF pixels; a null list becomes empty, which a
            // Line then rejects.
            List<System.Windows.Point> wpfPoints = points == null ? new List<System.Windows.Point>()
                : points.Select(p => new System.Windows.Point(WpfHelper.InchesToWpfPixels(p.X), WpfHelper.InchesToWpfPixels(p.Y))).ToList();
            // The spec's text names the shape. Line needs exactly two points, Ellipse and the
            // rectangles take their bounds from properties without the points, and any unknown
            // name becomes a plain rectangle.
            switch (shape)
            {
                case "Line":
                    return wpfPoints.Count == 2 && _layoutView.AddLineFrame(wpfPoints[0].X, wpfPoints[0].Y, wpfPoints[1].X, wpfPoints[1].Y,
                        properties.ForegroundColor, properties.BorderColor, penWidth, properties, -1) != null;
                case "Polyline":
                    return _layoutView.AddPolylineFrame(properties.BorderColor, penWidth, properties, wpfPoints, -1) != null;
                case "Polygon":
                    return _layoutView.AddPolygonFrame(properties.ForegroundColor, properties.BorderColor, penWidth, properties, wpfPoints, -1) != null;
                case "Ellipse":
                    return _layoutView.AddEllipseFrame(properties.ForegroundColor, properties.BorderColor, penWidth, properties, -1) != null;
                case "RoundedRectangle":
                    // Both corner radii are RoundedCornerRadius, whatever the spec holds.
                    return _layoutView.AddRoundedRectangleFrame(RoundedCornerRadius, RoundedCornerRadius, properties.ForegroundColor, properties.BorderColor, penWidth, properties, -1) != null;
                default:
                    return _layoutView.AddRectangleFrame(properties.ForegroundColor, properties.BorderColor, penWidth, properties, -1) != null;
            }
        }

        /// <summary>
        /// An image frame from the core's spec (its text is the image file), at frameId in the
        /// page's z-order (-1: on top).
        /// </summary>
        public bool AddImageFrame(ulong hImageFrameSpec, int layoutPageIndex, int frameId)
        {
            LayoutFrameProperties properties;
            string fileName;
            if (_layoutView == null || !ReadFrameSpec(hImageFrameSpec, out properties, out fileName))
            {
                return false;
            }
            // An out-of-range page index leaves the current page as it is, so the image goes onto
            // whichever page is current.
            if (layoutPageIndex >= 0 && layoutPageIndex < _layoutView.NumberOfPages)
            {
                _layoutView.SetCurrentPage(layoutPageIndex);
            }
            double pageWidth;
            double pageHeight;
            // The page size and a square of MaxEmbeddedWindowInches on each side are handed to the
            // image control.
            _layoutView.GetPageSize(out pageWidth, out pageHeight);
            double maxSize = GetMaxSizeOfEmbeddedWindow();
            var frame = new ImageFrameControl(this, fileName, new System.Windows.Size(maxSize, maxSize), new System.Windows.Size(pageWidth, pageHeight));
            return _layoutView.AddImageFrame(frame, properties, frameId);
        }

        /// <summary>
        /// A custom frame from the core's spec: the saved frame of an add-in that is not loaded
        /// (its text names the add-in, the serialized frame and its picture, one per line).
        /// </summary>
        public bool AddCustomFrame(UIntPtr hCustomFrameSpec)
        {
            LayoutFrameProperties properties;
            string files;
            if (_layoutView == null || !ReadFrameSpec((ulong)hCustomFrameSpec, out properties, out files))
            {
                return false;
            }
            // Null text counts as empty and gives one part. Exactly three newline-separated parts
            // are needed: three lines pass, two lines fail, and three lines with a trailing
            // newline give four parts and also fail.
            string[] names = (files ?? string.Empty).Split('\n');
            return names.Length == 3 && _layoutView.AddNoAddinCustomFrame(names[0], names[1], names[2], properties);
        }

        public bool AddFrameByDragDrop(double x, double y, LayoutDragSource dragSource, string windowId)
        {
            int mapBasicId;
            // Unsupported sources, and window ids that are not integers, are refused before any
            // core call.
            if (dragSource == LayoutDragSource.Unsupported || !int.TryParse(windowId, out mapBasicId))
            {
                return false;
            }
            // The MapBasic id is turned back into the core window id; 0 means no such window.
            long win = InteropUtility.WindowIdFromMapBasicWindowId(mapBasicId);
            if (win == 0)
            {
                return false;
            }
            // True is returned once the statement is issued; whether the core created the frame is
            // not checked here.
            CreateFrameForWindow((IntPtr)win, x, y, false);
            return true;
        }

        /// <summary>
        /// The core creates the frame (a Create Frame statement for the window at x, y).
        /// </summary>
        public void CreateFrameForWindow(IntPtr windowId, double x, double y, bool option)
        {
            // Both corners of the frame are the same point x, y in inches, since the statement
            // first sets the layout units to in. The layout and the source window are named by
            // their MapBasic ids.
            RunMapBasicCommand(string.Format("Set CoordSys Layout Units \"in\" Create Frame Into Window {0} ({1},{2}) ({1},{2}) From Window {3}",
                LayoutWindow(), WpfHelper.DoubleToMbString(x, 4), WpfHelper.DoubleToMbString(y, 4), MapBasicWindowIdFromWindow(windowId)), true, option);
        }

        /// <summary>
        /// Shows the core window winContent in the frame frameId of the current page (a map frame
        /// cloned from another).
        /// </summary>
        public bool CloneWindowIntoFrame(int frameId, IntPtr winContent)
        {
            if (_layoutView == null)
            {
                return false;
            }
            // frameId is looked up on the current page only, and the existing item's size is kept
            // for the replacement.
            int page = _layoutView.PageIndex;
            double width;
            double height;
            if (!_layoutView.GetItemSize(frameId, page, out width, out height))
            {
                return false;
            }
            return _layoutView.ReplaceWithMap(frameId, page, winContent, width, height) != null;
        }

        public void RemoveSelectedFrames()
        {
            // Nothing is removed when the view's confirmation is declined.
            if (_layoutView != null && _layoutView.ConfirmFrameRemoval())
            {
                _layoutView.RemoveSelectedItems();
            }
        }

        public void RemoveLegendFrame(int itemNum, int layoutPageIndex)
        {
            _layoutView?.RemoveItem(itemNum, layoutPageIndex, true);
        }

        public void SelectLastNItems(int numItemsToSelect, int layoutPageIndex)
        {
            _layoutView?.SelectLastNItems(numItemsToSelect, layoutPageIndex);
        }

        public void SelectOnlyLastItem()
        {
            if (_layoutView != null)
            {
                _layoutView.SelectLastNItems(1, _layoutView.PageIndex, false);
            }
        }

        public void SelectAll()
        {
            _layoutView?.SelectAll();
        }

        public void DeselectAll()
        {
            _layoutView?.DeselectAll();
        }

        public void MakeAllInactive(IActivatableFrame except)
        {
            _layoutView?.MakeAllInactive(except);
        }

        public void ActivateFrame(IntPtr frameWin, bool activate)
        {
            IActivatableFrame frame = FindFrame(frameWin);
            // Nothing happens when no frame shows frameWin or the frame is already in the wanted
            // state, so no duplicate event fires.
            if (frame != null && frame.Active != activate)
            {
                if (activate)
                {
                    // Every other frame is made inactive before this one turns active.
                    MakeAllInactive(frame);
                }
                frame.Active = activate;
                // The cast gives the conditional operator a delegate type; two bare method groups
                // have no type and would not compile.
                NotifyFrame(frame, activate ? (Action<long, int, int, string>)EventBroker.GetEventBroker().OnLayoutFrameActivated : EventBroker.GetEventBroker().OnLayoutFrameDeactivated);
            }
        }

        public void SetFrameFocus(IntPtr frameWin)
        {
            IActivatableFrame frame = FindFrame(frameWin);
            if (frame != null)
            {
                // FindFrame finds frames only through the view, so _layoutView is not null when a
                // frame comes back.
                _layoutView.SetFrameFocus(frame);
            }
        }

        public void UpdateInactiveContent()
        {
            // While MapRedrawEnabled is false, no map frame is refreshed; a call made after it
            // turns true refreshes them all.
            if (!MapRedrawEnabled)
            {
                return;
            }
            foreach (MapFrameControl frame in AllFrames().OfType<MapFrameControl>())
            {
                // Active map frames are skipped; only inactive ones refresh their inactive
                // content.
                if (!frame.Active)
                {
                    frame.UpdateInactiveContent();
                }
            }
        }

        public void SetInactiveContentDirty(IntPtr frameWin, bool dirty)
        {
            MapFrameControl frame = FindFrame(frameWin) as MapFrameControl;
            // Only a dirty mark on an inactive map frame does anything; dirty false, active frames
            // and other frame kinds are ignored.
            if (frame != null && dirty && !frame.Active)
            {
                frame.InvalidateContent();
            }
        }

        public int GetFrameItemNum(IFrame frame)
        {
            int page;
            // -1 for no view or a null frame; the page that comes out is discarded.
            return _layoutView != null && frame != null ? _layoutView.GetItemNumAndPageIndex(frame, out page) : -1;
        }

        public int GetFrameZPriority(IFrame frame)
        {
            return _layoutView != null && frame != null ? _layoutView.GetFrameZPriority(frame) : -1;
        }

        public int? GetPageNumberForWindow(IntPtr frameWin)
        {
            // The view is rechecked on each pass. The result is 1-based, so a window on the first
            // page gives 1, and null means no item shows the window.
            for (int page = 0; _layoutView != null && page < _layoutView.NumberOfPages; page++)
            {
                for (int item = 0; item < _layoutView.GetNumItemsOnPage(page); item++)
                {
                    if (_layoutView.GetItemWin(item, page) == frameWin)
                    {
                        return page + 1;
                    }
                }
            }
            return null;
        }

        public double? GetItemAspectRatio(int itemNum, int layoutPageIndex)
        {
            return _layoutView?.GetItemAspectRatio(itemNum, layoutPageIndex);
        }

        public IntPtr GetItemLegendDesignerWin(int itemNum, int layoutPageIndex)
        {
            return _layoutView != null ? _layoutView.GetItemLegendDesignerWin(itemNum, layoutPageIndex) : IntPtr.Zero;
        }

        public int GetItemLegendFrameId(int itemNum, int layoutPageIndex)
        {
            return _layoutView != null ? _layoutView.GetItemLegendFrameId(itemNum, layoutPageIndex) : -1;
        }

        /// <summary>
        /// The kind of the item as the core numbers its layout objects; -1 for no item.
        /// </summary>
        public int GetItemType(int itemNum, int layoutPageIndex)
        {
            // content is null without a view or for an item that does not exist, which gives -1.
            object content = _layoutView?.GetItemContent(itemNum, layoutPageIndex);
            if (content == null)
            {
                return -1;
            }
            // Order matters: frames holding a window, grid, legend, custom or empty content are
            // checked first, and anything no test matches counts as a shape.
            if (content is MapFrameControl || content is DataGridControl || content is LegendControl || content is ICustomFrameControl || content is EmptyFrameControl)
            {
                return LayoutItemFrame;
            }
            if (content is ITextFrameControl)
            {
                return LayoutItemText;
            }
            if (content is ImageFrameControl)
            {
                return LayoutItemImage;
            }
            if (content is ISymbolFrameControl)
            {
                return LayoutItemSymbol;
            }
            return LayoutItemShape;
        }

        public unsafe bool GetItemIsSelected(int itemNum, int layoutPageIndex, short* pbIsSelected)
        {
            bool value = false;
            // The view's lookup decides the result; the flag is written only when the item was
            // found (see GetItemFlag).
            return GetItemFlag(_layoutView != null && _layoutView.GetItemIsSelected(itemNum, layoutPageIndex, out value), value, pbIsSelected);
        }

        public unsafe bool GetItemIsActivated(int itemNum, int layoutPageIndex, short* pbIsActive)
        {
            bool value = false;
            return GetItemFlag(_layoutView != null && _layoutView.GetItemIsActivated(itemNum, layoutPageIndex, out value), value, pbIsActive);
        }

        public unsafe bool GetItemIsEmpty(int itemNum, int layoutPageIndex, short* pbEmpty)
        {
            bool value = false;
            return GetItemFlag(_layoutView != null && _layoutView.GetItemIsEmpty(itemNum, layoutPageIndex, out value), value, pbEmpty);
        }

        /// <summary>
        /// The core closes the window shown in a frame: the frame lets it go (it becomes empty).
        /// </summary>
        public bool FrameWindowClosing(long frameWin)
        {
            MapFrameControl frame = FindFrame((IntPtr)frameWin) as MapFrameControl;
            // Only map frames can let go of a window, so any other frame or an unknown window
            // gives false.
            return frame != null && frame.RemoveFrameWindow((IntPtr)frameWin);
        }

        public bool DoWeHaveCustomFrames(string addinMbxFileName)
        {
            return _layoutProvider.DoWeHaveCustomFrames(addinMbxFileName);
        }

        /// <summary>
        /// Writes the MapBasic statements that recreate the layout's frames, page by page, into the
        /// workspace being saved.
        /// </summary>
        public unsafe bool SaveLayoutToWor(_iobuf* pENV, int windowStyle, int wFlags)
        {
            if (_layoutView == null || pENV == null)
            {
                return false;
            }
            // The provider is told a save is starting before any line is written.
            LayoutProvider.OnWorkspaceSaving(pENV);
            for (int page = 0; page < _layoutView.NumberOfPages; page++)
            {
                for (int item = 0; item < _layoutView.GetNumItemsOnPage(page); item++)
                {
                    // The view's statement for the item is used, unless the item is a custom frame
                    // whose properties can be read; for those, the provider writes the statement
                    // instead.
                    string statement = _layoutView.GetItemMbString(item, page);
                    ICustomFrameControl customFrame = _layoutProvider.GetCustomFrameControl(item, page);
                    LayoutFrameProperties properties;
                    if (customFrame != null && _layoutView.GetItemProperties(item, page, out properties))
                    {
                        statement = _layoutProvider.GetCustomFrameMB(customFrame, properties);
                    }
                    // Empty statements are skipped. The first failed write stops the save with
                    // false, and the lines already written stay.
                    if (!string.IsNullOrEmpty(statement) && !Module1.WriteWorkspaceLine(pENV, statement))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion Frames

        #region Text frames

        public bool HasSelectedTextFrames()
        {
            return _layoutView != null && _layoutView.HasSelectedTextFrames();
        }

        /// <summary>
        /// Records the selected text frames' state as one undo step (endGroupNow ends the group
        /// begun by BeginFrameChangeGroup).
        /// </summary>
        public void AddSelectedTextFramesToUndoStack(bool endGroupNow)
        {
            if (_layoutView == null)
            {
                return;
            }
            // Each selected text frame adds one TextStyle change action to the stack.
            foreach (ITextFrameControl textFrame in _layoutView.GetSelectedTextFrames())
            {
                _layoutView.AddFrameChangeActionToUndoRedoStack(textFrame, DesignerCanvasPropertyChangingType.TextStyle);
            }
            if (endGroupNow)
            {
                EndFrameChangeGroup(false);
            }
        }

        /// <summary>
        /// Applies the core's font (only what changedTool says changed) to the selected text
        /// frames.
        /// </summary>
        public unsafe void SetSelectedTextFramesStyle(XFONT* pXfont, uint changedTool)
        {
            string face;
            double points;
            bool bold;
            bool italic;
            System.Windows.Media.Color color;
            // Nothing changes when there is no view, no font, or the font cannot be read.
            if (_layoutView == null || pXfont == null || !InteropUtility.GetFontInfo(pXfont, out face, out points, out bold, out italic, out color))
            {
                return;
            }
            foreach (ITextFrameControl textFrame in _layoutView.GetSelectedTextFrames())
            {
                // Each frame starts from its own style, so fields other than face, size, bold,
                // italic and color keep their values.
                TextFrameAttributes style = textFrame.GetTextStyle();
                style.FontFamily = face;
                style.Size = points;
                style.Bold = bold;
                style.Italic = italic;
                style.ForegroundColor = color;
                textFrame.SetTextStyle(style, UpdateUndoButtons);
            }
            // The event fires once after the loop, even when no text frame was selected.
            EventBroker.GetEventBroker().OnLayoutDesignerTextStyleChanged(_win);
        }

        public void SetSelectedTextFramesLineSpacing(LineSpacing lineSpacing)
        {
            // SelectedTextFrames is empty without a view, so the loop body never touches a null
            // _layoutView.
            foreach (ITextFrameControl textFrame in SelectedTextFrames())
            {
                // The change action is added before the property is set, while the frame still has
                // its old spacing.
                _layoutView.AddFrameChangeActionToUndoRedoStack(textFrame, DesignerCanvasPropertyChangingType.TextStyle);
                textFrame.LineSpacing = lineSpacing;
            }
            // A content change is reported even when nothing was selected.
            NotifyWinContentsChanged();
        }

        public void SetSelectedTextFramesAlignment(TextAlignment alignment)
        {
            foreach (ITextFrameControl textFrame in SelectedTextFrames())
            {
                _layoutView.AddFrameChangeActionToUndoRedoStack(textFrame, DesignerCanvasPropertyChangingType.TextStyle);
                // As for line spacing, the undo action is added before the alignment changes.
                textFrame.TextAlignment = alignment;
            }
            NotifyWinContentsChanged();
        }

        #endregion Text frames

        #region Legends

        /// <summary>
        /// Adds the frames of a legend designer (the legends of the map window map) to the layout
        /// at x, y (inches), arranged as the designer has them.
        /// </summary>
        public bool CreateLegends(long winLegendDesigner, double x, double y, long map)
        {
            LegendDesignerController legendController = LegendDesignerController.GetController(winLegendDesigner);
            // False without a view or when no controller is registered for the designer window;
            // otherwise the designer's AddToLayout does the adding.
            return _layoutView != null && legendController != null && legendController.AddToLayout(this, x, y);
        }

        /// <summary>
        /// Adds legend frames of a legend designer to the current page at x, y (inches), with
        /// their frame style, arranged one under the other (at the next free place for NaN).
        /// </summary>
        public bool AddLegendFrames(IList<LegendInfo> legends, double x, double y)
        {
            // Only a view that is also an ILegendDesignerView can take legends; otherwise nothing
            // is added and false comes back.
            var view = _layoutView as ILegendDesignerView;
            var added = new List<LegendControl>();
            foreach (LegendInfo info in legends)
            {
                // A missing brush passes null colors, and a missing pen passes a null brush with
                // width 0.
                WpfBrush fill = info.frameBackgroundBrush;
                WpfPen border = info.frameBorderPen;
                // A zIndex of 0 or less becomes int.MaxValue, and a null frame name becomes empty.
                if (view != null && view.AddLegend(info.pLegendControl, x, y, fill?.Background, fill?.Foreground, border?.Brush, border != null ? border.Width : 0,
                    info.zIndex > 0 ? info.zIndex : int.MaxValue, info.frameName ?? string.Empty, -1))
                {
                    // Only legends the view accepted are remembered for arranging.
                    added.Add(info.pLegendControl);
                }
            }
            // Arranging happens only when something was added and both x and y are numbers. view
            // is not null here, because added can only grow when it is not.
            if (added.Count > 0 && !double.IsNaN(x) && !double.IsNaN(y))
            {
                view.AutoArrange(true, added, x, y);
            }
            return added.Count > 0;
        }

        public bool HasMapLegends(IntPtr mapWindow)
        {
            return HasMapLegends((long)mapWindow);
        }

        public bool HasMapLegends(long winMap)
        {
            // 0 from GetMapLegendDesigner means no legend of that map is on this layout.
            return GetMapLegendDesigner(winMap) != 0;
        }

        /// <summary>
        /// The legend designer window whose legends of the map window are on this layout; 0 when
        /// there is none.
        /// </summary>
        public long GetMapLegendDesigner(long winMap)
        {
            // The first legend frame whose designer belongs to winMap wins; legends without a
            // LegendDesignerController are passed over.
            foreach (LegendControl legend in AllFrames().OfType<LegendControl>())
            {
                LegendDesignerController legendController = legend.LegendDesignerController as LegendDesignerController;
                if (legendController != null && (long)legendController.GetLegendMapWindow() == winMap)
                {
                    return (long)legendController.GetLegendDesignerWindow();
                }
            }
            return 0;
        }

        /// <summary>
        /// The legends of the map window were removed from their designer: their frames go too.
        /// </summary>
        public void NotifyLegendsRemoved(long winMap)
        {
            if (_layoutView == null)
            {
                return;
            }
            for (int page = 0; page < _layoutView.NumberOfPages; page++)
            {
                // Items are walked from last to first, so removing one does not shift the index of
                // items still to visit.
                for (int item = _layoutView.GetNumItemsOnPage(page) - 1; item >= 0; item--)
                {
                    LegendControl legend = _layoutView.GetItemContent(item, page) as LegendControl;
                    // Legends that have no designer controller are removed too, whatever map they
                    // showed.
                    if (legend != null && (legend.LegendDesignerController == null || (long)legend.LegendDesignerController.GetLegendMapWindow() == winMap))
                    {
                        _layoutView.RemoveItem(item, page, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the legend frames of the map's legend designer onto this layout again (a layout
        /// cloned from another), selecting them when asked.
        /// </summary>
        public bool CloneLegendDesignerFrames(long winMap, bool bSelect)
        {
            long winLegendDesigner = GetMapLegendDesigner(winMap);
            LegendDesignerController legendController = LegendDesignerController.GetController(winLegendDesigner);
            if (legendController == null || _layoutView == null)
            {
                return false;
            }
            // The item count of the current page before adding tells how many frames the designer
            // added: 4 before and 7 after selects the last 3.
            int count = _layoutView.GetNumItemsOnPage(_layoutView.PageIndex);
            // No position is given (NaN for both), unlike CreateLegends, which passes x and y.
            bool added = legendController.AddToLayout(this, double.NaN, double.NaN);
            if (added && bSelect)
            {
                _layoutView.SelectLastNItems(_layoutView.GetNumItemsOnPage(_layoutView.PageIndex) - count, _layoutView.PageIndex, false);
            }
            return added;
        }

        public void ShowAddLegendsDialog(IntPtr mapWindow)
        {
            Module1.ShowAddLegendsDialog(_win, (long)mapWindow);
        }

        public void RefreshLegends(IntPtr mapWindow)
        {
            LegendDesignerController legendController = LegendDesignerController.GetController(GetMapLegendDesigner((long)mapWindow));
            // Does nothing when no designer of this map's legends has a frame on the layout.
            legendController?.RefreshStyles();
        }

        #endregion Legends

        #region Notifications from the view

        public void NotifyFrameAdded(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameAdded);
            NotifyWinContentsChanged();
        }

        public void NotifyFrameRemoved(int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            // A removed frame is no longer in the view, so its index, page and id are passed in
            // rather than looked up as NotifyFrame does.
            EventBroker.GetEventBroker().OnLayoutFrameRemoved(_win, frameIndex, layoutPageIndex, uniqueFrameId);
            NotifyWinContentsChanged();
        }

        public void NotifyFrameContentsRemoved(int itemNum, int layoutPageIndex, string uniqueFrameId)
        {
            EventBroker.GetEventBroker().OnLayoutFrameContentRemove(_win, itemNum, layoutPageIndex, uniqueFrameId, true);
            NotifyWinContentsChanged();
        }

        public void NotifyFrameMoved(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameMoved);
            NotifyWinContentsChanged();
        }

        public void NotifyFrameResized(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameResized);
            NotifyWinContentsChanged();
        }

        public void NotifyFrameMouseDown(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameMouseDown);
        }

        public void NotifyFrameMouseUp(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameMouseUp);
        }

        public void NotifyFrameMouseDoubleClicked(IFrame frame)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameMouseDoubleClicked);
        }

        public void NotifyFrameKeyDown(IFrame frame, KeyEventArgs e)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameKeyDown);
        }

        public void NotifyFrameKeyUp(IFrame frame, KeyEventArgs e)
        {
            NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameKeyUp);
        }

        /// <summary>
        /// Keys the view does not handle go to the core (its accelerators).
        /// </summary>
        public void NotifyKeyDown(KeyEventArgs e)
        {
            // Handled keys stay with the view. Others go to the core as a Win32 virtual key, with
            // the ModifierKeys flags as a short: Alt 1, Control 2, Shift 4, so Ctrl+Shift is 6.
            if (e != null && !e.Handled)
            {
                Module1.LayoutKeyDown(_win, KeyInterop.VirtualKeyFromKey(e.Key), (short)(Keyboard.Modifiers));
            }
        }

        public void NotifySelectionChanged()
        {
            // While notifications are suspended, the event and the menu refresh are skipped
            // outright, not queued.
            if (!_selectionChangedSuspended)
            {
                EventBroker.GetEventBroker().OnLayoutSelectionChanged(_win);
                UpdateMenuItems();
            }
        }

        public void SuspendSelectionChanged(bool suspend)
        {
            // Only the step from suspended to not suspended fires one catch-up notification;
            // suspending, or resuming when not suspended, fires none.
            bool resumed = _selectionChangedSuspended && !suspend;
            _selectionChangedSuspended = suspend;
            if (resumed)
            {
                NotifySelectionChanged();
            }
        }

        public void NotifySymbolFramePropertiesChanged(ISymbolFrameControl frame)
        {
            // A symbol frame that is not an IFrame arrives as null, and NotifyFrame then does
            // nothing.
            NotifyFrame(frame as IFrame, EventBroker.GetEventBroker().OnLayoutSymbolFramePropertiesChanged);
            NotifyWinContentsChanged();
        }

        public void NotifyWinContentsChanged()
        {
            Module1.dmWinContentsChanged(_win);
        }

        public void NotifyZoomChanged()
        {
            // Preset to 100, so a missing view reports 1.0. The event gets a factor: 150 percent
            // becomes 1.5.
            double zoom = 100;
            GetZoom(ref zoom);
            EventBroker.GetEventBroker().OnLayoutZoomChanged(_win, zoom / 100.0);
            // Each map frame's window gets the new zoom too.
            foreach (MapFrameControl frame in AllFrames().OfType<MapFrameControl>())
            {
                SetContainerZoom(frame.FrameWin);
            }
        }

        #endregion Notifications from the view

        #region Undo and menus

        /// <summary>
        /// A frame can be brought back by undo unless it showed a core window (its window is gone
        /// with it).
        /// </summary>
        public bool CanUndoFrameRemoval(int itemNum, int layoutPageIndex)
        {
            // Frames without a core window can always be restored; map and browser frames can only
            // while layout undo is on.
            return !CanUndoMapOrBrowserFrame(itemNum, layoutPageIndex) || IsUndoActive;
        }

        public bool CanUndoMapOrBrowserFrame(int itemNum, int layoutPageIndex)
        {
            object content = _layoutView?.GetItemContent(itemNum, layoutPageIndex);
            // Only map and browser (DataGridControl) contents count; no view or no item gives
            // false.
            return content is MapFrameControl || content is DataGridControl;
        }

        public void BeginFrameChangeGroup(DesignerCanvasPropertyChangingType propertyChangingType)
        {
            // At most one group is open. A Begin while one is open is ignored, so nested begins
            // join the outer group and the first End closes it.
            if (_layoutView != null && _undoGroup == null)
            {
                _undoGroup = _layoutView.CreateUndoGroup(propertyChangingType);
            }
        }

        public void EndFrameChangeGroup(bool cancel)
        {
            if (_layoutView != null && _undoGroup != null)
            {
                // The field is cleared before DestroyUndoGroup, so any call made during it finds
                // no open group.
                UndoRedoActionGroup group = _undoGroup;
                _undoGroup = null;
                _layoutView.DestroyUndoGroup(group, cancel);
                // The menus are refreshed after every closed group.
                UpdateUndoRedoEnabledState();
            }
        }

        /// <summary>
        /// The core's Undo menu item follows the stack (while text is edited it is left alone).
        /// </summary>
        public void UpdateUndoRedoEnabledState()
        {
            UndoStack stack = UndoRedoStack;
            // While UpdateUndoButtons is false, or no stack exists, the menu is left as it is.
            if (UpdateUndoButtons && stack != null)
            {
                // Undo is enabled when the stack is on and can undo or redo. It is checked only
                // when the stack is on, has nothing to undo and has something to redo.
                bool enabled = stack.IsEnabled && (stack.CanUndo || stack.CanRedo);
                Module1.EnableMenu(MenuUndo, (short)(enabled ? 1 : 0));
                Module1.SetChecked(MenuUndo, (short)(stack.IsEnabled && !stack.CanUndo && stack.CanRedo ? 1 : 0));
                // WPF then re-queries CanExecute of its commands, so controls bound to them
                // update.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public void UpdateContextMenuItemState()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The core's Edit menu follows the selection.
        /// </summary>
        public void UpdateMenuItems()
        {
            // Clipboard items are updated first, then undo.
            UpdateClipBoardMenus();
            UpdateUndoRedoEnabledState();
        }

        public void UpdateClipBoardMenus()
        {
            // Cut, Copy and Delete share one condition; Paste is not touched here.
            bool canCutCopy = _layoutView != null && _layoutView.CanExecuteClipboardCutCopy();
            Module1.EnableMenu(MenuCut, (short)(canCutCopy ? 1 : 0));
            Module1.EnableMenu(MenuCopy, (short)(canCutCopy ? 1 : 0));
            Module1.EnableMenu(MenuDelete, (short)(canCutCopy ? 1 : 0));
        }

        /// <summary>
        /// Undo, Cut, Copy, Paste and Delete from the core's Edit menu; other commands (null) are
        /// not the layout's.
        /// </summary>
        public bool OnCommand(RoutedCommand command)
        {
            if (_layoutView == null || command == null)
            {
                return false;
            }
            // The view gets the first chance at every command, and true from it ends the handling.
            if (_layoutView.OnLayoutCommand(command))
            {
                return true;
            }
            ILayoutCommand commands = LayoutCommands;
            // An Undo that cannot execute is not consumed: it falls through and ends with false.
            if (command == ApplicationCommands.Undo && commands != null && commands.UndoCommand.CanExecute(null))
            {
                commands.UndoCommand.Execute(null);
                UpdateUndoRedoEnabledState();
                return true;
            }
            // Delete returns true even when the removal is declined in the confirmation.
            if (command == ApplicationCommands.Delete)
            {
                RemoveSelectedFrames();
                return true;
            }
            // Cut, Copy and Paste return true whether or not the clipboard command could run.
            ClipboardOperation operation;
            if (command == ApplicationCommands.Cut)
            {
                operation = ClipboardOperation.Cut;
            }
            else if (command == ApplicationCommands.Copy)
            {
                operation = ClipboardOperation.Copy;
            }
            else if (command == ApplicationCommands.Paste)
            {
                operation = ClipboardOperation.Paste;
            }
            else
            {
                return false;
            }
            ExecuteClipboardOperation(operation);
            return true;
        }

        public void ExecuteClipboardOperation(ClipboardOperation operation)
        {
            ILayoutCommand commands = LayoutCommands;
            // The menus are refreshed only when the operation ran.
            if (commands != null && commands.LayoutClipboardCommand.CanExecute(operation))
            {
                commands.LayoutClipboardCommand.Execute(operation);
                UpdateClipBoardMenus();
            }
        }

        #endregion Undo and menus

        #region Host windows

        public IntPtr CreateFrameWindow(IntPtr hwndParent, IntPtr srcWinId, int widthPixels, int heightPixels, bool visible)
        {
            // visible becomes 1 or 0 for the core, and the core's window id comes back as an
            // IntPtr.
            return (IntPtr)Module1.CreateLayoutFrameWindow(_win, (long)hwndParent, (long)srcWinId, widthPixels, heightPixels, (short)(visible ? 1 : 0));
        }

        public void CloseFrameWindow(IntPtr frameWin)
        {
            if (frameWin != IntPtr.Zero)
            {
                Module1.CloseLayoutFrameWindow((long)frameWin);
            }
        }

        public void ResizeFrameWindow(IntPtr frameWin, double width, double height)
        {
            int widthPixels;
            int heightPixels;
            // The size is scaled by screen DPI and the current zoom before the core resizes the
            // window.
            CalculateZoomedPixelSize(width, height, out widthPixels, out heightPixels);
            Module1.ResizeLayoutFrameWindow((long)frameWin, widthPixels, heightPixels);
        }

        public void SetContainerZoom(IntPtr frameWin)
        {
            double zoom = 100;
            GetZoom(ref zoom);
            Module1.SetLayoutFrameWindowZoom((long)frameWin, zoom);
        }

        public void CalculateZoomedPixelSize(double width, double height, out int widthPixels, out int heightPixels)
        {
            double zoom = 100;
            GetZoom(ref zoom);
            double dpi = SystemDpi;
            // Example: width 2, dpi 96 and zoom 150 give round(2 × 96 × 150 / 100) = 288 pixels.
            // Math.Round sends halves to the even neighbour, so 10.5 becomes 10. Without a view,
            // zoom stays 100.
            widthPixels = (int)Math.Round(width * dpi * zoom / 100.0);
            heightPixels = (int)Math.Round(height * dpi * zoom / 100.0);
        }

        public Bitmap CreateRasterFrameWindow(IntPtr frameWin, double width, double height)
        {
            int widthPixels;
            int heightPixels;
            CalculateZoomedPixelSize(width, height, out widthPixels, out heightPixels);
            ulong picture = Module1.DrawLayoutFrameWindow((long)frameWin, widthPixels, heightPixels);
            // A picture of 0 means the core drew nothing and gives null; otherwise it is converted
            // to a Bitmap through MiBitmapToBitmapTransparent.
            return picture == 0 ? null : InteropUtility.MiBitmapToBitmapTransparent(picture, true);
        }

        public System.Drawing.Color GetTransparentBitmapColor()
        {
            uint color = InteropUtility.GetBitmapTransparentColor();
            // Red comes from bits 16 to 23, green from 8 to 15 and blue from 0 to 7, with alpha
            // 255. Example: 0x00FF8000 gives red 255, green 128, blue 0.
            return System.Drawing.Color.FromArgb((int)((color >> 16) & 0xFF), (int)((color >> 8) & 0xFF), (int)(color & 0xFF));
        }

        public void InvalidateContent(IntPtr frameWin)
        {
            // There is no invalidation for a zero handle or while MapRedrawEnabled is false.
            if (frameWin != IntPtr.Zero && MapRedrawEnabled)
            {
                Module1.InvalidateLayoutFrameWindow((long)frameWin);
            }
        }

        /// <summary>
        /// An active frame's window becomes the core's front window (its menus and tools apply to
        /// it); otherwise the layout is.
        /// </summary>
        public void SetFrontWindow(IActivatableFrame frame, bool active, bool activated)
        {
            // The frame's window comes to the front only when the frame is active and has a
            // window; every other case brings the layout to the front.
            if (frame != null && active && frame.FrameWin != IntPtr.Zero)
            {
                Module1.SetFrontWindow((long)frame.FrameWin);
            }
            else
            {
                MakeLayoutFront();
            }
            // The menus are refreshed only when activated is set.
            if (activated)
            {
                UpdateMenuItems();
            }
        }

        public void MakeLayoutFront()
        {
            Module1.SetFrontWindow(_win);
        }

        public int GetMappableTableCount()
        {
            return Module1.GetMappableTableCount();
        }

        public int GetBrowseableTableCount()
        {
            return Module1.GetBrowseableTableCount();
        }

        /// <summary>
        /// The core's windows of windowType, with their MapBasic ids.
        /// </summary>
        public void GetFramableWindows(List<string> captions, List<string> windowIds, bool hasFrames, int windowType)
        {
            List<long> windows = InteropUtility.GetWindowList(windowType);
            // A null list from the core leaves both lists untouched.
            if (windows == null)
            {
                return;
            }
            foreach (long win in windows)
            {
                // A window counts as framed when an item on any page shows it, and hasFrames picks
                // framed or unframed windows. The two lists grow in step, so a caption and its id
                // share an index.
                bool framed = GetPageNumberForWindow((IntPtr)win) != null;
                if (framed == hasFrames)
                {
                    captions.Add(InteropUtility.GetWindowTitle(win));
                    windowIds.Add(MapBasicWindowIdFromWindow((IntPtr)win).ToString());
                }
            }
        }

        public double GetMaxSizeOfEmbeddedWindow()
        {
            return MaxEmbeddedWindowInches;
        }

        public double GetMaxPositionOfEmbeddedWindow()
        {
            // The same limit, converted to WPF pixels.
            return WpfHelper.InchesToWpfPixels(MaxEmbeddedWindowInches);
        }

        /// <summary>
        /// The file's path relative to the folder of the workspace being saved (as it is when it
        /// lies elsewhere or no workspace is being saved).
        /// </summary>
        public unsafe string GetPartialPathRelativeToWor(string fileName)
        {
            char* workspaceFolder = Module1.GetWorkspaceFolder();
            string folder = workspaceFolder == null ? null : new string(workspaceFolder);
            // A null or empty folder, or an empty file name, returns fileName unchanged.
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            // Trailing slashes are trimmed and one separator added, so the folder matches with or
            // without one, and the prefix test ignores case. Folder D:\Proj\ and file
            // d:\proj\maps\a.tab give maps\a.tab, while D:\Project\a.tab does not match.
            folder = folder.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return fileName.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? fileName.Substring(folder.Length) : fileName;
        }

        public IntPtr GetDialogOwner()
        {
            return InteropUtility.ObtainDialogOwner(e_win_type.WIN_APPLICATION);
        }

        public long LayoutWindow()
        {
            // The MapBasic id of this layout window, used in the Create Frame statement.
            return InteropUtility.MapBasicWindowIDFromWindow(_win);
        }

        public int MapBasicWindowIdFromWindow(IntPtr win)
        {
            return InteropUtility.MapBasicWindowIDFromWindow((long)win);
        }

        public bool RunMapBasicCommand(string command)
        {
            return RunMapBasicCommand(command, true, false);
        }

        public bool RunMapBasicCommand(string command, bool flag1, bool flag2)
        {
            return InteropUtility.RunMapBasicCommand(command, flag1, flag2);
        }

        public void RunMenuCommand(int menuId, bool flag)
        {
            // The id is formatted with the invariant culture, so the statement text does not
            // depend on the user's locale.
            RunMapBasicCommand("Run Menu Command " + menuId.ToString(System.Globalization.CultureInfo.InvariantCulture), true, flag);
        }

        #endregion Host windows

        #region Pens, symbols and styles

        public double PenWidthToWpfPixels(short penWidth, out bool isPixels)
        {
            // isPixels tells whether the core width is in pixels; the conversion uses the screen
            // DPI.
            isPixels = InteropUtility.PenWidthIsPixels(penWidth);
            return InteropUtility.PenWidthToWPFPixels(penWidth, SystemDpi);
        }

        public short WpfPixelsToPenWidth(double wpfPixels, double dpi, bool isPixels)
        {
            // Pixel widths are converted to device pixels at dpi, rounded and never below 1; other
            // widths go through points to the core's width code.
            return isPixels
                ? (short)Math.Max(1, Math.Round(WpfHelper.ConvertFromWpfToDevice(wpfPixels, dpi)))
                : Module1.PointToWidth(WpfHelper.WpfPixelsToPoints(wpfPixels));
        }

        public SymbolProperties GetCurrentSymbolProperties()
        {
            return _currentSymbolProperties;
        }

        public void SetCurrentSymbol(SymbolProperties symbolProperties)
        {
            // A null is ignored. A clone is stored, so later changes to the caller's object do not
            // reach the current symbol.
            if (symbolProperties != null)
            {
                _currentSymbolProperties = (SymbolProperties)symbolProperties.Clone();
            }
        }

        public bool ShowSymbolDialog(ref object symbolProperties)
        {
            uint changedTools = 0;
            // The dialog works on symbolProperties through ref, and a null object is refused
            // without opening it.
            return symbolProperties != null && Module1.OpenSymbolDialog(ref symbolProperties, 0, ref changedTools);
        }

        /// <summary>
        /// One symbol dialog for the symbol frames; its result goes to each of them (one undo
        /// step).
        /// </summary>
        public bool ShowSymbolDialog(List<DesignerItem> items)
        {
            // Items that are not symbol frames are dropped, and with none left no dialog opens.
            List<ISymbolFrameControl> frames = items == null ? new List<ISymbolFrameControl>()
                : items.Select(item => item.Content).OfType<ISymbolFrameControl>().ToList();
            if (frames.Count == 0)
            {
                return false;
            }
            // The dialog edits a clone of the first frame's properties, so cancelling leaves every
            // frame untouched.
            object properties = frames[0].Properties.Clone();
            if (!ShowSymbolDialog(ref properties))
            {
                return false;
            }
            // All the frame updates form one undo group.
            BeginFrameChangeGroup(DesignerCanvasPropertyChangingType.ItemFrameProperties);
            foreach (ISymbolFrameControl frame in frames)
            {
                // Each frame gets its own clone of the result, so no two frames share one
                // properties object; the frame's current properties are passed along too.
                _layoutView.UpdateSymbolItem(((IFrame)frame).HostingDesignerItem, frame.Properties, (SymbolProperties)((SymbolProperties)properties).Clone(), true);
                NotifySymbolFramePropertiesChanged(frame);
            }
            EndFrameChangeGroup(false);
            return true;
        }

        /// <summary>
        /// The symbol as the core draws it; false when it cannot.
        /// </summary>
        public unsafe bool GetSymbolDrawing(SymbolProperties symbolProperties, ref SwatchDrawing symbolDrawing, ref int width, ref int height)
        {
            TTFSymbolProperties trueType = symbolProperties as TTFSymbolProperties;
            SYMBOL symbol;
            // Only TrueType symbols are drawn. The glyph, font, size and colors come from the
            // core's current symbol, while angle, halo, bold and shadow come from
            // symbolProperties.
            if (trueType == null || Module1.GetCurrentSymbol(&symbol) == 0)
            {
                return false;
            }
            var info = new FontSymbolInfo();
            LegendDesignerInterop.ConvertToFontSymbolInfo(&symbol, info);
            bool bold = trueType.SymbolInfo != null && trueType.SymbolInfo.Bold;
            bool shadow = trueType.SymbolInfo != null && trueType.SymbolInfo.Shadow;
            var drawing = new SwatchDrawing();
            if (!drawing.AddSymbol(((char)symbol.code).ToString(), info.fontFamily, WpfHelper.PointsToWpfPixels(info.size), info.fillColor, trueType.Angle,
                trueType.Background == SymbolBackgroundType.Halo, info.haloColor, info.italic, bold, shadow, info.shadowColor, VerticalAlignment.Center))
            {
                return false;
            }
            symbolDrawing = drawing;
            // Sizes are rounded up to whole pixels, so 12.2 becomes 13.
            width = (int)Math.Ceiling(drawing.Width);
            height = (int)Math.Ceiling(drawing.Height);
            return true;
        }

        /// <summary>
        /// The frame style dialog (line or area) for the first item; its result goes to all of
        /// them.
        /// </summary>
        public void ShowFrameStyleDialog(List<DesignerItem> items, bool isLine)
        {
            if (_layoutView == null || items == null || items.Count == 0)
            {
                return;
            }
            LayoutFrameProperties properties;
            // The first item's properties seed the dialog; if they cannot be read, no dialog
            // opens.
            if (!_layoutView.GetItemProperties(items[0], out properties))
            {
                return;
            }
            properties.ShowLinePicker = isLine;
            var dialogController = new LayoutFramePropertiesController(this);
            if (!dialogController.ShowStylePicker(properties))
            {
                return;
            }
            BeginFrameChangeGroup(DesignerCanvasPropertyChangingType.ItemFrameProperties);
            foreach (DesignerItem item in items)
            {
                LayoutFrameProperties itemProperties;
                if (_layoutView.GetItemProperties(item, out itemProperties))
                {
                    itemProperties.BorderColor = properties.BorderColor;
                    itemProperties.BorderPenWidth = properties.BorderPenWidth;
                    // A line style copies only the border, and an area style also copies the
                    // foreground and background colors. Items whose properties cannot be read are
                    // skipped.
                    if (!isLine)
                    {
                        itemProperties.ForegroundColor = properties.ForegroundColor;
                        itemProperties.BackgroundColor = properties.BackgroundColor;
                    }
                    _layoutView.SetItemProperties(item, itemProperties, true);
                }
            }
            EndFrameChangeGroup(false);
            NotifyWinContentsChanged();
        }

        /// <summary>
        /// The core's text style dialog, for the selected text frames.
        /// </summary>
        public void ShowTextStyleDialog()
        {
            RunMenuCommand(MenuTextStyle, false);
        }

        public void ShowFramePropertiesDialog(IFrame frame)
        {
            int page = -1;
            // No view, a null frame or a frame the view cannot place gives itemNum -1 and no
            // dialog, so _layoutView is known to be non-null past the check.
            int itemNum = _layoutView != null && frame != null ? _layoutView.GetItemNumAndPageIndex(frame, out page) : -1;
            LayoutFrameProperties properties;
            if (itemNum < 0 || !_layoutView.GetItemProperties(itemNum, page, out properties))
            {
                return;
            }
            bool modified = false;
            var dialogController = new LayoutFramePropertiesController(this);
            // The dialog edits a copy; the item changes only when the dialog is accepted and
            // reports a modification.
            var edited = new LayoutFrameProperties(properties);
            if (dialogController.ShowDialog(edited, frame, ref modified) && modified)
            {
                _layoutView.SetItemProperties(itemNum, page, edited, true);
                NotifyFrame(frame, EventBroker.GetEventBroker().OnLayoutFrameChanged);
                NotifyWinContentsChanged();
            }
        }

        public void ShowPrintDialog()
        {
            // The view raises its printing-or-exporting notice before the core's print dialog
            // opens.
            RaiseLayoutPrintingOrExporting();
            Module1.ShowLayoutPrintDialog(_win);
        }

        public void ShowPageSetupDialog()
        {
            Module1.ShowLayoutPageSetupDialog(_win);
        }

        public void ShowLayoutOptionsDialog()
        {
            Module1.ShowLayoutOptionsDialog(_win);
        }

        private void RaiseLayoutPrintingOrExporting()
        {
            _layoutView?.RaiseLayoutPrintingOrExporting();
        }

        #endregion Pens, symbols and styles

        #region Print and export

        /// <summary>
        /// Prints the page into the core's print window: the part rectUpdate (device pixels at
        /// resX x resY) of the page, element by element through PrintFrameworkElement.
        /// </summary>
        public bool Print(LayoutCanvas layoutCanvas, IntPtr printWindow, Rectangle rectUpdate, int resX, int resY)
        {
            return Render(layoutCanvas, printWindow, rectUpdate, resX, resY);
        }

        public bool Export(LayoutCanvas layoutCanvas, IntPtr exportWindow, Rectangle rectUpdate, int resX, int resY)
        {
            return Render(layoutCanvas, exportWindow, rectUpdate, resX, resY);
        }

        private bool Render(LayoutCanvas layoutCanvas, IntPtr outputWindow, Rectangle rectUpdate, int resX, int resY)
        {
            // A missing canvas, or a resolution of 0 or less, renders nothing.
            if (layoutCanvas == null || resX <= 0 || resY <= 0)
            {
                return false;
            }
            RaiseLayoutPrintingOrExporting();
            // The update rectangle's origin is negated as the offset, so that part of the page
            // lands at the output's origin: a rectangle at 200, 100 draws with offset -200, -100.
            return Module1.PrintFrameworkElement(layoutCanvas, (long)outputWindow, resX, resY, -rectUpdate.X, -rectUpdate.Y, true, true, false, null, 0, true);
        }

        #endregion Print and export

        #region IDisposable

        public void Dispose()
        {
            // A second Dispose returns at once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The map entry goes first, so GetController no longer returns this controller while
            // it is torn down.
            UnregisterWindow(_win);
            if (_layoutView != null)
            {
                // Frames are cleaned up before the view is deinitialized, and the view lets go of
                // its controller last.
                _layoutView.CleanupFrames();
                _layoutView.Deinitialize();
                _layoutView.Controller = null;
            }
            _layoutProvider.Dispose();
            _layoutView = null;
            _hwndSource = null;
        }

        #endregion IDisposable

        #region Helpers

        private LayoutFrameProperties NewFrameProperties(double x, double y, double width, double height)
        {
            // Only position and size are set, on properties built with the point 0, 0.
            return new LayoutFrameProperties(new System.Windows.Point(0, 0)) { X1 = x, Y1 = y, Width = width, Height = height };
        }

        /// <summary>
        /// Position, size, style and text of a frame as the core's spec describes it.
        /// </summary>
        private unsafe bool ReadFrameSpec(ulong hSpec, out LayoutFrameProperties properties, out string text)
        {
            // Both outs are null on failure.
            properties = null;
            text = null;
            double x, y, width, height, angle;
            short penWidth;
            uint penColor, foreColor, backColor;
            char* pText;
            // A zero handle is refused without calling the core, and a 0 from the core also fails.
            if (hSpec == 0 || Module1.GetLayoutFrameSpec(hSpec, &x, &y, &width, &height, &angle, &penWidth, &penColor, &foreColor, &backColor, &pText) == 0)
            {
                return false;
            }
            properties = NewFrameProperties(x, y, width, height);
            properties.RotationAngle = angle;
            properties.BorderPenWidth = penWidth;
            // Each native color becomes a new solid brush.
            properties.BorderColor = new System.Windows.Media.SolidColorBrush(InteropUtility.NativeToClrColor(penColor));
            properties.ForegroundColor = new System.Windows.Media.SolidColorBrush(InteropUtility.NativeToClrColor(foreColor));
            properties.BackgroundColor = new System.Windows.Media.SolidColorBrush(InteropUtility.NativeToClrColor(backColor));
            // A null text pointer gives an empty string.
            text = pText == null ? string.Empty : new string(pText);
            return true;
        }

        private IEnumerable<object> AllFrames()
        {
            // The sequence is lazy: contents are read at enumeration time, the view is rechecked
            // on each page, and empty items are skipped.
            for (int page = 0; _layoutView != null && page < _layoutView.NumberOfPages; page++)
            {
                for (int item = 0; item < _layoutView.GetNumItemsOnPage(page); item++)
                {
                    object content = _layoutView.GetItemContent(item, page);
                    if (content != null)
                    {
                        yield return content;
                    }
                }
            }
        }

        private IActivatableFrame FindFrame(IntPtr frameWin)
        {
            // A zero handle never matches, so frames without a window are never found; the first
            // frame showing the window wins.
            return frameWin == IntPtr.Zero ? null : AllFrames().OfType<IActivatableFrame>().FirstOrDefault(frame => frame.FrameWin == frameWin);
        }

        private IEnumerable<ITextFrameControl> SelectedTextFrames()
        {
            return _layoutView == null ? Enumerable.Empty<ITextFrameControl>() : _layoutView.GetSelectedTextFrames();
        }

        /// <summary>
        /// Hands a frame's item number, page and id to one of the event hub's frame events.
        /// </summary>
        private void NotifyFrame(IFrame frame, Action<long, int, int, string> raise)
        {
            if (frame == null || _layoutView == null)
            {
                return;
            }
            int page;
            // The item number and page are read from the view at the moment of the event.
            int itemNum = _layoutView.GetItemNumAndPageIndex(frame, out page);
            raise(_win, itemNum, page, frame.UniqueFrameId);
        }

        private static unsafe bool GetItemFlag(bool found, bool value, short* pFlag)
        {
            // The flag is written only when the item was found and the pointer is not null;
            // otherwise it keeps its old value.
            if (found && pFlag != null)
            {
                *pFlag = (short)(value ? 1 : 0);
            }
            return found;
        }

        #endregion Helpers

        #region Private Data

        /// <summary>
        /// The core's layout object kinds (GetItemType).
        /// </summary>
        private const int LayoutItemFrame = 1;
        private const int LayoutItemText = 2;
        private const int LayoutItemShape = 3;
        private const int LayoutItemSymbol = 4;
        private const int LayoutItemImage = 5;

        /// <summary>
        /// The core's Edit menu items (as in Module1.LayoutCommand) and its text style command.
        /// </summary>
        private const int MenuUndo = 201;
        private const int MenuCut = 202;
        private const int MenuCopy = 203;
        private const int MenuDelete = 205;
        private const int MenuTextStyle = 2909;

        /// <summary>
        /// The largest side, in inches, given to image frames; GetMaxPositionOfEmbeddedWindow gives
        /// it in WPF pixels.
        /// </summary>
        private const double MaxEmbeddedWindowInches = 128;
        /// <summary>
        /// Both the horizontal and vertical corner radius of rounded rectangles made from a spec.
        /// </summary>
        private const double RoundedCornerRadius = 10;

        /// <summary>
        /// Keyed by the core's window id; shared by every LayoutController.
        /// </summary>
        private static Dictionary<IntPtr, LayoutController> _windowControllerMap;

        /// <summary>
        /// Held from construction and cleared in Dispose.
        /// </summary>
        private HwndSource _hwndSource;
        private ILayoutView _layoutView;
        /// <summary>
        /// The core's id of this layout window, passed with every core call and event.
        /// </summary>
        private readonly long _win;
        private readonly LayoutProvider _layoutProvider;
        /// <summary>
        /// The open undo group, or null when none is open (see BeginFrameChangeGroup).
        /// </summary>
        private UndoRedoActionGroup _undoGroup;
        private bool _selectionChangedSuspended;
        /// <summary>
        /// Starts as a default TrueType symbol, so a symbol frame can be tried before any symbol is
        /// set.
        /// </summary>
        private SymbolProperties _currentSymbolProperties = new TTFSymbolProperties();
        private bool _disposed;

        #endregion Private Data
    }
}
