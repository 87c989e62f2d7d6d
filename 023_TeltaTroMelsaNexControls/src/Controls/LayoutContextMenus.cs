using System.Windows.Controls;

namespace mibase
{
    /// <summary>
    /// The context menus of layout windows in the new user interface, where the host supplies
    /// them instead of the layout window's own resources: for a frame, the page canvas and the
    /// page thumbnails. A menu nobody set is null, and the layout then shows none.
    /// </summary>
    public static class LayoutContextMenus
    {
        public static ContextMenu FrameContextMenu { get; set; }

        public static ContextMenu CanvasContextMenu { get; set; }

        public static ContextMenu ThumbnailContextMenu { get; set; }
    }
}
