/*
 * Holds shared styling helpers: a lazily created singleton that owns a static list of base pens, a
 * lookup that builds a coloured, sized pen from a pattern code, and a conversion from fill pattern
 * ids to bitmaps. Only the private constructor creates the pen list, so GetWpfPen returns null
 * until Instance has been read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;
using TeltaTro.MelsaNex.LayoutManager;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class WpfStyles
    {
        private static WpfStyles _wpfStyles;
        /// <summary>
        /// Static so that the static GetWpfPen can read it; it stays null until the singleton
        /// exists.
        /// </summary>
        private static List<WpfPen> _wpfPens = null;
        private WpfStyles()
        {
            _wpfPens = new List<WpfPen>();
        }

        public static WpfStyles Instance
        {
            get
            {
                if (_wpfStyles == null)
                {
                    _wpfStyles = new WpfStyles();
                }
                return _wpfStyles;
            }
        }

        static WpfStyles() { }

        #region Pen Styles
        public static WpfPen GetWpfPen(int penPat, System.Windows.Media.Color penColor, short penWidth)
        {
            const byte OPAQUE = 127;
            WpfPen thePen = null;
           
            if (_wpfPens != null)
            {
                // Keeps the low seven bits as the list index; for example, penPat 130 gives 130 &
                // 127 = 2, which selects the third base pen.
                byte lineType = (Byte)(penPat & OPAQUE);

                // An index past the end of the list gives a null pen instead of an exception.
                if (lineType >= 0 && lineType < _wpfPens.Count)
                {
                    thePen = new WpfPen(_wpfPens[(int)lineType], penColor, penWidth);
                }
            }

            return thePen;
        }


        #endregion

       #region others

        public unsafe static Bitmap FillPatternIdToBitmap(int id)
        {
            IntPtr hBitmap;
            Bitmap BitMap = null;

            // Ids below 12 produce no bitmap, so the method returns null.
            if (id >= 12)
            {
                hBitmap = new IntPtr(Module1.GetFillPatternResourceFromId(id));
                if (hBitmap != IntPtr.Zero)
                {
                    BitMap = Bitmap.FromHbitmap(hBitmap);
                    // FromHbitmap makes its own copy of the image, so the GDI handle is released
                    // right after the copy.
                    Module1.DeleteObject(hBitmap.ToPointer());
                }
            }

            return (BitMap);
        }

        #endregion others

        #region Supported pen flags
        private static bool SupportedPenFlags(byte penFlags)
        {
            // Rejects only a nonzero value with none of the low six bits set, such as 64 or 128; a
            // value of 0, or any value with a bit from 1 through 32 set, passes.
            return !(
                ((penFlags != 0) && ((penFlags & 1) == 0)) &&
                ((penFlags & 2) == 0) &&
                ((penFlags & 4) == 0) &&
                ((penFlags & 8) == 0) &&
                ((penFlags & 16) == 0) &&
                ((penFlags & 32) == 0)
                );
        }
        #endregion

        #region Other helpers
        // To help with text on path placement
        private static void SetLastDecorationAsBeginMarker(WpfPenPass penPass)
        {
            // First check whether this is the first marker assigned, then check that there
            // was a marker
            if ((penPass != null) && (penPass.HasPenDecoration) && (penPass.PenPassDecorations.Count > 0))
            {
                // There must be at least 2 markers now, first will be the default, second will be one
                // that has just been assigned. We need to register it as the start marker.
                penPass.PenPassDecorations[penPass.PenPassDecorations.Count - 1].Placement = DecorationPlacement.Start;
            }
        }
        #endregion others

       
  
    }
}
