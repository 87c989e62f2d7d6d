// Stand-in for the raster engine's colour tables (CalriBex): only the members the tree calls. The
// native engine fills a table's colours from its stops and reads the colour-table files it ships;
// the stand-in keeps the stops only and ships no colour-table files.
namespace CalriBex
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>A colour table given by gradient stops (offsets 0..1, ascending).</summary>
    public class ColorLookup
    {
        public ColorLookup()
        {
            GradientStops = new List<GradientStop>();
        }

        public long NumberOfColors { get; set; }

        public List<GradientStop> GradientStops { get; private set; }

        /// <summary>Fills the table's colours from the stops (the stand-in keeps the stops only).</summary>
        public void InterpolateGradientStops()
        {
        }
    }

    /// <summary>Colour-table files.</summary>
    public static class ColorLUT
    {
        public static ColorLookup LoadFromFile(string fileName)
        {
            throw new NotSupportedException("The raster engine stand-in reads no colour-table files: " + fileName);
        }
    }

    /// <summary>The engine's grid functions.</summary>
    public static class Grid
    {
        /// <summary>The colour-table files the engine ships: none here.</summary>
        public static string[] GetColorTablesArray()
        {
            return new string[0];
        }
    }
}
