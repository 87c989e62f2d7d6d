namespace TeltaTro.RasterEngine.UI.Models
{
    /// <summary>
    /// What a saved colour change is: a new render style, or other settings of the style.
    /// </summary>
    public enum ColorChangeType
    {
        RenderStyle,
        SettingsChanged,
    }
}
