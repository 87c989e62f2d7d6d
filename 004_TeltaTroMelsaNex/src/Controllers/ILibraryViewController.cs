/*
 * Declares what a library view dialog's controller offers: the service info, the selected folder
 * path, two flags about the managed table, and handlers for OK, Cancel, help and messages.
 */
namespace TeltaTro.MelsaNex.Controllers
{
    public interface ILibraryViewController : IModalDialogController
    {
        LibraryServices.LibraryServiceInfo LibServiceInfo { get; }

        string SelectedFolderPath { get; }

        bool ViewMetadataOfManagedTable { get; }
        bool OpenManagedTable { get; }

        bool OnOK();

        void OnCancel();

        void ShowHelp();

        void ShowMessage(string strMessage);
    }
}
