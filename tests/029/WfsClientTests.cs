using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using TeltaTro.MelsaNex.MiWFS;
using Tests.Micm;
using Xunit;

namespace Tests.MiWfs
{
    public class WfsClientTests
    {
        /// <summary>
        /// Any non-zero handle works here; a zero handle makes the WfsCommunicate constructor
        /// throw, as the last error test shows.
        /// </summary>
        static readonly IntPtr Window = new IntPtr(1);
        static string Data(string name) => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "029", name));

        // Answers every request with the named file (its 127.0.0.1 links pointed at this server) and the given status.
        static LocalServer Serve(string file, int status = 200)
        {
            // The handler reads server.Url, which exists only once the constructor returns, so the
            // variable is declared first and captured; requests are sent only after it is
            // assigned.
            LocalServer server = null;
            server = new LocalServer((request, response) =>
            {
                // The status is set before the body is returned, so error statuses still carry the
                // file's text, which the exception-report tests rely on.
                response.StatusCode = status;
                return Data(file).Replace("http://127.0.0.1/", server.Url);
            });
            return server;
        }

        /// <summary>
        /// The base URL carries map=a plus request and version values; the expected URLs keep map=a
        /// and replace the rest with the capabilities query, and exactly one request may reach the
        /// server.
        /// </summary>
        static WfsCapabilitiesReader GetCapabilities(LocalServer server, string acceptVersions, string expectedQuery)
        {
            var request = new WfsCapabilitiesRequest(server.Url + "wfs?map=a&request=GetFeature&version=1.0.0", Window, acceptVersions, 5, 5);
            Assert.Equal(server.Url + "wfs?map=a&" + expectedQuery, request.GetUrl);
            var file = Path.GetTempFileName();
            request.WfsCommunicate.Get(file);
            Assert.Equal("/wfs?map=a&" + expectedQuery, server.Requests.Single().PathAndQuery);
            return new WfsCapabilitiesReader(file);
        }

        [Fact]
        public void GetCapabilities200ReadsFeatureTypesOperationsAndFormats()
        {
            using (var server = Serve("caps200.xml"))
            {
                // With no accepted versions given, the request offers 2.0.0, 1.1.0 and 1.0.0 in
                // ACCEPTVERSIONS, and a 2.0.0 reply is read.
                var caps = GetCapabilities(server, null, "SERVICE=WFS&REQUEST=GetCapabilities&ACCEPTVERSIONS=2.0.0,1.1.0,1.0.0");
                Assert.Equal(new Version(2, 0, 0), caps.Version);
                Assert.Equal("Roads service", caps.Title);
                Assert.Equal(500, caps.DefaultMaxFeatures);
                Assert.Equal(("Post", server.Url + "wfs/post"), (caps.GetFeatureMethod, caps.GetFeatureUrl));
                Assert.Equal(("Get", server.Url + "wfs/describe?"), (caps.DescribeFeatureTypeMethod, caps.DescribeFeatureTypeUrl));
                Assert.Equal(2, caps.FeatureTypeCount);
                // GetFeatureType takes an index (1 is the second type) or a name; an unknown name
                // gives null.
                Assert.Equal("app:rivers", caps.GetFeatureType(1).Name);
                var roads = caps.GetFeatureType("app:roads");
                Assert.Equal(("Roads", "urn:ogc:def:crs:EPSG::4326", "http://example.org/app"), (roads.Title, roads.DefaultSrs, roads.NamespaceUrl));
                Assert.Equal((-1.5, 52.25), (roads.Wgs84Bounds.X1, roads.Wgs84Bounds.Y2));
                Assert.Null(caps.GetFeatureType("app:lakes"));
                Assert.NotNull(caps.Filters);
            }
        }

        [Fact]
        public void GetCapabilities110AsksForOneVersionAndFallsBackToGet()
        {
            using (var server = Serve("caps110.xml"))
            {
                // A list naming 1.0.0 and 1.1.0 becomes a single VERSION=1.1.0 parameter instead
                // of ACCEPTVERSIONS.
                var caps = GetCapabilities(server, "1.0.0,1.1.0", "SERVICE=WFS&REQUEST=GetCapabilities&VERSION=1.1.0");
                Assert.Equal(new Version(1, 1, 0), caps.Version);
                Assert.Equal(100, caps.DefaultMaxFeatures);
                Assert.Equal(("Get", server.Url + "wfs11?"), (caps.GetFeatureMethod, caps.GetFeatureUrl));
                Assert.Equal("EPSG:27700", caps.GetFeatureType(0).DefaultSrs);
                // A 1.1.0 service is expected to support GML 3.1.1 and 2.1.2 but not 3.2.
                Assert.Equal(new[] { false, true, true }, new[] { caps.SupportsGml32, caps.SupportsGml311, caps.SupportsGml212 });
            }
        }

        [Fact]
        public void ACapabilitiesFileOpenForReadingElsewhereIsRead()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, Data("caps110.xml"));
            // File.OpenRead shares the file for reading only, so the reader succeeds only if it
            // opens the file without asking for write access.
            using (File.OpenRead(file))
            {
                Assert.Equal(new Version(1, 1, 0), new WfsCapabilitiesReader(file).Version);
            }
        }

        /// <summary>
        /// Exception reports are recognised by content, not status: a 200 and a 400 reply both
        /// raise WfsExceptionReportException with the report text.
        /// </summary>
        [Theory]
        [InlineData("exception.xml", 200, "Unknown feature type app:lakes")]
        [InlineData("service_exception.xml", 400, "Could not parse the filter")]
        public void AnExceptionReportIsRaisedWithItsTextWhateverTheStatus(string file, int status, string text)
        {
            using (var server = Serve(file, status))
            {
                var wfs = new WfsCommunicate(server.Url + "wfs", Window, 5, 5);
                var error = Assert.Throws<WfsCommunicate.WfsExceptionReportException>(() => wfs.Get(Path.GetTempFileName()));
                Assert.Equal(text, error.Message.Trim());
            }
        }

        [Fact]
        public void OtherServerErrorsAndBadAddressesComeOutAsCommunicateErrors()
        {
            using (var server = Serve("roads200.xml", 404))
            {
                // A 404 whose body is not an exception report becomes a WfsCommunicateException,
                // with the WebException and its response kept as the inner exception.
                var error = Assert.Throws<WfsCommunicate.WfsCommunicateException>(() => new WfsCommunicate(server.Url, Window, 5, 5).Get(Path.GetTempFileName()));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)((WebException)error.InnerException).Response).StatusCode);
            }
            // Both constructor checks fail before any request: an ftp address is rejected as a
            // URI, and a zero window handle as a communicate error.
            Assert.Throws<WfsCommunicate.WfsUriException>(() => new WfsCommunicate("ftp://127.0.0.1/wfs", Window, 5, 5));
            Assert.Throws<WfsCommunicate.WfsCommunicateException>(() => new WfsCommunicate("http://127.0.0.1/wfs", IntPtr.Zero, 5, 5));
        }

        /// <summary>
        /// Six columns, one for each typed value checked below; the slash-named column is read back
        /// under the same name.
        /// </summary>
        static Columns RoadColumns() => new Columns
        {
            ColumnFactory.CreateStringColumn("name", 40), ColumnFactory.CreateIntColumn("lanes"), ColumnFactory.CreateDoubleColumn("length"),
            ColumnFactory.CreateDateColumn("opened"), ColumnFactory.CreateBooleanColumn("toll"), ColumnFactory.CreateStringColumn("address/town", 20)
        };

        [Fact]
        public void GetFeatureByGetReadsEveryFeatureWithTypedValues()
        {
            using (var server = Serve("roads200.xml"))
            {
                var file = Path.GetTempFileName();
                new WfsCommunicate(server.Url + "wfs/get?typeNames=app:roads", Window, 5, 5).Get(file);
                var features = (GmlFeatureCollection)MiWfsClient.GetFeature(file, "app:roads", RoadColumns(), "http://example.org/app", null, new Version(2, 0, 0));
                // Rows are copied into arrays by ToList before the collection is disposed.
                var rows = features.Cast<Feature>().Select(f => new[] { f["name"], f["lanes"], f["length"], f["opened"], f["toll"], f["address/town"] }).ToList();
                features.Dispose();
                Assert.Equal(2, rows.Count);
                Assert.Equal(new object[] { "High Street", 2, 1250.5, (Date)new DateTime(1999, 5, 1), true, "Leeds" }, rows[0]);
                // The second road's lanes value comes back as DBNull.Value rather than a number,
                // 80.0 stays a double, and dates arrive as Date.
                Assert.Equal(new object[] { "Mill Lane", DBNull.Value, 80.0, (Date)new DateTime(2010, 11, 30), false, "York" }, rows[1]);
            }
        }

        [Fact]
        public void GetFeatureByPostSendsTheRequestFileAndReadsTheReply()
        {
            using (var server = Serve("roads110.xml"))
            {
                var postFile = Path.GetTempFileName();
                var file = Path.GetTempFileName();
                File.WriteAllText(postFile, "<wfs:GetFeature service=\"WFS\" version=\"1.1.0\"/>");
                // Post sends the request file's text as the body and writes the reply to file; the
                // request file is expected to be gone afterwards.
                new WfsCommunicate(null, server.Url + "wfs/post", Window, 5, 5).Post(postFile, file, false);
                Assert.Equal(("POST", "<wfs:GetFeature service=\"WFS\" version=\"1.1.0\"/>"), (server.Requests[0].Method, server.Requests[0].Body));
                Assert.False(File.Exists(postFile));

                // A SmallInt column turns lanes into a short, 4 here.
                var columns = new Columns { ColumnFactory.CreateStringColumn("name", 40), ColumnFactory.CreateSmallIntColumn("lanes") };
                var roads = MiWfsClient.GetFeature(file, "app:roads", columns, "http://example.org/app", null, new Version(1, 1, 0)).Cast<Feature>().ToList();
                Assert.Equal(("Station Road", (object)(short)4), (roads.Single()["name"], roads.Single()["lanes"]));
            }
        }

        // A geometry element on its own, with the GML namespace declared on it.
        static XmlReader Gml(string element, string content) =>
            XmlReader.Create(new StringReader("<gml:" + element + " xmlns:gml=\"http://www.opengis.net/gml\">" + content + "</gml:" + element + ">"));

        [Fact]
        public void AMultiPolygonWithANameAndANestedGeometryCollectionAreRead()
        {
            var cs = Tests.MiGeometry.FakeGeometryEngine.CoordSys;
            var ns = new WfsNamespaces(new Version(1, 1, 0));
            const string polygon = "<gml:Polygon><gml:exterior><gml:LinearRing><gml:posList>0 0 0 1 1 1 1 0 0 0</gml:posList></gml:LinearRing></gml:exterior></gml:Polygon>";

            // The parse runs on a task with a ten-second wait, so a parse that never returns fails
            // the test instead of hanging it; here the polygon member follows a gml:name element.
            var read = Task.Run(() => GmlReader.ParseMultiPolygon(Gml("MultiPolygon",
                "<gml:name>fields</gml:name><gml:polygonMember>" + polygon + "</gml:polygonMember>"), cs, 2, ns));
            Assert.True(read.Wait(10000));
            Assert.NotNull(read.Result);

            // The member is itself a GeometryCollection holding the polygon, one level of nesting.
            var collection = GmlReader.ParseMultiGeometry(Gml("MultiGeometry",
                "<gml:geometryMember><gml:GeometryCollection><gml:geometryMember>" + polygon + "</gml:geometryMember></gml:GeometryCollection></gml:geometryMember>"), cs, 2, ns);
            Assert.NotNull(collection);
        }
    }
}
