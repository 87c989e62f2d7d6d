using System.Windows;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Swatches made of several parts.
    /// </summary>
    public static class SwatchHelper
    {
        /// <summary>
        /// The swatch of a collection style: its area, line and symbol parts (any may be null)
        /// drawn over each other, each centred in the largest part; null when there is none.
        /// </summary>
        public static SwatchDrawing CreateCollectionStyleSwatch(SwatchDrawing point, Size pointSize, SwatchDrawing line, Size lineSize, SwatchDrawing region, Size regionSize)
        {
            double width = 0;
            double height = 0;
            foreach (Size size in new[] { pointSize, lineSize, regionSize })
            {
                width = System.Math.Max(width, size.Width);
                height = System.Math.Max(height, size.Height);
            }
            if (point == null && line == null && region == null)
            {
                return null;
            }
            var swatch = new SwatchDrawing();
            AddPart(swatch, region, regionSize, width, height);
            AddPart(swatch, line, lineSize, width, height);
            AddPart(swatch, point, pointSize, width, height);
            swatch.Width = width;
            swatch.Height = height;
            return swatch;
        }

        private static void AddPart(SwatchDrawing swatch, SwatchDrawing part, Size size, double width, double height)
        {
            if (part == null)
            {
                return;
            }
            var group = new DrawingGroup { Transform = new TranslateTransform((width - size.Width) / 2, (height - size.Height) / 2) };
            group.Children.Add(part.Drawing.Clone());
            swatch.Drawing.Children.Add(group);
        }
    }
}
