/*
 * Holds a layout frame's size and its layout controller, and forwards the frame's mouse and key
 * events to that controller. InitializeFrame must be called once, before any event handler runs,
 * because each handler dereferences Controller and casts the instance to IFrame. Resize validates
 * new sizes and raises change notifications. ResizeDesignerItemContainer then copies the stored
 * size onto HostingDesignerItem.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public class FrameControl : BasicFrameControl, IDisposable
    {
        #region local variables
        /// <summary>
        /// Set by InitializeFrame so that a second call throws instead of replacing the controller
        /// and size.
        /// </summary>
        private bool _initialized;
        private double _frameWidth;
        private double _frameHeight;
        private bool _disposed;
        #endregion
        #region Constructors
        public FrameControl()
        {
        }
        #endregion
        #region InitializeFrame
        public void InitializeFrame(ILayoutController controller, double width, double height)
        {
            if (_initialized)
            {
                throw new NotSupportedException("Can only InitializeFrame once");
            }
            if (controller == null)
            {
                throw new ArgumentNullException("controller", "Frame must have a controller");
            }
            Controller = controller;
            // Writes the fields directly, so these values get no positive-size check and raise no
            // change notification.
            _frameWidth = WpfHelper.InchesToWpfPixels(width);
            _frameHeight = WpfHelper.InchesToWpfPixels(height);
            _initialized = true;
        }
        #endregion
        #region Properties
        public ILayoutController Controller { get; protected set; }
        public double FrameWidth
        {
            get { return _frameWidth; }
            protected set
            {
                // Zero and negative values throw, but NaN fails this comparison and is not
                // rejected here.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Frame width must be greater than 0");
                }
                if (WpfHelper.DoublesEqual(_frameWidth, value)) { return; }
                _frameWidth = value;
                NotifyPropertyChanged("FrameWidth");
            }
        }
        public double FrameHeight
        {
            get { return _frameHeight; }
            protected set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Frame height must be greater than 0");
                }

                if (WpfHelper.DoublesEqual(_frameHeight, value)) { return; }
                _frameHeight = value;
                NotifyPropertyChanged("FrameHeight");
            }
        }
        #endregion
        #region Resize
        public override void Resize(double width, double height)
        {
            // Base.Resize runs first and width is set before height, so a non-positive height
            // throws only after base.Resize has run and FrameWidth has taken the new width.
            base.Resize(width, height);
            FrameWidth = width;
            FrameHeight = height;
        }
        public void ResizeDesignerItemContainer()
        {
            // Brings this control's layout up to date, then copies the stored frame size, not
            // ActualWidth or ActualHeight, onto the hosting item before it re-lays out and raises
            // its resize event.
            UpdateLayout();
            HostingDesignerItem.Width = FrameWidth;
            HostingDesignerItem.Height = FrameHeight;
            HostingDesignerItem.UpdateLayout();
            HostingDesignerItem.RaiseResizeEvent();
        }
        #endregion
        #region Dispose 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; subclasses override this method to release their own state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        ~FrameControl()
        {
            Dispose(false);
        }
        #endregion
        #region Frame Events
        public void FrameControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Throws InvalidCastException unless the runtime type implements IFrame, and
            // NullReferenceException if no controller has been set.
            Controller.NotifyFrameMouseDown((IFrame)this);
        }

        public void FrameControl_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Controller.NotifyFrameMouseUp((IFrame)this);
        }

        public void FrameControl_OnKeyDown(object sender, KeyEventArgs e)
        {
            Controller.NotifyFrameKeyDown((IFrame)this, e);
        }

        public void FrameControl_OnKeyUp(object sender, KeyEventArgs e)
        {
            Controller.NotifyFrameKeyUp((IFrame)this, e);
        }
        #endregion
    }
}
