/*
 * Opens the property bound to this control as a new tab on the outermost property grid that
 * contains the item's owner, and passes the item itself along.
 */
using TeltaTro.RasterEngine.UI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls.Themes.DefaultView
{
    internal partial class OverlayButton : UserControl
    {
        public OverlayButton()
        {
            InitializeComponent();
        }

        void OverlayButton_Click(object sender, RoutedEventArgs e)
        {
            var item = this.DataContext as PropertyGridItem;

            if (item != null)
            {
                PropertyGrid.FindTopmostPropertyGridInVisualTree(item.Owner).AddTab(item.PropertyName, item, true);
            }
        }
    }
}
