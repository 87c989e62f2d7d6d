namespace TeltaTro.MelsaNex.LibraryServices {
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/mimgr/library/v1")]
    public enum FolderType {
        
        FileHarvestRequest,
        
        RDBHarvestRequest,
        
        SubFolder,
    }
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.vendor.example/mimgr/library/ws/v1", ConfigurationName="TeltaTro.MiPro.LibraryServices.LibraryServiceInterface")]
    public interface LibraryServiceInterface {

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.getCapabilitiesResponse1 getCapabilities(TeltaTro.MelsaNex.LibraryServices.getCapabilitiesRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegingetCapabilities(TeltaTro.MelsaNex.LibraryServices.getCapabilitiesRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.getCapabilitiesResponse1 EndgetCapabilities(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.insertRecordResponse1 insertRecord(TeltaTro.MelsaNex.LibraryServices.insertRecordRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegininsertRecord(TeltaTro.MelsaNex.LibraryServices.insertRecordRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.insertRecordResponse1 EndinsertRecord(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.updateRecordResponse1 updateRecord(TeltaTro.MelsaNex.LibraryServices.updateRecordRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginupdateRecord(TeltaTro.MelsaNex.LibraryServices.updateRecordRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.updateRecordResponse1 EndupdateRecord(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.updateRecordByIdResponse1 updateRecordById(TeltaTro.MelsaNex.LibraryServices.updateRecordByIdRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginupdateRecordById(TeltaTro.MelsaNex.LibraryServices.updateRecordByIdRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.updateRecordByIdResponse1 EndupdateRecordById(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.isManagedResponse1 isManaged(TeltaTro.MelsaNex.LibraryServices.isManagedRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginisManaged(TeltaTro.MelsaNex.LibraryServices.isManagedRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.isManagedResponse1 EndisManaged(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.getCatalogsResponse1 getCatalogs(TeltaTro.MelsaNex.LibraryServices.getCatalogsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegingetCatalogs(TeltaTro.MelsaNex.LibraryServices.getCatalogsRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.getCatalogsResponse1 EndgetCatalogs(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.getRecordResponse1 getRecord(TeltaTro.MelsaNex.LibraryServices.getRecordRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegingetRecord(TeltaTro.MelsaNex.LibraryServices.getRecordRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.getRecordResponse1 EndgetRecord(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.listFolderEntriesResponse1 listFolderEntries(TeltaTro.MelsaNex.LibraryServices.listFolderEntriesRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginlistFolderEntries(TeltaTro.MelsaNex.LibraryServices.listFolderEntriesRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.listFolderEntriesResponse1 EndlistFolderEntries(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.getNamedResourceResponse1 getNamedResource(TeltaTro.MelsaNex.LibraryServices.getNamedResourceRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegingetNamedResource(TeltaTro.MelsaNex.LibraryServices.getNamedResourceRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.getNamedResourceResponse1 EndgetNamedResource(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.getNamedResourceResponse1 getNamedResourceById(TeltaTro.MelsaNex.LibraryServices.getNamedResourceByIdRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegingetNamedResourceById(TeltaTro.MelsaNex.LibraryServices.getNamedResourceByIdRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.getNamedResourceResponse1 EndgetNamedResourceById(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.uploadDataResponse uploadData(TeltaTro.MelsaNex.LibraryServices.uploadDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginuploadData(TeltaTro.MelsaNex.LibraryServices.uploadDataRequest request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.uploadDataResponse EnduploadData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.isDataSourceLocationReadOnlyResponse1 isDataSourceLocationReadOnly(TeltaTro.MelsaNex.LibraryServices.isDataSourceLocationReadOnlyRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginisDataSourceLocationReadOnly(TeltaTro.MelsaNex.LibraryServices.isDataSourceLocationReadOnlyRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.isDataSourceLocationReadOnlyResponse1 EndisDataSourceLocationReadOnly(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.canEditMetadataResponse1 canEditMetadata(TeltaTro.MelsaNex.LibraryServices.canEditMetadataRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegincanEditMetadata(TeltaTro.MelsaNex.LibraryServices.canEditMetadataRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.canEditMetadataResponse1 EndcanEditMetadata(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.TeltaTroManagerException), Action="", Name="TeltaTroManagerException", Namespace="http://www.vendor.example/mimgr/library/v1")]
        [System.ServiceModel.XmlSerializerFormat()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Response))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TeltaTro.MelsaNex.LibraryServices.Request))]
        TeltaTro.MelsaNex.LibraryServices.isHarvestedFileResponse1 isHarvestedFile(TeltaTro.MelsaNex.LibraryServices.isHarvestedFileRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BeginisHarvestedFile(TeltaTro.MelsaNex.LibraryServices.isHarvestedFileRequest1 request, System.AsyncCallback callback, object asyncState);
        
        TeltaTro.MelsaNex.LibraryServices.isHarvestedFileResponse1 EndisHarvestedFile(System.IAsyncResult result);
    }
    
}
