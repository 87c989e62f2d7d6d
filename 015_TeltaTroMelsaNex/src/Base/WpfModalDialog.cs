using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using TeltaTro.MelsaNex.NativeInterop;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Base
{
	/// <summary>
	/// A Windows Presentation Foundation modal dialog.
	/// </summary>
	public class WpfModalDialog : Window
	{
		// Window style: maximize box.
		private const int WS_MAXIMIZEBOX = 0x00010000;

		// Window style: minimize box.
		private const int WS_MINIMIZEBOX = 0x00020000;

		// Window style: popup window.
		private const int WS_POPUP = unchecked((int)0x80000000);

		// Dialog style: modal frame.
		private const int DS_MODALFRAME = 0x00000080;

		// The window interop helper
		private WindowInteropHelper _windowInteropHelper;

		// Flag to re-enable the owner window.
		private bool _reenable = false;

		// Window of the owner
		private HWND _ownerHwnd = HWND.NULL;

		// Flag indicating whether the system menu and min/max buttons should be removed.
		private bool _noSystemMenu = false;

		// Window style bits to remove when setting the window style.
		private int _removeWindowStyles;

		// Window style bits to add when setting the window style.
		private int _addWindowStyles;

		// Modal Dialog controller interface
		private readonly IModalDialogController _controller;

		/// <summary>
		/// Creates a WPF modal dialog class.
		/// </summary>
		public WpfModalDialog() : base()
		{
		}
		protected WpfModalDialog(IModalDialogController controller) : base()
		{
			_controller = controller;
		}

		/// <summary>
		/// Sets the dialog style of the window.
		/// </summary>
		private void SetDialogStyle()
		{
			// Our controller's parent window is the Owner.
			HWND childHwnd = new HWND(_windowInteropHelper.Handle);
			// The maximize and minimize boxes are always removed, on top of any styles the caller
			// asked to remove. The styles to add are applied after the removal, so they win when a
			// bit appears in both sets.
			int winLong = (int)NativeMethods.GetWindowLong(childHwnd, GWL.GWL_STYLE);
			const int styleMask = WS_MAXIMIZEBOX | WS_MINIMIZEBOX;
			winLong &= ~(_removeWindowStyles | styleMask);
			winLong |= WS_POPUP | DS_MODALFRAME | _addWindowStyles;
			NativeMethods.SetWindowLong(childHwnd, GWL.GWL_STYLE, winLong);
		}

		/// <summary>
		/// An override to handle the native window that's returned.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnSourceInitialized(EventArgs e)
		{
			// The owner is disabled only when it was enabled, and _reenable records that. Closing
			// then re-enables only an owner this dialog disabled.
			if (HWND.NULL != _ownerHwnd && NativeMethods.IsWindowEnabled(_ownerHwnd))
			{
				NativeMethods.EnableWindow(_ownerHwnd, false);
				_reenable = true;
			}

			SetDialogStyle();
			Background = SystemColors.ControlBrush;

			if (_noSystemMenu)
			{
				Win32Helper.RemoveIcon(this);
			}

			// The dialog is placed here by hand from the owner's native rectangle, because the
			// owner is a native window handle and not a WPF Window.
			if (WindowStartupLocation.CenterOwner == WindowStartupLocation)
			{
				CenterRelativeToOwner();
			}
			base.OnSourceInitialized(e);
		}

		/// <summary>
		/// An override to handle the closing of the dialog.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// The owner is re-enabled while the dialog still exists. If the owner stayed disabled
			// until after the dialog was destroyed, another application's window could be
			// activated instead of the owner.
			base.OnClosing(e);
			if (!e.Cancel && HWND.NULL != _ownerHwnd && _reenable)
				NativeMethods.EnableWindow(_ownerHwnd, true);
		}

		/// <summary>
		/// Wrapper for the base class method of the same name that protects us from miss-using the modal dialog.
		/// </summary>
		/// <returns>True or false indicating whether a dialog result is returned.</returns>
		new public Nullable<bool> ShowDialog()
		{
			// This class isn't meant to be used in this fashion.  Owner is required, and,
			// the ShowDialog() method will not call the Win32 functions for calling
			// OwnerTested before we create the dialog.
			throw new NotImplementedException("ShowDialog not implemented. Use ShowModalDialog instead.");
		}

		/// <summary>
		/// Shows the modal dialog that is deriving from this class.
		/// </summary>
		/// <param name="owner">The window's owner.</param>
		/// <param name="noSystemMenu">Whether to remove the system menu or not.</param>
		/// <returns>A nullable Boolean.</returns>
		public Nullable<bool> ShowModalDialog(IntPtr owner, bool noSystemMenu)
		{
			_windowInteropHelper = new WindowInteropHelper(this) { Owner = owner };
			_ownerHwnd = new HWND(owner);
			_noSystemMenu = noSystemMenu;

			IntPtr interopOwner = owner;
			if (_controller != null)
			{
				// The controller may replace the owner handle. The replacement is used only under
				// NewUx, and only when it is non-zero and differs from the original owner.
				_controller.OnBeforeInvoked(ref interopOwner);
			}

			if (mibase.RunTimeConditionalCodeInfo.NewUx && interopOwner != IntPtr.Zero && interopOwner != owner)
			{
				_windowInteropHelper.Owner = interopOwner;
				_ownerHwnd = new HWND(interopOwner);
			}

			Nullable<bool> result = base.ShowDialog();
			if (_controller != null)
				_controller.OnAfterDismissed();

			// The handle and owner are cleared after each showing, so every call to
			// ShowModalDialog has to set up the owner again.
			_windowInteropHelper = null;
			_ownerHwnd = HWND.NULL;

			return result;
		}

		/// <summary>
		/// Shows the modal dialog that is deriving from this class.
		/// </summary>
		/// <param name="owner">The window's owner.</param>
		/// <param name="noSystemMenu">Whether to remove the system menu or not.</param>
		/// <param name="removeWindowStyles">Window styles to remove.  This is an ORed set of window
		/// style values.</param>
		/// <param name="addWindowStyles">Window styles to add.  This is an ORed set of window
		/// style values.</param>
		/// <returns>A nullable Boolean.</returns>
		public Nullable<bool> ShowModalDialog(IntPtr owner, bool noSystemMenu, int removeWindowStyles, int addWindowStyles = 0)
		{
			_removeWindowStyles = removeWindowStyles;
			_addWindowStyles = addWindowStyles;

			return ShowModalDialog(owner, noSystemMenu);
		}

		/// <summary>
		/// Gets the bounding rectangle of the native window.  If the window handle
		/// is null, the function will return false.
		/// </summary>
		/// <param name="hwnd">The window handle.</param>
		/// <param name="rect">The resulting Rect.</param>
		/// <returns>True indicates that rect has been set.  False indicates that the window's rectangle was not obtained.</returns>
		private bool GetRect(HWND hwnd, ref Rect rect)
		{
			bool result = false;
			if (HWND.NULL != hwnd)
			{
				RECT nativeRect = new RECT();
				if (NativeMethods.GetWindowRect(hwnd, ref nativeRect))
				{
					// screen coordinates
					rect.X = nativeRect.left;
					rect.Y = nativeRect.top;
					rect.Width = nativeRect.right - nativeRect.left;
					rect.Height = nativeRect.bottom - nativeRect.top;
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// Centers the window relative to its owner.
		/// </summary>
		private void CenterRelativeToOwner()
		{
			if (null != _windowInteropHelper && HWND.NULL != _ownerHwnd)
			{
				Rect ownerRect;
				bool bSucceeded = false;

				// Can our controller get the rect for us?
				if (_controller != null)
				{
					// The controller's rectangle is used instead of GetWindowRect when a
					// controller is present, and a false result from it skips centering.
					bSucceeded = _controller.OwnerRect(_ownerHwnd.DangerousGetHandle(), out ownerRect);
				}
				else // Get the rectangle ourselves
				{
					ownerRect = new Rect();
					bSucceeded = GetRect(_ownerHwnd, ref ownerRect);
				}

				if (bSucceeded)
				{
					// Get the HwndSource of our dialog.
					// The rectangle in Point units - get the point units
					// and place the WPF dialog relative to the owner window.
					HwndSource wpfWindow = HwndSource.FromHwnd(_windowInteropHelper.Handle);
					if (null != wpfWindow && null != wpfWindow.CompositionTarget)
					{
						// The owner rectangle is in device pixels and is converted to WPF units
						// before being compared with Width and Height, which are already in WPF
						// units.
						Matrix matrix = wpfWindow.CompositionTarget.TransformFromDevice;
						Point pntWndSize = matrix.Transform(new Point(ownerRect.Width, ownerRect.Height));
						Point pntWndLocation = matrix.Transform(new Point(ownerRect.Left, ownerRect.Top));
						WindowStartupLocation = WindowStartupLocation.Manual;
						Left = pntWndLocation.X + (pntWndSize.X - Width) / 2;
						Top = pntWndLocation.Y + (pntWndSize.Y - Height) / 2;
						EnsureWindowFullyVisible();
					}
				}
			}
		}

		/// <summary>
		/// Makes sure that the window is fully visible and if it isn't
		/// move it so that it is.
		/// </summary>
		private void EnsureWindowFullyVisible()
		{
			var source = HwndSource.FromHwnd(_windowInteropHelper.Handle);
			if (null != source && null != source.CompositionTarget)
			{
				// The screen is found from the dialog's device rectangle, and that screen's
				// working area is converted back to WPF units for clamping.
				var matrix = source.CompositionTarget.TransformToDevice;
				var topLeft = matrix.Transform(new Point(Left, Top));
				var size = matrix.Transform(new Point(Width, Height));
				// In actual monitor space
				System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.GetWorkingArea(
					new System.Drawing.Rectangle((int) topLeft.X, (int) topLeft.Y, (int) size.X, (int) size.Y));
				var matrix2 = source.CompositionTarget.TransformFromDevice;
				var newTopLeft = matrix2.Transform(new Point(workingArea.Left, workingArea.Top));
				var newSize = matrix2.Transform(new Point(workingArea.Width, workingArea.Height));
				// The Math.Max is applied after the Math.Min, so a dialog larger than the working
				// area is pinned to the area's left or top edge rather than to its right or bottom
				// edge.
				Left = Math.Max(newTopLeft.X, Math.Min(newTopLeft.X + newSize.X - Width, Left));
				Top = Math.Max(newTopLeft.Y, Math.Min(newTopLeft.Y + newSize.Y - Height, Top));
			}
		}
	}
}
