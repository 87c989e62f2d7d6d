using System;
using System.Globalization;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// A convenient extension class to handle rounding of double, decimal and float numbers.
    /// </summary>
    public static class NumberExtension
    {
        /// <summary>
        /// Number of decimal places for the rounded double number. Default is 0.
        /// </summary>
        /// <param name="value">Double</param>
        /// <param name="numofDigits">Number of decimal places.</param>
        /// <returns>Rounded Double</returns>
        public static double RoundedDoubleNumber(this Double value, int numofDigits = 0)
        {
            double minValue;
            // The threshold is parsed with the invariant culture, so the '.' in it is read as the
            // decimal separator under any locale.
            double.TryParse(MinString(numofDigits), NumberStyles.Float, CultureInfo.InvariantCulture, out minValue);
            //Don't attempt to round if value is below minValue.
            if (Math.Abs(value) <= minValue)
            {
                return value;
            }
            // Midpoints round away from zero, so 2.5 gives 3 and -2.5 gives -3. The digit count
            // must be 0 to 15, or Math.Round throws.
            return Math.Round(value, numofDigits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Number of decimal places for the rounded decimal number. Default is 0.
        /// </summary>
        /// <param name="value">Decimal</param>
        /// <param name="numofDigits">Number of decimal places.</param>
        /// <returns>Rounded Decimal</returns>
        public static decimal RoundedDecimalNumber(this decimal value, int numofDigits = 0)
        {
            decimal minValue;
            decimal.TryParse(MinString(numofDigits), NumberStyles.Number, CultureInfo.InvariantCulture, out minValue);
            //Don't attempt to round if value is below minValue.
            if (Math.Abs(value) <= minValue)
            {
                return value;
            }
            // For decimal, Math.Round accepts 0 to 28 digits.
            return Math.Round(value, numofDigits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Number of decimal places for the rounded float number. Default is 0.
        /// </summary>
        /// <param name="value">Float</param>
        /// <param name="numofDigits">Number of decimal places.</param>
        /// <returns>>Rounded Float</returns>
        public static float RoundedFloatNumber(this float value, int numofDigits = 0)
        {
            float minValue;
            float.TryParse(MinString(numofDigits), NumberStyles.Float, CultureInfo.InvariantCulture, out minValue);
            //Don't attempt to round if value is below minValue.
            if (Math.Abs(value) <= minValue)
            {
                return value;
            }
            // Math.Round has no float overload. The value is widened to double, rounded, then
            // narrowed back.
            return Convert.ToSingle(Math.Round(value, numofDigits, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Builds the rounding threshold for a digit count: 2 gives "0.001" and 0 gives "0.1". A
        /// negative count skips the loop and also gives "0.1".
        /// </summary>
        private static string MinString(int numofDigits)
        {
            string minValue = "0.";
            for (int i = 0; i < numofDigits; i++)
            {
                minValue += "0";
            }
            minValue += "1";
            return minValue;
        }
    }
}
