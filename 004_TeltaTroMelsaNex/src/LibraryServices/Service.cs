namespace TeltaTro.MelsaNex.LibraryServices {
    using System;

    /// <summary>
    /// The library service's state. 006 names the same states by its own names: Admin (not yet
    /// probed: its controllers probe the server in this state), Automatic (the probe succeeded),
    /// Disabled (the probe or a call failed); Never is the service switched off.
    /// </summary>
    public enum AvailabilityMode
    {
        /// <summary>
        /// Zero is the default, so an unset field reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        AVAILABLE = 1,
        UNAVAILABLE = 2,
        Admin = UNKNOWN,
        Automatic = AVAILABLE,
        Disabled = UNAVAILABLE,
        Never = 3,
    }

    public delegate void callback_OnException(Exception exc);
}
