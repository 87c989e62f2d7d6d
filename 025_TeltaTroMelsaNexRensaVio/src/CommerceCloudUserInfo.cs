namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>The signed-in user's subscription state that the application keeps for the session.</summary>
    public static class CommerceCloudUserInfo
    {
        /// <summary>Whether the user chose to stay offline (the workspace preference).</summary>
        public static bool RemainOffline { get; set; }
    }
}
