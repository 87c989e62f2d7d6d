// Stand-in for the native core of the application (not in the tree): the cipher of the
// credentials the core holds encrypted (InteropWebServices.DecryptCredential, EncryptBytes,
// DecryptBytes). Its key stays hidden, so the stand-in encrypts and decrypts nothing: every call
// fails as a cipher with no key does.
using System.Security.Cryptography;

namespace TeltaTro.MelsaNex.Base
{
    public static class AesEncryptor
    {
        public static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv) { throw NoKey(); }
        public static byte[] EncryptBytesToBytes(byte[] plainBytes, byte[] key, byte[] iv) { throw NoKey(); }
        public static byte[] DecryptBytesFromBytes(byte[] cipherBytes, byte[] key, byte[] iv) { throw NoKey(); }

        static CryptographicException NoKey() { return new CryptographicException("The credential key is the core's and is not here."); }
    }
}
