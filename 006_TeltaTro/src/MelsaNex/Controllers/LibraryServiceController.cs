using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Interop;

using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;

using Thread = System.Threading.Thread;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// This class represents the communication mechanism between the Library Service MapBasic.dll and the rest of the  
    /// Library Service .WPF code. The purpose of this class is to preserve the ABI of the Library Service Dll when transitioning from C
    /// to .NET. It Exposes the methods of the ILibraryServiceController to MapBasic.dll using call back because of ABI concern.
    /// </summary>
    public partial class LibraryServiceController : ILibraryServiceController
    {
        #region Public Members after ILibraryServiceController

        /// <summary>
        /// Delegate handlers that will handle any changes at the Library Service level.
        /// </summary>
        public event LibraryServiceEventHandler LibraryServiceChanged;
        #endregion

        #region Private DataMembers

        /// <summary>
        /// Loaded by LoadLibSrvcPreferences, which the constructor calls.
        /// </summary>
        LibraryServiceInfo _LibraryServiceInfo = null;
        EventBroker _eventBroker;

        // Added for Library Service
        LibraryServicePreferencesController _libServPrefCtlr = null;
        winProgressBar _winProgressBar = null;

        /// <summary>
        /// Keeping the delegate in a field holds a reference to it, so the garbage collector does
        /// not reclaim it while native code may still call it.
        /// </summary>
        private LibraryServices.callback_OnException DelegateOnException = null; // C# Delegate
        #endregion
        #region Constructors


        /// <summary>
        /// Creates an instance of the LibraryServiceController
        /// </summary>
        /// <param name="eventBroker">An event broker instance that will be hooked up to the LibraryServiceInfo</param>
        public LibraryServiceController(TeltaTro.MelsaNex.EventBroker eventBroker)
        {
            _eventBroker = eventBroker;

            // Preferences load during construction, so LibServiceInfo can be used as soon as the
            // object exists.
            LoadLibSrvcPreferences(); 
        }

        /// <summary>
        /// Saves the LibraryService Preference to mapbasic.dll
        /// </summary>
        public virtual void SaveLibSrvcPreferences()
        {
            // Each level is checked so a missing info object, preference set or global preference
            // section makes this a no-op.
            if (LibServiceInfo != null)
            {
                if (LibServiceInfo.LibraryServicePrefs != null)
                {
                    if (TeltaTro.MelsaNex.Preferences.ProPrefs.LibService != null)
                    {
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.LibSvcDefaultURL = LibServiceInfo.DefLibServiceURL;
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.LibSvcAuthenticationTimeOut = LibServiceInfo.LibraryServicePrefs.LibSvcAuthenticationTimeOut;
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.LibSvcGetCapabilitiesTimeOut = LibServiceInfo.LibraryServicePrefs.LibSvcGetCapabilitiesTimeOut;
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.LibSvcRequestTimeOut = LibServiceInfo.LibraryServicePrefs.LibSvcRequestTimeOut;
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.ViewMetadataOfManagedTable = LibServiceInfo.LibraryServicePrefs.ViewMetadataOfManagedTable;
                        TeltaTro.MelsaNex.Preferences.ProPrefs.LibService.OpenManagedTable = LibServiceInfo.LibraryServicePrefs.OpenManagedTable;
                    }
                }
            }
        }

        #endregion

        #region Public/Protected Properties and Methods
        /// <summary>
        /// Represents the Library Service Preferences dialog controller.
        /// </summary>
        public LibraryServicePreferencesController LibServicePrefController
        {
            get
            {
                if (_libServPrefCtlr == null)
                    _libServPrefCtlr = new LibraryServicePreferencesController(LibServiceInfo);
                return _libServPrefCtlr;
            }
        }

        /// <summary>
        /// Suspends the library service controller event hook up or event propogation.
        /// </summary>
        public void Suspend()
        {
            // Unsubscribing first lets the collections below reclaim objects that are reachable
            // only through the event handlers.
            UnSubscribeEvents();    // make sure we stop listening to other TeltaTro events
            GC.Collect();           // release the LibServiceInfo objects related to the LibraryServicePrefs
            // A second collection frees objects whose finalizers ran during the first one.
            GC.Collect();           // some objects have a finalizer method and requires a two pass collect
        }

        /// <summary>
        /// UnSuspends the library service controller.
        /// </summary>
        public void Unsuspend()
        {
            SubscribeEvents();    
        }

        /// <summary>
        /// Displays and allows the user to view or edit metadata for the managed table supplied as the first argument. 
        /// <note type="note">This cannot be used as a command-only interface, as it depends on TeltaTro Pro to provide a 
        /// parent window handle to use for the dialog controller.</note>
        /// </summary>
        /// <param name="strTableGUID">The unique TeltaTro Pro ID of the table being viewed or edited. Use Library Service
        /// to retrieve the value of TableGUID/RegistrationId from the metadata table.</param>
        /// <param name="TableName">The name of the table associated with the TableGUID.</param>
        /// <returns>- TRUE if the command succeeds. 
        /// - FALSE if an error occurred while trying to display or edit the metadata or if the user canceled the command.</returns>
        /// <example>The following MapBasic example calls the ViewEditMetaData method when the user selects the View/Edit Metadata command 
        /// from the TeltaTro Pro menu under Tables, Table Maintenance: 
        /// <code>
        /// MenuItem "View/Edit Metadata..."
        ///{
        ///    Dim strTableGUID, strTableName as String
        ///    Dim bRetcode as Logical
        ///    strTableName = Fetch(TABLENAME,"Pending!Standard")
        ///    If strTableName <> "" Then
        ///        If Len(strTableName) > Len("MIREGISTRATION_") And InStr(strTableName, "MIREGISTRATION_")=1 Then
        ///            strTableGUID = Mid$(strTableName,Len("MIREGISTRATION_") + 1)
        ///        Else
        ///            strTableGUID = ""
        ///        End If
        ///		Call ExecutePro("ViewEditMetadata", strTableGUID, strTableName)
        ///    End If
        ///}
        /// </code>
        /// </example>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ViewEditMetaData(string strTableGUID, string TableName)
        {
            ViewMetadata viewMetaData;
            bool bRetcode = false;
            // The dialog is shown only when the application is not running as a mapping or OLE
            // server, because it needs a parent window; otherwise false is returned.
            if (global::Module1.bMappingServer == 0 && global::Module1.bOleServer == 0)
            {
                IntPtr dialogOwnerPointer =InteropUtility.ObtainDialogOwner((global::e_win_type)8);
                viewMetaData = new ViewMetadata(this, dialogOwnerPointer);
                if (viewMetaData != null)
                {              
                    try
                    {
                        bRetcode = viewMetaData.Display(strTableGUID, TableName);
                    }
                    catch (Exception ex)
                    {
                        // An exception from the dialog is shown to the user and the method returns
                        // false.
                        InteropUtility.ShowMessage(ex.Message);
                    }
                }
            }
            return bRetcode;
        }

        /// <summary>
        /// Returns a sorted list of URLs of library services the application can connect to.
        /// </summary>
        /// <param name="CSWServersList">Returns list of sorted URLs.</param>        
        /// <returns>Returns true if the function is suceessful else returns false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetCatalogServiceURLs(ref string CSWServersList)
        { 
            bool retCode = false;
            if(LibServiceInfo != null )
            {
                System.Collections.ObjectModel.ObservableCollection<string> _catalogServiceURLs = new System.Collections.ObjectModel.ObservableCollection<string>();
                // On success the collection holds the URLs; when it is empty, CSWServersList is
                // left unchanged.
                retCode = LibServiceInfo.GetCatalogURLS(_catalogServiceURLs);
                 
                if (retCode)
                {
                    if (_catalogServiceURLs.Count > 0)
                    {
                        System.Text.StringBuilder strbServers = new System.Text.StringBuilder();
                        // URLs are joined with semicolons, with none after the last; for example a
                        // and b give "a;b".
                        for (int i = 0; i < _catalogServiceURLs.Count; i++)
                        {
                            strbServers.Append(_catalogServiceURLs[i]);
                            if (i != _catalogServiceURLs.Count - 1)
                                strbServers.Append(";");
                        }
                        CSWServersList = strbServers.ToString();
                    }
                }
                else
                {
                    // The error is read through the global controller, not this instance.
                    if (null != DialogControllers.LibraryServiceController.LibServiceInfo.Exception) //Only display message if there is an exception (access denied can happen when canceling the logon to the service)
                    {
                        Type moperationCanceledException = typeof(System.OperationCanceledException);
                        Exception e = DialogControllers.LibraryServiceController.LibServiceInfo.Exception;
                        // A cancelled operation, such as a dismissed logon, is not reported; any
                        // other exception type, including subclasses, sets the MapBasic error.
                        if (e.GetType() != moperationCanceledException)
                            InteropUtility.SetMIMBError(4, 736, DialogControllers.LibraryServiceController.LibServiceInfo.Exception.Message, null);
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Asks the library service for the path of the managed table.
        /// </summary>
        /// <param name="TableGuid">GUID of the Managed table</param>
        /// <returns>Returns true if the function is suceessful else returns false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetManagedTablePath(string TableGuid)
        {
            bool retCode = false;
            if (LibServiceInfo != null)
            {
                // TableGuid is passed by reference, but the caller does not get the updated value
                // because the parameter is a by-value copy.
                retCode = LibServiceInfo.GetManagedResPath(ref TableGuid);
            }
            return retCode;
        }
        #endregion
     
        #region Private Submethods
        /// <summary>
        /// Sets the service status NOT available.
        /// </summary>
        /// <param name="exception"></param>
        public static void SetServiceStatus(Exception exception)
        {
            //if exception comes and is not access denied then set the interface not available.
            if ((exception != null) && typeof(System.ServiceModel.FaultException<TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException>) != exception.GetType())
            {
                if (null != DialogControllers.LibraryServiceController)
                    if (DialogControllers.LibraryServiceController.LibServiceInfo != null)
                        if (DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs != null)
                        {
                            // Disabling comes before the change notification so that listeners see
                            // the new mode.
                            DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.Disabled;
                            DialogControllers.LibraryServiceController.OnLibraryServiceChanged(); 
                        }
            }
        }

        /// <summary>
        /// Updates the records params table for all tables supplied as the parameter.
        /// </summary>
        /// <param name="hTableList">Provided for backwards compatibility. Use FALSE.</param>
        /// <param name="bOpenEditors">Pass TRUE to open a Layout Window and then open each metadata table for editing.
        ///  Pass FALSE to open an internal window to show the metadata table and allow editing.</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateRecordsForAllTables(ulong hTableList, short bOpenEditors)
        {
            TableUpdateInfo tableUpdateInfo = new TableUpdateInfo();
            tableUpdateInfo.LibraryServiceController = this;
            tableUpdateInfo.TableIDs = new Dictionary<string, string>();
            tableUpdateInfo.LibraryServiceInfo = LibServiceInfo;
            tableUpdateInfo.OpenEditors = bOpenEditors;

            // BeforeAutomaticMetadataUpdate fills TableIDs from hTableList; when it returns false,
            // no progress dialog is shown.
            if (BeforeAutomaticMetadataUpdate(tableUpdateInfo, hTableList))
            {
                winSynchronizedProgressBar winBgProgressBar = new winSynchronizedProgressBar(new MetadataUpdateWork(this, tableUpdateInfo));

                // The dialog is stored in the hand-off object so the background work can reach it.
                tableUpdateInfo.WinProgressBar = winBgProgressBar;
                IntPtr dialogOwnerPointer = InteropUtility.ObtainDialogOwner((global::e_win_type)8);
                // The dialog is modal, so this call does not return until the background work
                // closes it.
                winBgProgressBar.ShowModalDialog(dialogOwnerPointer, true, 524288, 0);

                if (winBgProgressBar.OperationCompletedSuccessfully)
                {
                    // Opening editors happens only after a fully successful update, on the main
                    // thread.
                    tableUpdateInfo.LibraryServiceController.AfterAutomaticMetatadataUpdate(tableUpdateInfo);
                }
                return winBgProgressBar.OperationCompletedSuccessfully;
            }
            return false;
        }

        /// <summary>
        /// Performs the automatic update of metadata per table.
        /// </summary>
        /// <param name="tableUpdateInfo">This is a HAND-OFF class which has the following three attributes: 
        /// 1. LibraryServiceController
        /// 2. List<string> 
        /// 3. Status of SaveManagedTableMetaData.</param>
        /// <returns>return false if a table in the list of the "TableUpdateInfo().TableIDs" cannot 
        /// be processed for automatic update of metadata if the correct credentials lack.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool PerformAutomaticMetadataUpdate(TableUpdateInfo tableUpdateInfo)
        {
            bool retCode = false;
            try
            {
                // Every table is tried even after a failure, so only the result of the last table
                // is returned.
                foreach (KeyValuePair<string, string> keyValuePair in tableUpdateInfo.TableIDs)
                {
                    retCode = SaveManagedTableMetadata(keyValuePair.Key);
                    //The return code is overridded on purpose because we expect every table will be processed.
                }
            }
            catch (Exception ex)
            {
                // An exception partway through stops the loop and reports false for the whole
                // batch.
                retCode = false;
            }
            return retCode;
        }

        /// <summary>
        /// Subscribes to events when table is saved or when mutliple tables are saved.
        /// </summary>
        private void SubscribeEvents()
        {
            _eventBroker.TableSaved += new TableEventHandler(EventBroker_TableSaved);
            _eventBroker.MultipleTablesSaved += new MultipleTablesSavedEventHandler(EventBroker_MultipleTablesSaved);
        }

        /// <summary>
        /// Unsubscribes to events when table is updated and when multiple tables are saved.
        /// </summary>
        private void UnSubscribeEvents()
        {
            // Removing a new delegate instance works because delegates with the same target and
            // method compare equal.
            _eventBroker.TableSaved -= new TableEventHandler(EventBroker_TableSaved);
            _eventBroker.MultipleTablesSaved -= new MultipleTablesSavedEventHandler(EventBroker_MultipleTablesSaved);
        }

        /// <summary>
        /// Method called when there is a need to save metadata parameters for the managed table.
        /// </summary>
        /// <param name="TableGuid">GUID of the Managed table</param>
        /// <returns>Returns true if the function is suceessful else returns false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool SaveManagedTableMetadata(string TableGuid)
        {
            bool retcode = false;
            if (LibServiceInfo != null)
            {
                retcode = LibServiceInfo.UpdateRecordById(TableGuid);          
            }
            return retcode;
        }

        /// <summary>
        /// Determines whether the user can edit the metadata or not
        /// </summary>
        /// <param name="TableGuid">GUID of the Managed table</param>
        /// <returns>Returns true if the function is suceessful else returns false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool CanUserEditMetadata(string TableGuid)
        {
            bool retCode = false;
            if (LibServiceInfo != null)
            {
                retCode = LibServiceInfo.CanEditMetadata(TableGuid);
                
            }
            return retCode;
        }
        /// <summary>
        /// This method is called by the main thread when the background processing for an automatic table update finishes.
        /// </summary>
        /// <param name="tableUpdateInfo">Hand-off object containing tableIDs, the winSynchronized dialog opened over the main thread.</param>
        /// <returns>Indicates whether the automatic table update was successful for all tables.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool AfterAutomaticMetatadataUpdate(TableUpdateInfo tableUpdateInfo)
        {
            bool bViewEditSuccessful = true;
            if (tableUpdateInfo.OpenEditors != 0)
            {
                foreach (KeyValuePair<string, string> keyValuePair in tableUpdateInfo.TableIDs)
                {
                    // ViewEditMetaData is called first so each table gets its editor even after an
                    // earlier one fails.
                    bViewEditSuccessful = ViewEditMetaData(keyValuePair.Key, keyValuePair.Value) && bViewEditSuccessful;
                }
            }
            return tableUpdateInfo.OperationCompletedSuccessfully && bViewEditSuccessful;
        }

        /// <summary>
        /// CallBack Method for Event status from Library Service Interop Dll. The callback function is fired when
        /// there is an update or insert operation performed.  
        /// </summary>
        /// <param name="iAsyncResult">The outcome of an asynchronous operation.</param>
        private static unsafe void AsyncCallbackForBeginupdateRecordById(IAsyncResult iAsyncResult)
        {

            // AsyncState must be the TableUpdateInfo passed when the update began; any other
            // object throws here.
            TableUpdateInfo tableUpdateinfo = (TableUpdateInfo)iAsyncResult.AsyncState;
            try
            {
                if (tableUpdateinfo.LibraryServiceInfo.EndUpdateRecordById(iAsyncResult))
                {
                    //Add the number of table which has successfully saved the metadata.
                    tableUpdateinfo.TableUpdatedCount += 1;
                    //Check if we have reached the total number of tables for which we had to saved the metadata.
                    if (tableUpdateinfo.TableIDs.Count == tableUpdateinfo.TableUpdatedCount)
                    {
                        tableUpdateinfo.OperationCompletedSuccessfully = true;
                    }
                    else
                    {
                        // The dialog stays open until the last table finishes successfully.
                        return;
                    }
                }
                else
                {
                    // The first failed table closes the dialog even when others are still pending.
                    tableUpdateinfo.OperationCompletedSuccessfully = false;
                }
            }
            catch (Exception ex)
            {
                tableUpdateinfo.OperationCompletedSuccessfully = false;
            }

            //WM_SYSCOMMAND with SC_CLOSE closes the progress dialog
            global::Module1.SendMessageW(tableUpdateinfo.HWNDWinProgressBar, 274u, 61536ul, 0L);
        }

        #endregion
    }

    /// <summary>
    /// Hand-off object that is shared by the main thread and the forked thread doing work in the background.
    /// </summary>
    public class TableUpdateInfo
    {
        /// <summary>
        /// Shared by the main thread and the callback thread without locking.
        /// </summary>
        public LibraryServiceController LibraryServiceController;
        public Dictionary<string, string> TableIDs;
        public winSynchronizedProgressBar WinProgressBar;
        /// <summary>
        /// Must be set to the progress dialog's window before any callback finishes, or the close
        /// message has no target.
        /// </summary>
        public unsafe HWND__* HWNDWinProgressBar;
        public LibraryServiceInfo LibraryServiceInfo;
        public int TableUpdatedCount;
        public bool OperationCompletedSuccessfully;
        /// <summary>
        /// Nonzero opens a metadata editor for each table after a successful update.
        /// </summary>
        public short OpenEditors;

        /// <summary>
        /// Hand-off object that is shared by the main thread and the forked thread doing work in the background.
        /// </summary>
        public TableUpdateInfo()
        {
            LibraryServiceController = null;
            TableIDs = null;
            WinProgressBar = null;
            LibraryServiceInfo = null;
            TableUpdatedCount = 0;
            OperationCompletedSuccessfully = false;
            OpenEditors = 0;
        }
    }
}
