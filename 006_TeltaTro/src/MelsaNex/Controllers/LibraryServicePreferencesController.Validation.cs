using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the preferences controller that is made over the service client and checks
    /// the saved preferences without the dialog.
    /// </summary>
    public partial class LibraryServicePreferencesController
    {
        public LibraryServicePreferencesController(LibraryServiceInfo libServiceInfo)
        {
            _libServiceInfo = libServiceInfo;
        }

        /// <summary>
        /// Whether the saved URL names a library service that answers. A service not yet probed
        /// (Admin) is probed, as InvokeView does, and its mode set from the answer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ValidatePreferences()
        {
            string errorMessage = string.Empty;
            if (LibServiceURL == string.Empty || !_libServiceInfo.ValidateLibURL(LibServiceURL, ref errorMessage))
            {
                return false;
            }
            if (LibraryServicePreferences.LibSvcAvailabilityMode == AvailabilityMode.Admin)
            {
                LibraryServicePreferences.LibSvcAvailabilityMode = _libServiceInfo.CheckGetCapabilities() ? AvailabilityMode.Automatic : AvailabilityMode.Disabled;
            }
            return LibraryServicePreferences.LibSvcAvailabilityMode == AvailabilityMode.Automatic;
        }
    }
}
