/*
 * Code-behind for a paging control whose handler dims a disabled button to 40% opacity and
 * restores full opacity once it is enabled again.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Interaction logic for PagingControl.xaml
    /// </summary>
    public partial class PagingControl : UserControl
    {
        public PagingControl()
        {
            InitializeComponent();
        }

        internal void button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var button = sender as Button;
            // Senders that are not buttons are ignored, so the handler can be attached to any
            // element.
            if (button != null)
            {
                button.Opacity = button.IsEnabled ? 1 : 0.4;
            }
        }
    }
}
