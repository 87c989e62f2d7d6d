namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// The host's view of the signed-in user and its licence, set on LiApiUserAuthenticationHandler.LiApiUserInfo.
    /// An implementation hands a new Credential to LiApiUserAuthenticationHandler.CacheCredentials, which the
    /// token requests read.
    /// </summary>
    public interface ILiApiUserInfo
    {
        LiApiNetworkCredential Credential { get; set; }
        string Email { get; set; }
        bool IsPremiumAccount { get; }
        string LicenseSerialNumber { get; }
        string LicenseAccessCode { get; }
        string LicenseErrorMessage { get; }
    }
}
