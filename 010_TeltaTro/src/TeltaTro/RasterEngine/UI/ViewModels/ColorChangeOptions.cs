namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// The colour settings a raster can take: a style change, a colour table, a render style.
    /// </summary>
    public enum ColorChangeOptions
    {
        ChangeStyle,
        ColorTable,
        RenderStyle,
    }
}
