namespace TeltaTro.MelsaNex.LibraryServices {
    using System;

    public enum AvailabilityMode
    {
        /// <summary>
        /// Zero is the default, so an unset field reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        AVAILABLE = 1,
        UNAVAILABLE = 2,
    }

    public delegate void callback_OnException(Exception exc);
}
