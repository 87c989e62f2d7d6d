using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Base of the frame controls placed on a designer canvas (legends, layout frames). The
    /// virtuals are what the frames override; by default a frame does nothing when resized or
    /// emptied, cannot rotate and may have its content removed.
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

        public virtual bool CanRemoveContent
        {
            get { return true; }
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
