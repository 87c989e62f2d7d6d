/*
 * Checks that text parses as an unsigned 32-bit integer using the current thread's culture, and
 * fails with "Empty value" for an empty string.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule class to validate input string conversion to Integer type
    /// </summary>
    public class UInt32ValidationRule : ValidationRulesBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public UInt32ValidationRule()
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            
            try
            {
                // Negative or too-large input, such as "-1" or "4294967296", makes uint.Parse
                // throw OverflowException. A null or non-string value also throws. In each case
                // the catch returns the exception's message.
                if (((string)value).Length > 0)
                                uint.Parse((string)value, Thread.CurrentThread.CurrentCulture);
                else
                {
                    return new ValidationResult(false, "Empty value");
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, e.Message);
            }
            return new ValidationResult(true, null);
        }
    }
}
