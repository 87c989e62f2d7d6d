namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Gives the admin key and secret when the AdminApiKey app setting is absent.
    /// </summary>
    public interface ILiApiAdminInfo
    {
        LiApiNetworkCredential AdminCredential { get; }
    }
}
