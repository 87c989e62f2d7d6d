namespace TeltaTro.MelsaNex.micm.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of micm, from Properties/Resources.resx
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("TeltaTro.MelsaNex.micm.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string SSL_Host => ResourceManager.GetString("SSL_Host", Culture);

        internal static string SSL_Certificate_Name_Mismatch => ResourceManager.GetString("SSL_Certificate_Name_Mismatch", Culture);

        internal static string SSL_Remote_Certificate_Not_Available => ResourceManager.GetString("SSL_Remote_Certificate_Not_Available", Culture);
    }
}
