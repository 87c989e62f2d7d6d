/*
 * Copies a WPF point into read-only coordinates, so a point stored in the tree cannot change under
 * it. The two shared comparers let callers sort or split points on one axis at a time.
 * DistanceSquaredTo compares nearness without taking a square root.
 */
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// An immutable point of the KdTree, with orderings by X and by Y.
    /// </summary>
    public class Point2D
    {
        public static readonly IComparer<Point2D> X_ORDER = new XOrder();
        public static readonly IComparer<Point2D> Y_ORDER = new YOrder();

        private readonly double _x;
        private readonly double _y;

        public Point2D(Point point)
        {
            _x = point.X;
            _y = point.Y;
        }

        public double X { get { return _x; } }

        public double Y { get { return _y; } }

        public double DistanceSquaredTo(Point2D that)
        {
            double dx = X - that.X;
            double dy = Y - that.Y;
            return dx * dx + dy * dy;
        }

        private class XOrder : IComparer<Point2D>
        {
            public int Compare(Point2D p, Point2D q)
            {
                // double.CompareTo orders NaN before every number, so points with a NaN coordinate
                // sort first.
                return p.X.CompareTo(q.X);
            }
        }

        private class YOrder : IComparer<Point2D>
        {
            public int Compare(Point2D p, Point2D q)
            {
                return p.Y.CompareTo(q.Y);
            }
        }
    }
}
