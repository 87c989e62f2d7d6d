namespace TeltaTro.MelsaNex.LibraryServices {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LibraryServiceInterfaceClient : System.ServiceModel.ClientBase<LibraryServiceInterface>, LibraryServiceInterface {
        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegingetCapabilitiesDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndgetCapabilitiesDelegate;

        private System.Threading.SendOrPostCallback ongetCapabilitiesCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegininsertRecordDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndinsertRecordDelegate;

        private System.Threading.SendOrPostCallback oninsertRecordCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginupdateRecordDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndupdateRecordDelegate;

        private System.Threading.SendOrPostCallback onupdateRecordCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginupdateRecordByIdDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndupdateRecordByIdDelegate;

        private System.Threading.SendOrPostCallback onupdateRecordByIdCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginisManagedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndisManagedDelegate;

        private System.Threading.SendOrPostCallback onisManagedCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegingetCatalogsDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndgetCatalogsDelegate;

        private System.Threading.SendOrPostCallback ongetCatalogsCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegingetRecordDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndgetRecordDelegate;

        private System.Threading.SendOrPostCallback ongetRecordCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginlistFolderEntriesDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndlistFolderEntriesDelegate;

        private System.Threading.SendOrPostCallback onlistFolderEntriesCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegingetNamedResourceDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndgetNamedResourceDelegate;

        private System.Threading.SendOrPostCallback ongetNamedResourceCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegingetNamedResourceByIdDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndgetNamedResourceByIdDelegate;

        private System.Threading.SendOrPostCallback ongetNamedResourceByIdCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginuploadDataDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEnduploadDataDelegate;

        private System.Threading.SendOrPostCallback onuploadDataCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginisDataSourceLocationReadOnlyDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndisDataSourceLocationReadOnlyDelegate;

        private System.Threading.SendOrPostCallback onisDataSourceLocationReadOnlyCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBegincanEditMetadataDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndcanEditMetadataDelegate;

        private System.Threading.SendOrPostCallback oncanEditMetadataCompletedDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate onBeginisHarvestedFileDelegate;

        private System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate onEndisHarvestedFileDelegate;

        private System.Threading.SendOrPostCallback onisHarvestedFileCompletedDelegate;

        /// <remarks/>
        public LibraryServiceInterfaceClient() {
        }

        /// <remarks/>
        public LibraryServiceInterfaceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        /// <remarks/>
        public LibraryServiceInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public LibraryServiceInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public LibraryServiceInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <remarks/>
        public event System.EventHandler<getCapabilitiesCompletedEventArgs> getCapabilitiesCompleted;

        /// <remarks/>
        public event System.EventHandler<insertRecordCompletedEventArgs> insertRecordCompleted;

        /// <remarks/>
        public event System.EventHandler<updateRecordCompletedEventArgs> updateRecordCompleted;

        /// <remarks/>
        public event System.EventHandler<updateRecordByIdCompletedEventArgs> updateRecordByIdCompleted;

        /// <remarks/>
        public event System.EventHandler<isManagedCompletedEventArgs> isManagedCompleted;

        /// <remarks/>
        public event System.EventHandler<getCatalogsCompletedEventArgs> getCatalogsCompleted;

        /// <remarks/>
        public event System.EventHandler<getRecordCompletedEventArgs> getRecordCompleted;

        /// <remarks/>
        public event System.EventHandler<listFolderEntriesCompletedEventArgs> listFolderEntriesCompleted;

        /// <remarks/>
        public event System.EventHandler<getNamedResourceCompletedEventArgs> getNamedResourceCompleted;

        /// <remarks/>
        public event System.EventHandler<getNamedResourceByIdCompletedEventArgs> getNamedResourceByIdCompleted;

        /// <remarks/>
        public event System.EventHandler<uploadDataCompletedEventArgs> uploadDataCompleted;

        /// <remarks/>
        public event System.EventHandler<isDataSourceLocationReadOnlyCompletedEventArgs> isDataSourceLocationReadOnlyCompleted;

        /// <remarks/>
        public event System.EventHandler<canEditMetadataCompletedEventArgs> canEditMetadataCompleted;

        /// <remarks/>
        public event System.EventHandler<isHarvestedFileCompletedEventArgs> isHarvestedFileCompleted;

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCapabilitiesResponse1 LibraryServiceInterface.getCapabilities(getCapabilitiesRequest1 request) {
            return base.Channel.getCapabilities(request);
        }

        /// <remarks/>
        public GetCapabilitiesResponse getCapabilities(GetCapabilitiesRequest GetCapabilitiesRequest) {
            getCapabilitiesRequest1 inValue = new getCapabilitiesRequest1();
            inValue.GetCapabilitiesRequest = GetCapabilitiesRequest;
            getCapabilitiesResponse1 retVal = ((LibraryServiceInterface)(this)).getCapabilities(inValue);
            return retVal.GetCapabilitiesResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegingetCapabilities(getCapabilitiesRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCapabilities(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCapabilities(GetCapabilitiesRequest GetCapabilitiesRequest, System.AsyncCallback callback, object asyncState) {
            getCapabilitiesRequest1 inValue = new getCapabilitiesRequest1();
            inValue.GetCapabilitiesRequest = GetCapabilitiesRequest;
            return ((LibraryServiceInterface)(this)).BegingetCapabilities(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCapabilitiesResponse1 LibraryServiceInterface.EndgetCapabilities(System.IAsyncResult result) {
            return base.Channel.EndgetCapabilities(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetCapabilitiesResponse EndgetCapabilities(System.IAsyncResult result) {
            getCapabilitiesResponse1 retVal = ((LibraryServiceInterface)(this)).EndgetCapabilities(result);
            return retVal.GetCapabilitiesResponse;
        }

        private System.IAsyncResult OnBegingetCapabilities(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetCapabilitiesRequest GetCapabilitiesRequest = ((GetCapabilitiesRequest)(inValues[0]));
            return this.BegingetCapabilities(GetCapabilitiesRequest, callback, asyncState);
        }

        private object[] OnEndgetCapabilities(System.IAsyncResult result) {
            GetCapabilitiesResponse retVal = this.EndgetCapabilities(result);
            return new object[] {
                    retVal};
        }

        private void OngetCapabilitiesCompleted(object state) {
            if ((this.getCapabilitiesCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.getCapabilitiesCompleted(this, new getCapabilitiesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getCapabilitiesAsync(GetCapabilitiesRequest GetCapabilitiesRequest) {
            this.getCapabilitiesAsync(GetCapabilitiesRequest, null);
        }

        /// <remarks/>
        public void getCapabilitiesAsync(GetCapabilitiesRequest GetCapabilitiesRequest, object userState) {
            if ((this.onBegingetCapabilitiesDelegate == null)) {
                this.onBegingetCapabilitiesDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegingetCapabilities);
            }
            if ((this.onEndgetCapabilitiesDelegate == null)) {
                this.onEndgetCapabilitiesDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndgetCapabilities);
            }
            if ((this.ongetCapabilitiesCompletedDelegate == null)) {
                this.ongetCapabilitiesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCapabilitiesCompleted);
            }
            base.InvokeAsync(this.onBegingetCapabilitiesDelegate, new object[] {
                        GetCapabilitiesRequest}, this.onEndgetCapabilitiesDelegate, this.ongetCapabilitiesCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertRecordResponse1 LibraryServiceInterface.insertRecord(insertRecordRequest1 request) {
            return base.Channel.insertRecord(request);
        }

        /// <remarks/>
        public InsertRecordResponse insertRecord(InsertRecordRequest InsertRecordRequest) {
            insertRecordRequest1 inValue = new insertRecordRequest1();
            inValue.InsertRecordRequest = InsertRecordRequest;
            insertRecordResponse1 retVal = ((LibraryServiceInterface)(this)).insertRecord(inValue);
            return retVal.InsertRecordResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegininsertRecord(insertRecordRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegininsertRecord(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegininsertRecord(InsertRecordRequest InsertRecordRequest, System.AsyncCallback callback, object asyncState) {
            insertRecordRequest1 inValue = new insertRecordRequest1();
            inValue.InsertRecordRequest = InsertRecordRequest;
            return ((LibraryServiceInterface)(this)).BegininsertRecord(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertRecordResponse1 LibraryServiceInterface.EndinsertRecord(System.IAsyncResult result) {
            return base.Channel.EndinsertRecord(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public InsertRecordResponse EndinsertRecord(System.IAsyncResult result) {
            insertRecordResponse1 retVal = ((LibraryServiceInterface)(this)).EndinsertRecord(result);
            return retVal.InsertRecordResponse;
        }

        private System.IAsyncResult OnBegininsertRecord(object[] inValues, System.AsyncCallback callback, object asyncState) {
            InsertRecordRequest InsertRecordRequest = ((InsertRecordRequest)(inValues[0]));
            return this.BegininsertRecord(InsertRecordRequest, callback, asyncState);
        }

        private object[] OnEndinsertRecord(System.IAsyncResult result) {
            InsertRecordResponse retVal = this.EndinsertRecord(result);
            return new object[] {
                    retVal};
        }

        private void OninsertRecordCompleted(object state) {
            if ((this.insertRecordCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.insertRecordCompleted(this, new insertRecordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void insertRecordAsync(InsertRecordRequest InsertRecordRequest) {
            this.insertRecordAsync(InsertRecordRequest, null);
        }

        /// <remarks/>
        public void insertRecordAsync(InsertRecordRequest InsertRecordRequest, object userState) {
            if ((this.onBegininsertRecordDelegate == null)) {
                this.onBegininsertRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegininsertRecord);
            }
            if ((this.onEndinsertRecordDelegate == null)) {
                this.onEndinsertRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndinsertRecord);
            }
            if ((this.oninsertRecordCompletedDelegate == null)) {
                this.oninsertRecordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OninsertRecordCompleted);
            }
            base.InvokeAsync(this.onBegininsertRecordDelegate, new object[] {
                        InsertRecordRequest}, this.onEndinsertRecordDelegate, this.oninsertRecordCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateRecordResponse1 LibraryServiceInterface.updateRecord(updateRecordRequest1 request) {
            return base.Channel.updateRecord(request);
        }

        /// <remarks/>
        public UpdateRecordResponse updateRecord(UpdateRecordRequest UpdateRecordRequest) {
            updateRecordRequest1 inValue = new updateRecordRequest1();
            inValue.UpdateRecordRequest = UpdateRecordRequest;
            updateRecordResponse1 retVal = ((LibraryServiceInterface)(this)).updateRecord(inValue);
            return retVal.UpdateRecordResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginupdateRecord(updateRecordRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginupdateRecord(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginupdateRecord(UpdateRecordRequest UpdateRecordRequest, System.AsyncCallback callback, object asyncState) {
            updateRecordRequest1 inValue = new updateRecordRequest1();
            inValue.UpdateRecordRequest = UpdateRecordRequest;
            return ((LibraryServiceInterface)(this)).BeginupdateRecord(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateRecordResponse1 LibraryServiceInterface.EndupdateRecord(System.IAsyncResult result) {
            return base.Channel.EndupdateRecord(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public UpdateRecordResponse EndupdateRecord(System.IAsyncResult result) {
            updateRecordResponse1 retVal = ((LibraryServiceInterface)(this)).EndupdateRecord(result);
            return retVal.UpdateRecordResponse;
        }

        private System.IAsyncResult OnBeginupdateRecord(object[] inValues, System.AsyncCallback callback, object asyncState) {
            UpdateRecordRequest UpdateRecordRequest = ((UpdateRecordRequest)(inValues[0]));
            return this.BeginupdateRecord(UpdateRecordRequest, callback, asyncState);
        }

        private object[] OnEndupdateRecord(System.IAsyncResult result) {
            UpdateRecordResponse retVal = this.EndupdateRecord(result);
            return new object[] {
                    retVal};
        }

        private void OnupdateRecordCompleted(object state) {
            if ((this.updateRecordCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.updateRecordCompleted(this, new updateRecordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void updateRecordAsync(UpdateRecordRequest UpdateRecordRequest) {
            this.updateRecordAsync(UpdateRecordRequest, null);
        }

        /// <remarks/>
        public void updateRecordAsync(UpdateRecordRequest UpdateRecordRequest, object userState) {
            if ((this.onBeginupdateRecordDelegate == null)) {
                this.onBeginupdateRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginupdateRecord);
            }
            if ((this.onEndupdateRecordDelegate == null)) {
                this.onEndupdateRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndupdateRecord);
            }
            if ((this.onupdateRecordCompletedDelegate == null)) {
                this.onupdateRecordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnupdateRecordCompleted);
            }
            base.InvokeAsync(this.onBeginupdateRecordDelegate, new object[] {
                        UpdateRecordRequest}, this.onEndupdateRecordDelegate, this.onupdateRecordCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateRecordByIdResponse1 LibraryServiceInterface.updateRecordById(updateRecordByIdRequest1 request) {
            return base.Channel.updateRecordById(request);
        }

        /// <remarks/>
        public UpdateRecordByIdResponse updateRecordById(UpdateRecordByIdRequest UpdateRecordByIdRequest) {
            updateRecordByIdRequest1 inValue = new updateRecordByIdRequest1();
            inValue.UpdateRecordByIdRequest = UpdateRecordByIdRequest;
            updateRecordByIdResponse1 retVal = ((LibraryServiceInterface)(this)).updateRecordById(inValue);
            return retVal.UpdateRecordByIdResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginupdateRecordById(updateRecordByIdRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginupdateRecordById(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginupdateRecordById(UpdateRecordByIdRequest UpdateRecordByIdRequest, System.AsyncCallback callback, object asyncState) {
            updateRecordByIdRequest1 inValue = new updateRecordByIdRequest1();
            inValue.UpdateRecordByIdRequest = UpdateRecordByIdRequest;
            return ((LibraryServiceInterface)(this)).BeginupdateRecordById(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateRecordByIdResponse1 LibraryServiceInterface.EndupdateRecordById(System.IAsyncResult result) {
            return base.Channel.EndupdateRecordById(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public UpdateRecordByIdResponse EndupdateRecordById(System.IAsyncResult result) {
            updateRecordByIdResponse1 retVal = ((LibraryServiceInterface)(this)).EndupdateRecordById(result);
            return retVal.UpdateRecordByIdResponse;
        }

        private System.IAsyncResult OnBeginupdateRecordById(object[] inValues, System.AsyncCallback callback, object asyncState) {
            UpdateRecordByIdRequest UpdateRecordByIdRequest = ((UpdateRecordByIdRequest)(inValues[0]));
            return this.BeginupdateRecordById(UpdateRecordByIdRequest, callback, asyncState);
        }

        private object[] OnEndupdateRecordById(System.IAsyncResult result) {
            UpdateRecordByIdResponse retVal = this.EndupdateRecordById(result);
            return new object[] {
                    retVal};
        }

        private void OnupdateRecordByIdCompleted(object state) {
            if ((this.updateRecordByIdCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.updateRecordByIdCompleted(this, new updateRecordByIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void updateRecordByIdAsync(UpdateRecordByIdRequest UpdateRecordByIdRequest) {
            this.updateRecordByIdAsync(UpdateRecordByIdRequest, null);
        }

        /// <remarks/>
        public void updateRecordByIdAsync(UpdateRecordByIdRequest UpdateRecordByIdRequest, object userState) {
            if ((this.onBeginupdateRecordByIdDelegate == null)) {
                this.onBeginupdateRecordByIdDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginupdateRecordById);
            }
            if ((this.onEndupdateRecordByIdDelegate == null)) {
                this.onEndupdateRecordByIdDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndupdateRecordById);
            }
            if ((this.onupdateRecordByIdCompletedDelegate == null)) {
                this.onupdateRecordByIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnupdateRecordByIdCompleted);
            }
            base.InvokeAsync(this.onBeginupdateRecordByIdDelegate, new object[] {
                        UpdateRecordByIdRequest}, this.onEndupdateRecordByIdDelegate, this.onupdateRecordByIdCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isManagedResponse1 LibraryServiceInterface.isManaged(isManagedRequest1 request) {
            return base.Channel.isManaged(request);
        }

        /// <remarks/>
        public IsManagedResponse isManaged(IsManagedRequest IsManagedRequest) {
            isManagedRequest1 inValue = new isManagedRequest1();
            inValue.IsManagedRequest = IsManagedRequest;
            isManagedResponse1 retVal = ((LibraryServiceInterface)(this)).isManaged(inValue);
            return retVal.IsManagedResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginisManaged(isManagedRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginisManaged(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginisManaged(IsManagedRequest IsManagedRequest, System.AsyncCallback callback, object asyncState) {
            isManagedRequest1 inValue = new isManagedRequest1();
            inValue.IsManagedRequest = IsManagedRequest;
            return ((LibraryServiceInterface)(this)).BeginisManaged(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isManagedResponse1 LibraryServiceInterface.EndisManaged(System.IAsyncResult result) {
            return base.Channel.EndisManaged(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public IsManagedResponse EndisManaged(System.IAsyncResult result) {
            isManagedResponse1 retVal = ((LibraryServiceInterface)(this)).EndisManaged(result);
            return retVal.IsManagedResponse;
        }

        private System.IAsyncResult OnBeginisManaged(object[] inValues, System.AsyncCallback callback, object asyncState) {
            IsManagedRequest IsManagedRequest = ((IsManagedRequest)(inValues[0]));
            return this.BeginisManaged(IsManagedRequest, callback, asyncState);
        }

        private object[] OnEndisManaged(System.IAsyncResult result) {
            IsManagedResponse retVal = this.EndisManaged(result);
            return new object[] {
                    retVal};
        }

        private void OnisManagedCompleted(object state) {
            if ((this.isManagedCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.isManagedCompleted(this, new isManagedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void isManagedAsync(IsManagedRequest IsManagedRequest) {
            this.isManagedAsync(IsManagedRequest, null);
        }

        /// <remarks/>
        public void isManagedAsync(IsManagedRequest IsManagedRequest, object userState) {
            if ((this.onBeginisManagedDelegate == null)) {
                this.onBeginisManagedDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginisManaged);
            }
            if ((this.onEndisManagedDelegate == null)) {
                this.onEndisManagedDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndisManaged);
            }
            if ((this.onisManagedCompletedDelegate == null)) {
                this.onisManagedCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnisManagedCompleted);
            }
            base.InvokeAsync(this.onBeginisManagedDelegate, new object[] {
                        IsManagedRequest}, this.onEndisManagedDelegate, this.onisManagedCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCatalogsResponse1 LibraryServiceInterface.getCatalogs(getCatalogsRequest1 request) {
            return base.Channel.getCatalogs(request);
        }

        /// <remarks/>
        public GetCatalogsResponse getCatalogs(GetCatalogsRequest GetCatalogsRequest) {
            getCatalogsRequest1 inValue = new getCatalogsRequest1();
            inValue.GetCatalogsRequest = GetCatalogsRequest;
            getCatalogsResponse1 retVal = ((LibraryServiceInterface)(this)).getCatalogs(inValue);
            return retVal.GetCatalogsResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegingetCatalogs(getCatalogsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCatalogs(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCatalogs(GetCatalogsRequest GetCatalogsRequest, System.AsyncCallback callback, object asyncState) {
            getCatalogsRequest1 inValue = new getCatalogsRequest1();
            inValue.GetCatalogsRequest = GetCatalogsRequest;
            return ((LibraryServiceInterface)(this)).BegingetCatalogs(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCatalogsResponse1 LibraryServiceInterface.EndgetCatalogs(System.IAsyncResult result) {
            return base.Channel.EndgetCatalogs(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetCatalogsResponse EndgetCatalogs(System.IAsyncResult result) {
            getCatalogsResponse1 retVal = ((LibraryServiceInterface)(this)).EndgetCatalogs(result);
            return retVal.GetCatalogsResponse;
        }

        private System.IAsyncResult OnBegingetCatalogs(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetCatalogsRequest GetCatalogsRequest = ((GetCatalogsRequest)(inValues[0]));
            return this.BegingetCatalogs(GetCatalogsRequest, callback, asyncState);
        }

        private object[] OnEndgetCatalogs(System.IAsyncResult result) {
            GetCatalogsResponse retVal = this.EndgetCatalogs(result);
            return new object[] {
                    retVal};
        }

        private void OngetCatalogsCompleted(object state) {
            if ((this.getCatalogsCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.getCatalogsCompleted(this, new getCatalogsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getCatalogsAsync(GetCatalogsRequest GetCatalogsRequest) {
            this.getCatalogsAsync(GetCatalogsRequest, null);
        }

        /// <remarks/>
        public void getCatalogsAsync(GetCatalogsRequest GetCatalogsRequest, object userState) {
            if ((this.onBegingetCatalogsDelegate == null)) {
                this.onBegingetCatalogsDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegingetCatalogs);
            }
            if ((this.onEndgetCatalogsDelegate == null)) {
                this.onEndgetCatalogsDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndgetCatalogs);
            }
            if ((this.ongetCatalogsCompletedDelegate == null)) {
                this.ongetCatalogsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCatalogsCompleted);
            }
            base.InvokeAsync(this.onBegingetCatalogsDelegate, new object[] {
                        GetCatalogsRequest}, this.onEndgetCatalogsDelegate, this.ongetCatalogsCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRecordResponse1 LibraryServiceInterface.getRecord(getRecordRequest1 request) {
            return base.Channel.getRecord(request);
        }

        /// <remarks/>
        public GetRecordResponse getRecord(GetRecordRequest GetRecordRequest) {
            getRecordRequest1 inValue = new getRecordRequest1();
            inValue.GetRecordRequest = GetRecordRequest;
            getRecordResponse1 retVal = ((LibraryServiceInterface)(this)).getRecord(inValue);
            return retVal.GetRecordResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegingetRecord(getRecordRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRecord(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRecord(GetRecordRequest GetRecordRequest, System.AsyncCallback callback, object asyncState) {
            getRecordRequest1 inValue = new getRecordRequest1();
            inValue.GetRecordRequest = GetRecordRequest;
            return ((LibraryServiceInterface)(this)).BegingetRecord(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRecordResponse1 LibraryServiceInterface.EndgetRecord(System.IAsyncResult result) {
            return base.Channel.EndgetRecord(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetRecordResponse EndgetRecord(System.IAsyncResult result) {
            getRecordResponse1 retVal = ((LibraryServiceInterface)(this)).EndgetRecord(result);
            return retVal.GetRecordResponse;
        }

        private System.IAsyncResult OnBegingetRecord(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetRecordRequest GetRecordRequest = ((GetRecordRequest)(inValues[0]));
            return this.BegingetRecord(GetRecordRequest, callback, asyncState);
        }

        private object[] OnEndgetRecord(System.IAsyncResult result) {
            GetRecordResponse retVal = this.EndgetRecord(result);
            return new object[] {
                    retVal};
        }

        private void OngetRecordCompleted(object state) {
            if ((this.getRecordCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.getRecordCompleted(this, new getRecordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getRecordAsync(GetRecordRequest GetRecordRequest) {
            this.getRecordAsync(GetRecordRequest, null);
        }

        /// <remarks/>
        public void getRecordAsync(GetRecordRequest GetRecordRequest, object userState) {
            if ((this.onBegingetRecordDelegate == null)) {
                this.onBegingetRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegingetRecord);
            }
            if ((this.onEndgetRecordDelegate == null)) {
                this.onEndgetRecordDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndgetRecord);
            }
            if ((this.ongetRecordCompletedDelegate == null)) {
                this.ongetRecordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRecordCompleted);
            }
            base.InvokeAsync(this.onBegingetRecordDelegate, new object[] {
                        GetRecordRequest}, this.onEndgetRecordDelegate, this.ongetRecordCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listFolderEntriesResponse1 LibraryServiceInterface.listFolderEntries(listFolderEntriesRequest1 request) {
            return base.Channel.listFolderEntries(request);
        }

        /// <remarks/>
        public ListFolderEntriesResponse listFolderEntries(ListFolderEntriesRequest ListFolderEntriesRequest) {
            listFolderEntriesRequest1 inValue = new listFolderEntriesRequest1();
            inValue.ListFolderEntriesRequest = ListFolderEntriesRequest;
            listFolderEntriesResponse1 retVal = ((LibraryServiceInterface)(this)).listFolderEntries(inValue);
            return retVal.ListFolderEntriesResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginlistFolderEntries(listFolderEntriesRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlistFolderEntries(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginlistFolderEntries(ListFolderEntriesRequest ListFolderEntriesRequest, System.AsyncCallback callback, object asyncState) {
            listFolderEntriesRequest1 inValue = new listFolderEntriesRequest1();
            inValue.ListFolderEntriesRequest = ListFolderEntriesRequest;
            return ((LibraryServiceInterface)(this)).BeginlistFolderEntries(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        listFolderEntriesResponse1 LibraryServiceInterface.EndlistFolderEntries(System.IAsyncResult result) {
            return base.Channel.EndlistFolderEntries(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ListFolderEntriesResponse EndlistFolderEntries(System.IAsyncResult result) {
            listFolderEntriesResponse1 retVal = ((LibraryServiceInterface)(this)).EndlistFolderEntries(result);
            return retVal.ListFolderEntriesResponse;
        }

        private System.IAsyncResult OnBeginlistFolderEntries(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ListFolderEntriesRequest ListFolderEntriesRequest = ((ListFolderEntriesRequest)(inValues[0]));
            return this.BeginlistFolderEntries(ListFolderEntriesRequest, callback, asyncState);
        }

        private object[] OnEndlistFolderEntries(System.IAsyncResult result) {
            ListFolderEntriesResponse retVal = this.EndlistFolderEntries(result);
            return new object[] {
                    retVal};
        }

        private void OnlistFolderEntriesCompleted(object state) {
            if ((this.listFolderEntriesCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.listFolderEntriesCompleted(this, new listFolderEntriesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void listFolderEntriesAsync(ListFolderEntriesRequest ListFolderEntriesRequest) {
            this.listFolderEntriesAsync(ListFolderEntriesRequest, null);
        }

        /// <remarks/>
        public void listFolderEntriesAsync(ListFolderEntriesRequest ListFolderEntriesRequest, object userState) {
            if ((this.onBeginlistFolderEntriesDelegate == null)) {
                this.onBeginlistFolderEntriesDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginlistFolderEntries);
            }
            if ((this.onEndlistFolderEntriesDelegate == null)) {
                this.onEndlistFolderEntriesDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndlistFolderEntries);
            }
            if ((this.onlistFolderEntriesCompletedDelegate == null)) {
                this.onlistFolderEntriesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlistFolderEntriesCompleted);
            }
            base.InvokeAsync(this.onBeginlistFolderEntriesDelegate, new object[] {
                        ListFolderEntriesRequest}, this.onEndlistFolderEntriesDelegate, this.onlistFolderEntriesCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNamedResourceResponse1 LibraryServiceInterface.getNamedResource(getNamedResourceRequest1 request) {
            return base.Channel.getNamedResource(request);
        }

        /// <remarks/>
        public GetNamedResourceResponse getNamedResource(GetNamedResourceRequest GetNamedResourceRequest) {
            getNamedResourceRequest1 inValue = new getNamedResourceRequest1();
            inValue.GetNamedResourceRequest = GetNamedResourceRequest;
            getNamedResourceResponse1 retVal = ((LibraryServiceInterface)(this)).getNamedResource(inValue);
            return retVal.GetNamedResourceResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegingetNamedResource(getNamedResourceRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetNamedResource(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetNamedResource(GetNamedResourceRequest GetNamedResourceRequest, System.AsyncCallback callback, object asyncState) {
            getNamedResourceRequest1 inValue = new getNamedResourceRequest1();
            inValue.GetNamedResourceRequest = GetNamedResourceRequest;
            return ((LibraryServiceInterface)(this)).BegingetNamedResource(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNamedResourceResponse1 LibraryServiceInterface.EndgetNamedResource(System.IAsyncResult result) {
            return base.Channel.EndgetNamedResource(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetNamedResourceResponse EndgetNamedResource(System.IAsyncResult result) {
            getNamedResourceResponse1 retVal = ((LibraryServiceInterface)(this)).EndgetNamedResource(result);
            return retVal.GetNamedResourceResponse;
        }

        private System.IAsyncResult OnBegingetNamedResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetNamedResourceRequest GetNamedResourceRequest = ((GetNamedResourceRequest)(inValues[0]));
            return this.BegingetNamedResource(GetNamedResourceRequest, callback, asyncState);
        }

        private object[] OnEndgetNamedResource(System.IAsyncResult result) {
            GetNamedResourceResponse retVal = this.EndgetNamedResource(result);
            return new object[] {
                    retVal};
        }

        private void OngetNamedResourceCompleted(object state) {
            if ((this.getNamedResourceCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.getNamedResourceCompleted(this, new getNamedResourceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getNamedResourceAsync(GetNamedResourceRequest GetNamedResourceRequest) {
            this.getNamedResourceAsync(GetNamedResourceRequest, null);
        }

        /// <remarks/>
        public void getNamedResourceAsync(GetNamedResourceRequest GetNamedResourceRequest, object userState) {
            if ((this.onBegingetNamedResourceDelegate == null)) {
                this.onBegingetNamedResourceDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegingetNamedResource);
            }
            if ((this.onEndgetNamedResourceDelegate == null)) {
                this.onEndgetNamedResourceDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndgetNamedResource);
            }
            if ((this.ongetNamedResourceCompletedDelegate == null)) {
                this.ongetNamedResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetNamedResourceCompleted);
            }
            base.InvokeAsync(this.onBegingetNamedResourceDelegate, new object[] {
                        GetNamedResourceRequest}, this.onEndgetNamedResourceDelegate, this.ongetNamedResourceCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNamedResourceResponse1 LibraryServiceInterface.getNamedResourceById(getNamedResourceByIdRequest1 request) {
            return base.Channel.getNamedResourceById(request);
        }

        /// <remarks/>
        public GetNamedResourceResponse getNamedResourceById(GetNamedResourceByIdRequest GetNamedResourceByIdRequest) {
            getNamedResourceByIdRequest1 inValue = new getNamedResourceByIdRequest1();
            inValue.GetNamedResourceByIdRequest = GetNamedResourceByIdRequest;
            getNamedResourceResponse1 retVal = ((LibraryServiceInterface)(this)).getNamedResourceById(inValue);
            return retVal.GetNamedResourceResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegingetNamedResourceById(getNamedResourceByIdRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetNamedResourceById(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetNamedResourceById(GetNamedResourceByIdRequest GetNamedResourceByIdRequest, System.AsyncCallback callback, object asyncState) {
            getNamedResourceByIdRequest1 inValue = new getNamedResourceByIdRequest1();
            inValue.GetNamedResourceByIdRequest = GetNamedResourceByIdRequest;
            return ((LibraryServiceInterface)(this)).BegingetNamedResourceById(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNamedResourceResponse1 LibraryServiceInterface.EndgetNamedResourceById(System.IAsyncResult result) {
            return base.Channel.EndgetNamedResourceById(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GetNamedResourceResponse EndgetNamedResourceById(System.IAsyncResult result) {
            getNamedResourceResponse1 retVal = ((LibraryServiceInterface)(this)).EndgetNamedResourceById(result);
            return retVal.GetNamedResourceResponse;
        }

        private System.IAsyncResult OnBegingetNamedResourceById(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetNamedResourceByIdRequest GetNamedResourceByIdRequest = ((GetNamedResourceByIdRequest)(inValues[0]));
            return this.BegingetNamedResourceById(GetNamedResourceByIdRequest, callback, asyncState);
        }

        private object[] OnEndgetNamedResourceById(System.IAsyncResult result) {
            GetNamedResourceResponse retVal = this.EndgetNamedResourceById(result);
            return new object[] {
                    retVal};
        }

        private void OngetNamedResourceByIdCompleted(object state) {
            if ((this.getNamedResourceByIdCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.getNamedResourceByIdCompleted(this, new getNamedResourceByIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getNamedResourceByIdAsync(GetNamedResourceByIdRequest GetNamedResourceByIdRequest) {
            this.getNamedResourceByIdAsync(GetNamedResourceByIdRequest, null);
        }

        /// <remarks/>
        public void getNamedResourceByIdAsync(GetNamedResourceByIdRequest GetNamedResourceByIdRequest, object userState) {
            if ((this.onBegingetNamedResourceByIdDelegate == null)) {
                this.onBegingetNamedResourceByIdDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegingetNamedResourceById);
            }
            if ((this.onEndgetNamedResourceByIdDelegate == null)) {
                this.onEndgetNamedResourceByIdDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndgetNamedResourceById);
            }
            if ((this.ongetNamedResourceByIdCompletedDelegate == null)) {
                this.ongetNamedResourceByIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetNamedResourceByIdCompleted);
            }
            base.InvokeAsync(this.onBegingetNamedResourceByIdDelegate, new object[] {
                        GetNamedResourceByIdRequest}, this.onEndgetNamedResourceByIdDelegate, this.ongetNamedResourceByIdCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        uploadDataResponse LibraryServiceInterface.uploadData(uploadDataRequest request) {
            return base.Channel.uploadData(request);
        }

        /// <remarks/>
        public bool uploadData(string UploadDataLocation, System.IO.Stream Data, out int InsertedRecords, out int UpdatedRecords, out int SkippedRecords) {
            uploadDataRequest inValue = new uploadDataRequest();
            inValue.UploadDataLocation = UploadDataLocation;
            inValue.Data = Data;
            uploadDataResponse retVal = ((LibraryServiceInterface)(this)).uploadData(inValue);
            InsertedRecords = retVal.InsertedRecords;
            UpdatedRecords = retVal.UpdatedRecords;
            SkippedRecords = retVal.SkippedRecords;
            return retVal.Status;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginuploadData(uploadDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginuploadData(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginuploadData(string UploadDataLocation, System.IO.Stream Data, System.AsyncCallback callback, object asyncState) {
            uploadDataRequest inValue = new uploadDataRequest();
            inValue.UploadDataLocation = UploadDataLocation;
            inValue.Data = Data;
            return ((LibraryServiceInterface)(this)).BeginuploadData(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        uploadDataResponse LibraryServiceInterface.EnduploadData(System.IAsyncResult result) {
            return base.Channel.EnduploadData(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EnduploadData(System.IAsyncResult result, out int InsertedRecords, out int UpdatedRecords, out int SkippedRecords) {
            uploadDataResponse retVal = ((LibraryServiceInterface)(this)).EnduploadData(result);
            InsertedRecords = retVal.InsertedRecords;
            UpdatedRecords = retVal.UpdatedRecords;
            SkippedRecords = retVal.SkippedRecords;
            return retVal.Status;
        }

        private System.IAsyncResult OnBeginuploadData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string UploadDataLocation = ((string)(inValues[0]));
            System.IO.Stream Data = ((System.IO.Stream)(inValues[1]));
            return this.BeginuploadData(UploadDataLocation, Data, callback, asyncState);
        }

        private object[] OnEnduploadData(System.IAsyncResult result) {
            int InsertedRecords;
            int UpdatedRecords;
            int SkippedRecords;
            bool retVal = this.EnduploadData(result, out InsertedRecords, out UpdatedRecords, out SkippedRecords);
            return new object[] {
                    InsertedRecords,
                    UpdatedRecords,
                    SkippedRecords,
                    retVal};
        }

        private void OnuploadDataCompleted(object state) {
            if ((this.uploadDataCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.uploadDataCompleted(this, new uploadDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void uploadDataAsync(string UploadDataLocation, System.IO.Stream Data) {
            this.uploadDataAsync(UploadDataLocation, Data, null);
        }

        /// <remarks/>
        public void uploadDataAsync(string UploadDataLocation, System.IO.Stream Data, object userState) {
            if ((this.onBeginuploadDataDelegate == null)) {
                this.onBeginuploadDataDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginuploadData);
            }
            if ((this.onEnduploadDataDelegate == null)) {
                this.onEnduploadDataDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEnduploadData);
            }
            if ((this.onuploadDataCompletedDelegate == null)) {
                this.onuploadDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnuploadDataCompleted);
            }
            base.InvokeAsync(this.onBeginuploadDataDelegate, new object[] {
                        UploadDataLocation,
                        Data}, this.onEnduploadDataDelegate, this.onuploadDataCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isDataSourceLocationReadOnlyResponse1 LibraryServiceInterface.isDataSourceLocationReadOnly(isDataSourceLocationReadOnlyRequest1 request) {
            return base.Channel.isDataSourceLocationReadOnly(request);
        }

        /// <remarks/>
        public IsDataSourceLocationReadOnlyResponse isDataSourceLocationReadOnly(IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest) {
            isDataSourceLocationReadOnlyRequest1 inValue = new isDataSourceLocationReadOnlyRequest1();
            inValue.IsDataSourceLocationReadOnlyRequest = IsDataSourceLocationReadOnlyRequest;
            isDataSourceLocationReadOnlyResponse1 retVal = ((LibraryServiceInterface)(this)).isDataSourceLocationReadOnly(inValue);
            return retVal.IsDataSourceLocationReadOnlyResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginisDataSourceLocationReadOnly(isDataSourceLocationReadOnlyRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginisDataSourceLocationReadOnly(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginisDataSourceLocationReadOnly(IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest, System.AsyncCallback callback, object asyncState) {
            isDataSourceLocationReadOnlyRequest1 inValue = new isDataSourceLocationReadOnlyRequest1();
            inValue.IsDataSourceLocationReadOnlyRequest = IsDataSourceLocationReadOnlyRequest;
            return ((LibraryServiceInterface)(this)).BeginisDataSourceLocationReadOnly(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isDataSourceLocationReadOnlyResponse1 LibraryServiceInterface.EndisDataSourceLocationReadOnly(System.IAsyncResult result) {
            return base.Channel.EndisDataSourceLocationReadOnly(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public IsDataSourceLocationReadOnlyResponse EndisDataSourceLocationReadOnly(System.IAsyncResult result) {
            isDataSourceLocationReadOnlyResponse1 retVal = ((LibraryServiceInterface)(this)).EndisDataSourceLocationReadOnly(result);
            return retVal.IsDataSourceLocationReadOnlyResponse;
        }

        private System.IAsyncResult OnBeginisDataSourceLocationReadOnly(object[] inValues, System.AsyncCallback callback, object asyncState) {
            IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest = ((IsDataSourceLocationReadOnlyRequest)(inValues[0]));
            return this.BeginisDataSourceLocationReadOnly(IsDataSourceLocationReadOnlyRequest, callback, asyncState);
        }

        private object[] OnEndisDataSourceLocationReadOnly(System.IAsyncResult result) {
            IsDataSourceLocationReadOnlyResponse retVal = this.EndisDataSourceLocationReadOnly(result);
            return new object[] {
                    retVal};
        }

        private void OnisDataSourceLocationReadOnlyCompleted(object state) {
            if ((this.isDataSourceLocationReadOnlyCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.isDataSourceLocationReadOnlyCompleted(this, new isDataSourceLocationReadOnlyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void isDataSourceLocationReadOnlyAsync(IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest) {
            this.isDataSourceLocationReadOnlyAsync(IsDataSourceLocationReadOnlyRequest, null);
        }

        /// <remarks/>
        public void isDataSourceLocationReadOnlyAsync(IsDataSourceLocationReadOnlyRequest IsDataSourceLocationReadOnlyRequest, object userState) {
            if ((this.onBeginisDataSourceLocationReadOnlyDelegate == null)) {
                this.onBeginisDataSourceLocationReadOnlyDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginisDataSourceLocationReadOnly);
            }
            if ((this.onEndisDataSourceLocationReadOnlyDelegate == null)) {
                this.onEndisDataSourceLocationReadOnlyDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndisDataSourceLocationReadOnly);
            }
            if ((this.onisDataSourceLocationReadOnlyCompletedDelegate == null)) {
                this.onisDataSourceLocationReadOnlyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnisDataSourceLocationReadOnlyCompleted);
            }
            base.InvokeAsync(this.onBeginisDataSourceLocationReadOnlyDelegate, new object[] {
                        IsDataSourceLocationReadOnlyRequest}, this.onEndisDataSourceLocationReadOnlyDelegate, this.onisDataSourceLocationReadOnlyCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        canEditMetadataResponse1 LibraryServiceInterface.canEditMetadata(canEditMetadataRequest1 request) {
            return base.Channel.canEditMetadata(request);
        }

        /// <remarks/>
        public CanEditMetadataResponse canEditMetadata(CanEditMetadataRequest CanEditMetadataRequest) {
            canEditMetadataRequest1 inValue = new canEditMetadataRequest1();
            inValue.CanEditMetadataRequest = CanEditMetadataRequest;
            canEditMetadataResponse1 retVal = ((LibraryServiceInterface)(this)).canEditMetadata(inValue);
            return retVal.CanEditMetadataResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BegincanEditMetadata(canEditMetadataRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincanEditMetadata(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincanEditMetadata(CanEditMetadataRequest CanEditMetadataRequest, System.AsyncCallback callback, object asyncState) {
            canEditMetadataRequest1 inValue = new canEditMetadataRequest1();
            inValue.CanEditMetadataRequest = CanEditMetadataRequest;
            return ((LibraryServiceInterface)(this)).BegincanEditMetadata(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        canEditMetadataResponse1 LibraryServiceInterface.EndcanEditMetadata(System.IAsyncResult result) {
            return base.Channel.EndcanEditMetadata(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public CanEditMetadataResponse EndcanEditMetadata(System.IAsyncResult result) {
            canEditMetadataResponse1 retVal = ((LibraryServiceInterface)(this)).EndcanEditMetadata(result);
            return retVal.CanEditMetadataResponse;
        }

        private System.IAsyncResult OnBegincanEditMetadata(object[] inValues, System.AsyncCallback callback, object asyncState) {
            CanEditMetadataRequest CanEditMetadataRequest = ((CanEditMetadataRequest)(inValues[0]));
            return this.BegincanEditMetadata(CanEditMetadataRequest, callback, asyncState);
        }

        private object[] OnEndcanEditMetadata(System.IAsyncResult result) {
            CanEditMetadataResponse retVal = this.EndcanEditMetadata(result);
            return new object[] {
                    retVal};
        }

        private void OncanEditMetadataCompleted(object state) {
            if ((this.canEditMetadataCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.canEditMetadataCompleted(this, new canEditMetadataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void canEditMetadataAsync(CanEditMetadataRequest CanEditMetadataRequest) {
            this.canEditMetadataAsync(CanEditMetadataRequest, null);
        }

        /// <remarks/>
        public void canEditMetadataAsync(CanEditMetadataRequest CanEditMetadataRequest, object userState) {
            if ((this.onBegincanEditMetadataDelegate == null)) {
                this.onBegincanEditMetadataDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBegincanEditMetadata);
            }
            if ((this.onEndcanEditMetadataDelegate == null)) {
                this.onEndcanEditMetadataDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndcanEditMetadata);
            }
            if ((this.oncanEditMetadataCompletedDelegate == null)) {
                this.oncanEditMetadataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncanEditMetadataCompleted);
            }
            base.InvokeAsync(this.onBegincanEditMetadataDelegate, new object[] {
                        CanEditMetadataRequest}, this.onEndcanEditMetadataDelegate, this.oncanEditMetadataCompletedDelegate, userState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isHarvestedFileResponse1 LibraryServiceInterface.isHarvestedFile(isHarvestedFileRequest1 request) {
            return base.Channel.isHarvestedFile(request);
        }

        /// <remarks/>
        public IsHarvestedFileResponse isHarvestedFile(IsHarvestedFileRequest IsHarvestedFileRequest) {
            isHarvestedFileRequest1 inValue = new isHarvestedFileRequest1();
            inValue.IsHarvestedFileRequest = IsHarvestedFileRequest;
            isHarvestedFileResponse1 retVal = ((LibraryServiceInterface)(this)).isHarvestedFile(inValue);
            return retVal.IsHarvestedFileResponse;
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult LibraryServiceInterface.BeginisHarvestedFile(isHarvestedFileRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginisHarvestedFile(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginisHarvestedFile(IsHarvestedFileRequest IsHarvestedFileRequest, System.AsyncCallback callback, object asyncState) {
            isHarvestedFileRequest1 inValue = new isHarvestedFileRequest1();
            inValue.IsHarvestedFileRequest = IsHarvestedFileRequest;
            return ((LibraryServiceInterface)(this)).BeginisHarvestedFile(inValue, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isHarvestedFileResponse1 LibraryServiceInterface.EndisHarvestedFile(System.IAsyncResult result) {
            return base.Channel.EndisHarvestedFile(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public IsHarvestedFileResponse EndisHarvestedFile(System.IAsyncResult result) {
            isHarvestedFileResponse1 retVal = ((LibraryServiceInterface)(this)).EndisHarvestedFile(result);
            return retVal.IsHarvestedFileResponse;
        }

        private System.IAsyncResult OnBeginisHarvestedFile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            IsHarvestedFileRequest IsHarvestedFileRequest = ((IsHarvestedFileRequest)(inValues[0]));
            return this.BeginisHarvestedFile(IsHarvestedFileRequest, callback, asyncState);
        }

        private object[] OnEndisHarvestedFile(System.IAsyncResult result) {
            IsHarvestedFileResponse retVal = this.EndisHarvestedFile(result);
            return new object[] {
                    retVal};
        }

        private void OnisHarvestedFileCompleted(object state) {
            if ((this.isHarvestedFileCompleted != null)) {
                System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<LibraryServiceInterface>.InvokeAsyncCompletedEventArgs)(state));
                this.isHarvestedFileCompleted(this, new isHarvestedFileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void isHarvestedFileAsync(IsHarvestedFileRequest IsHarvestedFileRequest) {
            this.isHarvestedFileAsync(IsHarvestedFileRequest, null);
        }

        /// <remarks/>
        public void isHarvestedFileAsync(IsHarvestedFileRequest IsHarvestedFileRequest, object userState) {
            if ((this.onBeginisHarvestedFileDelegate == null)) {
                this.onBeginisHarvestedFileDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.BeginOperationDelegate(this.OnBeginisHarvestedFile);
            }
            if ((this.onEndisHarvestedFileDelegate == null)) {
                this.onEndisHarvestedFileDelegate = new System.ServiceModel.ClientBase<LibraryServiceInterface>.EndOperationDelegate(this.OnEndisHarvestedFile);
            }
            if ((this.onisHarvestedFileCompletedDelegate == null)) {
                this.onisHarvestedFileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnisHarvestedFileCompleted);
            }
            base.InvokeAsync(this.onBeginisHarvestedFileDelegate, new object[] {
                        IsHarvestedFileRequest}, this.onEndisHarvestedFileDelegate, this.onisHarvestedFileCompletedDelegate, userState);
        }
    }
}
