namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>Indicates WFS versions supported</summary>
    public enum MiWfsVersion
    {
        /// <summary>WFS 1.1.0</summary>
        V11 = 0
    }
}
