namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// The sides of the chart that show a frame with ticks and labels.
    /// </summary>
    [System.Flags]
    public enum ChartOuterFrame
    {
        None = 0,
        Left = 1,
        Bottom = 2
    }
}
