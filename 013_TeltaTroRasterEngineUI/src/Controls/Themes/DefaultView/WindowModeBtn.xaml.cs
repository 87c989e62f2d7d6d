/*
 * Shows the bound property's value editor in its own modal window when the button is clicked. The
 * editor template is chosen by PropertyValueTemplateSelector for the item. It is hosted in a
 * stretched ContentPresenter that fills a 400 by 400 window.
 */
using TeltaTro.RasterEngine.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls.Themes.DefaultView
{
    internal partial class WindowModeBtn : UserControl
    {
        public WindowModeBtn()
        {
            InitializeComponent();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = this.DataContext as PropertyGridItem;
            
            if (item != null)
            {
                var window = new Window();
                window.Width = 400;
                window.Height = 400;
                window.Background = Brushes.WhiteSmoke;
                window.DataContext = item;
                var tmpl = new PropertyValueTemplateSelector().SelectTemplate(item, window);
                var presenter = new ContentPresenter();
                presenter.ContentTemplate = tmpl;
                presenter.DataContext = item;
                presenter.Margin = new Thickness(0);
                presenter.HorizontalAlignment = HorizontalAlignment.Stretch;
                presenter.VerticalAlignment = VerticalAlignment.Stretch;
                window.Content = presenter;
                // The handler is attached after the window's DataContext is set, so that
                // assignment does not fire it. Any later change is reset to this button's current
                // item.
                window.DataContextChanged += popup_DataContextChanged;
                window.ShowDialog();
            }
        }
        void popup_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var item = this.DataContext as PropertyGridItem;
            if (item != null)
            {                
                var window = sender as Window;
                if (window != null)
                {
                    // The window and its presenter each hold their own DataContext, so both are
                    // given the item.
                    window.DataContext = item;
                     ((ContentPresenter)window.Content).DataContext = item;
                }
            }
        }
    }
}
