namespace TeltaTroPro
{
    /// <summary>
    /// The thematic ribbon's controller (ICoreController's ThematicRibbonController); members come
    /// with their callers.
    /// </summary>
    public interface IThematicController
    {
    }
}
