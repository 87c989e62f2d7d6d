namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// Makes a new symbol of a SymbolType.
    /// </summary>
    public static class Symbols
    {
        public static Symbol None
        {
            get { return new NullSymbol(); }
        }

        public static Symbol FromSymbolType(SymbolType type)
        {
            return type == SymbolType.None ? new NullSymbol() : new Symbol(type);
        }
    }
}
