// Stand-in for the native core of the application (not in the tree): the InteropUtility members
// that 006's browser and its sort, filter and create-query dialogs call (its windows, their
// captions and the map windows are in InteropUtility.Native.Layers.cs); it reads dates and times
// as the current culture writes them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropUtility
    {
        /// <summary>Whether str is a date and time, a date or a time (as isDateTime, isDate, isTime ask).</summary>
        public static bool IsValidDateTime(string str, bool isDateTime, bool isDate, bool isTime)
        {
            DateTime value;
            if (!DateTime.TryParse(str, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out value))
                return false;
            if (isDate)
                return value.TimeOfDay == TimeSpan.Zero;
            if (isTime)
                return value.Date == DateTime.MinValue.Date;
            return isDateTime;
        }
    }
}
