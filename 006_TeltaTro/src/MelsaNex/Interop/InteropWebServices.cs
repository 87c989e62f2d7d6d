using System;
using System.Linq;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.RensaVio;

namespace TeltaTro.MelsaNex.Interop
{
  public partial class InteropWebServices
  {
    /// <summary>
    /// Liapi Preferences class; Contains information that LiApi may need to query information
    /// about the current user.  Caution: These methods are called from native code
    /// </summary>
    public partial class LiApiPreferences : ILiApiUserInfo
    {
      /// <summary>
      /// stores the account serial number
      /// </summary>
      string _licenseSerialNumber;
      /// <summary>
      /// stores the account access code
      /// </summary>
      string _licenseAccessCode;
      /// <summary>
      /// True if this account is premium
      /// </summary>
      public virtual bool IsPremiumAccount
      {
        // Premium requires both an activated Pro licence and a valid Bing premium licence.
        get
        {
          return IsProActivated()&&HasValidBingPremiumLicense();
        }
      }
      /// <summary>
      /// True if this account is subscription licensed
      /// </summary>
      public virtual bool IsSubscriptionLicensedAccount
      {
        get
        {
          return IsSubscriptionLicensed();
        }
      }

      /// <summary>
      /// True if this account is OEM licensed
      /// </summary>
      public virtual bool IsOEMLicensedAccount
      {
        get
        {
          return IsOemLicensed();
        }
      }
      /// <summary>
      /// Returns the current required serial number associated with this account
      /// </summary>
      public virtual String LicenseSerialNumber
      {
        get
        {
          // Licence details are read lazily on first access. A null result leads to another read
          // on the next access.
          if (null == _licenseSerialNumber)
          {
            CacheLicenseInformation();
          }
          return _licenseSerialNumber;
        }
      }
      /// <summary>
      /// Returns the current required access code associated with this account
      /// </summary>
      public virtual String LicenseAccessCode
      {
        get
        {
          if (null == _licenseAccessCode)
          {
            CacheLicenseInformation();
          }
          return _licenseAccessCode;
        }
      }
      /// <summary>
      ///  Gets the license error message from the license engine
      /// </summary>
      public virtual unsafe String LicenseErrorMessage
      {
        get
        {
          // The message text comes from string resource 3529, not from a live licence error.
          return new string(strres(3529));
        }
      }
      /// <summary>
      /// This static plugin method is called by the native init method.
      /// </summary>
      public static void ResetCachedCredentials(LiApiNetworkCredential newCredentials)
      {
          LiApiUserAuthenticationHandler.CacheCredentials(newCredentials);
      }

        public static void ResetCachedOktaTokensCredentials(micm.Oauth2NetworkCredential newCredentials)
        {
        }
    }

    private static byte[] _encryptionKey;
    private static byte[] _encryptionInitializationVector;


    /// <summary>
    /// The caller must pass a pointer to at least size readable bytes. They are copied into managed
    /// memory before decrypting.
    /// </summary>
    public static unsafe string DecryptCredential(byte* encryptedBytes, int size)
    {
      byte[] inputBytes = new byte[size];
      IntPtr ptr = new IntPtr(encryptedBytes);
      Marshal.Copy(ptr, inputBytes, 0, size);
      return Base.AesEncryptor.DecryptStringFromBytes(inputBytes, EncryptionKey, EncryptionInitializationVector);
    }

    /// <summary>
    /// Uses the same static key and vector as DecryptBytes, so data round-trips only within
    /// matching key material.
    /// </summary>
    public static byte[] EncryptBytes(byte[] bytes)
    {
      return Base.AesEncryptor.EncryptBytesToBytes(bytes, EncryptionKey, EncryptionInitializationVector);
    }

    public static byte[] DecryptBytes(byte[] bytes)
    {
      return Base.AesEncryptor.DecryptBytesFromBytes(bytes, EncryptionKey, EncryptionInitializationVector);
    }
  }
}
