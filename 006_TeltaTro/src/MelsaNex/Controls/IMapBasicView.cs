namespace TeltaTro.MelsaNex.Controls
{
    using TeltaTro.MelsaNex.Controllers;

    /// <summary>
    /// The MapBasic window's view, as the shell hands it to the core controller
    /// (CoreControllerImpl.ManageMapBasicView).
    /// </summary>
    public interface IMapBasicView
    {
        IMapBasicController Controller { set; }

        void SetFont(string fontName, double fontSize, bool isBold, bool isItalic);
    }
}
