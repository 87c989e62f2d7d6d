namespace TeltaTro.MelsaNex.Controls.Layout
{
	using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Drawing;

	/// <summary>
	/// Represents a single map frame to be displayed on a layout rendering surface.
	/// </summary>
	public partial class MapFrameControl : FrameControl, IActivatableFrame
	{
        /// <summary>
        /// The live map host while the frame is active. It is null after RemoveFrameWindow or
        /// Dispose.
        /// </summary>
        private ControlHost _activeContent;
        /// <summary>
        /// Snapshot of the map shown in place of the live host while the frame is inactive.
        /// </summary>
        private Bitmap _inactiveContent;
        private bool _loaded;
        /// <summary>
        /// While the update flag is set, nested UpdateInactiveContent calls return false without
        /// rendering. The dirty flag defers rebuilding to OnRender.
        /// </summary>
        private bool _updatingInactiveContent, _inactiveContentDirty;
        /// <summary>
        /// Frames start active. Only the Active setter or the Loaded handler take a snapshot.
        /// </summary>
        private bool _active = true;

        private const double FullyOpaque = 1;
        #region Public Methods

        /// <summary>
        /// Initializes a new instance of a MapFrameControl class
        /// </summary>
        /// <param name="controller">layout controller</param>
        /// <param name="srcWinId">source window id</param>
        /// <param name="dWidth">frame width</param>
        /// <param name="dHeight">frame height</param>
        public MapFrameControl(TeltaTro.MelsaNex.Controllers.ILayoutController controller, IntPtr srcWinId, double dWidth, double dHeight)
        {
            // Sets Controller, which the ControlHost constructor below reads.
            InitializeFrame(controller, dWidth, dHeight);
            _activeContent = new ControlHost(Controller, srcWinId, dWidth, dHeight);

            // Creates ControlHostElement, so the host can only be placed after this call.
            InitializeComponent();
            if (ControlHostElement != null)
            {
                ControlHostElement.Content = _activeContent;
            }
            Loaded += MapFrameControl_Loaded;
        }
        #endregion

        #region Event Handlers
        private void MapFrameControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_loaded)
            {
                return;
            }
            // WPF can raise Loaded more than once for the same element, so the body runs only the
            // first time.
            _loaded = true; //this prevents double"ing" or worse yet looping

            // A frame deactivated before loading got no snapshot in the Active setter, so the
            // snapshot is taken here instead.
            if (!Active && UpdateInactiveContent())
            {
                // Active reads true while Activating(false) is raised, matching the setter, where
                // handlers see the state before it changes.
                _active = true;
                OnFrameActivating(new FrameActivatingEventArgs(false));
                _active = false;

                // Raised after the event so bindings read the final inactive state.
                NotifyPropertyChanged("Active"); 
                NotifyPropertyChanged("FrameWidth"); 
                NotifyPropertyChanged("FrameHeight"); 
                NotifyPropertyChanged("ScaledWidth");
                NotifyPropertyChanged("ScaledHeight");
                NotifyPropertyChanged("ReverseScale");
                NotifyPropertyChanged("DisplayLeft");
                NotifyPropertyChanged("DisplayTop");
                NotifyPropertyChanged("DisplayWidth");
                NotifyPropertyChanged("DisplayHeight");
            } 
        }
        #endregion

        #region IActiveableFrame Members and events

        /// <summary>
        /// Flag indicating whether this frame is active.
        /// </summary>
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                // The flag is cleared before the snapshot so the property notifications inside it
                // reflect the inactive state.
                if (_active && !value)
                {
                    _active = false;
                    // Before Loaded, no snapshot is taken; the Loaded handler takes it instead.
                    if (_loaded)
                    {
                        if (UpdateInactiveContent())
                        {
                            NotifyPropertyChanged("FrameWidth");
                            NotifyPropertyChanged("FrameHeight");
                            NotifyPropertyChanged("ScaledWidth");
                            NotifyPropertyChanged("ScaledHeight");
                            NotifyPropertyChanged("ReverseScale");
                            NotifyPropertyChanged("DisplayLeft");
                            NotifyPropertyChanged("DisplayTop");
                            NotifyPropertyChanged("DisplayWidth");
                            NotifyPropertyChanged("DisplayHeight");
                        }
                    }

                    //Mapper might not refresh the frame so force an update event here
                    if (!_active)
                    {
                        _active = true;
                        OnFrameActivating(new FrameActivatingEventArgs(false));
                        _active = false;
                        NotifyPropertyChanged("Active");
                    }
                }
                else if (!_active && value)
                {
                    // Activating(true) fires while Active is still false, and then the flag flips.
                    OnFrameActivating(new FrameActivatingEventArgs(true));
                    _active = true;         
                    NotifyPropertyChanged("Active");
                }
                // Raised on every set, even when the value does not change.
                OnFrameActivated(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the InactiveContent property.
        /// </summary>
        public bool UpdateInactiveContent()
        {
            // True only when a new bitmap was produced. The result is false during a nested call,
            // with no host, when the controller returns null, or on ArgumentNullException.
            bool returnCode = false;
            if (!_updatingInactiveContent)
            {
                try
                {
                    _updatingInactiveContent = true;

                    if (_activeContent != null)
                    {
                        // The raster request is sized in inches, so the frame size is converted
                        // from WPF pixels.
                        double inches = TeltaTro.MelsaNex.Base.WpfHelper.WpfPixelsToInches(FrameWidth);

                        double vInches = TeltaTro.MelsaNex.Base.WpfHelper.WpfPixelsToInches(FrameHeight);
                        Bitmap bmImage = Controller.CreateRasterFrameWindow(_activeContent.FrameWin, inches, vInches);
                        if (bmImage != null)
                        {
                            _inactiveContent = bmImage;
                            NotifyPropertyChanged("ScaledWidth");
                            NotifyPropertyChanged("ScaledHeight");
                            NotifyPropertyChanged("ReverseScale");
                            NotifyPropertyChanged("DisplayLeft");
                            NotifyPropertyChanged("DisplayTop");
                            NotifyPropertyChanged("DisplayWidth");
                            NotifyPropertyChanged("DisplayHeight");
                            NotifyPropertyChanged("InactiveContent");
                            // The controller is told only after the bindings have been notified of
                            // the new bitmap.
                            Controller.NotifyWinContentsChanged();
                            returnCode = true;
                        }
                    }
                }
                catch (ArgumentNullException)
                {
                    returnCode = false;
                }
                finally
                {
                    _updatingInactiveContent = false;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Invalidates the inactive content of the map frame
        /// </summary>
        public void InvalidateContent()
        {
            // Before loading, nothing is marked dirty, because the Loaded handler takes the first
            // snapshot.
            if ( _loaded)
            {
                _inactiveContentDirty = true;
                InvalidateVisual();
            }
        }

        /// <inheritdoc/>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The rebuild is deferred to render, so several invalidations produce one snapshot.
            // The dirty flag is cleared even if the update fails, so there is no retry until the
            // next InvalidateContent.
            if (!Active && _inactiveContentDirty)
            {
                UpdateInactiveContent();
                _inactiveContentDirty = false;
            }
        }

        /// <summary>
        /// Gets the control host. Host the GLControl window that this map frame represents.
        /// </summary>
        public ControlHost ActiveContent
        {
            get { return _activeContent; }
        }

        /// <summary>
        /// Gets a bitmap that is used to represent how a map frame looks when frame is not active.
        /// </summary>
        public Bitmap InactiveContent
        {
            get
            {
                return _inactiveContent;
            }
        }

        /// <summary>
        /// Gets the opacity of the inactive content bitmap.
        /// </summary>
        public double BitmapOpacity
        {
            get
            {
                // The snapshot is always drawn at full opacity.
                return FullyOpaque;
            }
        }

        /// <summary>
        /// Gets the transparent bitmap color.
        /// </summary>
        /// <returns>Color</returns>
        public System.Drawing.Color TransparentBitmapColor
        {
            get
            {
                return Controller.GetTransparentBitmapColor();
            }
        }


		/// <summary>
		/// Notification that the Active property is about to change
		/// </summary>
		public event FrameActivatingEventHandler Activating;

        /// <summary>
        /// Notification that the Active property has changed.
        /// </summary>
		public event EventHandler Activated;

  		/// <summary>
		/// Invokes the Activating event
		/// </summary>
		/// <param name="e">The FrameActivatingEventArgs.</param>
		protected virtual void OnFrameActivating(FrameActivatingEventArgs e)
		{
			if(Activating != null)
			{
				Activating(this, e);
			}
		}

		/// <summary>
		/// Invokes the Activated event.
		/// </summary>
		/// <param name="e">The EventArgs.</param>
		protected virtual void OnFrameActivated(EventArgs e)
		{
			if(Activated != null)
			{
				Activated(this, e);
			}
		}

        /// <summary>
        /// Gets the window handle of the GLControl window that this frame represents
        /// </summary>
        public IntPtr FrameWin
        {
            get
            {
                if (_activeContent == null)
                {
                    return IntPtr.Zero;
                }
                else
                {
                    return _activeContent.FrameWin;
                }
            }
        }
		#endregion

        #region Resource Management

        /// <summary>
        /// Notification that the frame is finalizing/disposing its content.
        /// </summary>
        public override void NotifyContentRemoved()
        {
            base.NotifyContentRemoved();
            Loaded -= MapFrameControl_Loaded;
        }

        /// <summary>
        /// Removes the specified TeltaTro Layout frame window from this frame.
        /// </summary>
        /// <param name="frameWin">handle of window to remove</param>
        /// <returns>flag indicating whether the frame window was removed from this frame</returns>
        public bool RemoveFrameWindow(IntPtr frameWin)
        {
            bool frameWinRemoved = false;
            // Only the window this frame hosts is removed. Afterwards FrameWin returns IntPtr.Zero
            // and UpdateInactiveContent does nothing.
            if (frameWin == this.FrameWin && _activeContent != null)
            {
                if (_activeContent.RemoveFrameWindow(frameWin))
                {
                    _activeContent.Dispose();
                    _activeContent = null;
                    frameWinRemoved = true;
                }
            }

            return frameWinRemoved;
        }

        /// <summary>
        ///  True if this instance has been disposed; otherwise, returns false.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Controls.Image"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!_isDisposed)
            {
                // The host is released only on explicit disposal. The finalizer path leaves
                // managed objects alone, since they may already have been finalized.
                if (disposing)
                {
                    // release managed resources
                    if (_activeContent != null)
                    {
                        _activeContent.Dispose();
                        _activeContent = null;
                    }
                }

                _isDisposed = true;
                
                // call the base class
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Dynamic Resizing
      
        /// <inheritdoc/>
        public override void Resize(double width, double height)
        {
            base.Resize(width, height); //sets the internal Width and Height properties.
            // Requires the host, so this must not run after RemoveFrameWindow or Dispose.
            _activeContent.ResizeWindow(width, height); //this will trigger a ContentSizeChanged actionCode it it actually performs a resize
        }

        #endregion
        #region Scaling

        /// <summary>
        /// Gets the scaled width of this frame based on current zoom factor. This property is used for display purpose only.
        /// </summary>
        public double ScaledWidth
        {
            get
            {
                double zoom = 1.0;
                Controller.GetZoom(ref zoom);
                // Zoom is a percentage: zoom 200 on a 300-wide frame gives 600.
                return FrameWidth * (zoom/100);
            }
        }

        /// <summary>
        /// Gets the scaled height of this frame based on current zoom factor.  This property is used for display purpose only.
        /// </summary>
        public double ScaledHeight
        {
            get
            {
                double zoom = 1.0;
                Controller.GetZoom(ref zoom);
                return FrameHeight * (zoom / 100);
            }
        }

        /// <summary>
        /// Returns a factor that can be used to scale the frame back to constant-size image.
        /// </summary>
        public double ReverseScale
        {
            get
            {
                double zoom = 100;
                Controller.GetZoom(ref zoom);
                // Inverse of the zoom factor. Zoom 200 gives 0.5, so content multiplied by it
                // keeps its unzoomed size.
                return 100 / zoom;
            }
        }

        /// <summary>
        /// Gets/sets the left position of a visible region inside a partially visible frame.
        /// </summary>
        public double VisibleLeft { get; set; }

        /// <summary>
        /// Gets/sets the top position of a visible region inside a partially visible frame.
        /// </summary>
        public double VisibleTop { get; set; }

        /// <summary>
        /// Gets/sets width of a visible region inside a partially visible frame.
        /// </summary>
        public double VisibleWidth { get; set; }

        /// <summary>
        /// Gets/sets height of a visible region inside a partially visible frame.
        /// </summary>
        public double VisibleHeight { get; set; }

        /// <summary>
        /// Gets/sets flag indicating whether the frame is partially visible in PrintArea.
        /// </summary>
        public bool IsPartial { get; set; }

        /// <summary>
        /// Gets the display left position of this frame.
        /// </summary>
        public double DisplayLeft
        {
            get
            {
                // Partial frames show only their visible region, while full frames start at the
                // origin and use the zoomed size.
                return IsPartial ? VisibleLeft : 0;
            }
        }

        /// <summary>
        /// Gets the display top position of this frame.
        /// </summary>
        public double DisplayTop
        {
            get
            {
                return IsPartial ? VisibleTop : 0;
            }
        }

        /// <summary>
        /// Gets the display width of this frame.
        /// </summary>
        public double DisplayWidth
        {
            get
            {
                return IsPartial ? VisibleWidth : ScaledWidth;
            }
        }

        /// <summary>
        /// Gets the display height of this frame.
        /// </summary>
        public double DisplayHeight
        {
            get
            {
                return IsPartial ? VisibleHeight : ScaledHeight;
            }
        }

        /// <summary>
        /// Notifies the map frame control that the zoom factor has changed.
        /// </summary>
        public void NotifyZoomChanged()
        {
            NotifyPropertyChanged("ScaledWidth");
            NotifyPropertyChanged("ScaledHeight");
            NotifyPropertyChanged("ReverseScale");
            NotifyPropertyChanged("ReverseScale");
            NotifyPropertyChanged("DisplayLeft");
            NotifyPropertyChanged("DisplayTop");
            NotifyPropertyChanged("DisplayWidth");
            NotifyPropertyChanged("DisplayHeight");
        }
        #endregion

        /// <summary>
        /// Destructor for map frame control.
        /// </summary>
        ~MapFrameControl()
        {
            // Passes false so only the unmanaged path of Dispose runs.
            this.Dispose(false);
        }

        /// <inheritdoc/>
        public override void OnFrameControlPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnFrameControlPreviewMouseWheel(e);
            // When the base handler consumes the wheel, no zoom command is sent.
            if (e.Handled) return;
            // A positive delta divides the current map zoom value by 2, and a negative delta
            // multiplies it by 2.
            Controller.RunMapBasicCommand(e.Delta > 0 ? "Set Map Zoom MapperInfo(frontwindow(), 1)/2" : "Set Map Zoom MapperInfo(frontwindow(), 1)*2", true, true);
            e.Handled = true;
        }
    }
}
