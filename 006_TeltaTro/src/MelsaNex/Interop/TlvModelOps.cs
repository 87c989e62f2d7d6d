using System.Windows.Interop;
using System.Windows;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Interop
{
  public partial class TlvModelOps
  {
    #region General methods

    /// <summary>
    /// Builds a MB command accoring to table type
    /// </summary>
    /// <param name="ulTableHandle"></param>
    /// <param name="MBCommandString"></param>
    /// <returns></returns>
    unsafe static public bool GetMBForFMETableRefresh(ulong ulTableHandle, ref string MBCommandString)
    {
      if (ulTableHandle != 0)
      {
        // The table name is read as a null-terminated UTF-16 string 8 bytes past the handle; a
        // zero handle leaves the command unchanged.
        MBCommandString = "fme refresh table " + new string((char*)(ulTableHandle + 8));

      }

      // Always returns true; a zero handle leaves MBCommandString as passed in.
      return true;
    }

    unsafe static public bool GetMBForLinkOrDBMSTableRefresh(ulong ulTableHandle, ref string MBCommandString)
    {
      if (ulTableHandle != 0)
      {
        // The command prefix comes from resource string 6938 and the table name from the same
        // offset as the other refresh builders.
        MBCommandString = InteropUtility.GetResString(6938) + new string((char*)(ulTableHandle + 8));
      }

      return true;
    }
    
    unsafe static public bool GetMBForQueryTableRefresh(ulong ulTableHandle, ref string MBCommandString)
    {
      if (ulTableHandle != 0)
      {
        string strTableName = new string((char*)(ulTableHandle + 8));
        // Example: a table named T1 gives "Select Update For T1 Refresh NoSelect".
        MBCommandString = "Select Update For " + strTableName + " Refresh NoSelect";
      }

      return true;
    }

    /// <summary>
    /// Invalidates the selection
    /// </summary>
    /// <param name="hTable"></param>
    /// <returns></returns>
    static public bool InValidateSelection(ulong hTable)
    {
      NativeMethods.sel_invalidate_table(hTable);
      return true;
    }

    /// <summary>
    /// Opens up WFS table properties
    /// </summary>
    /// <param name="hTable"></param>
    unsafe static public void WfsTableProperties(ulong hTable)
    {
      if (hTable != 0)
      {
        // The native call takes the address 8 bytes past the handle, the same offset the refresh
        // builders read the name from.
        NativeMethods.mc_wfs_props_for_table(hTable + 8);
      }
    }


      /// <summary>
      /// Opens up WMS table properties
      /// </summary>
      /// <param name="hTable"></param>
      unsafe static public void WmsTableProperties(ulong hTable)
      {
          if (hTable != 0)
          {
              NativeMethods.mc_wms_props_for_table(hTable + 8);
          }
      }
      /// <summary>
    /// Checks whether the current selection is a new set.
    /// </summary>
    static public bool IsSelectionNewSet()
    {
      bool bIsSelectionNewSet = (NativeMethods.sel_selection_is_new_set() != 0);
      return bIsSelectionNewSet;
    }

    /// <summary>
    /// Checks whether the current selection is empty.
    /// </summary>
    static public bool IsSelectionEmpty()
    {
      bool bIsSelectionEmpty = (NativeMethods.sel_isempty() != 0);
      return bIsSelectionEmpty;
    }

    /// <summary>
    /// Get GUID of Table
    /// </summary>
    /// <param name="hBaseTable"></param>
    /// <returns></returns>
    unsafe static public string GetTableGUID(ulong hBaseTable)
    {
      string strTableGUID = string.Empty;

      if (hBaseTable != 0)
      {
        // The GUID is read as a null-terminated UTF-16 string 1640 bytes past the base table
        // handle; a zero handle gives an empty string.
        strTableGUID = new string((char *)(hBaseTable + 1640));
      }

      return strTableGUID;
    }
    #endregion
  }
}
