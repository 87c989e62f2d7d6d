namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the MapBasic window's controller that hands the core's font to the view.
    /// </summary>
    public partial class MapBasicController
    {
        /// <summary>
        /// The font the core set for the MapBasic window; false when the core could not describe it.
        /// </summary>
        public virtual unsafe bool SetFont(XFONT* pXfont)
        {
            char* face = stackalloc char[64];
            double points = 0;
            short bold = 0;
            short italic = 0;
            uint color = 0;
            if (Module1.xfont_info(pXfont, face, 64, &points, &bold, &italic, &color) == 0)
            {
                return false;
            }
            _mapBasicView.SetFont(new string(face), points, bold != 0, italic != 0);
            return true;
        }
    }
}
