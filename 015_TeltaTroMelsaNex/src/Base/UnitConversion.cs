using System;

using System.Linq;

namespace TeltaTro.MelsaNex.Base
{
#region Copied from MiTrace.exe
	/// <summary>
	/// This class encapsulates the logic needed to convert distance measurements in one 
	/// unit type to another.
	/// </summary>
    public class UnitConversion
    {
		/// <summary>
		/// constant number of cms in an inch
		/// </summary>
		private const double CmsInAnInch = 2.54;

		/// <summary>
		/// constant number of mms in an inch
		/// </summary>
		private const double MmsInAnInch = 25.4;

		/// <summary>
		/// constant number of Picas in an inch
		/// </summary>
		private const double PicasInAnInch = 6f;

		/// <summary>
		/// constant number of Points in an inch
		/// </summary>
		private const double PointsInAnInch = 72f;

		/// <summary>
		/// Converts the value of one distance unit type to another distance unit type
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="currentUnits">The associated type of unit for the value to be converted.</param>
		/// <param name="targetUnits">The type of units to which the value is to be converted.</param>
		/// <returns>A value in the targeted unit type.</returns>
		public static double ConvertUnits(double value, PaperUnits currentUnits, PaperUnits targetUnits)
		{
			// Every conversion goes through inches. Example: 10 cm / 2.54 = 3.937 in, and 3.937 *
			// 72 = 283.46 pt.
			return ConvertInchesToValue(ConvertValueToInches(value, currentUnits), targetUnits);
		}

		public static DimensionedValue ConvertUnits(DimensionedValue value, PaperUnits targetUnits)
		{
			return new DimensionedValue()
				{
					Units = targetUnits, 
					Value = ConvertUnits(value.Value, value.Units, targetUnits)
				};
		}
		public static void ConvertUnitsInPlace(DimensionedValue value, PaperUnits targetUnits)
		{
			// Value must be converted before Units is overwritten, because the conversion reads
			// the old unit from value.Units.
			value.Value = ConvertUnits(value.Value, value.Units, targetUnits);
			value.Units = targetUnits;
		}

		/// <summary>
		/// Converts unit to inches
		/// </summary>
		/// <param name="value">Unit value</param>
		/// <param name="unitType">Unit type</param>
		/// <returns>Value in inches</returns>
		private static double ConvertValueToInches(double value, PaperUnits unitType)
		{
			// Pixels here are WPF units at a fixed 96 per inch, not device pixels. A unit not
			// listed passes through unchanged.
			switch (unitType)
			{
				case PaperUnits.Centimeters://Inches
					value /= CmsInAnInch;
					break;
				case PaperUnits.Millimeters://Inches
					value /=MmsInAnInch;
					break;
				case PaperUnits.Picas://Inches
					value /= PicasInAnInch;
					break;
				case PaperUnits.Pixels://Inches
					value = WpfHelper.WpfPixelsToInches(value);
					break;
				case PaperUnits.Points://Inches
					value /= PointsInAnInch;
					break;
				case PaperUnits.Inches:
					break;
				default:
					break;
			}
			return value;
		}

		/// <summary>
		/// Converts inches to specified unit
		/// </summary>
		/// <param name="value"> inches to convert</param>
		/// <param name="unitType">unit to converted to</param>
		/// <returns>Value in unit</returns>
		private static double ConvertInchesToValue(double value, PaperUnits unitType)
		{
			switch (unitType)
			{
				case PaperUnits.Centimeters: //Centimeters
					value *=CmsInAnInch;
					break;
				case PaperUnits.Millimeters://Millimeters
					value *=MmsInAnInch;
					break;
				case PaperUnits.Picas://Picas
					value *= PicasInAnInch;
					break;
				case PaperUnits.Pixels://Pixels
					value =  WpfHelper.InchesToWpfPixels(value);
					break;
				case PaperUnits.Points://Points
					value *= PointsInAnInch;
					break;
				case PaperUnits.Inches:
					break;
				default:
					break;
			}

			return value;
		}

