namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// The pattern a data series line is drawn with.
    /// </summary>
    public enum LinePattern
    {
        Solid
    }
}
