namespace TeltaTro.MelsaNex.MiTileServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using static TeltaTro.MelsaNex.MiWFS.WfsCapabilitiesReader;
    using static TeltaTro.MelsaNex.MiWFS.WfsCommunicate;

    /// <summary>
    /// Wmts capabilities class
    /// </summary>
    public class WmtsCapabilities
    {
        /// <summary>
        /// default version.
        /// </summary>
        private const string _defaultVersion = "1.0.0";

        /// <summary>
        /// Max file path length.
        /// </summary>
        private const int _maxFilePathLength = 259;

        /// <summary>
        /// deafult directory path lenth.
        /// </summary>
        private const int _maxDirectoryPathLength = 247;

        /// <summary>
        /// Time period in hours after which capabilites document is fetched from web.
        /// </summary>
        private const int _validityPeriodForFetchedDocumentInHours = 24;

        /// <summary>
        /// enum for wmts service mode.
        /// </summary>
        public enum WmtsServiceMode
        {
            /// <summary>
            /// Kvp is the default mode when the URL gives no sign of REST.
            /// </summary>
            Kvp = 0,
            Rest
        }

        /// <summary>
        /// enum for wmts coordinate modification setting.
        /// </summary>
        public enum WmtsOverrideCoordinateOrderSetting
        {
            /// <summary>
            /// Off applies the axis order the CRS demands; On keeps the document's order and undoes
            /// any earlier swap.
            /// </summary>
            Off = 0,
            On = 1
        }

        /// <summary>
        /// default service mode.
        /// </summary>
        private const WmtsServiceMode _defaultServiceMode = WmtsServiceMode.Kvp;

        /// <summary>
        /// default coordinate order modification setting.
        /// </summary>
        internal const WmtsOverrideCoordinateOrderSetting _defaultOverrideCoordinateOrderSetting = WmtsOverrideCoordinateOrderSetting.Off;

        /// <summary>
        /// Epsg code for WGS84 coordinate system.
        /// </summary>
        internal const int _epsgCodeForWgs84 = 4326;
        
        /// <summary>
        /// Capabilities parse errors
        /// </summary>
        public string CapabilitiesErrors { get; private set; }

        /// <summary>
        /// Gets / sets Capabilities ServiceMode
        /// </summary>
        public WmtsServiceMode CapabilitiesServiceMode { get; set; }

        /// <summary>
        /// Gets / sets GetTileServiceMode
        /// </summary>
        public WmtsServiceMode GetTileServiceMode { get; set; }

        /// <summary>
        /// Gets / sets GetFeatureInfoServiceMode
        /// </summary>
        public WmtsServiceMode GetFeatureInfoServiceMode { get; set; }

        /// <summary>
        /// Gets/ Sets Server Details
        /// </summary>
        public ServerInfo ServerDetailsInfo { get; set; }

        /// <summary>
        /// Gets Capabilities Url
        /// </summary>
        public string CapabilitiesUrl { get; private set; }

        /// <summary>
        /// Gets Service Title
        /// </summary>
        public string ServiceTitle { get; private set; }

        /// <summary>
        /// Gets Service Abstract
        /// </summary>
        public string ServiceAbstract { get; private set; }

        /// <summary>
        /// Gets Layer Infos
        /// </summary>
        public IEnumerable<WmtsLayerInfo> LayerInfos { get; private set; }

        /// <summary>
        /// Gets KvpTileResourceForHttpGet
        /// </summary>
        public string KvpTileResourceForHttpGet { get; private set; }

        /// <summary>
        /// Gets KvpFeatureInfoResourceForHttpGet
        /// </summary>
        public string KvpFeatureInfoResourceForHttpGet { get; private set; }

        /// <summary>
        /// Gets WmtsVersion
        /// </summary>
        public Version WmtsVersion { get; private set; }

        /// <summary>
        /// Gets TileMatrixSet Infos
        /// </summary>
        public IEnumerable<TileMatrixSetInfo> TileMatrixSets { get; private set; }

        /// <summary>
        /// Gets IsGetFeatureInfoSupported
        /// </summary>
        public bool IsGetFeatureInfoSupported { get; private set; }

        /// <summary>
        /// Gets last error message
        /// </summary>
        /// <returns>last error message</returns>
        public string GetLastErrorMessage()
        {
            if (string.IsNullOrEmpty(this.CapabilitiesErrors))
            {
                return this.CapabilitiesErrors;
            }

            // This returns the text from the last newline onward, including the newline, or the
            // whole string when no newline exists. Null or empty is returned as it is.
            return this.CapabilitiesErrors.Substring(Math.Max(0, this.CapabilitiesErrors.LastIndexOf(Environment.NewLine, StringComparison.InvariantCulture)));
        }

        /// <summary>
        /// Gets the service mode from the url.
        /// </summary>
        /// <param name="uriStr">string containing the uri.</param>
        /// <returns>Returns the service mode of the url.</returns>
        public static WmtsServiceMode GetServiceModeFromUrl(string uriStr)
        {
            WmtsServiceMode serviceMode = WmtsServiceMode.Kvp;

            try
            {
                // Only absolute, well-formed URIs are accepted. A relative or malformed string
                // raises WmtsException instead of quietly falling back to Kvp.
                if (!Uri.IsWellFormedUriString(uriStr, UriKind.Absolute))
                {
                    throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
                }

                serviceMode = (uriStr.Trim().EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase) && !uriStr.Contains("?")) ? WmtsServiceMode.Rest : WmtsServiceMode.Kvp;
            }
            catch (WmtsException)
            {
                // WmtsException is rethrown so that the malformed-URI case reaches the caller. Any
                // other exception leaves the Kvp default in place.
                throw;
            }
            catch (Exception)
            {
                // For any other exception the default value is returned, 
                // in case there is an error while fetching the service mode
            }

            return serviceMode;
        }

        /// <summary>
        /// Gets the capabilities.
        /// </summary>
        /// <param name="serverInfo">Server info</param>
        /// <param name="requestedVersion">string containing the accepted version.</param>
        /// <param name="cacheDirectory">string containing the cacheDirectory.</param>
        /// <param name="overrideCoordinateOrder">overrideCoordinateOrder setting.</param>
        /// <returns>
        /// Wmts Capabilities if success or  null
        /// If the the version in the xml is more recent than the accepted version the capabilities object will still be returned.
        /// Please note that exceptions are also thrown.
        /// </returns>
        public static WmtsCapabilities GetCapabilities(ServerInfo serverInfo, string requestedVersion, string cacheDirectory, WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder)
        {
            var serviceModeFromUrl = GetServiceModeFromUrl(serverInfo.ServerUri.AbsoluteUri);
            // This overload uses the mode derived from the URL three times: for fetching
            // capabilities, as the preferred GetTile mode and as the preferred GetFeatureInfo
            // mode.
            return GetCapabilities(serverInfo, serviceModeFromUrl, requestedVersion, cacheDirectory, overrideCoordinateOrder, serviceModeFromUrl, serviceModeFromUrl);
        }
        
        /// <summary>
        /// Gets the capabilities.
        /// </summary>
        /// <param name="serverInfo">Server info</param>
        /// <param name="serviceMode">enum specifying the service mode.</param>
        /// <param name="requestedVersion">string containing the accepted version.</param>
        /// <param name="cacheDirectory">string containing the cacheDirectory.</param>
        /// <param name="overrideCoordinateOrder">overrideCoordinateOrder setting.</param>
        /// <param name="preferredGetTileServiceMode">preferred get tile service mode.</param>
        /// <param name="preferredGetFeatureInfoServiceMode">preferred get feature info service mode.</param>
        /// <returns>
        /// Wmts Capabilities if success or  null
        /// If the the version in the xml is more recent than the accepted version the capabilities object will still be returned.
        /// Please note that exceptions are also thrown.
        /// </returns>
        public static WmtsCapabilities GetCapabilities(ServerInfo serverInfo, WmtsServiceMode serviceMode, string requestedVersion, string cacheDirectory, WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder, WmtsServiceMode preferredGetTileServiceMode, WmtsServiceMode preferredGetFeatureInfoServiceMode)
        {
            WmtsCapabilities wmtsCapabilities = null;

            // Without a server URI there is nothing to fetch or name a cache file after, so this
            // check happens before any object is built.
            if (serverInfo?.ServerUri == null)
            {
                throw new WmtsException(Resources.WMTS_ImproperWMTSDetails);
            }

            try
            {
                if (string.IsNullOrEmpty(cacheDirectory))
                {
                    throw new WmtsException(Resources.WMTS_CacheDirectoryError);
                }

                wmtsCapabilities = new WmtsCapabilities() 
                {
                    CapabilitiesServiceMode = serviceMode,
                    GetTileServiceMode = preferredGetTileServiceMode,
                    GetFeatureInfoServiceMode = preferredGetFeatureInfoServiceMode,
                    ServerDetailsInfo = serverInfo
                };

                Version tempVersion;
                // A missing or unparsable requested version falls back to 1.0.0. ParseCapabilities
                // later replaces it with the version attribute on the document root, when that
                // attribute is present.
                wmtsCapabilities.WmtsVersion = !string.IsNullOrWhiteSpace(requestedVersion) && Version.TryParse(requestedVersion, out tempVersion)
                        ? tempVersion
                        : new Version(_defaultVersion);                
                // Parsing must finish before the axis override runs, because the override walks
                // TileMatrixSets and LayerInfos that only exist after parsing.
                wmtsCapabilities.GetCapabilities(cacheDirectory);
                wmtsCapabilities.OverrideCoordinateOrder(overrideCoordinateOrder);
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (WfsExceptionReportException)
            {
                throw;
            }
            catch (WfsCommunicateException WfsCommunicate)
            {
                // The communication exception is rewrapped with the original as its inner
                // exception, so callers see a new instance that still carries the first failure.
                throw new WfsCommunicateException(WfsCommunicate.Message, WfsCommunicate);
            }
            catch (WfsCapabilitiesReadException)
            {
                throw;
            }
            catch (Exception)
            {
                // anticipated exception
            }

            // The result is null only when an exception is thrown before the object is
            // constructed.
            return wmtsCapabilities;
        }

        /// <summary>
        /// Gets wmts capabilities.
        /// </summary>
        /// <param name="cacheDirectory">Directory which is used to cache the capabilities</param>
        private void GetCapabilities(string cacheDirectory)
        {
            try
            {
                if (string.IsNullOrEmpty(cacheDirectory))
                {
                    throw new WmtsException(Resources.WMTS_CacheDirectoryError);
                }

                // In KVP mode the URL is completed with request, service and version parameters
                // before it is used to name the cache file.
                this.CapabilitiesUrl = this.ServerDetailsInfo.ServerUri.AbsoluteUri;

                if (this.CapabilitiesServiceMode == WmtsServiceMode.Kvp)
                {
                    // These checks are case-sensitive substring tests on the "&name" form. Each
                    // parameter is appended only when that exact text is absent.
                    if (!this.CapabilitiesUrl.Contains("&request=GetCapabilities"))
                    {
                        this.CapabilitiesUrl = WmtsUtilities.CreateKvpUrl(this.CapabilitiesUrl, "request=GetCapabilities");
                    }

                    if (!this.CapabilitiesUrl.Contains("&service=WMTS"))
                    {
                        this.CapabilitiesUrl = WmtsUtilities.CreateKvpUrl(this.CapabilitiesUrl, "service=WMTS");
                    }

                    if (!this.CapabilitiesUrl.Contains("&version"))
                    {
                        // The version comes from WmtsVersion, which is either the requested
                        // version or 1.0.0 at this point.
                        this.CapabilitiesUrl = WmtsUtilities.CreateKvpUrl(this.CapabilitiesUrl, string.Format("version={0}", this.WmtsVersion));
                    }

                    // The completed URL is written back into ServerDetailsInfo, so the fetch and
                    // the cache file name both use it.
                    this.ServerDetailsInfo.ServerUri = new Uri(this.CapabilitiesUrl);
                }

                char[] invalidChars = Path.GetInvalidFileNameChars();

                string fileName = new string((from ch in this.ServerDetailsInfo.ServerUri.AbsoluteUri
                                              where !invalidChars.Contains(ch)
                                              select ch).ToArray());

                // A trailing backslash is forced so that the directory and the file name can be
                // joined by plain concatenation.
                cacheDirectory += cacheDirectory.EndsWith("\\") ? string.Empty : "\\";

                // The limit is 248 because the backslash was just added. A 247-character directory
                // plus its separator still passes.
                if (cacheDirectory.Length > _maxDirectoryPathLength + 1)
                {
                    throw new WmtsException(Resources.WMTS_CacheDirectoryError);
                }

                // The total path is capped at 259 characters by cutting the end off the file name.
                // For example, a 200-character directory and a 100-character name leave 59
                // characters of name.
                if (cacheDirectory.Length + fileName.Length > _maxFilePathLength)
                {
                    fileName = fileName.Substring(0, _maxFilePathLength - cacheDirectory.Length);
                }

                string fullpath = cacheDirectory + fileName;

                // The cached file is reused only if it exists, its path still contains the host
                // name and it was created no more than 24 hours ago. If truncation has cut the
                // host out of the name, the document is fetched again on every call.
                if (!File.Exists(fullpath) || !fullpath.Contains(this.ServerDetailsInfo.ServerUri.Host) || DateTime.Now.Subtract(File.GetCreationTime(fullpath)).TotalHours > _validityPeriodForFetchedDocumentInHours)
                {
                    /* Fetch Wmts capabilities from web if the file does not exist in the cached directory
                     * Or fetch the new document from the web, if the file was fetched from a different url
                     * Or fetch the new document from the web if the file wass fetched more than specified time back.
                    */
                    WmtsUtilities.FetchFromWeb(this.ServerDetailsInfo, fileName, cacheDirectory);
                }

                // The document is always read from the cache path, even straight after a fetch, so
                // the fetch must have written to cacheDirectory plus fileName.
                XDocument xDoc = XDocument.Load(fullpath);

                this.ParseCapabilities(xDoc);
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (XmlException e)
            {
                // XML syntax errors are turned into WfsCapabilitiesReadException, so the public
                // caller rethrows them instead of swallowing them.
                throw new WfsCapabilitiesReadException(e.Message);
            }
            catch (WfsExceptionReportException)
            {
                throw;
            }
            catch (WfsCommunicateException)
            {
                throw;
            }
            catch (Exception e)
            {
                // anticipated exception
                this.CapabilitiesErrors += e.Message;
            }
        }

        /// <summary>
        /// Parses the capabilities document.
        /// </summary>
        /// <param name="xDoc">Document to be parsed.</param>
        public void ParseCapabilities(XDocument xDoc)
        {
            try
            {
                if (xDoc == null)
                {
                    throw new WmtsException(Resources.WMTS_CapabilitiesParseError);
                }

                XElement xRoot = xDoc.Root;

                if (xRoot == null)
                {
                    throw new WmtsException(Resources.WMTS_CapabilitiesParseError);
                }

                XNamespace nsname = xRoot.Name.NamespaceName;

                // If the root does not declare an "ows" prefix, the OWS 1.1 namespace is assumed
                // for ServiceIdentification, OperationsMetadata and the common element names.
                XNamespace owsns = xRoot.GetNamespaceOfPrefix("ows") ?? (XNamespace)"http://www.opengis.net/ows/1.1";

                // set the version, if it wasn't correct to start with, this sets the correct parameter.
                XAttribute attVersion = xRoot.Attribute("version");
                if (attVersion != null)
                {
                    Version tempVersion;
                    // A version attribute that is present but unparsable is treated as fatal,
                    // unlike a missing one, which keeps the earlier version.
                    if (Version.TryParse(attVersion.Value, out tempVersion))
                    {
                        this.WmtsVersion = tempVersion;
                    }
                    else
                    {
                        throw new WmtsException(Resources.WMTS_VersionParseError);
                    }
                }

                this.ServiceTitle = xRoot.XPathSelectElement("ServiceIdentification/Title", owsns).GetValue();
                this.ServiceAbstract = xRoot.XPathSelectElement("ServiceIdentification/Abstract", owsns).GetValue();
                // This is reset so that a second parse of another document cannot keep a KVP tile
                // endpoint from the earlier one.
                this.KvpTileResourceForHttpGet = null;

                XElement operation = xRoot.XPathSelectElement("OperationsMetadata/Operation[@name='GetTile']/DCP/HTTP", owsns);

                if (operation != null)
                {
                    List<WmtsServiceMode> supportedServiceModes = new List<WmtsServiceMode>();

                    // Each HTTP Get endpoint states its encoding through its first
                    // Constraint/AllowedValues/Value. Endpoints without a value, or with any other
                    // value, are ignored.
                    foreach (XElement endPointResource in operation.Elements(XName.Get("Get", owsns.NamespaceName)))
                    {
                        XElement servicemode = endPointResource.XPathSelectElement("Constraint/AllowedValues/Value", owsns);

                        if (servicemode != null)
                        {
                            switch (servicemode.GetValue())
                            {
                                case "KVP":
                                    // When several KVP endpoints are listed, the last one's
                                    // xlink:href wins.
                                    this.KvpTileResourceForHttpGet = endPointResource.GetAttributeValue(XName.Get("href", "http://www.w3.org/1999/xlink"));
                                    supportedServiceModes.Add(WmtsServiceMode.Kvp);
                                    break;
                                case "RESTful":
                                    supportedServiceModes.Add(WmtsServiceMode.Rest);
                                    break;
                            }
                        }
                    }

                    // The preferred GetTile mode is kept when the server advertises it. Otherwise
                    // the first advertised mode is used. If nothing is advertised, the preference
                    // stays unchanged.
                    if (supportedServiceModes.Any() && !supportedServiceModes.Contains(this.GetTileServiceMode))
                    {
                        this.GetTileServiceMode = supportedServiceModes.First();
                    }
                }

                XElement xContents = xRoot.Element(XName.Get("Contents", nsname.NamespaceName));
                if (xContents != null)
                {
                    // Layers that fail to parse come back as null and are dropped. The reason is
                    // recorded in CapabilitiesErrors.
                    this.LayerInfos = xContents.Elements(XName.Get("Layer", nsname.NamespaceName))
                        .Select(layerElement => this.ParseLayer(layerElement, owsns.NamespaceName, nsname.NamespaceName)).Where(el => el != null).ToList();

                    // If KVP is selected but no KVP tile endpoint exists, REST is used instead,
                    // provided at least one layer has a ResourceURL whose resourceType is "tile"
                    // (compared case-insensitively).
                    if (this.GetTileServiceMode == WmtsServiceMode.Kvp && string.IsNullOrWhiteSpace(this.KvpTileResourceForHttpGet))
                    {
                        if (LayerInfos?.Select(p => { return p?.ResourceUrls?.FirstOrDefault(res => res != null && res.ResourceType.Equals("tile", StringComparison.InvariantCultureIgnoreCase)); }).Any(res => { return res != null; }) ?? false)
                        {
                            this.GetTileServiceMode = WmtsServiceMode.Rest;
                        }
                    }

                    // Tile matrix sets come from the same Contents element. When Contents is
                    // absent, both LayerInfos and TileMatrixSets stay null.
                    this.TileMatrixSets = xContents.Elements(XName.Get("TileMatrixSet", nsname.NamespaceName)).Select((XElement elt) => this.ParseTileMatrixSet(elt, owsns.NamespaceName, nsname.NamespaceName)).Where(el => el != null).ToList();
                }

                operation = xRoot.XPathSelectElement("OperationsMetadata/Operation[@name='GetFeatureInfo']/DCP/HTTP", owsns);

                if (operation != null)
                {
                    // An advertised GetFeatureInfo operation counts as support even when none of
                    // its endpoints state a recognised encoding.
                    this.IsGetFeatureInfoSupported = true;
                    List<WmtsServiceMode> supportedServiceModes = new List<WmtsServiceMode>();

                    foreach (XElement endPointResource in operation.Elements(XName.Get("Get", owsns.NamespaceName)))
                    {
                        XElement servicemode = endPointResource.XPathSelectElement("Constraint/AllowedValues/Value", owsns);

                        if (servicemode != null)
                        {
                            switch (servicemode.GetValue())
                            {
                                case "KVP":
                                    this.KvpFeatureInfoResourceForHttpGet = endPointResource.GetAttributeValue(XName.Get("href", "http://www.w3.org/1999/xlink"));
                                    supportedServiceModes.Add(WmtsServiceMode.Kvp);
                                    break;
                                // For GetFeatureInfo both "REST" and "RESTful" are matched, whereas
                                // for GetTile only "RESTful" is.
                                case "REST":
                                case "RESTful":
                                    supportedServiceModes.Add(WmtsServiceMode.Rest);
                                    break;
                            }
                        }
                    }

                    // This uses the same preference rule as GetTile: the preferred mode is kept if
                    // it is listed, and otherwise the first listed mode is taken.
                    if (supportedServiceModes.Any() && !supportedServiceModes.Contains(this.GetFeatureInfoServiceMode))
                    {
                        this.GetFeatureInfoServiceMode = supportedServiceModes.First();
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (XmlException e)
            {
                throw new WfsCapabilitiesReadException(e.Message);
            }
            catch (Exception)
            {
                // anticipated exception
            }
        }

        /// <summary>
        /// Parses wmts layer.
        /// </summary>
        /// <param name="layerElement">Layer to be parsed.</param>
        /// <param name="owsnsname">owsnamespace.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts layer.</returns>
        private WmtsLayerInfo ParseLayer(XElement layerElement, string owsnsname, string nsname)
        {
            if (layerElement == null)
            {
                return null;
            }

            WmtsLayerInfo layerInfo;

            try
            {
                layerInfo = new WmtsLayerInfo()
                                      {
                                          Title = layerElement.Element(XName.Get("Title", owsnsname)).GetValue(),
                                          Abstract = layerElement.Element(XName.Get("Abstract", owsnsname)).GetValue(),
                                          Identifier = layerElement.Element(XName.Get("Identifier", owsnsname)).GetValue(),
                                          WgsExtent = this.ParseEnvelope(layerElement.Element(XName.Get("WGS84BoundingBox", owsnsname)), owsnsname),
                                          Extents = layerElement.Elements(XName.Get("BoundingBox", owsnsname)).Select(element => this.ParseExtentInfo(element, owsnsname)).Where(el => el != null).ToList(),
                                          Styles = layerElement.Elements(XName.Get("Style", nsname)).Select(styleElement => this.ParseStyle(styleElement, owsnsname)).Where(el => el != null).OrderByDescending(styleInfo => styleInfo.IsDefault).Select(styleInfo => styleInfo.Identifier).ToList(),
                                          Formats = layerElement.Elements(XName.Get("Format", nsname)).Select(formatElement => formatElement.GetValue()).Where(el => el != null && el != "image/jpegxr" &&
                                                                           (el.StartsWith("image/gif", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/jpg", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/jpeg", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/png", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/tiff", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/geotiff", StringComparison.OrdinalIgnoreCase)
                                                                            || el.StartsWith("image/swf", StringComparison.OrdinalIgnoreCase))).ToList(),
                                          InfoFormats = layerElement.Elements(XName.Get("InfoFormat", nsname)).Select(formatElement => formatElement.GetValue()).Where(el => el != null && (el.StartsWith("text/html", StringComparison.OrdinalIgnoreCase)
                                                                           || el.StartsWith("text/plain", StringComparison.OrdinalIgnoreCase))).ToList(),
                                          TileMatrixSetLinks = layerElement.Elements(XName.Get("TileMatrixSetLink", nsname)).Select(element => this.ParseTileMatrixSetLink(element, nsname)).Where(el => el != null).ToList(),
                                          DimensionInfos = layerElement.Elements(XName.Get("Dimension", nsname)).Select(element => this.ParseDimension(element, owsnsname, nsname)).Where(el => el != null).ToList(),
                                          ResourceUrls = layerElement.Elements(XName.Get("ResourceURL", nsname)).Select(this.ParseResourceUrl).Where(el => el != null).ToList()
                                      };
            }
            catch (Exception e)
            {
                layerInfo = null;
                // A failure anywhere in the layer drops the whole layer, and the error is appended
                // as a new line.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + Resources.WMTS_LayerInfoParseError + e.Message;
            }

            return layerInfo;
        }

        /// <summary>
        /// Parses wmts style.
        /// </summary>
        /// <param name="styleElement">Element to be parsed.</param>
        /// <param name="owsnsname">owsnamespace.</param>
        /// <returns>The wmts style.</returns>
        private StyleInfo ParseStyle(XElement styleElement, string owsnsname)
        {
            if (styleElement == null)
            {
                return null;
            }

            StyleInfo styleInfo;

            try
            {
                bool isdefault;

                // A missing or unparsable isDefault attribute counts as false.
                if (!bool.TryParse(styleElement.GetAttributeValue("isDefault"), out isdefault))
                {
                    isdefault = false;
                }

                styleInfo = new StyleInfo()
                {
                    Identifier = styleElement.Element(XName.Get("Identifier", owsnsname)).GetValue(),
                    IsDefault = isdefault
                };
            }
            catch (Exception e)
            {
                // The error text is appended on a new line, so GetLastErrorMessage returns the
                // most recent entry.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_StyleParseError + " " + e.Message;
                styleInfo = null;
            }

            return styleInfo;
        }

        /// <summary>
        /// Parses wmts tilematrixset link.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The TileMatrixSetLink.</returns>
        private TileMatrixSetLinkInfo ParseTileMatrixSetLink(XElement element, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            TileMatrixSetLinkInfo tileMatrixSetLink;

            try
            {
                // A link without TileMatrixSetLimits gets an empty list, not null. Limit entries
                // that fail to parse are left out.
                IEnumerable<TileMatrixLimitsInfo> tileMatrixLimits = element.Element(XName.Get("TileMatrixSetLimits", nsname))?.Elements(XName.Get("TileMatrixLimits", nsname)).Select(elt => this.ParseTileMatrixLimits(elt, nsname)).Where(el => el != null) ??
                                                                     Enumerable.Empty<TileMatrixLimitsInfo>();

                tileMatrixSetLink = new TileMatrixSetLinkInfo()
                                               {
                                                   TileMatrixSet = element.Element(XName.Get("TileMatrixSet", nsname)).GetValue(),
                                                   TileMatrixLimits = tileMatrixLimits.ToList()
                                               };
            }
            catch (Exception e)
            {
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_StyleParseError + " " + e.Message;
                tileMatrixSetLink = null;
            }

            return tileMatrixSetLink;
        }

        /// <summary>
        /// Parses wmts tilematrixlimits.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The TileMatrixLimits.</returns>
        private TileMatrixLimitsInfo ParseTileMatrixLimits(XElement element, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            TileMatrixLimitsInfo tileMatrixLimits;

            try
            {
                tileMatrixLimits = new TileMatrixLimitsInfo()
                                              {
                                                  TileMatrix = element.Element(XName.Get("TileMatrix", nsname)).GetValue(),
                                                  MinTileRow = element.Element(XName.Get("MinTileRow", nsname)).GetIntValue(),
                                                  MaxTileRow = element.Element(XName.Get("MaxTileRow", nsname)).GetIntValue(),
                                                  MinTileCol = element.Element(XName.Get("MinTileCol", nsname)).GetIntValue(),
                                                  MaxTileCol = element.Element(XName.Get("MaxTileCol", nsname)).GetIntValue()
                                              };
            }
            catch (Exception e)
            {
                tileMatrixLimits = null;
                // A failed limits entry is dropped, and its link keeps the remaining entries.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_TileMatrixSetParseError + " " + e.Message;
            }

            return tileMatrixLimits;
        }

        /// <summary>
        /// This can be called repeatedly with either setting. The flags on each object make
        /// repeated calls with the same value do nothing.
        /// </summary>
        public void OverrideCoordinateOrder(WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder)
        {
            // Both matrix sets and per-CRS layer extents are adjusted. WgsExtent is never touched
            // here.
            this.TileMatrixSets?.ToList().ForEach(matrixSet => matrixSet?.OverrideCoordinateOrder(overrideCoordinateOrder));
            this.LayerInfos?.ToList().ForEach(layer =>
            {
                layer?.Extents?.ToList().ForEach(extent => extent?.OverrideCoordinateOrder(overrideCoordinateOrder));
            });
        }

        /// <summary>
        /// This returns true when the caller must swap its coordinates now. As a side effect it
        /// updates the swap flag.
        /// </summary>
        private static bool FlipCoordinates(WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder, ref bool changedCoordinateOrder, string epsgCode)
        {
            // if the user chooses Off and if the CRS Axis needs to be flipped and the coordinate axis is flipped the first time
            // OR the user chooses on and matrix is axis already flipped once then modify the coordinates .
            bool flipAxis = ((overrideCoordinateOrder == WmtsOverrideCoordinateOrderSetting.Off && TeltaTro.Csys.CSysTranslation.FlipAxis("EPSG:" + epsgCode) && !changedCoordinateOrder)
                || (overrideCoordinateOrder == WmtsOverrideCoordinateOrderSetting.On && changedCoordinateOrder));

            if (flipAxis)
            {
                // Each actual swap toggles the flag, so the flag always matches the current state
                // of the coordinates.
                changedCoordinateOrder = !changedCoordinateOrder;
            }

            return flipAxis;
        }

        /// <summary>
        /// Parses wmts tilematrixset.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="owsnsname">owsnamespace.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts tilematrixset.</returns>
        private TileMatrixSetInfo ParseTileMatrixSet(XElement element, string owsnsname, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            TileMatrixSetInfo tileMatrixSetInfo;
            try
            {
                XElement supportedCrs =
                    element.Element(XName.Get("SupportedCRS", owsnsname));

                tileMatrixSetInfo = new TileMatrixSetInfo()
                                               {
                                                   Identifier = element.Element(XName.Get("Identifier", owsnsname)).GetValue(),
                                                   Title = element.Element(XName.Get("Title", owsnsname)).GetValue(),
                                                   EpsgCode = supportedCrs.GetEpsgCode(),
                                                   Abstract = element.Element(XName.Get("Abstract", owsnsname)).GetValue(),
                                                   Matrices = element.Elements(XName.Get("TileMatrix", nsname)).Select(elt => this.ParseTileMatrix(elt, owsnsname, nsname)).Where(el => el != null).ToList(),
                                                   Extent = this.ParseEnvelope(element.Element(XName.Get("BoundingBox", owsnsname)), owsnsname)
                                               };
            }
            catch (Exception e)
            {
                tileMatrixSetInfo = null;
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_TileMatrixSetParseError + " " + e.Message;
            }

            return tileMatrixSetInfo;
        }

        /// <summary>
        /// Parses wmts tilematrix.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="owsnsname">owsnamespace.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts tilematrix.</returns>
        private TileMatrixInfo ParseTileMatrix(XElement element, string owsnsname, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            TileMatrixInfo tileMatrix;

            try
            {
                tileMatrix = new TileMatrixInfo()
                                        {
                                            TileHeight = element.Element(XName.Get("TileHeight", nsname)).GetIntValue(),
                                            TileWidth = element.Element(XName.Get("TileWidth", nsname)).GetIntValue(),
                                            MatrixHeight = element.Element(XName.Get("MatrixHeight", nsname)).GetIntValue(),
                                            MatrixWidth = element.Element(XName.Get("MatrixWidth", nsname)).GetIntValue(),
                                            Identifier = element.Element(XName.Get("Identifier", owsnsname)).GetValue(),
                                            ScaleDenominator = element.Element(XName.Get("ScaleDenominator", nsname)).GetDoubleValue(),
                                            TopLeftCorner = element.Element(XName.Get("TopLeftCorner", nsname)).GetMapPoint()
                                        };
            }
            catch (Exception e)
            {
                tileMatrix = null;
                // A failed matrix is dropped from its set. The other matrices stay.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_TileMatrixParseError + " " + e.Message;
            }

            return tileMatrix;
        }

        /// <summary>
        /// Parses wmts resourceUrl.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <returns>The wmts resourceUrl.</returns>
        private ResourceUrlInfo ParseResourceUrl(XElement element)
        {
            if (element == null)
            {
                return null;
            }

            ResourceUrlInfo resourceUrl;

            try
            {
                resourceUrl = new ResourceUrlInfo()
                                         {
                                             Format = element.GetAttributeValue("format"),
                                             Template = element.GetAttributeValue("template"),
                                             ResourceType = element.GetAttributeValue("resourceType")
                                         };
            }
            catch (Exception e)
            {
                resourceUrl = null;
                // A ResourceURL that fails is dropped. It then cannot switch the GetTile mode to
                // REST.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_ResourceUrlParseError + " " + e.Message;
            }

            return resourceUrl;
        }

        /// <summary>
        /// Extent by Crs
        /// </summary>
        public class BoundsExtentInfo
        {
            /// <summary>
            /// This holds true while the corners are swapped relative to the document.
            /// </summary>
            private bool _changedCoordinateOrder;

            public BoundsExtent Extent { get; }

            public string EpsgCode { get; }

            public bool ChangedCoordinateOrder
            {
                get { return _changedCoordinateOrder; }
                set { _changedCoordinateOrder = value; }
            }

            public void OverrideCoordinateOrder(WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder)
            {
                if (FlipCoordinates(overrideCoordinateOrder, ref _changedCoordinateOrder, EpsgCode))
                {
                    // Each corner may be null, because ParseEnvelope accepts an envelope with only
                    // one corner.
                    this.Extent?.UpperCorner?.SwapXandY();
                    this.Extent?.LowerCorner?.SwapXandY();
                }
            }

            public BoundsExtentInfo(BoundsExtent extent, string epsgCode)
            {
                Extent = extent;
                EpsgCode = epsgCode;
                // Per-CRS extents are put into CRS-corrected order as soon as they are built,
                // whereas tile matrix sets are only adjusted when OverrideCoordinateOrder is
                // called after parsing.
                OverrideCoordinateOrder(WmtsOverrideCoordinateOrderSetting.Off);
            }   
        }

        /// <summary>
        /// Parses wmts boundextent.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts boundextent.</returns>
        private BoundsExtentInfo ParseExtentInfo(XElement element, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            BoundsExtentInfo extentInfo = null;
            try
            {
                BoundsExtent bBox = this.ParseEnvelope(element, nsname);
                if (bBox != null)
                {
                    XAttribute attr = element.Attribute("crs");
                    if (attr != null)
                    {
                        // Only the EPSG code is taken from the crs attribute.
                        extentInfo = new BoundsExtentInfo(bBox, XmlExtension.GetEpsgCode(attr.Value));
                    }
                }
            }
            catch (Exception e)
            {
                extentInfo = null;
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_BoundsExtentParseError + " " + e.Message;
            }

            return extentInfo;
        }

        /// <summary>
        /// Parses wmts boundextent.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts boundextent.</returns>
        private BoundsExtent ParseEnvelope(XElement element, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            BoundsExtent extent = null;
            try
            {
                MapPoint lower = element.Element(XName.Get("LowerCorner", nsname)).GetMapPoint();
                MapPoint upper = element.Element(XName.Get("UpperCorner", nsname)).GetMapPoint();
                // An extent is produced when at least one corner parsed, so either corner may be
                // null.
                if (upper != null || lower != null)
                {
                    extent = new BoundsExtent(lower, upper);
                }
            }
            catch (Exception e)
            {
                extent = null;
                // A parse failure yields no extent. The caller then drops the BoundsExtentInfo or
                // leaves WgsExtent and Extent null.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_BoundsExtentParseError + " " + e.Message;
            }

            return extent;
        }

        /// <summary>
        /// Parses wmts dimension.
        /// </summary>
        /// <param name="element">Element to be parsed.</param>
        /// <param name="owsnsname">owsnamespace.</param>
        /// <param name="nsname">namespace.</param>
        /// <returns>The wmts dimension.</returns>
        private OgcWmtsDimensionInfo ParseDimension(XElement element, string owsnsname, string nsname)
        {
            if (element == null)
            {
                return null;
            }

            OgcWmtsDimensionInfo dimension;

            try
            {
                dimension = new OgcWmtsDimensionInfo()
                                         {
                                             Title = element.Element(XName.Get("Title", owsnsname)).GetValue(),
                                             Default = element.Element(XName.Get("Default", nsname)).GetValue(),
                                             SupportsCurrent = element.Element(XName.Get("Current", nsname)).GetBoolValue(),
                                             Identifier = element.Element(XName.Get("Identifier", owsnsname)).GetValue(),
                                             Abstract = element.Element(XName.Get("Abstract", owsnsname)).GetValue(),
                                             Values = element.Elements(XName.Get("Value", nsname)).Select(elt => elt.GetValue()).Where(el => el != null).ToList(),
                                             UOM = element.Element(XName.Get("UOM", owsnsname)).GetValue(),
                                             UnitSymbol = element.Element(XName.Get("UnitSymbol", owsnsname)).GetValue()
                                         };
            }
            catch (Exception e)
            {
                dimension = null;
                // A dimension that fails is dropped, and the layer keeps its other dimensions.
                this.CapabilitiesErrors = this.CapabilitiesErrors + Environment.NewLine + " " + Resources.WMTS_DimensionParseError + " " + e.Message;
            }

            return dimension;
        }

        /// <summary>
        /// MapPoint
        /// </summary>
        public class MapPoint
        {
            public double X { get; set; }

            public double Y { get; set; }

            public MapPoint(double dX, double dY)
            {
                this.X = dX;
                this.Y = dY;
            }

            public void SwapXandY()
            {
                double temp = this.X;
                this.X = this.Y;
                this.Y = temp;
            }
        }

        /// <summary>
        /// ExtentBy CRS
        /// </summary>
        public class BoundsExtent
        {
            /// <summary>
            /// Gets or Sets lower left corner of extent
            /// </summary>
            public MapPoint LowerCorner { get; set; }

            /// <summary>
            /// Gets or Sets upper right corner of extent
            /// </summary>
            public MapPoint UpperCorner { get; set; }

            public BoundsExtent(MapPoint lowerCorner, MapPoint upperCorner)
            {
                this.LowerCorner = lowerCorner;
                this.UpperCorner = upperCorner;
            }
        }

        /// <summary>
        /// TileMatrix Set corresponding to that CRS
        /// </summary>
        public class TileMatrixSetInfo
        {
            /// <summary>
            /// This holds true while TopLeftCorner values and extent corners are swapped relative
            /// to the document.
            /// </summary>
            private bool _changedCoordinateOrder;

            /// <summary>
            /// Gets the title corresponding to crs.
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// Gets Identifier corresponding to crs.
            /// </summary>
            public string Identifier { get; set; }

            /// <summary>
            /// Gets EpsgCode corresponding to crs.
            /// </summary>
            public string EpsgCode { get; set; }

            /// <summary>
            /// Gets the extent corresponding to crs.
            /// </summary>
            public BoundsExtent Extent { get; set; }

            /// <summary>
            /// Gets the abstract corresponding to crs.
            /// </summary>
            public string Abstract { get; set; }

            /// <summary>
            /// Gets the tile matrices corresponding to crs.
            /// </summary>
            public IEnumerable<TileMatrixInfo> Matrices { get; set; }

            public bool ChangedCoordinateOrder
            {
                get { return _changedCoordinateOrder; }
                set { _changedCoordinateOrder = value; }
            }

            public void OverrideCoordinateOrder(WmtsOverrideCoordinateOrderSetting overrideCoordinateOrder)
            {
                if (FlipCoordinates(overrideCoordinateOrder, ref _changedCoordinateOrder, EpsgCode))
                {
                    // TopLeftCorner of every matrix and both extent corners are swapped together,
                    // so that they stay in the same axis order.
                    foreach (var matrix in Matrices)
                    {
                        matrix.TopLeftCorner.SwapXandY();
                    }
                    this.Extent?.LowerCorner?.SwapXandY();
                    this.Extent?.UpperCorner?.SwapXandY();
                }
            }
        }

        /// <summary>
        /// Describes a specific tile matrix in the matrix set
        /// </summary>
        public class TileMatrixInfo
        {
            /// <summary>
            /// Gets the identifier corresponding to the tilematrix.
            /// </summary>
            public string Identifier { get; set; }

            /// <summary>
            /// Gets the scale denominator corresponding to the tilematrix.
            /// </summary>
            public double ScaleDenominator { get; set; }

            /// <summary>
            /// Gets the top left corner of the tile matrix.
            /// </summary>
            public MapPoint TopLeftCorner { get; set; }

            /// <summary>
            /// Gets the tile width corresponding to the tilematrix.
            /// </summary>
            public int TileWidth { get; set; }

            /// <summary>
            /// Gets the tile height corresponding to the tilematrix.
            /// </summary>
            public int TileHeight { get; set; }

            /// <summary>
            /// Gets the matrix width corresponding to the tilematrix.
            /// </summary>
            public int MatrixWidth { get; set; }

            /// <summary>
            /// Gets the matrix height corresponding to the tilematrix.
            /// </summary>
            public int MatrixHeight { get; set; }
        }

        /// <summary>
        /// Layer Infos
        /// </summary>
        public class WmtsLayerInfo
        {
            /// <summary>
            /// Gets identifier.
            /// </summary>
            public string Identifier { get; internal set; }

            /// <summary>
            /// Gets title.
            /// </summary>
            public string Title { get; internal set; }

            /// <summary>
            /// Gets abstract.
            /// </summary>
            public string Abstract { get; internal set; }

            /// <summary>
            /// Gets formats.
            /// </summary>
            public IEnumerable<string> Formats { get; internal set; }

            /// <summary>
            /// Gets infoformats.
            /// </summary>
            public IEnumerable<string> InfoFormats { get; internal set; }

            /// <summary>
            /// Gets styles.
            /// </summary>
            public IEnumerable<string> Styles { get; internal set; }

            /// <summary>
            /// Gets tilematrix corresponding to the wtms layer.
            /// </summary>
            public IEnumerable<string> TileMatrixSets
            {
                // Links whose TileMatrixSet identifier is null are skipped. This is evaluated on
                // every access.
                get { return this.TileMatrixSetLinks.Select(tmsl => tmsl.TileMatrixSet).Where(el => el != null); }
            }

            /// <summary>
            /// Gets dimensioninfo.
            /// </summary>
            public IEnumerable<OgcWmtsDimensionInfo> DimensionInfos { get; internal set; }

            /// <summary>
            /// Gets project to wgs84 extent.
            /// </summary>
            public BoundsExtent WgsExtent { get; set; }

            /// <summary>
            /// Gets supported extent by crs.
            /// </summary>
            public IEnumerable<BoundsExtentInfo> Extents { get; set; }

            /// <summary>
            /// Gets the tile matrix links
            /// </summary>
            public IEnumerable<TileMatrixSetLinkInfo> TileMatrixSetLinks { get; internal set; }

            /// <summary>
            /// Resource urls
            /// </summary>
            public IEnumerable<ResourceUrlInfo> ResourceUrls { get; internal set; }
        }

        /// <summary>
        /// TileMatrix Link
        /// </summary>
        public class TileMatrixSetLinkInfo
        {
            /// <summary>
            /// Gets or sets TileMatrix
            /// </summary>
            public string TileMatrixSet { get; set; }

            /// <summary>
            /// Gets or sets TileMatrixLimits
            /// </summary>
            public IEnumerable<TileMatrixLimitsInfo> TileMatrixLimits { get; set; }
        }

        /// <summary>
        /// TileMatrix Link
        /// </summary>
        public class TileMatrixLimitsInfo
        {
            /// <summary>
            /// Gets or sets TileMatrix
            /// </summary>
            public string TileMatrix { get; set; }

            /// <summary>
            /// Gets or sets MinTileRow
            /// </summary>
            public int MinTileRow { get; set; }

            /// <summary>
            /// Gets or sets MaxTileRow
            /// </summary>
            public int MaxTileRow { get; set; }

            /// <summary>
            /// Gets or sets MinTileCol
            /// </summary>
            public int MinTileCol { get; set; }

            /// <summary>
            /// Gets or sets MaxTileCol
            /// </summary>
            public int MaxTileCol { get; set; }   
        }

        /// <summary>
        /// Ogc extention for wmts dimension
        /// </summary>
        public class OgcWmtsDimensionInfo
        {
            /// <summary>
            /// Gets or sets identifier.
            /// </summary>
            public string Identifier { get; set; }

            /// <summary>
            /// Gets or sets title.
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// Gets or sets abstract.
            /// </summary>
            public string Abstract { get; set; }

            /// <summary>
            /// Gets or sets default.
            /// </summary>
            public string Default { get; set; }

            /// <summary>
            /// Gets or sets support for current.
            /// </summary>
            public bool SupportsCurrent { get; set; }

            /// <summary>
            /// Gets or sets Values.
            /// </summary>
            public IEnumerable<string> Values { get; set; }

            /// <summary>
            /// Gets or sets UOM.
            /// </summary>
            public string UOM { get; set; }

            /// <summary>
            /// Gets or sets UnitSymbol.
            /// </summary>
            public string UnitSymbol { get; set; }
        }

        /// <summary>
        /// Resource urls to get tiles
        /// </summary>
        public class ResourceUrlInfo
        {
            /// <summary>
            /// Gets or sets template.
            /// </summary>
            public string Template { get; set; }

            /// <summary>
            /// Gets or sets resource type.
            /// </summary>
            public string ResourceType { get; set; }

            /// <summary>
            /// Gets or sets format.
            /// </summary>
            public string Format { get; set; }
        }

        /// <summary>
        /// Get the Style information.
        /// </summary>
        internal sealed class StyleInfo
        {
            /// <summary>
            /// Gets the identifier.
            /// </summary>
            public string Identifier { get; internal set; }

            /// <summary>
            /// Gets a value indicating whether IsDefault.
            /// </summary>
            public bool IsDefault { get; internal set; }
        }
    }
}
