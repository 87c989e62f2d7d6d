/*
 * Wraps a SOAP client for a remote library service and turns its failures into stored exceptions
 * instead of thrown ones. The LibraryService property builds the client lazily over a basic HTTP
 * binding with MTOM and attaches a Basic authorization header taken from the default credential
 * manager. Each public operation (capability check, record lookup, insert and update, folder
 * listing, table upload, status queries) wraps its request in an OperationContextScope that
 * carries that shared header property, and sets its own timeout first. On failure, OnException
 * records the error, clears the cached version data and calls an optional callback; a faulted
 * channel is then closed and dropped, so the next access rebuilds it. The server version from
 * getCapabilities is cached and decides the product version string and whether metadata editing is
 * supported, and changing the service URL clears that cache along with the client.
 */
using System;
using System.Net;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using TeltaTro.MelsaNex.micm;
using MiInteropManager.Properties;

namespace TeltaTro.MelsaNex.LibraryServices
{
	public class LibraryServiceInfo
	{
        private string _DefaultLibServiceURL = string.Empty;
        private string _ManagedResourcePath = string.Empty;
        /// <summary>
        /// Placeholder endpoint; InitializeLibraryServiceClient replaces it with one built from the
        /// URL in the preferences before any client is created.
        /// </summary>
        private EndpointAddress _EndPointAddress = new EndpointAddress("http://localhost:8080/LibraryService/LibraryService");

        /// <summary>
        /// Holds the service URL, the timeouts in milliseconds and the availability mode; created
        /// in the constructor and read by every operation.
        /// </summary>
        private LibraryServicePrefs _LibraryServicePrefs;
        /// <summary>
        /// The current client, or null when it has not been built yet or was dropped after a fault,
        /// a failed authentication or a URL change; read it through LibraryService so it is rebuilt
        /// on demand.
        /// </summary>
        private LibraryServiceInterfaceClient _LibraryService;
        /// <summary>
        /// Cached server version from getCapabilities; an empty value means unknown and makes the
        /// Version and ProductVersion getters query the server again.
        /// </summary>
        private string _version = string.Empty;
        /// <summary>
        /// Major and minor part of the server version, as "major.minor", filled in by
        /// CalculateProductVersion.
        /// </summary>
        private string _ProductVersion = string.Empty;

        /// <summary>
        /// Lazily creates the client on first access and after every reset. It returns null when
        /// setup fails, and callers treat null as "service unavailable" and skip the request.
        /// Because the getter retries each time, an unreachable or unauthenticated service is
        /// contacted again on every access.
        /// </summary>
        internal LibraryServiceInterfaceClient LibraryService
        {
            get
            {
                if ((_LibraryService != null) || (InitializeLibraryServiceClient()))
                {
                    return _LibraryService;
                }
                return null;
            }
        }

        /// <summary>
        /// Exposes the same process-wide credential manager that SetCredentialManager authenticates
        /// against and reads credentials from.
        /// </summary>
        public ICredentialManager LibSrvcCredentialManager
        {
            get
            {
                return CredentialManager.DefaultCredentialManager;
            }
        }

        /// <summary>
        /// Only the preferences are created here; no connection or authentication happens until
        /// LibraryService is first read.
        /// </summary>
        public LibraryServiceInfo()
        {
            _LibraryServicePrefs = new LibraryServicePrefs();
        }

        /// <summary>
        /// Chains to the default constructor, then keeps a delegate so OnException can report each
        /// failure to the caller.
        /// </summary>
        public LibraryServiceInfo(callback_OnException cb)
            : this()
        {
            _cbException = new callback_OnException(cb);
        }

        /// <summary>
        /// Win32 call returning the active window of the calling thread; its handle is passed to
        /// Authenticate as the owner window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Last failure seen by this instance. Most public operations set it to null on entry, so
        /// after a call it describes only that call.
        /// </summary>
        private Exception _exception = null;

        public Exception Exception
        {
            get
            {
                return _exception;
            }
            set
            {
                _exception = value;
            }
        }

        /// <summary>
        /// Central failure handler. Clearing the version and the metadata-editing flag makes the
        /// next Version read ask the server again instead of trusting data from a connection that
        /// just failed. The callback runs directly on the thread that hit the failure, which for
        /// the End methods is the async completion thread.
        /// </summary>
        private void OnException(Exception exception)
        {
            _version = String.Empty;
            _bIsMetadataEditingSupportedForCurrentVersion = false;
            Exception = exception;
            if (_cbException != null)
            {
                _cbException(exception);
            }
        }

        /// <summary>
        /// Optional failure callback, set by the second constructor; null means failures are only
        /// stored in Exception.
        /// </summary>
        public callback_OnException _cbException;

