/*
 * Makes the text frame dialog's controller over the designer's legends, with its own help id, and
 * opens the same core font dialog that the legend frame dialog uses.
 */
using System.Windows.Media;
using TeltaTro.Constants;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class LegendTextFramePropertiesController
    {
        public LegendTextFramePropertiesController(MapLegendProvider legendProvider)
            : base(ConstantsC.LegendDesignerTextFramePropsHelpId())
        {
            _legendProvider = legendProvider;
        }

        public virtual bool ShowFontPicker(string inFontFamily, double inSize, bool inItalic, bool inBold, Color inColor,
            out string outFontFamily, out double outSize, out bool outItalic, out bool outBold, out Color outColor)
        {
            // On cancel, or when the font cannot be described, this returns false and the out
            // values stay the given ones.
            return FontPicker.Show(inFontFamily, inSize, inItalic, inBold, inColor, out outFontFamily, out outSize, out outItalic, out outBold, out outColor);
        }
    }
}
