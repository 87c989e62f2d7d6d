namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// What follows the mouse over the chart: nothing, a label with the data coordinates, or cross-hair lines.
    /// </summary>
    public enum MarkerStyle
    {
        NoMarker,
        PopupMarker,
        CrossHairMarker
    }
}
