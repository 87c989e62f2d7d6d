/*
 * Shows the notifications preferences dialog modally over a caller-supplied owner window and
 * reports whether the user accepted it, and opens a fixed help topic.
 */
namespace TeltaTro.MelsaNex.Controllers
{
    using TeltaTro.MelsaNex.MIDisplayRssFeed.Dialogs;
    using System;
    using System.Runtime.InteropServices;

    public partial class NotificationsPreferencesController : ModalDialogController, INotificationsPreferencesController
    {
        /// <summary>
        /// While this field is null, ShowNotificationsPreferencesDialog shows nothing and returns
        /// false.
        /// </summary>
        private NotificationsPreferencesDialog _notificationsPreferencesDialog;

        /// <summary>
        /// The result is marshaled as a one-byte boolean for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShowNotificationsPreferencesDialog(IntPtr owner)
        {
            bool accepted = false;
            NotificationsPreferencesDialog dialog = this._notificationsPreferencesDialog;
            if (null != dialog)
            {
                Nullable<bool> dialogResult = dialog.ShowModalDialog(owner, true);
                // A null dialog result counts as declined, the same as false; only an explicit
                // true returns true.
                accepted = dialogResult.HasValue && dialogResult.Value;
            }
            return accepted;
        }

        public virtual void ShowHelp()
        {
            TeltaTro.MelsaNex.Interop.InteropUtility.OpenHelpContext(10089);
        }
    }
}
