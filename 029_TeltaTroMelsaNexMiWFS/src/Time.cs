using System;
using TeltaTro.MelsaNex.MiWFS;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Time represents the time of day.The actual time represented is accurate to 100 nanoseconds which is 1 hundred nanosecond
    /// </summary>
    [Serializable]
    public struct Time
    {
        #region Constants

        /// <summary>
        /// One tick is 100 ns, so 10,000 per millisecond and 10,000,000 per second.
        /// </summary>
        private const int _hundredNanosecondsPerMillisec = (int)TimeSpan.TicksPerMillisecond;
        private const int _hundredNanosecondsPerSec = (int)TimeSpan.TicksPerSecond;
        private const long _hundredNanosecondsPerMin = TimeSpan.TicksPerMinute;
        private const long _hundredNanosecondsPerHour = TimeSpan.TicksPerHour;
        private const long _hundredNanosecondsPerDay = TimeSpan.TicksPerDay;
        /// <summary>
        /// 863,999,999,999 ticks, the last tick before midnight.
        /// </summary>
        private const long _maxTimeValue = TimeSpan.TicksPerDay - 1;

        #endregion // Constants

        #region Member Variables

        private readonly int _hour;
        private readonly int _minute;
        private readonly int _second;
        private readonly int _fraction;
        private readonly long _hnanoseconds;

        #endregion // Member Variables

        #region Constructors

        /// <summary>
        /// Constructs a time Value from hnanosec hundrednanoseconds passed.
        /// </summary>
        /// <param name="hnanosec">Time specified in hundreds of nanoseconds</param>
        public Time(long hnanosec)
        {
            if (hnanosec > _maxTimeValue || hnanosec < 0)
            {
                throw new ArgumentOutOfRangeException("hnanosec");
            }
            long nanosecOfDay = hnanosec;
            this._hnanoseconds = hnanosec;
            // Example: 45,296,000,0000 ticks (12:34:56) gives hour 12, minute 34, second 56,
            // fraction 0.
            this._hour = (int)(nanosecOfDay / Time._hundredNanosecondsPerHour);
            nanosecOfDay %= Time._hundredNanosecondsPerHour;
            this._minute = (int)(nanosecOfDay / Time._hundredNanosecondsPerMin);
            nanosecOfDay %= Time._hundredNanosecondsPerMin;
            this._second = (int)(nanosecOfDay / Time._hundredNanosecondsPerSec);
            this._fraction = (int)(nanosecOfDay % Time._hundredNanosecondsPerSec);
        }

        /// <summary>
        /// Constructs a time Value from the specified time Values.
        /// </summary>
        /// <param name="hour">Hour value: valid values are 0 to 23</param>
        /// <param name="minute">Minute value: valid values are 0 to 59</param>
        /// <param name="second">Second value: valid values are 0 to 59</param>
        /// <param name="fraction">Fraction value: valid values are 0 to 9999999</param>
        public Time(int hour, int minute, int second, int fraction)
        {
            _hnanoseconds = 0;
            this._hour = this._minute = this._second = this._fraction = 0;

            if (IsOutRange(hour, minute, second, fraction))
            {
                throw new ArgumentOutOfRangeException("hour");
            }

            this._hour = hour;
            this._minute = minute;
            this._second = second;
            this._fraction = fraction;
            // 1:00:00 with fraction 5 gives 36,000,000,005.
            this._hnanoseconds = HundredNanoseconds(hour, minute, second, fraction);
        }

        /// <summary>
        /// Constructs a time value from a DateTime. Note that the date part is ignored while constructing the 
        /// time Value.
        /// </summary>
        /// <param name="datetime">Datetime value used to construct the time Value</param>
        public Time(DateTime datetime)
        {
            // The remainder modulo one day drops the date and keeps the tick within the day.
            this._hnanoseconds = datetime.Ticks % _hundredNanosecondsPerDay;
            this._hour = datetime.Hour;
            this._minute = datetime.Minute;
            this._second = datetime.Second;
            this._fraction = 0;
            // The fraction is the sub-second ticks left after whole hours, minutes and seconds, 0
            // to 9,999,999.
            this._fraction = (int)(this._hnanoseconds - Time.HundredNanoseconds(this._hour, this._minute, this._second, 0));
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Convert time value to a DateTime value.
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime DateTime()
        {
            // The result falls on 1 January of year 1, with only the time part meaningful.
            return new DateTime(_hnanoseconds);
        }

        /// <summary>
        /// Implicit conversion of a Time Value to a DateTime value.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static implicit operator DateTime(Time time)
        {
            return new DateTime(time._hnanoseconds);
        }

        /// <summary>
        /// Implicit conversion of a DateTime Value to a Time Value.
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static implicit operator Time(DateTime datetime)
        {
            return new Time(datetime);
        }

        /// <summary>
        /// Returns the hour portion of the time value.
        /// </summary>
        public int Hour
        {
            get { return _hour; }
        }

        /// <summary>
        /// Returns the minute portion of the time value.
        /// </summary>
        public int Minute
        {
            get { return _minute; }
        }

        /// <summary>
        /// Returns the second portion of the time value.
        /// </summary>
        public int Second
        {
            get { return _second; }
        }

        /// <summary>
        /// Returns the fraction portion of the time Value, in hundreds of nanoseconds.
        /// </summary>
        public int Fraction
        {
            get { return _fraction; }
        }

        /// <summary>
        /// Returns the total value in hundreds of nanoseconds. The value 1 represents 100 nanoseconds.
        /// </summary>
        public long TotalHundredNanoseconds
        {
            get { return _hnanoseconds; }
        }

        #endregion // Methods
        #region PrivateMethods

        /// <summary>
        /// Determines whether the hour, minute, seconds and fraction values are valid or not.
        /// </summary>
        /// <param name="hour">hour value</param>
        /// <param name="minute">minute value</param>
        /// <param name="second">second value</param>
        /// <param name="fraction">fraction value</param>
        /// <returns></returns>
        private static bool IsOutRange(int hour, int minute, int second, int fraction)
        {
            return hour > 23 || hour < 0 ||
                   minute > 59 || minute < 0 ||
                   second > 59 || second < 0 ||
                   fraction > 9999999 || fraction < 0;
        }

        /// <summary>
        /// Converts hours, minute, seconds, fraction values to hundrednanoseconds.
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        /// <param name="fraction"></param>
        /// <returns></returns>
        private static long HundredNanoseconds(int hours, int minutes, int seconds, int fraction)
        {
            return hours * _hundredNanosecondsPerHour +
                   minutes * _hundredNanosecondsPerMin +
                   seconds * _hundredNanosecondsPerSec + fraction;
        }

        #endregion // PrivateMethods

        #region Comparison

        /// <summary>
        /// Compares this object with another Time Value. Returns 1 if this time is greater, 0 if it is equal and
        /// -1 if it is less than. 
        /// </summary>
        /// <param name="time">This object is compared with the time specified in time</param>
        /// <returns>
        /// 0 - if both objects are equal
        /// +1 - if this object is greater than time
        /// -1 - if this object is less than time
        /// </returns>
        public int CompareTo(Time time)
        {
            if (TotalHundredNanoseconds > time.TotalHundredNanoseconds)
            {
                return 1;
            }
            else if (this.TotalHundredNanoseconds == time.TotalHundredNanoseconds)
            {
                return 0;
            }
            else
            {
                return -1;
            }

        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Returns a string representation of this object in the current culture's long time format.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            // Formatted with the current culture's long time pattern.
            DateTime dt = new DateTime(_hnanoseconds);
            return dt.ToLongTimeString();
        }
        #endregion // Base Class Overrides
    }
}
