using System.Windows;
using TeltaTro.RasterEngine.UI.ChartControl;
using Xunit;

namespace Tests.RasterChart
{
    // DataSeries builds a KdTree over its points, bounded by their extents padded by 1, and
    // NearestPoint2D asks it for the point nearest to a position.
    public class KdTreeTests
    {
        static Point2D P(double x, double y) => new Point2D(new Point(x, y));

        [Fact]
        public void NearestOfTwoPointsIsFoundOnEitherSideOfTheSplit()
        {
            var tree = new KdTree { BoundingRect = new AxisAlignedRect(4, -1, 6.5, 11) };
            tree.Insert(P(5, 0));
            tree.Insert(P(5.5, 10));

            Assert.Equal(2, tree.Count);
            // Left of the root's split line, but nearest to the point on its right.
            var nearest = tree.Nearest(P(4.9, 10));
            Assert.Equal(5.5, nearest.X);
            Assert.Equal(10, nearest.Y);
            nearest = tree.Nearest(P(4.9, 0.5));
            Assert.Equal(5, nearest.X);
            Assert.Equal(0, nearest.Y);
        }

        [Fact]
        public void NearestInTheLeftSubtreeIsFoundFromRightOfOrOnTheSplit()
        {
            var tree = new KdTree { BoundingRect = new AxisAlignedRect(3.5, -1, 6, 11) };
            tree.Insert(P(5, 0));
            tree.Insert(P(4.5, 10));

            // Right of the root's split line, with no right subtree.
            Assert.Equal(4.5, tree.Nearest(P(5.1, 10)).X);
            // On the root's split line.
            Assert.Equal(4.5, tree.Nearest(P(5, 10)).X);
        }

        [Fact]
        public void AnEmptyTreeHasNoNearestPoint()
        {
            var tree = new KdTree { BoundingRect = new AxisAlignedRect(0, 0, 1, 1) };
            Assert.True(tree.IsEmpty);
            Assert.Null(tree.Nearest(P(0.5, 0.5)));
        }
    }
}
