using System;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.NativeInterop;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Class ControlHost.
    /// </summary>
    /// <seealso cref="System.Windows.Interop.HwndHost" />
	public class ControlHost : System.Windows.Interop.HwndHost
    {
        /// <summary>
        /// The host identifier
        /// </summary>
        internal const int HostId = 2;
        /// <summary>
        /// This is the source window handle passed to CreateFrameWindow every time the hosted
        /// window is built.
        /// </summary>
        private readonly IntPtr _srcWinId;

		private HWND _hwndHost;
		private IntPtr _frameWin;
        // ReSharper disable once InconsistentNaming
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlHost" /> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="srcWinId">The source win identifier.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <exception cref="System.ArgumentException">
        /// ControlHost constructor: controller needs to ne non null
        /// or
        /// ControlHost constructor: srcWinId can't be zero
        /// or
        /// ControlHost constructor: width and height needs to be positive
        /// </exception>
		public ControlHost(ILayoutController controller, IntPtr srcWinId, double width, double height)
		{
			// Every invalid argument is reported as ArgumentException, including a null
			// controller.
			if (controller == null)
			{
				throw new ArgumentException("ControlHost constructor: controller needs to ne non null");
			}
			if (srcWinId == IntPtr.Zero)
			{
				throw new ArgumentException("ControlHost constructor: srcWinId can't be zero");
			}
			// Zero or negative sizes are rejected because BuildWindowCore converts these values
			// into the pixel size of both windows.
			if (width <= 0 || height <= 0)
			{
				throw new ArgumentException("ControlHost constructor: width and height needs to be positive");
			}

			Controller = controller;
			_srcWinId = srcWinId;
            WinWidth = width;
            WinHeight = height;
        }


        /// <summary>
        /// Gets or sets the width of the win.
        /// </summary>
        /// <value>The width of the win.</value>
        private double WinWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of the win.
        /// </summary>
        /// <value>The height of the win.</value>
        private double WinHeight { get; set; }


        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing, so the frame window is closed at
			// most once.
			if (!_disposed)
			{
				if (FrameWin != IntPtr.Zero)
				{
					// We know that this ControlHost object will not be used again so this is the appropriate
					// place to close the frame window (as BuildWindowCore is only called when this ControlHost
					// is added to a container or when the content is invalidated.
					// Assign FrameWin to null so we don't deadlock if anyone calls the get_FrameWin
					// which sends a message to the frame window.  Calling IFrame.CloseFramewin can
					// potentially send some messages
					var fw = FrameWin;
					_frameWin = IntPtr.Zero;
					Controller.CloseFrameWindow(fw);
				}
				// base.Dispose runs only on the explicit path; when disposing is false, only the
				// frame window is closed.
				if (disposing)
				{
					base.Dispose(true);
				}
				_disposed = true;
			}
		}

		/// <summary>
		/// Resizes FrameWin based on width and height parameters.
        /// Assumes that width and height are WPF device-independet pixels. <see cref="WpfHelper.WpfPixelsToInches"/>
		/// </summary>
		/// <param name="width">An Integer containing the width.</param>
		/// <param name="height">An Integer containing the height.</param>
        public void ResizeWindow(double width, double height)
        {
            // Incoming sizes are WPF pixels but are stored in inches. BuildWindowCore reads these
            // same fields, so a rebuild after a resize uses the new size.
            WinWidth = WpfHelper.WpfPixelsToInches(width);
            WinHeight = WpfHelper.WpfPixelsToInches(height);

            // this will trigger the child window resize to be the correct scaled size for the zoom on the printwindow
            Controller.ResizeFrameWindow(_frameWin, WinWidth, WinHeight);
        }

        /// <summary>
        /// When overridden in a derived class, creates the window to be hosted.
        /// </summary>
        /// <param name="hwndParent">The window handle of the parent window.</param>
        /// <returns>A <see cref="T:System.Runtime.InteropServices.HandleRef" /> to the hosted window.</returns>
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
		{
            int widthPixels;
            int heightPixels;
		    // The page size is turned into device pixels for the current zoom once, so the static
		    // host and the frame window get the same pixel size.
		    Controller.CalculateZoomedPixelSize(WinWidth, WinHeight, out widthPixels, out heightPixels);

            // Both handles are cleared first, so a failed rebuild cannot leave a handle from an
            // earlier build behind.
            _frameWin = IntPtr.Zero;
			_hwndHost = HWND.NULL;

			// A plain static child window at 0,0, with control ID HostId, is the window WPF hosts.
			// The frame window is created with it as its parent.
			_hwndHost = NativeMethods.CreateWindowEx(
                0, 
                "static", 
                "",
				WS.CHILD | WS.VISIBLE,
                0, 
                0, 
                widthPixels,
                heightPixels,
                new HWND(hwndParent.Handle),
                (IntPtr)HostId,
                IntPtr.Zero, 
                IntPtr.Zero);

            if (_hwndHost == HWND.NULL)
				throw new System.SystemException("ControlHost: Unable to create embedded window in layout");

			// Create window that content will be rendered to
            _frameWin = Controller.CreateFrameWindow(_hwndHost.DangerousGetHandle(), _srcWinId, widthPixels, heightPixels, true);

			if (_frameWin == IntPtr.Zero)
			{
                // When frame creation fails, the static window is destroyed here, because its
                // handle is never returned to HwndHost and DestroyWindowCore would not run for it.
                NativeMethods.DestroyWindow(_hwndHost);
				throw new System.SystemException("ControlHost: Unable to create embedded window in layout");
			}
				
		    // Zoom is applied to the new frame window before the handle is handed back to WPF.
		    Controller.SetContainerZoom(_frameWin);
			return new HandleRef(this, _hwndHost.DangerousGetHandle());
		}

		/// <summary>
		/// Gets the frame window.
		/// </summary>
		public IntPtr FrameWin
		{
			get
			{
				return _frameWin;
			}
		}

		/// <summary>
		/// Removes the frame window.
		/// </summary>
		/// <param name="frameWin">The frame win.</param>
		/// <returns>bool.</returns>
		public bool RemoveFrameWindow(IntPtr frameWin)
		{
			// Only the handle held by this host is forgotten; the window is not closed here, so a
			// later Dispose will not try to close it.
			if (frameWin == FrameWin)
			{
				_frameWin = IntPtr.Zero;
				return true;
			}
		    return false;
		}

        /// <summary>
        /// Filter function for the HwndSource hook.
        /// </summary>
        /// <param name="hwnd">System.IntPtr that represents the handle to the window.</param>
        /// <param name="msg">Int32 that represents the message.</param>
        /// <param name="wParam">System.IntPtr that represents additional message information.</param>
        /// <param name="lParam">System.IntPtr that represents additional message information.</param>
        /// <param name="handled">true if message was processed; Otherwise, false.</param>
        /// <returns>System.IntPtr.</returns>
        unsafe protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case WM.WINDOWPOSCHANGING:
					{
						// For WM_WINDOWPOSCHANGING, lParam points to the WINDOWPOS that the system
						// uses after this handler returns, so editing its flags in place changes
						// the pending move.
						var windowPosPtr = (WINDOWPOS*) lParam;
						// Clearing NOZORDER makes the system apply hwndInsertAfter as part of this
						// move.
						windowPosPtr->flags &= ~SWP.NOZORDER; // Allow z-order changes
					}
					break;
			}
			// Leaving handled false lets default processing continue with the edited flags.
			handled = false;
			return IntPtr.Zero;
		}

        /// <summary>
        /// When implemented in a derived class, destroys the hosted window.
        /// </summary>
        /// <param name="hwnd">The handle to the window to destroy.</param>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // Only the static host window passed in by HwndHost is destroyed here; the frame
            // window is closed in Dispose.
            NativeMethods.DestroyWindow(new HWND(hwnd.Handle));
        }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public ILayoutController Controller { get; set; }
    }
}
