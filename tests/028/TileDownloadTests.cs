/*
 * Drives TileServerBuilder against LocalServer: tiles are requested, AllRequestsComplete is
 * awaited, and each TileDef is then checked for its exception, file name and stored bytes. Image
 * replies must land in the cache and not be fetched again. Text replies must become
 * TileServerLoadException and leave no file, for both level/row/column and WMTS sources.
 */
using System.Collections;
using System.IO;
using System.Xml;
using TeltaTro.MelsaNex.MiTileServer;
using Xunit;

namespace Tests.TileServer
{
    public class TileDownloadTests
    {
        static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };

        /// <summary>
        /// Builds a level/row/column config whose URL ends in {LEVEL}/{ROW}/{COL}, so
        /// TileDef(2,1,3) is requested as /2/1/3.
        /// </summary>
        static ITileServerInfo Server(string url, string dir, string type = "levelrowcolumn")
        {
            var doc = new XmlDocument();
            doc.LoadXml("<TileServerInfo Type=\"" + type + "\"><Url>" + url + "{LEVEL}/{ROW}/{COL}</Url><MaxLevel>5</MaxLevel><TileSize Height=\"256\"/></TileServerInfo>");
            return TileServerInfo.TileServerInfoFactory(System.IntPtr.Zero, null, doc, type, "cache", dir, new TsHost());
        }

        [Fact]
        public void ImageRepliesAreStoredInTheCache()
        {
            using (var server = new LocalServer(r => System.Tuple.Create(200, "image/png", Png)))
            {
                var dir = TsHost.TempDir();
                var tiles = new ArrayList { new TileDef(2, 1, 3), new TileDef(2, 2, 3) };
                var builder = new TileServerBuilder(Server(server.Url, dir), new TsHost());
                // RequestTiles and then AllRequestsComplete are called with the same list and
                // count; results are read only afterwards.
                Assert.True(builder.RequestTiles(tiles, 2));
                builder.AllRequestsComplete(tiles, 2);
                foreach (TileDef t in tiles)
                {
                    Assert.Null(t.Exception);
                    // The test expects .png names for these image/png replies, each holding
                    // exactly the served bytes.
                    Assert.EndsWith(".png", t.SFileName);
                    Assert.Equal(Png, File.ReadAllBytes(t.SFileName));
                }
                Assert.Contains("/2/1/3", server.Requests);

                // a cached tile is not asked for again
                var again = new ArrayList { new TileDef(2, 1, 3) };
                // A new builder over the same cache folder; the request count staying at 2 shows
                // the cached tile was not fetched again.
                var b2 = new TileServerBuilder(Server(server.Url, dir), new TsHost());
                b2.RequestTiles(again, 1);
                b2.AllRequestsComplete(again, 1);
                Assert.Equal(2, server.Requests.Count);
            }
        }

        [Fact]
        public void TextRepliesAreErrorsAndNotStored()
        {
            using (var server = new LocalServer(r => LocalServer.Reply("text/xml",
                "<ExceptionReport xmlns=\"http://www.opengis.net/ows/1.1\"><Exception><ExceptionText>no such tile</ExceptionText></Exception></ExceptionReport>")))
            {
                foreach (var type in new[] { "levelrowcolumn", "wmts" })
                {
                    var dir = TsHost.TempDir();
                    // The WMTS source is built directly, the other through the factory.
                    var ts = type == "wmts" ? new WmtsTiles(server.Url, dir) : Server(server.Url, dir);
                    var tiles = new ArrayList { new TileDef(1, 0, 0) };
                    var builder = new TileServerBuilder(ts, new TsHost());
                    builder.RequestTiles(tiles, 1);
                    builder.AllRequestsComplete(tiles, 1);
                    var t = (TileDef)tiles[0];
                    Assert.IsType<TileServerInfo.TileServerLoadException>(t.Exception);
                    // For WMTS the message carries the ExceptionText from the reply; for
                    // level/row/column it names the text/xml content type.
                    Assert.Contains(type == "wmts" ? "no such tile" : "text/xml", t.Exception.Message);
                    Assert.Empty(Directory.GetFiles(dir));
                }
            }
        }

        // A WMTS tile source as the builder sees it: type "wmts" and a plain level/row/column URL.
        class WmtsTiles : LevelRowColumnTileServerInfo
        {
            /// <summary>
            /// Hands a config typed wmts straight to the LevelRowColumnTileServerInfo constructor,
            /// so URLs are built as level/row/column while the type reads wmts.
            /// </summary>
            public WmtsTiles(string url, string dir) : base(null, Load(url), "cache", dir, new TsHost()) { }
            static XmlDocument Load(string url)
            {
                var doc = new XmlDocument();
                doc.LoadXml("<TileServerInfo Type=\"wmts\"><Url>" + url + "{LEVEL}/{ROW}/{COL}</Url><MaxLevel>5</MaxLevel><TileSize Height=\"256\"/></TileServerInfo>");
                return doc;
            }
        }
    }
}
