namespace TeltaTro.MelsaNex.Controllers
{
    using TeltaTro.MelsaNex.MIDisplayRssFeed.Dialogs;

    /// <summary>
    /// The half of the notifications preferences controller that makes its dialog (019).
    /// </summary>
    public partial class NotificationsPreferencesController
    {
        public NotificationsPreferencesController()
        {
            this._notificationsPreferencesDialog = new NotificationsPreferencesDialog(this);
        }

        /// <summary>
        /// The version the news and product-update alerts are shown for (Module1.ShowNewsDialog).
        /// </summary>
        public virtual string ProductVersion
        {
            get { return "2300"; }
        }
    }
}
