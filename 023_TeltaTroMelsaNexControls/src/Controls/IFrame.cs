using System;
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
    /// The point a frame turns about when rotated: its centre, or its top left corner (lines and
    /// polygons, whose arrows would be scaled wrongly about the centre).
    /// </summary>
    public enum RotationAxisType
    {
        Center,
        TopLeft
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

        RotationAxisType RotationAxis { get; }

        bool CanRemoveContent { get; }

        void NotifyContentRemoved();

        /// <summary>
        /// The hosting item was resized to width x height (WPF pixels).
        /// </summary>
        void Resize(double width, double height);

        void OnFrameControlPreviewMouseLeftButtonDown(MouseButtonEventArgs e);

        /// <summary>
        /// The MapBasic statement that recreates the frame (see BasicFrameControl.GetMbString).
        /// </summary>
        string GetMbString(LayoutFrameProperties layoutFrameProperties);

        /// <summary>
        /// Records in the properties the workspace version the frame needs.
        /// </summary>
        void UpdateWorkspaceVersion(LayoutFrameProperties layoutFrameProperties);
    }

    /// <summary>
    /// A frame that can be activated in place (a map window, an add-in frame): while active it
    /// takes the mouse and keyboard itself and the canvas does not drag it.
    /// </summary>
    public interface IActivatableFrame : IFrame
    {
        bool Active { get; set; }

        /// <summary>
        /// Raised before Active changes; Active still holds the old value.
        /// </summary>
        event FrameActivatingEventHandler Activating;

        /// <summary>
        /// Raised after Active was set.
        /// </summary>
        event EventHandler Activated;

        /// <summary>
        /// The host window the frame shows; IntPtr.Zero when it hosts none.
        /// </summary>
        IntPtr FrameWin { get; }

        void OnFrameControlPreviewMouseWheel(MouseWheelEventArgs e);
    }

    public delegate void FrameActivatingEventHandler(object sender, FrameActivatingEventArgs e);

    public class FrameActivatingEventArgs : EventArgs
    {
        public FrameActivatingEventArgs(bool activating)
        {
            Activating = activating;
        }

        /// <summary>
        /// True when the frame is becoming active, false when it is becoming inactive.
        /// </summary>
        public bool Activating { get; }
    }
}
