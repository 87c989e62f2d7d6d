/*
 * Backs the add-layer dialog by holding the tables offered and collecting the ones the user picks.
 * The caller reads the picks with GetSelectedTables after InvokeView returns true.
 */
namespace TeltaTro.MelsaNex.Controllers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;

  using TeltaTro.MelsaNex.Dialogs;
  using TeltaTro.MelsaNex.Interop;

  public class LcAddLayerController : ILcAddLayerController
  {
    private List<TableDefinition> _mappableTables;
    private List<TableDefinition> _selectedTables;

    public LcAddLayerController(List<TableDefinition> openTables)
    {
      // The list is stored as passed in, not copied.
      _mappableTables = openTables;
      _selectedTables = new List<TableDefinition>();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool InvokeView(IntPtr hWndParent)
    {
      LcAddLayerView view = new LcAddLayerView(this);

      Module1.EnterModal(1);

      IntPtr parentWnd;

      // The dialog is centred on hDialogCenteredParent when it is set; otherwise hWndParent is
      // used.
      if (Module1.hDialogCenteredParent != null)
        parentWnd = new IntPtr(Module1.hDialogCenteredParent);
      else
        parentWnd = hWndParent; 
      WindowWrapper window = new WindowWrapper(parentWnd);

      view.ShowDialog(window);

      // True only for DialogResult.OK.
      return (view.DialogResult == DialogResult.OK) ? true : false;
    }

    public virtual List<TableDefinition> GetMappableTables()
    {
      return _mappableTables;
    }

    public virtual void AddToSelectedTables(TableDefinition tableDef)
    {
      // Stores a new TableDefinition built from the name and theme flag, and it does not filter
      // out duplicates.
      _selectedTables.Add(new TableDefinition(tableDef.Name, tableDef.HasDefaultTheme));
    }

    public virtual List<TableDefinition> GetSelectedTables()
    {
      // Returns the internal list itself, not a copy.
      return _selectedTables;
    }

    public virtual void ShowHelp()
    {
      InteropUtility.OpenHelpContext(1850);
    }
  }
}
