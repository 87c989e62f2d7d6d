/*
 * Tests Bing imagery metadata handling against a LocalServer that returns a fixed metadata
 * document and a four-byte logo. LocalBing sends the metadata request to that server. Its
 * constructor already fetches the metadata, so LocalBing.Server must be set before it runs. The
 * checks cover level limits, tile URL templates with rotating subdomains, attribution by zoom and
 * area, and the logo file. They also cover reuse of the cached metadata by a bing layer, the
 * BingMetadataBaseUrl setting read in a separate AppDomain, and a refused request.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using TeltaTro.MelsaNex.MiGeometry;
using TeltaTro.MelsaNex.MiTileServer;
using Xunit;

namespace Tests.TileServer
{
    public class BingTests
    {
        static readonly byte[] Logo = { 1, 2, 3, 4 };

        /// <summary>
        /// The ImageUrl template carries {subdomain}, {quadkey} and {culture}. The World provider
        /// covers the globe at zoom 1 to 9; the City provider covers only 50–51 N, 8–9 E at zoom 5
        /// to 19.
        /// </summary>
        static string Metadata(string url) =>
            "<Response xmlns=\"urn:test\"><StatusCode>200</StatusCode><ResourceSets><ResourceSet><Resources><ImageryMetadata>" +
            "<ImageUrl>" + url + "{subdomain}/a{quadkey}.jpeg?g=1&amp;n=z&amp;mkt={culture}</ImageUrl>" +
            "<ImageUrlSubdomains><string>t0</string><string>t1</string></ImageUrlSubdomains>" +
            "<ImageWidth>256</ImageWidth><ImageHeight>256</ImageHeight><ZoomMin>1</ZoomMin><ZoomMax>19</ZoomMax>" +
            "<ImageryProvider><Attribution>World</Attribution><CoverageArea><ZoomMin>1</ZoomMin><ZoomMax>9</ZoomMax>" +
            "<BoundingBox><SouthLatitude>-90</SouthLatitude><WestLongitude>-180</WestLongitude><NorthLatitude>90</NorthLatitude><EastLongitude>180</EastLongitude></BoundingBox></CoverageArea></ImageryProvider>" +
            "<ImageryProvider><Attribution>City</Attribution><CoverageArea><ZoomMin>5</ZoomMin><ZoomMax>19</ZoomMax>" +
            "<BoundingBox><SouthLatitude>50</SouthLatitude><WestLongitude>8</WestLongitude><NorthLatitude>51</NorthLatitude><EastLongitude>9</EastLongitude></BoundingBox></CoverageArea></ImageryProvider>" +
            "</ImageryMetadata></Resources></ResourceSet></ResourceSets><BrandLogoUri>" + url + "logo.png</BrandLogoUri></Response>";

        // Points the metadata request (built by the code) at the local server.
        class LocalBing : BingCapabilities
        {
            /// <summary>
            /// Static and shared by every LocalBing; each test sets it before constructing one.
            /// </summary>
            public static string Server;
            public LocalBing(string cache) : base(cache, BingTileServerInfo.TileType.Aerial) { }
            /// <summary>
            /// Keeps the path and query the base class builds but sends it to the local server with
            /// REST in front, so the request arrives as /REST/V1/Imagery/Metadata/Aerial?…
            /// </summary>
            protected override string _createUri => Server + "REST" + new Uri(base._createUri).PathAndQuery;
        }

        /// <summary>
        /// Any path ending in logo.png gets the logo bytes. Every other request gets the metadata,
        /// pointing back at this server's port, with the given status.
        /// </summary>
        static LocalServer Serve(int metadataStatus = 200) => new LocalServer(r =>
            r.Url.AbsolutePath.EndsWith("logo.png") ? Tuple.Create(200, "image/png", Logo)
            : LocalServer.Reply("text/xml", Metadata("http://127.0.0.1:" + r.Url.Port + "/"), metadataStatus));

        [Fact]
        public void MetadataIsFetchedCachedAndGivesTheTileUrls()
        {
            // The UI culture feeds both the culture= parameter of the request and the {culture}
            // part of the tile URLs.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            using (var server = Serve())
            {
                var dir = TsHost.TempDir();
                LocalBing.Server = server.Url;
                var caps = new LocalBing(dir + "BingAerial");
                // The constructor has already made the request, so Requests[0] can be checked
                // right after it.
                Assert.Contains("/REST/V1/Imagery/Metadata/Aerial?", server.Requests[0]);
                Assert.Contains("culture=en-US", server.Requests[0]);
                Assert.Equal(1, caps.MinLevel);
                Assert.Equal(19, caps.MaxLevel);
                Assert.Equal(256, caps.TileWidth);
                // Two reads in a row: the first uses subdomain t0 and the next t1, so the
                // subdomain rotates on each read.
                Assert.Equal(server.Url + "t0/a{quadkey}.jpeg?g=1&n=z&mkt=en-US", caps.TileServerUrl);
                Assert.StartsWith(server.Url + "t1/", caps.TileServerUrl);
                Assert.Equal(Logo, File.ReadAllBytes(caps.LogoFile));
                // The box lies inside the City area. At zoom 3 only World applies, at 6 both
                // apply, and at 12 only City applies because World stops at 9.
                Assert.Equal("World", caps.GetAttributionText(3, new DRect(8.5, 50.5, 8.6, 50.6)));
                Assert.Equal("World City", caps.GetAttributionText(6, new DRect(8.5, 50.5, 8.6, 50.6)));
                Assert.Equal("City", caps.GetAttributionText(12, new DRect(8.5, 50.5, 8.6, 50.6)));

                // a Bing layer reads the cached metadata (no second metadata request)
                var doc = new XmlDocument();
                doc.LoadXml("<TileServerInfo Type=\"bing\"><Url>http://h/a{QUADKEY}</Url></TileServerInfo>");
                // Built from XML with a{QUADKEY}; the layer takes its levels and URL from the
                // BingAerial metadata already cached in dir.
                var bing = TileServerInfo.TileServerInfoFactory(IntPtr.Zero, null, doc, "bing", "x", dir, new TsHost());
                // Quadkey digits come bit by bit from the top: digit = bit of 5 + 2 × bit of 2, so
                // 101 and 010 give 1,2,1. This layer starts again at t0, and its URL leaves out
                // the n=z parameter that TileServerUrl keeps.
                Assert.Equal(server.Url + "t0/a121.jpeg?g=1&mkt=en-US", bing.GetUrl(3, 5, 2));
                // The base filename reflects the last GetUrl call, so GetUrl has to come first.
                Assert.Equal(dir + "BingAerial\\a121.", bing.GetBaseFilename());
                Assert.Equal(19, bing.MaxLevel);
                Assert.DoesNotContain(server.Requests, r => r.Contains("Metadata") && r != server.Requests[0]);

                // road tiles only where the host allows them, else hybrid
                Directory.CreateDirectory(dir + "BingHybrid");
                // Hybrid metadata is written into its cache folder beforehand, so the road layer
                // can read it from there.
                File.WriteAllText(dir + "BingHybrid/BingCapabilities.xml", Metadata(server.Url));
                doc.LoadXml("<TileServerInfo Type=\"bing\"><Url>http://h/r{QUADKEY}</Url></TileServerInfo>");
                // With Roads false, an r{QUADKEY} layer uses the hybrid cache and the h prefix;
                // level 1, tile 0,0 gives quadkey 0.
                var road = TileServerInfo.TileServerInfoFactory(IntPtr.Zero, null, doc, "bing", "x", dir, new TsHost { Roads = false });
                road.GetUrl(1, 0, 0);
                Assert.Equal(dir + "BingHybrid\\h0.", road.GetBaseFilename());
            }
        }

        // Reads the metadata in a domain whose .config is the test's own, as the application's .config would be.
        public class ConfiguredDomain : MarshalByRefObject
        {
            /// <summary>
            /// Creates BingCapabilities directly, so the request goes wherever the domain's
            /// appSettings point. MarshalByRefObject lets the test call this through a proxy from
            /// the other domain.
            /// </summary>
            public string TileServerUrl(string cache) => new BingCapabilities(cache, BingTileServerInfo.TileType.Aerial).TileServerUrl;
        }

        [Fact]
        public void TheSettingPointsTheMetadataRequestAtAnotherServer()
        {
            using (var server = Serve())
            {
                var dir = TsHost.TempDir();
                File.WriteAllText(dir + "app.config", "<configuration><appSettings><add key=\"BingMetadataBaseUrl\" value=\"" + server.Url + "\"/></appSettings></configuration>");
                // ApplicationBase is the test's own folder so the test assembly loads there;
                // ConfigurationFile points the domain at the app.config just written.
                var domain = AppDomain.CreateDomain("Bing", null,
                    new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = dir + "app.config" });
                var reader = (ConfiguredDomain)domain.CreateInstanceAndUnwrap(typeof(ConfiguredDomain).Assembly.FullName, typeof(ConfiguredDomain).FullName);
                Assert.StartsWith(server.Url + "t0/", reader.TileServerUrl(dir + "BingAerial"));
                // BingMetadataBaseUrl replaces the base URL, so the request reaches the local
                // server with the same REST path.
                Assert.StartsWith("/REST/V1/Imagery/Metadata/Aerial?", server.Requests[0]);
            }
        }

        [Fact]
        public void RefusedMetadataRequestFailsTheLayer()
        {
            using (var server = Serve(401))
            {
                LocalBing.Server = server.Url;
                // Status 401 makes the constructor throw BingMetadataException, even though the
                // body is the usual metadata.
                Assert.Throws<BingCapabilities.BingMetadataException>(() => new LocalBing(TsHost.TempDir() + "BingAerial"));
            }
        }
    }
}
