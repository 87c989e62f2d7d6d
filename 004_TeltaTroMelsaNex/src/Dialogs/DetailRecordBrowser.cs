/*
 * Adapts a single catalog record to the record-browser interface used by the catalog UI: the
 * constructor connects a discovery object to the record's catalog server, viewing and fetching go
 * through CatalogBrowserUserControl with that discovery, and edit rights and saving go through the
 * library-service controller. Navigation and deletion are not offered, since next, previous and
 * delete all return false. After a successful save the held record is replaced by one rebuilt from
 * the saved XML, so later views show the new content.
 */
using System;
using System.Windows;
using CatalogServicesUI;
using SchemaProviderDefinitions;
using PBBI.Ogc.Csw.Client;

namespace TeltaTro.MelsaNex.Dialogs
{
  internal class DetailRecordBrowser : IRecordBrowser
  {
    public Discovery Discovery { get { return _discovery; } }

    /// <summary>
    /// With a null record the constructor stops after storing its arguments, leaving the discovery
    /// service unassigned. If building the service throws, the service is cleared and an
    /// ApplicationException carrying the server URL and original message is thrown, with the
    /// original as inner exception.
    /// </summary>
    public DetailRecordBrowser(TeltaTro.MelsaNex.Controllers.ILibraryServiceController iLibraryServiceController, IRecordViewer record, string strTableGuid, string strTableName, SetWindowOwnerDelegate setWindowOwner, IDistributionInfoLauncher distributionInfoLauncher, ISchemaInfo ISchemaInfo)
    {
      _manager = new Manager(_discovery);
      _record = record;
      _distributionInfoLauncher = distributionInfoLauncher;
      _setWindowOwner = setWindowOwner;
      _iLibraryServiceController = iLibraryServiceController;
      _strTableGuid = strTableGuid;
      _strTableName = strTableName;
      _ISchemaInfo = ISchemaInfo;
      if (_record == null)
        return;
      if (_record.CatalogServer != null)
      {
        try
        {
          _discovery.Service = new OGC_Service(_record.CatalogServer.Url, (_record.CatalogServer as Server).Capabilities, ConfigurationData.TimeoutConfigurationData);
        }
        catch (Exception e)
        {
          _discovery.Service = null;
          throw new ApplicationException(string.Format(CatalogServicesUI.Properties.Resources.RV_ERRORCONNECTINGTO, _record.CatalogServer.Url, e.Message), e);
        }
      }
      else
        _discovery.Service = null;
    }

    void IRecordBrowser.ViewDetails()
    {
      string unused;
      // Passes true for the final flag; ViewDetailsNoGetRecord differs only by passing false.
      CatalogBrowserUserControl.ShowDetailRecord(_discovery, _record, (IRecordBrowser)this, _setWindowOwner, (DrawBoundsOnMapDelegate)null, _distributionInfoLauncher, true, out unused);
    }

    public void ViewDetailsNoGetRecord()
    {
      string unused;
      CatalogBrowserUserControl.ShowDetailRecord(_discovery, _record, (IRecordBrowser)this, _setWindowOwner, (DrawBoundsOnMapDelegate)null, _distributionInfoLauncher, false, out unused);
    }

    IRecordViewer IRecordBrowser.CurrentAs(string outputSchema)
    {
      // This is the held record itself, not a copy, so the requested output schema stays set on it
      // for later calls.
      IRecordViewer record = this._record;
      record.DetailOutputSchema = outputSchema;
      string newRecordAsXml;
      return CatalogBrowserUserControl.GetDetailRecord(_discovery, record, out newRecordAsXml);
    }

    IRecordViewer IRecordBrowser.Current
    {
      get
      {
        IRecordViewer record = this._record;
        string newRecordAsXml;
        return CatalogBrowserUserControl.GetDetailRecord(_discovery, record, out newRecordAsXml);
      }
    }

    bool IRecordBrowser.SupportsNextPrev()
    { return false; }

    bool IRecordBrowser.Next()
    { return false; }

    bool IRecordBrowser.Previous()
    { return false; }

    bool IRecordBrowser.CanEditRecord()
    {
      try
      {
        // Both checks must pass; any exception thrown by either check is swallowed and reported as
        // not editable.
        return _iLibraryServiceController.LibServiceInfo.IsMetadataEditingSupportedForCurrentVersion && _iLibraryServiceController.LibServiceInfo.CanEditMetadata(_strTableGuid);
      }
      catch
      { }
      return false;
    }

    void IRecordBrowser.Save(IRecordViewer record, string newXml)
    {
      // On failure the message shows the service's exception text when it has a non-empty one,
      // otherwise a generic message naming the table; on success the held record is rebuilt from
      // newXml using the same view name.
      if (!_iLibraryServiceController.LibServiceInfo.UpdateMetadataRecord(newXml))
      {
        Exception e = _iLibraryServiceController.LibServiceInfo.Exception;
        if ((e != null) && (!string.IsNullOrEmpty(e.Message)))
          MessageBox.Show(string.Format(EXCEPTION_METADATASAVEERROR, _strTableName, e.Message), CatalogServicesUI.Properties.Resources.CB_CATALOGBROWSER, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        else
          MessageBox.Show(string.Format(EXCEPTION_GENERICMETADATASAVEERROR, _strTableName), CatalogServicesUI.Properties.Resources.CB_CATALOGBROWSER, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
      else
        _record = SchemaViewerFactory.GetViewerForRecord(_record.ViewName, newXml, _ISchemaInfo);
    }

    IRecordViewer IRecordBrowser.GetEditor()
    {
      IRecordViewer record = this._record;
      IRecordViewer editorForRecord = SchemaViewerFactory.GetEditorForRecord(record, _ISchemaInfo);
      // Null is returned both when no editor exists for the record's output schema and when
      // assigning the catalog server to the editor throws; in each case the user has already seen
      // a message box.
      if (editorForRecord == null)
      {
        MessageBox.Show(string.Format(CatalogServicesUI.Properties.Resources.RV_NOEDITORFOUND, record.OutputSchema), CatalogServicesUI.Properties.Resources.CB_CATALOGBROWSER, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        return (IRecordViewer)null;
      }
      try
      {
        editorForRecord.CatalogServer = record.CatalogServer;
        return editorForRecord;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, CatalogServicesUI.Properties.Resources.CB_CATALOGBROWSER, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
      return (IRecordViewer)null;
    }

    bool IRecordBrowser.Delete()
    { return false; }

    private static string EXCEPTION_GENERICMETADATASAVEERROR = MiInteropManager.Properties.Resources.LS_Exception_MetadataSaveError;
    private static string EXCEPTION_METADATASAVEERROR = MiInteropManager.Properties.Resources.LS_Exception_MetadataSaveErrorWithException;
    private IRecordViewer _record;
    private Discovery _discovery = new Discovery();
    private Manager _manager;
    private SetWindowOwnerDelegate _setWindowOwner;
    private IDistributionInfoLauncher _distributionInfoLauncher;
    private TeltaTro.MelsaNex.Controllers.ILibraryServiceController _iLibraryServiceController;
    private ISchemaInfo _ISchemaInfo;
    private string _strTableGuid;
    private string _strTableName;
	}
}
