namespace TeltaTro.MelsaNex.LibraryServices
	{
        /// <summary>
        /// This class is the bucket for all Library Service preferences.
        /// </summary>
        public class LibraryServicePrefs
		{
			//private Strings
			private string _LibSvcDefaultURL;
			/// <summary>
			/// All three timeouts default to 30000 and the setters accept any int, including zero
			/// or negative values, without checking.
			/// </summary>
			private int _LibSvcAuthenticationTimeOut;
			private int _LibSvcGetCapabilitiesTimeOut;
			private int _LibSvcRequestTimeOut;
			/// <summary>
			/// Not set in the constructor, so it starts as UNKNOWN, the enum's zero value.
			/// </summary>
			private AvailabilityMode _LibSvcAvailabilityMode;

			/// <summary>
			/// Whether to view library metadata as text or table
			/// interpreted by service
			/// </summary>
			private bool _ViewMetadataOfManagedTable;
			/// <summary>
			/// Whether library should be opened once downloaded
			/// </summary>
			private bool _OpenManagedTable;

            /// <summary>
            /// Sets default values
            /// </summary>
            public LibraryServicePrefs()
            {
                // Starts empty rather than null, and the setter ignores null, so LibSvcDefaultURL
                // never returns null.
                _LibSvcDefaultURL = string.Empty;
                _LibSvcAuthenticationTimeOut = 30000;
                _LibSvcGetCapabilitiesTimeOut = 30000;
                _LibSvcRequestTimeOut = 30000;
                // Both display flags start true.
                _ViewMetadataOfManagedTable = true;
                _OpenManagedTable = true;
            }
            /// <summary>
            /// Gets or sets Library service URL
            /// </summary>
            public string LibSvcDefaultURL
            {
                get { return _LibSvcDefaultURL; }
                set
                {
                    // A null assignment is ignored and the previous URL is kept. An empty string
                    // is accepted.
                    if (value == null)
                    {
                        return;
                    }

                    _LibSvcDefaultURL = value;
                }
            }
            /// <summary>
            /// Authentication timeout
            /// </summary>
            public int LibSvcAuthenticationTimeOut
            {
                get { return _LibSvcAuthenticationTimeOut; }
                set { _LibSvcAuthenticationTimeOut = value; }
            }

            /// <summary>
            /// GetCapabilities timeout
            /// </summary>
            public int LibSvcGetCapabilitiesTimeOut
            {
                get { return _LibSvcGetCapabilitiesTimeOut; }
                set { _LibSvcGetCapabilitiesTimeOut = value; }
            }

            /// <summary>
            /// Search,GetRecord,HarvestRequest timeout
            /// </summary>
            public int LibSvcRequestTimeOut
            {
                get { return _LibSvcRequestTimeOut; }
                set { _LibSvcRequestTimeOut = value; }
            }

            /// <summary>
            /// Whether the service is available (see AvailabilityMode)
            /// </summary>
            public AvailabilityMode LibSvcAvailabilityMode
            {
                get { return _LibSvcAvailabilityMode; }
                set { _LibSvcAvailabilityMode = value; }
            }

            /// <summary>
            /// Whether to view library metadata as text or table
            /// interpreted by service
            /// </summary>
            public bool ViewMetadataOfManagedTable
            {
                get {return _ViewMetadataOfManagedTable;}
                set {_ViewMetadataOfManagedTable = value;}
            }

            /// <summary>
            /// Whether library should be opened once downloaded
            /// </summary>
            public bool OpenManagedTable
            {
                get { return _OpenManagedTable; }
                set { _OpenManagedTable = value; }
            }
        }
	}
