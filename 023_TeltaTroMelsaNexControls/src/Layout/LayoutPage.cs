/*
 * Hosts one layout page: it builds a LayoutCanvas inside an AirspaceScrollViewer and forwards
 * tool, zoom, selection, z-order, guideline, alignment, text-style and frame-creation requests
 * from its ILayoutController and LayoutControl to that canvas. Positions and sizes enter and leave
 * this class in inches and are converted to WPF pixels on the way to the canvas and back on the
 * way out. Canvas change events arrive through LayoutCanvasDesignerCanvasChanged. From there they
 * pan or zoom the view, report frame moves to the controller and schedule a debounced thumbnail
 * render. The canvas is never kept in a field; LayoutCanvas is read from the scroll viewer's
 * Content on each access, so most members first check it for null, and after Dispose clears the
 * viewer it stays null. Controller and LayoutControl can each be assigned only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using mibase;
using TeltaTro.MelsaNex.Airspace;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout.Model;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using DesignerCanvas = TeltaTro.MelsaNex.Controls.DesignerCanvas;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public class LayoutPage : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Bit flags that GetSelectionState combines with |=, so one selected frame can set several
        /// at once; a text frame, for example, sets HasTextFrames and HasFrameFrames together,
        /// giving 2 | 32 = 34.
        /// </summary>
        [Flags]
        public enum SelectionState
        {
            Empty = 0,
            HasSymbolFrames = 1 << 0,
            HasTextFrames = 1 << 1,
            HasMapFrames = 1 << 2,
            HasShapeFrames = 1 << 3,
            HasLineFrames = 1 << 4,
            HasFrameFrames = 1 << 5,
            HasEmptyFrames = 1 << 6,
            HasRotatableFrames = 1 << 7
        }

        /// <summary>
        /// Backing field for Controller; once it holds a non-null value, the setter refuses to
        /// replace it.
        /// </summary>
        private ILayoutController _controller;
        private LayoutControl _layoutControl;
        /// <summary>
        /// True while UpdateThumbnailTimerOnTick is attached to the timer.
        /// StartUpdateThumbnailTimer checks it so the handler is never attached twice. It is
        /// cleared only where the handler is also detached.
        /// </summary>
        private bool _updatePending;
        /// <summary>
        /// Debounce timer. Every restart pushes the thumbnail render back a full 0.25 s, so a burst
        /// of canvas changes arriving 0.1 s apart produces a single render 0.25 s after the last
        /// change.
        /// </summary>
        private readonly DispatcherTimer _updateThumbnailTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.25) };

        /// <summary>
        /// Thumbnail size. The height is never set on its own; ComputeHeight always derives it from
        /// the width.
        /// </summary>
        private double _thumbnailWidth;
        private double _thumbnailHeight;
        /// <summary>
        /// Last rendered page image; CreateBitmap replaces it whole each time.
        /// </summary>
        private RenderTargetBitmap _thumbnailBitmap;

        /// <summary>
        /// Creates the canvas and viewer, links them, and subscribes to their events; Dispose
        /// removes the same set of handlers. Controller is assigned before the canvas exists, so
        /// the setter's push to LayoutCanvas does nothing here. The controller reaches the canvas
        /// through the LayoutCanvas constructor argument instead.
        /// </summary>
        public LayoutPage(ILayoutController controller, LayoutControl layoutControl, bool bEnableThumbnail)
        {
            Controller = controller;
            LayoutControl = layoutControl;
            ThumbnailEnabled = bEnableThumbnail;
            // Focusable is true so that the Keyboard.Focus(LayoutCanvas) calls elsewhere in this
            // class can actually move focus to the canvas. The light gray background and the name
            // are the canvas's only other visual settings made here.
            var layoutCanvas = new LayoutCanvas(controller)
            {
                Background = Brushes.LightGray,
                Focusable = true,
                Name = "LayoutCanvas",
                LayoutTransform = new ScaleTransform(),
                RenderTransform = new TranslateTransform()
            };

            // The viewer owns the canvas as its Content, and the LayoutCanvas property reads it
            // back from there. Clearing or replacing Content therefore detaches the canvas from
            // every member of this class. The viewer is not focusable, which leaves keyboard focus
            // to the canvas.
            LayoutScrollViewer = new AirspaceScrollViewer { Content = layoutCanvas, 
                                                            Name = "LayoutScrollViewer", 
                                                            Background = SystemColors.ScrollBarBrush,
                                                            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                                                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                                                            Focusable = false
            };
            // Always true right after the initializer above; the guards mirror the checks in
            // Dispose, which unhooks the same handlers.
            if (LayoutScrollViewer != null)
            {
                if (layoutCanvas != null)
                {
                    // ScrollOwner points the canvas back at the viewer that hosts it.
                    layoutCanvas.ScrollOwner = LayoutScrollViewer;
                    layoutCanvas.DesignerCanvasChanged += LayoutCanvasDesignerCanvasChanged;
                    // CreateBitmap returns early until the canvas is loaded, so the Loaded event
                    // gives the first thumbnail render another attempt.
                    layoutCanvas.Loaded += LayoutCanvasLoaded;
                    layoutCanvas.ShapeAdded += LayoutCanvas_ShapeAdded;
                    // Every scroll invalidates each map frame's window content. The Scale setter
                    // detaches this handler while it re-centres the view.
                    LayoutScrollViewer.ScrollChanged += OnLayoutScrollChanged;
                    // The bool from this event is handed unchanged to
                    // Controller.SuspendSelectionChanged.
                    layoutCanvas.MarqueeSelectTool += LayoutCanvas_MarqueeSelectTool;
                }
                // print/export notifications are independent of 'layoutCanvas' being null - both required 'LayoutControl' and 'LayoutScrollViewer' to be non-null
                if (LayoutControl != null)
                {
                    LayoutControl.LayoutPrintingOrExporting += OnLayoutPrintingOrExporting;
                }
                // With thumbnails enabled this sets ThumbnailWidth to 100 and a page-proportional
                // height. The bitmap itself normally waits for Loaded, because a canvas that was
                // just created is not loaded yet.
                UpdateThumbnail();
            }

            // Runs after the canvas exists because it reads the page margins from that canvas.
            InitializeNewFramePositions();
        }

        /// <summary>
        /// Relays the layout control's print/export notification to the canvas; the
        /// null-conditional covers the case where the canvas is gone.
        /// </summary>
        private void OnLayoutPrintingOrExporting(object sender, EventArgs e)
        {
            LayoutCanvas?.OnLayoutPrintingOrExporting();
        }

        /// <summary>
        /// Set-once property. Assigning the current value is ignored. The first non-null value is
        /// stored and pushed to the canvas if one exists. Any different value after that throws
        /// ArgumentException. Assigning null while the property is still unset is a no-op.
        /// </summary>
        public ILayoutController Controller
        {
            get => _controller;
            set
            {
                if (value == _controller)
                {
                    return;
                }
                if (_controller != null)
                {
                    throw new ArgumentException("Can't change Controller");
                }
                _controller = value;
                if (LayoutCanvas != null)
                {
                    LayoutCanvas.Controller = value;
                }
            }
        }

        /// <summary>
        /// Set-once in the same way as Controller, but nothing is forwarded to the canvas. The
        /// guideline and alignment methods dereference it, so it must be non-null before they are
        /// called.
        /// </summary>
        public LayoutControl LayoutControl
        {
            get => _layoutControl;
            set
            {
                if (value == _layoutControl)
                {
                    return;
                }
                if (_layoutControl != null)
                {
                    throw new ArgumentException("Can't change LayoutControl");
                }
                _layoutControl = value;
            }
        }

        /// <summary>
        /// Cancels any polyline, drawing or edit in progress and returns the canvas to the pointer
        /// tool with its default cursor and no pending empty-frame insert. The bool only reports
        /// whether a canvas existed. The Set*Tool methods use it as their guard, so the order
        /// matters: reset first, then install the new tool on top.
        /// </summary>
        public bool ResetToolDefaults()
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.RemovePolylineShapeBeingDrawn();
                LayoutCanvas.CancelDrawing();
                LayoutCanvas.CancelEdits();
                LayoutCanvas.AddingNewEmptyFrame = false;
                LayoutCanvas.CurrentTool = DesignerCanvas.Tool.Pointer;
                LayoutCanvas.ResetDefaultCursor();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The cross cursor matters beyond looks: HandlePreviewMouseLeftButtonDown checks for
        /// Cursors.Cross together with SymbolMode before it places a symbol.
        /// </summary>
        public void TurnDrawModeOn()
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.OverrideCursor = Cursors.Cross;
                LayoutCanvas.DrawModeOn = true;
            }
        }

        /// <summary>
        /// Unlike ResetToolDefaults, this keeps the current tool and the current CanvasShape
        /// object; the shape is only told to ignore further input.
        /// </summary>
        public void TurnDrawModeOff()
        {
            // hide any shape drawn on canvas and stop the mouse event handling for shapes
            if (LayoutCanvas != null)
            {
                LayoutCanvas.RemovePolylineShapeBeingDrawn();
                LayoutCanvas.DrawModeOn = false;
                LayoutCanvas.IsDrawing = false;
                if (LayoutCanvas.CanvasShape != null)
                {
                    LayoutCanvas.CanvasShape.ShapeDrawOption = ShapeDrawOptions.Ignore;
                }
            }
        }

        /// <summary>
        /// Fails and leaves the current tool alone when no canvas, no controller, or no zoom-out
        /// cursor exists. Init loads that cursor, so it works as a readiness check. The reset runs
        /// only after the cursor check passes.
        /// </summary>
        public bool SetZoomOutTool()
        {
            if (LayoutCanvas == null || Controller == null)
            {
                return false;
            }
            if (LayoutCanvas.ZoomOutCursor != null && ResetToolDefaults())
            {
                LayoutCanvas.CurrentTool = DesignerCanvas.Tool.ZoomOut;
                LayoutCanvas.OverrideCursor = LayoutCanvas.ZoomOutCursor;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern with the zoom-in tool. ZoomingOnClick events later read CurrentTool to
        /// choose between ZoomInOnClick and ZoomOutOnClick.
        /// </summary>
        public bool SetZoomInTool()
        {
            if (LayoutCanvas == null || Controller == null)
            {
                return false;
            }
            if (LayoutCanvas.ZoomInCursor != null && ResetToolDefaults())
            {
                LayoutCanvas.CurrentTool = DesignerCanvas.Tool.ZoomIn;
                LayoutCanvas.OverrideCursor = LayoutCanvas.ZoomInCursor;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Installs the pan tool. Panning events then reach PanCanvas only while
        /// LayoutCanvas.IsPanMode is true.
        /// </summary>
        public bool SetPanTool()
        {
            if (LayoutCanvas == null || Controller == null)
            {
                return false;
            }
            if (LayoutCanvas.PanCursor != null && ResetToolDefaults())
            {
                LayoutCanvas.CurrentTool = DesignerCanvas.Tool.Pan;
                LayoutCanvas.OverrideCursor = LayoutCanvas.PanCursor;
                return true;
            }
            return false;
        }

        /// <summary>
        /// ResetToolDefaults clears AddingNewEmptyFrame before it is set here, so the flag is on
        /// only while this tool is current.
        /// </summary>
        public void SetEmptyFrameTool()
        {
            if (ResetToolDefaults())
            {
                LayoutCanvas.AddingNewEmptyFrame = true;
            }
        }

        /// <summary>
        /// Only the cursor changes; after the reset CurrentTool stays Pointer.
        /// </summary>
        public void SetInsertTextTool()
        {
            if (ResetToolDefaults())
            {
                LayoutCanvas.OverrideCursor = Cursors.IBeam;
            }
        }

        /// <summary>
        /// CanvasShape is dereferenced only after IsCanvasPolylineDrawOperation returns true,
        /// relying on &amp;&amp; short-circuiting.
        /// </summary>
        public bool IsPolyLineDrawInProgress
        {
            get
            {
                // return true if the polyline is being drawn
                return LayoutCanvas != null && LayoutCanvas.IsCanvasPolylineDrawOperation()
                       && LayoutCanvas.CanvasShape.IsDrawInProgress;
            }
        }

        /// <summary>
        /// Places a symbol only while the cross cursor shows and SymbolMode is on. The click
        /// position is converted from canvas pixels to inches for the controller.
        /// </summary>
        public void HandlePreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            if (LayoutCanvas.OverrideCursor == Cursors.Cross && LayoutCanvas.SymbolMode)
            {
                // Handle adding new symbol
                var screenPoint = e.GetPosition(LayoutCanvas);
                // A hit test that finds nothing under the point means the click landed on no
                // visual in the canvas, so no symbol is added.
                if (VisualTreeHelper.HitTest(LayoutCanvas, screenPoint) != null)
                {
                    double x = WpfHelper.WpfPixelsToInches(screenPoint.X);
                    double y = WpfHelper.WpfPixelsToInches(screenPoint.Y);
                    // e.Handled is set only when the controller returns a non-null result, so a
                    // failed add lets the click go on to other handlers.
                    if (Controller.AddCurrentSymbol(x, y) != null)
                    {
                        e.Handled = true;
                    }

                    RefreshUndoRedoButtonState();
                }
            }
        }

        /// <summary>
        /// Sends keyboard focus to the layout control and then back to the canvas. The canvas ends
        /// up focused, and the round trip through the control is the method's only effect.
        /// </summary>
        private void RefreshUndoRedoButtonState()
        {
            Keyboard.Focus(LayoutControl);
            Keyboard.Focus(LayoutCanvas);
        }

        /// <summary>
        /// With Ctrl or Shift held, an unselected frame is added to the existing selection instead
        /// of replacing it. Then a synthetic MouseDoubleClick is raised on the hosted UserControl,
        /// so the text frame gets a double-click it can handle as usual.
        /// </summary>
        public void HandleTextFrameDoubleClick(DesignerItem designerItem)
        {
            if (designerItem == null || LayoutCanvas == null)
            {
                return;
            }
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0 && !designerItem.IsSelected)
            {
                LayoutCanvas.AddDesignerItemToSelection(designerItem);
            }
            if (designerItem.Content is UserControl userControl)
            {
                // Timestamp 0 and the primary mouse device are enough for a routed event that is
                // raised by hand rather than by input.
                var eventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Control.MouseDoubleClickEvent, };
                userControl.RaiseEvent(eventArgs);
            }
        }

        /// <summary>
        /// The style picker opens only when this frame is the one and only selected item. A
        /// double-click inside a multi-selection, or on a frame that isn't selected, does nothing.
        /// </summary>
        public void HandleShapeFrameDoubleClick(DesignerItem designerItem)
        {
            if (designerItem == null || Controller == null || LayoutCanvas == null)
            {
                return;
            }
            if (LayoutCanvas.SelectedItems.Count == 1 && designerItem.IsSelected)
            {
                if (designerItem.Content is ShapeFrameControl shapeFrameControl)
                {
                    shapeFrameControl.ShowStylePicker();
                }
            }
        }

        /// <summary>
        /// Must run before SetZoomInTool, SetZoomOutTool or SetPanTool can succeed, because those
        /// methods check for the cursors loaded here. The dictionary must hold GridBrush as a
        /// DrawingBrush and the three cursor keys as TextBlocks whose Cursor is borrowed. A null
        /// defaultGridSize leaves the canvas's own grid size unchanged.
        /// </summary>
        public void Init(ResourceDictionary resourceDictionary, int? defaultGridSize)
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.GridBrush = (DrawingBrush)resourceDictionary["GridBrush"];
                if (defaultGridSize != null)
                {
                    LayoutCanvas.GridSize = (double)defaultGridSize;
                }
                LayoutCanvas.GuidelineColor = Colors.DarkBlue;
                LayoutCanvas.ZoomInCursor = ((TextBlock)resourceDictionary["ZoomInCursor"]).Cursor;
                LayoutCanvas.ZoomOutCursor = ((TextBlock)resourceDictionary["ZoomOutCursor"]).Cursor;
                LayoutCanvas.PanCursor = ((TextBlock)resourceDictionary["PanCursor"]).Cursor;
            }
        }

        public void UpdatePageLayout()
        {
            // make sure updated page layout reflected in LayoutScrollViewer for next call to Show Full Extent
            if (LayoutScrollViewer != null)
            {
                // UpdateLayout forces the measure and arrange pass to happen now instead of on the
                // dispatcher's next layout cycle.
                LayoutScrollViewer.UpdateLayout();
            }
        }

        #region New Design

        /// <summary>
        /// Pixels added to both extents by GetVisibleExtents when at least one item is hidden.
        /// </summary>
        private const int PaddingToAddToVisibleExtents = 10;
        /// <summary>
        /// Inches added to _nextX and _nextY on each UpdateNextNewFrameCoordinates call, so new
        /// frames placed one after another step down and right by a quarter inch each time.
        /// </summary>
        private const double PositionOffset = 0.25;
        /// <summary>
        /// Scroll offsets seen at the previous UpdateNextNewFrameCoordinates call. A change of more
        /// than 0.1 in either offset restarts the cascade from the visible top-left corner.
        /// </summary>
        private double _latestHorizOffset;
        private double _latestVertOffset;

        /// <summary>
        /// Cascade position, in inches, of the previous new frame. UpdateNextNewFrameCoordinates
        /// advances it before handing it out.
        /// </summary>
        private double _nextX;
        private double _nextY;

        // Force new components to appear without overlap, starting at the page margins
        private void InitializeNewFramePositions()
        {
            // Zeroed first, then set from the margins; with no canvas GetPageMargins also yields
            // zeros, so the cascade starts at the page origin.
            _nextX = 0;
            _nextY = 0;
            GetPageMargins(out var left, out var top, out _, out _);
            _nextX = left;
            _nextY = top;
        }
        #endregion

        #region Thumbnail Management

        /// <summary>
        /// Gate for all thumbnail work. The constructor sets it from its argument.
        /// </summary>
        public bool ThumbnailEnabled { get; set; }

        private void LayoutCanvasLoaded(object sender, RoutedEventArgs e)
        {
            UpdateThumbnail();
        }

        private void LayoutCanvas_MarqueeSelectTool(object sender, bool e)
        {
            if (Controller == null)
            {
                return;
            }
            Controller.SuspendSelectionChanged(e);
        }

        /// <summary>
        /// Ignores events from anything that isn't a LayoutCanvas and from a canvas that is still
        /// loading. OnLayoutCanvasChanged always sees the event first. Pan, zoom, frame-resize and
        /// stream-reading events then stop without a thumbnail update. ZoomChanged renders the
        /// thumbnail at once, and every other type goes through the 0.25 s debounce.
        /// </summary>
        private void LayoutCanvasDesignerCanvasChanged(object sender, DesignerCanvasEventArgs e)
        {
            var layoutCanvas = sender as LayoutCanvas;
            // hookup events before checking IsLoaded
            if (layoutCanvas == null)
            {
                return;
            }
            // if the layout is not loaded yet, don't do these things.
            // We're in the load process. The load process fires events
            // that cause these to fire and these need the size set from the load to happen
            // or this fails.
            if (!layoutCanvas.IsLoaded)
            {
                return;
            }
            OnLayoutCanvasChanged(e);
            // These interactive and loading events can fire many times in a row, and this handler
            // gives them no thumbnail update at all.
            if (e.EventType == DesignerCanvasEventType.Panning || e.EventType == DesignerCanvasEventType.ResizingFrame ||
                e.EventType == DesignerCanvasEventType.ZoomingOnClick || e.EventType == DesignerCanvasEventType.Zooming || e.EventType == DesignerCanvasEventType.ReadingStream)
            {
                return;
            }

            if (e.EventType == DesignerCanvasEventType.ZoomChanged)
            {
                UpdateThumbnailNow();
            }
            else
            {
                StartUpdateThumbnailTimer();
            }
        }

        /// <summary>
        /// Walks the designer items in child order and stops at the first map frame whose Active
        /// flag is true. UpdateThumbnail skips rendering while any map frame is active.
        /// </summary>
        public bool HasActiveMapFrame
        {
            get
            {
                if (LayoutCanvas == null)
                {
                    return false;
                }
                var hasActiveFrame = false;

                foreach (var element in LayoutCanvas.Children.OfType<DesignerItem>())
                {
                    var designerItem = element;
                    if (designerItem.Content is MapFrameControl mapFrame)
                    {
                        hasActiveFrame = mapFrame.Active;
                        if (hasActiveFrame)
                        {
                            break;
                        }
                    }
                }

                return hasActiveFrame;
            }
        }
        #region Thumbnail

        /// <summary>
        /// The first call attaches the tick handler and starts the timer. Calls made while an
        /// update is pending stop and restart the timer, which resets the 0.25 s interval, so only
        /// the last change in a burst leads to a render.
        /// </summary>
        private void StartUpdateThumbnailTimer()
        {
            if (!ThumbnailEnabled)
            {
                return;
            }
            if (_updatePending)
            {
                _updateThumbnailTimer.Stop();
                _updateThumbnailTimer.Start();
            }
            else
            {
                _updatePending = true;
                _updateThumbnailTimer.Tick += UpdateThumbnailTimerOnTick;
                _updateThumbnailTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer, detaches itself and clears the pending flag before rendering. A canvas
        /// change raised during the render can therefore schedule a fresh timer cleanly.
        /// </summary>
        private void UpdateThumbnailTimerOnTick(object sender, EventArgs eventArgs)
        {
            if (!ThumbnailEnabled)
            {
                return;
            }
            _updateThumbnailTimer.Stop();
            _updateThumbnailTimer.Tick -= UpdateThumbnailTimerOnTick;
            _updatePending = false;
            UpdateThumbnail();
        }

        /// <summary>
        /// Runs the tick path at once. A debounced update that was pending is cancelled and folded
        /// into this render. If none was pending, detaching a handler that isn't attached has no
        /// effect.
        /// </summary>
        public void UpdateThumbnailNow()
        {
            UpdateThumbnailTimerOnTick(this, EventArgs.Empty);
        }

        /// <summary>
        /// The size is recomputed before every render, so a page-size change is reflected in
        /// ThumbnailHeight even when the bitmap itself is skipped.
        /// </summary>
        private void UpdateThumbnail()
        {
            if (!ThumbnailEnabled)
            {
                return;
            }
            // While a map frame is active nothing is rendered, and the previous bitmap and size
            // stay as they were.
            if (HasActiveMapFrame)
            {
                return;
            }
            ComputeThumbnailSize();
            CreateBitmap();
        }

        #endregion

        #region Thumbnail Properties

        /// <summary>
        /// Set in the constructor and set back to null only in Dispose. After that LayoutCanvas is
        /// null too, and most members return early.
        /// </summary>
        public AirspaceScrollViewer LayoutScrollViewer { get; private set; }

        /// <summary>
        /// Derived on every access and never cached: it is the viewer's Content cast to
        /// LayoutCanvas, or null when the viewer or its content is missing.
        /// </summary>
        public LayoutCanvas LayoutCanvas => LayoutScrollViewer?.Content as LayoutCanvas;

        /// <summary>
        /// PropertyChanged for the width fires only when the value really changes.
        /// </summary>
        public double ThumbnailWidth
        {
            get => _thumbnailWidth;
            set
            {
                if (!WpfHelper.DoublesEqual(_thumbnailWidth, value))
                {
                    _thumbnailWidth = value;
                    OnPropertyChanged(nameof(ThumbnailWidth));
                }
                // The height is recomputed on every assignment, even when the width stays the
                // same, so assigning the same width again still picks up a new page aspect ratio.
                ThumbnailHeight = ComputeHeight(_thumbnailWidth);
            }
        }

        /// <summary>
        /// Private setter; only the ThumbnailWidth setter drives it, and a notification goes out
        /// only on a real change.
        /// </summary>
        public double ThumbnailHeight
        {
            get => _thumbnailHeight;
            private set
            {
                if (WpfHelper.DoublesEqual(_thumbnailHeight, value))
                {
                    return;
                }
                _thumbnailHeight = value;
                OnPropertyChanged(nameof(ThumbnailHeight));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged on this page with the given property name; with no subscribers
        /// nothing happens.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Fixed at 100 units wide; the height follows the page's aspect ratio.
        /// </summary>
        private void ComputeThumbnailSize()
        {
            ThumbnailWidth = 100;
        }

        /// <summary>
        /// Scales the page height by width / PageWidth. An 850 × 1100 pixel page at width 100 gives
        /// 1100 × (100 / 850) ≈ 129.4. With no canvas, or a zero or negative page dimension, the
        /// thumbnail is square.
        /// </summary>
        private double ComputeHeight(double width)
        {
            double height = width; // if LayoutCanvas is null or does not have defined width and height, just use the width
            var layoutCanvas = LayoutCanvas;
            if (layoutCanvas != null && layoutCanvas.PageWidth > 0 && layoutCanvas.PageHeight > 0)
            {
                height = layoutCanvas.PageHeight * (width / layoutCanvas.PageWidth);
            }
            return height;
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the same bitmap is assigned again.
        /// </summary>
        public RenderTargetBitmap ThumbnailBitmap
        {
            get => _thumbnailBitmap;
            private set
            {
                _thumbnailBitmap = value;
                OnPropertyChanged(nameof(ThumbnailBitmap));
            }
        }

        /// <summary>
        /// Renders the whole page, from the canvas origin, at full page size rather than thumbnail
        /// size. ThumbnailWidth and ThumbnailHeight stay separate values for whatever displays the
        /// bitmap. Nothing is rendered until both the viewer and the canvas are loaded, or while
        /// the page width is zero.
        /// </summary>
        private void CreateBitmap()
        {
            // LayoutPage must be visible ('LayoutScrollViewer' is visible iff 'LayoutPage' is visible)
            if (LayoutScrollViewer == null || !LayoutScrollViewer.IsLoaded ||
                LayoutCanvas == null || !LayoutCanvas.IsLoaded)
            {
                return;
            }

            // One scale value is used for both the x and y resolution of the render.
            var dpiScale = WpfHelper.GetWpfDeviceIndPixel;

            var layoutCanvas = LayoutCanvas;
            if (layoutCanvas != null && layoutCanvas.PageWidth > 0)
            {
                // Multiplying by 1.0 only copies the page size into locals, because
                // ResizeFromWpfPixels takes its values by ref.
                var width = layoutCanvas.PageWidth * 1.0;
                var height = layoutCanvas.PageHeight * 1.0;

                WpfHelper.ResizeFromWpfPixels(ref width, ref height, dpiScale, dpiScale);

                Size renderTargetBitmapSize = new Size(width, height);

                // The trailing arguments pass 1.0 and false through to WpfMedia; the bitmap covers
                // renderTargetBitmapSize starting at (0, 0).
                RenderTargetBitmap renderTargetBitmapPage = WpfMedia.CreateRenderTargetBitmap(layoutCanvas, new Point(0, 0), renderTargetBitmapSize, dpiScale, dpiScale, 1.0, false);
                ThumbnailBitmap = renderTargetBitmapPage;
            }
        }

        #endregion
        #endregion

        #region Page Interface

        /// <summary>
        /// Takes inches and stores pixels on the canvas; GetPageSize and GetPageMargins convert
        /// them back. The thumbnail refresh is debounced, so a run of size changes renders only
        /// once.
        /// </summary>
        public void SetLayoutPageSize(double width, double height, double leftMargin, double topMargin, double rightMargin, double bottomMargin)
        {
            var layoutCanvas = LayoutCanvas;
            if (layoutCanvas != null)
            {
                // canvas expects pixels
                layoutCanvas.PageWidth = WpfHelper.InchesToWpfPixels(width);
                layoutCanvas.PageHeight = WpfHelper.InchesToWpfPixels(height);
                layoutCanvas.PageMargin = new Thickness(WpfHelper.InchesToWpfPixels(leftMargin), WpfHelper.InchesToWpfPixels(topMargin), WpfHelper.InchesToWpfPixels(rightMargin), WpfHelper.InchesToWpfPixels(bottomMargin));
                StartUpdateThumbnailTimer();
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Finalizer path: Dispose(false) only marks the page as disposed. Event handlers and WPF
        /// objects are touched only on the Dispose() path.
        /// </summary>
        ~LayoutPage()
        {
            Dispose(false);
        }

        /// <summary>
        /// GC.SuppressFinalize after a full dispose keeps the finalizer from running later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        /// <summary>
        /// Runs once, guarded by _disposed. The thumbnail timer is stopped first so no tick fires
        /// against a half-dismantled canvas. Then every handler the constructor attached is
        /// removed, the canvas is disposed, and last the viewer is detached and disposed. The
        /// canvas has to be handled before LayoutScrollViewer is set to null, because LayoutCanvas
        /// is reached through the viewer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _updateThumbnailTimer.Stop();
                    _updateThumbnailTimer.Tick -= UpdateThumbnailTimerOnTick;
                    _updatePending = false;
                    // print/export notifications are independent of 'layoutCanvas' being null - both required 'LayoutControl' and 'LayoutScrollViewer' to be non-null
                    if (LayoutControl != null)
                    {
                        LayoutControl.LayoutPrintingOrExporting -= OnLayoutPrintingOrExporting;
                    }
                    if (LayoutCanvas != null)
                    {
                        LayoutCanvas.DesignerCanvasChanged -= LayoutCanvasDesignerCanvasChanged;
                        LayoutCanvas.Loaded -= LayoutCanvasLoaded;
                        LayoutCanvas.ShapeAdded -= LayoutCanvas_ShapeAdded;
                        LayoutCanvas.MarqueeSelectTool -= LayoutCanvas_MarqueeSelectTool;
                        LayoutCanvas.Dispose();
                    }

                    if (LayoutScrollViewer != null)
                    {
                        LayoutScrollViewer.ScrollChanged -= OnLayoutScrollChanged;
                        // Clearing Content detaches the disposed canvas from the viewer before the
                        // viewer itself is disposed.
                        LayoutScrollViewer.Content = null;
                        LayoutScrollViewer.Dispose();
                        LayoutScrollViewer = null;
                    }
                }
                _disposed = true;
            }
        }
        #endregion

        #region Other Interface

        /// <summary>
        /// Marks the canvas for a new measure pass and a redraw; WPF carries both out on its next
        /// layout and render cycle rather than right away.
        /// </summary>
        public void Invalidate()
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.InvalidateMeasure();
            LayoutCanvas.InvalidateVisual();
        }

        public void SelectAll()
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.SelectAll();
            }
        }

        /// <summary>
        /// Clears only the selection; every item stays on the canvas.
        /// </summary>
        public void DeselectAll()
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.ClearDesignerItemSelection();
            }
        }

        /// <summary>
        /// Removes every designer item from the page. For each frame it first unsubscribes the
        /// activatable events and tells the controller which item and page index went away, then
        /// removes and disposes the item. Children that aren't DesignerItems are left in place.
        /// </summary>
        public void CleanupFramesOnPage(LayoutControl layoutControl)
        {
            if (layoutControl == null)
            {
                return;
            }
            var canvas = LayoutCanvas;
            if (canvas == null)
            {
                return;
            }
            var canvasChildren = canvas.Children;
            if (canvasChildren == null)
            {
                return;
            }

            // Walks backward so each removal shifts only indexes already visited.
            for (var i = canvasChildren.Count - 1; i >= 0; i--)
            {
                if (!(canvasChildren[i] is DesignerItem designerItem))
                {
                    continue;
                }
                // Called for every designer item; content that isn't an IFrame is passed as null.
                layoutControl.UnSubscribeFromActivatableEvents(designerItem.Content as IFrame);
                if (designerItem.Content is IFrame removedFrame)
                {
                    // The item and page indexes are looked up while the item is still on the
                    // canvas, before RemoveItem changes them.
                    var frameIndex = layoutControl.GetItemNumAndPageIndex(removedFrame, out var pageNum);
                    // sequence change notification will not occur if the last item is removed, it needs an explicit updating
                    layoutControl.Controller.NotifyFrameRemoved(frameIndex, pageNum, removedFrame.UniqueFrameId);

                }
                canvas.RemoveItem(designerItem, true);
            }
        }

        /// <summary>
        /// Returns inches; both outputs stay zero when there is no canvas.
        /// </summary>
        public void GetPageSize(out double width, out double height)
        {
            width = 0;
            height = 0;
            var layoutCanvas = LayoutCanvas;
            if (layoutCanvas != null)
            {
                width = WpfHelper.WpfPixelsToInches(layoutCanvas.PageWidth);
                height = WpfHelper.WpfPixelsToInches(layoutCanvas.PageHeight);
            }
        }

        public void GetPageMargins(out double left, out double top, out double right, out double bottom)
        {
            left = 0;
            top = 0;
            right = 0;
            bottom = 0;
            var layoutCanvas = LayoutCanvas;
            if (layoutCanvas != null)
            {
                left = WpfHelper.WpfPixelsToInches(layoutCanvas.PageMargin.Left);
                top = WpfHelper.WpfPixelsToInches(layoutCanvas.PageMargin.Top);
                right = WpfHelper.WpfPixelsToInches(layoutCanvas.PageMargin.Right);
                bottom = WpfHelper.WpfPixelsToInches(layoutCanvas.PageMargin.Bottom);
            }
        }

        /// <summary>
        /// Counts every canvas child, whatever its type. MakeAllInactive uses this as its loop
        /// bound, and GetDesignerItem returns null for any child that isn't a DesignerItem.
        /// </summary>
        public int GetNumItemsOnPage()
        {
            var numItems = 0;
            if (LayoutCanvas != null)
            {
                numItems = LayoutCanvas.Children.Count;
            }
            return numItems;
        }

        #endregion

        #region Page Properties

        /// <summary>
        /// Each scroll asks the controller to invalidate the content behind every map frame's
        /// FrameWin.
        /// </summary>
        private void OnLayoutScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (LayoutCanvas != null)
            {
                foreach (var mapFrame in LayoutCanvas.Children.OfType<DesignerItem>().Select(designerItem => designerItem.Content).OfType<MapFrameControl>())
                {
                    Controller.InvalidateContent(mapFrame.FrameWin);
                }
            }
        }

        /// <summary>
        /// After a zoom the controller is notified first. Then each map frame whose size can be
        /// read has its window resized to the new width and height and is told about the zoom, and
        /// each custom frame receives the new Scale. Map frames whose size can't be read are
        /// skipped. Both a controller and a canvas are required.
        /// </summary>
        private void OnPaperZoomChanged()
        {
            if (Controller == null)
            {
                return;
            }

            if (LayoutCanvas == null)
            {
                return;
            }

            Controller.NotifyZoomChanged();

            foreach (var designerItem in LayoutCanvas.Children.OfType<DesignerItem>())
            {
                if (designerItem == null)
                {
                    continue;
                }

                if (designerItem.Content is MapFrameControl mapFrame)
                {
                    var frameWinId = mapFrame.FrameWin;
                    // GetDesignerItemSize reports whether w and h are usable; the frame window is
                    // resized only when it succeeds.
                    var getSize = designerItem.GetDesignerItemSize(out var w, out var h);
                    if (getSize)
                    {
                        Controller.ResizeFrameWindow(frameWinId, w, h);
                        mapFrame.NotifyZoomChanged();
                    }
                }

                // A control can be both a map frame and a custom frame; the two checks are
                // independent, so both updates can apply.
                if (designerItem.Content is ICustomFrameControl customFrameControl)
                {
                    customFrameControl.LayoutPageScale = Scale;
                }
            }
        }

        /// <summary>
        /// Raises the canvas's core-changed notification for content edits made inside a frame.
        /// </summary>
        public void NotifyFrameContentChanged()
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.RaiseCoreChanged();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The single point where edits made here (removals, z-order moves, frame moves, pan and
        /// zoom) reach Controller.NotifyWinContentsChanged. Without a controller nothing happens.
        /// </summary>
        private void NotifyLayoutCanvasChanged()
        {
            if (Controller != null)
            {
                Controller.NotifyWinContentsChanged();
            }
        }

        /// <summary>
        /// Dispatches on the event type. Frame moves refresh custom frame coordinates and report
        /// each selected item to the controller. Pan and zoom events act only while the canvas is
        /// in the matching mode. Any other type counts as no change.
        /// </summary>
        private void OnLayoutCanvasChanged(DesignerCanvasEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            var changed = true;
            var designerItem = e.OriginalSource as DesignerItem;
            switch (e.EventType)
            {
                // Only the map frame that raised the move is invalidated, but every selected item
                // is reported as moved, because a move can carry the whole selection.
                case DesignerCanvasEventType.MovingFrame:
                    if (designerItem != null)
                    {
                        if (designerItem.Content is MapFrameControl mapFrame)
                        {
                            Controller.InvalidateContent(mapFrame.FrameWin);
                        }
                        foreach (var item in LayoutCanvas.SelectedItems)
                        {
                            if (item is DesignerItem designeritem)
                            {
                                if (designeritem.Content is ICustomFrameControl customFrame)
                                {
                                    // update the frames coordinates
                                    var getDesignerCoordinates = GetDesignerItemPosition(designeritem, out var x, out var y);
                                    // Custom frames keep their own copy of the position in their
                                    // add-in frame, refreshed here from the canvas.
                                    customFrame.InternalAddInFrame.XCoord = x;
                                    customFrame.InternalAddInFrame.YCoord = y;
                                }
                                // Content that isn't an IFrame is reported as null.
                                Controller.NotifyFrameMoved(designeritem.Content as IFrame);
                            }
                        }
                    }
                    break;

                // A Panning event outside pan mode does nothing, but it still falls through to the
                // change notification below.
                case DesignerCanvasEventType.Panning:
                    if (LayoutCanvas.IsPanMode)
                    {
                        PanCanvas(e.ClickedPoint);
                    }
                    break;

                case DesignerCanvasEventType.Zooming:
                    if (LayoutCanvas.IsZoomMode)
                    {
                        MarqueeZoom(e.ZoomRect);
                    }
                    break;

                // In zoom mode with a tool other than ZoomIn or ZoomOut, neither branch runs.
                case DesignerCanvasEventType.ZoomingOnClick:
                    if (LayoutCanvas.IsZoomMode)
                    {
                        if (LayoutCanvas.CurrentTool == DesignerCanvas.Tool.ZoomIn)
                        {
                            ZoomInOnClick(e.ClickedPoint);
                        }
                        if (LayoutCanvas.CurrentTool == DesignerCanvas.Tool.ZoomOut)
                        {
                            ZoomOutOnClick(e.ClickedPoint);
                        }
                    }
                    break;

                default:
                    changed = false;
                    break;
            }

            // The controller hears about each of the four handled types, even when a mode check
            // above skipped the actual work.
            if (changed)
            {
                NotifyLayoutCanvasChanged();
            }
        }

        #endregion

        #region Zoom Management

        /// <summary>
        /// Returns 1 when there is no canvas. The setter has no 5%–400% clamp; only Zoom applies
        /// one.
        /// </summary>
        public double Scale
        {
            get
            {
                if (LayoutCanvas == null)
                {
                    return 1;
                }
                return LayoutCanvas.Scale;
            }
            set
            {
                if (LayoutCanvas == null)
                {
                    return;
                }

                // Detached so the re-centring scroll below doesn't set off map-frame invalidation;
                // OnPaperZoomChanged handles the map frames instead.
                if (LayoutScrollViewer != null)
                {
                    LayoutScrollViewer.ScrollChanged -= OnLayoutScrollChanged;
                }
                // The centre is read at the old scale and restored at the new one, so the same
                // page point stays in the middle of the view across the zoom.
                GetCenter(out var x, out var y);

                LayoutCanvas.Scale = value;
                SetCenter(x, y);

                OnPaperZoomChanged();

                if (LayoutScrollViewer != null)
                {
                    LayoutScrollViewer.ScrollChanged += OnLayoutScrollChanged;
                }
            }
        }

        /// <summary>
        /// The viewport centre in unscaled page units is (offset + viewport / 2) / scale. With
        /// HorizontalOffset 200, ViewportWidth 800 and Scale 2, that is (200 + 400) / 2 = 300,
        /// which is then converted to inches. Below a scale of 0.01 the result stays (0, 0).
        /// </summary>
        public void GetCenter(out double x, out double y)
        {
            x = 0.0;
            y = 0.0;
            if (LayoutCanvas != null && LayoutScrollViewer != null && LayoutCanvas.Scale >= .01) // no sense to guard against divide by 0, just return 0,0 when 0
            {
                // compute center of scrollviewer and convert to page X and Y in inches
                //                                      top left of view port plus half the view port
                x = WpfHelper.WpfPixelsToInches((LayoutScrollViewer.HorizontalOffset + LayoutScrollViewer.ViewportWidth / 2.0) / LayoutCanvas.Scale);
                y = WpfHelper.WpfPixelsToInches((LayoutScrollViewer.VerticalOffset + LayoutScrollViewer.ViewportHeight / 2.0) / LayoutCanvas.Scale);
            }
        }

        /// <summary>
        /// Inverse of GetCenter. The point in inches is scaled, converted to pixels, and half the
        /// viewport is subtracted so the point lands mid-view. Continuing the GetCenter example:
        /// 300 × 2 − 400 = 200. Negative offsets are floored at 0.
        /// </summary>
        public void SetCenter(double x, double y)
        {
            if (LayoutCanvas != null && LayoutScrollViewer != null)
            {
                // Brings the viewport size up to date before it is used, which matters right after
                // a scale change.
                LayoutScrollViewer.UpdateLayout();
                // convert from zoomed X and Y in inches to pixel position of the center of the page on the scrollviewer
                //                  center of page                                 adjust left by half the view port   
                var horizontalOffset = WpfHelper.InchesToWpfPixels((x) * LayoutCanvas.Scale) - (LayoutScrollViewer.ViewportWidth / 2.0);
                var verticalOffset = WpfHelper.InchesToWpfPixels((y) * LayoutCanvas.Scale) - (LayoutScrollViewer.ViewportHeight / 2.0);
                LayoutScrollViewer.ScrollToHorizontalOffset(Math.Max(horizontalOffset, 0));
                LayoutScrollViewer.ScrollToVerticalOffset(Math.Max(verticalOffset, 0));
                // Applies the new offsets now instead of on the next layout pass, so a GetCenter
                // call right after this one sees them.
                LayoutScrollViewer.UpdateLayout();
            }
        }

        /// <summary>
        /// Moves the view against the drag: the distance from PanStartPoint to the current point is
        /// subtracted from the current centre, so dragging 50 units right moves the centre 50 units
        /// left and the page follows the mouse. The centre makes a round trip through inches
        /// because GetCenter and SetCenter work in inches.
        /// </summary>
        private void PanCanvas(Point clickedPoint)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            var deltaX = (clickedPoint.X - LayoutCanvas.PanStartPoint.X);
            var deltaY = (clickedPoint.Y - LayoutCanvas.PanStartPoint.Y);

            GetCenter(out var x, out var y);
            x = WpfHelper.InchesToWpfPixels(x);
            y = WpfHelper.InchesToWpfPixels(y);

            var newPosX = x - deltaX;
            var newPosY = y - deltaY;

            // No scroll is issued when the drag produced no movement.
            if (!WpfHelper.DoublesEqual(x, newPosX) || !WpfHelper.DoublesEqual(y, newPosY))
            {
                SetCenter(WpfHelper.WpfPixelsToInches(newPosX), WpfHelper.WpfPixelsToInches(newPosY));
            }
        }

        /// <summary>
        /// Zooms to a clamped scale and scrolls so centerPoint, given in unscaled inches, sits in
        /// the middle of the viewport. The ScrollChanged handler stays attached here, unlike in the
        /// Scale setter.
        /// </summary>
        public void Zoom(double scale, Point centerPoint)
        {
            if (LayoutCanvas == null || LayoutScrollViewer == null)
            {
                return;
            }

            // Clamp to 0.05–4.0: a request of 6 becomes 4, and 0.01 becomes 0.05.
            var newZoom = Math.Min(scale, 4.0); // limit Max to 400%
            newZoom = Math.Max(newZoom, .05); // limit Min to 5%
            // the center point idea is very difficult with the "pan" canvas approach
            // apparently, the "move" semantic for the thumb only worked when there
            // were scroll bars to scroll, and not when the canvas did individual moves.
            // The new algo first zooms to the new zoom level, so the DesignerCanvas layout
            // is correct.
            LayoutCanvas.Scale = newZoom;
            // and then changes the relative offsets according to how the canvas is stored in
            // LayoutScrollViewer.
            // The delta that needs to be scrolled is what's left over after computing the difference
            // between the zoomed location and the center of the viewport.
            var horizontalOffset = WpfHelper.InchesToWpfPixels(centerPoint.X * LayoutCanvas.Scale) - (LayoutScrollViewer.ViewportWidth / 2.0);
            var verticalOffset = WpfHelper.InchesToWpfPixels(centerPoint.Y * LayoutCanvas.Scale) - (LayoutScrollViewer.ViewportHeight / 2.0);
            // Offsets are floored at 0, so a centre near the top-left corner can't be placed
            // mid-view.
            LayoutScrollViewer.ScrollToHorizontalOffset(Math.Max(horizontalOffset, 0));
            LayoutScrollViewer.ScrollToVerticalOffset(Math.Max(verticalOffset, 0));

            // find the current view
            OnPaperZoomChanged();
        }

        /// <summary>
        /// Zoom-in fits the dragged rectangle into the viewport. Zoom-out shrinks the view relative
        /// to the rectangle. In both cases the rectangle's centre, converted to inches, becomes the
        /// new view centre, and Zoom clamps the result.
        /// </summary>
        private void MarqueeZoom(Rect rect)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            if (LayoutScrollViewer == null)
            {
                return;
            }

            // An 800 × 600 viewport and a 200 × 100 rectangle give ratios of 4 and 6. The smaller
            // one, 4, is used so the whole rectangle stays visible.
            if (LayoutCanvas.CurrentTool == DesignerCanvas.Tool.ZoomIn)
            {
                var horzScale = LayoutScrollViewer.ViewportWidth / rect.Width;
                var vertScale = LayoutScrollViewer.ViewportHeight / rect.Height;
                var minScale = Math.Min(horzScale, vertScale);
                var centerX = WpfHelper.WpfPixelsToInches(rect.Left + rect.Width / 2);
                var centerY = WpfHelper.WpfPixelsToInches(rect.Top + rect.Height / 2);
                Zoom(minScale, new Point(centerX, centerY));
            }
            else
            {
                // With Scale 1, the same 200 × 100 rectangle in an 800 × 600 viewport gives 0.25
                // and about 0.167. The smaller ratio is multiplied by the current scale again, so
                // the result is about 0.167.
                var horzScale = (rect.Width * LayoutCanvas.Scale) / LayoutScrollViewer.ViewportWidth;
                var vertScale = (rect.Height * LayoutCanvas.Scale) / LayoutScrollViewer.ViewportHeight;
                var minScale = Math.Min(horzScale, vertScale);
                minScale = LayoutCanvas.Scale * minScale;
                var centerX = WpfHelper.WpfPixelsToInches(rect.Left + rect.Width / 2);
                var centerY = WpfHelper.WpfPixelsToInches(rect.Top + rect.Height / 2);
                Zoom(minScale, new Point(centerX, centerY));
            }
        }

        /// <summary>
        /// The clicked point is treated as unscaled canvas pixels and becomes the new centre in
        /// inches.
        /// </summary>
        private void ZoomOnClick(Point clickedPoint, double scale)
        {
            var centerX = WpfHelper.WpfPixelsToInches(clickedPoint.X);
            var centerY = WpfHelper.WpfPixelsToInches(clickedPoint.Y);
            Zoom(scale, new Point(centerX, centerY));
        }

        /// <summary>
        /// Doubles the scale on each click: 1 → 2 → 4, and it stays at 4 because Zoom caps it
        /// there.
        /// </summary>
        private void ZoomInOnClick(Point clickedPoint)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            double scale = Scale * 2;
            ZoomOnClick(clickedPoint, scale);
        }

        /// <summary>
        /// Halves the scale on each click: 1 → 0.5 → 0.25 → 0.125 → 0.0625 → 0.05, where Zoom's
        /// floor takes over.
        /// </summary>
        private void ZoomOutOnClick(Point clickedPoint)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            double scale = Scale / 2;
            ZoomOnClick(clickedPoint, scale);
        }

        /// <summary>
        /// Computes a centre for a given window size instead of the viewer's current viewport.
        /// Window width and height arrive in inches and the padding in pixels. The offset part is
        /// converted to inches and divided by the scale, then half the remaining window size
        /// divided by the scale is added.
        /// </summary>
        public void GetCenterUnmaximized(out double x, out double y, double windowWidth, double windowHeight, double guiPaddingWidth, double guiPaddingHeight)
        {
            x = 0.0;
            y = 0.0;
            // The negated >= also sends a NaN scale to the (0, 0) result.
            if (LayoutCanvas == null || LayoutScrollViewer == null || !(LayoutCanvas.Scale >= .01)) // no sense to guard against divide by 0, just return 0,0 when 0
            {
                return;
            }

            // A visible scroll bar takes space from the window, so its thickness is added to the
            // padding before the padding is subtracted.
            if (LayoutScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                guiPaddingHeight += SystemParameters.HorizontalScrollBarHeight;
            }
            if (LayoutScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                guiPaddingWidth += SystemParameters.VerticalScrollBarWidth;
            }
            // The padding is in pixels while the window size is in inches, so the padding is
            // converted before it is subtracted.
            windowWidth -= WpfHelper.WpfPixelsToInches(guiPaddingWidth);
            windowHeight -= WpfHelper.WpfPixelsToInches(guiPaddingHeight);
            x = WpfHelper.WpfPixelsToInches(LayoutScrollViewer.HorizontalOffset / LayoutCanvas.Scale) + ((windowWidth / 2.0) / LayoutCanvas.Scale);
            y = WpfHelper.WpfPixelsToInches(LayoutScrollViewer.VerticalOffset / LayoutCanvas.Scale) + ((windowHeight / 2.0) / LayoutCanvas.Scale);
        }

        /// <summary>
        /// Recomputed on every read by walking all designer items.
        /// </summary>
        private Size VisibleExtents => GetVisibleExtents();

        // determine the total extents to handle the rare case in which the layout page component is off the designed canvas.
        // if all components are within the canvas, use the canvas size
        private Size GetVisibleExtents()
        {
            // When every item is visible the canvas extents are returned. Only when at least one
            // item is hidden is the page size used, grown to cover every visible item and then
            // padded by 10 in each direction. With an 800 × 1000 page, a visible item at left 700
            // that is 200 wide and 100 tall at top 100, and one hidden item, the result is 910 ×
            // 1010.
            if (LayoutCanvas == null)
            {
                return new Size();
            }
            var hasInvisibleItems = false;
            // account for translation of layout canvas when arrange was used
            var visibleExtents = new Size(LayoutCanvas.PageWidth, LayoutCanvas.PageHeight);
            foreach (var designerItem in LayoutCanvas.Children.OfType<DesignerItem>())
            {
                if (designerItem.IsVisible)
                {
                    LayoutCanvas.GetItemPosition(designerItem, out var itemLeft, out var itemTop);
                    if (designerItem.GetItemPixelSize(out var itemWidth, out var itemHeight))
                    {
                        visibleExtents.Width = Math.Max(visibleExtents.Width, itemLeft + itemWidth);
                        visibleExtents.Height = Math.Max(visibleExtents.Height, itemTop + itemHeight);
                    }
                }
                else
                {
                    hasInvisibleItems = true;
                }
            }
            // The page-and-items size computed above is used only on this path.
            if (hasInvisibleItems)
            {
                visibleExtents.Width += PaddingToAddToVisibleExtents;
                visibleExtents.Height += PaddingToAddToVisibleExtents;
                return visibleExtents;
            }
            // With no hidden items the canvas's own extent values decide the size.
            return new Size(LayoutCanvas.ExtentWidth, LayoutCanvas.ExtentHeight);
        }

        /// <summary>
        /// Chooses the largest scale at which the extents fit in both directions, never going below
        /// minimumScale, then scrolls to the top-left corner. Each axis uses (viewport + visible
        /// bar − expected bar) / extent, minus a 4-pixel margin expressed as a fraction of the
        /// page. With an 800-wide viewport, no bars, and extent and page both 850: 800 / 850 − 4 /
        /// 850 ≈ 0.936.
        /// </summary>
        public void FitLayoutInWindow(double minimumScale)
        {
            if (LayoutScrollViewer == null || LayoutCanvas == null)
            {
                return;
            }

            // A bar that is visible now is added back to the available space, since the fitted
            // page is sized for the full window.
            var verticalScrollBarWidth = LayoutScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible ? SystemParameters.VerticalScrollBarWidth : 0;
            var horizontalScrollBarHeight = LayoutScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible ? SystemParameters.HorizontalScrollBarHeight : 0;
            // new Ux Doesn't allow the gui to know. Safe to run it this way.
            if (RunTimeConditionalCodeInfo.NewUx)
            {
                // With RunTimeConditionalCodeInfo.NewUx set, the current bars are ignored and no
                // space is added back.
                verticalScrollBarWidth = horizontalScrollBarHeight = 0;
            }
            
            // The larger of extent and page size on each axis; it is compared with the visible
            // extents to decide whether a scroll bar will remain after fitting.
            var extentWidthInPixels = Math.Max(LayoutCanvas.ExtentWidth, LayoutCanvas.PageWidth);
            var extentHeightInPixels = Math.Max(LayoutCanvas.ExtentHeight, LayoutCanvas.PageHeight);

            var extents = VisibleExtents;
            var extentWidth = extents.Width;
            var extentHeight = extents.Height;
            // With zero-sized extents no meaningful scale exists, so the current zoom is kept.
            if (extentWidth <= 0 || extentHeight <= 0)
            {
                return;
            }
            // Comparing aspect ratios shows which axis limits the fit: a page relatively wider
            // than the viewport is width-limited.
            var extentAspect = extents.Width / extents.Height;
            var viewportAspect = LayoutScrollViewer.ViewportWidth / LayoutScrollViewer.ViewportHeight;
            var hScrollOffset = 0.0;
            var vScrollOffset = 0.0;

            // A horizontal bar is expected to remain when the canvas is wider than the visible
            // extents and the extents are relatively wider than the viewport. Its height is then
            // taken from the vertical space below; the vertical case mirrors this.
            if (extentWidthInPixels > extents.Width && extentAspect > viewportAspect)
            {
                hScrollOffset = SystemParameters.HorizontalScrollBarHeight;
            }

            if (extentHeightInPixels > extents.Height && extentAspect < viewportAspect)
            {
                vScrollOffset = SystemParameters.VerticalScrollBarWidth;
            }

            // Both scales are computed, and the smaller one wins, so the limiting axis decides.
            var hscale = (LayoutScrollViewer.ViewportWidth + verticalScrollBarWidth - vScrollOffset) / (extentWidth) - 4 / LayoutCanvas.PageWidth;

            var vscale = (LayoutScrollViewer.ViewportHeight + horizontalScrollBarHeight - hScrollOffset) / (extentHeight) - 4 / LayoutCanvas.PageHeight;

            // The Scale setter re-centres and updates map frames; SetCenter(0, 0) below then
            // replaces that centring.
            Scale = Math.Max(minimumScale, (hscale < vscale) ? hscale : vscale);

            // changing the Scale does not invalidate the viewport, so you might have to scroll to get the scrollbars go away in the new viewport size when zoomed
            // hiding the scrollbars and then re-showing them seems to work 
            if (LayoutScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible ||
                LayoutScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                LayoutScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                LayoutScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                LayoutScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                LayoutScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            // (0, 0) gives negative offsets, which are floored to 0, so this scrolls to the
            // top-left corner.
            SetCenter(0, 0);
        }

        // returns the canvas area in non-zoomed pixels
        public void GetCanvasRect(out Rect canvasRect)
        {
            // Dividing the offset and viewport by the scale maps them to unscaled units: offset
            // 400 and viewport 800 at scale 2 give x 200 and width 400. Both the canvas and the
            // viewer must exist.
            var scale = LayoutCanvas.Scale;
            double canvasMinX = LayoutScrollViewer.HorizontalOffset / scale;
            double canvasWidth = LayoutScrollViewer.ViewportWidth / scale;
            double canvasMinY = LayoutScrollViewer.VerticalOffset / scale;
            double canvasHeight = LayoutScrollViewer.ViewportHeight / scale;
            canvasRect = new Rect(canvasMinX, canvasMinY, canvasWidth, canvasHeight);
        }

        /// <summary>
        /// itemNum is the canvas child index. On success the result is the rectangle
        /// GetDesignerItemMBR reports, converted to inches. A missing item or a failed lookup gives
        /// an empty rect and false.
        /// </summary>
        public bool GetItemMbr(int itemNum, out Rect itemMbr)
        {
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem == null || LayoutCanvas == null)
            {
                itemMbr = new Rect(0, 0, 0, 0);
                return false;
            }
            var getItemMbr = LayoutCanvas.GetDesignerItemMBR(designerItem, out var itemRect);
            if (getItemMbr)
            {
                var minX = WpfHelper.WpfPixelsToInches(itemRect.Left);
                var minY = WpfHelper.WpfPixelsToInches(itemRect.Top);
                var width = WpfHelper.WpfPixelsToInches(itemRect.Width);
                var height = WpfHelper.WpfPixelsToInches(itemRect.Height);
                itemMbr = new Rect(minX, minY, width, height);
                return getItemMbr;
            }
            itemMbr = new Rect(0, 0, 0, 0);
            return getItemMbr;
        }

        /// <summary>
        /// Intersects item and canvas, but returns the overlap relative to the item's own top-left
        /// corner. Item (50, 50, 100, 100) and canvas (80, 0, 200, 200) overlap from x 80 to 150
        /// and y 50 to 150, giving (30, 0, 70, 100).
        /// </summary>
        private void GetVisibleRect(Rect item, Rect canvas, out Rect visibleRect)
        {
            // note we can't modify Rect directly since it is a struct
            var left = item.Left >= canvas.Left ? item.Left : canvas.Left;
            var top = item.Top >= canvas.Top ? item.Top : canvas.Top;
            var right = item.Right <= canvas.Right ? item.Right : canvas.Right;
            var bottom = item.Bottom <= canvas.Bottom ? item.Bottom : canvas.Bottom;

            var x = left - item.Left;
            var y = top - item.Top;
            var width = right - left;
            var height = bottom - top;

            // With no overlap, width and height are clamped to 0, but x and y can still be
            // nonzero.
            width = width > 0 ? width : 0;
            height = height > 0 ? height : 0;

            visibleRect = new Rect(x, y, width, height);
        }

        /// <summary>
        /// Returns a percentage: Scale 1.5 gives 150. With no canvas it returns 0.
        /// </summary>
        public void GetZoom(out double zoom)
        {
            zoom = 0.0;
            if (LayoutCanvas != null)
            {
                zoom = LayoutCanvas.Scale * 100.0;
            }
        }

        /// <summary>
        /// Finds the part of an item inside the canvas's visible area, in the units
        /// Controller.CalculateZoomedPixelSize returns, relative to the item's corner. An item
        /// wholly outside still returns true with an empty rect. False means there is no canvas, no
        /// such item, or the item's size or position couldn't be read.
        /// </summary>
        public bool GetItemVisibleRect(int itemNum, out Rect visibleRect)
        {
            var topLeft = new Point(0, 0);
            var rightBottom = new Point(0, 0);
            var designerItem = GetDesignerItem(itemNum);
            if (LayoutCanvas != null && designerItem != null)
            {
                // The visible area comes back as two corner points in canvas pixels.
                LayoutCanvas.GetCanvasVisibleArea(ref topLeft, ref rightBottom);

                if (designerItem.GetDesignerItemSize(out var itemWidth, out var itemHeight) && GetDesignerItemPosition(designerItem, out var x, out var y))
                {
                    Controller.CalculateZoomedPixelSize(itemWidth, itemHeight, out var itemWidthZoom, out var itemHeightZoom);
                    Controller.CalculateZoomedPixelSize(x, y, out var xZoom, out var yZoom);

                    // x and y are reused for the visible area's corners, converted to inches so
                    // they go through the same zoom calculation as the item's values.
                    x = WpfHelper.WpfPixelsToInches(topLeft.X);
                    y = WpfHelper.WpfPixelsToInches(topLeft.Y);
                    Controller.CalculateZoomedPixelSize(x, y, out var canvasMinXZoom, out var canvasMinYZoom);

                    x = WpfHelper.WpfPixelsToInches(rightBottom.X);
                    y = WpfHelper.WpfPixelsToInches(rightBottom.Y);
                    Controller.CalculateZoomedPixelSize(x, y, out var canvasMaxXZoom, out var canvasMaxYZoom);

                    var itemMaxXZoom = xZoom + itemWidthZoom;
                    var itemMaxYZoom = yZoom + itemHeightZoom;
                    var canvasWidthZoom = canvasMaxXZoom - canvasMinXZoom;
                    var canvasHeightZoom = canvasMaxYZoom - canvasMinYZoom;
                    // An item entirely outside the visible area on any side needs no intersection.
                    if ((itemMaxXZoom < canvasMinXZoom) || (itemMaxYZoom < canvasMinYZoom) || (xZoom > canvasMaxXZoom) || (yZoom > canvasMaxYZoom))
                    {
                        visibleRect = new Rect(0, 0, 0, 0);
                        return true;
                    }
                    Rect itemRect = new Rect(xZoom, yZoom, itemWidthZoom, itemHeightZoom);
                    Rect canvasRect = new Rect(canvasMinXZoom, canvasMinYZoom, canvasWidthZoom, canvasHeightZoom);

                    GetVisibleRect(itemRect, canvasRect, out visibleRect);

                    // Map frames also get their Visible* values from a second pass. It reads the
                    // item's pixel size and position directly and multiplies them and the visible
                    // area by Scale, so these values are in scaled canvas pixels relative to the
                    // frame.
                    if (designerItem.Content is MapFrameControl mapFrame)
                    {
                        designerItem.GetItemPixelSize(out var itemWidthPixels, out var itemHeightPixels);
                        LayoutCanvas.GetItemPosition(designerItem, out var itemX, out var itemY);
                        var designerSize = new Size(itemWidthPixels, itemHeightPixels);
                        var designerTopLeft = new Point(itemX, itemY);
                        GetZoom(out var scale);
                        scale /= 100;
                        designerTopLeft.X *= scale;
                        designerTopLeft.Y *= scale;
                        designerSize.Height *= scale;
                        designerSize.Width *= scale;
                        topLeft.X *= scale;
                        topLeft.Y *= scale;
                        rightBottom.X *= scale;
                        rightBottom.Y *= scale;
                        itemRect = new Rect(designerTopLeft.X, designerTopLeft.Y, designerSize.Width, designerSize.Height);
                        canvasRect = new Rect(topLeft, rightBottom);
                        GetVisibleRect(itemRect, canvasRect, out var visibleItemRect);

                        mapFrame.VisibleLeft = visibleItemRect.Left;
                        mapFrame.VisibleTop = visibleItemRect.Top;
                        mapFrame.VisibleWidth = visibleItemRect.Width;
                        mapFrame.VisibleHeight = visibleItemRect.Height;
                    }
                    return true;
                }
            }
            visibleRect = new Rect(0, 0, 0, 0);
            return false;
        }
        #endregion

        #region Active State Management

        /// <summary>
        /// Flips an activatable frame's Active flag and disables dragging exactly while the frame
        /// is active. Deactivating returns keyboard focus to the canvas. Anything other than a
        /// DesignerItem hosting an IActivatableFrame is ignored, and an ObjectDisposedException
        /// from a frame already torn down is swallowed.
        /// </summary>
        public void ToggleActiveState(object o)
        {
            if (Controller == null)
            {
                return;
            }
            if (LayoutCanvas == null)
            {
                return;
            }
            if (o == null)
            {
                return;
            }
            try
            {
                var designerItem = o as DesignerItem;
                if (designerItem != null)
                {
                    var iActivatableFrame = designerItem.Content as IActivatableFrame;
                    if (iActivatableFrame != null)
                    {
                        // The new Active value is read back on the next line, so drag state and
                        // focus follow whatever the frame actually ends up as.
                        iActivatableFrame.Active = !iActivatableFrame.Active;
                        designerItem.IsDragDisabled = iActivatableFrame.Active;
                        if (!iActivatableFrame.Active)
                        {
                            Keyboard.Focus(LayoutCanvas);
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }
        #endregion

        /// <summary>
        /// When the view has scrolled since the last call, the cascade restarts at the visible
        /// top-left corner in unscaled inches; otherwise it continues. Either way a quarter inch is
        /// added. Without scrolling and with 1-inch margins, successive calls return (1.25, 1.25),
        /// (1.5, 1.5) and (1.75, 1.75).
        /// </summary>
        public void UpdateNextNewFrameCoordinates(out double nextX, out double nextY)
        {
            // let the controller update the initial positions of the next new frame to add
            if (LayoutScrollViewer != null)
            {
                if (Math.Abs(_latestHorizOffset - LayoutScrollViewer.HorizontalOffset) > 0.1 ||
                    Math.Abs(_latestVertOffset - LayoutScrollViewer.VerticalOffset) > 0.1)
                {
                    // A zero scale is replaced by 1 so the division below can't divide by zero.
                    var zoom = !WpfHelper.DoublesEqual(Scale, 0.0) ? Scale : 1.0;
                    _nextX = WpfHelper.WpfPixelsToInches(LayoutScrollViewer.HorizontalOffset) / zoom;
                    _nextY = WpfHelper.WpfPixelsToInches(LayoutScrollViewer.VerticalOffset) / zoom;
                }
                _latestHorizOffset = LayoutScrollViewer.HorizontalOffset;
                _latestVertOffset = LayoutScrollViewer.VerticalOffset;
            }

            // position the new frame at the initial visible position of the canvas plus the padding offset
            _nextX += PositionOffset;
            // The offset is applied after any restart, so even the first frame in a restarted
            // cascade sits a quarter inch in from the visible corner.
            _nextY += PositionOffset;
            nextX = _nextX;
            nextY = _nextY;
        }

        /// <summary>
        /// Each read builds a new list from the current selection.
        /// </summary>
        public List<DesignerItem> SelectedSymbols => GetSelectedItems(i => (i.Content as ISymbolFrameControl) != null);

        /// <summary>
        /// Line items and non-line shape items split ShapeFrameControls by IsLinear, so between
        /// them they cover every selected shape frame once.
        /// </summary>
        public List<DesignerItem> SelectedLineItems => GetSelectedItems(
            i =>
            {
                var shapeFrameControl = i.Content as ShapeFrameControl;
                return shapeFrameControl != null && shapeFrameControl.IsLinear;
            });

        public List<DesignerItem> SelectedShapeItemsNoLines => GetSelectedItems(
            i =>
            {
                var shapeFrameControl = i.Content as ShapeFrameControl;
                return shapeFrameControl != null && !shapeFrameControl.IsLinear;
            });

        /// <summary>
        /// A null predicate is passed straight to the canvas. With no canvas the result is an empty
        /// list, never null.
        /// </summary>
        public List<DesignerItem> GetSelectedItems(Func<DesignerItem, bool> p = null)
        {
            return LayoutCanvas != null ? LayoutCanvas.GetSelectedItems(p) : new List<DesignerItem>();
        }

        /// <summary>
        /// Cast requires every selected item to be a DesignerItem.
        /// </summary>
        public bool HasSelectedTextFrames()
        {
            if (LayoutCanvas == null)
            {
                return false;
            }

            return LayoutCanvas.SelectedItems.Cast<DesignerItem>().Select(item => item.Content).OfType<ITextFrameControl>().Any();
        }

        /// <summary>
        /// FirstSelectedItem relies on these guards, so it is null with no canvas, with no
        /// selection collection, or with an empty one.
        /// </summary>
        public bool HasSelection => LayoutCanvas != null && LayoutCanvas.SelectedItems != null && LayoutCanvas.SelectedItems.Count > 0;

        public bool HasSingleSelection => (LayoutCanvas != null) && (LayoutCanvas.SelectedItems != null) && (LayoutCanvas.SelectedItems.Count == 1);

        public DesignerItem FirstSelectedItem => !HasSelection ? null : LayoutCanvas.SelectedItems.First() as DesignerItem;

        /// <summary>
        /// Returns -1 when there is no canvas or the item isn't one of its children.
        /// </summary>
        public int IndexOfItem(DesignerItem item)
        {
            return LayoutCanvas == null ? -1 : LayoutCanvas.Children.IndexOf(item);
        }

        /// <summary>
        /// Adds a flag for each kind of frame found in the selection and counts the items that can
        /// rotate. bOnlyRotatedSelected is true only when that count is positive and equals the
        /// whole selection count, so a single non-rotatable item, or a selected element that isn't
        /// a DesignerItem, makes it false.
        /// </summary>
        public SelectionState GetSelectionState(out bool bOnlyRotatedSelected)
        {
            var state = SelectionState.Empty;
            if (LayoutCanvas == null)
            {
                bOnlyRotatedSelected = false;
                return state;
            }

            var numselected = 0;
            foreach (var item in LayoutCanvas.SelectedItems)
            {
                if (item is DesignerItem designerItem)
                {
                    // Symbol frames whose Properties are TTFSymbolProperties count as rotatable
                    // here even when the frame itself doesn't report CanRotate.
                    var mapBasicCanAngleSymbol = false;

                    // symbol, regular or TTF are all symbol frame controls - need to drill down to find the properties child object
                    if (designerItem.Content is SymbolFrameControl)
                    {
                        var symbolProperties = (designerItem.Content as SymbolFrameControl).Properties;
                        if (symbolProperties != null && symbolProperties is TTFSymbolProperties)
                        {
                            mapBasicCanAngleSymbol = true;
                        }
                    }
                    if ((designerItem.Content is IFrame && (designerItem.Content as IFrame).CanRotate) || mapBasicCanAngleSymbol)
                    {
                        numselected++;
                    }

                    if (designerItem.Content is ITextFrameControl)
                    {
                        state |= SelectionState.HasTextFrames;
                    }
                    if (designerItem.Content is MapFrameControl)
                    {
                        state |= SelectionState.HasMapFrames;
                    }
                    // HasFrameFrames groups activatable, image, legend, text and custom frames.
                    if ((designerItem.Content is IActivatableFrame) || (designerItem.Content is ImageFrameControl) ||
                        (designerItem.Content is LegendControl) || (designerItem.Content is ITextFrameControl) || designerItem.Content is CustomFrameControl)
                    {
                        state |= SelectionState.HasFrameFrames;
                    }
                    if (designerItem.Content is EmptyFrameControl)
                    {
                        state |= SelectionState.HasEmptyFrames;
                    }
                    if (designerItem.Content is SymbolFrameControl)
                    {
                        state |= SelectionState.HasSymbolFrames;
                    }
                    // A shape frame sets HasLineFrames when its CanvasShape is a CanvasLineShape
                    // and HasShapeFrames otherwise, never both.
                    if (designerItem.Content is ShapeFrameControl)
                    {
                        if ((designerItem.Content as ShapeFrameControl).CanvasShape is CanvasLineShape)
                        {
                            state |= SelectionState.HasLineFrames;
                        }
                        else
                        {
                            state |= SelectionState.HasShapeFrames;
                        }
                    }
                }
            }
            bOnlyRotatedSelected = numselected > 0 && numselected == LayoutCanvas.SelectedItems.Count;
            return state;
        }

        /// <summary>
        /// Fills the caller's list in place and clears it first; a null list is ignored. The Cast
        /// assumes every selected item is a DesignerItem.
        /// </summary>
        public void GetSelectedTextFrames(List<ITextFrameControl> list)
        {
            if (list != null)
            {
                list.Clear();
                if (HasSelectedTextFrames())
                {
                    list.AddRange(LayoutCanvas.SelectedItems.Cast<DesignerItem>().Where(item => (item.Content as ITextFrameControl) != null).Select(item => (item.Content as ITextFrameControl)));
                }
            }
        }

        /// <summary>
        /// This set includes empty frames, which GetSelectionState does not count among
        /// HasFrameFrames.
        /// </summary>
        public List<DesignerItem> SelectedFrameItems => GetSelectedItems(
            i =>
            (i.Content as IActivatableFrame) != null || (i.Content as ImageFrameControl) != null ||
            (i.Content as LegendControl) != null || (i.Content as EmptyFrameControl) != null||
            (i.Content as ITextFrameControl) != null);

        /// <summary>
        /// Copies the selection into a new list; the Cast requires every selected item to be a
        /// DesignerItem.
        /// </summary>
        public List<DesignerItem> GetAllSelectedItems()
        {
            var items = new List<DesignerItem>();

            if (LayoutCanvas != null)
            {
                items.AddRange(LayoutCanvas.SelectedItems.Cast<DesignerItem>().Select(item => item));
            }

            return items;
        }

        /// <summary>
        /// Returns null, not an empty list, both when there is no canvas and when nothing is
        /// selected. OrderBy is stable, so items sharing a z-index keep their selection order,
        /// lowest z-index first.
        /// </summary>
        public List<DesignerItem> GetZOrderSortedSelectedItems()
        {
            if (LayoutCanvas == null)
            {
                return null;
            }

            List<DesignerItem> selectedItems = null;

            var canvasItems = LayoutCanvas.SelectedItems.Cast<UIElement>().ToList();
            if (canvasItems.Count != 0)
            {
                selectedItems = canvasItems.OrderBy(Panel.GetZIndex).Select(element => element as DesignerItem).ToList();
            }
            return selectedItems;
        }
        #region Item Management

        /// <summary>
        /// The index is a canvas child position. Out-of-range indexes and children that aren't
        /// DesignerItems give null.
        /// </summary>
        private DesignerItem GetDesignerItem(int itemNum)
        {
            return (LayoutCanvas == null || itemNum < 0 || itemNum >= LayoutCanvas.Children.Count) ? null : LayoutCanvas.Children[itemNum] as DesignerItem;
        }

        /// <summary>
        /// Returns the first active activatable frame in child order, or null.
        /// </summary>
        public IActivatableFrame GetActiveFrame()
        {
            IActivatableFrame activeFrame = null;
            if (LayoutCanvas != null)
            {
                for (var i = 0; i < LayoutCanvas.Children.Count; i++)
                {
                    var designerItem = GetDesignerItem(i);
                    if (designerItem != null)
                    {
                        var iActivatableFrame = designerItem.Content as IActivatableFrame;
                        if (iActivatableFrame != null && iActivatableFrame.Active)
                        {
                            activeFrame = iActivatableFrame;
                            break;
                        }
                    }
                }
            }
            return activeFrame;
        }

        /// <summary>
        /// Deactivates every activatable frame except `except`. If `except` is found and active, it
        /// stays active, keeps drag disabled and is added to the selection. Every other activatable
        /// frame loses Active and has drag re-enabled. Focus goes to the parent LayoutControl
        /// whenever a frame is deactivated.
        /// </summary>
        public void MakeAllInactive(IActivatableFrame except)
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            // DesignerItem control contains a frame and an associated map window
            for (var i = 0; i < GetNumItemsOnPage(); i++)
            {
                var designerItem = GetDesignerItem(i);
                if (designerItem != null)
                {
                    var frame = designerItem.Content as IActivatableFrame;
                    if ((except != null) && Equals(frame, except))
                    {
                        if (except.Active)
                        {
                            designerItem.IsDragDisabled = true;

                            LayoutCanvas.AddDesignerItemToSelection(designerItem);
                        }
                    }
                    else if (frame != null && !Equals(frame, except))
                    {
                        if (frame.Active)
                        {
                            frame.Active = false;
                            // parent layout control has focus, because without associated MapWindow the layout canvas cannot have focus
                            var parentLayout = MiVisualTreeHelper.FindParent<LayoutControl>(LayoutScrollViewer);
                            if (parentLayout != null)
                            {
                                Keyboard.Focus(parentLayout);
                            }
                        }
                        designerItem.IsDragDisabled = false;
                    }
                }
            }
            // we don't know what to set the IsActive menu item to, so update
            if (except == null)
            {
                // With no frame exempted, every frame has just gone inactive, so the controller is
                // asked to refresh its menu items.
                Controller.UpdateMenuItems();
            }
        }

        /// <summary>
        /// Returns an empty string for a missing item.
        /// </summary>
        public string GetItemFrameName(int itemNum)
        {
            var retVal = "";
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                retVal = designerItem.ItemName;
            }
            return retVal;
        }

        /// <summary>
        /// Any exception thrown by the name setter is turned into false.
        /// </summary>
        public bool SetItemFrameName(int itemNum, string name)
        {
            var retVal = false;
            try
            {
                var designerItem = GetDesignerItem(itemNum);
                if (designerItem != null)
                {
                    designerItem.ItemName = name;
                    retVal = true;
                }
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// The return value says whether the item exists; the out value says whether it is an
        /// active activatable frame. A non-activatable item returns true with false.
        /// </summary>
        public bool GetItemIsActivated(int itemNum, out bool bIsActivated)
        {
            bIsActivated = false;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                var frame = designerItem.Content as IActivatableFrame;
                bIsActivated = frame != null && frame.Active;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The return value says whether the item exists; isEmpty is true only for an
        /// EmptyFrameControl.
        /// </summary>
        public bool GetItemIsEmpty(int itemNum, out bool isEmpty)
        {
            isEmpty = false;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                isEmpty = designerItem.Content is EmptyFrameControl;
                return true;
            }
            return false;
        }

        public bool GetItemIsSelected(int itemNum, out bool bIsSelected)
        {
            bIsSelected = false;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                bIsSelected = designerItem.IsSelected;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes inches, converts them to pixels and raises each axis to at least the canvas
        /// minimum coordinate before positioning. If MinCanvasCoord.X is larger than the converted
        /// x, the item lands at MinCanvasCoord.X.
        /// </summary>
        public bool SetItemPosition(DesignerItem designerItem, double x, double y)
        {
            if (LayoutCanvas == null)
            {
                return false;
            }
            if (designerItem != null)
            {
                // the inches tend not to be consistent since the inches double equals is too strict (1e-4) and the inches to pixels to inches function errors get compounded
                var coord = new Point(WpfHelper.InchesToWpfPixels(x), WpfHelper.InchesToWpfPixels(y));
                // clip to the minimum control dimension
                LayoutCanvas.SetItemPosition(designerItem, Math.Max(LayoutCanvas.MinCanvasCoord.X, coord.X), Math.Max(LayoutCanvas.MinCanvasCoord.Y, coord.Y));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deselecting an active frame first calls MakeAllInactive(null), which deactivates every
        /// frame and refreshes the controller's menus before the item leaves the selection.
        /// </summary>
        public bool SetItemIsSelected(int itemNum, bool bSelected)
        {
            if (LayoutCanvas == null)
            {
                return false;
            }
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                if (bSelected)
                {
                    LayoutCanvas.AddDesignerItemToSelection(designerItem);
                }
                else
                {
                    bool bActive;
                    if (GetItemIsActivated(itemNum, out bActive) && bActive)
                    {
                        MakeAllInactive(null);
                    }
                    LayoutCanvas.RemoveDesignerItemFromSelection(designerItem);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 for a missing item.
        /// </summary>
        public double GetItemFrameAngle(int itemNum)
        {
            var angle = 0.0;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                angle = designerItem.RotationAngle;
            }
            return angle;
        }

        /// <summary>
        /// Only rotatable IFrames accept the angle. Anything else returns false and keeps its
        /// current angle.
        /// </summary>
        public bool SetItemFrameAngle(int itemNum, double angle)
        {
            var retVal = false;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null && (designerItem.Content as IFrame) != null && (designerItem.Content as IFrame).CanRotate)
            {
                designerItem.RotationAngle = angle;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Null both for a missing item and for an item without a fixed ratio; AddLayoutItem stores
        /// null unless fixAspectRatio is set.
        /// </summary>
        public double? GetItemAspectRatio(int itemNum)
        {
            var designerItem = GetDesignerItem(itemNum);
            if (LayoutCanvas == null || designerItem == null)
            {
                return null;
            }
            return designerItem.AspectRatio;
        }

        /// <summary>
        /// Linear search by reference; returns -1 if the frame is absent. The z-order helpers use
        /// it to turn a frame back into a child index.
        /// </summary>
        public int GetItemNum(IFrame iFrame)
        {
            var itemNum = -1;
            if (LayoutCanvas != null)
            {
                for (var i = 0; i < LayoutCanvas.Children.Count; i++)
                {
                    var designerItem = GetDesignerItem(i);
                    if (designerItem != null)
                    {
                        var frame = designerItem.Content as IFrame;
                        if (frame != null && frame == iFrame)
                        {
                            itemNum = i;
                            break;
                        }
                    }
                }
            }
            return itemNum;
        }

        /// <summary>
        /// Falls back to (0, 0) and false when there is no canvas.
        /// </summary>
        public bool GetDesignerItemPosition(DesignerItem designerItem, out double x, out double y)
        {
            x = 0;
            y = 0;
            var retVal = false;
            if (LayoutCanvas != null)
            {
                retVal = LayoutCanvas.GetDesignerItemPosition(designerItem, out x, out y);
            }
            return retVal;
        }

        /// <summary>
        /// id is a child index; the controller is notified only when an item was actually found and
        /// removed.
        /// </summary>
        public void RemoveItem(int id, bool dispose)
        {
            if (LayoutCanvas != null)
            {
                var designerItem = GetDesignerItem(id);
                if (designerItem != null)
                {
                    LayoutCanvas.RemoveItem(designerItem, dispose);
                    NotifyLayoutCanvasChanged();
                }
            }
        }

        /// <summary>
        /// Notifies only when the canvas reports that something was removed.
        /// </summary>
        public void RemoveSelectedItems()
        {
            if (LayoutCanvas != null && LayoutCanvas.RemoveSelectedItems())
            {
                NotifyLayoutCanvasChanged();
            }
        }
        #endregion

        public bool MoveSelectedFrames()
        {
            var retVal = false;
            if (LayoutCanvas != null)
            {
                retVal = LayoutCanvas.MoveSelectedDesignerItems();
            }
            return retVal;
        }

        /// <summary>
        /// Sets an absolute angle on each rotatable selected frame; other selected items are
        /// skipped.
        /// </summary>
        public void RotateSelectedFrames(double angle)
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            var rotatableDesignerItems = LayoutCanvas.SelectedItems.OfType<DesignerItem>().Where(x => (x.Content as IFrame != null) && ((x.Content as IFrame).CanRotate));
            foreach (var designerItem in rotatableDesignerItems)
            {
                designerItem.RotationAngle = angle;
            }
        }

        #region Port from VB

        /// <summary>
        /// Starts from child 0 when it is a DesignerItem, otherwise from int.MinValue, then scans
        /// the rest. Children that aren't DesignerItems never count.
        /// </summary>
        private int GetMaxZIndex()
        {
            var maxIndex = int.MinValue;
            if (LayoutCanvas != null)
            {
                maxIndex = GetDesignerItem(0) != null ? Panel.GetZIndex(GetDesignerItem(0)) : maxIndex;
                for (var i = 1; i < LayoutCanvas.Children.Count; i++)
                {
                    var designerItem = GetDesignerItem(i);
                    if (designerItem != null)
                    {
                        var ziOrder = Panel.GetZIndex(designerItem);
                        if (ziOrder > maxIndex)
                        {
                            maxIndex = ziOrder;
                        }
                    }
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Mirror of GetMaxZIndex, starting from child 0 or int.MaxValue.
        /// </summary>
        private int GetMinZIndex()
        {
            var minIndex = int.MaxValue;
            if (LayoutCanvas != null)
            {
                minIndex = GetDesignerItem(0) != null ? Panel.GetZIndex(GetDesignerItem(0)) : minIndex;
                for (var i = 1; i < LayoutCanvas.Children.Count; i++)
                {
                    var designerItem = GetDesignerItem(i);
                    if (designerItem != null)
                    {
                        var ziOrder = Panel.GetZIndex(designerItem);
                        if (ziOrder < minIndex)
                        {
                            minIndex = ziOrder;
                        }
                    }
                }
            }
            return minIndex;
        }

        /// <summary>
        /// int.MinValue marks a missing item.
        /// </summary>
        public int GetFrameZIndex(int itemNum)
        {
            var retVal = int.MinValue;
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                retVal = Panel.GetZIndex(designerItem);
            }
            return retVal;
        }

        private int GetFrameZIndex(IFrame iFrame)
        {
            // A frame that isn't on this page gives index -1, which GetFrameZIndex turns into
            // int.MinValue.
            var frameNum = GetItemNum(iFrame);
            return GetFrameZIndex(frameNum);
        }

        /// <summary>
        /// This method uses the IFrames normal z-index for active frames
        /// rather than the GetFrameZIndex function, which uses the z-index
        /// for the IFrame's designer item.  Since only one frame can be
        /// active at a time, the DesignerCanvas moves the frame to the top
        /// of the designer item Z-stack for visibility, but the IFrame has
        /// to maintain the normal z-index so that restore operations do not
        /// reorder the z-order.
        /// </summary>
        /// <param name="iFrame"></param>
        /// <returns></returns>
        private int GetPersistFrameZIndex(IFrame iFrame)
        {
            var activeFrame = iFrame as IActivatableFrame;
            if (activeFrame != null && activeFrame.Active)
            {
                return activeFrame.NormalZIndex;
            }
            return GetFrameZIndex(iFrame);
        }

        /// <summary>
        /// Ranks every IFrame on the page by persisted z-index, lowest first, and returns the
        /// frame's zero-based position. Frames with z-indexes 5, 2 and 9 rank 1, 0 and 2. Returns
        /// -1 when the frame is null or not found.
        /// </summary>
        public int GetFrameZPriority(IFrame iFrame)
        {
            var priority = -1;
            if (iFrame != null && LayoutCanvas != null)
            {
                var selectedFrames = LayoutCanvas.Children.OfType<DesignerItem>().Select(selectedItem => selectedItem.Content).OfType<IFrame>().ToList();
                if (selectedFrames.Count != 0)
                {
                    var numPriority = 0;
                    foreach (var frame in selectedFrames.OrderBy(GetPersistFrameZIndex))
                    {
                        if ((frame != null) && (frame == iFrame))
                        {
                            priority = numPriority;
                            break;
                        }
                        numPriority++;
                    }
                }
            }
            return priority;
        }

        /// <summary>
        /// Places the frame one above the current maximum, even when it already holds the maximum.
        /// With a single child the z-index is left alone, but true is still returned.
        /// </summary>
        public bool MoveFrameToZTop(IFrame iFrame)
        {
            var moved = false;
            if (LayoutCanvas != null)
            {
                var frameNum = GetItemNum(iFrame);
                if (frameNum >= 0)
                {
                    var designerItem = GetDesignerItem(frameNum);
                    if (designerItem != null)
                    {
                        if (LayoutCanvas.Children.Count > 1)
                        {
                            Panel.SetZIndex(designerItem, GetMaxZIndex() + 1);
                        }
                        moved = true;
                    }
                }
            }
            return moved;
        }

        /// <summary>
        /// Mirror of MoveFrameToZTop: one below the current minimum.
        /// </summary>
        public bool MoveFrameToZBottom(IFrame iFrame)
        {
            var moved = false;
            if (LayoutCanvas != null)
            {
                var frameNum = GetItemNum(iFrame);
                if (frameNum >= 0)
                {
                    var designerItem = GetDesignerItem(frameNum);
                    if (designerItem != null)
                    {
                        if (LayoutCanvas.Children.Count > 1)
                        {
                            Panel.SetZIndex(designerItem, GetMinZIndex() - 1);
                        }
                        moved = true;
                    }
                }
            }
            return moved;
        }

        /// <summary>
        /// Sets the z-index directly; other items are not renumbered.
        /// </summary>
        public bool MoveFrameToZIndex(IFrame iFrame, int index)
        {
            var moved = false;
            if (LayoutCanvas != null)
            {
                var frameNum = GetItemNum(iFrame);
                if (frameNum >= 0)
                {
                    var designerItem = GetDesignerItem(frameNum);
                    if (designerItem != null)
                    {
                        Panel.SetZIndex(designerItem, index);
                        moved = true;
                    }
                }
            }
            return moved;
        }


        /// <summary>
        /// Ties count: a frame that shares the top z-index with another frame is considered to be
        /// at the front.
        /// </summary>
        public bool IsFrameAtEnd(IFrame iFrame, bool bFrontEnd)
        {
            var isFront = false;
            if (LayoutCanvas != null && iFrame != null)
            {
                var frameNum = GetItemNum(iFrame);
                if (frameNum >= 0)
                {
                    var designerItem = GetDesignerItem(frameNum);
                    if (designerItem != null)
                    {
                        var zLimit = bFrontEnd ? GetMaxZIndex() : GetMinZIndex();
                        isFront = Panel.GetZIndex(designerItem) == zLimit;
                    }
                }
            }

            return isFront;
        }

        /// <summary>
        /// To the front, the selected frames are walked from lowest to highest z-index, and each is
        /// lifted to a new top in turn, so their relative order is kept above everything else. With
        /// frames at 3 and 7 on a page whose maximum is 9, they become 10 and 11. The back move
        /// walks highest first and lowers each.
        /// </summary>
        public void MoveToFrontOrBack(bool isToFront)
        {
            try
            {
                if (LayoutCanvas != null)
                {
                    var frameStateChangeType = isToFront ? DesignerCanvasPropertyChangingType.MoveFrameToFront : DesignerCanvasPropertyChangingType.MoveFrameToBack;
                    // Property-changing events go out for the whole selection before anything
                    // moves.
                    LayoutCanvas.RaisePropertyChangingEventsForSelection(frameStateChangeType);
                    var selectedFrames = LayoutCanvas.SelectedItems.OfType<DesignerItem>().Select(selectedItem => selectedItem.Content).OfType<IFrame>().ToList();
                    var changed = false;
                    if (isToFront)
                    {
                        // maintain the order of the list, but move the front of the list so it's highest in
                        // z-order.  Keep doing this until the original front of the list is atop the list.
                        foreach (var frame in selectedFrames.OrderBy(GetFrameZIndex))
                        {
                            // Only the first frame found not already at the end needs checking;
                            // once one has moved, the page has changed.
                            if (!changed)
                            {
                                changed = !IsFrameAtEnd(frame, true);
                            }
                            MoveFrameToZTop(frame);
                        }
                    }
                    else
                    {
                        // maintain the order of the selected items, but move the back of the
                        // list so it's lowest in z-order.  Keep doing this until the original
                        // back of the list is at the bottom.
                        foreach (var frame in selectedFrames.OrderByDescending(GetFrameZIndex))
                        {
                            if (!changed)
                            {
                                changed = !IsFrameAtEnd(frame, false);
                            }
                            MoveFrameToZBottom(frame);
                        }
                    }
                    // The controller is notified only if at least one frame wasn't already at that
                    // end.
                    if (changed)
                    {
                        NotifyLayoutCanvasChanged();
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region Frame Properties

        /// <summary>
        /// Only image frames actually get refreshed; any other existing item still returns true.
        /// </summary>
        public bool RefreshItem(int id)
        {
            var retVal = false;
            if (LayoutCanvas != null)
            {
                var designerItem = GetDesignerItem(id);
                if (designerItem != null)
                {
                    if (designerItem.Content is ImageFrameControl)
                    {
                        LayoutImages.RefreshImageFrame(designerItem);
                    }
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a default TextFrameAttributes for missing items, for items that aren't text
        /// frames, or when reading the style throws.
        /// </summary>
        public TextFrameAttributes GetFrameProperties(int itemNum)
        {
            var attr = new TextFrameAttributes();
            try
            {
                var designerItem = GetDesignerItem(itemNum);
                if (designerItem != null)
                {
                    var headerFrame = designerItem.Content as ITextFrameControl;
                    if (headerFrame != null)
                    {
                        attr = headerFrame.GetTextStyle();
                    }
                }
            }
            catch (Exception)
            {
            }
            return attr;
        }

        /// <summary>
        /// Null for missing items and for items that aren't text frames.
        /// </summary>
        private ITextFrameControl GetTextFrameControl(int itemNum)
        {
            var designerItem = GetDesignerItem(itemNum);
            return designerItem == null ? null : designerItem.Content as ITextFrameControl;
        }

        /// <summary>
        /// Reads the whole text style, changes the size and writes it all back. The size is written
        /// even when it is unchanged, and exceptions are swallowed.
        /// </summary>
        public void UpdateFontSize(int itemNum, int fontSize)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    attr.Size = fontSize;
                    headerFrame.SetTextStyle(attr, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same read-modify-write for the font family, also written without comparing first.
        /// </summary>
        public void UpdateFontFamily(int itemNum, string fontFamily)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    attr.FontFamily = fontFamily;
                    headerFrame.SetTextStyle(attr, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes back only when the value differs, which avoids a redundant SetTextStyle call; the
        /// italic, colour, alignment, underline and shadow updaters below follow the same pattern.
        /// </summary>
        public void UpdateTextFrameBoldState(int itemNum, bool isBold)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.Bold != isBold)
                    {
                        attr.Bold = isBold;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTextFrameItalicState(int itemNum, bool isItalic)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.Italic != isItalic)
                    {
                        attr.Italic = isItalic;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Colors are compared as values, so the same color in a new variable causes no write.
        /// </summary>
        public void UpdateTextFrameFontColor(int itemNum, Color color)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.ForegroundColor != color)
                    {
                        attr.ForegroundColor = color;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTextFrameBackColor(int itemNum, Color color)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.BackColor != color)
                    {
                        attr.BackColor = color;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTextFrameAlignment(int itemNum, TextAlignment alignment)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.TextAlignment != alignment)
                    {
                        attr.TextAlignment = alignment;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the style as a whole without comparing it to the current one.
        /// </summary>
        public void UpdateTextStyle(int itemNum, TextFrameAttributes textStyle)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    headerFrame.SetTextStyle(textStyle, false);
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTextFrameUnderlineState(int itemNum, bool isUnderline)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.Underline != isUnderline)
                    {
                        attr.Underline = isUnderline;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTextFrameShadowState(int itemNum, bool isShadow)
        {
            try
            {
                var headerFrame = GetTextFrameControl(itemNum);
                if (headerFrame != null)
                {
                    var attr = headerFrame.GetTextStyle();
                    if (attr.Shadow != isShadow)
                    {
                        attr.Shadow = isShadow;
                        headerFrame.SetTextStyle(attr, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These are flags, not counts: each output becomes 1 if any selected text frame uses that
        /// spacing, so a mixed selection can set more than one. Any spacing other than single or
        /// Double is reported as one-and-a-half.
        /// </summary>
        public void GetSelectedTextFramesLineSpacing(out short bOne, out short bOnePointFive, out short bTwo)
        {
            bOne = 0;
            bOnePointFive = 0;
            bTwo = 0;

            if (LayoutCanvas == null)
            {
                return;
            }

            foreach (var element in LayoutCanvas.SelectedItems)
            {
                if (element is DesignerItem designerItem)
                {
                    var textFrameControl = designerItem.Content as ITextFrameControl;
                    if (textFrameControl != null)
                    {
                        if (textFrameControl.LineSpacing == LineSpacing.single)
                        {
                            bOne = 1;
                        }
                        else if (textFrameControl.LineSpacing == LineSpacing.Double)
                        {
                            bTwo = 1;
                        }
                        else
                        {
                            bOnePointFive = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flag scheme for alignment. Anything other than Left or Right, including Justify, is
        /// reported as centre.
        /// </summary>
        public void GetSelectedTextFramesAlignment(out short bLeft, out short bCenter, out short bRight)
        {
            bLeft = 0;
            bCenter = 0;
            bRight = 0;

            if (LayoutCanvas == null)
            {
                return;
            }

            foreach (var element in LayoutCanvas.SelectedItems)
            {
                if (element is DesignerItem designerItem)
                {
                    var textFrameControl = designerItem.Content as ITextFrameControl;
                    if (textFrameControl != null)
                    {
                        if (textFrameControl.TextAlignment == TextAlignment.Left)
                        {
                            bLeft = 1;
                        }
                        else if (textFrameControl.TextAlignment == TextAlignment.Right)
                        {
                            bRight = 1;
                        }
                        else
                        {
                            bCenter = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cut and copy are allowed when at least one DesignerItem is selected, no custom frame is
        /// among them, and the selection isn't made up only of legends. Two legends plus an empty
        /// frame are allowed; two legends alone are not.
        /// </summary>
        public bool EnableClipboardCutCopy()
        {
            if (LayoutCanvas == null)
            {
                return false;
            }

            var numSelected = LayoutCanvas.SelectedItems.Count;
            var numLegends = 0;
            var numCustomFrames = 0;

            // empty frames can clipboard, legends and custom frames cannot
            var retVal = false;

            foreach (var item in LayoutCanvas.SelectedItems.OfType<DesignerItem>())
            {
                var designerItem = (DesignerItem)item;
                retVal = true;

                if (designerItem.Content is LegendControl)
                {
                    numLegends += 1;
                }
                if (designerItem.Content is ICustomFrameControl)
                {
                    numCustomFrames += 1;
                }
            }
            if (numCustomFrames > 0 || numLegends == numSelected)
            {
                retVal = false;
            }

            return retVal;
        }

        #region Guideline Management

        /// <summary>
        /// The setter keeps the current snap-to-grid setting while it toggles the grid display.
        /// </summary>
        public bool GridLinesVisible
        {
            get => LayoutCanvas != null && LayoutCanvas.Grid.Display;
            set
            {
                if (LayoutCanvas != null)
                {
                    LayoutCanvas.ShowGrid(value, LayoutCanvas.SnapToGridEnabled);
                }
            }
        }

        public bool SnapToGrid
        {
            get => LayoutCanvas != null && LayoutCanvas.SnapToGridEnabled;
            set
            {
                if (LayoutCanvas != null)
                {
                    LayoutCanvas.SnapToGridEnabled = value;
                }
            }
        }

        public double CanvasGridSize
        {
            // Returns 0 when there is no canvas.
            get => LayoutCanvas?.GridSize ?? 0;
            set
            {
                if (LayoutCanvas != null)
                {
                    LayoutCanvas.GridSize = value;
                }
            }
        }

        public bool CanSnapToVertGuideline(object o = null)
        {
            return LayoutCanvas != null ? LayoutCanvas.CanSnapToVertGuideline(o) : false;
        }

        public bool CanSnapToHorizGuideline(object o = null)
        {
            return LayoutCanvas != null ? LayoutCanvas.CanSnapToHorizGuideline(o) : false;
        }

        /// <summary>
        /// Brackets the canvas snap in an undo action group labelled with the move-frame resource,
        /// so the moves it makes are grouped. LayoutControl must be set; the null-conditional only
        /// covers a missing undo stack.
        /// </summary>
        public void SnapToLeftGuideline()
        {
            if (LayoutCanvas != null)
            {
                LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);
                LayoutCanvas.SnapToLeftGuideline();
                LayoutControl.UndoRedoStack?.EndActionGroup();
            }
        }

        /// <summary>
        /// Same bracketing as SnapToLeftGuideline, for the right guideline.
        /// </summary>
        public void SnapToRightGuideline()
        {
            if (LayoutCanvas != null)
            {
                LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);
                LayoutCanvas.SnapToRightGuideline();
                LayoutControl.UndoRedoStack?.EndActionGroup();
            }
        }

        /// <summary>
        /// Same bracketing, for the top guideline.
        /// </summary>
        public void SnapToTopGuideline()
        {
            if (LayoutCanvas != null)
            {
                LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);
                LayoutCanvas.SnapToTopGuideline();
                LayoutControl.UndoRedoStack?.EndActionGroup();
            }
        }

        /// <summary>
        /// Same bracketing, for the bottom guideline.
        /// </summary>
        public void SnapToBottomGuideline()
        {
            if (LayoutCanvas != null)
            {
                LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);
                LayoutCanvas.SnapToBottomGuideline();
                LayoutControl.UndoRedoStack?.EndActionGroup();
            }
        }

        public void RemoveAllGuideLines(object o)
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.RemoveAllGuideLines(o);
            }
        }

        public bool GuidelinesAreVisible => LayoutCanvas != null && LayoutCanvas.GuidelinesAreVisible;

        public void ShowHideGuideLines(bool bShow)
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.ShowHideGuideLines(bShow);
            }
        }

        public void AddVerticalGuideline(object o)
        {
            if (LayoutCanvas != null)
            {
                // Runs the canvas command with o as its parameter; CanExecute is not consulted
                // first.
                LayoutCanvas.AddVerticalGuideLineCommand.Execute(o);
            }
        }

        public void AddHorizontalGuideline(object o)
        {
            if (LayoutCanvas != null)
            {
                LayoutCanvas.AddHoritontalGuideLineCommand.Execute(o);
            }
        }

        /// <summary>
        /// True whenever a canvas exists and its guideline set isn't empty, whether or not the
        /// guidelines are shown.
        /// </summary>
        public bool CanRemoveGuidelines()
        {
            return LayoutCanvas != null && !LayoutCanvas.GuidelineSet.IsEmpty;
        }

        #endregion

        /// <summary>
        /// One selected item snaps to the page middle, and several are centred along one another.
        /// With nothing selected, only an empty undo group is opened and closed.
        /// </summary>
        public void AlignVerticalCenter()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToPageMiddle();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.CenterAlongMiddle();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Mirror of AlignVerticalCenter, using the page centre and the vertical centring.
        /// </summary>
        public void AlignHorizontalCenter()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToPageCenter();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.CenterAlongVertical();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Visible vertical guidelines take priority over everything else. Without them, a single
        /// item snaps to the right page margin and several go to SnapToRightDesignerItem. All of it
        /// sits inside one undo group.
        /// </summary>
        public void SnapToRight()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.GuidelinesAreVisible && LayoutCanvas.GuidelineSet.HasVerticalGuidelines)
            {
                LayoutCanvas.SnapToRightGuideline();
            }
            else if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToRightPageMargin();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.SnapToRightDesignerItem();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Same priority order as SnapToRight, on the left side.
        /// </summary>
        public void SnapToLeft()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.GuidelinesAreVisible && LayoutCanvas.GuidelineSet.HasVerticalGuidelines)
            {
                LayoutCanvas.SnapToLeftGuideline();
            }
            else if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToLeftPageMargin();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.SnapToLeftDesignerItem();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Same order, but checks for horizontal guidelines because this is a vertical move.
        /// </summary>
        public void SnapToTop()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.GuidelinesAreVisible && LayoutCanvas.GuidelineSet.HasHorizontalGuidelines)
            {
                LayoutCanvas.SnapToTopGuideline();
            }
            else if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToTopPageMargin();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.SnapToTopDesignerItem();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Same as SnapToTop, at the bottom.
        /// </summary>
        public void SnapToBottom()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutControl.UndoRedoStack?.BeginActionGroup(Resource.Layout_Action_MoveFrame);

            if (LayoutCanvas.GuidelinesAreVisible && LayoutCanvas.GuidelineSet.HasHorizontalGuidelines)
            {
                LayoutCanvas.SnapToBottomGuideline();
            }
            else if (LayoutCanvas.SelectedItems.Count == 1)
            {
                LayoutCanvas.SnapToBottomPageMargin();
            }
            else if (LayoutCanvas.SelectedItems.Count > 1)
            {
                LayoutCanvas.SnapToBottomDesignerItem();
            }

            LayoutControl.UndoRedoStack?.EndActionGroup();
        }

        /// <summary>
        /// Compares each selected item's content with the given legend by reference and returns
        /// true on the first match.
        /// </summary>
        public bool IsLegendFrameSelected(LegendControl legendControl)
        {
            if (LayoutCanvas != null)
            {
                foreach (var designerItem in LayoutCanvas.SelectedItems.OfType<DesignerItem>().Where(designerItem => designerItem.Content == legendControl))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs a synchronous layout pass, then asks each visible legend to update itself; hidden
        /// or collapsed items are skipped.
        /// </summary>
        private void UpdatePageLegends()
        {
            if (LayoutCanvas == null)
            {
                return;
            }

            LayoutCanvas.UpdateLayout();
            foreach (var designerItem in from DesignerItem designerItem in LayoutCanvas.Children.OfType<DesignerItem>()
                                         where designerItem != null && designerItem.Visibility == Visibility.Visible
                                         select designerItem)
            {
                if (designerItem.Content is LegendControl legendControl)
                {
                    legendControl.UpdateControl();
                }
            }
        }

        /// <summary>
        /// Stacks the given legends starting at (x, y) inches. Each is placed at the running
        /// corner, and the corner then advances by that item's actual height (vertical) or width
        /// (horizontal): two legends 100 and 150 tall starting at y 0 land at 0 and 100. Legends
        /// without a visible DesignerItem parent are skipped and don't advance the corner.
        /// </summary>
        public void DoAutoArrange(bool bVerticalLayout, IEnumerable<LegendControl> legends, double x, double y)
        {
            if (LayoutCanvas != null)
            {
                UpdatePageLegends();
                var snaptogrid = LayoutCanvas.SnapToGridEnabled;
                // Snap-to-grid is turned off during placement and restored afterwards, so grid
                // snapping can't shift the packed positions.
                LayoutCanvas.SnapToGridEnabled = false;
                var upperLeftPoint = new Point(WpfHelper.InchesToWpfPixels(x), WpfHelper.InchesToWpfPixels(y));
                foreach (var legendControl in legends)
                {
                    var designerItem = MiVisualTreeHelper.FindParent<DesignerItem>(legendControl);
                    if (designerItem != null && designerItem.Visibility == Visibility.Visible)
                    {
                        LayoutCanvas.SetInitialPosition(designerItem, upperLeftPoint);
                        if (bVerticalLayout)
                        {
                            upperLeftPoint.Y += designerItem.ActualHeight;
                        }
                        else
                        {
                            upperLeftPoint.X += designerItem.ActualWidth;
                        }
                    }
                }
                LayoutCanvas.InvalidateMeasure();
                LayoutCanvas.SnapToGridEnabled = snaptogrid;
            }
        }

        /// <summary>
        /// Converts the pen width through the controller, which also reports whether the value is
        /// in native pixels. The border margin is set to the negative of the thickness, so a
        /// thickness of 2 gives a margin of −2. Controller must be non-null.
        /// </summary>
        public bool SetItemBorderThickness(DesignerItem designerItem, short penWidth)
        {
            if (designerItem == null)
            {
                return false;
            }
            var penWidthNative = false;
            var borderThickness = Controller.PenWidthToWpfPixels(penWidth, out penWidthNative);
            designerItem.BorderThickness = new Thickness(borderThickness);
            designerItem.IsBorderThicknessNativePixels = penWidthNative;
            designerItem.BorderMargin = -borderThickness;
            return true;
        }

        /// <summary>
        /// Builds the DesignerItem wrapper. Position and size are converted from inches to pixels,
        /// symbols can't be resized, and non-shape frames take their colours and border from the
        /// properties. Returns null when there is no canvas, no controller or no control, or when
        /// any step throws.
        /// </summary>
        private DesignerItem AddLayoutItem(UserControl control, LayoutFrameProperties layoutFrameProperties, bool fixAspectRatio, int itemIndex=-1)
        {
            DesignerItem designerItem = null;
            if (LayoutCanvas == null)
            {
                return null;
            }
            try
            {
                if (Controller != null && control != null)
                {
                    // top left coordinates
                    var point = new Point(WpfHelper.InchesToWpfPixels(layoutFrameProperties.X1), WpfHelper.InchesToWpfPixels(layoutFrameProperties.Y1));
                    // expects width and height in pixels
                    var designerConainer = new DesignerItem
                    {
                        Content = control,
                        Width = WpfHelper.InchesToWpfPixels(layoutFrameProperties.Width),
                        Height = WpfHelper.InchesToWpfPixels(layoutFrameProperties.Height),
                        SnapsToDevicePixels = true,
                        CanDisableDrag = !(control is EmptyFrameControl)
                    };
                    // A fixed ratio is Height / Width: a 2-by-3-inch frame (width 2, height 3)
                    // gives 1.5.
                    designerConainer.AspectRatio = !fixAspectRatio ? (double?)null : layoutFrameProperties.Height / layoutFrameProperties.Width;
                    designerConainer.ItemName = layoutFrameProperties.Name;
                    designerConainer.RotationAngle = layoutFrameProperties.RotationAngle;
                    designerConainer.EnableResizing = true;

                    var newItem = designerConainer;
                    // only TextFrameBase, SymbolFrame, and ShapeFrameControl have enableable handles, but others use the enableResizing flag to see if the frames can be resized
                    if (newItem.Content is SymbolFrameControl)
                    {
                        newItem.EnableResizing = false;
                    }

                    // Shape frames keep their own styling; only other frames take background,
                    // foreground and border from the properties.
                    if (!(newItem.Content is ShapeFrameControl))
                    {
                        newItem.Background = layoutFrameProperties.BackgroundColor;
                        newItem.Foreground = layoutFrameProperties.ForegroundColor;
                        newItem.BorderBrush = layoutFrameProperties.BorderColor;
                        SetItemBorderThickness(newItem, layoutFrameProperties.BorderPenWidth);
                    }

                    // Only rotatable frames with a centre rotation axis turn about their middle,
                    // (0.5, 0.5); all others keep the default origin.
                    if (newItem.Content is IFrame iFrame && iFrame.CanRotate && iFrame.RotationAxis == RotationAxisType.Center)
                    {
                        // arrow shapes are scaled incorrectly if a rendertransformorigin is specified so it must not be set for polylines and polygons
                        newItem.RenderTransformOrigin = new Point(0.5, 0.5);
                    }

                    LayoutCanvas.AddDesignerItem(newItem, point, itemIndex);
                    designerItem = newItem;
                }
            }
            catch (Exception)
            {
                if (designerItem != null)
                {
                    LayoutCanvas.RemoveItem(designerItem);
                }
                designerItem = null;
            }
            return designerItem;
        }

        // zIndex defaults to value of 2147483647 because layout pages with frame over top of each other do not lay out correctly
        private DesignerItem AddFrameEx(UserControl userControl, LayoutFrameProperties layoutFrameProperties, bool fixAspectRatio = false, int frameIndex=-1)
        {
            // Shared add path. Any polyline still being drawn is discarded unless the new control
            // is a shape frame whose CanvasShape is a CanvasPolylineShape. Then the item is added
            // and its z-index set. The final z-index is saved as NormalZIndex, which
            // GetPersistFrameZIndex reports while the frame is active.
            if (LayoutCanvas == null)
            {
                return null;
            }
            DesignerItem designerItem;
            try
            {
                // remove any polyline being drawn unless a polyline or polygon shape frame is added
                if (userControl != null && !(userControl is ShapeFrameControl) || (userControl != null && !(((ShapeFrameControl)userControl).CanvasShape is CanvasPolylineShape)))
                {
                    LayoutCanvas.RemovePolylineShapeBeingDrawn();
                }

                designerItem = AddLayoutItem(userControl, layoutFrameProperties, fixAspectRatio, frameIndex);

                var iFrame = userControl as IFrame;
                if (iFrame != null)
                {
                    // int.MaxValue means on top of everything, one above the current maximum; any
                    // other value is used exactly as given.
                    if (layoutFrameProperties.ZIndex == int.MaxValue)
                    {
                        MoveFrameToZTop(iFrame);
                    }
                    else
                    {
                        MoveFrameToZIndex(iFrame, layoutFrameProperties.ZIndex);
                    }

                    iFrame.NormalZIndex = GetFrameZIndex(iFrame);
                }
            }
            catch (Exception)
            {
                designerItem = null;
            }
            return designerItem;
        }

        private DesignerItem AddFrameEx(UserControl userControl, double x, double y, double width, double height, string frameName, int zIndex=int.MaxValue, bool fixAspectRatio = false, int frameIndex=-1)
        {
            // Builds LayoutFrameProperties from loose values, passing the canvas minimum
            // coordinate in inches to its constructor. The z-index defaults to int.MaxValue, which
            // puts the frame on top.
            DesignerItem designerItem = null;
            try
            {
                // note: the x and y inches are relative to the page margins
                var layoutFrameProperties = new LayoutFrameProperties(MinCoordInches)
                {
                    X1 = x,
                    Y1 = y,
                    Width = width,    // width and height in inches expected here
                    Height = height,
                    ZIndex = zIndex,
                    Name = frameName
                };

                designerItem = AddFrameEx(userControl, layoutFrameProperties, fixAspectRatio, frameIndex);
            }
            catch (Exception)
            {
            }
            return designerItem;
        }

        /// <summary>
        /// Reads the canvas directly, without a null check, so a canvas must exist.
        /// </summary>
        public Point MinCoordInches => new Point(WpfHelper.WpfPixelsToInches(LayoutCanvas.MinCanvasCoord.X), WpfHelper.WpfPixelsToInches(LayoutCanvas.MinCanvasCoord.Y));


        /// <summary>
        /// Public entry by child index; a missing item is ignored.
        /// </summary>
        public void PadTextFrameDesignerItem(int itemNum)
        {
            var designerItem = GetDesignerItem(itemNum);
            if (designerItem != null)
            {
                PadTextFrameDesignerItem(designerItem);
            }
        }

        /// <summary>
        /// Widens a text frame so its text fits. The overflow is text width + 5 − item width. If
        /// that falls in (0, 10], the item grows by exactly that much; otherwise it grows by 0.03.
        /// Text 120 wide in an item 118 wide gives 120 + 5 − 118 = 7, so the width becomes 125.
        /// </summary>
        private void PadTextFrameDesignerItem(DesignerItem designerItem)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            var textFrame = designerItem.Content as ITextFrameControl;
            if (textFrame == null)
            {
                return;
            }

            const double tolerance = 5;
            const double minPad = 0.03;
            const double maxPad = 10;

            // extra width added to stretch the designer item by the delta between the textblock and the control size
            var widenBorderBounds = 0.0;
            var textEndDelta = textFrame.GetTextWidth() + tolerance - designerItem.Width;
            if ((textEndDelta > 0) && (textEndDelta <= maxPad))
            {
                widenBorderBounds = textEndDelta;
            }
            else
            {
                widenBorderBounds = minPad;
            }

            // Right-aligned items then move left by the full amount and centred ones by half, so
            // the text stays where it was; left-aligned items stay put.
            designerItem.Width += widenBorderBounds;
            // reposition the text so it's not shifted right (if left aligned text) or left (if right aligned text) by one-half the delta
            // by moving the designerItem left by one-half the widen amount
            // do not attempt to reposition if left aligned - default
            if (textFrame.TextAlignment != TextAlignment.Left)
            {
                LayoutCanvas.GetItemPosition(designerItem, out var x, out var y);
                if (textFrame.TextAlignment != TextAlignment.Right)   // center aligned
                {
                    widenBorderBounds = widenBorderBounds / 2;
                }
                LayoutCanvas.SetItemPosition(designerItem, x - (widenBorderBounds), y);
            }
        }

        /// <summary>
        /// Text frames get a minimum width and height of DefaultMinSize. UI-created frames are
        /// selected. Padding runs during workspace open and for frames not created through the UI,
        /// so a UI-created frame outside workspace open is not padded.
        /// </summary>
        public bool AddTextFrame(ITextFrameControl textFrame, LayoutFrameProperties layoutFrameProperties, bool isUiCreated, bool bDoingWorkspaceOpen, int frameIndex=-1)
        {
            if (LayoutCanvas == null)
            {
                return false;
            }
            var retVal = false;
            if (textFrame != null)
            {
                var userControl = textFrame as UserControl;
                var designerItem = AddFrameEx(userControl, layoutFrameProperties, false, frameIndex);
                retVal = designerItem != null;
                if (retVal)
                {
                    designerItem.MinWidth = textFrame.DefaultMinSize;
                    designerItem.MinHeight = textFrame.DefaultMinSize;
                    if (isUiCreated)
                    {
                        LayoutCanvas.SetDesignerItemSelection(designerItem);
                    }
                    if (bDoingWorkspaceOpen || !isUiCreated)
                    {
                        PadTextFrameDesignerItem(designerItem);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the control cast to IActivatableFrame, which is null for controls that don't
        /// implement it even when the add succeeded.
        /// </summary>
        public IActivatableFrame AddFrame(UserControl userControl, LayoutFrameProperties layoutFrameProperties, int frameIndex)
        {
            if (Controller == null)
            {
                return null;
            }

            if (AddFrameEx(userControl, layoutFrameProperties, false, frameIndex) != null)
            {
                return userControl as IActivatableFrame;
            }
            return null;
        }

        /// <summary>
        /// A NaN X1 or Y1 gets the next cascade position, and that position is written back into
        /// the caller's LayoutFrameProperties. The aspect ratio is fixed to the frame's initial
        /// proportions.
        /// </summary>
        public bool AddImageFrame(ImageFrameControl imageFrameControl, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            var retVal = false;
            if (imageFrameControl != null)
            {
                // if either new location is NaN then force a new Location to be calculated and set it
                if (double.IsNaN(layoutFrameProperties.X1) || double.IsNaN(layoutFrameProperties.Y1))
                {
                    double x;
                    double y;
                    UpdateNextNewFrameCoordinates(out x, out y);
                    layoutFrameProperties.X1 = x;
                    layoutFrameProperties.Y1 = y;
                }
                var designerItem = AddFrameEx(imageFrameControl, layoutFrameProperties, true, frameIndex);
                retVal = designerItem != null;
            }
            return retVal;
        }

        // allows DataTips, layout tables and such to pass design guidelines for the label font
        public IFrame AddEmptyFrame(LayoutFrameProperties layoutFrameProperties, IFontProperties fontProperties, int frameIndex = -1)
        {
            // Returns the empty frame only when it actually reached the canvas; an exception
            // during construction or adding gives null.
            if (Controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                var emptyFrameControl = new EmptyFrameControl(Controller);
                // allows tooltips, tablewindows and other things to give hints on what the font should look like for the empty frame label
                if(fontProperties != null)
                {
                    emptyFrameControl.LabelFont = fontProperties;
                }
                // return null if AddFrameEx fails
                return AddFrameEx(emptyFrameControl, layoutFrameProperties, false, frameIndex) != null ? emptyFrameControl : null;

            }
            catch (Exception)   // ObjectDisposedException, ...
            {
            }
            return null;

        }

        /// <summary>
        /// The map frame control is built from the source window handle and the frame size in
        /// inches. Null is returned without a controller, when the add fails, or when something
        /// throws.
        /// </summary>
        public IActivatableFrame AddMapFrame(IntPtr srcWinId, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            if (Controller == null)
            {
                return null;
            }
            try
            {
                var mapFrameControl = new MapFrameControl(Controller, srcWinId, layoutFrameProperties.Width, layoutFrameProperties.Height);
                if (AddFrameEx(mapFrameControl, layoutFrameProperties, false, frameIndex) != null)
                {
                    return mapFrameControl;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// True only for an index inside the canvas's children.
        /// </summary>
        private bool ValidFrameId(int itemNum)
        {
            return (LayoutCanvas != null) && (itemNum >= 0 && itemNum < LayoutCanvas.Children.Count);
        }

        private static bool ContentIsEmpty(object content)
        {
            return content is EmptyFrameControl;
        }

        /// <summary>
        /// Acts only when exactly one item is selected and it is an empty frame. The frame's
        /// one-based position (child index + 1, so index 2 becomes frame 3) and the window id the
        /// controller reports are formatted into a command string that the controller runs. True
        /// means the command was issued, not that it succeeded.
        /// </summary>
        public bool AddDocumentFromWindow(IntPtr uintWin)
        {
            var retVal = false;
            if (LayoutCanvas == null || uintWin == IntPtr.Zero)
            {
                return false;
            }
            if (LayoutCanvas.SelectedItems.Count == 1 && (LayoutCanvas.SelectedItems[0] as DesignerItem) != null)
            {
                var designerItem = LayoutCanvas.SelectedItems[0] as DesignerItem;
                if (designerItem != null)
                {
                    if (ContentIsEmpty(designerItem.Content))
                    {
                        var frameId = LayoutCanvas.Children.IndexOf(designerItem);
                        if (ValidFrameId(frameId))
                        {
                            Controller.RunMapBasicCommand($"Set Designer Frame Id {frameId + 1} From Window {Controller.MapBasicWindowIdFromWindow(uintWin)} Legends On");
                            retVal = true;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Size comes from the legend control's Width and Height in pixels, converted to inches.
        /// The border width is truncated to a short, so 1.8 becomes 1. Any exception gives false.
        /// </summary>
        public bool AddLegend(LegendControl legendControl, double x, double y, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex)
        {
            if (Controller == null)
            {
                return false;
            }
            try
            {
                var layoutFrameProperties = new LayoutFrameProperties(MinCoordInches)
                {
                    X1 = x,
                    Y1 = y,
                    Width = WpfHelper.WpfPixelsToInches(legendControl.Width),
                    Height = WpfHelper.WpfPixelsToInches(legendControl.Height),
                    BackgroundColor = background,
                    ForegroundColor = foreground,
                    BorderColor = border,
                    BorderPenWidth = (short)borderWidth,
                    ZIndex = zIndex,
                    Name = frameName
                };
                var designerItem = AddFrameEx(legendControl, layoutFrameProperties, false, frameIndex);
                if (designerItem != null)
                {
                    // Ensure legend and other control size is preserved
                    if (legendControl.ContainerHeightRequested > 0)
                    {
                        designerItem.SetContainerHeight(legendControl.ContainerHeightRequested);
                    }
                    Controller.NotifyFrameAdded(legendControl);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        #region ShapeFrame management

        /// <summary>
        /// Installs a fresh polyline shape that both draws and listens for input; without a
        /// controller the parameterless shape is used.
        /// </summary>
        private void InitPolyline()
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new CanvasPolylineShape(Controller) : new CanvasPolylineShape();
            LayoutCanvas.CanvasShape.ShapeDrawOption = ShapeDrawOptions.DrawAndListen;
        }

        /// <summary>
        /// Keys are forwarded only while the canvas is in a polyline draw operation; any other
        /// parameter is ignored. The cast requires CanvasShape to be a CanvasPolylineShape then.
        /// </summary>
        public void ExecutePolylineKeyOperations(object parameter)
        {
            if ((parameter is Key) && (LayoutCanvas != null) && LayoutCanvas.IsCanvasPolylineDrawOperation())
            {
                ((CanvasPolylineShape)LayoutCanvas.CanvasShape).HandleKeyOperationsOnShape((Key)parameter);
            }
        }

        /// <summary>
        /// Same as InitPolyline with a polygon shape.
        /// </summary>
        private void InitPolygon()
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new CanvasPolygonShape(Controller) : new CanvasPolygonShape();
            LayoutCanvas.CanvasShape.ShapeDrawOption = ShapeDrawOptions.DrawAndListen;
        }      

        /// <summary>
        /// Turns a shape the user just drew into a frame. The top-left corner is the minimum of the
        /// two mouse points, so (300, 50) and (100, 200) give (100, 50), converted to inches. The
        /// size is the drawn shape's size.
        /// </summary>
        private void LayoutCanvas_ShapeAdded(CanvasShape canvasShape, EventArgs e)
        {
            if (Controller == null)
            {
                return;
            }
            try
            {
                // left
                var minX = WpfHelper.WpfPixelsToInches(canvasShape.MousePoint1.X < canvasShape.MousePoint2.X
                    ? canvasShape.MousePoint1.X : canvasShape.MousePoint2.X);
                // top
                var minY = WpfHelper.WpfPixelsToInches(canvasShape.MousePoint1.Y < canvasShape.MousePoint2.Y
                    ? canvasShape.MousePoint1.Y : canvasShape.MousePoint2.Y);
                var width = WpfHelper.WpfPixelsToInches(canvasShape.Shape.Width);
                var height = WpfHelper.WpfPixelsToInches(canvasShape.Shape.Height);
                var layoutFrameProperties = new LayoutFrameProperties(MinCoordInches)
                {
                    X1 = minX,
                    Y1 = minY,
                    Width = width,
                    Height = height
                };
                var shapeFrameControl = new ShapeFrameControl(Controller, canvasShape);
                var designerItem = AddFrameEx(shapeFrameControl, layoutFrameProperties);
                // The undo entry and the controller's added-frame notice both come before the add
                // result is checked.
                LayoutControl?.AddFrameToUndoRedoStack(Resource.Layout_Action_AddShapeFrame);
                Controller.NotifyFrameAdded(shapeFrameControl);
                // On success the shape's minimums are applied, the selection is cleared, and a
                // fresh shape of the same kind replaces CanvasShape with draw mode back on, so the
                // next drag draws another shape of that kind.
                if (designerItem != null)
                {
                    shapeFrameControl.SetShapeMinimums();
                    DeselectAll();
                    LayoutCanvas.CanvasShape = canvasShape.CreateInstance(Controller);
                    TurnDrawModeOn();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes position, size, name and z-index from the properties to the loose-value
        /// AddFrameEx overload, applies the shape minimums, and turns draw mode off. Null comes
        /// back for a missing control, controller or properties, or when something throws.
        /// </summary>
        private IFrame AddShapeFrame(ShapeFrameControl shapeFrameControl, LayoutFrameProperties layoutFrameProperties, int frameIndex)
        {
            if (shapeFrameControl == null)
            {
                return null;
            }
            if (Controller == null)
            {
                return null;
            }
            if (layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                AddFrameEx(shapeFrameControl, layoutFrameProperties.X1, layoutFrameProperties.Y1, layoutFrameProperties.Width, layoutFrameProperties.Height, layoutFrameProperties.Name, layoutFrameProperties.ZIndex, false, frameIndex);
                shapeFrameControl?.SetShapeMinimums();
                TurnDrawModeOff();
                return shapeFrameControl;
            }
            catch (Exception)
            {
                // ignored
            }
            return null;
        }

        /// <summary>
        /// Each Add*Frame wrapper builds its control through a ShapeFrameControl factory and adds
        /// it through AddShapeFrame; any exception gives null.
        /// </summary>
        public IFrame AddEllipseFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreateEllipseFrame(Controller, foregroundBrush, borderBrush, penWidth, layoutFrameProperties);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// Same wrapper for a rectangle.
        /// </summary>
        public IFrame AddRectangleFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreateRectangleFrame(Controller, foregroundBrush, borderBrush, penWidth, layoutFrameProperties);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// The polyline's points go to the factory along with the frame properties.
        /// </summary>
        public IFrame AddPolylineFrame(Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<Point> points, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreatePolylineFrame(Controller, borderBrush, penWidth, layoutFrameProperties, points);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// Same as AddPolylineFrame, with a fill brush for the polygon.
        /// </summary>
        public IFrame AddPolygonFrame(Brush fillBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<Point> points, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreatePolygonFrame(Controller, fillBrush, borderBrush, penWidth, layoutFrameProperties, points);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// The two radii go to the factory before the other arguments.
        /// </summary>
        public IFrame AddRoundedRectangleFrame(double radiusX, double radiusY, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreateRoundedRectangleFrame(radiusX, radiusY, Controller, foregroundBrush, borderBrush, penWidth, layoutFrameProperties);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// The line's endpoints are passed to the factory separately from the frame's rectangle in
        /// the properties.
        /// </summary>
        public IFrame AddLineFrame(double x1, double y1, double x2, double y2, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            IFrame iFrame = null;
            try
            {
                var shapeFrameControl = ShapeFrameControl.CreateLineFrame(Controller, foregroundBrush, borderBrush, penWidth, layoutFrameProperties, x1, y1, x2, y2);
                iFrame = AddShapeFrame(shapeFrameControl, layoutFrameProperties, frameIndex);
            }
            catch (Exception)
            {
            }
            return iFrame;
        }

        /// <summary>
        /// The symbol frame must be a UserControl; otherwise the result is false.
        /// </summary>
        public bool AddSymbolFrame(ISymbolFrameControl symbolFrame, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            if (Controller == null)
            {
                return false;
            }
            if (layoutFrameProperties == null)
            {
                return false;
            }
            var retVal = false;
            try
            {
                var uiElement = symbolFrame as UserControl;
                if (uiElement == null)
                {
                    return false;
                }
                var designerItem = AddFrameEx(uiElement, layoutFrameProperties, false, frameIndex);
                if (designerItem != null)
                {
                    // there are systems with small aspect ratios that can be clipped, so set the min size to something very tiny that's still meaninful
                    designerItem.MinHeight = 1;
                    designerItem.MinWidth = 1;
                }
                retVal = designerItem != null;
            }
            catch (Exception)
            {
                // retval is false;
            }
            return retVal;
        }

        #endregion

        #region Drawing Commands

        /// <summary>
        /// Installs a new ellipse drawing shape and turns draw mode on; the 1.0, 1.0 arguments are
        /// used only when a controller exists.
        /// </summary>
        public void ShapesDrawEllipseClick(object sender, RoutedEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new EllipseCanvasShape(Controller, 1.0, 1.0) : new EllipseCanvasShape();
            TurnDrawModeOn();
        }

        /// <summary>
        /// Same as the ellipse, with a rectangle shape.
        /// </summary>
        public void ShapesDrawRectangleClick(object sender, RoutedEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new RectangleCanvasShape(Controller, 1.0, 1.0) : new RectangleCanvasShape();
            TurnDrawModeOn();
        }

        /// <summary>
        /// Same pattern; the rounded rectangle takes two extra 0.25 values ahead of the 1.0, 1.0.
        /// </summary>
        public void ShapesDrawRoundedRectClick(object sender, RoutedEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new RoundedRectangleCanvasShape(Controller, 0.25, 0.25, 1.0, 1.0) : new RoundedRectangleCanvasShape();
            TurnDrawModeOn();
        }

        /// <summary>
        /// Same pattern, with a line shape.
        /// </summary>
        public void ShapesDrawLineClick(object sender, RoutedEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.CanvasShape = Controller != null ? new CanvasLineShape(Controller) : new CanvasLineShape();
            TurnDrawModeOn();
        }

        /// <summary>
        /// Sets SymbolMode, then turns draw mode off and back on. The off step discards any
        /// polyline being drawn and tells the current shape to ignore input. The on step shows the
        /// cross cursor that HandlePreviewMouseLeftButtonDown needs before it places a symbol.
        /// </summary>
        public void DrawSymbolClick(object sender, RoutedEventArgs e)
        {
            if (LayoutCanvas == null)
            {
                return;
            }
            LayoutCanvas.SymbolMode = true;
            TurnDrawModeOff();
            TurnDrawModeOn();
        }

        /// <summary>
        /// InitPolyline and TurnDrawModeOn each check for a canvas themselves.
        /// </summary>
        public void ShapesDrawPolylineClick(object sender, RoutedEventArgs e)
        {
            InitPolyline();
            TurnDrawModeOn();
        }

        /// <summary>
        /// Same as the polyline command, with a polygon shape.
        /// </summary>
        public void ShapesDrawPolygonClick(object sender, RoutedEventArgs e)
        {
            InitPolygon();
            TurnDrawModeOn();
        }
        #endregion

        /// <summary>
        /// Creates a CustomFrameControl at the current scale but adds it only when the frame is a
        /// NoAddInCustomFrame. IsNoAddin is set after AddCustomFrame returns, so it is still false
        /// while the frame is being added and reported.
        /// </summary>
        private void AddNoAddinCustomFrameControl(IInternalAddInCustomFrame customFrame, IDocumentPaginatorSource inactiveContent)
        {
            if (customFrame == null)
            {
                return;
            }
            customFrame.LayoutPageScale = Scale; // root canvas of Layout window (Scale == ZoomTransform.Value.M11)
            var newFrame = new CustomFrameControl(Controller, customFrame, customFrame.FrameWidth, customFrame.FrameHeight);

            // only a custom frame from a no-op add-in carries the serialized and XPS file names
            if (customFrame is NoAddInCustomFrame noAddInCustomFrame)
            {
                newFrame.SeriliazedFileName = noAddInCustomFrame.SeriliazedFileName;
                newFrame.XpsFileName = noAddInCustomFrame.XpsDocumentPath;
                newFrame.InactiveContent = inactiveContent;
                AddCustomFrame(newFrame, customFrame);
                // this one is only set by this path
                newFrame.IsNoAddin = true;
            }
        }

        /// <summary>
        /// Turns the frame's clause strings into brushes. The brush clause sets foreground and
        /// background only when both parse. The pen clause sets border colour and width only when
        /// the brush parses and the width is positive. The name defaults to empty, and NaN
        /// coordinates get the next cascade position.
        /// </summary>
        private void AddCustomFrame(ICustomFrameControl newFrame, IInternalAddInCustomFrame customFrame)
        {
            try
            {
                // layoutFrameValues come in inches
                var layoutFrameProperties = new LayoutFrameProperties(MinCoordInches)
                {
                    X1 = customFrame.XCoord,
                    Y1 = customFrame.YCoord,
                    Width = customFrame.FrameWidth,
                    Height = customFrame.FrameHeight
                };
                if (!string.IsNullOrEmpty(customFrame.BrushClause))
                {
                    var brushClause = WpfHelper.GetBrushesFromMbBrushString(customFrame.BrushClause, out SolidColorBrush backColor);
                    if ((brushClause != null) && (backColor != null))
                    {
                        layoutFrameProperties.ForegroundColor = brushClause;
                        layoutFrameProperties.BackgroundColor = backColor;
                    }
                }
                if (!string.IsNullOrEmpty(customFrame.PenBorderClause))
                {
                    var borderBrush = WpfHelper.GetBrushFromMbPenString(customFrame.PenBorderClause, out var borderBrushWidth);
                    if ((borderBrush != null) && (borderBrushWidth > 0))
                    {
                        layoutFrameProperties.BorderColor = borderBrush;
                        layoutFrameProperties.BorderPenWidth = borderBrushWidth;
                    }
                }
                layoutFrameProperties.ZIndex = customFrame.ZIndex;
                layoutFrameProperties.Name = string.IsNullOrEmpty(customFrame.FrameName) ? string.Empty : customFrame.FrameName;

                // if either new location is NaN then force a new Location to be calculated and set it .. this is a hack
                if (double.IsNaN(layoutFrameProperties.X1) || double.IsNaN(layoutFrameProperties.Y1))
                {
                    UpdateNextNewFrameCoordinates(out var x, out var y);
                    layoutFrameProperties.X1 = x;
                    layoutFrameProperties.Y1 = y;
                }

                ((IFrame)newFrame).HostingDesignerItem = AddFrameEx((UserControl)newFrame, layoutFrameProperties, customFrame.PreserveAspect);

                // setting the active tool to Selection tool
                if (((IFrame)newFrame).HostingDesignerItem != null)
                {
                    // On success the tool goes back to the pointer; the controller hears about the
                    // frame whether or not it was placed, and exceptions are swallowed.
                    ResetToolDefaults();
                }
                Controller.NotifyFrameAdded(newFrame);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method creates a custom frame, but doesn't allow interactive frames.
        /// This is used primarily for add-ins wishing to initially populate the layoutpage
        /// or layout page prototype.
        /// </summary>
        /// <param name="customFrame"></param>
        /// <returns></returns>
        public ICustomFrameControl AddCustomFrameControl(IInternalAddInCustomFrame customFrame)
        {
            // LayoutPageScale is set before the frame is added. The new control is returned even
            // if adding failed; HostingDesignerItem is null in that case.
            var newFrame = new CustomFrameControl(Controller, customFrame, customFrame.FrameWidth, customFrame.FrameHeight) { LayoutPageScale = Scale };
            AddCustomFrame(newFrame, customFrame);
            return newFrame;
        }

        public IActivatableCustomFrameControl AddActivatableCustomFrameControl(IInternalAddInCustomFrame customFrame)
        {
            // Activatable variant, with the same return behaviour: check HostingDesignerItem to
            // tell whether it was placed.
            var newFrame = new ActivatableCustomFrameControl(Controller, customFrame, customFrame.FrameWidth, customFrame.FrameHeight) { LayoutPageScale = Scale };
            AddCustomFrame(newFrame, customFrame);
            return newFrame;
        }

        public bool AddNoAddinCustomFrame(string addinMbxFileName, string seriliazedFileName, string xpsFileName, LayoutFrameProperties layoutFrameProperties)
        {
            // All three file names and the properties are required; any missing one gives false.
            if (string.IsNullOrEmpty(addinMbxFileName) || string.IsNullOrEmpty(seriliazedFileName) || string.IsNullOrEmpty(xpsFileName) || layoutFrameProperties == null)
            {
                return false;
            }

            var customFrame = new NoAddInCustomFrame
            {
                AddinMBXFileName = addinMbxFileName,
                SeriliazedFileName = seriliazedFileName,
                XpsDocumentPath = xpsFileName,
                XCoord = layoutFrameProperties.X1,
                YCoord = layoutFrameProperties.Y1,
                FrameWidth = layoutFrameProperties.Width,
                FrameHeight = layoutFrameProperties.Height,
                FrameName = layoutFrameProperties.Name,
            };

            // brush clause and pen border clause are only kept when the custom frame is from a no-op addin,
            // because they aren't part of the addin API
            var brushClause = WpfHelper.WpfBrushToMapBasicBrush(layoutFrameProperties.ForegroundColor, layoutFrameProperties.BackgroundColor);
            // The colours and border are turned into clause strings and kept only when non-empty;
            // AddCustomFrame then parses them back into brushes.
            if (!string.IsNullOrEmpty(brushClause))
            {
                customFrame.BrushClause = brushClause;
            }
            var borderBrush = WpfHelper.WpfBrushToMapBasicPen(layoutFrameProperties.BorderPenWidth, layoutFrameProperties.BorderColor);
            if (!string.IsNullOrEmpty(borderBrush))
            {
                customFrame.PenBorderClause = borderBrush;
            }
            customFrame.ZIndex = layoutFrameProperties.ZIndex;

            // The inactive content is fetched before the control is built, and true is returned
            // once the add has been attempted.
            var inactiveContent = customFrame.GetInactiveContent();
            AddNoAddinCustomFrameControl(customFrame, inactiveContent);
            return true;
        }
        #endregion
    }
}
