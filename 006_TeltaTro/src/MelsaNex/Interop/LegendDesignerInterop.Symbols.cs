/*
 * Reads a core font symbol's face name, point size, fill colour, bold and italic flags, and halo
 * and shadow effects into a FontSymbolInfo through one native call, converting each native colour
 * to a CLR colour.
 */
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class LegendDesignerInterop
    {
        /// <summary>
        /// The font, size (points), colours and effects of a core font symbol. Fields the core
        /// cannot tell are left as they are.
        /// </summary>
        public static unsafe void ConvertToFontSymbolInfo(SYMBOL* symbol, FontSymbolInfo info)
        {
            // With no symbol or no target there is nothing to read or fill, so the call changes
            // nothing.
            if (symbol == null || info == null)
            {
                return;
            }
            // The core writes the face name into this stack buffer; it gets FaceLength as the
            // limit, and new string(face) later reads up to the first null character.
            char* face = stackalloc char[FaceLength];
            double size;
            uint color;
            short bold;
            short italic;
            short halo;
            uint haloColor;
            short shadow;
            uint shadowColor;
            // A zero result means the core could not describe the symbol, and every field of info
            // keeps its old value.
            if (Module1.symbol_font_info(symbol, face, FaceLength, &size, &color, &bold, &italic, &halo, &haloColor, &shadow, &shadowColor) == 0)
            {
                return;
            }
            info.fontFamily = new string(face);
            info.size = size;
            info.fillColor = InteropUtility.NativeToClrColor(color);
            info.bold = bold != 0;
            info.italic = italic != 0;
            info.halo = halo != 0;
            info.haloColor = InteropUtility.NativeToClrColor(haloColor);
            info.shadow = shadow != 0;
            info.shadowColor = InteropUtility.NativeToClrColor(shadowColor);
        }

        private const int FaceLength = 64;
    }
}
