namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The kind of a theme, by the core's theme type numbers (ThmGetType).</summary>
    public enum ThemeType
    {
        Range = TeltaTro.MelsaNex.Interop.ThemeType.THM_RANGE,
        IndividualValue = TeltaTro.MelsaNex.Interop.ThemeType.THM_INDIVIDUALVALUE,
    }
}
