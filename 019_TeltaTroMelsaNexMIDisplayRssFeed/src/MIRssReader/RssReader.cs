using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace TeltaTro.MelsaNex.MIRssReader
{
    /// <summary>
    /// One item of an RSS 2.0 channel. Pubdate keeps the text as the feed wrote it.
    /// </summary>
    public class RssItem
    {
        public string Title { get; set; }
        public string Pubdate { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
    }

    /// <summary>
    /// An RSS 2.0 channel: its title, link and items in feed order.
    /// </summary>
    public class RssFeed
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public List<RssItem> Items { get; } = new List<RssItem>();
    }

    /// <summary>
    /// Fetches an RSS 2.0 feed over HTTP and reads its channel. Network failures come out as
    /// WebException, a body that is not XML as XmlException.
    /// </summary>
    public static class RssReader
    {
        /// <param name="timeout">Seconds to wait for the answer.</param>
        public static RssFeed GetFeed(string url, IntPtr owner, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = request.ReadWriteTimeout = timeout * 1000;
            XmlDocument doc = new XmlDocument();
            using (WebResponse response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                doc.Load(stream);
            }

            XmlNode channel = doc.SelectSingleNode("/rss/channel");
            if (channel == null)
                throw new XmlException("No RSS channel in " + url);
            RssFeed feed = new RssFeed { Title = Text(channel, "title"), Link = Text(channel, "link") };
            foreach (XmlNode item in channel.SelectNodes("item"))
            {
                feed.Items.Add(new RssItem
                {
                    Title = Text(item, "title"),
                    Pubdate = Text(item, "pubDate"),
                    Description = Text(item, "description"),
                    Link = Text(item, "link")
                });
            }
            return feed;
        }

        static string Text(XmlNode parent, string name)
        {
            XmlNode node = parent.SelectSingleNode(name);
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
