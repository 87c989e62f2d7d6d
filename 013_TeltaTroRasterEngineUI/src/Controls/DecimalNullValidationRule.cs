/*
 * Checks that text from a bound control parses as a decimal within optional bounds, and lets an
 * empty string pass as valid. Validate casts the value to string and parses it with the current
 * thread's culture rather than the cultureInfo argument. It then compares the result with MinValue
 * and MaxValue. Any exception, such as a bad cast, a null value or malformed text, becomes a
 * failed result carrying the exception's message.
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
   public class DecimalNullValidationRule : ValidationRulesBase
    {
            /// <summary>
            /// The bounds default to the full decimal range, so a rule with no bounds set fails
            /// only on text that does not parse.
            /// </summary>
            private decimal? _maxValue = decimal.MaxValue;
            private decimal? _minValue = decimal.MinValue;
        /// <summary>
        /// Default constructor
        /// </summary>
        public DecimalNullValidationRule()
        {
        }

        public decimal? MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public decimal?  MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            decimal? decimalvalue =0;

            try
            {
                if (((string)value).Length > 0)
                {
                    decimalvalue = decimal.Parse((string)value, Thread.CurrentThread.CurrentCulture);
                    // Reading Value on a null bound throws InvalidOperationException, which the
                    // catch turns into a failed result.
                    if ((decimalvalue < MinValue.Value))
                    {
                        // value below the range.
                        return new ValidationResult(false, "Invalid value");

                    }
                    if ((decimalvalue > MaxValue.Value))
                    {
                        // value out of range
                        return new ValidationResult(false, "Invalid value");

                    }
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
