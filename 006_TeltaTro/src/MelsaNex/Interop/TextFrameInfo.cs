/*
 * Public-field record of a text frame's refresh and visibility flags, position, width and title.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using TeltaTro.MelsaNex.Controls;

    public class TextFrameInfo
    {
        public bool bRefreshable;
        public bool bVisible;
        public double posX;
        public double posY;
        public double frameWidth;
        public LegendTextFrame pLegendTitle;
        public bool bTitleFrame;
    }
}
