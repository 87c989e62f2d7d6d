using System;

namespace TeltaTro.MelsaNex.MIDisplayRssFeed
{
    /// <summary>
    /// Entry points for the host. Every exception is swallowed, and the result is false unless a
    /// popup was shown.
    /// </summary>
    public class DisplayFeeds
    {
        public static Boolean ShowProductUpdateDlg(Boolean forceDisplay,IntPtr hMainWnd, string miVer, int miVerFull)
        {
            Boolean displayFeed = false;

            try
            {
                DisplayRSSFeed displayManager = new DisplayProductUpdateRSSFeed(forceDisplay, miVer, miVerFull, hMainWnd);
                displayFeed = displayManager.DisplayFeed();
            }
            catch (Exception)
            {
            }

            return displayFeed;
        }


        public static Boolean ShowNewsDlg(Boolean forceDisplay, IntPtr hMainWnd, string miVer)
        {
            Boolean displayFeed = false;

            try
            {
                DisplayRSSFeed displayManager = new DisplayNewsRSSFeed(forceDisplay, miVer, hMainWnd);
                displayFeed = displayManager.DisplayFeed();
            }
            catch (Exception)
            {
            }

            return displayFeed;
        }

        /// <summary>
        /// The news alert as the application asks for it, with whether the user's licence has
        /// the territory option; the news feed offers no territory content, so the same news is
        /// shown either way.
        /// </summary>
        public static Boolean ShowNewsDlg(Boolean forceDisplay, IntPtr hMainWnd, string miVer, bool showTerritory)
        {
            return ShowNewsDlg(forceDisplay, hMainWnd, miVer);
        }
    }
}
