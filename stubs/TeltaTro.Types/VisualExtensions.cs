// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Windows;
    using System.Windows.Media;

    public static class VisualExtensions
    {
        /// <summary>The screen position of the element's top-left corner (a place for a notification).</summary>
        public static Point GetScreenCoordinate(this Visual visual)
        {
            return visual.PointToScreen(new Point(0, 0));
        }
    }
}
