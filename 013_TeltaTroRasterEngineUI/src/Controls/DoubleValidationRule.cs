/*
 * Checks that text parses as a double within inclusive bounds, and rejects an empty string with
 * "Empty string". The value is cast to string and parsed with the current thread's culture,
 * ignoring the cultureInfo argument. A failed cast, null input or malformed text throws, and the
 * catch returns the exception's message.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule class to validate input string conversion to double type.
    /// </summary>
    public class DoubleValidationRule : ValidationRulesBase
    {
        /// <summary>
        /// The defaults span the whole double range, so a rule with no bounds set only checks that
        /// the text parses.
        /// </summary>
        private double _maxValue = double.MaxValue;
        private double _minValue = double.MinValue;
        /// <summary>
        /// Default constructor
        /// </summary>
        public DoubleValidationRule()
        {
        }

        public Double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public Double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            Double doublevalue = 0;
        
            try
            {
                if (((string)value).Length > 0)
                {
                    // This parse accepts exponent notation, so "1e3" yields 1000, which is then
                    // compared with the bounds.
                    doublevalue = double.Parse((string)value, Thread.CurrentThread.CurrentCulture);
                    if ((doublevalue < MinValue))
                    {
                        // value below the range.
                        return new ValidationResult(false, "Invalid value");

                    }
                    if ((doublevalue > MaxValue))
                    {
                        // value out of range
                        return new ValidationResult(false, "Invalid value");

                    }
                }
                else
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
