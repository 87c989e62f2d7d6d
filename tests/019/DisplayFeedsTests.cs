/*
 * Drives DisplayFeeds' product-update and news checks against a local HTTP server serving fixed
 * RSS texts, with the feed URLs and check settings in a registry key named after a fresh version
 * string. xUnit makes a new instance for each test, so each test gets its own server, key and
 * request counter. Dispose closes any forms left open, stops the server and deletes the key. The
 * tests read back the values the feed code writes to that key and count server hits to show when a
 * fetch was skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.MIDisplayRssFeed;
using Xunit;

namespace Tests.RssFeeds
{
    /// <summary>
    /// A feed server on 127.0.0.1 answering from the test's own RSS texts, and a registry key of
    /// the test's own (the version part of the path) pointing the feed URLs at it.
    /// </summary>
    public class DisplayFeedsTests : IDisposable
    {
        /// <summary>
        /// The channel title 2310 is the version that is compared: a current version of 2310 gets
        /// no alert, while 2300 does.
        /// </summary>
        const string Product = "<rss version=\"2.0\"><channel><title>2310</title><link>http://127.0.0.1/feed</link>" +
            "<item><title>EN</title><pubDate>Tue, 01 Dec 2026 10:00:00 GMT</pubDate><description>Version 2310 is out.&lt;br&gt;Get it now.</description>" +
            "<link>http://127.0.0.1/get</link></item></channel></rss>";
        /// <summary>
        /// The German item is newer than the English one, so storing the English date shows the
        /// item was picked by language, not by date.
        /// </summary>
        const string News = "<rss version=\"2.0\"><channel><title>News</title><link>http://127.0.0.1/news</link>" +
            "<item><title>DE</title><pubDate>Wed, 02 Dec 2026 10:00:00 GMT</pubDate><description>Neuigkeiten</description></item>" +
            "<item><title>EN</title><pubDate>Mon, 30 Nov 2026 10:00:00 GMT</pubDate><description>News of the week</description></item></channel></rss>";

        readonly HttpListener _server = new HttpListener();
        readonly string _url;
        /// <summary>
        /// A unique version per instance keeps each test's registry key apart from the others.
        /// </summary>
        readonly string _version = "test" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// bad.xml is cut-off XML, and any path not listed here gets a 404.
        /// </summary>
        readonly Dictionary<string, string> _files = new Dictionary<string, string> { ["/product.xml"] = Product, ["/news.xml"] = News, ["/bad.xml"] = "<rss><channel>" };
        /// <summary>
        /// Incremented on the server thread with Interlocked and read by the asserts.
        /// </summary>
        int _requests;

        public DisplayFeedsTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _server.Prefixes.Add(_url);
            _server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            GlobalEnvironmentVariableProcessor.IsEnglishMiPro(true);
        }

        void Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext context;
                try { context = _server.GetContext(); } catch (Exception) { return; }
                Interlocked.Increment(ref _requests);
                string body;
                // Unknown paths get a 404 with an empty body, because body is null after a failed
                // TryGetValue.
                context.Response.StatusCode = _files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// CreateSubKey opens the key if it exists and creates it if it does not, so Set and Get
        /// work in any order.
        /// </summary>
        RegistryKey Key() => Registry.CurrentUser.CreateSubKey(@"Software\TeltaTro\MelsaNex\" + _version);

        void Set(string name, object value) { using (var key = Key()) key.SetValue(name, value); }

        object Get(string name) { using (var key = Key()) return key.GetValue(name); }

        public void Dispose()
        {
            // OpenForms is copied to a list first because closing a form removes it from that
            // collection.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            _server.Close();
            // Passing false means no exception is thrown if the key was never created.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\TeltaTro\MelsaNex\" + _version, false);
        }

        [Fact]
        public void ProductUpdateShownOnceForANewerVersionAndAgainWhenForced()
        {
            Set(DisplayProductUpdateRSSFeed.RssUrlForProductUpdate, _url + "product.xml");
            // A frequency of 0 makes every call fetch: the four calls below make four requests.
            Set(DisplayProductUpdateRSSFeed.ProductUpdateFrequency, 0);

            Assert.False(DisplayFeeds.ShowProductUpdateDlg(false, IntPtr.Zero, _version, 2310));   // the feed's version is not newer
            // No publish date is stored when the feed's version is not newer.
            Assert.Null(Get(DisplayProductUpdateRSSFeed.ProductUpdatePublishDate));

            // the start hands the desktop's handle as the main window's: the alert sits at the screen's bottom right
            Assert.True(DisplayFeeds.ShowProductUpdateDlg(false, new TeltaTro.Host.HostApplication().MainHwnd, _version, 2300));
            var alert = Application.OpenForms.OfType<AlertNewRSSDialog>().Single();
            var screen = Screen.PrimaryScreen.Bounds;
            Assert.True(screen.Contains(alert.Bounds), alert.Bounds + " lies off " + screen);
            // The alert sits 6 pixels from the right edge and 8 from the bottom. For a 1920×1080
            // screen and a 300×100 alert, that gives (1614, 972).
            Assert.Equal(new System.Drawing.Point(screen.Right - alert.Width - 6, screen.Bottom - alert.Height - 8), alert.Location);
            Assert.Equal("Tue, 01 Dec 2026 10:00:00 GMT", Get(DisplayProductUpdateRSSFeed.ProductUpdatePublishDate));
            Assert.NotNull(Get(DisplayProductUpdateRSSFeed.LastProductUpdateDate));

            // The stored publish date matches the feed, so no alert is shown, unless the first
            // argument forces it.
            Assert.False(DisplayFeeds.ShowProductUpdateDlg(false, IntPtr.Zero, _version, 2300));   // seen already
            Assert.True(DisplayFeeds.ShowProductUpdateDlg(true, IntPtr.Zero, _version, 2300));
            Assert.Equal(4, _requests);
        }

        [Fact]
        public void NewsInTheRunningLanguageShownOnceAndNotFetchedBeforeTheCheckIsDue()
        {
            Set("RssUrlForNewsUpdate", _url + "news.xml");
            Set("NewsFeedFrequency", 0);

            Assert.True(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version));
            // The stored date is the English item's, which comes from the language set in the
            // constructor.
            Assert.Equal("Mon, 30 Nov 2026 10:00:00 GMT", Get("NewsPublishDate"));
            Assert.False(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version));                  // old news

            Set("NewsFeedFrequency", 1);                                                            // checked today: wait a day
            Assert.False(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version));
            // Only the first two calls fetched; the third was skipped before any request.
            Assert.Equal(2, _requests);
        }

        [Fact]
        public void FailedFetchOrBadXmlShowsNothingStoresTheFailureAndWaitsBeforeTheNextTry()
        {
            Set(DisplayProductUpdateRSSFeed.RssUrlForProductUpdate, _url + "bad.xml");
            Assert.False(DisplayFeeds.ShowProductUpdateDlg(false, IntPtr.Zero, _version, 2300));
            // The XML parse failure is stored as a failed attempt.
            Assert.NotNull(Get(DisplayProductUpdateRSSFeed.LastFailedProductUpdateAttemptedDate));

            Set("RssUrlForNewsUpdate", _url + "missing.xml");
            Assert.False(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version));
            Assert.NotNull(Get("LastFailedNewsCheckAttemptedDate"));
            // After a failure, no successful check date is written.
            Assert.Null(Get("LastNewsCheckDate"));

            Set("RssUrlForNewsUpdate", _url + "news.xml");
            Assert.False(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version));                  // failed today: no new try yet
            // The third call made no request, even though the URL now points at a good feed.
            Assert.Equal(2, _requests);
        }

        // The notifications preferences dialog (006's NotificationsPreferencesController) saves what
        // the news alert then reads; the alert as Module1.ShowNewsDialog asks for it (territory option refused).
        [Fact]
        public void NotificationPreferencesSavedInTheDialogDecideWhetherNewsIsShown()
        {
            Set("RssUrlForNewsUpdate", _url + "news.xml");
            new TeltaTro.MelsaNex.MIDisplayRssFeed.Dialogs.NotificationsPreferences(_version) { ShowNews = false, NewsFrequency = 0 }.Save();
            Assert.False(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version, false));
            // With news turned off, no request is made at all.
            Assert.Equal(0, _requests);

            var preferences = new TeltaTro.MelsaNex.MIDisplayRssFeed.Dialogs.NotificationsPreferences(_version);
            // A new instance reads back what Save wrote under the same version key.
            Assert.False(preferences.ShowNews);
            Assert.Equal(0, preferences.NewsFrequency);
            preferences.ShowNews = true;
            preferences.Save();
            // Once ShowNews is saved as true, the same call fetches and shows the news.
            Assert.True(DisplayFeeds.ShowNewsDlg(false, IntPtr.Zero, _version, false));
        }
    }
}
