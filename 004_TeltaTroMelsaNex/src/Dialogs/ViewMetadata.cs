using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Interop;
using CatalogServicesUI;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.LibraryServices;
using MiInteropManager.Properties;
using PBBI.MIPro;
using PBBI.Ogc.Csw;
using SchemaProviderDefinitions;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// This class will invoke "Display" method in order
    /// to display Table Metadata Information
    /// 
    /// Usage: (see winMetadataManager.OnViewMetadata for more details)
    ///  ViewMetadata viewMetadata = new ViewMetadata(m_iLibraryServiceController, hwndOwner);
    ///     if(!viewMetadata.Display(strGuid, strTableName))
    ///     {
    ///         //handle fail
    ///     }
    /// </summary>
    public class ViewMetadata
    {
        /// <summary>
        /// Both messages are read from resources once, when the type is first used.
        /// </summary>
        private static string EXCEPTION_METADATA_RECORDMISSING = Resources.LS_Exception_RecordMissing_Metadata;
        private static string EXCEPTION_VIEWER_RECORDMISSING = Resources.LS_Exception_RecordMissing_Viewer;
        private ILibraryServiceController m_iLibraryServiceController;

        private LibrarySchemaInfo _librarySchemaInfo;
        /// <summary>
        /// Created once and reused across Display calls. A later record without a profile id or
        /// version keeps the earlier values.
        /// </summary>
        public LibrarySchemaInfo SchemaInfo
        {
            get
            {
                if (_librarySchemaInfo != null)
                {
                    return _librarySchemaInfo;
                }

                _librarySchemaInfo = new LibrarySchemaInfo();
                return _librarySchemaInfo;
            }
        }

        /// <summary>
        /// Handle to parent window
        /// </summary>
        private IntPtr m_hWndParent = IntPtr.Zero;

        /// <summary>
        /// hWndParent may be IntPtr.Zero, and then the metadata window gets no owner.
        /// </summary>
        public ViewMetadata(ILibraryServiceController iLibraryServiceController, IntPtr hWndParent  )
        {
            m_iLibraryServiceController = iLibraryServiceController;
            m_hWndParent = hWndParent;
        }
        /// <summary>
        /// Displays metadata
        /// </summary>
        /// <param name="strTableGuid">Unique Id of the Library:Table</param>
        /// <returns>true - successful, false - fail</returns>
        public bool Display(string strTableGuid, string TableName)
        {
            try
            {
                //get the record from repository for the given table unique id
                Record record = m_iLibraryServiceController.LibServiceInfo.GetRecord(strTableGuid);

                // The stored version is overwritten only when the service reports one.
                if (!string.IsNullOrEmpty(m_iLibraryServiceController.LibServiceInfo.ProductVersion))
                {
                    SchemaInfo.ProductVersion = m_iLibraryServiceController.LibServiceInfo.ProductVersion;
                }

                if (record != null)
                {
                    // A null profile id keeps the previous ProfileID.
                    if (record.profileId != null)
                    {
                        SchemaInfo.ProfileID = record.profileId;
                    }

                    // The viewer is asked for the full element set of the record.
                    ElementSetType esetType = ElementSetType.full;

                    //This is a handle to the appropriate xml viewer (eg DCFGDC for DC) 
                    IRecordViewer iSchemaRecordViewer = SchemaViewerFactory.GetViewerForRecord(esetType.ToString(), record.Any.OuterXml, SchemaInfo);

                    // The viewer is chosen from the record XML and SchemaInfo. Without a viewer or
                    // its control, nothing is shown and a fault is raised.
                    if (iSchemaRecordViewer != null && iSchemaRecordViewer.UserControl != null)
                    {
                        /*
                         * Note to self: We have delegate in UC METAREC on launch to display detailed record
                         * but that causes couple of record-gets from repository. For performance reason we
                         * are simply displaying what we have already got
                         */
                        DetailRecordBrowser detailRecordBrowser = new DetailRecordBrowser(m_iLibraryServiceController,
                                                                                  iSchemaRecordViewer,
                                                                                  strTableGuid,
                                                                                  TableName,
                                                                                   new SetWindowOwnerDelegate(new WindowOwner(m_hWndParent).SetWindowOwner),
                                                                                  new DistributionInfoLauncher(),
                                                                                  SchemaInfo);

                        //This will display metadata
                        detailRecordBrowser.ViewDetailsNoGetRecord();
                        // This is the only path that returns true, reached after the details are
                        // displayed.
                        return true;
                    }
                    else
                    {
                        // Thrown only to be caught below and stored on LibServiceInfo, so the
                        // caller sees false.
                        FaultException<TeltaTroManagerException> FE1 = new FaultException<TeltaTroManagerException>(new TeltaTroManagerException(), EXCEPTION_VIEWER_RECORDMISSING);
                        throw FE1;
                    }
                }
                else
                {
                    FaultException<TeltaTroManagerException> FE2 = new FaultException<TeltaTroManagerException>(new TeltaTroManagerException(), EXCEPTION_METADATA_RECORDMISSING);
                    throw FE2;
                }
            }
            catch (Exception e)
            {
                // Any failure, including service errors, is stored rather than rethrown. After a
                // false return, the caller reads LibServiceInfo.Exception.
                m_iLibraryServiceController.LibServiceInfo.Exception = e;
            }
            return false;
        }

        /// <summary>
        /// This makes the seesion modal
        /// </summary>
        /// <param name="window"></param>
        private void SetWindowOwner(Window window)
        {
            // A zero handle leaves the window without an owner.
            if (m_hWndParent != System.IntPtr.Zero)
            {
                WindowInteropHelper interopHelper = new WindowInteropHelper(window);
                interopHelper.Owner = m_hWndParent;
            }
        }
    }

    /// <summary>
    /// Holds the handle so SetWindowOwner can be passed as a SetWindowOwnerDelegate.
    /// </summary>
    public class WindowOwner
    {
        private IntPtr _hwnd = System.IntPtr.Zero;

        public WindowOwner(IntPtr hwnd)
        {
            _hwnd = hwnd;
        }

        public void SetWindowOwner(Window window)
        {
            if (_hwnd != System.IntPtr.Zero)
            {
                WindowInteropHelper interopHelper = new WindowInteropHelper(window);
                interopHelper.Owner = _hwnd;
            }
        }
    }
}
