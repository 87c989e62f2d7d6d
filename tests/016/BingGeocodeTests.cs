/*
 * Runs the geocoder against a local fake Locations service reached through CredentialManager's
 * default proxy. FakeLocations swaps that proxy in when built and back when disposed. On its own
 * thread it answers each proxied request with the Status and Json chosen for the query text, and
 * it records every request line and answered URL. Tests that need plain http first call
 * PlainHttpDomain.Elsewhere, which reruns them inside a second AppDomain and returns true so the
 * outer copy stops. The last test skips that step and runs against the default https address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.IO;
using TeltaTro.MelsaNex.micm;
using TeltaTro.MelsaNex.MiBingGeocode;
using Xunit;

namespace Tests.BingGeocodeTests
{
    /// <summary>
    /// A local Locations service on 127.0.0.1, reached through CredentialManager's proxy: the code's
    /// dev.virtualearth.net requests arrive here with their full URL (Mono's HttpListener refuses
    /// such proxy requests for a 127.0.0.1 prefix, so this listens on a plain socket). It speaks no
    /// TLS: an https request's tunnel (CONNECT) is recorded and closed unanswered.
    /// </summary>
    public sealed class FakeLocations : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint once the
        /// listener has started.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly IWebProxy _oldProxy;
        /// <summary>
        /// Queries holds the URLs of answered requests and Requests every request line, tunnels
        /// included; the server thread fills both under a lock.
        /// </summary>
        public readonly List<Uri> Queries = new List<Uri>();
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// Both are keyed on the decoded q value, so a test can answer different addresses
        /// differently.
        /// </summary>
        public Func<string, int> Status = q => 200;
        public Func<string, string> Json = q => "{}";

        public FakeLocations()
        {
            _listener.Start();
            // A background thread does not keep the process alive after the tests.
            new Thread(Serve) { IsBackground = true }.Start();
            _oldProxy = CredentialManager.DefaultCredentialManager.Proxy;
            CredentialManager.DefaultCredentialManager.Proxy = new WebProxy("127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port);
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                // Stop in Dispose makes the blocked accept throw, which ends the loop.
                try { client = _listener.AcceptTcpClient(); } catch { return; }
                using (client)
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var line = reader.ReadLine();
                    // Headers are read and dropped up to the blank line; request bodies are never
                    // read.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    lock (Requests) Requests.Add(line);
                    // Leaving the using block closes the connection without a reply, so the
                    // client's tunnel fails.
                    if (line.StartsWith("CONNECT ")) continue;
                    // A proxied request line holds the method, the absolute URL and the version,
                    // so the second token is the URL.
                    var url = new Uri(line.Split(' ')[1]);
                    lock (Queries) Queries.Add(url);
                    // For "?q=1%20Main%20St&maxResults=20" the first piece is "?q=1%20Main%20St";
                    // dropping three characters leaves "1%20Main%20St", and unescaping gives "1
                    // Main St".
                    var q = Uri.UnescapeDataString(url.Query.Split('&')[0].Substring(3)); // ?q=... comes first
                    var body = Encoding.UTF8.GetBytes(Json(q));
                    // Content-Length counts the UTF-8 bytes, and Connection: close matches the
                    // single request served on each connection.
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + Status(q) + " X\r\nContent-Type: application/json\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            CredentialManager.DefaultCredentialManager.Proxy = _oldProxy;
            _listener.Stop();
        }
    }

    /// <summary>
    /// Runs a test of BingGeocodeTests in a domain whose .config points the Locations requests at
    /// plain http (setting BingLocationsBaseUrl), which the fake can answer; the code's default is
    /// https. A failure comes back as text: xunit's exceptions do not cross domains.
    /// </summary>
    public class PlainHttpDomain : MarshalByRefObject
    {
        /// <summary>
        /// The domain is created on first use and reused, so every rerun test shares one extra
        /// domain.
        /// </summary>
        private static PlainHttpDomain _instance;

        /// <summary>False inside the domain; elsewhere runs the test there and returns true.</summary>
        public static bool Elsewhere(string test)
        {
            // The friendly name given at creation below is how code inside that domain knows where
            // it is running.
            if (AppDomain.CurrentDomain.FriendlyName == "016 plain http") return false;
            if (_instance == null)
            {
                var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bing016.config");
                File.WriteAllText(config, "<configuration><appSettings><add key=\"BingLocationsBaseUrl\" value=\"http://dev.virtualearth.net\"/></appSettings></configuration>");
                var domain = AppDomain.CreateDomain("016 plain http", null,
                    new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                // The result is a proxy, since the class derives from MarshalByRefObject, so Run
                // executes inside the new domain.
                _instance = (PlainHttpDomain)domain.CreateInstanceAndUnwrap(typeof(PlainHttpDomain).Assembly.FullName, typeof(PlainHttpDomain).FullName);
            }
            _instance.Run(test);
            return true;
        }

        /// <summary>
        /// A null lease keeps the remote object alive for as long as its domain exists, so the
        /// cached proxy does not expire between tests.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        public void Run(string test)
        {
            // Reflection wraps the test's exception in TargetInvocationException, so the inner
            // exception's text is what gets rethrown.
            try { typeof(BingGeocodeTests).GetMethod(test).Invoke(new BingGeocodeTests(), null); }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
        }
    }

    /// <summary>The fake sets the process-wide default proxy, so these tests run alone.</summary>
    [CollectionDefinition("BingGeocode proxy", DisableParallelization = true)]
    public class ProxyCollection { }

    [Collection("BingGeocode proxy")]
    public class BingGeocodeTests
    {
        /// <summary>
        /// The bbox order is south, west, north, east, and point coordinates are latitude then
        /// longitude. The asserts below expect X to be longitude and Y latitude, and Name to come
        /// from formattedAddress rather than name.
        /// </summary>
        private const string TwoMatches = @"{""statusCode"":200,""resourceSets"":[{""estimatedTotal"":2,""resources"":[
 {""__type"":""Location:http://schemas.microsoft.com/search/local/ws/rest/v1"",""bbox"":[47.5,-122.4,47.7,-122.2],
  ""name"":""Main St, Springfield"",""point"":{""type"":""Point"",""coordinates"":[47.6,-122.3]},
  ""address"":{""formattedAddress"":""1 Main St, Springfield""}},
 {""__type"":""Location:http://schemas.microsoft.com/search/local/ws/rest/v1"",""bbox"":[10,20,11,21],
  ""name"":""Main St, Shelbyville"",""point"":{""type"":""Point"",""coordinates"":[10.5,20.5]},
  ""address"":{""formattedAddress"":""1 Main St, Shelbyville""}}]}]}";

        [Fact]
        public void FindsAnAddressThenServesItFromTheCache()
        {
            if (PlainHttpDomain.Elsewhere(nameof(FindsAnAddressThenServesItFromTheCache))) return;
            // Only the exact query text gets the two matches; any other query gets an empty
            // object.
            using (var server = new FakeLocations { Json = q => q == "1 Main St" ? TwoMatches : "{}" })
            {
                var geocode = new BingGeocode();
                bool ok;
                var view = geocode.GeocodeLocation("1 Main St", 5, 5, 5, out ok);

                Assert.True(ok, geocode.ErrorMsg);
                Assert.Equal(2, view.LocationCollection.Count);
                var first = view.LocationCollection[0];
                Assert.Equal("1 Main St, Springfield", first.Name);
                Assert.Equal(-122.3, first.Center.X);
                Assert.Equal(47.6, first.Center.Y);
                Assert.Equal(-122.4, first.BestView.SouthWest.X);
                Assert.Equal(47.5, first.BestView.SouthWest.Y);
                Assert.Equal(-122.2, first.BestView.NorthEast.X);
                Assert.Equal(47.7, first.BestView.NorthEast.Y);
                Assert.Single(server.Queries);
                Assert.Equal("http://dev.virtualearth.net/REST/v1/Locations", server.Queries[0].GetLeftPart(UriPartial.Path));
                Assert.Contains("maxResults=20", server.Queries[0].Query);

                // The same address again is served from the cache: the fake still has only one
                // query.
                var again = geocode.GetLocation("1 Main St", 5, 5, 5, out ok);
                Assert.True(ok);
                Assert.Equal(2, again.Count);
                Assert.Single(server.Queries);
                Assert.Null(geocode.GetLocationFromCache("1 Main St", "xx-XX")); // cached per language

                // A differently cased start of the address still finds it in the history.
                Assert.Contains("1 Main St", geocode.GetHistoryRequests("1 main"));
                Assert.DoesNotContain("1 Main St", geocode.GetHistoryRequests("2 "));
            }
        }

        [Fact]
        public void EachNewSearchGetsAnAnswer()
        {
            if (PlainHttpDomain.Elsewhere(nameof(EachNewSearchGetsAnAnswer))) return;
            using (var server = new FakeLocations { Json = q => @"{""statusCode"":200,""resourceSets"":[{""estimatedTotal"":0,""resources"":[]}]}" })
            {
                var geocode = new BingGeocode();
                bool ok = true;
                // The GUID makes each address new, so none can come from the cache; the loop stops
                // at the first failure.
                for (var i = 0; i < 3 && ok; i++)
                    geocode.GetLocation("street " + Guid.NewGuid(), "en-US", 2, 2, 2, out ok);
                Assert.True(ok, geocode.ErrorMsg);
                Assert.Equal(3, server.Queries.Count);
            }
        }

        [Fact]
        public void RejectedKeyGivesTheInvalidKeyMessage()
        {
            if (PlainHttpDomain.Elsewhere(nameof(RejectedKeyGivesTheInvalidKeyMessage))) return;
            // Every query is refused with 401, with "{}" as its body.
            using (new FakeLocations { Status = q => 401 })
            {
                var geocode = new BingGeocode();
                bool ok;
                var found = geocode.GetLocation("rejected key street", "en-US", 5, 5, 5, out ok);
                Assert.False(ok);
                Assert.Empty(found);
                Assert.Contains(mibase.Properties.Resources.InvalidBingKeyMessage, geocode.ErrorMsg);
                Assert.Null(geocode.GetLocationFromCache("rejected key street", "en-US"));
            }
        }

        [Fact]
        public void NoMatchGivesAnEmptyResult()
        {
            if (PlainHttpDomain.Elsewhere(nameof(NoMatchGivesAnEmptyResult))) return;
            // A result set with no resources counts as success.
            using (new FakeLocations { Json = q => @"{""statusCode"":200,""resourceSets"":[{""estimatedTotal"":0,""resources"":[]}]}" })
            {
                var geocode = new BingGeocode();
                bool ok;
                var found = geocode.GetLocation("nowhere at all", "en-US", 5, 5, 5, out ok);
                Assert.True(ok, geocode.ErrorMsg);
                Assert.Empty(found);
            }
        }

        [Fact]
        public void TheKeyAndAddressGoOnlyOverHttps()
        {
            // Without Elsewhere, this test runs in the current domain with the default https base.
            using (var server = new FakeLocations())
            {
                bool ok;
                new BingGeocode().GetLocation("1 Secret St", "en-US", 5, 5, 5, out ok);
                // The fake never answers a tunnel, so the lookup fails.
                Assert.False(ok);
                Assert.NotEmpty(server.Requests);
                // Every request is a tunnel to port 443, so no request line carrying the address
                // reached the proxy in plain text.
                Assert.All(server.Requests, r => Assert.StartsWith("CONNECT dev.virtualearth.net:443 ", r));
            }
        }
    }
}
