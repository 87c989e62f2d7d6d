/*
 * Holds a size range given in points, together with the same range in picas, inches, millimetres
 * and centimetres, and parses the numbers typed into dialogs. PaperUnitRanges converts each bound
 * once, in its constructor, through the controller. It formats each converted value as UI text and
 * reads it back with UiUnitsUtility.GetDouble, so each limit is the value of its UI text form.
 * GetMinForUnitType and GetMaxForUnitType then pick a limit by the selected index of the unit
 * list. GetDouble accepts numbers written with either a comma or a dot as the decimal separator
 * and returns the given default instead of throwing.
 */
using System;
using System.Linq;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Dialogs
{
    public class PaperUnitRanges
    {
        // can't pass in Range.Controller_GetMin as a param, so this is the workaround
        public Controllers.ILegendFramePropertiesController Controller { get; set; }

        public PaperUnitRanges(Controllers.ILegendFramePropertiesController controller, double minPts, double maxPts)
        {
            Controller = controller;
            MinPoints = minPts;
            MaxPoints = maxPts;

            // Without a controller only the point limits are set, and every other unit keeps 0 as
            // both its minimum and its maximum.
            if (Controller != null)
            {
                // A converted value whose text fails to parse also becomes 0, the default passed
                // to GetDouble.
                MinPicas =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(minPts, (int)Controls.BorderUnits.picas)),
                        0);
                MaxPicas =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(maxPts, (int)Controls.BorderUnits.picas)),
                        0);
                MinInches =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(minPts, (int)Controls.BorderUnits.inches)),
                        0);
                MaxInches =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(maxPts, (int)Controls.BorderUnits.inches)),
                        0);
                MinMillimeters =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(minPts, (int)Controls.BorderUnits.millimeters)),
                        0);
                MaxMillimeters =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(maxPts,
                            (int)Controls.BorderUnits.millimeters)), 0);
                MinCentimeters =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(minPts,
                            (int)Controls.BorderUnits.centimeters)), 0);
                MaxCentimeters =
                    UiUnitsUtility.GetDouble(
                        Controller.DoubleToUiString(Controller.ConvertDlgUnits(maxPts,
                            (int)Controls.BorderUnits.centimeters)), 0);
            }
        }

        public double GetMinForUnitType(int selIndex)
        {
            // The index order is points, picas, inches, millimetres, centimetres. Any other index,
            // including -1, falls back to points.
            switch (selIndex)
            {
                case 0:
                    return MinPoints;
                case 1:
                    return MinPicas;
                case 2:
                    return MinInches;
                case 3:
                    return MinMillimeters;
                case 4:
                    return MinCentimeters;
                default:
                    return MinPoints;
            }
        }

        public double GetMaxForUnitType(int selIndex)
        {
            switch (selIndex)
            {
                case 0:
                    return MaxPoints;
                case 1:
                    return MaxPicas;
                case 2:
                    return MaxInches;
                case 3:
                    return MaxMillimeters;
                case 4:
                    return MaxCentimeters;
                default:
                    return MaxPoints;
            }
        }

        public double MinPoints { get; set; }

        public double MaxPoints { get; set; }

        public double MinPicas { get; set; }

        public double MaxPicas { get; set; }

        public double MinInches { get; set; }

        public double MaxInches { get; set; }

        public double MinMillimeters { get; set; }

        public double MaxMillimeters { get; set; }

        public double MinCentimeters { get; set; }

        public double MaxCentimeters { get; set; }
    }

    public class UiUnitsUtility
    {
        public static double GetDouble(string value, double defaultValue)
        {
            double convValue;
            // This is the current culture's group separator, for example "," under en-US.
            var sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;

            try
            {
                // This branch is taken only when exactly three characters follow the last group
                // separator. Example under en-US: in "1,234" the separator is at index 1, and 1 +
                // 4 = 5 equals the length, so the string is parsed with the current culture as
                // 1234. Count() here counts the characters of the string.
                if (value.LastIndexOf(sep, StringComparison.InvariantCulture) + 4 ==
                    value.Count() &&
                    value.LastIndexOf(sep, StringComparison.InvariantCulture) != -1)
                    convValue = !double.TryParse(
                        value,
                        System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.CurrentCulture,
                        out convValue)
                        ? defaultValue
                        : convValue;
                else
                {
                    // B30284 - handle value separated by either , or .
                    var vs = value.Trim().Replace(" ", string.Empty).Replace(",", ".");
                    // Every part except the last becomes the integer part and the last part
                    // becomes the fraction. Example: "1.234,5" becomes "1.234.5", splits into "1",
                    // "234" and "5", and is rebuilt as "1234.5". Under en-US, "1.5" also comes
                    // here and reads as 1.5.
                    var s = vs.Split('.');
                    if (s.Count() > 1)
                    {
                        vs = string.Join(string.Empty, s.Take(s.Count() - 1).ToArray());
                        vs = string.Format("{0}.{1}", vs, s.Last());
                    }
                    // Because of the normalisation above, this step does not depend on the
                    // culture's decimal separator. A string with no number, such as "", throws and
                    // is caught below.
                    convValue = double.Parse(vs, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // Any failure, including a null value, returns defaultValue, so an exception
                // raised in this method is not passed on.
                convValue = defaultValue;
            }
            return convValue;
        }
    }
}
