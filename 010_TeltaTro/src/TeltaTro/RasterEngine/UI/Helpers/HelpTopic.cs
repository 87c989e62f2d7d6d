namespace TeltaTro.RasterEngine.UI.Helpers
{
    /// <summary>
    /// The help topics of the raster add-in; the number is its help context id.
    /// </summary>
    public enum HelpTopic
    {
        HelpChildren,
        HelpPreferences,
    }
}
