namespace TeltaTro.MelsaNex.Utilities
{
    /// <summary>
    /// The current tool, whose cursor the browser grid shows.
    /// </summary>
    public enum MelsaNexTool
    {
        Select,
        CrossHair,
        Info,
        InfoHyperlink
    }
}
