namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// What the create-raster menu hands the gridding command: the method chosen.
    /// </summary>
    public class CreateRasterMenuInfo
    {
        public GridCreationMethodTypes GridCreationMethod { get; set; }
    }
}
