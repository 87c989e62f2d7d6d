using System;
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The grid of a designer canvas: whether it is drawn, whether items snap to it, its spacing
    /// (WPF pixels) and the canvas point its lines start from.
    /// </summary>
    public class DesignerGrid
    {
        public bool Display { get; set; }

        public bool SnapEnabled { get; set; }

        public double Increment { get; set; } = 20;

        public Point Origin { get; set; }

        /// <summary>
        /// The grid point nearest to point when snapping is on; point itself otherwise.
        /// </summary>
        public Point Snap(Point point)
        {
            if (!SnapEnabled || Increment <= 0)
            {
                return point;
            }
            return new Point(Origin.X + Math.Round((point.X - Origin.X) / Increment) * Increment,
                             Origin.Y + Math.Round((point.Y - Origin.Y) / Increment) * Increment);
        }
    }

    public enum SnapDirection
    {
        Left,
        Right,
        Top,
        Bottom,
        Center,
        Middle
    }

    public enum GuidelineOrientation
    {
        Horizontal,
        Vertical
    }

    public static class SnapRules
    {
        /// <summary>
        /// Where an item whose edge runs from start to start + extent goes when snapped in
        /// direction to the nearest of lines: Left/Top put its start on the line nearest to the
        /// start, Right/Bottom its end on the line nearest to the end, Center/Middle its middle on
        /// the line nearest to the middle. Returns the new start, or NaN when there are no lines.
        /// </summary>
        public static double SnapToNearestLine(IEnumerable<double> lines, double start, double extent, SnapDirection direction)
        {
            double offset;
            switch (direction)
            {
                case SnapDirection.Right:
                case SnapDirection.Bottom:
                    offset = extent;
                    break;
                case SnapDirection.Center:
                case SnapDirection.Middle:
                    offset = extent / 2;
                    break;
                default:
                    offset = 0;
                    break;
            }
            double edge = start + offset;
            double best = double.NaN;
            foreach (var line in lines)
            {
                if (double.IsNaN(best) || Math.Abs(line - edge) < Math.Abs(best - edge))
                {
                    best = line;
                }
            }
            return double.IsNaN(best) ? double.NaN : best - offset;
        }
    }
}