		/// <summary>
		/// This method converts decimal degrees to integer degree
		/// </summary>
		/// <param name="decimalDegrees"></param>
		/// <returns></returns>
		public static int ConvertToDegrees(double decimalDegrees)
		{
			// The cast truncates toward zero, so -10.7 gives -10. The minutes derived from a
			// negative angle are therefore negative too.
			return (int)decimalDegrees;
		}

		/// <summary>
		/// COnverts from decimal degree to Minutes
		/// </summary>
		/// <param name="decimalDegrees"></param>
		/// <returns></returns>
		private static double ConvertToMinutesWithDecimal(double decimalDegrees)
		{
			var degrees = ConvertToDegrees(decimalDegrees);
			double decimalminutes = (decimalDegrees - degrees) * 60;
			return decimalminutes;
		}

		/// <summary>
		/// Convert to convert to integer minutes
		/// </summary>
		/// <param name="decimalDegrees"></param>
		/// <returns></returns>

		public static int ConvertToMinutes(double decimalDegrees)
		{
			double decimalminutes = ConvertToMinutesWithDecimal(decimalDegrees);

			// truncate here
			decimalminutes = Math.Truncate(decimalminutes);

			// A value of 60 is reported as 0 minutes.
			if ((int)decimalminutes != 60)
			{
				return (int)decimalminutes;
			}
			else
			{
				return 0;
			}
		}

        public static int ConvertToSeconds(double decimalDegrees, int sigFigs, int maxPrecision)
		{
			var minutes = ConvertToMinutes(decimalDegrees);
			var decimalMinutes = ConvertToMinutesWithDecimal(decimalDegrees);
			// Seconds come from the gap between the exact and the whole minutes. The gap is
			// taken as an absolute value, so the result is never negative.
			double decimalseconds = Math.Abs(decimalMinutes - minutes) * 60;

            //Compute the point where rounding must occur.
            double dAbs1 = Math.Abs(decimalseconds);
            int iNumDigits1 = dAbs1 > 0 ? (int)Math.Floor(Math.Log10(dAbs1)) : 0;
            // Precision is sigFigs minus the digits above the units place, capped at maxPrecision.
            // Example: 29.88 s with sigFigs 3 and maxPrecision 0 gives Min(1, 0) = 0, a step of 1,
            // and a result of 30.
            int iPrecision1 = Math.Min(sigFigs - iNumDigits1 - 1, maxPrecision);
			// round here
			decimalseconds = (int)mi_round(decimalseconds, Math.Pow(10, -iPrecision1));
			// As with minutes, a value that rounds to 60 is returned as 0.
			if ((int)decimalseconds != 60)
			{

				return (int)decimalseconds;
			}
			else
			{
				return 0;
			}

		}

		/// <summary>
		/// Convert to CONVERT TO DECIMAL DEGREES
		/// </summary>
		/// <param name="decimalDegrees"></param>
		/// <returns></returns>
		public static double ConvertToDecimalDegrees(int degrees, int minutes, int seconds)
		{
			// The parts are added as given, so a sign must be carried on every part. Example: 10,
			// 30, 36 gives 10 + 0.5 + 0.01 = 10.51.
			double min = minutes / 60.0;
			double sec = seconds / 3600.0;
			return degrees + min + sec;

		}

        /// <summary>
        /// Rounds to the nearest multiple of roundto, with halves going up: mi_round(2.5, 1) = 3,
        /// mi_round(-2.5, 1) = -2, mi_round(1234, 100) = 1200. A roundto of 0 returns the value
        /// unchanged.
        /// </summary>
        public static double mi_round(double value, double roundto)
        { 
	        if (roundto != 0) 
	        {
                value += roundto / 2;
                value /= roundto;
               	value = Math.Floor(value);
                value *= roundto;
	        }
	        return value;
        }

    }
#endregion
}
