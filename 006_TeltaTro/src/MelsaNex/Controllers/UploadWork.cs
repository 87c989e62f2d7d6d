/*
 * Wraps a table upload as background work for the progress bar built in AddToLibrary. DoWork calls
 * the controller's PerformUploadOperation with the stored TableUploadInfo, which zips the
 * temporary folder and starts the asynchronous upload.
 */
using System.Windows;
using System.Windows.Interop;

using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// Class for handling upload work.
  /// </summary>
  public class UploadWork : ModalDialogController, IBackgroundWork
  {
    private LibraryViewController m_libraryViewController = null;
    private TableUploadInfo m_TableUploadInfo = null;

    public UploadWork(LibraryViewController libraryViewController, TableUploadInfo tableUploadInfo)
    {
      m_libraryViewController = libraryViewController;
      m_TableUploadInfo = tableUploadInfo;
    }

    #region IBackgroundworkerbase methods

    /// <summary>
    /// Perform Upload operation.
    /// </summary>
    /// <returns>Specify result</returns>
   
    public virtual bool DoWork()
    {
      // True means only that the upload began. Its outcome is written later to
      // OperationCompletedSuccessfully by the completion callback.
      return (m_libraryViewController.PerformUploadOperation(m_TableUploadInfo));
    }
    #endregion
  }
}
