/*
 * Immutable holder of server connection settings, built once in the constructor and read through
 * get-only properties.
 */
#pragma warning disable 1591

using System;

using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public class ServerInfo : IServerInfo
    {
        /// <summary>
        /// Get-only auto-properties, so every value below is fixed once the constructor has run.
        /// </summary>
        public Uri ServerUri { get; }

        public string AccountId
        {
            get;
        }

        public string AccountPassword
        {
            get;
        }

        public ICredentialManager CredentialMgr
        {
            get;
        }

        public int ConnectTimeOut
        {
            get;
        }

        public int SendTimeOut
        {
            get;
        }

        public int ReceiveTimeOut
        {
            get;
        }

        public IntPtr ActiveWindowHwnd
        {
            get;
        }

        public ServerInfo(IntPtr activeWindowHwnd, string server, 
            string accountId, string accountPassword,
            int connectTimeOut, int sendTimeOut, int receiveTimeOut)
        {
            // Parses the server string; a null string throws ArgumentNullException and a malformed
            // one throws UriFormatException, so no instance is created.
            ServerUri = new Uri(server);
            AccountId = accountId;
            AccountPassword = accountPassword;
            // The credential manager comes from CredentialManager.DefaultCredentialManager, not
            // from a constructor argument.
            CredentialMgr = CredentialManager.DefaultCredentialManager; 
            // The timeouts are stored as given, without range checks.
            ConnectTimeOut = connectTimeOut;
            SendTimeOut = sendTimeOut;
            ReceiveTimeOut = receiveTimeOut;
            ActiveWindowHwnd = activeWindowHwnd;
        }

    }
}
#pragma warning restore 1591
