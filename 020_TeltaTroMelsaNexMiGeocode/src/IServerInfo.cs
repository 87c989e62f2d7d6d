/*
 * Connection details for a geocoding server: its address, account, credential manager, timeouts
 * and the window handle of the calling application.
 */
#pragma warning disable 1591
using System;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IServerInfo
    {
        Uri ServerUri { get; }
        string AccountId { get; }
        string AccountPassword { get; }
        ICredentialManager CredentialMgr { get; }
        int ConnectTimeOut { get; }
        int SendTimeOut { get; }
        int ReceiveTimeOut { get; }
        /// <summary>
        /// Native handle of the caller's active window.
        /// </summary>
        IntPtr ActiveWindowHwnd { get; }
    }
}
#pragma warning restore 1591
