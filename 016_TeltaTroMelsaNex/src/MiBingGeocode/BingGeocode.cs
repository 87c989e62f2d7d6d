/*
 * Geocodes free-text addresses through the Bing Maps REST Locations service and keeps parsed
 * results in a process-wide cache. GetLocation first looks up the address and current culture in
 * the static cache. On a miss it builds the request URL, sends it with HttpWebRequest (retrying
 * once after a proxy challenge), deserializes the JSON into the data contract classes and turns
 * each resource into a MiLocation. Fully parsed replies are cached, and GetHistoryRequests
 * searches that cache by prefix to suggest earlier addresses. Errors raised while requesting or
 * parsing come back through the out flag and ErrorMsg rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using mibase.Properties;
using TeltaTro.MelsaNex.Bing;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.MiBingGeocode
{
    /// <summary>
    /// Root of the JSON reply. DataContractJsonSerializer fills each property from the member named
    /// in its DataMember attribute and leaves absent members at their defaults.
    /// </summary>
    [DataContract]
    public class MiGeocodeResponse
    {
        [DataMember(Name = "copyright")]
        public string Copyright { get; set; }
        [DataMember(Name = "brandLogoUri")]
        public string BrandLogoUri { get; set; }
        [DataMember(Name = "statusCode")]
        public int StatusCode { get; set; }
        [DataMember(Name = "statusDescription")]
        public string StatusDescription { get; set; }
        [DataMember(Name = "authenticationResultCode")]
        public string AuthenticationResultCode { get; set; }
        [DataMember(Name = "errorDetails")]
        public string[] ErrorDetails { get; set; }
        [DataMember(Name = "traceId")]
        public string TraceId { get; set; }
        [DataMember(Name = "resourceSets")]
        public ResourceSet[] ResourceSets { get; set; }
    }

    [DataContract]
    public class ResourceSet
    {
        [DataMember(Name = "estimatedTotal")]
        public long EstimatedTotal { get; set; }
        [DataMember(Name = "resources")]
        public Location[] Resources { get; set; }
    }

    [DataContract]
    public class Point
    {
        [DataMember(Name = "coordinates")]
        public double[] Coordinates { get; set; }
    }

    [DataContract]
    public class BoundingBox
    {
        [DataMember(Name = "southLatitude")]
        public double SouthLatitude { get; set; }
        [DataMember(Name = "westLongitude")]
        public double WestLongitude { get; set; }
        [DataMember(Name = "northLatitude")]
        public double NorthLatitude { get; set; }
        [DataMember(Name = "eastLongitude")]
        public double EastLongitude { get; set; }
    }

    [DataContract]
    public class GeocodePoint : Point
    {
        [DataMember(Name = "calculationMethod")]
        public string CalculationMethod { get; set; }
        [DataMember(Name = "usageTypes")]
        public string[] UsageTypes { get; set; }
    }

    [DataContract(Namespace = "http://schemas.microsoft.com/search/local/ws/rest/v1")]
    public class Location
    {
        [DataMember(Name = "__type")]
        public string Type { get; set; }
        [DataMember(Name = "bbox")]
        public double[] BBox { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "point")]
        public Point Point { get; set; }
        [DataMember(Name = "entityType")]
        public string EntityType { get; set; }
        /// <summary>
        /// GetLocation reads only FormattedAddress from here. A resource without an address fails
        /// that read, and the failure ends the whole parse.
        /// </summary>
        [DataMember(Name = "address")]
        public Address Address { get; set; }
        [DataMember(Name = "confidence")]
        public string Confidence { get; set; }
        [DataMember(Name = "geocodePoints")]
        public GeocodePoint[] GeocodePoints { get; set; }
        [DataMember(Name = "matchCodes")]
        public string[] MatchCodes { get; set; }
    }


    [DataContract]
    public class Address
    {
        [DataMember(Name = "addressLine")]
        public string AddressLine { get; set; }
        [DataMember(Name = "adminDistrict")]
        public string AdminDistrict { get; set; }
        [DataMember(Name = "adminDistrict2")]
        public string AdminDistrict2 { get; set; }
        [DataMember(Name = "countryRegion")]
        public string CountryRegion { get; set; }
        [DataMember(Name = "formattedAddress")]
        public string FormattedAddress { get; set; }
        [DataMember(Name = "locality")]
        public string Locality { get; set; }
        [DataMember(Name = "postalCode")]
        public string PostalCode { get; set; }
    }

    public class BingGeocode
    {
        /// <summary>
        /// Sent as maxResults, so the service is asked for at most 20 locations per query.
        /// </summary>
        private const int _maximumResponseCount = 20;
        /// <summary>
        /// Caps the cache size. CreateWebRequest also multiplies the caller's timeouts by this
        /// value before they are used as millisecond settings.
        /// </summary>
        private const int _maximumCacheRequestCount = 1000;
        /// <summary>
        /// Static, so the cache is shared by every BingGeocode instance for the life of the
        /// process. Its values are the same collection instances that GetLocation returned.
        /// </summary>
        private static readonly SortedDictionary<RequestAddress, ObservableCollection<MiLocation>>
            _historyResult = new SortedDictionary<RequestAddress, ObservableCollection<MiLocation>>();

        /// <summary>
        /// A single shared list that GetHistoryRequests clears and refills, so each call changes
        /// the collection returned by earlier calls.
        /// </summary>
        private static readonly ObservableCollection<string>
            _candidateRequests = new ObservableCollection<string>();

        /// <summary>
        /// Set only on failure and not reset by a later success.
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Whether requests may be pipelined on the connection (a feature of the caller's licence).
        /// </summary>
        private readonly bool _isPipelined;

        public BingGeocode() : this(true)
        {
        }

        public BingGeocode(bool isPipelined)
        {
            _isPipelined = isPipelined;
        }

        /// <summary>
        /// Copies the results into a fresh BgViewInfo. The view's list is therefore separate from
        /// the cached collection, although the MiLocation objects are shared.
        /// </summary>
        public BgViewInfo GeocodeLocation(string address, long connTimeout, long sendTimeout, long receiveTimeout, out bool bSuccess)
        {
            var viewInfo = new BgViewInfo();
            foreach (var loc in GetLocation(address, connTimeout, sendTimeout, receiveTimeout, out bSuccess))
                viewInfo.Add(loc);
            return viewInfo;
        }

        /// <summary>
        /// Used only for the single retry after a 407 reply. It asks the default credential manager
        /// to authenticate for the request URI, then gives its credentials to the new request.
        /// </summary>
        private static void SetCredentialManager(string uri, HttpWebRequest webrequest)
        {
            var tmpUri = new Uri(uri);
            CredentialManager.DefaultCredentialManager.Authenticate(IntPtr.Zero, tmpUri, 30, 30, true, null);
            webrequest.PreAuthenticate = true;
            webrequest.Credentials = CredentialManager.DefaultCredentialManager.Credentials;
        }

        /// <summary>
        /// Uses the current culture name both as part of the cache key and as the culture sent to
        /// the service. A cache hit keeps bSuccess true and skips the network. For example,
        /// switching from en-US to fr-FR misses the cache and queries again.
        /// </summary>
        public ObservableCollection<MiLocation> GetLocation(string address, long connTimeout, long sendTimeout, long receiveTimeout, out bool bSuccess)
        {
            var lang = CultureInfo.CurrentCulture.Name;
            var locations = GetLocationFromCache(address, lang);
            bSuccess = true;
            if (locations == null)
                locations = GetLocation(address, lang, connTimeout, sendTimeout, receiveTimeout, out bSuccess);
            return locations;
        }

        /// <summary>
        /// Returns null on a miss, which is how GetLocation decides to query. A hit returns the
        /// stored collection itself.
        /// </summary>
        public ObservableCollection<MiLocation> GetLocationFromCache(string address, string lang)
        {
            var request = new RequestAddress(address, lang);
            ObservableCollection<MiLocation> locations;
            _historyResult.TryGetValue(request, out locations);
            return locations;
        }

        /// <summary>
        /// Example: a connTimeout of 30 becomes a Timeout of 30000 ms, and a combined send and
        /// receive timeout of 60 becomes a ReadWriteTimeout of 60000 ms.
        /// </summary>
        private HttpWebRequest CreateWebRequest(string uri, int timeout, int readWriteTimeOut)
        {
            var webrequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
            webrequest.Timeout = timeout * _maximumCacheRequestCount;
            webrequest.ReadWriteTimeout = readWriteTimeOut * _maximumCacheRequestCount;
            webrequest.Proxy = CredentialManager.DefaultCredentialManager.Proxy;
            webrequest.Pipelined = _isPipelined;
            return webrequest;
        }

        /// <summary>
        /// Errors during the request and parsing are caught. They set ErrorMsg and bSuccess to
        /// false, and whatever locations were collected so far are returned. The application
        /// setting "BingLocationsBaseUrl" points the request at another address.
        /// </summary>
        public ObservableCollection<MiLocation> GetLocation(string address, string lang, long connTimeout, long sendTimeout, long receiveTimeout, out bool bSuccess)
        {
            // Returned in every case, and cached only after a full parse. After an error it holds
            // whatever was added before the failure.
            var locationCollection = new ObservableCollection<MiLocation>();
            bSuccess = true;
            // The base address comes from the BingLocationsBaseUrl setting with trailing slashes
            // trimmed, so "/REST" is joined with exactly one slash. Without the setting, the
            // public service host is used.
            var stringBuilder = new StringBuilder((ConfigurationManager.AppSettings["BingLocationsBaseUrl"]?.TrimEnd('/') ?? "https://dev.virtualearth.net") + "/REST/v1/Locations?q=");
            // Escaping keeps reserved characters from breaking the query, so "New York, NY"
            // becomes New%20York%2C%20NY.
            stringBuilder.Append(Uri.EscapeDataString(address));
            stringBuilder.Append("&maxResults=");
            stringBuilder.Append(_maximumResponseCount);
            stringBuilder.Append("&culture=");
            stringBuilder.Append(lang);
            stringBuilder.Append("&key=");
            stringBuilder.Append(BingInfo.Key);
            try
            {
                // HttpWebRequest has a single ReadWriteTimeout, so the send and receive timeouts
                // are summed into it.
                var readWriteTimeOut = (int)(sendTimeout + receiveTimeout);

                var webrequest = CreateWebRequest(stringBuilder.ToString(), (int)connTimeout, readWriteTimeOut);
                HttpWebResponse response = null;
                try
                {
                    // GetResponse throws WebException for error statuses, so error replies arrive
                    // in the catch below.
                    response = webrequest.GetResponse() as HttpWebResponse;
                }
                catch (WebException e)
                {
                    // Only a 407 proxy challenge is retried, and only once, with a fresh request
                    // that carries credentials. A failed retry, and any other WebException, goes
                    // on to the outer catch.
                    var webresponse = e.Response as HttpWebResponse;
                    if (webresponse != null && webresponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        webresponse.Close();
                        webrequest = CreateWebRequest(stringBuilder.ToString(), (int)connTimeout, readWriteTimeOut);
                        SetCredentialManager(stringBuilder.ToString(), webrequest);
                        response = webrequest.GetResponse() as HttpWebResponse;
                    }
                    else
                        throw;
                }
                using (response)
                if (response != null)
                {
                    // Any status other than 200 that still gets here becomes an Exception, which
                    // the general catch turns into ErrorMsg.
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception(
                            string.Format(
                                "Server error (HTTP {0}: {1}).",
                                response.StatusCode,
                                response.StatusDescription));
                    var jsonStream = response.GetResponseStream();
                    if (jsonStream != null)
                    {
                        var serializer = new DataContractJsonSerializer(typeof(MiGeocodeResponse));
                        var geocodeResponse = serializer.ReadObject(jsonStream) as MiGeocodeResponse;
                        if (geocodeResponse != null)
                        {
                            // Only the first resource set is read. An empty ResourceSets array or
                            // a null field throws here or in the loop, which leaves bSuccess false
                            // and creates no cache entry.
                            var resourcesLength = geocodeResponse.ResourceSets[0].Resources.Length;
                            for (var i = 0; i < resourcesLength; i++)
                            {
                                var location = geocodeResponse.ResourceSets[0].Resources[i];
                                // Box values are read in pairs with Y first. Indices 1,0 give the
                                // south-west corner and 3,2 the north-east corner, so [10, 20, 30,
                                // 40] gives SouthWest (20, 10) and NorthEast (40, 30).
                                var bestView = new MiRectangle(new MiPoint(
                                                    location.BBox[1], location.BBox[0]), new MiPoint(
                                                     location.BBox[3], location.BBox[2]));
                                // The point is swapped the same way, so coordinates [47.6, -122.3]
                                // become X -122.3 and Y 47.6.
                                var loc = new MiLocation(location.Address.FormattedAddress, new MiPoint(location.Point.Coordinates[1], location.Point.Coordinates[0]), bestView);
                                locationCollection.Add(loc);
                            }

                            // Reached only after every resource has converted. The add is skipped
                            // when the cache already holds more than 1000 entries or already has
                            // this key, so an existing entry is never replaced.
                            var request = new RequestAddress(address, lang);
                            if (_historyResult.Count <= _maximumCacheRequestCount && !_historyResult.ContainsKey(request))
                                _historyResult.Add(request, locationCollection);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // A 401 reply is taken as a rejected key and reported as the InvalidBingKeyMessage
                // resource after two line breaks. Other web errors keep the exception message.
                using (var webresponse = ex.Response as HttpWebResponse)
                if (webresponse != null && webresponse.StatusCode == HttpStatusCode.Unauthorized)
                    ErrorMsg = Environment.NewLine + Environment.NewLine + Resources.InvalidBingKeyMessage;
                else
                    ErrorMsg = ex.Message;
                bSuccess = false;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                ErrorMsg = ex.Message;
            }
            return locationCollection;
        }

        /// <summary>
        /// Matches against the current culture, the same language GetLocation uses in its cache
        /// key.
        /// </summary>
        public ObservableCollection<string> GetHistoryRequests(string address)
        {
            return GetHistoryRequests(address, CultureInfo.CurrentCulture.Name);
        }

        public ObservableCollection<string> GetHistoryRequests(string address, string lang)
        {
            _candidateRequests.Clear();
            // A key matches when its language equals lang exactly and its address starts with the
            // text, ignoring case. Results come in the cache's ordinal order, and an empty prefix
            // returns every address cached for that language. Example: "par" returns "Paris"
            // before "park st".
            foreach (var request in _historyResult.Keys.Where(ra => ra.Lang.Equals(lang) && ra.Address.StartsWith(address, StringComparison.CurrentCultureIgnoreCase)))
            {
                _candidateRequests.Add(request.Address);
            }
            return _candidateRequests;
        }

        private class RequestAddress : IComparable<RequestAddress>
        {
            public RequestAddress(string address, string lang)
            {
                Address = address;
                Lang = lang;
            }

            public string Address { get; }

            public string Lang { get; private set; }

            /// <summary>
            /// SortedDictionary finds keys through this ordinal comparison of address, then language;
            /// Equals and GetHashCode are not consulted by it.
            /// </summary>
            int IComparable<RequestAddress>.CompareTo(RequestAddress request)
            {
                // The ordinal comparison makes cache keys case-sensitive. "Paris" and "paris" are
                // separate entries, yet GetHistoryRequests lists both for either prefix.
                int result = String.Compare(Address, request.Address, StringComparison.Ordinal);
                return result != 0 ? result : String.Compare(Lang, request.Lang, StringComparison.Ordinal);
            }

            /// <summary>
            /// Override the Object.Equals(object o) method.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is RequestAddress && this == (RequestAddress) obj;
            }

            /// <summary>
            /// Override the Object.GetHashCode() method.
            /// </summary>
            public override int GetHashCode()
            {
                // Hashes only the address, so keys that differ only in language share a hash,
                // which stays consistent with Equals.
                return Address == null ? 0 : Address.GetHashCode();
            }

            /// <summary>
            /// Override the == operator.
            /// </summary>
            public static bool operator ==(RequestAddress x, RequestAddress y)
            {
                // Two nulls are equal and a null never equals a non-null. Otherwise both address
                // and language must match with ordinal string equality.
                return null == x && null == y || null != x && null != y && x.Address == y.Address && x.Lang == y.Lang;
            }

            /// <summary>
            /// Override the != operator.
            /// </summary>
            public static bool operator !=(RequestAddress x, RequestAddress y)
            {
                return !(x == y);
            }
        }
    }
}
