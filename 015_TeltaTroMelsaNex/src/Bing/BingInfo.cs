using System.Configuration;

namespace TeltaTro.MelsaNex.Bing
{
    /// <summary>
    /// The Bing Maps key sent with Bing requests (geocoding, tile capabilities). The key is the
    /// user's own: it is read from the application setting "BingKey"; no key is built in.
    /// </summary>
    public static class BingInfo
    {
        /// <summary>
        /// The key shipped with the product. None ships with this source, so it is empty.
        /// </summary>
        public static readonly string MiBingKey = string.Empty;

        public static string Key
        {
            get { return ConfigurationManager.AppSettings["BingKey"] ?? MiBingKey; }
        }

        public static bool IsMiBingKey(string key)
        {
            return MiBingKey.Equals(key);
        }
    }
}
