using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The canvas of the legend and layout designers. Its children are DesignerItems placed at
    /// Canvas.Left/Top (WPF pixels, before Scale); it keeps the selection, the grid and the
    /// guidelines, and reports changes through DesignerCanvasChanged. With the pan and zoom tools
    /// a drag or click is reported (Panning, Zooming, ZoomingOnClick) for the page to act on; with
    /// the pointer a drag on the empty canvas selects the items it touches; in draw mode the mouse
    /// draws CanvasShape, reported as ShapeAdded when done.
    /// </summary>
    public class DesignerCanvas : Canvas, IDisposable
    {
        /// <summary>
        /// The mouse tool. The plain pointer (also called Select) is None.
        /// </summary>
        public enum Tool
        {
            None,
            Pointer = None,
            Select = None,
            Pan,
            ZoomIn,
            ZoomOut
        }

        private readonly List<GuidelineAdorner> _guidelines = new List<GuidelineAdorner>();
        private readonly Dictionary<DesignerItem, Point> _moveOrigins = new Dictionary<DesignerItem, Point>();
        private Color _gridlineColor = Colors.LightGray;
        private double _scale = 1.0;
        private bool _disposed;
        private RelayCommand _addHorizontalGuideLineCommand;
        private RelayCommand _addVerticalGuideLineCommand;
        private RelayCommand _showOrHideGuideLinesCommand;
        private RelayCommand _removeAllGuideLinesCommand;

        public DesignerCanvas()
        {
            Background = Brushes.White;
            SelectedItems = new ObservableCollection<ISelectable>();
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            AddHandler(DesignerItem.DesignerItemChangedEvent, new RoutedEventHandler(OnDesignerItemChanged));
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Raised for the items' events (moved, resized, double-clicked ...) and the canvas's own
        /// (selection, zoom).
        /// </summary>
        public event EventHandler<DesignerCanvasEventArgs> DesignerCanvasChanged;

        public ObservableCollection<ISelectable> SelectedItems { get; }

        /// <summary>
        /// Items are not placed left of or above this point.
        /// </summary>
        public Point MinCanvasCoord { get; set; }

        public void RaiseDesignerCanvasChangedEvent(DesignerCanvasEventType eventType, object source)
        {
            DesignerCanvasChanged?.Invoke(this, new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, source, eventType));
        }

        private void RaiseDesignerCanvasChangedEvent(DesignerCanvasEventArgs args)
        {
            DesignerCanvasChanged?.Invoke(this, args);
        }

        private void OnDesignerItemChanged(object sender, RoutedEventArgs e)
        {
            if (e is DesignerCanvasEventArgs args)
            {
                DesignerCanvasChanged?.Invoke(this, args);
            }
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseDesignerCanvasChangedEvent(DesignerCanvasEventType.SelectionChanged, this);
        }

        #region Items
        /// <summary>
        /// Adds newItem at position (snapped to the grid when trySnapToGrid and grid snapping are
        /// on), as the itemIndex'th child or, for -1, the last. Frame content learns its host.
        /// </summary>
        public virtual void AddDesignerItem(DesignerItem newItem, Point position, int itemIndex = -1, bool trySnapToGrid = true)
        {
            if (newItem == null)
            {
                return;
            }
            if (trySnapToGrid)
            {
                position = Grid.Snap(position);
            }
            SetInitialPosition(newItem, position);
            if (itemIndex >= 0 && itemIndex <= Children.Count)
            {
                Children.Insert(itemIndex, newItem);
            }
            else
            {
                Children.Add(newItem);
            }
            if (newItem.Content is IFrame frame)
            {
                frame.HostingDesignerItem = newItem;
            }
        }

        public void RemoveDesignerItem(DesignerItem item)
        {
            if (item == null)
            {
                return;
            }
            RemoveDesignerItemFromSelection(item);
            Children.Remove(item);
        }

        /// <summary>
        /// Takes the item off the canvas (it is not destroyed).
        /// </summary>
        public void RemoveItem(DesignerItem item)
        {
            RemoveDesignerItem(item);
        }

        /// <summary>
        /// Whether an item can be inserted at index: -1 (at the end) or 0 to the number of items.
        /// </summary>
        public bool ValidItemInsertionIndex(int index)
        {
            return index == -1 || (index >= 0 && index <= Children.Count);
        }

        /// <summary>
        /// The item element belongs to (element itself when it is one); null when none.
        /// </summary>
        public DesignerItem FindDesignerItem(DependencyObject element)
        {
            return element as DesignerItem ?? MiVisualTreeHelper.FindParent<DesignerItem>(element);
        }

        /// <summary>
        /// The selected items that match predicate, in selection order.
        /// </summary>
        public List<DesignerItem> GetSelectedItems(Func<DesignerItem, bool> predicate)
        {
            return SelectedItems.OfType<DesignerItem>().Where(predicate ?? (i => true)).ToList();
        }

        /// <summary>
        /// The box the item covers on the canvas, rotation included; false for a null item.
        /// </summary>
        public bool GetDesignerItemMBR(DesignerItem item, out Rect mbr)
        {
            mbr = Rect.Empty;
            if (item == null || !item.GetItemPixelSize(out double width, out double height))
            {
                return false;
            }
            GetItemPosition(item, out double x, out double y);
            mbr = new Rect(x, y, width, height);
            if (item.RotationAngle != 0)
            {
                var origin = item.RenderTransformOrigin;
                var rotation = new RotateTransform(item.RotationAngle, x + width * origin.X, y + height * origin.Y);
                mbr = rotation.TransformBounds(mbr);
            }
            return true;
        }

        public void SetItemLeft(DesignerItem item, double x)
        {
            GetItemPosition(item, out _, out double y);
            SetItemPosition(item, x, y);
        }

        public void SetItemTop(DesignerItem item, double y)
        {
            GetItemPosition(item, out double x, out _);
            SetItemPosition(item, x, y);
        }

        public void SetInitialPosition(DesignerItem item, Point position)
        {
            SetLeft(item, Math.Max(MinCanvasCoord.X, position.X));
            SetTop(item, Math.Max(MinCanvasCoord.Y, position.Y));
        }

        /// <summary>
        /// Moves item to (x, y); with notify it is reported as moved (ItemMoved, ItemMovedEnd).
        /// </summary>
        public void SetItemPosition(DesignerItem item, double x, double y, bool notify = false)
        {
            if (item == null)
            {
                return;
            }
            SetInitialPosition(item, new Point(x, y));
            InvalidateMeasure();
            if (notify)
            {
                item.RaiseChanged(DesignerCanvasEventType.ItemMoved);
                item.RaiseChanged(DesignerCanvasEventType.ItemMovedEnd);
            }
        }

        /// <summary>
        /// The item's top left corner; 0 where it was never placed.
        /// </summary>
        public void GetItemPosition(DesignerItem item, out double x, out double y)
        {
            x = GetLeft(item);
            y = GetTop(item);
            if (double.IsNaN(x))
            {
                x = 0;
            }
            if (double.IsNaN(y))
            {
                y = 0;
            }
        }

        private IEnumerable<DesignerItem> SelectedDesignerItems
        {
            get { return SelectedItems.OfType<DesignerItem>().ToList(); }
        }

        internal void BeginMoveSelection()
        {
            _moveOrigins.Clear();
            foreach (var item in SelectedDesignerItems)
            {
                GetItemPosition(item, out var x, out var y);
                _moveOrigins[item] = new Point(x, y);
            }
        }

        /// <summary>
        /// Places each selected item at its position when the move began plus offset, on the
        /// grid when snapping is on.
        /// </summary>
        internal void MoveSelection(Vector offset)
        {
            foreach (var origin in _moveOrigins)
            {
                SetInitialPosition(origin.Key, Grid.Snap(origin.Value + offset));
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// Moves the selection one step in the direction of the arrow keys held down: one pixel,
        /// or one grid step when snapping to the grid. False when no arrow key is down or nothing
        /// is selected.
        /// </summary>
        public bool MoveSelectedDesignerItems()
        {
            double step = SnapToGridEnabled ? GridSize : 1;
            double dx = (Keyboard.IsKeyDown(Key.Right) ? step : 0) - (Keyboard.IsKeyDown(Key.Left) ? step : 0);
            double dy = (Keyboard.IsKeyDown(Key.Down) ? step : 0) - (Keyboard.IsKeyDown(Key.Up) ? step : 0);
            var items = SelectedDesignerItems.ToList();
            if ((dx == 0 && dy == 0) || items.Count == 0)
            {
                return false;
            }
            RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType.Move, true);
            foreach (var item in items)
            {
                GetItemPosition(item, out var x, out var y);
                SetItemPosition(item, x + dx, y + dy, true);
            }
            return true;
        }
        #endregion

        #region Selection
        public void AddDesignerItemToSelection(DesignerItem item)
        {
            if (item == null || SelectedItems.Contains(item))
            {
                return;
            }
            item.IsSelected = true;
            SelectedItems.Add(item);
        }

        public void RemoveDesignerItemFromSelection(DesignerItem item)
        {
            if (item == null || !SelectedItems.Contains(item))
            {
                return;
            }
            item.IsSelected = false;
            SelectedItems.Remove(item);
        }

        /// <summary>
        /// Makes item the only selected item.
        /// </summary>
        public void SetDesignerItemSelection(DesignerItem item)
        {
            foreach (var other in SelectedDesignerItems.Where(i => i != item))
            {
                RemoveDesignerItemFromSelection(other);
            }
            AddDesignerItemToSelection(item);
        }

        public void ClearDesignerItemSelection()
        {
            foreach (var item in SelectedDesignerItems)
            {
                RemoveDesignerItemFromSelection(item);
            }
        }

        /// <summary>
        /// A click on the canvas itself, outside any item, clears the selection; with the pointer
        /// tool a drag from there selects the items it touches (marquee).
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.OriginalSource == this)
            {
                ClearDesignerItemSelection();
                if (CurrentTool == Tool.None && !DrawModeOn && CaptureMouse())
                {
                    _dragStart = e.GetPosition(this);
                    _marqueeing = true;
                    MarqueeSelectTool?.Invoke(this, true);
                }
            }
        }
        #endregion


        #region Undo announcements
        /// <summary>
        /// Announces that the selected items' properties are about to change (for undo): a
        /// FramePropertiesChanged per item, which the view answers by keeping the item's current
        /// properties, and with raiseCommittedEvents a FramePropertiesChangedBegin before and a
        /// FramePropertiesChangedEnd after, so they make one undo step.
        /// </summary>
        public void RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType propertyChangingType, bool raiseCommittedEvents = false)
        {
            RaisePropertyChangingEvents(SelectedDesignerItems, propertyChangingType, raiseCommittedEvents);
        }

        public void RaisePropertyChangingEvents(IEnumerable<DesignerItem> items, DesignerCanvasPropertyChangingType propertyChangingType, bool raiseCommittedEvents)
        {
            var changing = items.Where(i => i != null).ToList();
            if (changing.Count == 0)
            {
                return;
            }
            if (raiseCommittedEvents)
            {
                RaiseDesignerCanvasChangedEvent(new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, this, DesignerCanvasEventType.FramePropertiesChangedBegin) { PropertyChangingType = propertyChangingType });
            }
            foreach (var item in changing)
            {
                RaiseDesignerCanvasChangedEvent(new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, item, DesignerCanvasEventType.FramePropertiesChanged) { PropertyChangingType = propertyChangingType });
            }
            if (raiseCommittedEvents)
            {
                RaiseDesignerCanvasChangedEvent(new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, this, DesignerCanvasEventType.FramePropertiesChangedEnd) { PropertyChangingType = propertyChangingType });
            }
        }
        #endregion

        #region Alignment
        private static double ItemWidth(DesignerItem item)
        {
            item.GetItemPixelSize(out double width, out _);
            return width;
        }

        private static double ItemHeight(DesignerItem item)
        {
            item.GetItemPixelSize(out _, out double height);
            return height;
        }

        /// <summary>
        /// Where the item's left edge goes to put its left edge (Align*X) or top edge (Align*Y),
        /// right or bottom edge, or middle on line.
        /// </summary>
        public double AlignLeftItemXPosition(DesignerItem item, double line)
        {
            return line;
        }

        public double AlignRightItemXPosition(DesignerItem item, double line)
        {
            return line - ItemWidth(item);
        }

        public double AlignCenterItemXPosition(DesignerItem item, double line)
        {
            return line - ItemWidth(item) / 2;
        }

        public double AlignTopItemYPosition(DesignerItem item, double line)
        {
            return line;
        }

        public double AlignBottomItemYPosition(DesignerItem item, double line)
        {
            return line - ItemHeight(item);
        }

        public double AlignMiddleItemYPosition(DesignerItem item, double line)
        {
            return line - ItemHeight(item) / 2;
        }

        private List<Rect> SelectedItemBoxes(List<DesignerItem> items)
        {
            return items.Select(item =>
            {
                GetItemPosition(item, out double x, out double y);
                return new Rect(x, y, ItemWidth(item), ItemHeight(item));
            }).ToList();
        }

        /// <summary>
        /// Lines up the selected items (two or more) on each other: their left, right, top or
        /// bottom edges on the outermost one, their middles on the middle of the box round them.
        /// </summary>
        private void AlignSelection(SnapDirection direction)
        {
            var items = SelectedDesignerItems.ToList();
            if (items.Count < 2)
            {
                return;
            }
            double line = SnapRules.AlignmentLine(SelectedItemBoxes(items), direction);
            RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType.Frame, true);
            foreach (var item in items)
            {
                switch (direction)
                {
                    case SnapDirection.Left:
                        SetItemLeft(item, AlignLeftItemXPosition(item, line));
                        break;
                    case SnapDirection.Right:
                        SetItemLeft(item, AlignRightItemXPosition(item, line));
                        break;
                    case SnapDirection.Center:
                        SetItemLeft(item, AlignCenterItemXPosition(item, line));
                        break;
                    case SnapDirection.Top:
                        SetItemTop(item, AlignTopItemYPosition(item, line));
                        break;
                    case SnapDirection.Bottom:
                        SetItemTop(item, AlignBottomItemYPosition(item, line));
                        break;
                    case SnapDirection.Middle:
                        SetItemTop(item, AlignMiddleItemYPosition(item, line));
                        break;
                }
            }
        }

        public void SnapToLeftDesignerItem()
        {
            AlignSelection(SnapDirection.Left);
        }

        public void SnapToRightDesignerItem()
        {
            AlignSelection(SnapDirection.Right);
        }

        public void SnapToTopDesignerItem()
        {
            AlignSelection(SnapDirection.Top);
        }

        public void SnapToBottomDesignerItem()
        {
            AlignSelection(SnapDirection.Bottom);
        }

        /// <summary>
        /// Centres the selected items horizontally on a common vertical line.
        /// </summary>
        public void CenterAlongVertical()
        {
            AlignSelection(SnapDirection.Center);
        }

        /// <summary>
        /// Centres the selected items vertically on a common horizontal line.
        /// </summary>
        public void CenterAlongMiddle()
        {
            AlignSelection(SnapDirection.Middle);
        }

        /// <summary>
        /// The box round the selected items; empty when nothing is selected.
        /// </summary>
        public Rect GetSelectionBounds()
        {
            var bounds = Rect.Empty;
            foreach (var box in SelectedItemBoxes(SelectedDesignerItems.ToList()))
            {
                bounds.Union(box);
            }
            return bounds;
        }

        /// <summary>
        /// Spreads the selected items (two or more) evenly from from to to, left to right
        /// (horizontally) or top to bottom, with equal gaps between them.
        /// </summary>
        public void DistributeSelection(bool horizontally, double from, double to)
        {
            var items = SelectedDesignerItems.ToList();
            if (items.Count < 2)
            {
                return;
            }
            var boxes = SelectedItemBoxes(items);
            var starts = SnapRules.DistributeEvenly(
                boxes.Select(b => horizontally ? b.Left : b.Top).ToList(),
                boxes.Select(b => horizontally ? b.Width : b.Height).ToList(), from, to);
            RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType.Frame, true);
            for (int i = 0; i < items.Count; i++)
            {
                if (horizontally)
                {
                    SetItemLeft(items[i], starts[i]);
                }
                else
                {
                    SetItemTop(items[i], starts[i]);
                }
            }
        }
        #endregion

        #region Tools and drawing
        private RubberbandAdorner _rubberband;
        private ShapeDrawAdorner _shapePreview;
        private Point _dragStart;
        private bool _toolDragging;
        private bool _marqueeing;

        public Tool CurrentTool { get; set; }

        public bool IsPanMode => CurrentTool == Tool.Pan;

        public bool IsZoomMode => CurrentTool == Tool.ZoomIn || CurrentTool == Tool.ZoomOut;

        public Cursor PanCursor { get; set; }

        public Cursor ZoomInCursor { get; set; }

        public Cursor ZoomOutCursor { get; set; }

        /// <summary>
        /// Where the pan drag began (canvas coordinates).
        /// </summary>
        public Point PanStartPoint { get; private set; }

        /// <summary>
        /// Raised with true when a marquee selection begins and false when it ends.
        /// </summary>
        public event EventHandler<bool> MarqueeSelectTool;

        /// <summary>
        /// Raised when a shape drawn with the mouse is complete.
        /// </summary>
        public event ShapeAddedEventHandler ShapeAdded;

        /// <summary>
        /// The mouse draws CanvasShape.
        /// </summary>
        public bool DrawModeOn { get; set; }

        /// <summary>
        /// A shape is being drawn.
        /// </summary>
        public bool IsDrawing { get; set; }

        /// <summary>
        /// In draw mode a click places a symbol (the view does that) instead of drawing.
        /// </summary>
        public bool SymbolMode { get; set; }

        /// <summary>
        /// The shape the mouse draws in draw mode.
        /// </summary>
        public CanvasShape CanvasShape { get; set; }

        public bool IsCanvasPolylineDrawOperation()
        {
            return CanvasShape is CanvasPolylineShape;
        }

        /// <summary>
        /// Drops a polyline or polygon that is being drawn.
        /// </summary>
        public void RemovePolylineShapeBeingDrawn()
        {
            if (IsCanvasPolylineDrawOperation() && CanvasShape.IsDrawInProgress)
            {
                CancelDrawing();
            }
        }

        /// <summary>
        /// Drops the shape being drawn and ends a tool drag.
        /// </summary>
        public void CancelDrawing()
        {
            CanvasShape?.CancelDraw();
            RemoveAdorner(ref _shapePreview);
            RemoveAdorner(ref _rubberband);
            IsDrawing = false;
            _toolDragging = false;
            _marqueeing = false;
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        private bool DrawsShape => DrawModeOn && !SymbolMode && CanvasShape != null && CanvasShape.ShapeDrawOption == ShapeDrawOptions.DrawAndListen;

        /// <summary>
        /// A pan drag takes the left or the middle button, a zoom drag or click the left one.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            bool panButton = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Middle;
            if (!DrawsShape && ((IsPanMode && panButton) || (IsZoomMode && e.ChangedButton == MouseButton.Left)))
            {
                PanStartPoint = e.GetPosition(this);
                _dragStart = PanStartPoint;
                _toolDragging = true;
                CaptureMouse();
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (DrawsShape)
            {
                CanvasShape.OnDrawMouseDown(e.GetPosition(this), e.ClickCount);
                IsDrawing = true;
                if (_shapePreview == null)
                {
                    _shapePreview = new ShapeDrawAdorner(this);
                    AdornerLayer.GetAdornerLayer(this)?.Add(_shapePreview);
                }
                _shapePreview.InvalidateVisual();
                CaptureMouse();
                e.Handled = true;
            }
            else if (_toolDragging)
            {
                e.Handled = true;
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            var point = e.GetPosition(this);
            if (IsDrawing && CanvasShape != null)
            {
                CanvasShape.OnDrawMouseMove(point);
                _shapePreview?.InvalidateVisual();
                e.Handled = true;
            }
            else if (_toolDragging && IsMouseCaptured)
            {
                if (IsPanMode)
                {
                    RaiseDesignerCanvasChangedEvent(new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, this, DesignerCanvasEventType.Panning) { ClickedPoint = point });
                }
                else if (IsZoomMode)
                {
                    ShowRubberband(new Rect(_dragStart, point));
                }
                e.Handled = true;
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (IsDrawing && CanvasShape != null)
            {
                if (CanvasShape.OnDrawMouseUp(e.GetPosition(this)))
                {
                    var shape = CanvasShape;
                    CancelDrawing();
                    ShapeAdded?.Invoke(shape, EventArgs.Empty);
                }
                else if (!CanvasShape.IsDrawInProgress)
                {
                    CancelDrawing();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ends a pan or zoom drag; a zoom drag is reported with its rectangle (Zooming), a zoom
        /// click with its point (ZoomingOnClick).
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            if (!_toolDragging)
            {
                return;
            }
            var point = e.GetPosition(this);
            _toolDragging = false;
            ReleaseMouseCapture();
            RemoveAdorner(ref _rubberband);
            if (IsZoomMode)
            {
                var rect = new Rect(_dragStart, point);
                bool click = rect.Width < SystemParameters.MinimumHorizontalDragDistance && rect.Height < SystemParameters.MinimumVerticalDragDistance;
                RaiseDesignerCanvasChangedEvent(new DesignerCanvasEventArgs(DesignerItem.DesignerItemChangedEvent, this,
                    click ? DesignerCanvasEventType.ZoomingOnClick : DesignerCanvasEventType.Zooming) { ClickedPoint = point, ZoomRect = rect });
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_marqueeing && IsMouseCaptured)
            {
                ShowRubberband(new Rect(_dragStart, e.GetPosition(this)));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!_marqueeing)
            {
                return;
            }
            _marqueeing = false;
            ReleaseMouseCapture();
            RemoveAdorner(ref _rubberband);
            var rect = new Rect(_dragStart, e.GetPosition(this));
            if (rect.Width >= SystemParameters.MinimumHorizontalDragDistance || rect.Height >= SystemParameters.MinimumVerticalDragDistance)
            {
                foreach (var item in Children.OfType<DesignerItem>().Where(i => i.IsVisible))
                {
                    if (GetDesignerItemMBR(item, out Rect box) && box.IntersectsWith(rect))
                    {
                        AddDesignerItemToSelection(item);
                    }
                }
            }
            MarqueeSelectTool?.Invoke(this, false);
        }

        private void ShowRubberband(Rect rect)
        {
            if (_rubberband == null)
            {
                _rubberband = new RubberbandAdorner(this);
                AdornerLayer.GetAdornerLayer(this)?.Add(_rubberband);
            }
            _rubberband.Rect = rect;
        }

        private void RemoveAdorner<T>(ref T adorner) where T : Adorner
        {
            if (adorner != null)
            {
                AdornerLayer.GetAdornerLayer(this)?.Remove(adorner);
                adorner = null;
            }
        }

        /// <summary>
        /// The dashed rectangle of a zoom or marquee drag.
        /// </summary>
        private class RubberbandAdorner : Adorner
        {
            private static readonly Pen RubberbandPen = new Pen(Brushes.Gray, 1) { DashStyle = DashStyles.Dash };
            private Rect _rect;

            public RubberbandAdorner(UIElement canvas)
                : base(canvas)
            {
                IsHitTestVisible = false;
            }

            public Rect Rect
            {
                set
                {
                    _rect = value;
                    InvalidateVisual();
                }
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRectangle(null, RubberbandPen, _rect);
            }
        }

        /// <summary>
        /// The outline of the shape being drawn.
        /// </summary>
        private class ShapeDrawAdorner : Adorner
        {
            private readonly DesignerCanvas _canvas;

            public ShapeDrawAdorner(DesignerCanvas canvas)
                : base(canvas)
            {
                _canvas = canvas;
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var shape = _canvas.CanvasShape;
                if (shape == null || !shape.IsDrawInProgress)
                {
                    return;
                }
                var pen = new Pen(shape.Shape.Stroke ?? Brushes.Black, Math.Max(1, shape.Shape.StrokeThickness));
                drawingContext.DrawGeometry(null, pen, shape.GetDrawingGeometry());
            }
        }
        #endregion

        #region Zoom and size
        /// <summary>
        /// The zoom factor: 1 shows the canvas at 100%, 1.5 at 150%.
        /// </summary>
        public double Scale
        {
            get { return _scale; }
            set
            {
                if (value <= 0 || _scale.Equals(value))
                {
                    return;
                }
                _scale = value;
                LayoutTransform = new ScaleTransform(value, value);
                RaiseDesignerCanvasChangedEvent(DesignerCanvasEventType.ZoomLevelChanged, this);
            }
        }

        /// <summary>
        /// The canvas asks for room up to the right and bottom edges of its furthest items, so a
        /// scroll viewer around it scrolls to all of them.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var extent = new Size();
            var infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in InternalChildren)
            {
                if (child == null)
                {
                    continue;
                }
                child.Measure(infinite);
                double left = GetLeft(child);
                double top = GetTop(child);
                extent.Width = Math.Max(extent.Width, (double.IsNaN(left) ? 0 : left) + child.DesiredSize.Width);
                extent.Height = Math.Max(extent.Height, (double.IsNaN(top) ? 0 : top) + child.DesiredSize.Height);
            }
            return extent;
        }

        /// <summary>
        /// The part of the canvas that its scroll viewer shows, in canvas coordinates; the whole
        /// canvas when it is not scrolled.
        /// </summary>
        public void GetCanvasVisibleArea(ref Point topLeft, ref Point rightBottom)
        {
            var scrollViewer = MiVisualTreeHelper.FindParent<ScrollViewer>(this);
            if (scrollViewer != null && scrollViewer.ViewportWidth > 0 && scrollViewer.ViewportHeight > 0)
            {
                topLeft = scrollViewer.TranslatePoint(new Point(0, 0), this);
                rightBottom = scrollViewer.TranslatePoint(new Point(scrollViewer.ViewportWidth, scrollViewer.ViewportHeight), this);
            }
            else
            {
                topLeft = new Point(0, 0);
                rightBottom = new Point(ActualWidth, ActualHeight);
            }
        }
        #endregion

        #region Grid
        public DesignerGrid Grid { get; } = new DesignerGrid();

        public double GridSize
        {
            get { return Grid.Increment; }
            set
            {
                if (value <= 0)
                {
                    return;
                }
                Grid.Increment = value;
                InvalidateVisual();
            }
        }

        public bool SnapToGridEnabled
        {
            get { return Grid.SnapEnabled; }
            set { Grid.SnapEnabled = value; }
        }

        public Color GridlineColor
        {
            get { return _gridlineColor; }
            set
            {
                _gridlineColor = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Shows or hides the grid; a null snap leaves grid snapping as it is.
        /// </summary>
        public virtual void ShowGrid(bool show, bool? snap)
        {
            Grid.Display = show;
            if (snap.HasValue)
            {
                Grid.SnapEnabled = snap.Value;
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (!Grid.Display || Grid.Increment <= 0)
            {
                return;
            }
            var pen = new Pen(new SolidColorBrush(GridlineColor), 0.5);
            pen.Freeze();
            double width = ActualWidth;
            double height = ActualHeight;
            for (double x = Grid.Origin.X; x <= width; x += Grid.Increment)
            {
                dc.DrawLine(pen, new Point(x, 0), new Point(x, height));
            }
            for (double y = Grid.Origin.Y; y <= height; y += Grid.Increment)
            {
                dc.DrawLine(pen, new Point(0, y), new Point(width, y));
            }
        }
        #endregion

        #region Guidelines
        public Color GuidelineColor { get; set; } = Colors.Blue;

        public bool GuidelinesAreVisible { get; private set; } = true;

        /// <summary>
        /// Whether a guideline shows a marker at its ruler end.
        /// </summary>
        public virtual bool ShowGuidelineRuler
        {
            get { return true; }
        }

        public void AddHorizontalGuideline(Point point)
        {
            AddGuideline(new GuidelineAdorner(this, GuidelineOrientation.Horizontal, point.Y));
        }

        public void AddVerticalGuideline(Point point)
        {
            AddGuideline(new GuidelineAdorner(this, GuidelineOrientation.Vertical, point.X));
        }

        private void AddGuideline(GuidelineAdorner guideline)
        {
            guideline.Visibility = GuidelinesAreVisible ? Visibility.Visible : Visibility.Collapsed;
            _guidelines.Add(guideline);
            AdornerLayer.GetAdornerLayer(this)?.Add(guideline);
        }

        /// <summary>
        /// Guidelines added before the canvas had an adorner layer are shown once it has one.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
            {
                return;
            }
            foreach (var guideline in _guidelines.Where(g => VisualTreeHelper.GetParent(g) == null))
            {
                layer.Add(guideline);
            }
        }

        /// <summary>
        /// The canvas's guidelines.
        /// </summary>
        public GuidelineSet GuidelineSet => new GuidelineSet(_guidelines);

        public void ShowHideGuideLines(bool show)
        {
            ShowOrHideGuideLinesCommand.Execute(show);
        }

        public void RemoveAllGuideLines(object parameter = null)
        {
            var layer = AdornerLayer.GetAdornerLayer(this);
            foreach (var guideline in _guidelines)
            {
                layer?.Remove(guideline);
            }
            _guidelines.Clear();
        }

        /// <summary>
        /// A new guideline goes through the point given as the command parameter, or through
        /// the middle of the visible part of the canvas.
        /// </summary>
        private Point NewGuidelinePoint(object parameter)
        {
            if (parameter is Point point)
            {
                return point;
            }
            var topLeft = new Point();
            var rightBottom = new Point();
            GetCanvasVisibleArea(ref topLeft, ref rightBottom);
            return new Point((topLeft.X + rightBottom.X) / 2, (topLeft.Y + rightBottom.Y) / 2);
        }

        public RelayCommand AddHoritontalGuideLineCommand
        {
            get
            {
                return _addHorizontalGuideLineCommand ?? (_addHorizontalGuideLineCommand = new RelayCommand(
                    o => AddHorizontalGuideline(NewGuidelinePoint(o)), o => GuidelinesAreVisible));
            }
        }

        public RelayCommand AddVerticalGuideLineCommand
        {
            get
            {
                return _addVerticalGuideLineCommand ?? (_addVerticalGuideLineCommand = new RelayCommand(
                    o => AddVerticalGuideline(NewGuidelinePoint(o)), o => GuidelinesAreVisible));
            }
        }

        /// <summary>
        /// The parameter says whether to show (true) or hide (false) the guidelines; any other
        /// parameter toggles them.
        /// </summary>
        public RelayCommand ShowOrHideGuideLinesCommand
        {
            get
            {
                return _showOrHideGuideLinesCommand ?? (_showOrHideGuideLinesCommand = new RelayCommand(o =>
                {
                    GuidelinesAreVisible = o is bool show ? show : !GuidelinesAreVisible;
                    foreach (var guideline in _guidelines)
                    {
                        guideline.Visibility = GuidelinesAreVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                }));
            }
        }

        public RelayCommand RemoveAllGuideLinesCommand
        {
            get
            {
                return _removeAllGuideLinesCommand ?? (_removeAllGuideLinesCommand = new RelayCommand(
                    o => RemoveAllGuideLines(), o => _guidelines.Count > 0));
            }
        }

        private List<double> GuidelinePositions(GuidelineOrientation orientation)
        {
            return _guidelines.Where(g => g.Orientation == orientation).Select(g => g.ReferencePosition).ToList();
        }

        /// <summary>
        /// Selected items can snap to horizontal guidelines (top and bottom snaps) when there are
        /// some and they are shown.
        /// </summary>
        public bool CanSnapToHorizGuideline(object parameter)
        {
            return GuidelinesAreVisible && SelectedItems.Count > 0 && GuidelinePositions(GuidelineOrientation.Horizontal).Count > 0;
        }

        public bool CanSnapToVertGuideline(object parameter)
        {
            return GuidelinesAreVisible && SelectedItems.Count > 0 && GuidelinePositions(GuidelineOrientation.Vertical).Count > 0;
        }

        public void SnapToLeftGuideline()
        {
            SnapSelectionToGuidelines(SnapDirection.Left);
        }

        public void SnapToRightGuideline()
        {
            SnapSelectionToGuidelines(SnapDirection.Right);
        }

        public void SnapToTopGuideline()
        {
            SnapSelectionToGuidelines(SnapDirection.Top);
        }

        public void SnapToBottomGuideline()
        {
            SnapSelectionToGuidelines(SnapDirection.Bottom);
        }

        /// <summary>
        /// Puts the given edge of each selected item on the guideline nearest to that edge.
        /// </summary>
        private void SnapSelectionToGuidelines(SnapDirection direction)
        {
            bool horizontal = direction == SnapDirection.Top || direction == SnapDirection.Bottom;
            var lines = GuidelinePositions(horizontal ? GuidelineOrientation.Horizontal : GuidelineOrientation.Vertical);
            if (!GuidelinesAreVisible || lines.Count == 0)
            {
                return;
            }
            foreach (var item in SelectedDesignerItems)
            {
                GetItemPosition(item, out var x, out var y);
                if (horizontal)
                {
                    y = SnapRules.SnapToNearestLine(lines, y, item.ActualHeight, direction);
                }
                else
                {
                    x = SnapRules.SnapToNearestLine(lines, x, item.ActualWidth, direction);
                }
                SetItemPosition(item, x, y, true);
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (disposing)
            {
                RemoveAllGuideLines();
                SelectedItems.CollectionChanged -= OnSelectedItemsChanged;
                RemoveHandler(DesignerItem.DesignerItemChangedEvent, new RoutedEventHandler(OnDesignerItemChanged));
                Loaded -= OnLoaded;
            }
        }
        #endregion
    }
}
