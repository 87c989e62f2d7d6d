using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The browser window's picture for a tiled print or export, as LegendDesignerMedia makes the
    /// legend designer's.
    /// </summary>
    public class DataGridMedia
    {
        /// <summary>
        /// A canvas of the browser's laid-out size painted with the browser as it is shown; null
        /// when the view is no DataGridControl or has no size yet.
        /// </summary>
        public static Visual BeginTiling(IDataGridView view)
        {
            var control = view as DataGridControl;
            if (control == null || control.ActualWidth <= 0 || control.ActualHeight <= 0)
            {
                return null;
            }
            var canvas = new Canvas
            {
                Width = control.ActualWidth,
                Height = control.ActualHeight,
                Background = new VisualBrush(control)
            };
            // The canvas is never shown in a window, so it is laid out here.
            canvas.Measure(new Size(canvas.Width, canvas.Height));
            canvas.Arrange(new Rect(0, 0, canvas.Width, canvas.Height));
            return canvas;
        }

        /// <summary>
        /// Lets the picture go of the browser it painted.
        /// </summary>
        public static void EndTiling(Visual visual)
        {
            var canvas = visual as Canvas;
            if (canvas != null)
            {
                canvas.Background = null;
            }
        }
    }
}
