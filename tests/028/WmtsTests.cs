/*
 * Checks the WMTS client against a capabilities document assembled from small string builders and
 * served by a LocalServer on the loopback address. The server routes by path: /info answers
 * GetFeatureInfo, /broken gets an OWS exception report, and any other path gets the capabilities
 * with links back to the server's own port. The tests cover parsing and caching capabilities,
 * choosing KVP or RESTful mode, building tile URLs inside the matrix limits, picking a level, and
 * saving feature info, each into a folder from TsHost.TempDir.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using TeltaTro.MelsaNex.MiTileServer;
using TeltaTro.MelsaNex.MiWFS;
using Xunit;

namespace Tests.TileServer
{
    public class WmtsTests
    {
        /// <summary>
        /// Builds one ows:Get entry with an href and a GetEncoding constraint whose value is mode,
        /// such as KVP or RESTful.
        /// </summary>
        static string Get(string href, string mode) =>
            "<ows:Get xlink:href=\"" + href + "\"><ows:Constraint name=\"GetEncoding\"><ows:AllowedValues><ows:Value>" + mode + "</ows:Value></ows:AllowedValues></ows:Constraint></ows:Get>";

        static string Op(string name, string gets) =>
            "<ows:Operation name=\"" + name + "\"><ows:DCP><ows:HTTP>" + gets + "</ows:HTTP></ows:DCP></ows:Operation>";

        /// <summary>
        /// Matrix i is 1 &lt;&lt; i tiles wide and high, with 256-pixel tiles and one shared
        /// top-left corner; for i = 2 that gives MatrixWidth 4, which the first test checks on the
        /// last matrix.
        /// </summary>
        static string Matrix(int i, double scale) =>
            "<TileMatrix><ows:Identifier>" + i + "</ows:Identifier><ScaleDenominator>" + scale + "</ScaleDenominator>" +
            "<TopLeftCorner>-20037508.3427892 20037508.3427892</TopLeftCorner><TileWidth>256</TileWidth><TileHeight>256</TileHeight>" +
            "<MatrixWidth>" + (1 << i) + "</MatrixWidth><MatrixHeight>" + (1 << i) + "</MatrixHeight></TileMatrix>";

        /// <summary>
        /// Limits for matrix m allow rows r0 to r1 and columns c0 to c1, both inclusive; Limits(2,
        /// 1, 2, 2, 3) gives level 2 rows 1–2 and columns 2–3.
        /// </summary>
        static string Limits(int m, int r0, int r1, int c0, int c1) =>
            "<TileMatrixLimits><TileMatrix>" + m + "</TileMatrix><MinTileRow>" + r0 + "</MinTileRow><MaxTileRow>" + r1 +
            "</MaxTileRow><MinTileCol>" + c0 + "</MinTileCol><MaxTileCol>" + c1 + "</MaxTileCol></TileMatrixLimits>";

        /// <summary>
        /// The layer lists its default style second, one format and one info format more than the
        /// tests expect to keep, a time dimension defaulting to 2020, and limits only for matrices
        /// 1 and 2 of a three-matrix set, so matrix 0 lies outside the layer.
        /// </summary>
        static string Capabilities(string url) =>
            "<Capabilities xmlns=\"http://www.opengis.net/wmts/1.0\" xmlns:ows=\"http://www.opengis.net/ows/1.1\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.0.0\">" +
            "<ows:ServiceIdentification><ows:Title>Test tiles</ows:Title></ows:ServiceIdentification><ows:OperationsMetadata>" +
            Op("GetTile", Get(url + "wmts?", "KVP") + Get(url + "rest/", "RESTful")) + Op("GetFeatureInfo", Get(url + "info?", "KVP")) +
            "</ows:OperationsMetadata><Contents><Layer><ows:Title>Roads</ows:Title><ows:Identifier>roads</ows:Identifier>" +
            "<ows:BoundingBox crs=\"urn:ogc:def:crs:EPSG::4326\"><ows:LowerCorner>40 -10</ows:LowerCorner><ows:UpperCorner>60 30</ows:UpperCorner></ows:BoundingBox>" +
            "<Style><ows:Identifier>alt</ows:Identifier></Style><Style isDefault=\"true\"><ows:Identifier>default</ows:Identifier></Style>" +
            "<Format>image/jpegxr</Format><Format>image/png</Format><InfoFormat>text/plain</InfoFormat><InfoFormat>text/html</InfoFormat><InfoFormat>text/xml</InfoFormat>" +
            "<Dimension><ows:Identifier>time</ows:Identifier><Default>2020</Default><Value>2019</Value><Value>2020</Value></Dimension>" +
            "<TileMatrixSetLink><TileMatrixSet>g</TileMatrixSet><TileMatrixSetLimits>" + Limits(1, 0, 1, 1, 1) + Limits(2, 1, 2, 2, 3) +
            "</TileMatrixSetLimits></TileMatrixSetLink>" +
            "<ResourceURL format=\"image/png\" resourceType=\"tile\" template=\"" + url + "rest/roads/{Style}/{time}/{TileMatrixSet}/{TileMatrix}/{TileRow}/{TileCol}.png\"/>" +
            "</Layer><TileMatrixSet><ows:Identifier>g</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:EPSG::3857</ows:SupportedCRS>" +
            Matrix(0, 559082264.0287178) + Matrix(1, 279541132.0143589) + Matrix(2, 139770566.0071794) + "</TileMatrixSet></Contents></Capabilities>";

        const string Report = "<ExceptionReport xmlns=\"http://www.opengis.net/ows/1.1\"><Exception><ExceptionText>layer gone</ExceptionText></Exception></ExceptionReport>";

        /// <summary>
        /// The capabilities are rebuilt for each request with that request's port, so every href
        /// leads back to this server; an info request gets plain text only when it asks for
        /// text/plain.
        /// </summary>
        static LocalServer Serve() => new LocalServer(r =>
            r.Url.AbsolutePath == "/info" ? (r.QueryString["infoFormat"] == "text/plain" ? LocalServer.Reply("text/plain", "feature 7") : LocalServer.Reply("text/xml", Report))
            : r.Url.AbsolutePath == "/broken" ? LocalServer.Reply("text/xml", Report)
            : LocalServer.Reply("text/xml", Capabilities("http://127.0.0.1:" + r.Url.Port + "/")));

        static ServerInfo Server(string url) => new ServerInfo(url, "", "", "", 5, 5);

        [Fact]
        public void KvpAndRestCapabilitiesAreReadAndCached()
        {
            using (var server = Serve())
            {
                // One folder serves all three GetCapabilities calls, so the repeated call can be
                // answered from what the first one stored.
                var dir = TsHost.TempDir();
                var caps = WmtsCapabilities.GetCapabilities(Server(server.Url + "wmts"), null, dir, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off);
                Assert.Equal("/wmts?request=GetCapabilities&service=WMTS&version=1.0.0", server.Requests.Single());
                Assert.Equal("Test tiles", caps.ServiceTitle);
                Assert.Equal(WmtsCapabilities.WmtsServiceMode.Kvp, caps.GetTileServiceMode);
                Assert.Equal(server.Url + "wmts?", caps.KvpTileResourceForHttpGet);
                Assert.True(caps.IsGetFeatureInfoSupported);
                var layer = caps.LayerInfos.Single();
                // The style marked isDefault comes first although the document lists it second;
                // image/jpegxr and text/xml are expected to be left out of the lists below.
                Assert.Equal(new[] { "default", "alt" }, layer.Styles);
                Assert.Equal(new[] { "image/png" }, layer.Formats);
                Assert.Equal(new[] { "text/plain", "text/html" }, layer.InfoFormats);
                Assert.Equal(new[] { "2019", "2020" }, layer.DimensionInfos.Single().Values);
                Assert.Equal(2, layer.TileMatrixSetLinks.Single().TileMatrixLimits.Count());
                // EPSG:4326 lists latitude first: the extent is turned to x/y
                var extent = layer.Extents.Single();
                Assert.Equal("4326", extent.EpsgCode);
                Assert.Equal(-10, extent.Extent.LowerCorner.X);
                Assert.Equal(40, extent.Extent.LowerCorner.Y);
                var set = caps.TileMatrixSets.Single();
                Assert.Equal("3857", set.EpsgCode);
                Assert.Equal(4, set.Matrices.Last().MatrixWidth);
                Assert.Equal(-20037508.3427892, set.Matrices.First().TopLeftCorner.X);

                WmtsCapabilities.GetCapabilities(Server(server.Url + "wmts"), null, dir, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off);
                // Same URL and folder: the request count stays at one, so the second result came
                // from the folder.
                Assert.Single(server.Requests);

                // A URL naming the capabilities XML file is fetched unchanged, and the result is
                // in REST mode with the layer's ResourceURL template.
                var rest = WmtsCapabilities.GetCapabilities(Server(server.Url + "1.0.0/WMTSCapabilities.xml"), null, dir, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off);
                Assert.Equal("/1.0.0/WMTSCapabilities.xml", server.Requests.Last());
                Assert.Equal(WmtsCapabilities.WmtsServiceMode.Rest, rest.GetTileServiceMode);
                Assert.EndsWith("/{TileCol}.png", rest.LayerInfos.Single().ResourceUrls.Single().Template);

                // The /broken reply has status 200 but is an exception report; it is raised with
                // the report text in the message.
                var e = Assert.Throws<WfsCommunicate.WfsExceptionReportException>(() =>
                    WmtsCapabilities.GetCapabilities(Server(server.Url + "broken"), null, dir, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off));
                Assert.Contains("layer gone", e.Message);
            }

            // a server offering GetFeatureInfo in RESTful encoding only
            var restInfo = new WmtsCapabilities { GetFeatureInfoServiceMode = WmtsCapabilities.WmtsServiceMode.Kvp };
            // Parsed straight from text with no server; the preset Kvp mode is replaced by Rest
            // from the RESTful GetFeatureInfo entry.
            restInfo.ParseCapabilities(XDocument.Parse(Capabilities("http://127.0.0.1/")
                .Replace(Op("GetFeatureInfo", Get("http://127.0.0.1/info?", "KVP")), Op("GetFeatureInfo", Get("http://127.0.0.1/rest/", "RESTful")))));
            Assert.Equal(WmtsCapabilities.WmtsServiceMode.Rest, restInfo.GetFeatureInfoServiceMode);
        }

        /// <summary>
        /// The stored GetTile URL fixes layer roads, style default, set g and time=2019, with
        /// placeholders for matrix, row and column; ampersands are escaped because the URL sits
        /// inside XML.
        /// </summary>
        static WmtsInfo Layer(string url, string dir)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<TileServerInfo Type=\"wmts\"><CapabilitiesUrl>" + url + "wmts</CapabilitiesUrl><GetTilesUrl>" + url +
                "wmts?service=WMTS&amp;request=GetTile&amp;version=1.0.0&amp;layer=roads&amp;style=default&amp;format=image/png&amp;tileMatrixSet=g" +
                "&amp;tileMatrix={TileMatrix}&amp;TileRow={TileRow}&amp;TileCol={TileCol}&amp;time=2019</GetTilesUrl></TileServerInfo>");
            return (WmtsInfo)TileServerInfo.TileServerInfoFactory(IntPtr.Zero, null, doc, "wmts", "w", dir, new TsHost());
        }

        [Fact]
        public void TheTileForAPositionFollowsTheMatrixLimits()
        {
            using (var server = Serve())
            {
                var wmts = Layer(server.Url, TsHost.TempDir());
                Assert.Equal("roads", wmts.Layer);
                Assert.Equal("2019", wmts.PassThroughParams["time"]);
                // Matrix 0 has no limits entry, so the usable levels are 1 and 2.
                Assert.Equal(1, wmts.MinLevel);
                Assert.Equal(2, wmts.MaxLevel);
                // level 2 starts at row 1, column 2
                Assert.EndsWith("&tileMatrix=2&TileRow=1&TileCol=2&time=2019", wmts.GetUrl(2, 0, 0));
                // Row and column count from the limits' minimums: row 2 at level 2 would be row 1
                // + 2 = 3, past the maximum of 2; level 0 is below MinLevel. Both throw.
                Assert.Throws<WmtsException>(() => wmts.GetUrl(2, 2, 0));
                Assert.Throws<WmtsException>(() => wmts.GetUrl(0, 0, 0));

                // The two first-argument values fall on either side of the switch from level 1 to
                // level 2.
                Assert.True(wmts.UpdateTilesInfo(50000, 1, out int level, out var bounds, out var tile, out var matrix));
                Assert.Equal(1, level);
                Assert.True(wmts.UpdateTilesInfo(30000, 1, out level, out bounds, out tile, out matrix));
                Assert.Equal(2, level);
                // Width counts columns inside the limits, 3 − 2 + 1 = 2, not the matrix's 4. The
                // bounds start at the first allowed tile: level 2 tiles are 2 × 20037508.34 / 4 ≈
                // 10018754 wide, so column 2 starts at x = 0 and row 1 at y = 20037508.34 −
                // 10018754, half the top edge.
                Assert.Equal(2, matrix.Width);
                Assert.Equal(0, bounds.X, 3);
                Assert.Equal(20037508.3427892 / 2, bounds.Y, 3);

                // a new table: its tile URL built from the chosen layer (dimensions at their default)
                var created = (WmtsInfo)TileServerInfo.TileServerInfoFactoryByType("wmts", server.Url + "wmts", TsHost.TempDir(), new TsHost());
                created.Layer = "roads";
                created.TileMatrixSet = "g";
                created.Style = "default";
                created.ImageFormat = "image/png";
                created.GetTileUrl();
                Assert.Equal(server.Url + "wmts?&service=WMTS&request=GetTile&version=1.0.0&layer=roads&style=default&format=image/png" +
                             "&tileMatrixSet=g&tileMatrix={TileMatrix}&TileRow={TileRow}&TileCol={TileCol}&time=2020", created.TileServerUrl);
            }
        }

        [Fact]
        public void FeatureInfoIsSavedOrReportedAsHtml()
        {
            using (var server = Serve())
            {
                var dir = TsHost.TempDir();
                var wmts = Layer(server.Url, dir);
                string format = "text/plain";
                // The screen pixel (10, 20) goes out as i=10 and j=20, and the tile comes out as
                // row 1, column 3 within level 2's limits.
                Assert.True(WmtsFeatureInfo.GetFeatureInfo(dir + "fi.txt", wmts, 2, ref format, new System.Windows.Point(0.5, 1.2), new System.Drawing.Point(10, 20)));
                Assert.Equal("feature 7", File.ReadAllText(dir + "fi.txt"));
                Assert.Equal(WmtsFeatureInfo.EResultType.ResultTextFile, WmtsFeatureInfo.ResultType);
                Assert.EndsWith("request=getfeatureinfo&version=1.0.0&layer=roads&style=default&format=image/png&tileMatrixSet=g" +
                                "&tileMatrix=2&TileRow=1&TileCol=3&j=20&i=10&infoFormat=text/plain&time=2019", server.Requests.Last());

                format = "text/html";
                // The server answers text/html with an exception report: the call throws, yet the
                // report is still written to the output file, and the static ResultType becomes
                // ResultError.
                Assert.Throws<WfsCommunicate.WfsExceptionReportException>(() =>
                    WmtsFeatureInfo.GetFeatureInfo(dir + "fi.html", wmts, 2, ref format, new System.Windows.Point(0, 0), new System.Drawing.Point(1, 1)));
                Assert.Equal(WmtsFeatureInfo.EResultType.ResultError, WmtsFeatureInfo.ResultType);
                Assert.Contains("layer gone", File.ReadAllText(dir + "fi.html"));
            }
        }
    }
}
