/*
 * Builds a control template in code for a content control: a one-pixel grey border around a
 * vertical gradient, holding a dock panel with the Title text along the top and the content
 * filling the rest.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The frame of the product's borderless dialogs: a background with the dialog's Title above its content.
    /// </summary>
    public class TeltaTroProBackGroundImage : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(TeltaTroProBackGroundImage));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public TeltaTroProBackGroundImage()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            // An angle of 90 degrees runs the gradient from white at the top to the light blue at
            // the bottom.
            border.SetValue(Border.BackgroundProperty, new LinearGradientBrush(Colors.White, Color.FromRgb(0xDC, 0xE6, 0xF0), 90));
            border.SetValue(Border.BorderBrushProperty, Brushes.Gray);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetValue(DockPanel.DockProperty, Dock.Top);
            title.SetValue(TextBlock.FontSizeProperty, 16.0);
            title.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
            title.SetValue(FrameworkElement.MarginProperty, new Thickness(10, 6, 10, 0));
            // Clicks on the title pass through to whatever lies beneath it.
            title.SetValue(UIElement.IsHitTestVisibleProperty, false);
            // Binding to the templated parent keeps the text in step with Title, including changes
            // made after construction.
            title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(Title)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            panel.AppendChild(title);
            // As the last child of the dock panel, the content presenter fills all space below the
            // title.
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            border.AppendChild(panel);
            // This local value takes precedence over a Template set by a style.
            Template = new ControlTemplate(typeof(TeltaTroProBackGroundImage)) { VisualTree = border };
        }
    }
}
