/*
 * Adds one method, DoWork, which returns a bool, to the modal dialog controller contract.
 */
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    public interface IBackgroundWork : IModalDialogController
    {
        bool DoWork();
    }
}
