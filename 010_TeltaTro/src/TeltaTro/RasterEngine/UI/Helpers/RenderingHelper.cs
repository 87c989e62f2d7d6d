/*
 * Supplies colour lookup tables for rendering: one built in code from a fixed gradient, and a list
 * loaded from each entry returned by Grid.GetColorTablesArray.
 */
namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using CalriBex;

    public class RenderingHelper
    {
        /// <summary>
        /// The stops run from offset 0.0 to 1.0 in ascending order, with six of the nine at or
        /// below 0.25; InterpolateGradientStops is called only after all stops are set.
        /// </summary>
        public static ColorLookup BuildColourTable()
        {
            ColorLookup lut = new ColorLookup
            {
                NumberOfColors = (long)(16777216),
                GradientStops =
                {
                    new GradientStop(Color.FromRgb(0x00,0x00,0x44),0.0),
                    new GradientStop(Colors.SeaGreen,0.01),
                    new GradientStop(Colors.Green,0.03),
                    new GradientStop(Color.FromRgb(0x00,0x44,0x00),0.05),
                    new GradientStop(Color.FromRgb(0xCA,0xAB,0x07),0.20 ),
                    new GradientStop(Color.FromRgb(0xC3,0x70,0x00),0.25 ),
                    new GradientStop(Color.FromRgb(0x85,0x1F,0x00),0.5),
                    new GradientStop(Color.FromRgb(0x5F,0x1A,0x0D),0.75),
                    new GradientStop(Colors.SaddleBrown,1.0)
                },
            };
            lut.InterpolateGradientStops();
            return lut;
        }
        public static List<ColorLookup> LoadColorLookupTables()
        {
            List<ColorLookup> colorTables = new List<ColorLookup>();
            // Each entry is passed to ColorLUT.LoadFromFile, giving one table per entry in the
            // same order.
            var allTables = Grid.GetColorTablesArray();
            colorTables.AddRange(allTables.Select(ColorLUT.LoadFromFile).ToList());
            return colorTables;
        }
    }
}
