using System;
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// Draws the grid lines, and keeps for its subclasses the chart's zoom, scale and offset with the
    /// tick spacing and the first tick (in data units) that follow from them.
    /// </summary>
    internal class GridLinesPanel : ChartPanel
    {
        /// <summary>
        /// Ticks are at least this many pixels apart.
        /// </summary>
        private const double MinTickPixels = 25;

        protected Point _startPoint;
        protected Point _currentSpacing;
        protected Point _currentZoom;
        protected Point _currentOffset;
        protected Point _currentScale;

        private readonly Pen _gridPen = new Pen(Brushes.LightGray, 1);

        public GridLinesPanel()
        {
            _gridPen.Freeze();
        }

        public override void Invalidate(string propertyName)
        {
            if (_chart == null || propertyName == "MarkerPoint") return;

            _currentZoom = _chart.Zoom;
            _currentScale = _chart.Scale;
            _currentOffset = _chart.Offset;
            // Data units per pixel on each axis; the first tick is the last multiple of the spacing
            // at or before the data value at the left (bottom) edge.
            double unitsX = _currentScale.X / _currentZoom.X;
            double unitsY = _currentScale.Y / _currentZoom.Y;
            _currentSpacing = new Point(TickSpacing(unitsX), TickSpacing(unitsY));
            _startPoint = new Point(Math.Floor(_currentOffset.X * unitsX / _currentSpacing.X) * _currentSpacing.X,
                Math.Floor(_currentOffset.Y * unitsY / _currentSpacing.Y) * _currentSpacing.Y);

            RenderVisuals();
        }

        /// <summary>
        /// The smallest of 1, 2 or 5 times a power of ten data units that spans MinTickPixels.
        /// </summary>
        private static double TickSpacing(double unitsPerPixel)
        {
            double least = unitsPerPixel * MinTickPixels;
            double power = Math.Pow(10, Math.Floor(Math.Log10(least)));
            foreach (double step in new[] { 1.0, 2.0, 5.0 })
            {
                if (step * power >= least)
                    return step * power;
            }
            return 10 * power;
        }

        protected override void RenderVisuals()
        {
            _visuals.Clear();
            if (Double.IsNaN(_currentSpacing.X) || Double.IsNaN(_currentSpacing.Y) || Double.IsInfinity(_currentSpacing.X) ||
                Double.IsInfinity(_currentSpacing.Y) || _currentSpacing.X < Double.Epsilon || _currentSpacing.Y < Double.Epsilon)
                return;

            double width = ActualWidth, height = ActualHeight;
            var visual = new DrawingVisual();
            using (DrawingContext ctx = visual.RenderOpen())
            {
                // Data value v is at x = v * zoom / scale - offset, and at height - (v * zoom / scale - offset).
                for (double x = _startPoint.X * _currentZoom.X / _currentScale.X - _currentOffset.X; x <= width;
                     x += _currentSpacing.X * _currentZoom.X / _currentScale.X)
                    ctx.DrawLine(_gridPen, new Point(x, 0), new Point(x, height));
                for (double y = _startPoint.Y * _currentZoom.Y / _currentScale.Y - _currentOffset.Y; y <= height;
                     y += _currentSpacing.Y * _currentZoom.Y / _currentScale.Y)
                    ctx.DrawLine(_gridPen, new Point(0, height - y), new Point(width, height - y));
            }
            _visuals.Add(visual);
        }
    }
}
