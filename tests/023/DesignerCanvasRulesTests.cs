/*
 * Checks two snapping rules. DesignerGrid.Snap leaves points alone until SnapEnabled is set, then
 * rounds each coordinate to the nearest Increment step counted from Origin.
 * SnapRules.SnapToNearestLine returns the item's new start, so that its chosen edge or middle lies
 * on the nearest guideline.
 */
using System.Windows;
using TeltaTro.MelsaNex.Controls;
using Xunit;

namespace Tests.DesignerCanvasRules
{
    public class DesignerCanvasRulesTests
    {
        [Fact]
        public void SnapsToTheNearestGridPointFromTheGridOrigin()
        {
            var grid = new DesignerGrid { Increment = 20, Origin = new Point(5, 5) };
            Assert.Equal(new Point(33, 47), grid.Snap(new Point(33, 47)));
            grid.SnapEnabled = true;
            Assert.Equal(new Point(25, 45), grid.Snap(new Point(33, 47)));
            // -20 is -25 from the origin, or -1.25 steps, which rounds to -1 and gives -15; 0 is
            // -0.25 steps, which rounds to 0 and gives 5.
            Assert.Equal(new Point(-15, 5), grid.Snap(new Point(-20, 0)));
        }

        [Fact]
        public void PutsTheSnappedEdgeOnTheNearestGuideline()
        {
            var lines = new[] { 100.0, 300.0 };
            // An item from 180 to 230: its left edge goes to 100, its right edge and its middle to 300.
            Assert.Equal(100, SnapRules.SnapToNearestLine(lines, 180, 50, SnapDirection.Left));
            Assert.Equal(250, SnapRules.SnapToNearestLine(lines, 180, 50, SnapDirection.Right));
            Assert.Equal(275, SnapRules.SnapToNearestLine(lines, 180, 50, SnapDirection.Middle));
            Assert.True(double.IsNaN(SnapRules.SnapToNearestLine(new double[0], 180, 50, SnapDirection.Top)));
        }
    }
}
