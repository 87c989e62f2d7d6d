/*
 * Runs one check of an RSS feed and decides whether to show it as an alert. In DisplayFeed, the
 * subclass first loads its registry settings; then the base class applies the notification switch
 * and waiting periods, fetches the feed, picks the item for the current language and asks the
 * subclass through hasNewerUpdate whether it is new before showing AlertNewRSSDialog. The flags
 * set along the way are what the subclass's updatePreferences persists at the end. A forced
 * display skips the switch, the waits and the empty-feed check, and reports errors in a message
 * box.
 */
using TeltaTro.MelsaNex.MIDisplayRssFeed.Properties;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.MIRssReader;
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;


namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    public abstract class DisplayRSSFeed
    {
        const string _engLang = "EN";

        protected int _feedTimeOut = Settings.Default.FeedTimeOutDefault;
        protected int _checkFrequency;
        protected DateTime _lastCheck;
        protected DateTime _lastAttemptedButFailed;
        protected String _miVersion = string.Empty;

        protected IntPtr _hwndOwner;
        protected bool _isChecked;
        protected bool _isAttemptedButFailed;
        protected bool _showNotification = true;
        protected bool _hasNewFeed;
        protected String _rssUrl = string.Empty;
        protected string _feedDlgTitle = string.Empty;
        protected bool _forceDisplay;
        protected RssFeed _rssFeed;
        protected RssItem _rssItem;

        public abstract void initialisePreferences();
        protected abstract void updatePreferences();
        public abstract bool hasNewerUpdate();
        
        public virtual bool DisplayFeed()
        {
            bool skipFeed, displayedFeed;
            skipFeed = displayedFeed = false;

            try
            {
                initialisePreferences();
                
                void checkResults()
                {
                    if (!_forceDisplay)
                    {
                        if (!_showNotification)
                        {
                            skipFeed = true;
                        }
                        if (!skipFeed)
                        {
                            // Days truncates, so with a frequency of 2 a check made 1 day 23 hours
                            // ago still skips. A _lastCheck left at DateTime.MinValue never causes
                            // a skip.
                            if ((DateTime.Now.Subtract(_lastCheck).Days < _checkFrequency) || //please wait for _frequency to check new version
                                (DateTime.Now.Subtract(_lastAttemptedButFailed).Days < Settings.Default.MinDelayAfterFailedCheck)) //please wait for failed attempt retry
                            {
                                skipFeed = true;
                            }
                        }
                    }
                }

                checkResults();

                if (!skipFeed)
                {
                    setupRSS(_rssUrl);

                    void checkData()
                    {

                        if (!_forceDisplay)
                        {
                            // Only an unforced check stops here on an empty feed.
                            if ((_rssFeed.Items == null) || (_rssFeed.Items.Count == 0))
                            {
                                skipFeed = true;
                            }
                        }
                    }
                    checkData();

                    if (!skipFeed)
                    {
                        // Marks a completed fetch, so updatePreferences records the check time
                        // even when nothing new is shown.
                        _isChecked = true;
                        // An item with a blank description is never counted as new, so its publish
                        // date is not stored.
                        if (hasNewerUpdate() && (_rssItem.Description != null &&
                                                _rssItem.Description.Trim().Length > 0))
                        {
                            _hasNewFeed = true;
                        }
                        void displayRssFeed()
                        {
                            if (_forceDisplay || _hasNewFeed)
                            {
                                // EnableVisualStyles runs before the balloon is created, because
                                // it affects only controls created after the call.
                                Application.EnableVisualStyles();
                                Application.DoEvents();
                                showFeedDlg();
                                displayedFeed = true;
                            }
                        }

                        displayRssFeed();
                    }
                }
            }

            catch (WebException)
            {
                // A failed run starts the MinDelayAfterFailedCheck wait for later unforced runs.
                _isAttemptedButFailed = true;
                if (_forceDisplay)
                {
                    MessageBox.Show(Resources.WebErrorDisplayingFeed, Resources.RssExceptionCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                
            }
            catch (Exception)
            {
                _isAttemptedButFailed = true;
                if (_forceDisplay)
                {
                    MessageBox.Show(Resources.ErrorDisplayingFeed, Resources.RssExceptionCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                
            }
            // This runs after both success and failure because it sits outside the try. An
            // exception thrown from it reaches the caller, where DisplayFeeds discards it.
            updatePreferences();
            return displayedFeed;
        }

        void getLangRegOfMipro(out String langReg)
        {
            // Culture names are upper-cased, so fr-FR becomes FR-FR, to match the upper-cased item
            // titles in setupRSS.
            String currentCulture = Thread.CurrentThread.CurrentCulture.Name.ToUpper();
            String currentUICulture = Thread.CurrentThread.CurrentUICulture.Name.ToUpper();
            langReg = currentCulture;
            if (GlobalEnvironmentVariableProcessor.IsEnglishMiPro())
            {
                // For an English build, any culture not starting with EN is replaced by EN, while
                // EN-GB stays as it is.
                if (currentCulture.IndexOf(_engLang) != 0)
                {
                    langReg = _engLang;
                }
            }

            else
                if (currentCulture.IndexOf(currentUICulture) != 0)
                {
                    // Otherwise the UI culture is used when the formatting culture does not start
                    // with it; DE-DE with a UI culture of FR-FR gives FR-FR.
                    langReg = currentUICulture;
               }
           
        }
        
        void setupRSS(String rssUrl)
        {
            // Any exception thrown while fetching is handled by the catch blocks in DisplayFeed.
            _rssFeed = RssReader.GetFeed(rssUrl, _hwndOwner, _feedTimeOut);

            // getting appropriate item based on their language
            String langReg;
            getLangRegOfMipro(out langReg);
            
            if (_rssFeed.Items.Count > 0)
            {
                for (int i = 0; i < _rssFeed.Items.Count; i++)
                {
                    // Takes the first item whose trimmed, upper-cased title is a prefix of the
                    // language code. With FR-CA and titles EN then FR, the FR item is chosen.
                    if (langReg.IndexOf(_rssFeed.Items[i].Title.Trim().ToUpper()) == 0)
                    {
                        _rssItem = _rssFeed.Items[i];
                        break;
                    }
                }
            }            
        }

        protected void showFeedDlg()
        {
            AlertNewRSSDialog feedDlg = new AlertNewRSSDialog(_feedDlgTitle, _rssItem, _rssFeed, _forceDisplay);
            feedDlg.ShowLoadAlert(_hwndOwner.ToInt32());
        }

        protected void getPreferenceValue(String valueName, int initialValue, out int value, int minValidValue, int maxValidValue)
        {
            getPreferenceValue<int>(valueName, initialValue, out value);
            // Out-of-range values fall back to the default, so with a range of 1 to 30 a stored 45
            // becomes initialValue.
            if (value > maxValidValue || value < minValidValue)
            {
                value = initialValue;
            }
        }

        protected void getPreferenceValue<T>(String valueName, T initialValue, out T value)
        {
            String miBase = Settings.Default.TeltatroBase + @"\" + _miVersion;
            String miBase64 = Settings.Default.TeltatroBase64 + @"\" + _miVersion;

            try
            {
                Object objValue = RegUtils.initializePreference(miBase, miBase64, valueName, initialValue);
                // Convert.ChangeType parses a stored date string with the current culture, and any
                // read or conversion error yields initialValue.
                value = (T)System.Convert.ChangeType(objValue, typeof(T));
            }
            catch (Exception )
            {
                value = initialValue;
            }   
        }
    }
}
