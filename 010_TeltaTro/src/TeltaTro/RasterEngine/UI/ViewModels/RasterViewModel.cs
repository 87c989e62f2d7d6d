/*
 * Wraps a Raster for the panels and reads its file name and raster image type from it on every
 * get, so a later change to the raster's type shows here too.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    using TeltaTro.RasterEngine.UI.Models;
    using TeltaTro.RasterEngine.UI.Models.Raster;

    /// <summary>
    /// An open raster as the panels show it.
    /// </summary>
    public class RasterViewModel
    {
        private readonly Raster _raster;

        public RasterViewModel(Raster raster)
        {
            _raster = raster;
        }

        public string FileName
        {
            get { return _raster.FileName; }
        }

        public RasterItemType RasterImageType
        {
            get { return _raster.RasterImageType; }
        }
    }
}
