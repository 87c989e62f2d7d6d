/*
 * Checks that text parses as a decimal between MinValue and MaxValue inclusive. Unlike the
 * nullable variant, it rejects an empty string with "Empty string". Parsing uses the current
 * thread's culture, not the cultureInfo argument, so under a German culture "1,5" reads as 1.5.
 * Any exception is caught and its message is returned as the error, whether it comes from a
 * non-string or null value, malformed text or a number beyond decimal's range.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule class to validate input string conversion to decimal type. 
    /// </summary>
    public class DecimalValidationRule : ValidationRulesBase
    {
        private decimal _maxValue = decimal.MaxValue;
        private decimal _minValue = decimal.MinValue;
        /// <summary>
        /// Default constructor
        /// </summary>
        public DecimalValidationRule()
        {
        }

        public decimal MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public decimal MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            decimal decimalvalue = 0;
            
            try
            {
                if (((string)value).Length > 0)
                {
                    decimalvalue = decimal.Parse((string)value, Thread.CurrentThread.CurrentCulture);
                    // The bounds are inclusive. With MinValue 0 and MaxValue 100, "100" passes,
                    // while "150" fails at the next check.
                    if ((decimalvalue < MinValue))
                    {
                        // value below the range.
                        return new ValidationResult(false, "Invalid value");

                    }
                    if ((decimalvalue > MaxValue))
                    {
                        // value out of range
                        return new ValidationResult(false, "Invalid value");

                    }
                }else
                {
                    return new ValidationResult(false, "Empty string");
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
