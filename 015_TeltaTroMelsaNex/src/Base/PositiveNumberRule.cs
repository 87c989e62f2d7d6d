/*
 * WPF validation rule that accepts text only when it parses as a number greater than zero; any
 * other input gets the resource warning message.
 */
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Base
{
    public class PositiveNumberRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            double allowedDouble = 0;

            bool isValid = true;

            try
            {
                string stringValue = (string)value;

                // Null or empty text skips parsing and leaves allowedDouble at 0, so it fails the
                // positive check below.
                if (!string.IsNullOrEmpty(stringValue))
                {
                    // Parses with the current thread culture, not the cultureInfo argument.
                    allowedDouble = double.Parse(stringValue);
                }
            }
            catch (System.Exception)
            {
                isValid = false;
            }

            if (allowedDouble <= 0)
            {
                isValid = false;
            }

            if (!isValid)
            {
          
                return new ValidationResult(false, mibase.Properties.Resources.Warning_Positive); ;
            }

            return new ValidationResult(true, null);
        }
    }
}
