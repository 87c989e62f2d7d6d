using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The line boxes are aligned on in direction: the leftmost left edge (Left), the
        /// rightmost right edge (Right), the topmost top, the lowest bottom, or the middle of the
        /// box round them all (Center across, Middle down); NaN when there are no boxes.
        /// </summary>
        public static double AlignmentLine(IList<Rect> boxes, SnapDirection direction)
        {
            if (boxes == null || boxes.Count == 0)
            {
                return double.NaN;
            }
            double left = boxes.Min(b => b.Left);
            double right = boxes.Max(b => b.Right);
            double top = boxes.Min(b => b.Top);
            double bottom = boxes.Max(b => b.Bottom);
            switch (direction)
            {
                case SnapDirection.Right:
                    return right;
                case SnapDirection.Top:
                    return top;
                case SnapDirection.Bottom:
                    return bottom;
                case SnapDirection.Center:
                    return (left + right) / 2;
                case SnapDirection.Middle:
                    return (top + bottom) / 2;
                default:
                    return left;
            }
        }

        /// <summary>
        /// New starts that spread items (their starts and extents along one axis) evenly from
        /// from to to: in the order of their starts, the first begins at from, the last ends at
        /// to, and the gaps between them are equal (negative when they do not fit: they overlap
        /// evenly). The result is in the order of the input.
        /// </summary>
        public static List<double> DistributeEvenly(IList<double> starts, IList<double> extents, double from, double to)
        {
            var result = new List<double>(starts);
            if (starts.Count < 2)
            {
                return result;
            }
            var order = Enumerable.Range(0, starts.Count).OrderBy(i => starts[i]).ToList();
            double gap = (to - from - extents.Sum()) / (starts.Count - 1);
            double next = from;
            foreach (int i in order)
            {
                result[i] = next;
                next += extents[i] + gap;
            }
            return result;
        }
    }
}
