using System;
using System.Globalization;
using System.Windows.Controls;


namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule class to validate that a value has been entered.
    /// </summary>
    public class IsRequiredValidationRule : ValidationRulesBase
    {
        /// <summary>
        /// Fails when the value is not a string or is empty or whitespace.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
           try
            {
                // A non-string value, such as a boxed number, counts as missing because the "as"
                // cast yields null.
                if (string.IsNullOrWhiteSpace(value  as string ))
                {
                    return new ValidationResult(false, "mandatory  field");
                }
            }
            catch (Exception)
            {
                return new ValidationResult(false, "mandatory  field");
            }
            return new ValidationResult(true, null);
        }
    }
}
