using System.Collections.Generic;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// The half of the workspace error controller that takes the core's errors for the workspace
  /// and makes the dialog.
  /// </summary>
  public partial class WorkspaceErrorController
  {
    private readonly string _workspacePath;
    private readonly List<string> _errors;

    /// <summary>
    /// Takes the errors the core met while opening the workspace (it clears them afterwards).
    /// </summary>
    public WorkspaceErrorController(string workspacePath)
    {
      _workspacePath = workspacePath;
      _errors = new List<string>(Module1.GetWorkspaceErrors());
      _workspaceErrorDialog = new WorkspaceErrorDialog(this);
    }

    public virtual string WorkspacePath
    {
      get { return _workspacePath; }
    }

    public virtual IList<string> Errors
    {
      get { return _errors; }
    }
  }
}
