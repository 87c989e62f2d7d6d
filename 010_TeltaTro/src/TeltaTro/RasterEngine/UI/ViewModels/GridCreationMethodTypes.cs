namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// How a grid is created from points.
    /// </summary>
    public enum GridCreationMethodTypes
    {
        Dynamic,
    }
}
