/*
 * Adapts the shared feed check to the news feed. initialisePreferences loads settings and run
 * state from the registry, hasNewerUpdate compares the chosen item's date with the last news date
 * shown, and updatePreferences writes back the outcome, with DisplayFeed in the base class calling
 * them in that order.
 */
using TeltaTro.MelsaNex.MIDisplayRssFeed.Properties;
using System;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    public class DisplayNewsRSSFeed: DisplayRSSFeed
    {
        /// <summary>
        /// Publication date of the last news item shown; it is DateTime.MinValue when none is
        /// stored, so the first dated item counts as new.
        /// </summary>
        DateTime _newsPublishDate;


        public DisplayNewsRSSFeed(bool forceDisplay, String miVer, IntPtr hMainWnd)
        {
            _miVersion = miVer;
            _hwndOwner = hMainWnd;
            _forceDisplay = forceDisplay;
            _feedDlgTitle = Resources.NewsFeedTitle;
        }

        public override bool hasNewerUpdate()
        {
            DateTime pubDate;
            if (DateTime.TryParse(_rssItem.Pubdate, out pubDate))
            {
                // Any positive gap counts, even a few seconds, and an unparseable Pubdate never
                // counts as newer.
                if (pubDate.Subtract(_newsPublishDate).TotalDays > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void initialisePreferences()
        {
            getPreferenceValue<DateTime>(Settings.Default.LastNewsCheckDate, new DateTime(DateTime.MinValue.Ticks), out _lastCheck);
            // Without a stored failure, the fallback is MinDelayAfterFailedCheck days plus one
            // hour ago, which already passes the retry wait in DisplayFeed.
            getPreferenceValue<DateTime>(Settings.Default.LastFailedNewsCheckAttemptedDate, DateTime.Now.Subtract(new TimeSpan(Settings.Default.MinDelayAfterFailedCheck, 1, 0, 0)), out _lastAttemptedButFailed);
            getPreferenceValue<DateTime>(Settings.Default.NewsPublishDate, new DateTime(DateTime.MinValue.Ticks), out _newsPublishDate);
            // The news value names are used as they stand, without the 64-bit suffix that the
            // product-update feed adds.
            getPreferenceValue<bool>(Settings.Default.NewsFeed, Settings.Default.NewsFeedDefault, out _showNotification);
            getPreferenceValue(Settings.Default.FeedTimeOut, Settings.Default.FeedTimeOutDefault,
                               out _feedTimeOut, Settings.Default.MinFeedTimeOutValue,
                               Settings.Default.MaxFeedTimeOutValue);
            getPreferenceValue<string>(Settings.Default.RssUrlForNewsUpdate, Settings.Default.RssUrlForNewsUpdateDefault, out _rssUrl);
            getPreferenceValue(Settings.Default.NewsFeedFrequency, Settings.Default.NewsFeedFrequencyDefault,
                out _checkFrequency, Settings.Default.MinNewsFeedFrequency,
                Settings.Default.MaxNewsFeedFrequency);
        }

        protected override void updatePreferences()
        {
            String miBase = Settings.Default.TeltatroBase + @"\" + _miVersion;
            if (_hasNewFeed)
            {
                // The raw trimmed Pubdate is stored, so the next run's TryParse reads back the
                // same text the feed supplied.
                RegUtils.savePreference(miBase, Settings.Default.NewsPublishDate, _rssItem.Pubdate.Trim());
            }
            if (_isChecked)
            {
                RegUtils.savePreference(miBase, Settings.Default.LastNewsCheckDate, DateTime.Now.ToString());
            }
            if (_isAttemptedButFailed)
            {
                RegUtils.savePreference(miBase, Settings.Default.LastFailedNewsCheckAttemptedDate, DateTime.Now.ToString());
            }
        }
    }
}
