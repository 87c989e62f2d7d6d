using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// An item on a designer canvas; its Content is the frame (a legend, a title, a layout frame).
    /// A click selects it (Ctrl or Shift adds to or removes from the selection), a drag moves the
    /// selection, the grip at the bottom right corner of a selected item resizes it. What happens
    /// is raised as DesignerItemChangedEvent, which the canvas hands on as DesignerCanvasChanged.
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
            "<Grid>" +
            "<Border Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}'>" +
            "<ContentPresenter />" +
            "</Border>" +
            "<Rectangle x:Name='PART_Selection' Stroke='DodgerBlue' StrokeThickness='1' StrokeDashArray='3 2' IsHitTestVisible='False' Visibility='Collapsed' />" +
            "<Thumb x:Name='PART_ResizeThumb' Width='8' Height='8' HorizontalAlignment='Right' VerticalAlignment='Bottom' Cursor='SizeNWSE' Visibility='Collapsed' />" +
            "</Grid>" +
            "</ControlTemplate>";

        private static ControlTemplate _template;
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
        /// its content gets the mouse.
        /// </summary>
        public bool IsDragDisabled { get; set; }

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
            RaiseEvent(new DesignerItemResizedEventArgs(DesignerItemChangedEvent, this, size, size));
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
        }

        private void ResizeThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            double width = double.IsNaN(Width) ? ActualWidth : Width;
            double height = double.IsNaN(Height) ? ActualHeight : Height;
            Width = Math.Max(MinWidth, width + e.HorizontalChange);
            Height = Math.Max(MinHeight, height + e.VerticalChange);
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
