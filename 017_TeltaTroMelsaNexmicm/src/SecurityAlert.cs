/*
 * A modal WPF window shows a host name and a message about a server certificate and asks the user
 * to accept or refuse it. The static ShowDialog builds the window, runs it and turns its nullable
 * result into a bool. The View Certificate button passes the stored certificate's native handle to
 * the Windows certificate viewer in CryptUI, parented to this window.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Interop;

namespace TeltaTro.MelsaNex.micm
{
    /// <summary>
    /// Interaction logic for SecurityAlert.xaml
    /// </summary>
    public partial class SecurityAlert : System.Windows.Window
    {
        #region win32

        /// <summary>
        /// Mirrors the native view-certificate structure field by field in sequential layout;
        /// dwSize must hold the marshalled size of the structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct CRYPTUI_VIEWCERTIFICATE_STRUCT
        {
            public Int32 dwSize;
            public IntPtr hwndParent;            // window of the parent.
            public Int32 dwFlags;                // use CRYPTUI_FLAGS
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szTitle;               // title for the dialog.
            public IntPtr pCertContext;
            public IntPtr rgszPurposes; // usage for cert validation, see CERT_CHAIN_FIND_BY_ISSUER_PARA   
            public Int32 cPurposes;
            public IntPtr pCryptProviderData; // use WTHelperProvDataFromStateData after calling to WinVerifyTrust.  see wintrust.h
            public bool fpCryptProviderDataTrustedUsage; // use hWVTStateData to retrieve response.  see wintrust.h
            public Int32 idxSigner;
            public Int32 idxCert;
            public bool fCounterSigner;
            public Int32 idxCounterSigner;
            public Int32 cStores;
            public IntPtr rghStores;
            public Int32 cPropSheetPages;
            public IntPtr rgPropSheetPages;
            public Int32 nStartPage;
        }

        /// <summary>
        /// ViewCertificate sets no flags, so none of these options apply; the last member shares
        /// the value 0x0800 with revocation checking.
        /// </summary>
        [Flags]
        private enum CRYPTUI_FLAGS
        {
            CRYPTUI_HIDE_HIERARCHYPAGE = 0x0001,
            CRYPTUI_HIDE_DETAILPAGE = 0x0002,
            CRYPTUI_DISABLE_EDITPROPERTIES = 0x0004,
            CRYPTUI_ENABLE_EDITPROPERTIES = 0x0008,
            CRYPTUI_DISABLE_ADDTOSTORE = 0x0010,
            CRYPTUI_ENABLE_ADDTOSTORE = 0x0020,
            CRYPTUI_ACCEPT_DECLINE_STYLE = 0x0040,
            CRYPTUI_IGNORE_UNTRUSTED_ROOT = 0x0080,
            CRYPTUI_DONT_OPEN_STORES = 0x0100,
            CRYPTUI_ONLY_OPEN_ROOT_STORE = 0x0200,
            CRYPTUI_WARN_UNTRUSTED_ROOT = 0x0400,
            CRYPTUI_ENABLE_REVOCATION_CHECKING = 0x0800,
            CRYPTUI_WARN_REMOTE_TRUST = 0x1000,
            CRYPTUI_DISABLE_EXPORT = 0x2000,
            CRYPTUI_ENABLE_REVOCATION_CHECK_END_CERT = 0x4000,
            CRYPTUI_ENABLE_REVOCATION_CHECK_CHAIN = 0x8000,
            CRYPTUI_ENABLE_REVOCATION_CHECK_CHAIN_EXCLUDE_ROOT = 0x0800,
        }

        [DllImport("CryptUI.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool CryptUIDlgViewCertificate(ref CRYPTUI_VIEWCERTIFICATE_STRUCT pCertViewInfo,
            ref bool pfPropertiesChanged);
        #endregion

        private readonly X509Certificate _certificate;

        /// <summary>
        /// Private, so callers go through the static ShowDialog. The null checks cover the named
        /// XAML controls; the host text formats uri.Host into a resource string, so a null uri
        /// throws here.
        /// </summary>
        private SecurityAlert(Uri uri, X509Certificate certificate, string message)
        {
            InitializeComponent();

            if (TxtHost != null)
                TxtHost.Text = string.Format(Properties.Resources.SSL_Host, uri.Host);
            if (TxtMessage != null)
                TxtMessage.Text = message;

            _certificate = certificate;
        }

        /// <summary>
        /// Method is used to show dialog to user
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="certificate"></param>
        /// <param name="message"></param>
        public static bool ShowDialog(Uri uri, X509Certificate certificate, string message)
        {
            // ShowDialog blocks until the window closes; null and false both map to false, so only
            // the Yes button yields true.
            var result = new SecurityAlert(uri, certificate, message).ShowDialog();
            return result != null && result.Value;
        }

        private bool ViewCertificate(X509Certificate certificate)
        {
            var certInfo = new CRYPTUI_VIEWCERTIFICATE_STRUCT();
            // Parents the native dialog to this window when it has a presentation source;
            // otherwise hwndParent stays zero.
            if (PresentationSource.FromVisual(this) is HwndSource hwndSource)
                certInfo.hwndParent = hwndSource.Handle;

            certInfo.pCertContext = certificate.Handle;
            // The size depends only on the layout, so setting it after the other fields gives the
            // same value.
            certInfo.dwSize = Marshal.SizeOf(certInfo);
            certInfo.nStartPage = 0;

            // Required by the signature; the native call reports through it whether properties
            // were edited.
            bool pfPropertiesChanged = false;
            return CryptUIDlgViewCertificate(ref certInfo, ref pfPropertiesChanged);
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Makes the static ShowDialog return true once the window closes.
            DialogResult = true;
            Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnViewCertificate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the native viewer over this window; the alert stays open afterwards for a Yes
            // or No answer.
            ViewCertificate(_certificate);
        }
    }
}
