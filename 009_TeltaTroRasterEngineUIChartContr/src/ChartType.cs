namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// How a data series is drawn: a line with its symbols, or an area filled down to Y = 0.
    /// </summary>
    public enum ChartType
    {
        ScatterChart,
        AreaChart
    }
}
