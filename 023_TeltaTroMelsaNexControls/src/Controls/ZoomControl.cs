/*
 * Shows a zoom percentage as text, plus a slider between - and + repeat buttons that step it by 25
 * within 10 to 800. ZoomLevel is the single source of the value. Its change callback runs
 * RefreshControls, which pushes the value into the slider and the text. Slider drags and button
 * clicks write back to ZoomLevel, so either side can start a change.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The zoom part of a designer's status bar: the zoom level in percent (ZoomLevel, bound
    /// two-way by default), a slider and - / + buttons to change it.
    /// </summary>
    public class ZoomControl : UserControl
    {
        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(ZoomControl),
            new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ZoomControl)d).RefreshControls()));

        private const double MinZoom = 10;
        private const double MaxZoom = 800;
        private const double Step = 25;
        private readonly Slider _slider;
        private readonly TextBlock _text;
        /// <summary>
        /// True only while RefreshControls writes to the slider. The slider's ValueChanged handler
        /// then skips writing back. Without this, a ZoomLevel of 900 would show as 800 on the
        /// slider, and ZoomLevel would be overwritten with 800.
        /// </summary>
        private bool _refreshing;

        public ZoomControl()
        {
            _text = new TextBlock { MinWidth = 40, VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Right };
            var zoomOut = new RepeatButton { Content = "-", Width = 18 };
            // Clamped at the minimum, so from 30 the next step goes to 10, not 5.
            zoomOut.Click += (s, e) => ZoomLevel = System.Math.Max(MinZoom, ZoomLevel - Step);
            _slider = new Slider { Minimum = MinZoom, Maximum = MaxZoom, Width = 100, VerticalAlignment = VerticalAlignment.Center };
            _slider.ValueChanged += (s, e) =>
            {
                if (!_refreshing)
                {
                    ZoomLevel = e.NewValue;
                }
            };
            var zoomIn = new RepeatButton { Content = "+", Width = 18 };
            zoomIn.Click += (s, e) => ZoomLevel = System.Math.Min(MaxZoom, ZoomLevel + Step);
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_text);
            panel.Children.Add(zoomOut);
            panel.Children.Add(_slider);
            panel.Children.Add(zoomIn);
            Content = panel;
            // The default value of 100 never fires the change callback, so the controls are filled
            // once here.
            RefreshControls();
        }

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        /// <summary>
        /// Shows ZoomLevel in the slider and the text.
        /// </summary>
        public void RefreshControls()
        {
            _refreshing = true;
            _slider.Value = ZoomLevel;
            // Formatted as a whole number, so 99.6 shows as "100%".
            _text.Text = ZoomLevel.ToString("0", CultureInfo.CurrentCulture) + "%";
            _refreshing = false;
        }
    }
}
