namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// The symbol of SymbolType.None: an empty geometry.
    /// </summary>
    public class NullSymbol : Symbol
    {
        public NullSymbol()
            : base(SymbolType.None)
        {
        }
    }
}
