/*
 * Validation rules for dialog input. SelectedUnitValidationRule accepts every value, and
 * NumberValidator parses the text with UiUnitsUtility.GetDouble and requires a number above zero
 * within Min and Max, both inclusive.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Controls.EvdeVo.Properties;

namespace TeltaTro.MelsaNex.Dialogs
{
    public class SelectedUnitValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return new ValidationResult(true, null);
        }
    }

    public class NumberValidator : ValidationRule
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public string FieldName { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double number;
            try
            {
                // Text that cannot be parsed becomes the default 0 and so gets the
                // greater-than-zero message; only a non-string value, through the failing cast,
                // gets the numeric-only message.
                number = UiUnitsUtility.GetDouble((string)value, 0);
            }
            catch (Exception)
            {
                return new ValidationResult(false, Resource.InputValidation_NumericOnly);
            }
            if (number <= 0)
                return new ValidationResult(false, Resource.InputValidation_GreaterThanZero);
            // Example: with Min 1 and Max 10, "12" fails here and "10" passes.
            if (number < Min || number > Max)
                return new ValidationResult(false, string.Format(Resource.InputValidation_RangeString, FieldName, Min, Max));
            return new ValidationResult(true, null);
        }
    }
}
