namespace TeltaTro.RasterEngine.UI.ViewModels.CommonVM
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The rasters and tables open in the host, shared by all raster panels.
    /// </summary>
    public static class GlobalRasterContainer
    {
        public static ObservableCollection<RasterViewModel> GlobalRasterList { get; } = new ObservableCollection<RasterViewModel>();
    }
}
