namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// The shape drawn at each data point or chart symbol.
    /// </summary>
    public enum SymbolType
    {
        None,
        Circle,
        Square,
        Triangle,
        Diamond
    }
}
