/*
 * Names the four sides of a rectangle: left, right, top and bottom.
 */
using System.Windows;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    internal enum Side { Left, Right, Top, Bottom }
}
