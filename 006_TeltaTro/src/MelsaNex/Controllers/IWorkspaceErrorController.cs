using System.Collections.Generic;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// What the workspace error dialog shows and reports: the workspace, the errors met while it
    /// opened, and what the user chose to do.
    /// </summary>
    public interface IWorkspaceErrorController : IModalDialogController
    {
        string WorkspacePath { get; }

        IList<string> Errors { get; }

        WorkspaceErrorDialog.WorkspaceAction Action { get; set; }

        void ShowHelp();
    }
}
