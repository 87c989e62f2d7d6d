/*
 * Declares two controller contracts: one exposes library-service information and saves
 * preferences, the other drives the preferences dialog, supplying its URL, timeouts and
 * availability and handling OK, Cancel, Help and URL testing.
 */
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Controllers
{
  public interface ILibraryServiceController
  {
    LibraryServiceInfo LibServiceInfo { get; }

    // Save the latest preferences
    void SaveLibSrvcPreferences();
  };
  
  public interface ILibraryServicePreferencesController : IModalDialogController
  {
    LibraryServicePrefs LibraryServicePreferences { get; }
    string LibServiceURL { get; }
    int CapabilityTimeOut { get; }
    int RequestTimeOut { get; }
    int AuthenticationTimeOut { get; }

    TeltaTro.MelsaNex.LibraryServices.AvailabilityMode LibSvcAvailabilityMode { get; }

    bool OnOK();
    void OnCancel();
    void ShowHelp();
    bool TestURL();
  };
}
