using System;

namespace TeltaTro.MelsaNex.MiWFS
{
	/// <summary>
	/// Date structure to represent Date SQL data type.
	/// </summary>
	[Serializable]
	public struct Date 
	{

		#region Member Variables

        private DateTime _dateTime;
		#endregion // Member Variables

		#region Constructors

		/// <summary>
		///Constructs a Date Value from the specified date Value
		/// </summary>
		///<param name="datetime">Datetime used to construct Date</param> 
		public Date(DateTime datetime)
		{
			// Drops the time of day, so dates built from different times on one day compare equal.
			_dateTime = new DateTime(datetime.Year, datetime.Month, datetime.Day);
		}

		
		/// <summary>
		/// Constructs a Date Value from the specified year, month and day values.
		/// </summary>
		/// <param name="year">Year value: valid values are 1 to 9999</param>
		/// <param name="month">Month value: Valid values are 1 to 12</param>
		/// <param name="day">Day value: valid values are 1 to 31</param>
		public Date(int year, int month, int day)
		{
			_dateTime = new DateTime(year, month, day);
		}
		#endregion // Constructors

		#region Methods

		/// <summary>
		/// Convert date value to a DateTime value.
		/// </summary>
		/// <returns>DateTime</returns>
		public DateTime DateTime()
		{
			return _dateTime;
		}

		/// <summary>
		/// Implicit conversion of a Date Value to a DateTime value.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
        public static implicit operator DateTime (Date date)
		{
			return date._dateTime;
		}

		/// <summary>
		/// Implicit conversion of DateTime Value to a Date Value.
		/// </summary>
		/// <param name="datetime"></param>
		/// <returns></returns>
		public static implicit operator Date (DateTime datetime)
		{
			return new Date(datetime);
		}


		/// <summary>Returns a string representation of this object in the current culture's short date format.</summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			// "d" is the short date pattern; a null provider uses the current culture.
			return _dateTime.ToString("d", null);
		}

		/// <summary>The year number of the date</summary>
		public int Year
		{
			get
			{
				return _dateTime.Year;
			}
		}

		/// <summary>The month number of the date</summary>
		public int Month
		{
			get
			{
				return _dateTime.Month;
			}
		}

		/// <summary>The day number of the month</summary>
		public int Day
		{
			get
			{
				return _dateTime.Day;
			}
		}

		#endregion

		#region Comparison

		/// <summary>
		/// Compares this object with another Date Value. Returns 1 if this date is greater, 0 if it is equal and
		/// -1 if it is less than. 
		/// </summary>
		/// <param name="date">This object is compared with the date specified in date</param>
		/// <returns>
		///  0 - if both objects are equal
		/// +1 - if this object is greater than date
		/// -1 - if this object is less than date
		/// </returns>
		public int CompareTo(Date date)
		{
			if ( ( _dateTime ).Ticks > date._dateTime.Ticks )
			{
				return 1;
			}
			else if ( ( _dateTime ).Ticks == date._dateTime.Ticks )
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		#endregion
	}
}