        /// <summary>
        /// Builds the client and authenticates. It returns true only when both steps succeed; on a
        /// credential failure the half-built client is closed and cleared, so LibraryService keeps
        /// returning null. Exceptions go to OnException and give false.
        /// </summary>
        private bool InitializeLibraryServiceClient()
        {
            bool retstatus = false;

            this.Exception = null;

            try
            {
                var libraryServiceBasicHttpBinding = new BasicHttpBinding();

                libraryServiceBasicHttpBinding.Name = "LibraryServiceInterface";
                // Only requests are streamed, so uploads can pass a file stream without buffering
                // it; responses are still buffered in memory.
                libraryServiceBasicHttpBinding.TransferMode = TransferMode.StreamedRequest;
                // MTOM sends binary parts, such as uploaded zip data, as MIME attachments instead
                // of base64 text.
                libraryServiceBasicHttpBinding.MessageEncoding = WSMessageEncoding.Mtom;              // Mime
                // Both limits are 64 MiB (64 × 1024 × 1024 = 67108864), the largest response the
                // client accepts.
                libraryServiceBasicHttpBinding.MaxReceivedMessageSize = 67108864L;
                libraryServiceBasicHttpBinding.MaxBufferSize = 67108864;

                // The URL comes from the preferences on every build, so a URL set through
                // DefLibServiceURL takes effect on the next client.
                _EndPointAddress = new EndpointAddress(_LibraryServicePrefs.LibSvcDefaultURL);
                if (_EndPointAddress == null)
                {
                    return retstatus;
                }

                _LibraryService = new LibraryServiceInterfaceClient(libraryServiceBasicHttpBinding, _EndPointAddress);

                // Authentication runs before the client is handed out, so no request is made
                // without the header property in place.
                retstatus = SetCredentialManager();
                if (!retstatus)
                {
                    // A client that was only created and never opened is closed here; other states
                    // are left to garbage collection.
                    if (_LibraryService.State == CommunicationState.Created)
                    {
                        _LibraryService.Close();
                    }
                    _LibraryService = null;
                    return retstatus;
                }

               
            }
            catch (Exception ex)
            {
                this.OnException(ex);
            }

            return retstatus;
        }

        private HttpRequestMessageProperty httpRequestProperty;

        /// <summary>
        /// Authenticates against the service URL and prepares the HTTP request property that every
        /// operation attaches. It returns true whether or not a credential is found; only an
        /// exception gives false, which makes InitializeLibraryServiceClient discard the client.
        /// </summary>
        private bool SetCredentialManager()
        {
            Uri uri = null;
            try
            {
                IntPtr activeWindow = GetActiveWindow();
                uri = new Uri(_LibraryServicePrefs.LibSvcDefaultURL);
                // The preference is in milliseconds and Authenticate takes seconds, for example
                // 30000 becomes 30; values under 1000 become 0.
                int authenticationTimeOut = _LibraryServicePrefs.LibSvcAuthenticationTimeOut / 1000;
                CredentialManager.DefaultCredentialManager.Authenticate(activeWindow, uri, authenticationTimeOut, authenticationTimeOut, true, null);
                NetworkCredential credential = CredentialManager.DefaultCredentialManager.Credentials.GetCredential(new Uri(uri.Scheme + "://" + uri.Authority), "Basic");
                if (credential != null)
                {
                    // The property is reused across rebuilds, and the header is overwritten with
                    // the current credential each time.
                    if (this.httpRequestProperty == null)
                    {
                        this.httpRequestProperty = new HttpRequestMessageProperty();
                    }
                    // Standard Basic scheme: "user:password" encoded as ASCII bytes and then
                    // base64; characters outside ASCII are not kept by this encoding.
                    this.httpRequestProperty.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(credential.UserName + ":" + credential.Password));
                }
                else
                {
                    // No Authorization header. An empty property rather than null: every call
                    // stores it in OutgoingMessageProperties, and Mono's channel fails on a null one.
                    httpRequestProperty = new HttpRequestMessageProperty();
                }
                return true;
            }
            catch (Exception ex)
            {
                this.OnException(ex);
            }
            return false;
        }

        /// <summary>
        /// The same preferences object the operations read, so changes to its timeouts apply to the
        /// next request.
        /// </summary>
        public LibraryServicePrefs LibraryServicePrefs
        {
            get
            {
                return _LibraryServicePrefs;
            }
        }
	
        /// <summary>
        /// Reads and writes the service URL held in the preferences; an empty string is returned
        /// only when no preferences exist.
        /// </summary>
        public string DefLibServiceURL
        {
            get
            {
                if (_LibraryServicePrefs != null)
                {
                    return _LibraryServicePrefs.LibSvcDefaultURL;
                }

                return string.Empty;
            }

            set
            {
                try
                {
                    Exception = null;
                    if (_LibraryServicePrefs != null)
                    {
                        _LibraryServicePrefs.LibSvcDefaultURL = value;
                        // The new URL has not been contacted yet, so availability goes back to
                        // UNKNOWN and the cached version, edit flag and product version are
                        // cleared.
                        _LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.UNKNOWN;
                        ResetLibraryServiceSpecificAttributes();
                    }
                    // Only an open client is closed; in any other state it is just dropped. Either
                    // way the next LibraryService read builds a client for the new URL.
                    if ((_LibraryService != null) && (_LibraryService.State == CommunicationState.Opened))
                    {
                        _LibraryService.Close();
                    }

                    _LibraryService = null;
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                }
            }
        }

        /// <summary>
        /// Filled by GetManagedResPath with the file name read from the record; it becomes null
        /// when that element is missing.
        /// </summary>
        public string ManagedTableServerPath
        {
            get
            {
                return _ManagedResourcePath;
            }

            set
            {
                _ManagedResourcePath = value;
            }
        }

        /// <summary>
        /// Counters from the last synchronous UploadData call; they are reset to 0 before each
        /// upload and stay 0 if the upload fails.
        /// </summary>
        private int _InsertedRecords = 0;

        public int InsertedRecords
        {
            get
            {
                return _InsertedRecords;
            }
        }

        private int _UpdatedRecords = 0;
        private int _SkippedRecords = 0;

        public int UpdatedRecords
        {
            get
            {
                return _UpdatedRecords;
            }
        }

        public int SkippedRecords
        {
            get
            {
                return _SkippedRecords;
            }
        }

        /// <summary>
        /// Resource message that ValidateLibURL formats with the rejected URL as its single
        /// argument.
        /// </summary>
        static string EXCEPTION_INCORRECTFORMATTEDURL = MiInteropManager.Properties.Resources.LS_Exception_IncorrectFormatURL;

