using System;
using System.Security;
using TeltaTro.MelsaNex.Interop;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// This class defines the controller for the TileServerUtilityDialog.
    /// </summary>
    /// <remarks>
    /// <para>The purpose of this class is to provide the workflow logic and
    /// access to the backend logic and data required to support the Utility dialog, which is common to all the tile servers.</para>
    /// <para>This is the default controller class for the 
    /// TileServerUtilityDialog.</para>
    /// </remarks>
    public partial class TsUtilityController : ModalDialogController, ITsUtilityController
    {
        /// <summary>
        /// Read timeout reported by the native side; WMTS overrides it with its own sum.
        /// </summary>
        public virtual int DefaultTileServerReadTimeout
        {
            get
            {
                return InteropUtility.GetDefaultTileServerReadTimeout();
            }
        }

        /// <summary>
        /// Request timeout reported by the native side; WMTS replaces it with the connect timeout.
        /// </summary>
        public virtual int DefaultTileServerRequestTimeout
        {
            get
            {
                return InteropUtility.GetDefaultTileServerRequestTimeout();
            }
        }

        public virtual string ApplicationDirectory
        {
            get
            {
                return InteropUtility.GetApplicationDirectory();
            }
        }

        /// <summary>
        /// Nothing happens for any type, Bing included; type must not be null because FullName is
        /// read.
        /// </summary>
        public virtual void DetermineIfSupported(Type type)
        {
            if ("TeltaTro.MiPro.MiTileServer.BingTileServerInfo" == type.FullName)
            {           
            }
        }

        public virtual void ShowBingHelp()
        { 
            // Each help method opens one fixed help context number, and these numbers must match
            // the help file.
            Module1.HelpContext(1, 10090);
        }

        public virtual void ShowWmtsOpenTableHelp()
        {
            Module1.HelpContext(1, 10091);
        }

        public virtual void ShowWmtsTablePropertiesHelp()
        {
            Module1.HelpContext(1, 10094);
        }

        public virtual void ShowWmtsDimensionsHelp()
        {
            Module1.HelpContext(1, 10178);
        }

		/// <summary>
		/// Marshalled as a one-byte bool for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RunMapBasicCommand(string mbCommand, bool bReportErrors, bool bNoPost)
        {
            bool returnValue = false;
            // A null or empty command is never sent, and the method returns false for it.
            if (mbCommand != null && mbCommand.Length > 0)
            {
                returnValue = InteropUtility.RunMapBasicCommand(mbCommand, bReportErrors, bNoPost);
            }
            return (returnValue);
        }

		/// <summary>
		/// clearErrors is passed through, but reportErrorsToMapBasic is ignored and 0 is always
		/// sent in its place.
		/// </summary>
		public virtual unsafe string EvalMapBasicCommand(string command, bool clearErrors, bool reportErrorsToMapBasic)
        {
            return InteropUtility.EvalMapBasicCommand(command, clearErrors, 0);
        }     
    }
}
