/*
 * Adapts the shared feed check to product updates. An item counts as new only when the feed's
 * title, read as a full version number, is above the running version and the item is dated after
 * the last update shown. Registry value names come from settings through FormatSetting, which
 * appends the 64-bit suffix in a 64-bit process, so 32-bit and 64-bit builds keep separate values
 * under the same version key. updatePreferences writes back the publish date, last check and last
 * failure that DisplayFeed recorded.
 */
using TeltaTro.MelsaNex.MIDisplayRssFeed.Properties;
using System;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    public class DisplayProductUpdateRSSFeed : DisplayRSSFeed
    {
        /// <summary>
        /// Version read from the feed title by hasNewerUpdate; TryParse sets it to 0 when the title
        /// is not a number.
        /// </summary>
        int _rssMiVersionFull = int.MinValue;
        readonly int _miVersionFull;
        DateTime _productUpdatePublishDate;

        /// <summary>
        /// These properties return registry value names, not values. For example, a setting name X
        /// becomes X followed by PlatformSuffixFor64Bit in a 64-bit process.
        /// </summary>
        public static string LastProductUpdateDate
        {
            get { return FormatSetting(Settings.Default.LastProductUpdateDate); }
        }

       
        public static string LastFailedProductUpdateAttemptedDate
        {
            get { return FormatSetting(Settings.Default.LastFailedProductUpdateAttemptedDate); }
        }

        public static string ProductUpdatePublishDate
        {
            get { return FormatSetting(Settings.Default.ProductUpdatePublishDate); }
        }
 
        public static string ProductUpdate
        {
          get { return FormatSetting(Settings.Default.ProductUpdate); }
        }

        public static string RssUrlForProductUpdate
        {
            get { return FormatSetting(Settings.Default.RssUrlForProductUpdate); }
        }

        /// <summary>
        /// Note the argument order: the 64-bit default is used only in a 64-bit process; otherwise
        /// the RssUrlForProductUpdateDefault setting is used.
        /// </summary>
        public static string RssUrlForProductUpdateDefault
        {
            get { return GetPlatformSpecificSetting(Settings.Default.RssUrlForProductUpdateDefault64Bit, Settings.Default.RssUrlForProductUpdateDefault); }
        }

        public static string ProductUpdateFrequency
        {
            get { return FormatSetting(Settings.Default.ProductUpdateFrequency);}
        }

        public DisplayProductUpdateRSSFeed(bool forceDisplay, string miVer, int miVerFull, IntPtr hMainWnd)
        {
            _forceDisplay = forceDisplay;
            _hwndOwner = hMainWnd;
            _miVersion = miVer;
            _miVersionFull = miVerFull;
            _feedDlgTitle = Resources.ProductUpdateFeedTitle;
        }

        public static string FormatSetting(string x86Setting)
        {
            // Builds the 64-bit name by appending PlatformSuffixFor64Bit to the 32-bit name and
            // lets GetPlatformSpecificSetting choose between the two.
            return GetPlatformSpecificSetting(x86Setting + Settings.Default.PlatformSuffixFor64Bit, x86Setting);
        }

        public static string GetPlatformSpecificSetting(string x64Setting, string x86Setting)
        {
            // The choice follows the bitness of the running process, not that of the operating
            // system.
            if (Environment.Is64BitProcess)
            {
                return x64Setting;
            }

            return x86Setting;

        }

        public override bool hasNewerUpdate()
        {
            DateTime pubDate;
            // Both the feed title and the item date must parse, or the item is never treated as
            // newer.
            if (int.TryParse(_rssFeed.Title, out _rssMiVersionFull) && DateTime.TryParse(_rssItem.Pubdate, out pubDate))
            {
                // For example, running 1500 against a feed title of 1600 passes; a title of 1500
                // or 1400 does not.
                if ((_miVersionFull < _rssMiVersionFull))
                {
                    // Any positive gap counts, and with no stored date the comparison is against
                    // DateTime.MinValue.
                    if (pubDate.Subtract(_productUpdatePublishDate).TotalDays > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override  void  initialisePreferences()
        {
            getPreferenceValue<DateTime>(LastProductUpdateDate, new DateTime(DateTime.MinValue.Ticks), out _lastCheck);
            getPreferenceValue<DateTime>(LastFailedProductUpdateAttemptedDate, DateTime.Now.Subtract(new TimeSpan(Settings.Default.MinDelayAfterFailedCheck, 1, 0, 0)), out _lastAttemptedButFailed);
            getPreferenceValue<DateTime>(ProductUpdatePublishDate, new DateTime(DateTime.MinValue.Ticks), out _productUpdatePublishDate);
            getPreferenceValue<bool>(ProductUpdate, Settings.Default.ProductUpdateDefault, out _showNotification);
            
            // The timeout uses the shared FeedTimeOut name without the 64-bit suffix and falls
            // back to its default outside the min–max range.
            getPreferenceValue(Settings.Default.FeedTimeOut, Settings.Default.FeedTimeOutDefault,
                              out _feedTimeOut, Settings.Default.MinFeedTimeOutValue,
                              Settings.Default.MaxFeedTimeOutValue);

            // The default URL also depends on process bitness, through
            // RssUrlForProductUpdateDefault.
            getPreferenceValue<string>(RssUrlForProductUpdate, RssUrlForProductUpdateDefault, out _rssUrl);
            getPreferenceValue(ProductUpdateFrequency, Settings.Default.ProductUpdateFrequencyDefault,
                out _checkFrequency, Settings.Default.MinProductUpdateFrequency,
                Settings.Default.MaxProductUpdateFrequency);
        }


        protected override void updatePreferences()
        {
            String miBase = Settings.Default.TeltatroBase + @"\" + _miVersion;
            if (_hasNewFeed)
            {
                // In a 64-bit process this writes to the suffixed name, which is where
                // initialisePreferences reads it from.
                RegUtils.savePreference(miBase, ProductUpdatePublishDate, _rssItem.Pubdate.Trim());
            }
            if (_isChecked)
            {
                RegUtils.savePreference(miBase, LastProductUpdateDate, DateTime.Now.ToString());
            }
            if (_isAttemptedButFailed)
            {
                RegUtils.savePreference(miBase, LastFailedProductUpdateAttemptedDate, DateTime.Now.ToString());
            }
        }
    }
}
