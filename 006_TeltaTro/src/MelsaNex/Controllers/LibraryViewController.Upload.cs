using System;
using System.IO;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// The half of the library view controller that accepts the chosen folder and prepares and
  /// finishes an upload: the table is written into a temporary folder, which PerformUploadOperation
  /// zips and sends; the uploaded table then gets its library record.
  /// </summary>
  public partial class LibraryViewController
  {
    /// <summary>
    /// A controller for adding tables to the library through the service client.
    /// </summary>
    public LibraryViewController(LibraryServiceInfo libraryServiceInfo)
    {
      m_libraryServiceInfo = libraryServiceInfo;
      m_hWndParent = InteropUtility.ObtainDialogOwner((e_win_type)8);
    }

    /// <summary>
    /// The view closed with OK: its folder is the upload folder, and its two choices are kept
    /// as the user's preferences.
    /// </summary>
    public virtual bool OnOK()
    {
      st_strLastSelectedFolder = m_winLibraryView.GetSelectedFolderPath();
      m_libraryServiceInfo.LibraryServicePrefs.ViewMetadataOfManagedTable = m_winLibraryView.ViewMetadataOfManagedTable;
      m_libraryServiceInfo.LibraryServicePrefs.OpenManagedTable = m_winLibraryView.OpenManagedTable;
      m_bOK = true;
      return true;
    }

    /// <summary>
    /// Writes a copy of the table, with its unsaved edits, into a new temporary folder and gives
    /// the upload its library id.
    /// </summary>
    private bool BeforeUploadOperation(TableUploadInfo tableUploadInfo)
    {
      tableUploadInfo.TableGuid = Guid.NewGuid().ToString();
      tableUploadInfo.TempDataFolder = Path.Combine(InteropUtility.GetSpecialProFolder(SpecialFolders.TempFolder), tableUploadInfo.TableGuid);
      Directory.CreateDirectory(tableUploadInfo.TempDataFolder);
      string tableFile = Path.Combine(tableUploadInfo.TempDataFolder, Path.GetFileName(tableUploadInfo.TlvTableDefinition.Path));
      return InteropUtility.RunMapBasicCommand("Commit Table " + tableUploadInfo.TlvTableDefinition.Name + " As \"" + tableFile + "\"", true, false);
    }

    /// <summary>
    /// After the progress window closes: an uploaded table gets its metadata record in the
    /// folder, then is shown (its metadata, the table) as the user chose; the temporary folder
    /// and zip file go either way.
    /// </summary>
    private bool AfterUploadOperation(TableUploadInfo tableUploadInfo)
    {
      bool result = tableUploadInfo.OperationCompletedSuccessfully &&
        m_libraryServiceInfo.InsertMetadataRecord(tableUploadInfo.TableGuid, Path.GetFileName(tableUploadInfo.TlvTableDefinition.Path), st_strLastSelectedFolder);
      if (result)
      {
        if (tableUploadInfo.ViewMetadataOfManagedTable && DialogControllers.LibraryServiceController != null)
        {
          DialogControllers.LibraryServiceController.ViewEditMetaData(tableUploadInfo.TableGuid, tableUploadInfo.TlvTableDefinition.Name);
        }
        string tableGuid = tableUploadInfo.TableGuid;
        if (tableUploadInfo.OpenManagedTable && m_libraryServiceInfo.GetManagedResPath(ref tableGuid))
        {
          InteropUtility.RunMapBasicCommand("Open Table \"" + m_libraryServiceInfo.ManagedTableServerPath + "\" Interactive", true, false);
        }
      }
      if (tableUploadInfo.ZipFileCreated)
      {
        File.Delete(tableUploadInfo.TempDataFolder + ".zip");
      }
      Directory.Delete(tableUploadInfo.TempDataFolder, true);
      m_tableCollection = null;
      return result;
    }
  }
}
