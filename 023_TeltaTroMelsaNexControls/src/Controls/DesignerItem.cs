using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// An item on a designer canvas; its Content is the frame (a legend, a title, a layout frame).
    /// A click selects it (Ctrl or Shift adds to or removes from the selection), a drag moves the
    /// selection, the grip at the bottom right corner of a selected item resizes it (keeping
    /// AspectRatio, height over width, when it has one). What happens is raised as
    /// DesignerItemChangedEvent, which the canvas hands on as DesignerCanvasChanged; a move or
    /// resize is first announced for undo (FramePropertiesChangedBegin ... End). The item also
    /// keeps the frame's name and rotation, and draws the frame's border outside it
    /// (BorderMargin, the negative of the border thickness).
    /// </summary>
    public class DesignerItem : ContentControl, ISelectable, INotifyPropertyChanged
    {
        public static readonly RoutedEvent DesignerItemChangedEvent = EventManager.RegisterRoutedEvent(
            "DesignerItemChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DesignerItem));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(DesignerItem),
            new FrameworkPropertyMetadata(false, (d, e) => ((DesignerItem)d).OnSelectionOrResizingChanged(nameof(IsSelected))));

        public static readonly DependencyProperty EnableResizingProperty = DependencyProperty.Register(
            nameof(EnableResizing), typeof(bool), typeof(DesignerItem),
            new FrameworkPropertyMetadata(true, (d, e) => ((DesignerItem)d).OnSelectionOrResizingChanged(nameof(EnableResizing))));

        private const string TemplateXaml =
            "<ControlTemplate TargetType='ContentControl' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Grid DataContext='{Binding RelativeSource={RelativeSource TemplatedParent}}'>" +
            "<Border x:Name='PART_Border' Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}'>" +
            "<ContentPresenter />" +
            "</Border>" +
            "<Rectangle x:Name='PART_Selection' Stroke='DodgerBlue' StrokeThickness='1' StrokeDashArray='3 2' IsHitTestVisible='False' Visibility='Collapsed' />" +
            "<Thumb x:Name='PART_ResizeThumb' Width='8' Height='8' HorizontalAlignment='Right' VerticalAlignment='Bottom' Cursor='SizeNWSE' Visibility='Collapsed' />" +
            "</Grid>" +
            "</ControlTemplate>";

        public static readonly DependencyProperty RotationAngleProperty = DependencyProperty.Register(
            nameof(RotationAngle), typeof(double), typeof(DesignerItem),
            new FrameworkPropertyMetadata(0d, (d, e) => ((DesignerItem)d).OnRotationAngleChanged()));

        public static readonly DependencyProperty BorderMarginProperty = DependencyProperty.Register(
            nameof(BorderMargin), typeof(double), typeof(DesignerItem),
            new FrameworkPropertyMetadata(0d, (d, e) => ((DesignerItem)d).ApplyBorder()));

        private static ControlTemplate _template;
        private Border _border;
        private bool _borderShown = true;
        private bool _dragDisabled;
        private Size _savedSize;
        private Rectangle _selectionFrame;
        private Thumb _resizeThumb;
        private Size _sizeBeforeResize;
        private Point _dragStart;
        private bool _dragging;

        public DesignerItem()
        {
            if (_template == null)
            {
                _template = (ControlTemplate)XamlReader.Parse(TemplateXaml);
            }
            Template = _template;
            Background = Brushes.Transparent;
            MinWidth = 5;
            MinHeight = 5;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// An item whose drag is disabled (an active frame) is selected by a click but not moved;
        /// its content gets the mouse. It stays false for an item that cannot disable its drag.
        /// </summary>
        public bool IsDragDisabled
        {
            get { return _dragDisabled; }
            set { _dragDisabled = value && CanDisableDrag; }
        }

        /// <summary>
        /// Whether the content may take over the mouse (false for empty frames).
        /// </summary>
        public bool CanDisableDrag { get; set; } = true;

        /// <summary>
        /// Height over width, kept when the item is resized; null for a free size.
        /// </summary>
        public double? AspectRatio { get; set; }

        /// <summary>
        /// The frame's name.
        /// </summary>
        public string ItemName { get; set; } = string.Empty;

        /// <summary>
        /// The rotation in degrees, about RenderTransformOrigin.
        /// </summary>
        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        /// <summary>
        /// The margin of the drawn border: the negative of its thickness puts the border outside
        /// the frame.
        /// </summary>
        public double BorderMargin
        {
            get { return (double)GetValue(BorderMarginProperty); }
            set { SetValue(BorderMarginProperty, value); }
        }

        /// <summary>
        /// The border thickness is in device pixels (a MapBasic pen in pixels) rather than in
        /// points.
        /// </summary>
        public bool IsBorderThicknessNativePixels { get; set; }

        private void OnRotationAngleChanged()
        {
            RenderTransform = RotationAngle == 0 ? Transform.Identity : new RotateTransform(RotationAngle);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RotationAngle)));
        }

        /// <summary>
        /// Shows or hides the border (an active frame shows none).
        /// </summary>
        public void ShowBorder(bool show)
        {
            _borderShown = show;
            ApplyBorder();
        }

        private void ApplyBorder()
        {
            if (_border == null)
            {
                return;
            }
            _border.Margin = new Thickness(BorderMargin);
            if (_borderShown)
            {
                _border.ClearValue(Border.BorderThicknessProperty);
            }
            else
            {
                _border.BorderThickness = new Thickness(0);
            }
        }

        public bool GetBackgroundBrush(out SolidColorBrush brush)
        {
            brush = Background as SolidColorBrush;
            return brush != null;
        }

        public bool GetForegroundBrush(out SolidColorBrush brush)
        {
            brush = Foreground as SolidColorBrush;
            return brush != null;
        }

        public bool GetBorderBrush(out SolidColorBrush brush)
        {
            brush = BorderBrush as SolidColorBrush;
            return brush != null;
        }

        /// <summary>
        /// The size in WPF pixels: Width and Height, or the rendered size where they are not set.
        /// </summary>
        public bool GetItemPixelSize(out double width, out double height)
        {
            width = double.IsNaN(Width) ? ActualWidth : Width;
            height = double.IsNaN(Height) ? ActualHeight : Height;
            return !double.IsNaN(width) && !double.IsNaN(height);
        }

        /// <summary>
        /// The size in inches.
        /// </summary>
        public bool GetDesignerItemSize(out double width, out double height)
        {
            bool known = GetItemPixelSize(out width, out height);
            width = WpfHelper.WpfPixelsToInches(width);
            height = WpfHelper.WpfPixelsToInches(height);
            return known;
        }

        /// <summary>
        /// Keeps the current size; the next size change reports it as the old size.
        /// </summary>
        public void SaveCurrentSize()
        {
            GetItemPixelSize(out double width, out double height);
            _savedSize = new Size(width, height);
        }

        /// <summary>
        /// Back to a plain frame after its content was replaced: no fixed aspect ratio, no
        /// rotation, resizable.
        /// </summary>
        public void Reset()
        {
            AspectRatio = null;
            RotationAngle = 0;
            EnableResizing = true;
            IsDragDisabled = false;
        }

        /// <summary>
        /// Releases the frame when the item is removed for good: it is told its content goes and
        /// is disposed.
        /// </summary>
        public void Destroy()
        {
            (Content as IFrame)?.NotifyContentRemoved();
            (Content as IDisposable)?.Dispose();
        }

        public bool EnableResizing
        {
            get { return (bool)GetValue(EnableResizingProperty); }
            set { SetValue(EnableResizingProperty, value); }
        }

        private DesignerCanvas ParentCanvas
        {
            get { return MiVisualTreeHelper.FindParent<DesignerCanvas>(this); }
        }

        /// <summary>
        /// Sizes the item to height (NaN: to its content); the content is stretched to it.
        /// </summary>
        public void SetContainerHeight(double height)
        {
            Height = height;
            InvalidateMeasure();
        }

        public void SetContainerWidth(double width)
        {
            Width = width;
            InvalidateMeasure();
        }

        /// <summary>
        /// Reports the item's current size as ItemResized, for a frame that changed it itself.
        /// </summary>
        public void RaiseResizeEvent()
        {
            var size = new Size(ActualWidth, ActualHeight);
            var oldSize = _savedSize.IsEmpty || _savedSize == new Size() ? size : _savedSize;
            _savedSize = Size.Empty;
            RaiseEvent(new DesignerItemResizedEventArgs(DesignerItemChangedEvent, this, oldSize, size));
        }

        internal void RaiseChanged(DesignerCanvasEventType eventType)
        {
            RaiseEvent(new DesignerCanvasEventArgs(DesignerItemChangedEvent, this, eventType));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_resizeThumb != null)
            {
                _resizeThumb.DragStarted -= ResizeThumbDragStarted;
                _resizeThumb.DragDelta -= ResizeThumbDragDelta;
                _resizeThumb.DragCompleted -= ResizeThumbDragCompleted;
            }
            _border = GetTemplateChild("PART_Border") as Border;
            ApplyBorder();
            _selectionFrame = GetTemplateChild("PART_Selection") as Rectangle;
            _resizeThumb = GetTemplateChild("PART_ResizeThumb") as Thumb;
            if (_resizeThumb != null)
            {
                _resizeThumb.DragStarted += ResizeThumbDragStarted;
                _resizeThumb.DragDelta += ResizeThumbDragDelta;
                _resizeThumb.DragCompleted += ResizeThumbDragCompleted;
            }
            OnSelectionOrResizingChanged(null);
        }

        private void OnSelectionOrResizingChanged(string propertyName)
        {
            if (_selectionFrame != null)
            {
                _selectionFrame.Visibility = IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
            if (_resizeThumb != null)
            {
                _resizeThumb.Visibility = IsSelected && EnableResizing ? Visibility.Visible : Visibility.Collapsed;
            }
            if (propertyName != null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Select and move
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var canvas = ParentCanvas;
            if (canvas == null)
            {
                return;
            }
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                if (IsSelected)
                {
                    canvas.RemoveDesignerItemFromSelection(this);
                    return;
                }
                canvas.AddDesignerItemToSelection(this);
            }
            else if (!IsSelected)
            {
                canvas.SetDesignerItemSelection(this);
            }
            if (IsDragDisabled || e.ClickCount > 1)
            {
                return;
            }
            _dragStart = e.GetPosition(canvas);
            _dragging = false;
            canvas.BeginMoveSelection();
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var canvas = ParentCanvas;
            if (canvas == null || !IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var offset = e.GetPosition(canvas) - _dragStart;
            if (!_dragging && Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            if (!_dragging)
            {
                canvas.RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType.Move, true);
            }
            _dragging = true;
            canvas.MoveSelection(offset);
            RaiseChanged(DesignerCanvasEventType.DragDelta);
            RaiseChanged(DesignerCanvasEventType.MovingFrame);
            RaiseChanged(DesignerCanvasEventType.ItemMoved);
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            ReleaseMouseCapture();
            if (_dragging)
            {
                _dragging = false;
                RaiseChanged(DesignerCanvasEventType.ItemMovedEnd);
            }
            e.Handled = true;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            RaiseChanged(DesignerCanvasEventType.ItemDoubleClick);
        }
        #endregion

        #region Resize
        private void ResizeThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            _sizeBeforeResize = new Size(ActualWidth, ActualHeight);
            ParentCanvas?.RaisePropertyChangingEvents(new[] { this }, DesignerCanvasPropertyChangingType.Resize, true);
        }

        private void ResizeThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            double width = double.IsNaN(Width) ? ActualWidth : Width;
            double height = double.IsNaN(Height) ? ActualHeight : Height;
            Width = Math.Max(MinWidth, width + e.HorizontalChange);
            Height = AspectRatio.HasValue ? Math.Max(MinHeight, Width * AspectRatio.Value) : Math.Max(MinHeight, height + e.VerticalChange);
            RaiseChanged(DesignerCanvasEventType.ResizeDelta);
            RaiseChanged(DesignerCanvasEventType.ResizingFrame);
            e.Handled = true;
        }

        private void ResizeThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateLayout();
            RaiseEvent(new DesignerItemResizedEventArgs(DesignerItemChangedEvent, this, _sizeBeforeResize, new Size(ActualWidth, ActualHeight)));
            // A resize re-spreads a legend's rows over its columns (ResizeDelta), so its end also
            // reports the column count as changed.
            RaiseChanged(DesignerCanvasEventType.ColumnCountChanged);
        }
        #endregion
    }
}
