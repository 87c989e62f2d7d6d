using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.Windows.Dialogs
{
    /// <summary>
    /// The message shown while the core sets the application up for a new user at start (its user
    /// installer runs): a small window in the middle of the screen, closed when the setup is done.
    /// </summary>
    public class UserInstaller : Window
    {
        public UserInstaller()
        {
            Title = "TeltaTro";
            Content = new TextBlock { Text = "Setting up TeltaTro for this user...", Margin = new Thickness(24) };
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = true;
        }
    }
}
