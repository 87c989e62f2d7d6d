using System.Collections.Generic;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.LibraryServices;
using TeltaTro.MelsaNex.Preferences;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the library service controller that makes the service client from the saved
    /// preferences, tells listeners of changes, keeps the metadata of saved managed tables up to
    /// date and adds tables to the library.
    /// </summary>
    public partial class LibraryServiceController
    {
        /// <summary>
        /// The library service client, made from the preferences when the controller is created.
        /// </summary>
        public LibraryServiceInfo LibServiceInfo
        {
            get { return _LibraryServiceInfo; }
        }

        /// <summary>
        /// Makes the service client; its failures set the service unavailable (SetServiceStatus).
        /// The saved preferences (ProPrefs) become its URL, timeouts and upload choices.
        /// </summary>
        private void LoadLibSrvcPreferences()
        {
            DelegateOnException = new callback_OnException(SetServiceStatus);
            _LibraryServiceInfo = new LibraryServiceInfo(DelegateOnException);
            LibServicePrefs libService = ProPrefs.LibService;
            if (libService != null)
            {
                _LibraryServiceInfo.DefLibServiceURL = libService.LibSvcDefaultURL;
                _LibraryServiceInfo.LibraryServicePrefs.LibSvcAuthenticationTimeOut = libService.LibSvcAuthenticationTimeOut;
                _LibraryServiceInfo.LibraryServicePrefs.LibSvcGetCapabilitiesTimeOut = libService.LibSvcGetCapabilitiesTimeOut;
                _LibraryServiceInfo.LibraryServicePrefs.LibSvcRequestTimeOut = libService.LibSvcRequestTimeOut;
                _LibraryServiceInfo.LibraryServicePrefs.ViewMetadataOfManagedTable = libService.ViewMetadataOfManagedTable;
                _LibraryServiceInfo.LibraryServicePrefs.OpenManagedTable = libService.OpenManagedTable;
            }
        }

        /// <summary>
        /// Tells the listeners (the table list) that the service changed, with the core's mode of
        /// using it.
        /// </summary>
        public void OnLibraryServiceChanged()
        {
            LibraryServiceEventHandler libraryServiceChanged = LibraryServiceChanged;
            if (libraryServiceChanged != null)
            {
                libraryServiceChanged(this, new LibraryServiceEventArgs(global::Module1.GetLibraryServiceInteractionMode()));
            }
        }

        /// <summary>
        /// Uploads the first of the tables to a library folder the user picks.
        /// </summary>
        public bool AddToLibrary(List<TlvTableDefinition> tableCollection)
        {
            return new LibraryViewController(LibServiceInfo).AddToLibrary(tableCollection);
        }

        /// <summary>
        /// Fills TableIDs with the managed tables of the core's table list (registration id to
        /// alias); false when there is none.
        /// </summary>
        private bool BeforeAutomaticMetadataUpdate(TableUpdateInfo tableUpdateInfo, ulong hTableList)
        {
            foreach (string alias in global::Module1.TableListAliases(hTableList))
            {
                string tableGuid = global::Module1.GetManagedTableId(alias);
                if (tableGuid != string.Empty)
                {
                    tableUpdateInfo.TableIDs[tableGuid] = alias;
                }
            }
            return tableUpdateInfo.TableIDs.Count > 0;
        }

        /// <summary>
        /// A saved managed table gets its library record updated.
        /// </summary>
        private void EventBroker_TableSaved(object sender, TableEventArgs e)
        {
            string tableGuid = global::Module1.GetManagedTableId(e.GetTableAlias());
            if (tableGuid != string.Empty)
            {
                SaveManagedTableMetadata(tableGuid);
            }
        }

        /// <summary>
        /// Tables saved together (a workspace or Save All) get their records updated under one
        /// progress window, unless the core suspended events for the save.
        /// </summary>
        private void EventBroker_MultipleTablesSaved(object sender, MultipleTablesSavedEventArgs e)
        {
            if (!e.SuspendEvents)
            {
                UpdateRecordsForAllTables(e.TableList, 0);
            }
        }
    }
}
