/*
 * Wraps a metadata update as background work. The constructor stores a LibraryServiceController
 * and a TableUpdateInfo, and DoWork passes that same TableUpdateInfo to the controller's
 * PerformAutomaticMetadataUpdate and returns its result unchanged.
 */
using System.Windows;
using System.Windows.Interop;

using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// Class for handling metadata update work.
  /// </summary>
  public class MetadataUpdateWork : ModalDialogController, IBackgroundWork
  {
    private LibraryServiceController m_libraryServiceController = null;
    private TableUpdateInfo m_TableUpdateInfo = null;

    public MetadataUpdateWork(LibraryServiceController libraryServiceController, TableUpdateInfo tableUpdateInfo)
    {
      m_libraryServiceController = libraryServiceController;
      m_TableUpdateInfo = tableUpdateInfo;
    }

    #region IBackgroundworkerbase methods

    /// <summary>
    /// Perform Metadata update.
    /// </summary>
    /// <returns>Specify result</returns>
    
    public virtual bool DoWork()
    {
      // Neither field is checked for null, so both constructor arguments must be non-null before
      // DoWork runs.
      return (m_libraryServiceController.PerformAutomaticMetadataUpdate(m_TableUpdateInfo));
    }
    #endregion
  }
}
