/*
 * Declares the contract for the text frame properties dialog: show it, show help, pick a font, and
 * read the maximum text length.
 */
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    public interface ILegendTextFramePropertiesController : IModalDialogController
    {
        bool ShowDialog(LegendTextFrameProperties legendTextFrameProperties);
        void ShowDialogHelp();
        bool ShowFontPicker(string inFontFamily, double inSize, bool inItalic, bool inBold, Color inColor,
                            out string outFontFamily, out double outSize, out bool outItalic, out bool outBold, out Color outColor);
        /// <summary>
        /// Limit on text frame length, exposed so the dialog can check its input.
        /// </summary>
        int GetTextFrameTextMaxLen();
    }
}
