/*
 * Defines the page-based layout canvas: page size and margins, drawing of the paper, margin box
 * and grid, and mouse handling that creates empty frames and text frames through an
 * ILayoutController. The constructor sets an 8.5 by 11 inch page with quarter-inch margins before
 * any margin check needs the page size. Empty-frame creation is a three-event sequence. Left
 * button down records a start point, mouse move draws an adorner while the button is held, and
 * left button up builds the frame and leaves the mode. Cursor changes go through OverrideCursor,
 * which holds a pending cursor while the pointer is outside the canvas and applies it on re-entry.
 * Coordinates are converted from WPF pixels to inches before they reach the controller.
 */
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.UndoRedo;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using mibase;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutCanvas : DesignerCanvas, INotifyPropertyChanged
    {
        #region canvas


        /// <summary>
        /// Used for both X and Y of MinCanvasCoord, but only once a controller is set.
        /// </summary>
        public const double MinCoordWpf = -9600;//WPF device independent pixels. -9600 is the minimum allowable value of MM layout coordinates in inches.

        #region bindable properties
        private double _pageWidth;
        private double _pageHeight;

        /// <summary>
        /// Margins are kept valid against the current page size by the PageMargin setter.
        /// </summary>
        private Thickness _pageMargin;

        /// <summary>
        /// Size of the page canvas.
        /// </summary>
        public double PageWidth
        {
            get { return _pageWidth; }
            set
            {
                // Setting a value equal to the current one is ignored, so no change notification
                // is raised.
                if (WpfHelper.DoublesEqual(_pageWidth, value))
                {
                    return;
                }

                // Zero or negative sizes throw rather than being clamped.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Page width must be greater than 0");
                }

                _pageWidth = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Size of the page canvas.
        /// </summary>
        public double PageHeight
        {
            get { return _pageHeight; }
            set
            {
                if (WpfHelper.DoublesEqual(_pageHeight, value))
                {
                    return;
                }

                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Page height must be greater than 0");
                }

                _pageHeight = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Side margins for page data.
        /// </summary>
        public Thickness PageMargin
        {
            get { return _pageMargin; }
            set
            {
                // Thickness compares by value, so assigning identical margins raises no
                // notification.
                if (_pageMargin == value)
                {
                    return;
                }

                _pageMargin = value;
                // Each side outside 0 to the page dimension is reset to 0 on its own. Margins set
                // while PageWidth or PageHeight is still 0 would therefore lose any positive
                // value.
                if (_pageMargin.Left < 0 || _pageMargin.Left > PageWidth)
                {
                    _pageMargin.Left = 0;
                }
                if (_pageMargin.Top < 0 || _pageMargin.Top > PageHeight)
                {
                    _pageMargin.Top = 0;
                }

                if (_pageMargin.Right < 0 || _pageMargin.Right > PageWidth)
                {
                    _pageMargin.Right = 0;
                }

                if (_pageMargin.Bottom < 0 || _pageMargin.Bottom > PageHeight)
                {
                    _pageMargin.Bottom = 0;
                }

                // If the opposite sides together leave no usable width, both are cleared. Example:
                // page width 800, Left 500, Right 400. Each side passes the first check, but 900
                // >= 800, so both become 0.
                if (_pageMargin.Left + _pageMargin.Right >= PageWidth)
                {
                    _pageMargin.Left = _pageMargin.Right = 0;
                }

                if (_pageMargin.Top + _pageMargin.Bottom >= PageHeight)
                {
                    _pageMargin.Top = _pageMargin.Bottom = 0;
                }

                NotifyPropertyChanged();
            }
        }
        #endregion
        /// <summary>
        /// Page size is assigned before PageMargin, because the margin setter validates against the
        /// page size.
        /// </summary>
        public LayoutCanvas(ILayoutController controller)
        {
            // Assigning the controller here already sets MinCanvasCoord; the later call repeats
            // that step.
            Controller = controller;
            PageWidth = WpfHelper.InchesToWpfPixels(8.5);
            PageHeight = WpfHelper.InchesToWpfPixels(11);
            PageMargin = new Thickness(WpfHelper.InchesToWpfPixels(0.25));
            RequestBringIntoView += OnRequestBringIntoView;
            SetMinCanvasCoord();
        }
        void SetMinCanvasCoord()
        {
            if (_controller != null)
            {
                MinCanvasCoord = new Point(MinCoordWpf, MinCoordWpf);
            }
        }

        private ILayoutController _controller;

        /// <summary>
        /// Can be assigned once. Changing a non-null controller to any other value, null included,
        /// throws ArgumentException.
        /// </summary>
        public ILayoutController Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                if (value == _controller)
                {
                    return;
                }

                if (_controller != null)
                {
                    throw new System.ArgumentException("Can't change Controller");
                }

                _controller = value;
                // The negative minimum coordinate is enabled only when a controller exists.
                SetMinCanvasCoord();
            }
        }
        /// <summary>
        /// Guards Dispose so the handler removal and the base dispose run at most once.
        /// </summary>
        private bool _disposedLayoutCanvas;
        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        ~LayoutCanvas()
        {
            Dispose(false);
        }
        /// <summary>
        /// The controller reference is released only on explicit disposal. The event unsubscription
        /// and the base dispose also run from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedLayoutCanvas)
            {
                if (disposing)
                {
                    _controller = null;
                }

                RequestBringIntoView -= OnRequestBringIntoView;
                _disposedLayoutCanvas = true;
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Handle RequestBringIntoView events that have been raised in this element tree.
        /// </summary>
        /// <param name="sender">Source of event.</param>
        /// <param name="requestBringIntoViewEventArgs">Event args.</param>
        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs requestBringIntoViewEventArgs)
        {
            // Bring-into-view requests from descendants are routed to MakeVisible, which scrolls
            // the canvas. Non-visual targets and empty rectangles are ignored.
            var visual = requestBringIntoViewEventArgs.TargetObject as Visual;
            if (visual != null)
            {
                if (!requestBringIntoViewEventArgs.TargetRect.IsEmpty)
                {
                    MakeVisible(visual, requestBringIntoViewEventArgs.TargetRect);
                }
            }
        }
        /// <summary>
        /// Width between the left and right margins; the Center guide line and the grid use it.
        /// </summary>
        private double UsablePageWidth
        {
            get { return PageWidth - PageMargin.Left - PageMargin.Right; }
        }
        private double UsablePageHeight
        {
            get { return PageHeight - PageMargin.Top - PageMargin.Bottom; }
        }
        #region Empty Frame mode

        /// <summary>
        /// Canvas point where the drag for a new empty frame began; null when no drag is in
        /// progress.
        /// </summary>
        private Point? EmptyFrameStartPoint { get; set; }

        private bool _addingNewEmptyFrame;

        /// <summary>
        /// Turning the mode on shows a cross cursor. Turning it off restores the default cursor and
        /// abandons any drag in progress.
        /// </summary>
        public bool AddingNewEmptyFrame
        {
            get
            {
                return _addingNewEmptyFrame;
            }
            set
            {
                _addingNewEmptyFrame = value;
                if (_addingNewEmptyFrame)
                {
                    OverrideCursor = Cursors.Cross;
                }
                else
                {
                    ResetDefaultCursor();
                    EmptyFrameStartPoint = null;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // While a TextBox has keyboard focus, button release is left alone and no frame is
            // completed.
            if (Keyboard.FocusedElement is TextBox)
            {
                return;
            }
            base.OnPreviewMouseLeftButtonUp(e);
            // The frame is completed only if the base handler and the frame controls did not
            // consume the release.
            if (e.Handled == false && AddingNewEmptyFrame)
            {
                CompleteNewEmptyFrame(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Always leaves empty-frame mode, even when AddNewEmptyFrame creates nothing because there
        /// is no start point.
        /// </summary>
        public void CompleteNewEmptyFrame(Point? endPoint)
        {
            AddNewEmptyFrame(EmptyFrameStartPoint, endPoint);
            AddingNewEmptyFrame = false;
        }

        private void AddNewEmptyFrame(Point? startPoint, Point? endPoint)
        {
            // Nothing is created without a controller or without both drag points.
            if (Controller == null || !startPoint.HasValue || !endPoint.HasValue)
            {
                return;
            }

            double minSize = WpfHelper.GetWpfDeviceIndPixel;
            // Building the Rect from two points gives positive width and height whatever the drag
            // direction.
            var rect = new Rect(startPoint.Value, endPoint.Value);
            // A zero-size drag becomes one device-independent pixel, and any other size is raised
            // to at least 5. Example: a drag from (10,10) to (12,40) gives width 5 and height 30.
            rect.Width = WpfHelper.PixelsEqual(rect.Width, 0) ? minSize : Math.Max(5, rect.Width);
            rect.Height = WpfHelper.PixelsEqual(rect.Height, 0) ? minSize : Math.Max(5, rect.Height);

            // The frame is created by a layout command string run through the controller. Corners
            // are in inches with 4 decimals, and the frame is named with the localized default
            // text.
            Controller.RunMapBasicCommand(string.Format("Set Coordsys Layout Units \"in\" Create Frame ({0},{1}) ({2}, {3}) Name \"{4}\" ",
                WpfHelper.DoubleToMbString(WpfHelper.WpfPixelsToInches(rect.Left), 4),
                WpfHelper.DoubleToMbString(WpfHelper.WpfPixelsToInches(rect.Top), 4),
                WpfHelper.DoubleToMbString(WpfHelper.WpfPixelsToInches(rect.Right), 4),
                WpfHelper.DoubleToMbString(WpfHelper.WpfPixelsToInches(rect.Bottom), 4),
                Resource.Layout_EmptyFrame_DefaultText)
                );
            // Selects the single most recently added item on the current page, which is the new
            // frame.
            Controller.SelectLastNItems(1, Controller.GetCurrentPageIndex());
        }
        #endregion
        #region Event Handlers


        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (e.Handled == false)
            {
                // Moving with the left button up cancels the pending drag start, so a frame begins
                // only with a press and drag.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    EmptyFrameStartPoint = null;
                }
                if (AddingNewEmptyFrame)
                {
                    if (EmptyFrameStartPoint != null)
                    {
                        // Adds a NewFrameAdorner on each handled move while dragging; a canvas
                        // without an adorner layer shows no preview.
                        var layer = AdornerLayer.GetAdornerLayer(this);
                        if (layer != null)
                        {
                            layer.Add(new NewFrameAdorner(this, EmptyFrameStartPoint));
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set by OnPreviewMouseDown. A mouse-up that arrives without a preceding mouse-down on
        /// this canvas is marked handled in OnPreviewMouseUp.
        /// </summary>
        protected bool UserMouseDown { get; set; }
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            if (!UserMouseDown)
            {
                e.Handled = true;
                return;
            }
            UserMouseDown = false;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            UserMouseDown = true;
            // The DesignerItem containing the clicked element, or null when the click is on empty
            // canvas.
            var designerItem = MiVisualTreeHelper.FindParent<DesignerItem>(e.OriginalSource as Visual);
            // Alt counts as held whenever its bit is set in the current modifiers.
            var isAltDown = (Keyboard.Modifiers & ModifierKeys.Alt) > 0;

            //We need to unselect the frames in the layout view as soon as we click on the mouse.
            //Otherwise a text frame does not get selected as soon as we do a single mouse click over it.
            if (designerItem != null && designerItem.IsDragDisabled == false)
            {
                // Outside zoom and pan modes, or with Alt held, pressing on a draggable item
                // deactivates all frames through the controller.
                if ((!IsZoomMode && !IsPanMode) || isAltDown)
                {
                    Controller.MakeAllInactive(null);
                }
            }
            // Alt plus left-click on an item runs a fixed menu command, only when NewUx is set.
            if (e.LeftButton == MouseButtonState.Pressed && isAltDown && designerItem != null)
            {
                if (RunTimeConditionalCodeInfo.NewUx)
                {
                    Controller.RunMapBasicCommand("run menu command 3204", true, false);
                }
            }
            // An I-beam cursor means text placement. Clicking anywhere hit-testable on the canvas
            // creates a text frame at that point, in inches.
            if (e.LeftButton == MouseButtonState.Pressed && OverrideCursor == Cursors.IBeam)
            {
                Point position = e.GetPosition(this);
                if (VisualTreeHelper.HitTest(this, position) != null)
                {
                    // Creation is wrapped in a frame change group of type Add. The group is closed
                    // whether or not a frame was returned.
                    Controller?.BeginFrameChangeGroup(DesignerCanvasPropertyChangingType.Add);
                    double x = WpfHelper.WpfPixelsToInches(position.X);
                    double y = WpfHelper.WpfPixelsToInches(position.Y);
                    var newTextFrame = Controller?.AddTextFrame(UIntPtr.Zero, x, y);

                    // The new frame opens in edit mode, the click is consumed, and the cursor
                    // returns to default, so a second click does not add another frame.
                    if (newTextFrame != null)
                    {
                        newTextFrame.IsAdding = true;
                        newTextFrame.IsInEditMode = true;
                        e.Handled = true;
                        ResetDefaultCursor();
                    }
                    Controller?.EndFrameChangeGroup(false);
                }
            }
            // Under NewUx, the controller is notified of left-button presses on frames.
            if (e.LeftButton == MouseButtonState.Pressed && designerItem != null && mibase.RunTimeConditionalCodeInfo.NewUx)
            {
                if (designerItem.Content is IFrame frame)
                {
                    Controller?.NotifyFrameMouseDown(frame);
                }
            }
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (e.Handled == false)
            {
                var source = e.Source as DesignerItem;
                var frame = source?.Content as IFrame;
                // The frame under the click gets the press first and may handle it.
                frame?.OnFrameControlPreviewMouseLeftButtonDown(e);

                // Only a press left unhandled by the frame starts an empty-frame drag.
                if (e.Handled == false && AddingNewEmptyFrame)
                {
                    EmptyFrameStartPoint = e.GetPosition(this);
                    e.Handled = true;
                }
            }
        }
        #endregion
        #region Drawing
        private readonly SolidColorBrush _paperBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Dotted gray outline that marks the usable area inside the page margins.
        /// </summary>
        private readonly Pen _marginsPen = new Pen(new SolidColorBrush(Colors.LightSlateGray), 1) { DashStyle = DashStyles.Dot };
        /// <summary>
        /// Fills the whole page white, then outlines the margin rectangle.
        /// </summary>
        private void DrawPaper(DrawingContext dc)
        {
            // Draw Paper
            var paperRect = new Rect(0, 0, PageWidth, PageHeight);
            dc.DrawRectangle(_paperBrush, null, paperRect);

            // Draw Margins
            var marginsRect = new Rect(PageMargin.Left, PageMargin.Top,
                UsablePageWidth, UsablePageHeight);
            dc.DrawRectangle(null, _marginsPen, marginsRect);
        }
        #endregion
        #region grid

        /// <summary>
        /// Paints the grid brush over the usable area only. The tile is anchored at the top-left
        /// margin corner, so grid lines start at the margin rather than at the page edge.
        /// </summary>
        private void DrawGrid(DrawingContext dc)
        {
            // Nothing is drawn when there is no grid, the grid is hidden, or no brush can be
            // found.
            if ((Grid == null) || (!Grid.Display) || (!VerifyGridBrush()))
            {
                return;
            }

            Grid.Origin = new Point(PageMargin.Left, PageMargin.Top);  //Grid starts at top left of usable area
            //Grid pattern is confined to usable area between margins
            var gridMaskRect = new Rect(PageMargin.Left, PageMargin.Top,
                UsablePageWidth, UsablePageHeight);
            // Each brush tile is Grid.Increment pixels square, so one tile equals one grid cell.
            _gridBrush.Viewport = new Rect(PageMargin.Left, PageMargin.Top,
                 Grid.Increment, Grid.Increment);
            dc.DrawRectangle(_gridBrush, null, gridMaskRect);
        }
        /// <summary>
        /// Grid tile brush. It is set through GridBrush or loaded on demand by VerifyGridBrush.
        /// </summary>
        private DrawingBrush _gridBrush;

        public DrawingBrush GridBrush
        {
            get { return _gridBrush; }
            set
            {
                if (Equals(_gridBrush, value))
                {
                    return;
                }

                _gridBrush = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Loads the brush once from the resources of the nearest LayoutControl ancestor, then
        /// keeps using the cached brush. Returns false when no ancestor or resource is found.
        /// </summary>
        private bool VerifyGridBrush()
        {
            if (_gridBrush == null)
            {
                var control = MiVisualTreeHelper.FindParent<LayoutControl>(this);
                if (control == null)
                {
                    return false;
                }

                _gridBrush = (DrawingBrush)control.Resources["GridBrush"];
                if (_gridBrush == null)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Drawing order matters: the paper is drawn first, so the grid stays visible on top of the
        /// white fill.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            DrawPaper(dc);
            DrawGrid(dc);
        }
        /// <summary>
        /// A null snap leaves grid snapping unchanged. The canvas is redrawn and laid out again
        /// right away.
        /// </summary>
        public override void ShowGrid(bool show, bool? snap)
        {
            Grid.Display = show;
            if (snap != null)
            {
                Grid.SnapEnabled = (bool)snap;
            }
            InvalidateVisual();
            UpdateLayout();
        }
        #endregion
        #region IInputElement
        public override bool ShowGuidelineRuler
        {
            get { return false; } // The horizontal and Vertical ruler controls need to be drawn but the guidlines are handled differently fo legend vs layout
        }
        #endregion
        #region mousecursor

        /// <summary>
        /// Restore the mouse cursor to the default.
        /// </summary>
        private void RestoreOverrideCursor()
        {
            // Only a saved cursor is reapplied; a null saved cursor leaves the global cursor as it
            // is.
            if (_savedOverrideCursor != null)
            {
                OverrideCursor = _savedOverrideCursor;
            }
        }

        /// <summary>
        /// Reads the application-wide Mouse.OverrideCursor. Writes take effect at once only while
        /// the pointer is over the canvas. Otherwise they are saved and applied by
        /// RestoreOverrideCursor on mouse enter.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "value")]
        public Cursor OverrideCursor
        {
            get { return Mouse.OverrideCursor; }
            set
            {
                if (IsMouseOver)
                {
                    Mouse.OverrideCursor = value;
                }
                else
                {
                    _savedOverrideCursor = value;
                }
            }
        }
        /// <summary>
        /// Cursor to set when in the view.
        /// </summary>
        private Cursor _savedOverrideCursor;

        /// <summary>
        /// Save the mouse cursor.
        /// </summary>
        public void SaveOverrideCursor()
        {
            // Stores the current global cursor on leave. The global override is cleared only when
            // the pointer is no longer over the canvas, so other controls show their own cursors.
            if (OverrideCursor != null)
            {
                _savedOverrideCursor = OverrideCursor;
                if (!IsMouseOver)
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Re-set the mouse cursor to the system default.
        /// </summary>
        public void ResetDefaultCursor()
        {
            // Clears both the global override and the saved cursor, so re-entering the canvas does
            // not bring back an old cursor.
            Mouse.OverrideCursor = null;
            _savedOverrideCursor = null;
        }
        #endregion
        #region General Event Handlers

        /// <summary>
        /// Leaving saves and clears the canvas cursor, and entering restores it.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            SaveOverrideCursor();
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            RestoreOverrideCursor();
        }
        #endregion

        #region IMiLayoutCanvas
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Rebuilds a guideline from a GuidelineAdorner's orientation and reference position; other
        /// adorners are ignored.
        /// </summary>
        public void RecreateGuideline(Adorner adorner)
        {
            if (adorner is GuidelineAdorner guideline)
            {
                // Horizontal guidelines use the reference as Y, and vertical ones use it as X; the
                // other coordinate is 0.
                if (guideline.Orientation == GuidelineOrientation.Horizontal)
                {
                    AddHorizontalGuideline(new Point(0, guideline.ReferencePosition));
                }
                else
                {
                    AddVerticalGuideline(new Point(guideline.ReferencePosition, 0));
                }
            }
        }
        /// <summary>
        /// Subscribed for each added item. Only rotation changes on frames that can rotate raise
        /// FrameAngleChanged.
        /// </summary>
        private void DesignerItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DesignerItem.RotationAngle))
            {
                var designerItem = sender as DesignerItem;
                if (designerItem?.Content is IFrame frame && frame.CanRotate)
                {
                    OnFrameAngleChanged(designerItem);
                }
            }
        }
        public event EventHandler<DesignerItem> FrameAngleChanged;
        protected virtual void OnFrameAngleChanged(DesignerItem item)
        {
            FrameAngleChanged?.Invoke(this, item);
        }
        public void RaiseCoreChanged()
        {
            RaiseDesignerCanvasChangedEvent(DesignerCanvasEventType.CoreChanged, this);
        }
        /// <summary>
        /// Takes every TextFrameControl hosted in a DesignerItem out of edit mode; other content is
        /// skipped.
        /// </summary>
        public void CancelEdits()
        {
            foreach (var frame in from designerItem in Children.OfType<DesignerItem>() select designerItem.Content into frame where frame is TextFrameControl select frame as TextFrameControl)
            {
                frame.IsInEditMode = false;
            }
        }

        /// <summary>
        /// Finishes a polyline or polygon that is still being drawn, when the shape's interrupt
        /// handling reports it should end.
        /// </summary>
        public void OnLayoutPrintingOrExporting()
        {
            //cancel a polyline or polygon if it is being edited
            if (CanvasShape != null && CanvasShape.HandleInterruptedShapeDrawOperation(this))
            {
                CanvasShape.EndShapeDraw(this);
            }
        }

        /// <summary>
        /// Gets the item's canvas position and converts it to inches. Returns false, with both
        /// outputs 0, for a null item.
        /// </summary>
        public bool GetDesignerItemPosition(DesignerItem designerItem, out double x, out double y)
        {
            x = 0;
            y = 0;

            var ret = false;
            if (designerItem != null)
            {
                GetItemPosition(designerItem, out x, out y);
                x = WpfHelper.WpfPixelsToInches(x);
                y = WpfHelper.WpfPixelsToInches(y);
                ret = true;
            }

            return ret;
        }
        #endregion
        #endregion
    }
}
