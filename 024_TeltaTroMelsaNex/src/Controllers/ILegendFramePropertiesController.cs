/*
 * Declares the contract for the legend frame properties dialog: showing it and its help, picking
 * fonts, recalculating record counts and default text, and converting measurements between paper
 * units and UI strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    public interface ILegendFramePropertiesController : IModalDialogController
    {
        bool ShowDialog(LegendFrameProperties legendFrameProperties);
        /// <summary>
        /// Overload that also passes a native handle for theme properties.
        /// </summary>
        bool ShowDialog(LegendFrameProperties legendFrameProperties, UIntPtr fHandleThemeProperties);
        void ShowDialogHelp();
        /// <summary>
        /// Each in parameter has a matching out parameter, so the caller gets back the whole font
        /// selection.
        /// </summary>
        bool ShowFontPicker(string inFontFamily, double inSize, bool inItalic, bool inBold, Color inColor,
                            out string outFontFamily, out double outSize, out bool outItalic, out bool outBold, out Color outColor);
        void RecalcRecordCounts(LegendFrameProperties legendFrameProperties);
        void RecalcDefaultText(LegendFrameProperties legendFrameProperties);
        IEnumerable<string> GetPaperUnitsList();
        string GetUnitAbbreviaton(int selUnit, bool isDialog);
        /// <summary>
        /// The value is converted from paperUnitTypeFrom (by default points) to paperUnitTypeTo;
        /// note the target comes before the source.
        /// </summary>
        double ConvertDlgUnits(double unitNum, short paperUnitTypeTo, short paperUnitTypeFrom = (short)BorderUnits.points);
        string DoubleToUiString(double newNum);
        double UiStringToDouble(string newNum);
        int GetPaperUnitIndex(int curUnit);
        /// <summary>
        /// Returns a short unit code, the same type that ConvertDlgUnits takes for its unit
        /// arguments.
        /// </summary>
        short GetPaperUnits(int index);
        void InitThematicHandleSwatchProps(double regionSizeWidth, double regionSizeHeight, double lineSizeWidth);
    }
}
