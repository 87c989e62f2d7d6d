using System;
using System.Globalization;
using System.Windows.Media;
using TeltaTro.Constants;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The legend frame properties dialog's units (BorderUnits: points, picas, inches,
    /// millimetres, centimetres, which are also the paper unit codes of the frame), fonts and the
    /// layer's row texts and counts.
    /// </summary>
    public partial class LegendFramePropertiesController
    {
        /// <param name="legendProvider">the legends of the designer</param>
        /// <param name="hMapLayer">the layer whose legend the dialog edits</param>
        public LegendFramePropertiesController(MapLegendProvider legendProvider, ulong hMapLayer)
            : base(ConstantsC.LegendDesignerFramePropsHelpId())
        {
            _legendProvider = legendProvider;
            _hMapLayer = hMapLayer;
        }

        public virtual double ConvertDlgUnits(double unitNum, short paperUnitTypeTo, short paperUnitTypeFrom = (short)BorderUnits.points)
        {
            return unitNum * PointsPerUnit(paperUnitTypeFrom) / PointsPerUnit(paperUnitTypeTo);
        }

        /// <summary>
        /// Two decimals at most, in the user's culture: 1.5 gives "1.5", 2.125 "2.13".
        /// </summary>
        public virtual string DoubleToUiString(double newNum)
        {
            return Math.Round(newNum, 2, MidpointRounding.AwayFromZero).ToString("0.##", CultureInfo.CurrentCulture);
        }

        public virtual double UiStringToDouble(string newNum)
        {
            return UiUnitsUtility.GetDouble(newNum, 0);
        }

        /// <summary>
        /// The unit's abbreviation as MapBasic writes it ("pt", "in" ...); points for an unknown
        /// unit.
        /// </summary>
        public virtual string GetUnitAbbreviaton(int selUnit, bool isDialog)
        {
            return selUnit > 0 && selUnit < UnitAbbreviations.Length ? UnitAbbreviations[selUnit] : UnitAbbreviations[0];
        }

        public virtual bool ShowFontPicker(string inFontFamily, double inSize, bool inItalic, bool inBold, Color inColor,
            out string outFontFamily, out double outSize, out bool outItalic, out bool outBold, out Color outColor)
        {
            return FontPicker.Show(inFontFamily, inSize, inItalic, inBold, inColor, out outFontFamily, out outSize, out outItalic, out outBold, out outColor);
        }

        /// <summary>
        /// The core counts the layer's records again; the rows then show the new counts.
        /// </summary>
        public virtual void RecalcRecordCounts(LegendFrameProperties legendFrameProperties)
        {
            if (_hMapLayer != 0)
            {
                Module1.MapLayerCountStyles(_hMapLayer);
            }
        }

        /// <summary>
        /// Every row gets back the text the core gives its style.
        /// </summary>
        public virtual unsafe void RecalcDefaultText(LegendFrameProperties legendFrameProperties)
        {
            if (legendFrameProperties == null || _hMapLayer == 0)
            {
                return;
            }
            foreach (LabelRow row in legendFrameProperties.LabelRows)
            {
                ulong hStyleDefs;
                int styleType;
                int collectionFlags;
                char* text;
                long count;
                if (Module1.MapLayerStyle(_hMapLayer, row.OriginalIndex, &hStyleDefs, &styleType, &collectionFlags, &text, &count) != 0 && text != null)
                {
                    row.Label = new string(text);
                }
            }
        }

        /// <summary>
        /// The theme's swatch sizes (points) as the dialog starts with them.
        /// </summary>
        public virtual void InitThematicHandleSwatchProps(double regionSizeWidth, double regionSizeHeight, double lineSizeWidth)
        {
            if (_hThematic != 0)
            {
                Module1.ThemeSetSwatchSize(_hThematic, regionSizeWidth, regionSizeHeight, lineSizeWidth);
            }
        }

        /// <summary>
        /// The dialog's edits go to the theme's legend: its texts and swatch sizes (in points).
        /// </summary>
        private unsafe bool UpdateThematicHandle(LegendFrameProperties legendFrameProperties)
        {
            short from = legendFrameProperties.PaperUnitType;
            bool updated = Module1.ThemeSetSwatchSize(_hThematic,
                ConvertDlgUnits(legendFrameProperties.RegionSampleWidth, (short)BorderUnits.points, from),
                ConvertDlgUnits(legendFrameProperties.RegionSampleHeight, (short)BorderUnits.points, from),
                ConvertDlgUnits(legendFrameProperties.LineSampleWidth, (short)BorderUnits.points, from)) != 0;
            fixed (char* title = legendFrameProperties.FrameTitle ?? string.Empty)
            fixed (char* subtitle = legendFrameProperties.FrameSubtitle ?? string.Empty)
            {
                return updated && Module1.ThemeSetLegendText(_hThematic, title, subtitle) != 0;
            }
        }

        /// <summary>
        /// The list index of a paper unit code (they are the same numbers); 0 (points) for an
        /// unknown one.
        /// </summary>
        private int GetCurrentPaperUnitIndex(int curUnit)
        {
            return curUnit > 0 && curUnit < UnitAbbreviations.Length ? curUnit : 0;
        }

        private short GetPaperUnitsByID(int index)
        {
            return (short)GetCurrentPaperUnitIndex(index);
        }

        private static double PointsPerUnit(short unit)
        {
            switch ((BorderUnits)unit)
            {
                case BorderUnits.picas:
                    return 12;
                case BorderUnits.inches:
                    return 72;
                case BorderUnits.millimeters:
                    return 72 / 25.4;
                case BorderUnits.centimeters:
                    return 72 / 2.54;
                default:
                    return 1;
            }
        }

        private static readonly string[] UnitAbbreviations = { "pt", "pc", "in", "mm", "cm" };

        private readonly ulong _hMapLayer;
    }

    /// <summary>
    /// The core's font dialog for the legend dialogs.
    /// </summary>
    internal static class FontPicker
    {
        /// <summary>
        /// Shows the font dialog starting from the given font; on cancel the out values are the
        /// given ones and false is returned.
        /// </summary>
        internal static unsafe bool Show(string inFontFamily, double inSize, bool inItalic, bool inBold, Color inColor,
            out string outFontFamily, out double outSize, out bool outItalic, out bool outBold, out Color outColor)
        {
            outFontFamily = inFontFamily;
            outSize = inSize;
            outItalic = inItalic;
            outBold = inBold;
            outColor = inColor;
            XFONT font;
            if (!InteropUtility.SetFontInfo(&font, inFontFamily, inSize, inBold, inItalic, inColor)
                || Module1.ShowFontDialog(InteropUtility.ObtainDialogOwner(e_win_type.WIN_PAPER_LEGEND), &font) == 0)
            {
                return false;
            }
            return InteropUtility.GetFontInfo(&font, out outFontFamily, out outSize, out outBold, out outItalic, out outColor);
        }
    }
}
