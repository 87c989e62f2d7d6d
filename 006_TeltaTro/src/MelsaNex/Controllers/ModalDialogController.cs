using System.Windows;
using System.Windows.Interop;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// Implementation for a controller to support invoking a dialog.
	/// </summary>
	public class ModalDialogController : IModalDialogController
	{
		#region Constructors

		/// <summary>
		/// Constructor with helpId.
		/// </summary>
		/// <param name="helpId">Help id to assign to the invoked dialog's
		///  "Help" button.</param>
		public ModalDialogController(int helpId) : base()
		{
			m_HelpId = helpId;
		}

		/// <summary>
		/// Constructor without a help id.
		/// </summary>
		public ModalDialogController()
		{
		}

		#endregion Constructors

		#region IModalDialogController methods

		/// <summary>
		/// Perform actions before the invoked dialog is shown.
		/// </summary>
		public virtual void OnBeforeInvoked(ref System.IntPtr owner)
		{
			// Must be paired with clean_up_dialog in OnAfterDismissed so the native dialog state
			// is undone.
			Module1.set_up_dialog(0L, 1);
			System.IntPtr ownerPtr = InteropUtility.ObtainDialogOwner((e_win_type)8);
			owner = ownerPtr;
		}

		/// <summary>
		/// Perform actions after the invoked dialog is shown.
		/// </summary>
		public virtual void OnAfterDismissed()
		{
			Module1.clean_up_dialog(0L, 1);
		}

		/// <summary>
		/// The owner window's rectangle on the screen, over which the dialog is centred.
		/// </summary>
		public virtual bool OwnerRect(System.IntPtr owner, out Rect ownerRect)
		{
			ownerRect = Rect.Empty;
			var rect = new TeltaTro.MelsaNex.NativeInterop.RECT();
			if (!TeltaTro.MelsaNex.NativeInterop.NativeMethods.GetWindowRect(new TeltaTro.MelsaNex.NativeInterop.HWND(owner), ref rect))
				return false;
			ownerRect = new Rect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
			return true;
		}

		#endregion IModalDialogController methods

		/// <summary>
		/// Perform actions when the Help button of a dialog is clicked.
		/// </summary>
		public virtual void ShowDialogHelp()
		{
			int contextId = m_HelpId;
			// The default help id is -1, so dialogs built without a help id do nothing when Help
			// is clicked.
			if (contextId > 0)
			{
				InteropUtility.OpenHelpContext((uint)contextId);
			}
		}
		protected int m_HelpId = -1;

	}
}
