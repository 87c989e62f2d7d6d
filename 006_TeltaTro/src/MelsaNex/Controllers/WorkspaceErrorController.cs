using System;
using System.Runtime.InteropServices;
using TeltaTro;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// Responsible for managing the WorkspaceErrorDialog
  /// </summary>
  public partial class WorkspaceErrorController : ModalDialogController, IWorkspaceErrorController
  {
    private const uint MB_ICONEXCLAMATION = 0x00000030;

    /// <summary>
    /// Static, so the chosen action outlives each controller and is shared by all instances.
    /// </summary>
    private static WorkspaceErrorDialog.WorkspaceAction _action = 0;
    private WorkspaceErrorDialog _workspaceErrorDialog;

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool MessageBeep(uint uType);

    /// <summary>
    /// Show help
    /// </summary>
    public virtual void ShowHelp()
    {
      InteropUtility.OpenHelpContext(10020);
    }

    /// <summary>
    /// The action to take when the WorkspaceErrorDialog closes
    /// </summary>
    public virtual WorkspaceErrorDialog.WorkspaceAction Action
    {
      get { return _action; }
      set { _action = value; }
    }

    /// <summary>
    /// Show the RM error
    /// </summary>
    /// <param name="owner"></param>
    /// <returns></returns>
    public bool ShowWorkspaceErrorDialog(IntPtr owner)
    {
      bool result = false;

      if (null != _workspaceErrorDialog)
      {
        // Beeps with the exclamation sound before showing the dialog; with no dialog set, nothing
        // happens and false is returned.
        MessageBeep(MB_ICONEXCLAMATION);
        // True only when the dialog returns true; false or null both count as false.
        result = _workspaceErrorDialog.ShowModalDialog(owner, true) == true;
        
      }
      return result;
    }
  }
}
