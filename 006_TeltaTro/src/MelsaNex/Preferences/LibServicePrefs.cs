#region Using directives

using System.Runtime.InteropServices;

#endregion

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Provides access to TeltaTro Pro Library Service preferences.
    /// Also loads and saves the Library Service preferences in the pref file when requested.
    /// </summary>
    public class LibServicePrefs
    {
        #region Library Service Preferences and Properties
        private string _LibSvcDefaultURL;
        private int _LibSvcAuthenticationTimeOut;
        private int _LibSvcGetCapabilitiesTimeOut;
        private int _LibSvcRequestTimeOut;
        private bool m_bViewMetadataOfManagedTable;
        private bool m_bOpenManagedTable;

        public LibServicePrefs()
        {
            // The default address is an empty string rather than null.
            _LibSvcDefaultURL = string.Empty;
            // All three timeouts default to 30000; the setters accept any int without a range
            // check.
            _LibSvcAuthenticationTimeOut = 30000; //Keepin the defaults as documented in LibSvcAuthTimeOutDlg and LibSvcCapabilitiesTimeOutDlg 
            _LibSvcGetCapabilitiesTimeOut = 30000;
            _LibSvcRequestTimeOut = 30000;
            m_bViewMetadataOfManagedTable = true;
            m_bOpenManagedTable = true;
        }

        [ProPreferenceAttribute(1)]
        public string LibSvcDefaultURL
        {
            get { return _LibSvcDefaultURL; }
            // The address is stored as given, with no check for null or an empty value.
            set { _LibSvcDefaultURL = value; }
        }

        [ProPreferenceAttribute(2)]
        public int LibSvcAuthenticationTimeOut
        {
            get { return _LibSvcAuthenticationTimeOut; }
            set { _LibSvcAuthenticationTimeOut = value; }
        }

        [ProPreferenceAttribute(3)]
        public int LibSvcGetCapabilitiesTimeOut
        {
            get { return _LibSvcGetCapabilitiesTimeOut; }
            set { _LibSvcGetCapabilitiesTimeOut = value; }
        }

        [ProPreferenceAttribute(4)]
        public int LibSvcRequestTimeOut
        {
            get { return _LibSvcRequestTimeOut; }
            set { _LibSvcRequestTimeOut = value; }
        }

        /// <summary>
        /// pass true to preview Metadata Schema while opening "Data" Managed tables else open it normally
        /// </summary>
        [ProPreferenceAttribute(5)]
        public bool ViewMetadataOfManagedTable
        {
            // Marshalled as a one-byte bool, like the other preference flags.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bViewMetadataOfManagedTable; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bViewMetadataOfManagedTable = value; }
        }

        /// <summary>
        /// pass true to open only "Data" Managed tables else open"Metadata" otherwise open it normally
        /// </summary>
        [ProPreferenceAttribute(6)]
        public bool OpenManagedTable
        {
            // Both managed-table flags default to true.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bOpenManagedTable; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bOpenManagedTable = value; }
        }
        #endregion
    }
}
