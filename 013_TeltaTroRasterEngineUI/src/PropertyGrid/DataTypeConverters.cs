using System;
using System.Globalization;
using System.Threading;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// Converts a double into a decimal place controlled string - used to deal with rounding display problems in the grid
    /// </summary>
    public class DoubleTypeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Delegate used to retrieve a bool indicating whether to use rounding and how many decimal places to round by from a calling assembly.
        /// </summary>
        public static Func<Tuple<bool, int>> DecimalPrecision;

        /// <summary>
        /// Same shared-instance pattern as the other converters, written with a null-coalescing
        /// assignment.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new DoubleTypeConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only convert if matched type otherwise return
            if (!(value is double))
            {
                return value;
            }

            // Rounding applies only when the binding passes no ConverterParameter or an empty
            // string one.
            return GetDisplayDoubleValue((double)value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty input and unparsable text both return the message string instead of a double,
            // so the binding's own type conversion handles it rather than this method storing a
            // number.
            if (string.IsNullOrEmpty(value as string))
            {
                return "Please enter a valid number";
            }
            double result;

            // should parse exponent as the grid description group contains exponential number formats
            // i.e. E-05 in the Rotatiuon property
            if (!double.TryParse((string)value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
                                 Thread.CurrentThread.CurrentCulture, out result))
            {
                return "Please enter a valid number";
            }
            return result;
        }

        /// <summary>
        /// Given value and returns a display format of the value that is rounded. If the boolean Rounding property is false or the parameter passed in
        /// is false then will not take rounding into account.
        /// </summary>
        /// <param name="value">Double value to round</param>
        /// <param name="parameter">Category string - but either NoRounding or InputRounding</param>
        /// <returns></returns>
        public static string GetDisplayDoubleValue(double value, object parameter = null)
        {
            bool useInputRounding = false;
            bool applyRounding = false;
            int decimalDigits = 0;
            // Any parameter that is not a string throws an InvalidCastException here.
            if (parameter == null || ((string)parameter) == string.Empty)
            {
                useInputRounding = true;
            }
            // With no delegate set, rounding stays off and the value is shown in full.
            if (DecimalPrecision != null)
            {
                var roundingAndDigits = DecimalPrecision();
                applyRounding = roundingAndDigits.Item1;
                decimalDigits = roundingAndDigits.Item2;
            }
            // Both conditions must hold: the delegate turns rounding on and the binding does not
            // opt out with a parameter.
            if (!(applyRounding && useInputRounding))
            {
                return value.ToString(Thread.CurrentThread.CurrentCulture);
            }

            // For example, 3.14159 with 2 digits shows as "3.14" when the rounding helper rounds
            // to that many places.
            var doubleValue = NumberExtension.RoundedDoubleNumber(value, decimalDigits);

            return doubleValue.ToString(Thread.CurrentThread.CurrentCulture);
        }
    }

    /// <summary>
    /// Converts a float into a decimal place controlled string - used to deal with rounding display problems in the grid
    /// </summary>
    public class FloatTypeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Delegate used to retriewe a bool indicating wehter to use rounding and how many decimal places to round by from a calling assembly.
        /// </summary>
        public static Func<Tuple<bool, int>> DecimalPrecision;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new FloatTypeConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only convert if matched type otherwise return
            if (!(value is float))
            {
                return value;
            }

            return GetDisplayFloatValue((float)value, parameter);
        }

        /// <summary>
        /// This follows the double converter: empty or unparsable text gives back the message
        /// string, not a float.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                return "Please enter a valid number";
            }
            float result;

            // should parse exponent as the grid description group contains exponential number formats
            // i.e. E-05 in the Rotatiuon property
            if (!float.TryParse((string)value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
                Thread.CurrentThread.CurrentCulture, out result))
            {
                return "Please enter a valid number";
            }
            return result;
        }

        /// <summary>
        /// Given value and returns a display format of the value that is rounded. If the boolean Rounding property is false or the parameter passed in
        /// is false then will not take rounding into account.
        /// </summary>
        /// <param name="value">Float value to round</param>
        /// <param name="parameter">Category string - but either NoRounding or InputRounding</param>
        /// <returns></returns>
        public static string GetDisplayFloatValue(float value, object parameter = null)
        {
            bool useInputRounding = false;
            bool applyRounding = false;
            int decimalDigits = 0;
            // As in the double converter, a non-empty parameter turns rounding off and a parameter
            // that is not a string throws.
            if (parameter == null || ((string)parameter) == string.Empty)
            {
                useInputRounding = true;
            }
            if (DecimalPrecision != null)
            {
                var roundingAndDigits = DecimalPrecision();
                applyRounding = roundingAndDigits.Item1;
                decimalDigits = roundingAndDigits.Item2;
            }
            // The float is formatted after rounding, so the display can still show float precision
            // artefacts.
            if (applyRounding && useInputRounding)
            {
                var floatValue = NumberExtension.RoundedFloatNumber(value, decimalDigits);

                return floatValue.ToString(Thread.CurrentThread.CurrentCulture);
            }
            return value.ToString(Thread.CurrentThread.CurrentCulture);
        }
    }

    /// <summary>
    /// Converts a decimal into a decimal place controlled string - used to deal with rounding display problems in the grid
    /// </summary>
    public class DecimalTypeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Delegate used to retrieQve a bool indicating whether to use rounding and how many decimal places to round by from a calling assembly.
        /// </summary>
        public static Func<Tuple<bool, int>> DecimalPrecision;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new DecimalTypeConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only convert if matched type otherwise return
            if (!(value is decimal))
            {
                return value;
            }

            return GetDisplayDecimalValue((decimal)value, parameter);
        }

        /// <summary>
        /// Unlike the double and float converters, empty input gives a double 0.0 rather than a
        /// decimal, and unparsable input gives null rather than a message.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                return 0.0D;
            }
            decimal result;

            if (!decimal.TryParse((string)value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
                Thread.CurrentThread.CurrentCulture, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Given value and returns a display format of the value that is rounded. If the boolean Rounding property is false or the parameter passed in
        /// is false then will not take rounding into account.
        /// </summary>
        /// <param name="value">Decimal value to round</param>
        /// <param name="parameter">Category string - but either NoRounding or InputRounding</param>
        /// <returns></returns>
        public static string GetDisplayDecimalValue(decimal value, object parameter = null)
        {
            bool useInputRounding = false;
            bool applyRounding = false;
            int decimalDigits = 0;
            // As in the double converter, a non-empty parameter turns rounding off and a parameter
            // that is not a string throws.
            if (parameter == null || ((string) parameter) == string.Empty)
            {
                useInputRounding = true;
            }
            if (DecimalPrecision != null)
            {
                var roundingAndDigits = DecimalPrecision();
                applyRounding = roundingAndDigits.Item1;
                decimalDigits = roundingAndDigits.Item2;
            }
            
            // With no delegate set, or rounding off, the full decimal is shown, with its trailing
            // zeros kept by its scale.
            if (!(applyRounding && useInputRounding))
            {
                return value.ToString(Thread.CurrentThread.CurrentCulture);
            }

            decimal decimalValue = NumberExtension.RoundedDecimalNumber(value, decimalDigits);

            return decimalValue.ToString(Thread.CurrentThread.CurrentCulture);
        }
    }

    /// <summary>
    /// Converts a decimalNull into a decimal place controlled string - used to deal with rounding display problems in the grid
    /// </summary>
    public class DecimalNullTypeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Delegate used to retrieve a bool indicating whether to use rounding and how many decimal places to round by from a calling assembly.
        /// </summary>
        public static Func<Tuple<bool, int>> DecimalPrecision;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new DecimalNullTypeConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only convert if matched type otherwise return
            var decimalNullType = value as decimal?;
            // A null, or any value that is not a decimal, is passed through unchanged, so a null
            // never reaches the formatter.
            if (!decimalNullType.HasValue)
            {
                return value;
            }

            return GetDisplayDecimalNullValue(decimalNullType, parameter);
        }

        /// <summary>
        /// Empty text gives back null, parsable text gives back a decimal and unparsable text gives
        /// back the message.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                return null;
            }
            decimal result;

            if (!decimal.TryParse((string)value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
                Thread.CurrentThread.CurrentCulture, out result))
            {
                return "Please enter a valid number";
            }
            return result;
        }

        /// <summary>
        /// Given value and returns a display format of the value that is rounded. If the boolean Rounding property is false or the parameter passed in
        /// is false then will not take rounding into account.
        /// </summary>
        /// <param name="value">Decimal? value to round</param>
        /// <param name="parameter">Category string - but either NoRounding or InputRounding</param>
        /// <returns></returns>
        public static string GetDisplayDecimalNullValue(decimal? value, object parameter = null)
        {
            bool useInputRounding = false;
            bool applyRounding = false;
            int decimalDigits = 0;
            if (parameter == null || ((string) parameter) == string.Empty)
            {
                useInputRounding = true;
            }

            // The null check comes after the parameter cast, so a parameter that is not a string
            // throws even when the value is null.
            if (!value.HasValue)
            {
                return string.Empty;
            }

            if (DecimalPrecision != null)
            {
                var roundingAndDigits = DecimalPrecision();
                applyRounding = roundingAndDigits.Item1;
                decimalDigits = roundingAndDigits.Item2;
            }

            if (!(applyRounding && useInputRounding))
            {
                return value.Value.ToString(Thread.CurrentThread.CurrentCulture);
            }

            // The cast from decimal? is safe here because the null case has already returned an
            // empty string.
            decimal nullDecimalValue = NumberExtension.RoundedDecimalNumber((decimal) value, decimalDigits);

            return nullDecimalValue.ToString(Thread.CurrentThread.CurrentCulture);
        }
    }

}
