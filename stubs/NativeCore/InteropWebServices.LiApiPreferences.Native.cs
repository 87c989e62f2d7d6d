// Stand-in for the native core of the application (not in the tree): the half of
// InteropWebServices.LiApiPreferences that the core provides, and the key of the credentials it
// holds encrypted. The signed-in user's credential is the one in the sign-in cache that 025's
// token requests read; the licence checks refuse (the stand-in is no activated, subscription,
// OEM or Bing premium licensed product); the licence serial number and access code, and the
// credential key, stay hidden (empty).
using TeltaTro.MelsaNex.micm;
using TeltaTro.MelsaNex.RensaVio;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropWebServices
    {
        static byte[] EncryptionKey { get { return _encryptionKey; } }
        static byte[] EncryptionInitializationVector { get { return _encryptionInitializationVector; } }

        public partial class LiApiPreferences
        {
            /// <summary>The user's key and secret: those cached for the sign-in, or none.</summary>
            public virtual LiApiNetworkCredential Credential
            {
                get
                {
                    var handler = new LiApiUserAuthenticationHandler();
                    return CredentialManager.DefaultCredentialManager.Credentials.GetCredential(LiApiUris.BaseUri, handler.AuthType) as LiApiNetworkCredential
                        ?? new LiApiNetworkCredential();
                }
                set { LiApiUserAuthenticationHandler.CacheCredentials(value); }
            }

            public virtual string Email { get; set; }

            static bool IsProActivated() { return NativeMethods.IsProActivated(); }
            static bool HasValidBingPremiumLicense() { return false; }
            static bool IsSubscriptionLicensed() { return false; }
            static bool IsOemLicensed() { return false; }

            void CacheLicenseInformation()
            {
                _licenseSerialNumber = string.Empty;
                _licenseAccessCode = string.Empty;
            }

            static unsafe char* strres(int id) { return Module1.strres(id); }
        }
    }
}
