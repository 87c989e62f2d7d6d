namespace TeltaTro.RasterEngine.UI.Models.Raster
{
    /// <summary>
    /// An open raster (or table) file the add-in keeps in its global raster list.
    /// </summary>
    public class Raster
    {
        public Raster(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public RasterItemType RasterImageType { get; set; }
    }
}
