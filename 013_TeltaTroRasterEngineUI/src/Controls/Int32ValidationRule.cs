using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    	/// Validation rule class to validate input string conversion to Int32 type
    	/// </summary>
    public class Int32ValidationRule : ValidationRulesBase
	{        
        private bool _isRequiredField;
        /// <summary>
        /// Default constructor
        /// </summary>
        public Int32ValidationRule()
		{
		}
		
        /// <summary>
        /// Enables validation rule on empty string if is set  to true, default is false
        /// </summary>
        public bool IsRequiredField
        {
            get { return _isRequiredField; }
            set { _isRequiredField = value; }
        }

        /// <summary>
        /// Empty text passes the parse step, so it only fails when IsRequiredField is true. A
        /// non-string value makes the cast throw, and the exception message becomes the error text.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{			
			try
			{
                // Parsing uses the current thread culture rather than the cultureInfo argument, so
                // "1,5" or "1.000" is accepted or rejected by the UI culture.
                if (((string)value).Length > 0)
                                    int.Parse((string)value, Thread.CurrentThread.CurrentCulture);
            }
			catch (Exception e)
			{
                return new ValidationResult(false, e.Message);
            }

            // The required check runs after parsing, so bad text reports the parse error rather
            // than "mandatory field".
            if (_isRequiredField)
            {
                if ((value == null) || (string.IsNullOrEmpty(value.ToString())))
                {
                    return new ValidationResult(false, "mandatory  field");
                }
            }

            return new ValidationResult(true, null);
		}
	}
}