        /// <summary>
        /// Accepts only a non-empty URL that parses as an endpoint with an http or https scheme. A
        /// rejected URL fills message with the formatted error and returns false. For an empty
        /// string it returns false and leaves message unchanged.
        /// </summary>
        public bool ValidateLibURL(string LibraryURL, ref string message)
        {
            try
            {
                EndpointAddress endpointAddr;
                if (LibraryURL != string.Empty)
                {
                    endpointAddr = new EndpointAddress(LibraryURL);
                    if (endpointAddr != null)
                    {
                        if (endpointAddr.Uri != null)
                        {
                            if ((endpointAddr.Uri.Scheme == Uri.UriSchemeHttps) || (endpointAddr.Uri.Scheme == Uri.UriSchemeHttp))
                            {
                                return true;
                            }
                        }

                        // Any other scheme, such as ftp, is rejected by throwing into the catch
                        // below, so every malformed URL gets the same message.
                        throw new UriFormatException();
                    }
                }
            }
            catch
            {
                message = String.Format(EXCEPTION_INCORRECTFORMATTEDURL, LibraryURL);
            }

            return false;
        }

        /// <summary>
        /// Bounds of the server versions that support metadata editing. Both are compared by exact
        /// string first and then by their first two numeric parts in
        /// ComputeIfMetadataEditingIsSupportedOrNot.
        /// </summary>
        private const string MIMANAGER_MIN_VERSION_SUPPORTING_METADATA_EDITING = "01.00.17920";
        private const string MIMANAGER_MAX_VERSION_SUPPORTING_METADATA_EDITING = "01.04";
        private bool _bIsMetadataEditingSupportedForCurrentVersion = false;
        /// <summary>
        /// Reading Version first matters: when the version is not cached, that read queries the
        /// server and recomputes the flag before the flag is tested. If the query fails, the result
        /// is false.
        /// </summary>
        public bool IsMetadataEditingSupportedForCurrentVersion
        {
            get
            {
                return ((!String.IsNullOrEmpty(Version)) && _bIsMetadataEditingSupportedForCurrentVersion);
            }
        }

