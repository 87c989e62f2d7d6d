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
    /// guidelines, and reports changes through DesignerCanvasChanged.
    /// </summary>
    public class DesignerCanvas : Canvas, IDisposable
    {
        public enum Tool
        {
            None,
            Pointer,
            Select,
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
        /// A click on the canvas itself, outside any item, clears the selection.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.OriginalSource == this)
            {
                ClearDesignerItemSelection();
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

        public void RemoveAllGuideLines()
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
