namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of the notifications preferences dialog (006's NotificationsPreferencesController).
    /// </summary>
    public interface INotificationsPreferencesController : IModalDialogController
    {
        /// <summary>The product version whose notification preferences the dialog edits.</summary>
        string ProductVersion { get; }

        void ShowHelp();
    }
}