        /// <summary>
        /// Returns the cached server version, or asks the server through CheckGetCapabilities when
        /// it is empty and then recomputes the derived attributes. A failed query leaves it empty,
        /// so the next read tries again.
        /// </summary>
        private string Version
        {
            get
            {
                if (String.IsNullOrEmpty(_version))
                {
                    CheckGetCapabilities(ref _version);
                    UpdateLibraryServiceSpecificAttributes();
                }
                return _version;
            }
        }
        /// <summary>
        /// Same lazy query as Version, but keyed on the product version, so it also retries when
        /// the version is known and the product version is still empty.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                if (String.IsNullOrEmpty(_ProductVersion))
                {
                    CheckGetCapabilities(ref _version);
                    UpdateLibraryServiceSpecificAttributes();
                }
                return _ProductVersion;
            }
        }

        /// <summary>
        /// Turns the server version into "major.minor" through System.Version, which strips leading
        /// zeros. For example "01.04" gives "1.4". An empty version gives an empty product version.
        /// </summary>
        private void CalculateProductVersion()
        {
            string sVer = _version;
            if (String.IsNullOrEmpty(sVer))
            {
                _ProductVersion = String.Empty;
                return;
            }

            // The minimum supported version string is reported as product 1.2: "01.02.0000.0000"
            // parses to major 1, minor 2, giving "1.2".
            if (sVer == MIMANAGER_MIN_VERSION_SUPPORTING_METADATA_EDITING) 
            {
                sVer = "01.02.0000.0000";
            }

            System.Version version = new System.Version(sVer);
            _ProductVersion = version.Major + "." + version.Minor;
        }

        /// <summary>
        /// Both derived values are recomputed from _version; the Version and ProductVersion getters
        /// call this right after a capabilities query.
        /// </summary>
        private void UpdateLibraryServiceSpecificAttributes()
        {
            ComputeIfMetadataEditingIsSupportedOrNot();
            CalculateProductVersion();
        }

        /// <summary>
        /// Clears every value derived from the server version, used when the service URL changes.
        /// </summary>
        private void ResetLibraryServiceSpecificAttributes()
        {
            _version = String.Empty;
            _bIsMetadataEditingSupportedForCurrentVersion = false;
            _ProductVersion = String.Empty;
        }

        /// <summary>
        /// Sets the flag when the server version is one of the two bound strings, or when its major
        /// part lies between the bounds' majors and, if those majors are equal, its minor part lies
        /// between their minors. A version that cannot be split into two numeric parts leaves the
        /// flag false, because the parse errors are caught.
        /// </summary>
        private void ComputeIfMetadataEditingIsSupportedOrNot()
        {
            _bIsMetadataEditingSupportedForCurrentVersion = false;

            if ((_version == MIMANAGER_MIN_VERSION_SUPPORTING_METADATA_EDITING) || (_version == MIMANAGER_MAX_VERSION_SUPPORTING_METADATA_EDITING))
            {
                _bIsMetadataEditingSupportedForCurrentVersion = true;
            }
            else
            {
                try
                {
                    char[] sep = { '.' };
                    // Splitting on '.' with empty entries removed gives minimum major 1 and minor
                    // 0, and the maximum gives major 1 and minor 4.
                    string[] sVer = MIMANAGER_MIN_VERSION_SUPPORTING_METADATA_EDITING.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    int MinSupportedMajorVersion = int.Parse(sVer[0]);
                    int MinSupportedMinorVersion = int.Parse(sVer[1]);

                    sVer = MIMANAGER_MAX_VERSION_SUPPORTING_METADATA_EDITING.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    int MaxSupportedMajorVersion = int.Parse(sVer[0]);
                    int MaxSupportedMinorVersion = int.Parse(sVer[1]);

                    // The server version is split the same way; a value with fewer than two parts
                    // throws here and the flag stays false.
                    sVer = _version.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    // Parse input version.
                    int CurrentMajorVersion = int.Parse(sVer[0]);
                    int CurrentMinorVersion = int.Parse(sVer[1]);

                    // Check if current input version is in range.
                    if ((CurrentMajorVersion >= MinSupportedMajorVersion) && (CurrentMajorVersion <= MaxSupportedMajorVersion))
                    {
                        // With both majors equal to 1, the minor range decides. "01.03.0100" gives
                        // major 1 and minor 3, inside 0 to 4, so editing is supported; "01.05"
                        // gives minor 5 and "02.00" gives major 2, both rejected.
                        if ((MinSupportedMajorVersion != MaxSupportedMajorVersion) || ((CurrentMinorVersion >= MinSupportedMinorVersion) && (CurrentMinorVersion <= MaxSupportedMinorVersion)))
                        {
                            _bIsMetadataEditingSupportedForCurrentVersion = true;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sends getCapabilities and returns the server version through ServerResponse. The result
        /// is true only when the version is non-empty. An empty version returns false but keeps the
        /// client. An exception goes to OnException, which also clears the cached version, and then
        /// the client is closed so it is rebuilt next time.
        /// </summary>
        public bool CheckGetCapabilities(ref string ServerResponse)
        {
            bool closeNeeded = false;

            this.Exception = null;

            if (this.LibraryService != null)
            {
                // The scope makes OutgoingMessageProperties apply to calls on this channel made
                // inside it, so the authorization property must be set here and the call must stay
                // inside the using block.
                using (new OperationContextScope(this.LibraryService.InnerChannel))
                {
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                

                    var getCapabilitiesRequest = new GetCapabilitiesRequest();

                    // This request has its own timeout preference in milliseconds; the channel
                    // keeps whatever timeout was set last, so each operation sets its own before
                    // calling.
                    this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcGetCapabilitiesTimeOut);

                    getCapabilitiesRequest.id = "r1";

                    try
                    {
                        GetCapabilitiesResponse getCapabilitiesResponse = this.LibraryService.getCapabilities(getCapabilitiesRequest);

                        // ServerResponse is assigned even when the version is empty, which resets
                        // a cached _version passed by ref.
                        ServerResponse = getCapabilitiesResponse.Capabilities.Version;
                        if (!string.IsNullOrEmpty(ServerResponse))
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.OnException(ex);
                        closeNeeded = true;
                    }
                }

                // The close happens after the scope is disposed, because closing the channel
                // inside an active scope on it would run while the context still refers to it.
                if (closeNeeded)
                {
                    CloseLibraryServiceClient();
                }
            }
            return false;
        }

        /// <summary>
        /// Tries a graceful close and falls back to Abort when closing throws, then always clears
        /// the field so LibraryService rebuilds the client on next use. Reading through the
        /// property here builds a client first if none exists.
        /// </summary>
        private void CloseLibraryServiceClient()
        {
            if (this.LibraryService != null)
            {
                try
                {
                    this.LibraryService.Close();
                }
                catch (CommunicationException)
                {
                    this.LibraryService.Abort();
                }
                catch (TimeoutException)
                {
                    this.LibraryService.Abort();
                }
                catch (Exception)
                {
                    this.LibraryService.Abort();
                }
                finally
                {
                    _LibraryService = null;
                }
            }
        }

        /// <summary>
        /// Convenience overload that discards the version string and only reports whether the
        /// server answered with a non-empty version.
        /// </summary>
        public bool CheckGetCapabilities()
        {
            this.Exception = null;
            string strResp = string.Empty;
            return this.CheckGetCapabilities(ref strResp);
        }

        /// <summary>
        /// Asks the service whether the metadata record with the given id is managed. An empty id
        /// or no client returns false without a request. A successful answer also marks an unknown
        /// service as available.
        /// </summary>
        public bool CheckIsMetadataRecordManaged(string MetadataRecordId)
        {
            this.Exception = null;
            if ((MetadataRecordId != string.Empty) && (this.LibraryService != null))
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        var isManagedRequest = new IsManagedRequest();

                        isManagedRequest.GUID = MetadataRecordId;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                        IsManagedResponse isManagedResponse = this.LibraryService.isManaged(isManagedRequest);
                        // The first successful call moves the mode from UNKNOWN to AVAILABLE; this
                        // class sets no other mode after a failure.
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }

                        return isManagedResponse.managed;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    // Only a faulted channel is discarded; after a timeout or server fault that
                    // leaves it usable, the same client is kept.
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return false;
        }

        /// <summary>
        /// Appends the catalog URLs returned by the service to the given collection. It returns
        /// true on any successful call, even when the service sends no catalogs.
        /// </summary>
        public bool GetCatalogURLS(ObservableCollection<string> CatalogURLS)
        {
            this.Exception = null;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        GetCatalogsRequest getCatalogRequest = new GetCatalogsRequest();
                        if (getCatalogRequest != null)
                        {
                            this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                            GetCatalogsResponse getCatalogResponse = this.LibraryService.getCatalogs(getCatalogRequest);
                            if ((getCatalogResponse != null) && (getCatalogResponse.Catalog != null))
                            {
                                foreach (string cat in getCatalogResponse.Catalog)
                                {
                                    // Entries are appended without clearing the collection first,
                                    // so calling twice with the same collection adds the list
                                    // twice.
                                    CatalogURLS.Add(cat);
                                }
                            }
                            if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                            {
                                this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                            }
                        }

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the record for strGuid and stores its file name element in
        /// ManagedTableServerPath. It returns true only when a record came back and the element
        /// exists; strGuid is read but never changed despite being passed by ref.
        /// </summary>
        public bool GetManagedResPath(ref string strGuid)
        {
            this.Exception = null;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        GetNamedResourceByIdRequest namedResourceGetRequest = new GetNamedResourceByIdRequest();
                        if (namedResourceGetRequest != null)
                        {
                            namedResourceGetRequest.GUID = strGuid;
                            namedResourceGetRequest.id = "r1";

                            this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                            GetNamedResourceResponse namedResourceResponse = this.LibraryService.getNamedResourceById(namedResourceGetRequest);
                            if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                            {
                                this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                            }

                            Record record = namedResourceResponse.Record;

                            if (record != null)
                            {
                                // GetElementValue returns null when the element is missing, after
                                // reporting that through OnException, so this path returns false.
                                ManagedTableServerPath = GetElementValue(record.Any, RECORDS_SERVER_TAB_FILENAME);
                                if (ManagedTableServerPath != null)
                                {
                                    return true;
                                }
                                return false;
                            }
                            else
                            {
                                // A missing record is turned into a fault carrying the resource
                                // message, thrown into the catch below so it is reported like any
                                // service error.
                                FaultException<TeltaTroManagerException> faultEx = new FaultException<TeltaTroManagerException>(new TeltaTroManagerException(), EXCEPTION_PATH_RECORDMISSING);
                                throw faultEx;
                            }
                        }

                        return false;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return false;
        }

        static string EXCEPTION_XMLELEMENTMISSING = MiInteropManager.Properties.Resources.LS_Exception_XMLElementMissing;

        /// <summary>
        /// Returns the inner text of the first element named sTag in the root's namespace. When
        /// none exists, a fault naming the tag is raised and caught here, passed to OnException and
        /// null is returned; a null root ends the same way.
        /// </summary>
        public string GetElementValue(XmlElement root, string sTag)
        {
            string sResult = null;
            try
            {
                // Matching uses the root's namespace URI, so an element with the same local name
                // in another namespace is not found.
                XmlNodeList NodeCollection = root.GetElementsByTagName(sTag, root.NamespaceURI);
                if ((NodeCollection != null) && (NodeCollection.Count > 0))
                {
                    XmlNode NodeList = NodeCollection[0];
                    sResult = NodeList.InnerText;
                }
                else
                {
                    FaultException<TeltaTroManagerException> faultEx = new FaultException<TeltaTroManagerException>(new TeltaTroManagerException(), String.Format(EXCEPTION_XMLELEMENTMISSING, sTag));
                    throw faultEx;
                }
            }
            catch (Exception ex)
            {
                this.OnException(ex);
            }
            return sResult;
        }

        #region Metadata_Constants
        /// <summary>
        /// Namespaces and element names for ISO 19139 style metadata; InsertMetadataRecord uses the
        /// GMD, GCO and XS entries and the prefixes bound to them.
        /// </summary>
        private const string MIMD_NAMESPACE = "http://www.metadata.example/gis/metadata/1.0";
        private const string CSW_NAMESPACE = "http://www.opengis.net/cat/cs/2.0.2";
        private const string GCO_NAMESPACE = "http://www.isotc211.org/2005/gco";
        private const string GMD_NAMESPACE = "http://www.isotc211.org/2005/gmd";
        private const string GML_NAMESPACE = "http://www.opengis.net/gml";
        private const string XSI_NAMESPACE = "http://www.w3.org/2001/XMLSchema-instance";
        private const string XS_NAMESPACE = "http://www.w3.org/2001/XMLSchema";

        private const string CSW_PREFIX = "csw";
        private const string GCO_PREFIX = "gco";
        private const string GMD_PREFIX = "gmd";
        private const string GML_PREFIX = "gml";
        private const string XSI_PREFIX = "xsi";
        private const string XS_PREFIX = "xs";
        private const string MIMD_PREFIX = "mimd";
        private const string XMLNS_PREFIX = "xmlns";

        private const string METADATA_ELEMENT_XML = "MD_Metadata";
        private const string FILEIDENTIFIER_ELEMENT_XML = "fileIdentifier";
        private const string DISTRIBUTIONINFO_ELEMENT_XML = "distributionInfo";
        private const string MD_DISTRIBUTION_ELEMENT_XML = "MD_Distribution";
        private const string TRANSFEROPTIONS_ELEMENT_XML = "transferOptions";
        private const string MD_TRANSFEROPTIONS_ELEMENT_XML = "MD_DigitalTransferOptions";
        private const string ONLINE_ELEMENT_XML = "onLine";
        private const string CI_ONLINE_ELEMENT_XML = "CI_OnlineResource";
        private const string LINKAGE_ELEMENT_XML = "linkage";
        private const string URL_ELEMENT_XML = "URL";

        private const string IDENTIFICATIONINFO_ELEMENT_XML = "identificationInfo";
        private const string MD_IDENTIFICATIONINFO_ELEMENT_XML = "MD_DataIdentification";
        private const string CITATION_ELEMENT_XML = "citation";
        private const string CI_CITATION_ELEMENT_XML = "CI_Citation";
        private const string TITLE_ELEMENT_XML = "title";

        /// <summary>
        /// Element whose text GetManagedResPath reads as the managed table's file name.
        /// </summary>
        private const string RECORDS_SERVER_TAB_FILENAME = "FileName";

        private const string GCO_CHARSTRING_KEY = "CharacterString";
        private const string GCO_DATE_KEY = "Date";
        private const string GCO_DECIMAL_KEY = "Decimal";

        #endregion

        static string EXCEPTION_PATH_RECORDMISSING = MiInteropManager.Properties.Resources.LS_Exception_RecordMissing_Path;
        /// <summary>
        /// Builds a minimal MD_Metadata document for a table and sends it with insertRecord under
        /// Path. The document holds the id as fileIdentifier, the table name without its extension
        /// as the citation title, and the full table name as the online linkage URL. The return
        /// value is the service's Status.
        /// </summary>
        public bool InsertMetadataRecord(string MetadataId, string TabName, string Path)
        {
            this.Exception = null;
            if (this.LibraryService != null)
            {
                try
                {
                    XmlDocument metadataDoc = new XmlDocument();

                    //write metadata xml in string
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.NewLineHandling = NewLineHandling.Entitize;
                    settings.Indent = true;
                    settings.IndentChars = "   ";
                    // The declaration is left out so that the first child of the parsed document
                    // is the root element rather than an XmlDeclaration, which the cast below
                    // relies on.
                    settings.OmitXmlDeclaration = true;

                    StringBuilder ms = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(ms, settings);

                    writer.WriteStartDocument();

                    writer.WriteStartElement(GMD_PREFIX, METADATA_ELEMENT_XML, GMD_NAMESPACE);

                    // Binding the prefixes once on the root lets nested gco and xs elements reuse
                    // them without repeating namespace declarations.
                    writer.WriteAttributeString(XMLNS_PREFIX, GCO_PREFIX, null, GCO_NAMESPACE);
                    writer.WriteAttributeString(XMLNS_PREFIX, GMD_PREFIX, null, GMD_NAMESPACE);
                    writer.WriteAttributeString(XMLNS_PREFIX, XS_PREFIX, null, XS_NAMESPACE);

                    writer.WriteStartElement(GMD_PREFIX, FILEIDENTIFIER_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteElementString(GCO_PREFIX, GCO_CHARSTRING_KEY, null, MetadataId);
                    writer.WriteEndElement();

                    // Drops the last four characters as the extension, for example "Roads.TAB"
                    // becomes "Roads"; a name shorter than four characters throws and ends in the
                    // catch with false.
                    string TableName = TabName.Remove(TabName.Length - 4, 4);

                    writer.WriteStartElement(GMD_PREFIX, IDENTIFICATIONINFO_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, MD_IDENTIFICATIONINFO_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, CITATION_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, CI_CITATION_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, TITLE_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteElementString(GCO_PREFIX, GCO_CHARSTRING_KEY, null, TableName);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    writer.WriteStartElement(GMD_PREFIX, DISTRIBUTIONINFO_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, MD_DISTRIBUTION_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, TRANSFEROPTIONS_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, MD_TRANSFEROPTIONS_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, ONLINE_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, CI_ONLINE_ELEMENT_XML, GMD_NAMESPACE);
                    writer.WriteStartElement(GMD_PREFIX, LINKAGE_ELEMENT_XML, GMD_NAMESPACE);
                    // The URL element carries the full file name with its extension.
                    writer.WriteElementString(GMD_PREFIX, URL_ELEMENT_XML, GMD_NAMESPACE, TabName);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    // Seven elements were opened in this branch, so the eighth WriteEndElement
                    // closes the MD_Metadata root.
                    writer.WriteEndElement();

                    writer.WriteEndDocument();

                    writer.Flush();
                    writer.Close();
                    writer = null;

                    // Parses the text back into a DOM because the request carries the record as an
                    // XmlElement.
                    metadataDoc.InnerXml = ms.ToString();
                    XmlElement metadataRecord = metadataDoc.FirstChild as XmlElement;

                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        var insertRecordRequest = new InsertRecordRequest();

                        insertRecordRequest.path = Path;
                        insertRecordRequest.id = "r2";
                        insertRecordRequest.Record.Any = metadataRecord;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                        InsertRecordResponse insertRecordResponse = this.LibraryService.insertRecord(insertRecordRequest);
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                        // Status is the service's own answer; a normal return does not mean the
                        // record was stored.
                        return insertRecordResponse.Status;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return false;
        }

        /// <summary>
        /// Sends a whole metadata document as the replacement record. Null or empty XML returns
        /// false without a request, and malformed XML fails in LoadXml and is reported through
        /// OnException.
        /// </summary>
        public bool UpdateMetadataRecord(string InnerXML)
        {
            bool bResult = false;
            this.Exception = null;
            if ((this.LibraryService != null) && (InnerXML != null) && (InnerXML != string.Empty))
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        var updateRecordRequest = new UpdateRecordRequest();
                        updateRecordRequest.Record = new Record();

                        if (updateRecordRequest.Record != null)
                        {
                            // The availability mode is updated before the request is sent in this
                            // method.
                            if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                            {
                                this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                            }
                            XmlDocument sMetaDataDoc = new XmlDocument();
                            // The root element of the parsed text becomes the record content.
                            sMetaDataDoc.LoadXml(InnerXML);
                            updateRecordRequest.Record.Any = sMetaDataDoc.DocumentElement;

                            this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                            UpdateRecordResponse updateRecordResponse = this.LibraryService.updateRecord(updateRecordRequest);
                            bResult = updateRecordResponse.Status;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Fetches a record by metadata id. It returns null when there is no client, when the call
        /// fails or when the service sends no record.
        /// </summary>
        public Record GetRecord(string MetadataId)
        {
            this.Exception = null;
            Record record = null;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        var getRecordRequest = new GetRecordRequest();
                        getRecordRequest.GUID = MetadataId;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                        GetRecordResponse getRecordResponse = this.LibraryService.getRecord(getRecordRequest);
                        record = getRecordResponse.Record;
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                        return record;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return record;
        }
        /// <summary>
        /// Lists the entries of a library folder. The path is normalized first: backslashes become
        /// slashes, a leading slash is added when missing, and one trailing slash is removed. It
        /// returns null when there is no client or the call fails.
        /// </summary>
        public Entry[] GetLibraryDetails(string LibPath)
        {
            this.Exception = null;
            Entry[] resultCollection = null;
            StringBuilder sb = new StringBuilder();
            // The length taken before Replace is still right, because each backslash is replaced
            // by exactly one slash.
            int length = LibPath.Length;
            LibPath = LibPath.Replace("\\", "/");
            int firstslash = LibPath.IndexOf('/');
            int lastslash = LibPath.LastIndexOf('/');
            // A path whose only slash is the leading one is used as is, for example "/" or
            // "/Data".
            if ((firstslash == lastslash) && (firstslash == 0) && (lastslash == 0))
            {
                sb.Append(LibPath);
            }
            else
            {
                // With no leading slash one is added, so "Data" becomes "/Data" and "Data\Tables"
                // becomes "/Data/Tables".
                if (firstslash != 0)
                {
                    sb.Append('/');
                }

                // A trailing slash is dropped only when another slash exists, so "/Data/" becomes
                // "/Data", while "Data/", whose only slash is trailing, becomes "/Data/".
                if ((lastslash == length - 1) && (firstslash != lastslash))
                {
                    sb.Append(LibPath.Substring(0, length - 1));
                }
                else
                {
                    sb.Append(LibPath.Substring(0, length));
                }
            }
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        var listFolderEntriesRequest = new ListFolderEntriesRequest();
                            
                        listFolderEntriesRequest.id = "r1";
                        listFolderEntriesRequest.Location = sb.ToString();

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);

                        ListFolderEntriesResponse listFolderEntriesResponse = this.LibraryService.listFolderEntries(listFolderEntriesRequest);
                        resultCollection = listFolderEntriesResponse.Entry;
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                        return resultCollection;
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }
            return resultCollection;
        }

        // Uploads have no time limit. Mono waits on the channel with a millisecond int, which
        // TimeSpan.MaxValue overflows, so the longest wait it takes (about 24 days) stands for it.
        private static readonly TimeSpan UploadTimeOut = TimeSpan.FromMilliseconds(int.MaxValue);

        /// <summary>
        /// Uploads a local zip file to a library folder and fills the three record counters from
        /// the service's reply. The result is true only when the service reports success and at
        /// least one record was inserted.
        /// </summary>
        public bool UploadData(string TempZipFilePath, string LibraryUploadPath)
        {
            this.Exception = null;
            bool result = false;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        this.LibraryService.InnerChannel.OperationTimeout = UploadTimeOut;
                        // The counters are reset before the call so that a failed upload leaves
                        // zeros instead of the previous upload's numbers.
                        _InsertedRecords = 0;
                        _UpdatedRecords = 0;
                        _SkippedRecords = 0;

                        // The file is opened for the length of the call and closed afterwards; a
                        // missing file throws into the catch and gives false.
                        using (FileStream fileStream = new FileStream(TempZipFilePath, FileMode.Open))
                        {
                            result = this.LibraryService.uploadData(LibraryUploadPath, fileStream, out _InsertedRecords, out _UpdatedRecords, out  _SkippedRecords);
                            // An upload that only updated or skipped records counts as failed, for
                            // example success with 0 inserted and 3 updated returns false.
                            result = result && (_InsertedRecords >= 1);
                        }
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }
            return result;
        }

        /// <summary>
        /// Starts an asynchronous upload and returns the async handle, or null when there is no
        /// client or starting fails. Finish it with EndUploadData. This method does not clear
        /// Exception before starting.
        /// </summary>
        public IAsyncResult BeginUploadData(string TempZipFilePath, string LibraryUploadPath, AsyncCallback asyncCallback, Object tableUploadInfo)
        {
            IAsyncResult result = null;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        this.LibraryService.InnerChannel.OperationTimeout = UploadTimeOut;
                        // The file stream is created inline and handed to the client call; this
                        // method keeps no reference to it and does not close it.
                        result = this.LibraryService.BeginuploadData(LibraryUploadPath, new FileStream(TempZipFilePath, FileMode.Open), asyncCallback, tableUploadInfo);
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Null tells the caller the upload never started, so no End call should
                    // follow.
                    result = null;
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return result;
        }

        /// <summary>
        /// Completes an upload started by BeginUploadData with the same success rule: the service
        /// reports success and at least one record was inserted. The counts here are local, so the
        /// record counter properties are not updated by asynchronous uploads.
        /// </summary>
        public bool EndUploadData(IAsyncResult iAsyncResult)
        {
            bool result = false;
            try
            {
                int insertedRecords = 0;
                int updatedRecords = 0;
                int skippedRecords = 0;
                // The client is read through LibraryService, so this should run while the client
                // that began the upload is still current.
                result = this.LibraryService.EnduploadData(iAsyncResult, out insertedRecords, out updatedRecords, out skippedRecords);
                result = result && (insertedRecords >= 1);
            }
            catch (Exception ex)
            {
                // Clearing the parameter only affects this method's local copy; the caller's
                // handle is unchanged.
                iAsyncResult = null;
                this.OnException(ex);
                if (this.LibraryService.State == CommunicationState.Faulted)
                    this.CloseLibraryServiceClient();
            }

            return result;
        }

        /// <summary>
        /// Asks the service whether a library folder is read-only. The default of true means that
        /// no client or a failed request is reported as read-only, so callers will not upload
        /// there.
        /// </summary>
        public bool IsUploadLocationReadOnly(string LibraryUploadPath)
        {
            this.Exception = null;
            bool result = true;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);
                        var isDataSourceLocationReadOnlyRequest = new IsDataSourceLocationReadOnlyRequest();

                        if (isDataSourceLocationReadOnlyRequest != null)
                        {
                            isDataSourceLocationReadOnlyRequest.id = "r1";
                            isDataSourceLocationReadOnlyRequest.Location = LibraryUploadPath;

                            IsDataSourceLocationReadOnlyResponse isDataSourceLocationReadOnlyResponse = this.LibraryService.isDataSourceLocationReadOnly(isDataSourceLocationReadOnlyRequest);
                            result = isDataSourceLocationReadOnlyResponse.ReadOnly;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return result;
        }

        /// <summary>
        /// Asks the service to update the record for a table id and returns the service's Status.
        /// No client, a failed call or a null response gives false. Unlike most operations it
        /// leaves the availability mode unchanged.
        /// </summary>
        public bool UpdateRecordById(string TableId)
        {
            this.Exception = null;
            bool result = false;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);
                        var updateRecordByIdRequest = new UpdateRecordByIdRequest();
                        updateRecordByIdRequest.id = "r1";
                        updateRecordByIdRequest.GUID = TableId;

                        UpdateRecordByIdResponse updateRecordByIdResponse = this.LibraryService.updateRecordById(updateRecordByIdRequest);
                        if (updateRecordByIdResponse != null)
                        {
                            result = updateRecordByIdResponse.Status;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }


            return result;
        }

        /// <summary>
        /// Starts an asynchronous update of the record for a table id and returns the async handle,
        /// or null when there is no client or starting fails. Finish it with EndUpdateRecordById.
        /// </summary>
        public IAsyncResult BeginUpdateRecordById(string TableId, AsyncCallback asyncCallback, Object tableUploadInfo)
        {
            this.Exception = null;
            IAsyncResult result = null;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);
                        var updateRecordByIdRequest = new UpdateRecordByIdRequest();
                        // The request id is the table id here, while the synchronous version sends
                        // "r1".
                        updateRecordByIdRequest.id = TableId;
                        updateRecordByIdRequest.GUID = TableId;

                        result = this.LibraryService.BeginupdateRecordById(updateRecordByIdRequest, asyncCallback, tableUploadInfo);
                        if (LibraryServicePrefs.LibSvcAvailabilityMode == AvailabilityMode.UNKNOWN)
                        {
                            this.LibraryServicePrefs.LibSvcAvailabilityMode = AvailabilityMode.AVAILABLE;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = null;
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }

            return result;
        }

        /// <summary>
        /// Completes an update begun by BeginUpdateRecordById and returns the service's Status.
        /// Exceptions here are swallowed without reaching OnException or the callback, so a failed
        /// completion shows only as false.
        /// </summary>
        public bool EndUpdateRecordById(IAsyncResult iAsyncResult)
        {
            bool result = false;
            if (this.LibraryService != null)
            {
                try
                {
                    UpdateRecordByIdResponse updateRecordByIdResponse = this.LibraryService.EndupdateRecordById(iAsyncResult);
                    if (updateRecordByIdResponse != null)
                    {
                        result = updateRecordByIdResponse.Status;
                    }
                }
                catch (Exception)
                {
                    iAsyncResult = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Asks the service whether the metadata of the given table may be edited; no client, a
        /// failed call or a null response gives false.
        /// </summary>
        public bool CanEditMetadata(string TableId)
        {
            this.Exception = null;
            bool result = false;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;

                        this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);
                        var canEditMetadataRequest = new CanEditMetadataRequest();

                        canEditMetadataRequest.id = "r1";
                        canEditMetadataRequest.GUID = TableId;

                        CanEditMetadataResponse canEditMetadataResponse = this.LibraryService.canEditMetadata(canEditMetadataRequest);
                        if (canEditMetadataResponse != null)
                        {
                            result = canEditMetadataResponse.Editable;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the service whether a file with the given table name was harvested at the library
        /// location. It returns the service's Found value, or false when there is no client, the
        /// call fails or the response is null.
        /// </summary>
        public bool IsTablePresentInLibraryLocation(string TableName, string LibraryLocation)
        {
            this.Exception = null;
            bool result = false;
            if (this.LibraryService != null)
            {
                try
                {
                    using (new OperationContextScope(this.LibraryService.InnerChannel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = this.httpRequestProperty;
                        var isHarvestedFileRequest = new IsHarvestedFileRequest();
                        if (isHarvestedFileRequest != null)
                        {
                            this.LibraryService.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(_LibraryServicePrefs.LibSvcRequestTimeOut);
                            isHarvestedFileRequest.id = "r1";
                            isHarvestedFileRequest.Location = LibraryLocation;
                            // The table name is sent as the file name unchanged, so it must match
                            // the form the service stores, including any extension.
                            isHarvestedFileRequest.FileName = TableName;

                            IsHarvestedFileResponse isHarvestedFileResponse = this.LibraryService.isHarvestedFile(isHarvestedFileRequest);
                            if (isHarvestedFileResponse != null)
                            {
                                result = isHarvestedFileResponse.Found;
                                return result;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                    if (this.LibraryService.State == CommunicationState.Faulted)
                        this.CloseLibraryServiceClient();
                }
            }
            return result;
        }
    }
}
