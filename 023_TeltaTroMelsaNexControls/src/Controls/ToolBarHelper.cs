using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controls
{
    public static class ToolBarHelper
    {
        /// <summary>
        /// Gives the toolbar a text header. The header is a TextBlock, so a view can hide it
        /// (as a UIElement) when the toolbar overflows.
        /// </summary>
        public static void InitToolBarHeader(string header, ToolBar toolBar)
        {
            if (toolBar == null)
            {
                return;
            }
            toolBar.Header = new TextBlock { Text = header, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new System.Windows.Thickness(2, 0, 4, 0) };
        }
    }
}
