using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// An item that can be selected on a designer canvas.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// A frame: the content of a DesignerItem on a layout or legend designer canvas.
    /// BasicFrameControl implements all of it.
    /// </summary>
    public interface IFrame
    {
        /// <summary>
        /// Identifies the frame for the host's frame events; fixed for the frame's lifetime.
        /// </summary>
        string UniqueFrameId { get; }

        /// <summary>
        /// The z-index the frame goes back to when it stops being the active (topmost) frame.
        /// </summary>
        int NormalZIndex { get; set; }

        /// <summary>
        /// The canvas item that hosts the frame; the canvas sets it when the item is added.
        /// </summary>
        DesignerItem HostingDesignerItem { get; set; }

        bool CanRotate { get; }

        bool CanRemoveContent { get; }

        void NotifyContentRemoved();

        /// <summary>
        /// The hosting item was resized to width x height (WPF pixels).
        /// </summary>
        void Resize(double width, double height);

        void OnFrameControlPreviewMouseLeftButtonDown(MouseButtonEventArgs e);
    }
}
