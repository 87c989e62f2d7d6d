namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System.Collections.Generic;
    using CalriBex;

    /// <summary>
    /// The lookup data the raster panels share: the engine's colour lookup tables.
    /// </summary>
    public static class LookupDataManager
    {
        /// <summary>
        /// The colour tables read by the last LoadLookupData (empty before it).
        /// </summary>
        public static IList<ColorLookup> ColorLookupTables { get; private set; } = new List<ColorLookup>();

        /// <summary>
        /// Reads the colour tables the engine ships.
        /// </summary>
        public static void LoadLookupData()
        {
            ColorLookupTables = RenderingHelper.LoadColorLookupTables();
        }
    }
}
