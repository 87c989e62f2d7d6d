using TeltaTro.MelsaNex.MIDisplayRssFeed.Properties;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed.Dialogs
{
    /// <summary>
    /// The user's notification preferences of one product version: whether news and product
    /// updates are shown, and every how many days their feeds are checked. They are read as the
    /// feeds read them (the user's, else the machine's, else the default) and saved for the user.
    /// </summary>
    public class NotificationsPreferences
    {
        private readonly string _miBase;
        private readonly string _miBase64;

        public NotificationsPreferences(string miVer)
        {
            _miBase = Settings.Default.TeltatroBase + @"\" + miVer;
            _miBase64 = Settings.Default.TeltatroBase64 + @"\" + miVer;
            ShowNews = Read(Settings.Default.NewsFeed, Settings.Default.NewsFeedDefault);
            NewsFrequency = Read(Settings.Default.NewsFeedFrequency, Settings.Default.NewsFeedFrequencyDefault);
            ShowProductUpdates = Read(Settings.Default.ProductUpdate, Settings.Default.ProductUpdateDefault);
            ProductUpdateFrequency = Read(Settings.Default.ProductUpdateFrequency, Settings.Default.ProductUpdateFrequencyDefault);
        }

        public bool ShowNews { get; set; }
        public int NewsFrequency { get; set; }
        public bool ShowProductUpdates { get; set; }
        public int ProductUpdateFrequency { get; set; }

        public void Save()
        {
            RegUtils.savePreference(_miBase, Settings.Default.NewsFeed, ShowNews.ToString());
            RegUtils.savePreference(_miBase, Settings.Default.NewsFeedFrequency, NewsFrequency);
            RegUtils.savePreference(_miBase, Settings.Default.ProductUpdate, ShowProductUpdates.ToString());
            RegUtils.savePreference(_miBase, Settings.Default.ProductUpdateFrequency, ProductUpdateFrequency);
        }

        private T Read<T>(string name, T defaultValue)
        {
            try
            {
                return (T)System.Convert.ChangeType(RegUtils.initializePreference(_miBase, _miBase64, name, defaultValue), typeof(T));
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }
    }
}
