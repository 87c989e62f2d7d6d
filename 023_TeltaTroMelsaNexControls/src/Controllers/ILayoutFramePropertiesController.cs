using System.Drawing;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of the modal layout frame properties dialog: it opens the dialog and the
    /// style, symbol and help dialogs the dialog calls up, and draws the style sample.
    /// </summary>
    public interface ILayoutFramePropertiesController : IModalDialogController
    {
        /// <summary>
        /// Shows the dialog for the frame; true on OK. propertiesModified tells whether the
        /// properties were changed.
        /// </summary>
        bool ShowDialog(LayoutFrameProperties frameProperties, IFrame frame, ref bool propertiesModified);

        /// <summary>
        /// Shows the line or area style picker (ShowLinePicker) for the properties, which it
        /// changes; true when they were changed.
        /// </summary>
        bool ShowStylePicker(LayoutFrameProperties frameProperties);

        /// <summary>
        /// Shows the symbol dialog for the style passed by ref, which it replaces; true on OK.
        /// </summary>
        bool ShowSymbolDialog(ref object symbolProperties);

        /// <summary>
        /// A sample of the frame's style (or of the symbol, when symbolProperties is not null).
        /// </summary>
        Bitmap CreateStyleSampleBitmap(LayoutFrameProperties frameProperties, SymbolProperties symbolProperties, int width, int height);

        void ShowDialogHelp();
    }
}
