using System;
using System.Windows;
using TeltaTro.MelsaNex.NativeInterop;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// The half of the dialog controller that tells the dialog where its owner is.
	/// </summary>
	public partial class ModalDialogController
	{
		/// <summary>
		/// The owner window's rectangle on the screen, in device pixels, for the dialog to centre
		/// on; false when the owner is no window.
		/// </summary>
		public virtual bool OwnerRect(IntPtr owner, out Rect ownerRect)
		{
			ownerRect = Rect.Empty;
			RECT rect = new RECT();
			if (owner == IntPtr.Zero || !TeltaTro.MelsaNex.NativeInterop.NativeMethods.GetWindowRect(new HWND(owner), ref rect))
			{
				return false;
			}
			ownerRect = new Rect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
			return true;
		}
	}
}
