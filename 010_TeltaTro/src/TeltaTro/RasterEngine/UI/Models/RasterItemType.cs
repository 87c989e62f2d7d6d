namespace TeltaTro.RasterEngine.UI.Models
{
    /// <summary>
    /// What an open table is to the raster add-in.
    /// </summary>
    public enum RasterItemType
    {
        /// <summary>A raster image (a table opened from a raster file).</summary>
        Image,

        /// <summary>Any other table.</summary>
        Table,

        /// <summary>The copy and delete commands' name for a raster image.</summary>
        Raster = Image,
    }
}
