/*
 * Shows the Windows credential dialog to get a user name and password, and returns them as a
 * NetworkCredential. The constructor stores the URI, and its host becomes the dialog's target
 * name. GetCredentials pre-fills the dialog from any credentials passed in and maps the native
 * return code onto AuthenticationReturnCode. CredentialManager calls it on a 401 response, or
 * through GetProxyCredentials with the proxy's URI on a 407, and then stores the result in its
 * credential cache or on the proxy.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// Implementation of IAuthenticationHandler. Supports only Basic authentication
    /// </summary>
    public class BasicAuthenticationHandler : IAuthenticationHandler
    {
        private readonly Uri _uri;
        /// <summary>
        /// Both limits serve twice: as the initial capacity of the StringBuilder buffers and as the
        /// most characters the native call may write into them.
        /// </summary>
        private const int _maxUserName = 100;
        private const int _maxPassword = 100;

        /// <summary>
        /// Called after every prompt with confirm set to true, and given the same host string as
        /// the prompt.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Ansi)]
        protected static extern CredUIReturnCodes CredUIConfirmCredentials(string targetName,
           [MarshalAs(UnmanagedType.Bool)] bool confirm);

        [DllImport("credui.dll", EntryPoint = "CredUIPromptForWindowsCredentialsW", CharSet = CharSet.Unicode)]
        protected static extern CredUIReturnCodes CredUIPromptForWindowsCredentials(
            ref CREDUI_INFO credUI, uint dwAuthError, ref uint pulAuthPackage, IntPtr pvInAuthBuffer, uint
            ulInAuthBufferSize, out IntPtr ppvOutAuthBuffer, [MarshalAs(UnmanagedType.U4)] out uint
            pulOutAuthBufferSize, [MarshalAs(UnmanagedType.Bool)] ref bool pfSave, CREDUIWIN_FLAGS dwFlags);

        /// <summary>
        /// ANSI entry point. The two StringBuilders carry the user name and password both ways: the
        /// dialog shows their contents and overwrites them with what the user enters.
        /// </summary>
        [DllImport("credui.dll", CharSet = CharSet.Ansi)]
        protected static extern CredUIReturnCodes CredUIPromptForCredentials(ref CREDUI_INFO credUI, string pszTargetName,
        IntPtr Reserved, uint dwAuthError, StringBuilder pszUserName, uint ulUserNameMaxChars, StringBuilder pszPassword,
        uint ulPasswordMaxChars, [MarshalAs(UnmanagedType.Bool)] ref bool pfSave, CREDUI_FLAGS dwFlags);

        public BasicAuthenticationHandler(Uri uri)
        {
            _uri = uri;
        }

        /// <summary>
        /// Gets the authentication type. In this case all requests require "Basic" authentication
        /// </summary>
        public string AuthType => "Basic";

        public void SetAuthentication(HttpWebRequest request)
        {
        }

        /// <summary>
        /// Uses CredUIPromptForCredentials to get credentials, pre-filled with any credentials supplied
        /// </summary>
        public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
        {
            var connectTo = _uri.Host;
            // cbSize has to hold the marshalled size of the struct, so it is set once the struct
            // exists. The message, caption and banner fields stay unset.
            var ci = new CREDUI_INFO { hwndParent = parentWindow };
            ci.cbSize = Marshal.SizeOf(ci);
            var save = false;
            // Given credentials, the dialog opens showing their user name and password. Given
            // null, both buffers start empty.
            var userNameSB = credentials != null ? new StringBuilder(credentials.UserName, _maxUserName) : new StringBuilder(_maxUserName);
            var passwordSB = credentials != null ? new StringBuilder(credentials.Password, _maxPassword) : new StringBuilder(_maxPassword);

            // dwAuthError is 0, so the dialog reports no earlier failure.
            var result = CredUIPromptForCredentials(ref ci, connectTo, IntPtr.Zero, 0, userNameSB, _maxUserName, passwordSB, _maxPassword, ref save, CREDUI_FLAGS.ALWAYS_SHOW_UI | CREDUI_FLAGS.EXPECT_CONFIRMATION | CREDUI_FLAGS.GENERIC_CREDENTIALS);
            CredUIConfirmCredentials(connectTo, true);
            // The ref argument is replaced only on success. On a cancel or an error, the caller
            // keeps what it passed in, which may be null.
            if (result == CredUIReturnCodes.NO_ERROR)
                credentials = new NetworkCredential(userNameSB.ToString(), passwordSB.ToString());

            // NO_ERROR maps to NoError and ERROR_CANCELLED maps to Cancelled; every other code
            // becomes OtherError. CredentialManager turns Cancelled into
            // OperationCanceledException and OtherError into a rethrow of the original
            // WebException.
            switch (result)
            {
                case CredUIReturnCodes.NO_ERROR:
                    return AuthenticationReturnCode.NoError;
                case CredUIReturnCodes.ERROR_CANCELLED:
                    return AuthenticationReturnCode.Cancelled;
            }
            return AuthenticationReturnCode.OtherError;
        }

        [Flags]
        protected enum CREDUIWIN_FLAGS
        {
            GENERIC = 0x1,
            CHECKBOX = 0x2,
            AUTHPACKAGE_ONLY = 0x10,
            IN_CRED_ONLY = 0x20,
            ENUMERATE_ADMINS = 0x100,
            ENUMERATE_CURRENT_USER = 0x200,
            SECURE_PROMPT = 0x1000,
            PACK_32_WOW = 0x10000000
        }

        [Flags]
        protected enum CREDUI_FLAGS
        {
            INCORRECT_PASSWORD = 0x1,
            DO_NOT_PERSIST = 0x2,
            REQUEST_ADMINISTRATOR = 0x4,
            EXCLUDE_CERTIFICATES = 0x8,
            REQUIRE_CERTIFICATE = 0x10,
            SHOW_SAVE_CHECK_BOX = 0x40,
            ALWAYS_SHOW_UI = 0x80,
            REQUIRE_SMARTCARD = 0x100,
            PASSWORD_ONLY_OK = 0x200,
            VALIDATE_USERNAME = 0x400,
            COMPLETE_USERNAME = 0x800,
            PERSIST = 0x1000,
            SERVER_CREDENTIAL = 0x4000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        protected struct CREDUI_INFO
        {
            public Int32 cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        protected enum CredUIReturnCodes
        {
            NO_ERROR = 0,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_NOT_FOUND = 1168,
            ERROR_INVALID_ACCOUNT_NAME = 1315,
            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_FLAGS = 1004,
        }
    }
}
