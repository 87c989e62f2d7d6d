using System;
using System.Windows;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// This is an exact copy of the interface IModalDialogController 
	/// from TeltaTro.MiPro.Interop to avoid circular dependency.
	/// </summary>
	public interface IModalDialogController
	{
		/// <summary>
		/// Called before the dialog is shown.
		/// </summary>
		/// <param name="owner">The application's main window or one of its children.</param>
		void OnBeforeInvoked(ref IntPtr owner);

		/// <summary>
		/// Called after the dialog is dismissed.
		/// </summary>
		void OnAfterDismissed();

		/// <summary>
		/// Provides the controller with an opportunity to provide an owner rectangle.
		/// </summary>
		/// <param name="owner">The owner window.</param>
		/// <param name="ownerRect">The returned owner Rect.</param>
		/// <returns>Whether the rectangle was set or not.</returns>
		bool OwnerRect(IntPtr owner, out Rect ownerRect);
	}
}
