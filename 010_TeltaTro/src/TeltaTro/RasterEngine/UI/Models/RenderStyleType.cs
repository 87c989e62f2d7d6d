namespace TeltaTro.RasterEngine.UI.Models
{
    /// <summary>
    /// How a raster is drawn.
    /// </summary>
    public enum RenderStyleType
    {
        PseudoColor,
        Rgb,
        Classified,
    }
}
