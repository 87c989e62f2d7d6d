using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Base of the frame controls placed on a designer canvas (legends, layout frames). The
    /// virtuals are what the frames override; by default a frame does nothing when resized or
    /// emptied, cannot rotate (about its centre when it can), may have its content removed, has
    /// no MapBasic text of its own and no undo of its own.
    /// </summary>
    public class BasicFrameControl : UserControl, INotifyPropertyChanged
    {
        public BasicFrameControl()
        {
            UniqueFrameId = Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string UniqueFrameId { get; }

        public int NormalZIndex { get; set; }

        public DesignerItem HostingDesignerItem { get; set; }

        public virtual bool CanRotate
        {
            get { return false; }
        }

        public virtual RotationAxisType RotationAxis
        {
            get { return RotationAxisType.Center; }
        }

        /// <summary>
        /// The setter is for frames whose answer comes from elsewhere; they ignore it.
        /// </summary>
        public virtual bool CanRemoveContent { get; set; } = true;

        /// <summary>
        /// The MapBasic statement that recreates the frame from its properties (inches); null for
        /// a frame whose content the host writes itself.
        /// </summary>
        public virtual string GetMbString(LayoutFrameProperties layoutFrameProperties)
        {
            return null;
        }

        /// <summary>
        /// Sets the oldest workspace version that can hold the frame: a rotated frame needs 15.2,
        /// any other 12.5. Frames that need more raise it after calling this.
        /// </summary>
        public virtual void UpdateWorkspaceVersion(LayoutFrameProperties layoutFrameProperties)
        {
            if (layoutFrameProperties == null)
            {
                return;
            }
            layoutFrameProperties.WorkspaceVersion = Math.Abs(layoutFrameProperties.RotationAngle) > 0
                ? WorkspaceVersionType.MI152
                : WorkspaceVersionType.MI125;
        }

        /// <summary>
        /// Whether the frame undoes and redoes edits of its own (a text frame being typed in)
        /// rather than the layout's undo stack.
        /// </summary>
        public virtual bool CanPerformUndoRedo()
        {
            return false;
        }

        public virtual void PerformUndo()
        {
        }

        public virtual void PerformRedo()
        {
        }

        public virtual void NotifyContentRemoved()
        {
        }

        public virtual void Resize(double width, double height)
        {
        }

        public virtual void OnFrameControlPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        public virtual void OnFrameControlPreviewMouseWheel(MouseWheelEventArgs e)
        {
        }
    }
}
