using System;
using System.Collections.Generic;
using System.Globalization;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The half of AdornmentModelOps that talks to the core: paper units, numbers as the
    /// adornment dialogs show them, and the adornments handed to the core's map window.
    /// </summary>
    public partial class AdornmentModelOps
    {
        /// <summary>The paper units the adornment dialogs offer, by the core's unit number.</summary>
        private static readonly string[] PaperUnitNames = { "in", "cm", "mm", "pt" };

        /// <summary>
        /// Lists the paper units and their numbers; paperUnitListIndex is set to the position of
        /// paperUnit in the list (0 when it is not there).
        /// </summary>
        public static void GetPaperUnits(List<string> paperUnits, List<Int16> paperUnitValues, Int16 paperUnit, ref short paperUnitListIndex)
        {
            paperUnitListIndex = 0;
            for (short unit = 0; unit < PaperUnitNames.Length; unit++)
            {
                if (unit == paperUnit)
                    paperUnitListIndex = (short)paperUnits.Count;
                paperUnits.Add(PaperUnitNames[unit]);
                paperUnitValues.Add(unit);
            }
        }

        /// <summary>
        /// Whether the text is a number in the user's format; unless quiet, the user is told
        /// when it is not.
        /// </summary>
        public static bool VerifyNumericValue(string value, bool quiet)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                return true;
            if (!quiet)
                InteropUtility.ShowMessage(string.Format(CultureInfo.CurrentCulture, "\"{0}\" is not a number.", value));
            return false;
        }

        /// <summary>
        /// A value with the given number of decimals, in the user's format when localized, else
        /// in the invariant one.
        /// </summary>
        public static string FormatValue(double value, Int16 valueUnit, Int16 precisionDigits, bool localized)
        {
            return value.ToString("F" + Math.Max((short)0, precisionDigits), localized ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the core's two style settings draw the same.</summary>
        public static bool AreToolsSame(UIntPtr hToolSettings1, UIntPtr hToolSettings2, bool isBackgroundStyle)
        {
            return Module1.ToolSettingsAreSame(hToolSettings1, hToolSettings2, isBackgroundStyle) != 0;
        }

        /// <summary>Creates (or, in edit mode, replaces) the scale bar in its map window.</summary>
        public static void GenerateScaleBar(ScaleBarInfo scaleBarInfo)
        {
            CommonAdornmentInfo common = scaleBarInfo.AdornmentInformation.Value;
            Module1.CreateScaleBarAdornment((long)common.MapWindowID.Value, common.IsEditMode, common.Position.Value,
                common.OffsetX.Value, common.OffsetY.Value, common.PaperUnits.Value, scaleBarInfo.BarStyle.Value,
                scaleBarInfo.BarLength.Value, scaleBarInfo.ToolSetting.FHandle, scaleBarInfo.BackgroundToolSetting.FHandle);
        }

        /// <summary>Creates a scale bar with the default bar from the common settings alone.</summary>
        public static void GenerateScaleBar(CommonAdornmentInfo adornmentInfo)
        {
            GenerateScaleBar(CreateScaleBarInfo(adornmentInfo));
        }

        /// <summary>Creates (or, in edit mode, replaces) the table panel in its map window.</summary>
        public static void GenerateTableAdornment(TableAdornmentInfo tableAdornmentInfo)
        {
            CommonAdornmentInfo common = tableAdornmentInfo.AdornmentInformation.Value;
            Module1.CreateTableAdornment((long)common.MapWindowID.Value, common.IsEditMode, common.Position.Value,
                common.OffsetX.Value, common.OffsetY.Value, common.PaperUnits.Value, tableAdornmentInfo.TableName.Value,
                tableAdornmentInfo.BackgroundToolSetting.FHandle);
        }

        /// <summary>A scale bar with the core's default bar and background styles.</summary>
        public static ScaleBarInfo CreateScaleBarInfo(CommonAdornmentInfo adornmentInfo)
        {
            return new ScaleBarInfo(adornmentInfo, new ToolSettingsWrapper(Module1.GetDefaultToolSettings(0)), new ToolSettingsWrapper(Module1.GetDefaultToolSettings(1)));
        }

        /// <summary>A table panel with the core's default background style.</summary>
        public static TableAdornmentInfo CreateTableAdornmentInfo(CommonAdornmentInfo adornmentInfo)
        {
            return new TableAdornmentInfo(adornmentInfo, new ToolSettingsWrapper(Module1.GetDefaultToolSettings(1)));
        }
    }
}
