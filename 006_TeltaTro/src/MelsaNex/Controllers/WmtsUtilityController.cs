using System.Security;
using TeltaTro.MelsaNex.Interop;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// This class defines the controller for the WmtsUtilityDialog.
    /// </summary>
    /// <remarks>
    /// <para>The purpose of this class is to provide the workflow logic and
    /// access to the backend logic and data required to support the WMTS Utility dialog.</para>
    /// <para>This is the default controller class for the 
    /// WmtsUtilityDialog.</para>
    /// </remarks>
    public partial class WmtsUtilityController : TsUtilityController, IWmtsUtilityController
    {
        /// <summary>
        /// One-byte bool return so native callers see a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HasWmtsServerListUpdated()
        {
            return Module1.IsWmtsServerListUpdated();
        }

        public virtual unsafe string GetWmtsSelectedServer()
        {
            // Copies the native URL into a managed string, so the pointer must be valid and
            // null-terminated when called.
            return new string(Module1.GetSelectedServerUrl());
        }

        /// <summary>
        /// The WMTS read timeout is the send and receive timeouts added together, for example 30 +
        /// 60 = 90.
        /// </summary>
        public override int DefaultTileServerReadTimeout
        {
            get
            {
                int writeTimeout = InteropUtility.GetDefaultWmtsSendTimeout();
                int readTimeout = InteropUtility.GetDefaultWmtsReceiveTimeout();
                return writeTimeout + readTimeout;
            }
        }

        /// <summary>
        /// For WMTS the request timeout is the connect timeout.
        /// </summary>
        public override int DefaultTileServerRequestTimeout
        {
            get
            {
                return InteropUtility.GetDefaultWmtsConnectTimeout();
            }
        }
    }
}
