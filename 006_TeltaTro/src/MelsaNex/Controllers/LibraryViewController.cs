using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;

using SevenZip;

using TeltaTro.MelsaNex.LibraryServices;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// Class for handling Library view functionality.
  /// </summary>
  public partial class LibraryViewController : ModalDialogController, ILibraryViewController
  {
    /// <summary>
    /// WM_SYSCOMMAND with SC_CLOSE asks the progress window to close itself, as if its system-menu
    /// Close were chosen.
    /// </summary>
    private const uint WM_SYSCOMMAND = 0x0112;
    private const uint SC_CLOSE = 0xF060;

    /// <summary>
    /// Static, so the folder chosen in the view is shared by every controller instance and reused
    /// by later uploads.
    /// </summary>
    private static string st_strLastSelectedFolder = null;

    private bool m_bOK = false;
    private LibraryServiceInfo m_libraryServiceInfo = null;
    private System.IntPtr m_hWndParent = System.IntPtr.Zero;
    private TeltaTro.MelsaNex.Dialogs.winLibraryView m_winLibraryView = null;

    private System.Collections.Generic.List<TeltaTro.MelsaNex.Dialogs.TlvTableDefinition> m_tableCollection = null;

    /// <summary>
    /// Posted synchronously from the upload completion callback, so the progress window closes on
    /// its own thread.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SendMessageW(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Basically invokes the view
    /// </summary>
    private void InvokeView()
    {
      m_winLibraryView = new winLibraryView(this);
      m_winLibraryView.ShowModalDialog(m_hWndParent, true);
    }

    /// <summary>
    /// Completion callback of the asynchronous upload.
    /// </summary>
    /// <param name="iAsyncResult"></param>
    private static unsafe void AsyncCallbackForBeginUploadData(System.IAsyncResult iAsyncResult)
    {
      // AsyncState is the TableUploadInfo passed to BeginUploadData; the callback is static and
      // relies on it for all state.
      TableUploadInfo tableUploadInfo = iAsyncResult.AsyncState as TableUploadInfo;
      // EndUploadData must run before the progress window closes, so the result is stored before
      // AddToLibrary reads it.
      tableUploadInfo.OperationCompletedSuccessfully = tableUploadInfo.LibraryServiceInfo.EndUploadData(iAsyncResult);

      // TaskCompleted is set before the close message so the progress window treats the close as
      // the end of the task.
      tableUploadInfo.WinProgressBar.TaskCompleted = true;

      SendMessageW(new IntPtr(tableUploadInfo.HWNDWinProgressBar), WM_SYSCOMMAND, new UIntPtr(SC_CLOSE), IntPtr.Zero);
    }


    /// <summary>
    /// Opens up the library view
    /// </summary>
    /// <param name="tableCollection"></param>
    /// <returns></returns>
    public bool AddToLibrary(System.Collections.Generic.List<TeltaTro.MelsaNex.Dialogs.TlvTableDefinition> tableCollection)
    {
      // Only the first table in the collection is uploaded; an empty list would fail at the index
      // below.
      System.Diagnostics.Debug.Assert(tableCollection.Count > 0);
      InteropUtility.ShowWaitCursor();

      m_tableCollection = tableCollection;

      // Blocks until the library view closes; m_bOK and m_libraryServiceInfo are expected to be
      // set by then.
      InvokeView();

      //LibraryService.svc must be offline.
      if (null != m_libraryServiceInfo.Exception)
      {  
        m_tableCollection = null;
        // Nothing can be uploaded while the service is offline, so this always reports failure.
        return false;
      }

      if (true == m_bOK)
      {
        // Create the a windows progress bar.     
        TableUploadInfo tableUploadInfo = new TableUploadInfo();
        tableUploadInfo.LibraryViewController = this;
        tableUploadInfo.TlvTableDefinition = m_tableCollection[0];
        tableUploadInfo.LibraryServiceInfo  = m_libraryServiceInfo;
        tableUploadInfo.ViewMetadataOfManagedTable = m_winLibraryView.ViewMetadataOfManagedTable;
        tableUploadInfo.OpenManagedTable = m_winLibraryView.OpenManagedTable;

             
        // The progress bar runs UploadWork, which calls PerformUploadOperation while the window is
        // shown.
        winProgressBar objWinProgressBar = new winProgressBar(new UploadWork(this, tableUploadInfo));
        tableUploadInfo.WinProgressBar = objWinProgressBar;
       

        // Only the system menu style is passed, so the window keeps a Close command for SC_CLOSE
        // to trigger.
        objWinProgressBar.ShowModalDialog(m_hWndParent, true, 0x00080000  /*WS_SYSMENU*/, 0);

        // AfterUploadOperation runs even when the upload failed, and it runs first, so its cleanup
        // is never skipped.
        tableUploadInfo.OperationCompletedSuccessfully =  (tableUploadInfo.LibraryViewController.AfterUploadOperation(tableUploadInfo) && tableUploadInfo.OperationCompletedSuccessfully);

         
        return tableUploadInfo.OperationCompletedSuccessfully;
      }
      else
      {
        m_tableCollection = null;
        return m_bOK;
      }
    }

    /// <summary>
    /// Perform the actual upload operation.
    /// </summary>
    /// <param name="tableUploadInfo"></param>
    /// <returns></returns>
    public unsafe bool PerformUploadOperation(TableUploadInfo tableUploadInfo)
    {
      // Stays false when BeforeUploadOperation declines, so no upload starts and the caller sees
      // failure.
      bool bContinueAfterStep = false;

      if (BeforeUploadOperation(tableUploadInfo) == true)
      {
        try
        {
          //Get the Handle of progress bar window which will be updated
          System.IntPtr winHandle = new  WindowInteropHelper(tableUploadInfo.WinProgressBar).Handle;
          // The handle is kept so the static completion callback can close this window by message.
          tableUploadInfo.HWNDWinProgressBar = (HWND__*)winHandle.ToPointer();

          // 7z.dll is loaded from the application's Catalog Browser folder; compression fails if
          // it is not there.
          SevenZipBase.SetLibraryPath(TeltaTro.MelsaNex.Interop.InteropUtility.GetApplicationDirectory() + @"Catalog Browser\7z.dll");

          //Create the zip file
          SevenZipCompressor pCompressor = new SevenZipCompressor();
          pCompressor.ArchiveFormat = OutArchiveFormat.Zip;
          // The archive is written beside the folder as "<folder>.zip"; for example, a folder
          // C:\Tmp\T1 gives C:\Tmp\T1.zip.
          pCompressor.CompressDirectory(tableUploadInfo.TempDataFolder, tableUploadInfo.TempDataFolder + ".zip");
          // Set as soon as the archive exists, so later steps can tell whether there is a zip file
          // to handle.
          tableUploadInfo.ZipFileCreated = true;
          System.IAsyncResult asyncResult = null;

          // Upload the zip file.             
          asyncResult = m_libraryServiceInfo.BeginUploadData(tableUploadInfo.TempDataFolder + ".zip",
                                                             st_strLastSelectedFolder,
                                                             new AsyncCallback(AsyncCallbackForBeginUploadData),
                                                             tableUploadInfo);
          if (null != asyncResult)
          {
            bContinueAfterStep = true;
          }
        }
        catch (Exception)
        {
          // On any failure the progress window is marked done and closed here, because no callback
          // will close it.
          tableUploadInfo.WinProgressBar.TaskCompleted = true;
          tableUploadInfo.WinProgressBar.Close();
          bContinueAfterStep = false;
        }
      }

      return bContinueAfterStep;
    }

    #region LibraryViewController Properties
    /// <summary>
    /// Library service info object.
    /// </summary>
    public virtual LibraryServiceInfo LibServiceInfo
    {
      get { return m_libraryServiceInfo; }
    }

    /// <summary>
    /// Gets a value indicating whether to View Metadata of optionally managed tables.
    /// </summary>
    public virtual bool ViewMetadataOfManagedTable
    {
      get 
      {
        return m_libraryServiceInfo.LibraryServicePrefs.ViewMetadataOfManagedTable;
      }
    }

    /// <summary>
    /// Gets a value indicating whether to Open the optionally managed tables.
    /// </summary>
    public virtual bool OpenManagedTable
    {
      get 
      {
        return m_libraryServiceInfo.LibraryServicePrefs.OpenManagedTable;
      }
    }

    /// <summary>
    /// Gets the folder path which was selected.
    /// </summary>
    public virtual string SelectedFolderPath
    {
      get 
      {
        return st_strLastSelectedFolder;
      }
    }

    #endregion

    #region ILibraryViewController Methods
    /// <summary>
    /// Called by winLibraryView to indicate it has closed with Cancel.
    /// </summary>
    public virtual void OnCancel()
    {
      m_bOK = false;
    }

    /// <summary>
    /// Shows help
    /// </summary>
    public virtual void ShowHelp()
    {
      InteropUtility.OpenHelpContext(10025);
    }

    /// <summary>
    /// Displays messages
    /// </summary>
    /// <param name="strMessage"></param>
    public virtual void ShowMessage(string strMessage)
    {
      InteropUtility.ShowMessage(strMessage);
    }
    #endregion
  }

  /// <summary>
  /// Class for storing table upload info.
  /// </summary>
  public class TableUploadInfo
  {
    /// <summary> LibraryViewController instance. </summary>
    public LibraryViewController LibraryViewController;
    /// <summary> LibraryServiceInfo. </summary>
    public TeltaTro.MelsaNex.LibraryServices.LibraryServiceInfo LibraryServiceInfo;

    public  TeltaTro.MelsaNex.Dialogs.TlvTableDefinition TlvTableDefinition;
    public string TempDataFolder;
    public string TableGuid;
    public winProgressBar WinProgressBar;
    public unsafe HWND__ * HWNDWinProgressBar;
    public bool ZipFileCreated;
    public bool ViewMetadataOfManagedTable;
    public bool OpenManagedTable;
    public bool OperationCompletedSuccessfully;

    public TableUploadInfo()
    {
      LibraryViewController = null;
      TlvTableDefinition = null;
      LibraryServiceInfo = null;
      TempDataFolder = null;
      TableGuid = null;
      WinProgressBar = null;
      ZipFileCreated = false;
      ViewMetadataOfManagedTable = false;
      OpenManagedTable = false;
      OperationCompletedSuccessfully = false;
    }
  }
}
