/*
 * Checks that text parses as a float within inclusive bounds. Unlike the double and decimal rules,
 * it lets an empty string pass as valid. Parsing uses the current thread's culture, not the
 * cultureInfo argument. Any exception, including one from a non-string or null value, becomes a
 * failed result with the exception's message.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule class to validate input string conversion to float type.
    /// </summary>
    public class FloatValidationRule : ValidationRulesBase
    {
        private float _maxValue = float.MaxValue;
        private float _minValue = float.MinValue;
        /// <summary>
        /// Default constructor
        /// </summary>
        public FloatValidationRule()
        {
        }

        public float MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public float MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double doublevalue = 0;
        
            try
            {
                if (((string)value).Length > 0)
                {
                    // The float result is widened into a double, and the float bounds are widened
                    // the same way when compared. The checks therefore run in double precision on
                    // values already rounded to float.
                    doublevalue = float.Parse((string)value, Thread.CurrentThread.CurrentCulture);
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

            }
            catch (Exception e)
            {
                return new ValidationResult(false, e.Message);
            }
            return new ValidationResult(true, null);


        }
    }
    
}
