// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Windows;

    /// <summary>A message for ITeltaTroPro.ShowNotification.</summary>
    public class NotificationObject
    {
        public NotificationType Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }

        /// <summary>How long the notification stays, in milliseconds.</summary>
        public int TimeToShow { get; set; }

        /// <summary>Where on the screen the notification is shown.</summary>
        public Point NotificationLocation { get; set; }
    }
}
