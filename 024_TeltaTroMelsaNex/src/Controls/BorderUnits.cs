namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The paper units of the legend frame dialog, in the order of its unit list.
    /// </summary>
    public enum BorderUnits
    {
        points = 0,
        picas = 1,
        inches = 2,
        millimeters = 3,
        centimeters = 4
    }
}
