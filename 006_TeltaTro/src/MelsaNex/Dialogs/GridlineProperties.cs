using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The new gridline dialog: the spacing across and down, or automatic spacing with a minimum,
    /// in one distance unit; OK makes the gridline in the front map.
    /// </summary>
    public class GridlineProperties : Window
    {
        private readonly IGridlineController _controller;
        private readonly TextBox _horizontal = new TextBox { Text = "1", Width = 80 };
        private readonly TextBox _vertical = new TextBox { Text = "1", Width = 80 };
        private readonly TextBox _minimum = new TextBox { Text = "0", Width = 80 };
        private readonly TextBox _units = new TextBox { Text = "km", Width = 80 };
        private readonly CheckBox _auto = new CheckBox { Content = "Automatic spacing" };

        public GridlineProperties(IGridlineController controller)
        {
            _controller = controller;
            Title = "Gridline";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(Row("Horizontal spacing:", _horizontal));
            panel.Children.Add(Row("Vertical spacing:", _vertical));
            panel.Children.Add(Row("Minimum spacing:", _minimum));
            panel.Children.Add(Row("Units:", _units));
            panel.Children.Add(_auto);
            panel.Children.Add(DialogButtons.Row(Tuple.Create<string, Action>("OK", Accept), Tuple.Create<string, Action>("Cancel", () => DialogResult = false),
                Tuple.Create<string, Action>("Help", () => _controller.OpenGridlineDialogHelp(0))));
            Content = panel;
        }

        private static StackPanel Row(string label, TextBox box)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            row.Children.Add(new Label { Content = label, Width = 130 });
            row.Children.Add(box);
            return row;
        }

        private void Accept()
        {
            double horizontal, vertical, minimum;
            if (!double.TryParse(_horizontal.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out horizontal)
                || !double.TryParse(_vertical.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out vertical)
                || !double.TryParse(_minimum.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out minimum))
            {
                return;
            }
            if (_auto.IsChecked == true)
                _controller.CreateAutoSpacedGridline(-1, null, horizontal, vertical, _units.Text, _units.Text);
            else
                _controller.CreateGridline(-1, horizontal, vertical, minimum, _units.Text, minimum, _units.Text, null);
            DialogResult = true;
        }
    }
}
