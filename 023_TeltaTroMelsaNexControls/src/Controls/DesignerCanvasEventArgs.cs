using System.Windows;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// What happened on a designer canvas; DesignerCanvas.DesignerCanvasChanged carries it.
    /// </summary>
    public enum DesignerCanvasEventType
    {
        SelectionChanged,
        DragDelta,
        DragOverCanvas,
        MovingFrame,
        ItemMoved,
        ItemMovedEnd,
        ResizeDelta,
        ResizingFrame,
        ItemResized,
        ColumnCountChanged,
        LegendHeightChanging,
        ItemDoubleClick,
        FileChanged,
        CoreChanged,
        ReadingStream,
        FramePropertiesChangedBegin,
        FramePropertiesChanged,
        FramePropertiesChangedEnd,
        FramePropertiesChangedCancel,
        Panning,
        Zooming,
        ZoomingOnClick,
        ZoomIn,
        ZoomOut,
        ZoomChanged,
        ZoomLevelChanged
    }

    /// <summary>
    /// Which property of the frames a FramePropertiesChanged* event is about (the undo step's
    /// kind).
    /// </summary>
    public enum DesignerCanvasPropertyChangingType
    {
        None,
        NoChange,
        Unknown,
        Add,
        AddTextFrame,
        Move,
        DesignerItemMoving,
        Resize,
        Rotation,
        Frame,
        ItemFrameProperties,
        BringToFront,
        SendToBack,
        MoveFrameToFront,
        MoveFrameToBack,
        TextStyle,
        Typing
    }

    /// <summary>
    /// Raised by the items (as DesignerItem.DesignerItemChangedEvent, bubbling up to the canvas)
    /// and by the canvas itself; OriginalSource is the item or canvas concerned.
    /// </summary>
    public class DesignerCanvasEventArgs : RoutedEventArgs
    {
        public DesignerCanvasEventArgs(RoutedEvent routedEvent, object source, DesignerCanvasEventType eventType)
            : base(routedEvent, source)
        {
            EventType = eventType;
        }

        public DesignerCanvasEventType EventType { get; }

        public DesignerCanvasPropertyChangingType PropertyChangingType { get; set; }

        /// <summary>
        /// The canvas point of a click, for the pan and zoom tools.
        /// </summary>
        public Point ClickedPoint { get; set; }

        /// <summary>
        /// The rectangle dragged out with the zoom tool, in canvas coordinates.
        /// </summary>
        public Rect ZoomRect { get; set; }
    }

    /// <summary>
    /// ItemResized: the item and its size once the resize ended.
    /// </summary>
    public class DesignerItemResizedEventArgs : DesignerCanvasEventArgs
    {
        public DesignerItemResizedEventArgs(RoutedEvent routedEvent, DesignerItem item, Size oldSize, Size newSize)
            : base(routedEvent, item, DesignerCanvasEventType.ItemResized)
        {
            Item = item;
            OldSize = oldSize;
            NewSize = newSize;
        }

        public DesignerItem Item { get; }

        public Size OldSize { get; }

        public Size NewSize { get; }
    }
}
