using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

using mibase.Properties;
using TeltaTro.MelsaNex.Bing;
using TeltaTro.MelsaNex.MiGeometry;
using TeltaTro.MelsaNex.micm;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Bing capabilities knows how to
    /// store and access cached Bing capabilities.
    /// </summary>
    public class BingCapabilities
    {
        #region Constants
        /// <summary>
        /// The {type}, {culture} and {key} tokens are filled in by _createUri before the request is
        /// made. The application setting "BingMetadataBaseUrl" points it at another address.
        /// </summary>
        private static string _baseUri => (ConfigurationManager.AppSettings["BingMetadataBaseUrl"]?.TrimEnd('/') ?? "https://dev.virtualearth.net") + "/REST/V1/Imagery/Metadata/{type}?&incl=ImageryProviders&uriScheme=https&output=xml&culture={culture}&key={key}";

        /// <summary>
        /// A file for storing the outputted Bing capabilities document. 
        /// </summary>
        private const string _bingCapabilitiesName = "BingCapabilities.xml";

        /// <summary>
        /// The default base name of the cached logo file.
        /// </summary>
        private const string _bingLogoName = "BingLogo";

        /// <summary>
        /// Placeholder tokens replaced in the metadata address and in the tile address returned by
        /// the service.
        /// </summary>
        private const string _strType = "{type}";
        private const string _strKey = "{key}";
        private const string _strSubdomain = "{subdomain}";
        private const string _strCulture = "{culture}";
        #endregion
        
        #region Class Fields/Properties
        /// <summary>
        /// The directory for the Bing Capabilities.xml file.
        /// </summary>
        private readonly string _cacheDirectory;

        private readonly BingTileServerInfo.TileType _tileType;

        /// <summary>
        /// A static time span of 1 day. If more data about the cached capabilities and logo data is needed than is already
        /// known, it will be fetched on demand when requested by the web. Using a day, the cached documents will be kept
        /// at least that long before being refreshed.
        /// </summary>
        private static readonly TimeSpan _allowedDuration = new TimeSpan(1, 0, 0, 0);

        /// <summary>
        /// Flag to indicate whether or not the capabilities document has been loaded.
        /// </summary>
        /// <remarks>
        /// If the cached file already exists and has not expired when the class is instantiated, it will be loaded
        /// then. Otherwise, it will not be loaded until requested.
        /// </remarks>
        private bool _capabilitiesLoaded;

        /// <summary>
        /// The upper limit of datetimes associated with the data in the capabilities document. As it is, it is the
        /// time that the Capabilities.xml file is last modified. If the cached file is replaced asychronously, which would
        /// change its modify time, the data in the document will be updated synchronously.
        /// </summary>
        private DateTime _loadDateTime;

        private readonly string _filename;

        private const int _timeoutSeconds = 5;
        /// <summary>
        /// The same limit, 5 s = 5000 ms, applies to the request and to reading the response.
        /// </summary>
        private const int _timeoutMillseconds = _timeoutSeconds * 1000;

        /// <summary>
        /// The minimum allowed tile server zoom level.
        /// </summary>
        private int _minLevel;

        /// <summary>
        /// The maximum allowed tile server zoom level.
        /// </summary>
        private int _maxLevel;

        /// <summary>
        /// Width of the tile...some tile server support tile sizes other than the standard 
        /// 256*256 (pixel) tile, so we must read this in (at least once).
        /// </summary>
        private int _tileWidth;

        /// <summary>
        /// Height of the tile...some tile server support tile sizes other than the standard 
        /// 256*256 (pixel) tile, so we must read this in (at least once).
        /// </summary>
        private int _tileHeight;

        /// <summary>
        /// An Url that is related to the Bing tile server. It is used to distinguish Bing url from TeltaTro or TerraService url.
        /// </summary>
        private string _tileServerUrl;

        /// <summary>
        /// The locally saved file name of the Bing logo.
        /// </summary>
        private string _logoFile;

        /// <summary>
        /// For GetTileServerUrl(), this will point to the next subdomain available.
        /// </summary>
        private int _currentSubdomainIndex;

        /// <summary>
        /// The list of all subdomains available with the fetched Bing Capabilities
        /// </summary>
        private List<string> _subdomains;

        /// <summary>
        /// A structure for keeping track of attribution data by coverage areas and zooms.
        /// </summary>
        private List<AttributionInfo> _attributionInfo;

        /// <summary>
        /// The last error message encountered while fetching or loading the capabilities.
        /// </summary>
        protected string _lastErrorMsg = "";

        #endregion
        #region Constructor
        /// <summary>
        /// Creates a Bing Capabilities base on cache and tile type.
        /// </summary>
        /// <param name="cache">
        /// The given cached directory to hold (or that holds) the Capabilities.xml and Logo.* files.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The cached path must not be null.
        /// </exception>
        /// <param name="type">
        /// The given tile type.
        /// </param>
        /// <exception cref="BingMetadataException">
        /// The capabilities document couldn't be accessed or is missing the expected data.
        /// </exception>
        public BingCapabilities(string cache, BingTileServerInfo.TileType type)
        {
            if (cache == null) throw new ArgumentNullException("cache");
            switch (type)
            {
                default:
                    throw new BingMetadataException(Resources.TS_Bing_Metadata_Tile_Type);

                case BingTileServerInfo.TileType.Road:
                case BingTileServerInfo.TileType.Aerial:
                case BingTileServerInfo.TileType.Hybrid:
                    _cacheDirectory = cache;
                    _tileType = type;
                    // A trailing backslash is added only when missing, so "C:\tmp\BingRoads" and
                    // "C:\tmp\BingRoads\" both give "C:\tmp\BingRoads\BingCapabilities.xml".
                    _filename = _cacheDirectory + (_cacheDirectory.EndsWith("\\") ? "" : "\\") + _bingCapabilitiesName;

                    // Loading eagerly means a missing key, network failure or bad document throws
                    // BingMetadataException from the constructor, not from a later property
                    // access.
                    GetCapabilities();
                    break;

            }
        }
        #endregion
        #region Class Methods/Properties

        private void GetCapabilities()
        {
            // Besides returning the expiry state, this check clears _capabilitiesLoaded when the
            // file on disk is newer than the loaded copy, so the branch below reloads it.
            if (_isMetadataOutOfDate)
            {
                // make sure to get rid of the last logo
                if (_logoFile != null && File.Exists(_logoFile))
                {
                    try
                    {
                        // The old logo is removed before refetching; a fresh unique name is chosen
                        // later, so a locked file only leaves an unused file behind.
                        File.Delete(_logoFile);
                    }
                    catch (IOException)
                    {
                        // nothing else to do, the logo will be replaced with a different name
                    }
                }
                // This indicates there is no Capabilities document, it doesn't exist, or it expired
                if (!GetCapabilitiesXml())
                {
                    throw new BingMetadataException(string.Format(Resources.TS_Bing_Metadata_Retrieval, _lastErrorMsg));
                }
            }
            else if (!_capabilitiesLoaded)
            {
                // Fields are cleared first so values from a previous document never mix with the
                // newly loaded ones.
                ResetBackingFields();
                LoadCapabilitiesDocument();
            }

            // do some validation
            if (_tileServerUrl == null) throw new BingMetadataException(Resources.TS_Bing_Metadata_Url);
            if (_subdomains == null) throw new BingMetadataException(Resources.TS_Bing_Metadata_Subdomains);
            if (_minLevel <= 0 || _maxLevel <= 0) throw new BingMetadataException(Resources.TS_Bing_Metadata_Levels);
            if (_tileWidth <= 0 || _tileHeight <= 0) throw new BingMetadataException(Resources.TS_Bing_Metadata_Tile_Size);
            if (_logoFile == null) throw new BingMetadataException(Resources.TS_Bing_Metadata_Logo);
        }

        /// <summary>
        /// Creates an Uri for the metadata.
        /// </summary>
        protected virtual string _createUri
        {
            get
            {
                var uri = _baseUri;
                switch (_tileType)
                {
                    case BingTileServerInfo.TileType.Road:
                        // Each tile type maps to a fixed imagery set name understood by the
                        // metadata service.
                        uri = uri.Replace(_strType, "RoadOnDemand"); // no "On Demand" and demand key gives you a Shaded Relief Road map
                        break;

                    case BingTileServerInfo.TileType.Aerial:
                        uri = uri.Replace(_strType, "Aerial");
                        break;

                    case BingTileServerInfo.TileType.Hybrid:
                        uri = uri.Replace(_strType, "AerialWithLabelsOnDemand"); // no "On Demand" and demand key gives you an aerial map with labels
                        break;
                }

                uri = uri.Replace(_strKey, BingInfo.Key);
                // CreateSpecificCulture turns a neutral UI culture into a specific one, for
                // example "fr" into "fr-FR", so the service gets a region-qualified name.
                var culture = CultureInfo.CreateSpecificCulture(Thread.CurrentThread.CurrentUICulture.Name);
                uri = uri.Replace(_strCulture, culture.Name);
                return uri;
            }
        }

        private void ErrorReset()
        {
            _lastErrorMsg = "";
        }

        /// <value>
        /// Indicate if the cached Capabilities document is out of date.
        /// </value>
        /// <returns>
        /// True if the document is out of date, false if not.
        /// </returns>
        /// <remarks>
        /// <para>
        /// If the document is out of date, loading will be necessary before members can be used.
        /// </para>
        /// </remarks>
        private bool _isMetadataOutOfDate
        {
            get
            {
                // assume the capabilities document is up to date (true)
                var bOutOfDate = false;

                ErrorReset();

                // if it doesn't exist (or it's been deleted, it's out of date)
                if (!File.Exists(_filename))
                {
                    bOutOfDate = true;
                }
                // if it's expired out (older than the allotted duration)
                else
                {
                    var dtLastModified = File.GetLastWriteTime(_filename);

                    // For example a file written 25 hours ago exceeds the one-day limit and is
                    // refetched; one written 23 hours ago is kept.
                    if (DateTime.Now - dtLastModified > _allowedDuration)
                    {
                        bOutOfDate = true;
                    }
                    // if it's newer than the last known load time for the document, 
                    // flag the document to be reloaded
                    else if (dtLastModified > _loadDateTime)
                    {
                        _capabilitiesLoaded = false;
                    }
                }

                return bOutOfDate;
            }

        }

        /// <summary>
        /// Fetches the Bing Capabilities Uri and puts the results into the capabilities document file.
        /// </summary>
        /// <returns>
        /// True if successful, false if not.
        /// </returns>
        private bool GetCapabilitiesDocument()
        {
            return FetchFromWeb(_createUri, _filename);
        }

        /// <summary>
        /// Exercises the entire Bing Capabilities chain of events, from fetching and validating to loading
        /// and persisting the contents.
        /// </summary>
        /// <returns>
        /// True if successfully fetched and loaded the Capabilities document. False if not.
        /// </returns>
        private bool GetCapabilitiesXml()
        {
            var bRes = false;
            try
            {
                ErrorReset();
                // Fields are reset before the fetch so a failure leaves them empty and the
                // validation in GetCapabilities reports it.
                ResetBackingFields();
                if (GetCapabilitiesDocument())
                {
                    LoadCapabilitiesDocument();
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure is turned into a false result with its message kept; GetCapabilities
                // then throws with that message.
                _lastErrorMsg = ex.Message;
            }
            return bRes;
        }

        /// <summary>
        /// Resets private backing fields
        /// </summary>
        private void ResetBackingFields()
        {
            _subdomains = null;
            _currentSubdomainIndex = 0;
            _tileServerUrl = null;
            _minLevel = 0;
            _maxLevel = 0;
            _tileWidth = 0;
            _tileHeight = 0;
            _logoFile = null;
            _attributionInfo = null;
        }

        /// <summary>
        /// Loads information from the Capabilities document
        /// </summary>
        private void LoadCapabilitiesDocument()
        {
            var xDocument = XDocument.Load(_filename);
            if (xDocument.Root != null)
            {
                var xNameSpaceAttribute = xDocument.Root.Attribute("xmlns");

                // When the root has no xmlns attribute the empty namespace is used, so element
                // lookups still match unqualified names.
                XNamespace ns = xNameSpaceAttribute == null ? string.Empty : xNameSpaceAttribute.Value;

                // First throws if StatusCode is absent; any status other than 200 is reported as a
                // metadata error with the code.
                var sCode = Convert.ToInt32(xDocument.Descendants(ns + "StatusCode").First().Value);
                if (sCode != 200)
                {
                    throw new BingMetadataException(string.Format(Resources.TS_Bing_Metadata_Error, sCode));
                }

                var metaData = xDocument.Descendants(ns + "ResourceSet").Select(node => node).First();

                try
                {
                    var imageUrl = metaData.Descendants(ns + "ImageUrl").First();
                    if (imageUrl != null)
                    {
                        _tileServerUrl = imageUrl.Value;
                    }
                }
                catch (Exception)
                {
                    throw new BingMetadataException(Resources.TS_Bing_Metadata_Url);
                }

                // see if a sub domain is needed
                if (!string.IsNullOrEmpty(_tileServerUrl) && _tileServerUrl.Contains(_strSubdomain))
                {
                    _subdomains = new List<string>();
                    // The list is created whenever the URL contains {subdomain}, so it is never
                    // null in that case even if no subdomains are listed.
                    var imageUrlSubdomains = metaData.Descendants(ns + "ImageUrlSubdomains").First();
                    if (imageUrlSubdomains != null)
                    {
                        _subdomains.AddRange(imageUrlSubdomains.Descendants().Select(node => node.Value));
                    }
                }
                // note that subdomains should NOT be null if _tileServerUrl contains the subdomain token. It may be empty

                var imageryMetadata = metaData.Descendants(ns + "ImageryMetadata").First();
                try
                {
                    _minLevel = ImageryMedadata(imageryMetadata, ns, "ZoomMin");
                    _maxLevel = ImageryMedadata(imageryMetadata, ns, "ZoomMax");
                }
                catch (Exception)
                {
                    throw new BingMetadataException(Resources.TS_Bing_Metadata_Levels);
                }

                try
                {
                    _tileWidth = ImageryMedadata(imageryMetadata, ns, "ImageWidth");
                    _tileHeight = ImageryMedadata(imageryMetadata, ns, "ImageHeight");
                }
                catch (Exception)
                {
                    throw new BingMetadataException(Resources.TS_Bing_Metadata_Tile_Size);
                }

                LoadAttributionInfo(imageryMetadata, ns);

                FetchLogoFile(xDocument, ns);
                _capabilitiesLoaded = true;
                // Recording the file's own write time, rather than the clock, keeps the next
                // freshness check from seeing the file as newer and reloading it again.
                _loadDateTime = File.GetLastWriteTime(_filename);    // match the file lastwritetime (avoid toggles)
            }
        }

        /// <summary>
        /// Fetches the logo file for Bing, if necessary.
        /// </summary>
        private void FetchLogoFile(XContainer xDocument, XNamespace ns)
        {
            if (_logoFile == null)
            {
                var brandLogoUri = Convert.ToString(xDocument.Descendants(ns + "BrandLogoUri").First().Value);
                var ext = Path.GetExtension(brandLogoUri);
                if (ext != null)
                {
                    // The name avoids existing files: "BingLogo.png" first, then "BingLogo0.png",
                    // "BingLogo1.png" and so on.
                    _logoFile = CreateUniqueFilename(_cacheDirectory + (_cacheDirectory.EndsWith("\\") ? "" : "\\"), _bingLogoName, ext);
                    if (!File.Exists(_logoFile) && !FetchFromWeb(brandLogoUri, _logoFile))
                    {
                        throw new BingMetadataException(Resources.TS_Bing_Metadata_Logo);
                    }
                }
            }
        }

        /// <summary>
        /// Create a unique filename given a base name and a given directory and file extension.
        /// </summary>
        /// <param name="directory">
        /// A directory in which to attempt a unique filename.
        /// </param>
        /// <param name="basename">
        /// The base part of the filename.
        /// </param>
        /// <param name="extension">
        /// The file extension, including the . that separates the base name and the extension.
        /// </param>
        /// <returns>
        /// A unique filename with respect to the given directory. This is generally useful only on certain, typically
        /// constrained file system, like FAT16.
        /// </returns>
        private static string CreateUniqueFilename(string directory, string basename, string extension)
        {
            // The counter is appended only after the plain name is taken, so the first numbered
            // name ends in 0.
            var iPostFixingCtr = 0;

            // start with the simple base name
            var outFilename = directory + basename + extension;

            // increment while the current unique filename still exists
            while (File.Exists(outFilename))
            {
                // increase the number appended to the filename
                outFilename = directory + basename + iPostFixingCtr + extension;
                iPostFixingCtr++;
            }

            return outFilename;
        }

        /// <summary>
        /// Make a web request for the given Uri and copies the resulting stream to an output file.
        /// </summary>
        /// <param name="uri">
        /// The given Uri from which to fetch data from the web.
        /// </param>
        /// <param name="outputFilename">
        /// The output file into which to transform the stream.
        /// </param>
        /// <returns>
        /// True if able to make a web request, fetch results and output it to a file, false if not.
        /// </returns>
        private bool FetchFromWeb(string uri, string outputFilename)
        {
            var bSuccessful = false;
            WebResponse response = null;
            Stream responseStream = null;
            FileStream outputStream = null;
            try
            {
                // The Bing handler never supplies credentials; access depends on the key in the
                // URL, not on network authentication.
                CredentialManager.DefaultCredentialManager.Authenticate(TileServerInfo._applicationHwnd, new Uri(uri), _timeoutSeconds, _timeoutSeconds, true, new BingAuthenticationHandler());
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.PreAuthenticate = true;
                request.Credentials = CredentialManager.DefaultCredentialManager.Credentials;
                request.Proxy = CredentialManager.DefaultCredentialManager.Proxy;

                request.Timeout = _timeoutMillseconds;
                request.ReadWriteTimeout = _timeoutMillseconds;

                response = request.GetResponse();

                responseStream = response.GetResponseStream();

                if (responseStream != null)
                {
                    if (!Directory.Exists(_cacheDirectory))
                    {
                        Directory.CreateDirectory(_cacheDirectory);
                    }

                    // File.Create replaces any existing file, so a new fetch overwrites the cached
                    // document in place.
                    outputStream = File.Create(outputFilename);
                    responseStream.CopyTo(outputStream);

                    bSuccessful = true;
                }
            }
            catch (WebException ex)
            {
                // see if this is an unauthorized situation coming from an incorrect Bing Key. If so, then return
                // some information about the problem to the user that they can act on
                var webResponse = ex.Response as HttpWebResponse;
                if (webResponse != null && webResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // An unauthorized reply with a user-entered key gets a message telling the
                    // user the key is invalid; with the built-in key the raw error is kept.
                    if (!BingInfo.Key.Equals(BingInfo.MiBingKey))
                    {
                        _lastErrorMsg = Environment.NewLine + Environment.NewLine + mibase.Properties.Resources.InvalidBingKeyMessage;
                    }
                    else
                    {
                        _lastErrorMsg = ex.Message;
                    }
                }
                else
                    _lastErrorMsg = ex.Message;
            }
            catch (Exception ex)
            {
                _lastErrorMsg = ex.Message;
            }
            finally
            {
                // Streams are closed in the finally block so a failed copy still releases the
                // output file and the connection.
                if (outputStream != null)
                {
                    outputStream.Close();
                    // A partly written file is removed so it is not taken as a current copy.
                    if (!bSuccessful)
                    {
                        try
                        {
                            File.Delete(outputFilename);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                if (responseStream != null)
                    responseStream.Close();
                if (response != null)
                    response.Close();
            }
            return bSuccessful;
        }

        /// <summary>
        /// Returns the value of the first direct child with the given name; throws when there is
        /// none or the block is null, which callers turn into a specific metadata error.
        /// </summary>
        private static int ImageryMedadata(XElement imageryMetadata, XNamespace ns, string nodeName)
        {
            if (imageryMetadata != null)
            {
                foreach (var node in imageryMetadata.Elements().Where(xElement => xElement.Name == ns + nodeName))
                {
                    return Convert.ToInt32(node.Value);
                }
            }
            throw new Exception();
        }

        private void LoadAttributionInfo(XContainer imageryMetadata, XNamespace ns)
        {
            _attributionInfo = new List<AttributionInfo>();

            // Providers without an Attribution element, and coverage areas missing zooms or any
            // box edge, are skipped rather than failing the load.
            var imageryProviders = imageryMetadata.Descendants(ns + "ImageryProvider").Select(imageryProvider => imageryProvider);
            foreach (var provider in imageryProviders)
            {
                var attributionXml = provider.Element(ns + "Attribution");
                if (attributionXml != null)
                {
                    var attribution = attributionXml.Value;
                    foreach (var coverageArea in provider.Descendants(ns + "CoverageArea"))
                    {
                        var zoomMinXml = coverageArea.Element(ns + "ZoomMin");
                        var zoomMaxXml = coverageArea.Element(ns + "ZoomMax");
                        var boundingBoxXml = coverageArea.Element(ns + "BoundingBox");
                        if (zoomMinXml != null && zoomMaxXml != null && boundingBoxXml != null)
                        {
                            var zoomMin = Convert.ToInt32(zoomMinXml.Value);
                            var zoomMax = Convert.ToInt32(zoomMaxXml.Value);

                            var southLatitudeXml = boundingBoxXml.Element(ns + "SouthLatitude");
                            var westLongitudeXml = boundingBoxXml.Element(ns + "WestLongitude");
                            var northLatitudeXml = boundingBoxXml.Element(ns + "NorthLatitude");
                            var eastLongitudeXml = boundingBoxXml.Element(ns + "EastLongitude");

                            if (eastLongitudeXml != null && westLongitudeXml != null && southLatitudeXml != null && northLatitudeXml != null)
                            {
                                var coverage = new DRect(
                                    double.Parse(westLongitudeXml.Value, CultureInfo.InvariantCulture),
                                    double.Parse(southLatitudeXml.Value, CultureInfo.InvariantCulture),
                                    double.Parse(eastLongitudeXml.Value, CultureInfo.InvariantCulture),
                                    double.Parse(northLatitudeXml.Value, CultureInfo.InvariantCulture));
                                // Sorting orders the corners so overlap tests work even if the box
                                // edges arrive swapped.
                                coverage.Sort();

                                _attributionInfo.Add(new AttributionInfo(attribution, zoomMin, zoomMax, coverage));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The minimum allowed tile server zoom level.
        /// </summary>
        public int MinLevel
        {
            get
            {
                GetCapabilities();
                return _minLevel;
            }
        }

        /// <summary>
        /// The maximum allowed tile server zoom level.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                GetCapabilities();
                return _maxLevel;
            }
        }

        /// <summary>
        /// Width of the tile...some tile server support tile sizes other than the standard 
        /// 256*256 (pixel) tile, so we must read this in (at least once).
        /// </summary>
        public int TileWidth
        {
            get
            {
                GetCapabilities();
                return _tileWidth;
            }
        }

        /// <summary>
        /// Height of the tile...some tile server support tile sizes other than the standard 
        /// 256*256 (pixel) tile, so we must read this in (at least once).
        /// </summary>
        public int TileHeight
        {
            get
            {
                GetCapabilities();
                return _tileHeight;
            }
        }

        /// <summary>
        /// An Url that is related to the Bing tile server. It is used to distinguish Bing url from TeltaTro or TerraService url.
        /// </summary>
        public string TileServerUrl
        {
            get
            {
                GetCapabilities();

                // The cached template keeps its tokens; only the returned copy has them replaced.
                var serverUrl = string.Copy(_tileServerUrl);
                if (serverUrl.Contains(_strSubdomain))
                    serverUrl = serverUrl.Replace(_strSubdomain, _nextSubdomain);

                var culture = CultureInfo.CreateSpecificCulture(Thread.CurrentThread.CurrentUICulture.Name);
                serverUrl = serverUrl.Replace(_strCulture, culture.Name);

                return serverUrl;
            }
        }

        /// <summary>
        /// The locally saved file name of the Bing logo.
        /// </summary>
        public string LogoFile
        {
            get
            {
                GetCapabilities();
                return _logoFile;
            }
        }

        /// <summary>
        /// Rotates through the subdomains
        /// </summary>
        private string _nextSubdomain
        {
            get
            {
                if (_subdomains.Any())
                {
                    // The index wraps to 0 after the last entry; with t0, t1, t2 successive calls
                    // give t0, t1, t2, t0.
                    if (_currentSubdomainIndex >= _subdomains.Count || _currentSubdomainIndex < 0)
                    {
                        _currentSubdomainIndex = 0;
                    }
                    return _subdomains[_currentSubdomainIndex++];
                }
                // An empty list replaces the token with nothing.
                return "";
            }
        }

        /// <summary>
        /// A structure for keeping track of attribution data by coverage areas and zooms.
        /// </summary>
        protected class AttributionInfo
        {
            /// <summary>
            /// The attribution text for a coverage area.
            /// </summary>
            public string Attribution { get; private set; }

            /// <summary>
            /// The minimum zoom for an attribution area for a coverage area.
            /// </summary>
            public int ZoomMin { get; private set; }

            /// <summary>
            /// The maximum zoom for an attribution area for a coverage area.
            /// </summary>
            public int ZoomMax { get; private set; }

            /// <summary>
            /// The geographic area for an attribution area. Note that these are stored in lat, lons (DD)
            /// so a conversion (or an overloaded DRect that understands DD). Note that these aren't the units
            /// used by the rest of the software, so that will have to be dealt with.
            /// </summary>
            public DRect CoverageDrect { get; private set; }

            /// <summary>
            /// Constructor for AttributionInfo.
            /// </summary>
            /// <param name="attribution">
            /// The text of the attribution for a coverage area.
            /// </param>
            /// <param name="zoomMin">
            /// The minimum zoom of the provider attribution.
            /// </param>
            /// <param name="zoomMax">
            /// The maximum zoom of the provider attribution.
            /// </param>
            /// <param name="coverageDrect">
            /// The bounding box as a DRect in MI units.
            /// </param>
            public AttributionInfo(string attribution, int zoomMin, int zoomMax, DRect coverageDrect)
            {
                Attribution = attribution;
                ZoomMin = zoomMin;
                ZoomMax = zoomMax;
                CoverageDrect = coverageDrect;
            }
        }

        /// <summary>
        /// Get the attribution text for this location.
        /// </summary>
        /// <param name="zoom">Zoom to check for attribution text</param>
        /// <param name="mbr">DRect to check for attribution text</param>
        /// <returns>
        /// The text, possibly empty, to be used in the aggregate attribution shown for any given zoom and any given area.
        /// Note that this returns all the attribution in a given area, which could look horrid at large zooms, where there
        /// may be several attirbution strings.
        /// </returns>
        public string GetAttributionText(int zoom, DRect mbr)
        {

            var sAttribution = "";

            // Both zoom limits are inclusive and an area counts when its box overlaps the
            // requested rectangle at all.
            IEnumerable<AttributionInfo> results = _attributionInfo.Where(attributionInfo => (zoom >= attributionInfo.ZoomMin) && (zoom <= attributionInfo.ZoomMax) && mbr.RectOverlapsRect(attributionInfo.CoverageDrect)).Select(attributionInfo => attributionInfo);
            foreach (AttributionInfo info in results)
            {
                // Matching attributions are joined with single spaces; no match gives an empty
                // string.
                if (!string.IsNullOrEmpty(sAttribution))
                    sAttribution += " ";
                sAttribution += info.Attribution;
            }
            return sAttribution;
        }

        /// <summary>
        /// Bing Metadata Exception...thrown when there's a problem retrieving or accessing the capabilities document.
        /// </summary>
        public class BingMetadataException : TileServerInfo.TileServerLoadException
        {
            /// <summary>
            /// Standard constructor accepting a message.
            /// </summary>
            /// <param name="message">Error or status message to be displayed</param>
            /// <returns>New BingMetadataException</returns>
            public BingMetadataException(string message)
                : base(message)
            {
            }
        }

        internal class BingAuthenticationHandler : IAuthenticationHandler
        {
            /// <summary>
            /// Authenticates Bing credentials
            /// </summary>
            /// <param name="parentWindow">Handle to the parent window for the credential authentication dialog</param>
            /// <param name="credentials">Credentials for web server</param>
            /// <returns>Result of authentication</returns>
            public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
            {
                return AuthenticationReturnCode.UserCancelledOperation;
            }

            /// <summary>
            /// Type of authentication, used by IAuthenticationQueueItem
            /// </summary>
            public string AuthType
            {
                get { return "Bing"; }
            }

            /// <summary>
            /// Set's Authentication header on request
            /// </summary>
            /// <param name="request">web requests</param>
            public void SetAuthentication(HttpWebRequest request)
            {
            }
        }
        #endregion
    }
}
