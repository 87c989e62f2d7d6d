/*
 * Describes a WMTS tile server and keeps its settings as elements of an XML root: capabilities
 * URL, tile URL template, version, max level and coordinate-order override. ParseWmtsTileServerUrl
 * matches the stored tile URL against the server's capabilities to recover the layer, tile matrix
 * set, style, format and dimension values. The chosen tile matrix set then drives the level range,
 * the tile column and row limits, the bounds and the final per-tile URL. The XML-backed
 * constructor parses first and then sets the cache path, and the level and URL methods depend on
 * the state that parse leaves behind. Static helpers compute tile sizes and extents and run the
 * dialogs that build the Create Table and Open Table commands. Many methods rethrow WmtsException
 * but swallow other errors and return default values.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using Size = System.Drawing.Size;
using TeltaTro;
using TeltaTro.MelsaNex.Controllers;
using static TeltaTro.MelsaNex.MiWFS.WfsCommunicate;

namespace TeltaTro.MelsaNex.MiTileServer
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Properties backed by _root read and write XML elements through GetElementValue and
    /// SetElementValue. The capabilities-derived state (TileMatrixSetInfo, TileMatrixSetLinkInfo,
    /// CoordSysBounds, level defaults) lives in plain properties and fields that only
    /// ParseWmtsTileServerUrl and GetCooordSysBoundsInfoForTileMatrixSet assign.
    /// </summary>
    public class WmtsInfo:LevelRowColumnTileServerInfo, IWmtsTileServerInfo, ITileServerInfo
    {
        protected const string _tagCapabilitiesUrl = "CapabilitiesUrl";
        protected const string _tagGetTilesUrl = "GetTilesUrl";
        protected const string _tagVersion = "Version";
        /// <summary>
        /// Number of pixels that one bounding-box dimension must exceed at a level for GetMinLevel
        /// to stop there.
        /// </summary>
        internal const int _minPixelsCoveredByBBoxDimension = 512;
        /// <summary>
        /// 0.28 mm expressed in meters. Multiplying a matrix scale denominator by this gives the
        /// ground span of one pixel in meters, for example 10000 × 0.00028 = 2.8 m.
        /// </summary>
        internal const double _pixelSizeInMeters = 0.00028;
        /// <summary>
        /// Passed as the second argument of the TableInfo expression that WmtsPropDlg evaluates to
        /// read the open table's coordinate system string.
        /// </summary>
        internal const int _tabInfoCoordsysClause = 29;
        /// <summary>
        /// Element holding the override setting as an integer string; its absence means Off.
        /// </summary>
        protected const string _tagOverrideCoordinateOrder = "OverrideCoordinateOrder";
        /// <summary>
        /// Upper bound on the combined length of the temp directory and the cache postfix that
        /// UpdateCachePath builds.
        /// </summary>
        private const int _maxLengthForCacheDir = 225;
        /// <summary>
        /// Filled by GetProjectionUnitInMeter during parsing. It stays 0 when no tile matrix set
        /// was resolved, and GetMaxTilesAtLevel then skips the bounds-based column and row limits.
        /// </summary>
        private double _projectionUnitToMeter;
        /// <summary>
        /// Computed by GetMinLevel once parsing finds a tile matrix set; otherwise it stays 0, so
        /// DefaultMinLevel reports level 0.
        /// </summary>
        private int _defaultMinLevelForWmts;

        /// <summary>
        /// URL for WMTS Capabilities Document
        /// </summary>
        public string CapabilitiesUrl
        {
            get => GetElementValue(_root, _tagCapabilitiesUrl, true);
            // Written only by the URL-based constructor; the setter stores the value as an element
            // under _root.
            private set => SetElementValue(_root, _tagCapabilitiesUrl, value);
        }

        /// <summary>
        /// The projection unit in meter of selected Tile Matrix Set
        /// </summary>
        public double ProjectionUnitToMeter => _projectionUnitToMeter;

        /// <summary>
        /// Layer identifier
        /// </summary>
        public string Layer { get; set; }

        /// <summary>
        /// Style identifier
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// BBox for requested Coordinate System
        /// </summary>
        public WmtsCapabilities.BoundsExtent CoordSysBounds { get; set; }

        /// <summary>
        /// Tile Map Service Profile version
        /// </summary>
        public string Version
        {
            // Read by ParseWmtsTileServerUrl as the version to request the capabilities with, and
            // overwritten by GetTileUrl with the version the server reports.
            get => GetElementValue(_root, _tagVersion, true);
            private set => SetElementValue(_root, _tagVersion, value);
        }

        /// <summary>
        /// URL template for requesting tiles from the WMTS server
        /// </summary>
        public override string TileServerUrl
        {
            // Holds a template containing {TileMatrix}, {TileRow} and {TileCol} placeholders that
            // GetUrl fills. ParseWmtsTileServerUrl picks KVP or REST parsing depending on whether
            // the template contains a '?'.
            get => GetElementValue(_root, _tagGetTilesUrl, true);
            set => SetElementValue(_root, _tagGetTilesUrl, value);
        }

        /// <summary>
        /// Tile Matrix Set
        /// </summary>
        public WmtsCapabilities.TileMatrixSetInfo TileMatrixSetInfo { get; private set; }

        /// <summary>
        /// Tile Matrix Link set a Tile Matrix Set
        /// </summary>
        public WmtsCapabilities.TileMatrixSetLinkInfo TileMatrixSetLinkInfo { get; private set; }

        /// <summary>
        /// Specifies whether it's a resource oriented or Kvp web service
        /// </summary>
        public WmtsCapabilities.WmtsServiceMode ServiceMode { get; private set; }

        /// <summary>
        /// WMTS version
        /// </summary>
        public System.Version WmtsVersion { get; private set; }

        /// <summary>
        /// temp directory for WMTS cache
        /// </summary>
        public string CacheDir { get; }

        /// <summary>
        /// URL for querying feature info for supported layers
        /// </summary>
        public virtual string FeatureInfoUrl { get; private set; }

        public WmtsCapabilities.WmtsOverrideCoordinateOrderSetting OverrideCoordinateOrder
        {
            // A missing or unparseable element yields Off. Enum.TryParse accepts numeric strings,
            // so the integer the setter writes reads back as the same member.
            get => Enum.TryParse(GetElementValue(_root, _tagOverrideCoordinateOrder, true), out WmtsCapabilities.WmtsOverrideCoordinateOrderSetting wmtsOverrideCoordinateOrder) ? wmtsOverrideCoordinateOrder : WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off;
            set
            {
                // Off is represented by removing the element entirely, so the getter's default and
                // the stored state agree.
                if (value == WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off)
                {
                    RemoveElement(_root, _tagOverrideCoordinateOrder);
                }
                else
                {
                    // Stored as the member's integer value rather than its name, for example "1"
                    // instead of the member's text.
                    SetElementValue(_root, _tagOverrideCoordinateOrder, Convert.ToInt32(value).ToString());
                }
            }
        }

        /// <summary>
        /// Default Min Level
        /// </summary>
        public override int DefaultMinLevel => _defaultMinLevelForWmts;

        /// <summary>
        /// Default Max Level
        /// </summary>
        public int DefaultMaxLevel { get; set; }

        /// <summary>
        /// Highest zoom level available from the tile matrix set.
        /// </summary>
        public override int MaxLevel
        {
            get
            {
                // Returned unchanged as 0 when a non-WMTS exception is swallowed below.
                int maxLevel = 0;
                try
                {
                    if (TileMatrixSetInfo?.Matrices == null || !TileMatrixSetInfo.Matrices.Any())
                    {
                        // Rethrown by the WmtsException handler so that callers see a missing
                        // matrix set, while other errors fall through to return 0.
                        throw new WmtsException(Resources.WMTS_TileMatrixSetParseError);
                    }

                    var maxLevelFromXml = GetElementValue(_root, _tagMaxlevel, true);
                    // The highest usable index is the matrix count minus one; for example, 19
                    // matrices give index 18.
                    int maxLevelInMatrix = TileMatrixSetInfo.Matrices.Count() - 1;
                    // DefaultMaxLevel only narrows the range when it is positive and within the
                    // matrix set. For example, with 19 matrices a DefaultMaxLevel of 15 gives a
                    // limit of 15, while a value of 0 or -1 falls back to 18.
                    int maxLevelLimit = (DefaultMaxLevel > 0 && DefaultMaxLevel <= maxLevelInMatrix)
                        ? DefaultMaxLevel
                        : maxLevelInMatrix;

                    // A stored value that is missing, non-numeric or above the limit is replaced
                    // by the limit. With a limit of 15, a stored "17" or "abc" gives 15 and a
                    // stored "10" stays 10. A negative stored number is kept as it is.
                    if (!int.TryParse(maxLevelFromXml, out maxLevel) || maxLevel > maxLevelLimit)
                    {
                        maxLevel = maxLevelLimit;
                    }
                }
                catch (WmtsException)
                {
                    throw;
                }
                catch (Exception)
                {
                }

                return maxLevel;
            }
            // Written with the invariant culture so the getter's int.TryParse reads it back the
            // same way on any locale.
            set => SetElementValue(_root, _tagMaxlevel, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Tile size from Tile Matrix info
        /// </summary>
        public override Size TileSize => new Size(TileMatrixSetInfo.Matrices.ElementAt(MinLevel).TileWidth, TileMatrixSetInfo.Matrices.ElementAt(MinLevel).TileHeight);

        /// <summary>
        /// List of info formats supported by server
        /// </summary>
        public IEnumerable<string> SupportedInfoFormats { get; private set; }

        /// <summary>
        /// Name of Tile Matrix Set
        /// </summary>
        public string TileMatrixSet { get; set; }

        /// <summary>
        /// tile format
        /// </summary>
        public string ImageFormat { get; set; }

        /// <summary>
        /// Dictionary of additional parameters
        /// </summary>
        public Dictionary<string, string> PassThroughParams { get; set; }

        /// <summary>
        /// Instantiate WmtsInfo using website url
        /// </summary>
        /// <param name="utilityController">reference to the utility controller class</param>
        /// <param name="capabilitiesUrl"></param>
        /// <param name="tempDir"></param>
        public WmtsInfo(IWmtsUtilityController utilityController, string capabilitiesUrl, string tempDir)
            : base(utilityController)
        {
            // Only stores the URL; nothing is fetched here, so TileMatrixSetInfo stays null until
            // a later call such as GetCooordSysBoundsInfoForTileMatrixSet sets it.
            CapabilitiesUrl = capabilitiesUrl;
            CacheDir = tempDir;
        }

        /// <summary>
        /// Instantiate WmtsInfo using existing connection string
        /// </summary>
        /// <param name="xmlFile">path of xml file that has tile server configuration</param>
        /// <param name="xmlDoc">XmlDocument that has tile server configuration</param>
        /// <param name="cachename">in case of TILESERVER, this should be TABLE NAME of the TILESERVER Table</param>
        /// /// <param name="tempDir">temp dir path</param>
        public WmtsInfo(string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, IWmtsUtilityController utilityController)
            : base(xmlFile, xmlDoc, cachename, tempDir, utilityController)
        {
            // Do a best effort attempt to parse the WMTS URL that was read from connection string
            ParseWmtsTileServerUrl(tempDir);
            // Must follow parsing: UpdateCachePath returns early while TileMatrixSetInfo is null
            // and reads Layer, Style, ImageFormat and PassThroughParams, which the parse sets.
            UpdateCachePath(tempDir);
        }

        /// <summary>
        /// Sets CacheName to the temp directory followed by a postfix built from host, layer,
        /// matrix set, style, format, override setting and pass-through values. The postfix is
        /// stripped of file-name-invalid characters and trimmed to the length limit.
        /// </summary>
        private void UpdateCachePath(string tempDir)
        {
            // Without a parsed matrix set, CacheName keeps whatever value it already had.
            if (TileMatrixSetInfo == null)
                return;

            // new Uri throws for a relative or malformed capabilities URL, and nothing here
            // catches it, so the exception leaves the constructor.
            string cachePostFix =
                $"{new Uri(CapabilitiesUrl).Host}{Layer}{TileMatrixSetInfo.Identifier}" +
                $"{Style}{ImageFormat}{OverrideCoordinateOrder.ToString()}";

            // Append additional parameters to cache directory
            if (PassThroughParams != null && PassThroughParams.Any())
            {
                // Appends "_" plus each non-blank key's value in dictionary order; the keys
                // themselves are not added. For example, {elevation: "100"} adds "_100".
                cachePostFix = PassThroughParams.Keys.Where(key => !string.IsNullOrWhiteSpace(key))
                    .Aggregate(cachePostFix, (current, key) => $"{current}_{PassThroughParams[key]}");
            }

            // Remove invalid characters
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            // Removes characters such as ':' and '/' that Path.GetInvalidFileNameChars reports, so
            // the postfix can serve as a directory name.
            cachePostFix = new string(cachePostFix.Where(x => !invalidChars.Contains(x)).ToArray());

            // For example, a 40-character tempDir leaves room for 185 postfix characters, keeping
            // CacheName at or under 225 characters.
            int cachePostFixLenght = _maxLengthForCacheDir - tempDir.Length;

            // When tempDir is already 225 characters or longer, CacheName is left unchanged.
            if (cachePostFixLenght > 0)
            {
                cachePostFix = cachePostFix.Length <= cachePostFixLenght ? cachePostFix : cachePostFix.Substring(0, cachePostFixLenght);
                // No separator is inserted, so the postfix is joined to tempDir exactly as tempDir
                // is given.
                CacheName = $"{tempDir}{cachePostFix}";
            }
        }

        /// <summary>
        /// Recovers the layer, matrix set, style, format, dimensions and feature-info URL by
        /// comparing TileServerUrl with the capabilities document. It then derives projection
        /// units, bounds and the default min and max levels from the matching matrix set.
        /// Properties are assigned as each step succeeds, so a swallowed error leaves earlier ones
        /// set and later ones at their previous values.
        /// </summary>
        private void ParseWmtsTileServerUrl(string tempDir)
        {
            WmtsCapabilities.WmtsLayerInfo layerInfo = null;
            try
            {
                if (string.IsNullOrWhiteSpace(TileServerUrl))
                {
                    throw new WmtsException(Resources.WMTS_TileServerUrlParseError);
                }

                // Any '?' in the URL selects key-value parsing; a URL without one is treated as a
                // REST template.
                ServiceMode = TileServerUrl.Contains('?')
                    ? WmtsCapabilities.WmtsServiceMode.Kvp
                    : WmtsCapabilities.WmtsServiceMode.Rest;

                // Fetches capabilities with the stored Version, the temp directory and the
                // override setting. The WFS communication exceptions this can raise are rethrown
                // below rather than swallowed.
                var wmtsCapabilities = WmtsCapabilities.GetCapabilities(WmtsUtilities.GetWmtsServerInfo(UtilityController, CapabilitiesUrl, CapabilitiesUrl), Version, tempDir, OverrideCoordinateOrder);

                string tileMatrixSetName = null;
                if (WmtsCapabilities.WmtsServiceMode.Kvp == ServiceMode)
                {
                    // Keeps the query part including the leading '?', which
                    // HttpUtility.ParseQueryString discards. Math.Max guards the IndexOf result,
                    // although Kvp mode already implies a '?'.
                    var parts = TileServerUrl.Substring(Math.Max(0, TileServerUrl.IndexOf('?')));

                    if (string.IsNullOrWhiteSpace(parts))
                    {
                        throw new WmtsException(Resources.WMTS_TileServerUrlParseError);
                    }

                    // ParseQueryString builds a case-insensitive collection, so "LAYER=" or
                    // "Layer=" match as well. A missing key yields null.
                    string layerName = HttpUtility.ParseQueryString(parts).Get("layer");
                    tileMatrixSetName = HttpUtility.ParseQueryString(parts).Get("tileMatrixSet");
                    ImageFormat = HttpUtility.ParseQueryString(parts).Get("format");
                    Style = HttpUtility.ParseQueryString(parts).Get("style");
                    // First throws when no layer identifier matches. The general catch swallows
                    // it, leaving ServiceMode, ImageFormat and Style set but Layer and the matrix
                    // set unchanged.
                    layerInfo = wmtsCapabilities.LayerInfos.First(x => x.Identifier != null && x.Identifier.Equals(layerName));
                    if (wmtsCapabilities.IsGetFeatureInfoSupported)
                    {
                        // In KVP mode, feature info uses the server-wide GET endpoint from the
                        // capabilities rather than a per-layer template.
                        FeatureInfoUrl = wmtsCapabilities.KvpFeatureInfoResourceForHttpGet;
                    }

                    // PassThroughParams is replaced, and it keeps only dimensions whose identifier
                    // appears in the query; dimensions that are absent are left for GetTileUrl to
                    // fill with defaults.
                    if (layerInfo.DimensionInfos != null && layerInfo.DimensionInfos.Any())
                    {
                        PassThroughParams = new Dictionary<string, string>();
                        foreach (var dimension in layerInfo.DimensionInfos)
                        {
                            var paramvalue = HttpUtility.ParseQueryString(parts).Get(dimension.Identifier);
                            if (paramvalue != null)
                            {
                                PassThroughParams.Add(dimension.Identifier, paramvalue);
                            }
                        }
                    }
                }
                else if (WmtsCapabilities.WmtsServiceMode.Rest == ServiceMode)
                {
                    // Scans the layers in capabilities order, and the first layer whose tile
                    // template matches the URL wins.
                    bool foundMatchingTemplate = false;
                    foreach (var wmtsLayerInfo in wmtsCapabilities.LayerInfos)
                    {
                        // Layers without a tile resource template cannot match a REST URL and are
                        // skipped.
                        var resourceUrl = wmtsLayerInfo.ResourceUrls.FirstOrDefault(p => string.Equals(p.ResourceType, "tile", StringComparison.InvariantCultureIgnoreCase));
                        if (resourceUrl == null) continue;
                        var templateUrl = resourceUrl.Template;
                        if (WmtsUtilities.IsMatchingTemplateUrl(templateUrl, TileServerUrl))
                        {
                            foundMatchingTemplate = true;
                            layerInfo = wmtsLayerInfo;
                            tileMatrixSetName = WmtsUtilities.ExtractParameterFromRestTemplate(templateUrl, TileServerUrl, "tilematrixset");
                            
                            // When the template does not yield a matrix set name and the layer
                            // links exactly one matrix set, that set is used instead.
                            if (string.IsNullOrEmpty(tileMatrixSetName) && 1 == layerInfo.TileMatrixSetLinks.Count())
                            {
                                tileMatrixSetName = layerInfo.TileMatrixSetLinks.FirstOrDefault()?.TileMatrixSet;
                            }

                            ImageFormat = WmtsUtilities.ExtractParameterFromRestTemplate(templateUrl, TileServerUrl, "format");
                            Style = WmtsUtilities.ExtractParameterFromRestTemplate(templateUrl, TileServerUrl, "style");
                            if (layerInfo.DimensionInfos != null && layerInfo.DimensionInfos.Any())
                            {
                                PassThroughParams = new Dictionary<string, string>();
                                foreach (var dimension in layerInfo.DimensionInfos)
                                {
                                    var paramvalue = WmtsUtilities.ExtractParameterFromRestTemplate(templateUrl, TileServerUrl, dimension.Identifier);
                                    if (paramvalue != null)
                                    {
                                        PassThroughParams.Add(dimension.Identifier, paramvalue);
                                    }
                                }
                            }

                            // The loop always ends at the first matching layer. The checks below
                            // only decide whether FeatureInfoUrl is taken from that layer's
                            // FeatureInfo template.
                            if (!wmtsCapabilities.IsGetFeatureInfoSupported)
                            {
                                break;
                            }

                            var resUrl = layerInfo.ResourceUrls.FirstOrDefault(j =>
                                j.ResourceType != null &&
                                j.ResourceType.Equals("FeatureInfo", StringComparison.InvariantCultureIgnoreCase));
                            if (resUrl == null)
                            {
                                break;
                            }

                            FeatureInfoUrl = resUrl.Template;
                            break;
                        }
                    }

                    // A REST URL that matches no layer template is reported as a parse error
                    // instead of being swallowed.
                    if (!foundMatchingTemplate)
                    {
                        throw new WmtsException(Resources.WMTS_TileServerUrlParseError);
                    }
                }

                WmtsVersion = wmtsCapabilities.WmtsVersion;
                // Exact, case-sensitive identifier match. A null or unknown name leaves
                // TileMatrixSetInfo null, which skips all level and bounds setup below.
                TileMatrixSetInfo = wmtsCapabilities.TileMatrixSets.FirstOrDefault(x => x.Identifier != null && x.Identifier.Equals(tileMatrixSetName));

                if (layerInfo == null)
                {
                    return;
                }

                // Without a matching matrix set, only SupportedInfoFormats and Layer are set, and
                // TileMatrixSet and the level defaults stay as they were.
                if (TileMatrixSetInfo != null)
                {
                    var wmtsUtilityController = (IWmtsUtilityController)UtilityController;
                    if (wmtsUtilityController != null)
                    {
                        // Fills _projectionUnitToMeter for the matrix set's EPSG code; GetMinLevel
                        // and GetMaxTilesAtLevel divide by this value.
                        wmtsUtilityController.GetProjectionUnitInMeter(TileMatrixSetInfo.EpsgCode, out _projectionUnitToMeter);
                        // Bounds are computed only when the layer or the matrix set supplies some
                        // extent. With the override on, GetCoordSysBoundsInfo ignores these and
                        // uses the first matrix's box.
                        if ((layerInfo.Extents != null && layerInfo.Extents.Any()) ||
                            layerInfo.WgsExtent != null ||
                            TileMatrixSetInfo.Extent != null)
                        {
                            CoordSysBounds = GetCoordSysBoundsInfo(wmtsUtilityController, TileMatrixSetInfo,
                                layerInfo, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On == OverrideCoordinateOrder);
                        }
                    }

                    // Starts as the last matrix index, for example 18 for 19 matrices, before the
                    // link limits may lower it.
                    DefaultMaxLevel = TileMatrixSetInfo.Matrices.Count() - 1;
                    TileMatrixSetLinkInfo = layerInfo.TileMatrixSetLinks.FirstOrDefault(p =>
                        p.TileMatrixSet != null && p.TileMatrixSet.Equals(tileMatrixSetName));
                    WmtsCapabilities.TileMatrixLimitsInfo tileMatrixLimits = null;
                    if ((TileMatrixSetLinkInfo?.TileMatrixLimits != null) && (TileMatrixSetLinkInfo.TileMatrixLimits.Any()))
                    {
                        // Only the first limits entry is handed to GetMinLevel, which starts at
                        // that entry's matrix.
                        tileMatrixLimits = TileMatrixSetLinkInfo.TileMatrixLimits.ElementAt(0);
                        // The index of the matrix named by the last limits entry. For example,
                        // limits ending at the matrix with index 14 give DefaultMaxLevel 14. An
                        // unknown name gives -1, which MaxLevel then ignores in favour of the full
                        // matrix range.
                        DefaultMaxLevel = TileMatrixSetInfo.Matrices.ToList().FindIndex(p => p.Identifier == TileMatrixSetLinkInfo.TileMatrixLimits.Last().TileMatrix);
                    }

                    _defaultMinLevelForWmts = GetMinLevel(TileMatrixSetInfo, ProjectionUnitToMeter, CoordSysBounds, tileMatrixLimits);
                    TileMatrixSet = TileMatrixSetInfo.Identifier;
                }

                SupportedInfoFormats = layerInfo.InfoFormats;
                Layer = layerInfo.Identifier;
            }
            catch (WmtsException)
            {
                // WMTS and WFS communication errors propagate to the caller; any other error is
                // swallowed, leaving whatever state was set before it.
                throw;
            }
            catch (WfsExceptionReportException)
            {
                throw;
            }
            catch (WfsCommunicateException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Chooses the first level to fill. With link limits, it returns the index of the matrix
        /// named by the limits entry, or 0 if no matrix has that name. Without limits, it walks
        /// from index 0 and stops at the first level where 512 pixels span less than the box's
        /// width or height. For example, with a box 100000 m wide and unit 1, pixel spans of 280,
        /// 140 and 70 m give 143360 and then 71680, so it stops at level 1. If no level qualifies,
        /// it returns the last index.
        /// </summary>
        public static int GetMinLevel(WmtsCapabilities.TileMatrixSetInfo tileMatrixSet, double projectionUnitToMeter, WmtsCapabilities.BoundsExtent bBox, WmtsCapabilities.TileMatrixLimitsInfo tileMatrixLimits)
        {
            int minLevel = 0;
            if (tileMatrixSet?.Matrices == null || !tileMatrixSet.Matrices.Any())
            {
                return minLevel;
            }

            try
            {
                // If the TileMatrixSetLink has TMS limits for the selected TMS
                if (tileMatrixLimits != null)
                {
                    // If a TileMatrix in this TMS has the same identifier as the TileMatrix in TileMatrixSetLimits, start filling the cache from there
                    minLevel = tileMatrixSet.Matrices.ToList().FindIndex(p => p.Identifier == tileMatrixLimits.TileMatrix);
                    if (minLevel < 0)
                    {
                        minLevel = 0;
                    }
                }
                else
                {
                    // Without a complete box there is nothing to measure against, so level 0 is
                    // returned.
                    if ((bBox == null) || (bBox.LowerCorner == null) || (bBox.UpperCorner == null))
                        return minLevel;

                    for (int i = 0; i < tileMatrixSet.Matrices.Count(); ++i)
                    {
                        // With a zero projection unit, GetTileDimensions reports a span of 0, so
                        // any non-zero box dimension stops the loop at level 0.
                        GetTileDimensions(out var pixelSpan, out var tileWidth, out var tileHeight,
                            projectionUnitToMeter, tileMatrixSet.Matrices.ElementAt(i));
                        minLevel = i;
                        if ((pixelSpan * _minPixelsCoveredByBBoxDimension < Math.Abs(bBox.UpperCorner.X - bBox.LowerCorner.X)) ||
                            (pixelSpan * _minPixelsCoveredByBBoxDimension < Math.Abs(bBox.UpperCorner.Y - bBox.LowerCorner.Y)))
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return minLevel;
        }

        /// <summary>
        /// Reports the tile range at a level as a Rectangle whose X and Y are the first column and
        /// row and whose Width and Height are last minus first, so the tile counts are Width+1 and
        /// Height+1. It always returns true. Errors other than WmtsException produce an empty
        /// rectangle.
        /// </summary>
        public bool GetMaxTilesAtLevel(int level, out Rectangle matrixSize)
        {
            try
            {
                if ((TileMatrixSetInfo == null) || (TileMatrixSetInfo.Matrices == null) || level < MinLevel || level > MaxLevel)
                {
                    throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                }

                WmtsCapabilities.TileMatrixLimitsInfo tileMatrixLimits = null;
                if ((TileMatrixSetLinkInfo != null) && (TileMatrixSetLinkInfo.TileMatrixLimits != null) && (TileMatrixSetLinkInfo.TileMatrixLimits.Any()))
                {
                    // Looks for a limits entry whose TileMatrix equals this level's matrix
                    // identifier; other levels fall back to bounds or to the whole matrix.
                    tileMatrixLimits = TileMatrixSetLinkInfo.TileMatrixLimits.FirstOrDefault(p => p.TileMatrix == TileMatrixSetInfo.Matrices.ElementAt(level).Identifier);
                }

                // These defaults mean "no limit", and the clamping below turns them into 0 and the
                // matrix width or height minus one.
                int minCol = -1;
                int minRow = -1;
                int maxCol = int.MaxValue;
                int maxRow = int.MaxValue;

                if (tileMatrixLimits != null)
                {
                    minCol = tileMatrixLimits.MinTileCol;
                    maxCol = tileMatrixLimits.MaxTileCol;
                    minRow = tileMatrixLimits.MinTileRow;
                    maxRow = tileMatrixLimits.MaxTileRow;
                }
                else
                {
                    // Bounds-based limits need both bounds and a non-zero unit; otherwise the
                    // whole matrix is used.
                    if ((CoordSysBounds != null) && (Math.Abs(ProjectionUnitToMeter) > double.Epsilon))
                    {
                        // Calculate the pixel span in meters and the dimensions of tiles at this level as displayed on this map.
                        var matrixInfo = TileMatrixSetInfo.Matrices.ElementAt(level);

                        // Projection units per pixel. With scale denominator 10000 and unit 1,
                        // this is 2.8, so a 256-pixel tile covers 716.8 units.
                        double pixelSpan = matrixInfo.ScaleDenominator * _pixelSizeInMeters / ProjectionUnitToMeter;
                        double tileWidth = pixelSpan * matrixInfo.TileWidth;
                        double tileHeight = pixelSpan * matrixInfo.TileHeight;
                        double xTopLeft = matrixInfo.TopLeftCorner.X;
                        double yTopLeft = matrixInfo.TopLeftCorner.Y;

                        double epsilon = 1e-6;

                        // Columns count rightwards from the top-left X. With top-left X -20000,
                        // lower X 0 and a tile width of 716.8, this gives floor(27.9) = 27. The
                        // epsilon puts a bound that lies exactly on an edge into the tile that
                        // starts there for the minimum, and into the tile that ends there for the
                        // maximum.
                        minCol = (int) Math.Floor((CoordSysBounds.LowerCorner.X - xTopLeft) / tileWidth + epsilon);
                        maxCol = (int) Math.Floor((CoordSysBounds.UpperCorner.X - xTopLeft) / tileWidth - epsilon);
                        // Rows count downwards from the top-left Y, so the first row comes from
                        // the upper Y and the last row from the lower Y.
                        minRow = (int) Math.Floor((yTopLeft - CoordSysBounds.UpperCorner.Y) / tileHeight + epsilon);
                        maxRow = (int) Math.Floor((yTopLeft - CoordSysBounds.LowerCorner.Y) / tileHeight - epsilon);
                    }
                }

                // TMS limit can be more than the actual matrix size
                // This happens when limits are calculated using a previous TMS
                // Update the limits as per current TMS
                if (minCol < 0)
                {
                    minCol = 0;
                }

                // Clamps to the matrix, because limits or bounds may reach past the tiles that
                // actually exist at this level.
                if (maxCol >= TileMatrixSetInfo.Matrices.ElementAt(level).MatrixWidth)
                {
                    maxCol = TileMatrixSetInfo.Matrices.ElementAt(level).MatrixWidth - 1;
                }

                if (minRow < 0)
                {
                    minRow = 0;
                }

                if (maxRow >= TileMatrixSetInfo.Matrices.ElementAt(level).MatrixHeight)
                {
                    maxRow = TileMatrixSetInfo.Matrices.ElementAt(level).MatrixHeight - 1;
                }

                // The tile matrix limits are in Cols and Rows.
                int width = maxCol - minCol;
                // An inclusive range: columns 27 to 31 give width 4, which describes five tiles.
                int height = maxRow - minRow;
                matrixSize = new Rectangle(minCol, minRow, width, height);
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                // A swallowed error yields an empty range while the method still returns true.
                matrixSize = new Rectangle(0, 0, 0, 0);
            }

            return true;
        }

        /// <summary>
        /// Converts a column counted from the start of the level's limits into the absolute
        /// TileCol. For example, with limits from 27 to 31, column 3 becomes 30 and column 5
        /// becomes 32, which exceeds Right (31) and throws. Swallowed errors return the input
        /// column unchanged.
        /// </summary>
        public int GetColumnForUrl(int col, int level)
        {
            int tileX = col;
            try
            {
                if (level < MinLevel || level > MaxLevel)
                {
                    throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                }

                if (GetMaxTilesAtLevel(level, out var matrixLimits))
                {
                    // Rectangle.Right is X plus Width, which equals the inclusive last column
                    // produced by GetMaxTilesAtLevel.
                    tileX += matrixLimits.Left;
                    if (tileX > matrixLimits.Right)
                    {
                        throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }

            return tileX;
        }

        /// <summary>
        /// Works like GetColumnForUrl for rows: it offsets by the first limited row and rejects
        /// rows beyond Bottom, which is the inclusive last row.
        /// </summary>
        public override int GetRowForUrl(int row, int level)
        {
            int tileY = row;
            try
            {
                if (level < MinLevel || level > MaxLevel)
                {
                    throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                }

                if (GetMaxTilesAtLevel(level, out var matrixLimits))
                {
                    tileY += matrixLimits.Y;
                    if (tileY > matrixLimits.Bottom)
                    {
                        throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }

            return tileY;
        }

        /// <summary>
        /// Fills the TileServerUrl template for one tile. Relative tile coordinates are validated
        /// and shifted by the level's limits, and the matrix identifier, row and column are
        /// substituted. Other exceptions return null instead of a URL.
        /// </summary>
        public override string GetUrl(int level, int tileX, int tileY)
        {
            string url = TileServerUrl;
            try
            {
                if (string.IsNullOrWhiteSpace(TileServerUrl))
                {
                    throw new WmtsException(Resources.WMTS_TileServerUrlParseError);
                }

                if ((TileMatrixSetInfo == null) || (TileMatrixSetInfo.Matrices == null) || level < MinLevel || level > MaxLevel)
                {
                    throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                }

                // Receives the relative, unshifted coordinates before they are translated to
                // server columns and rows.
                SetBaseFilename(level, tileX, tileY);
                int requestedX = GetColumnForUrl(tileX, level);
                int requestedY = GetRowForUrl(tileY, level);

                // Substitutes the matrix identifier of the level, not the level number, because
                // servers name their matrices freely.
                url = WmtsUtilities.UpdateTemplateParameter(url, "TileMatrix",
                    TileMatrixSetInfo.Matrices.ElementAt(level).Identifier);
                url = WmtsUtilities.UpdateTemplateParameter(url, "TileRow",
                    requestedY.ToString(CultureInfo.InvariantCulture));
                url = WmtsUtilities.UpdateTemplateParameter(url, "TileCol",
                    requestedX.ToString(CultureInfo.InvariantCulture));
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                url = null;
            }

            return url;
        }

        /// <summary>
        /// Picks the level that best fits a requested ground span per pixel. It then reports that
        /// level's tile size, the number of tiles in its limits and their combined bounds in
        /// projection units. It returns false only when the chosen level is much finer than
        /// requested and the mosaic would exceed 2560 pixels. Swallowed errors zero every output
        /// and still return true.
        /// </summary>
        public bool UpdateTilesInfo(double dPixelSpanInMeters, double dUnitToMeter, out int level, out Rect tileBounds,
            out Size tileSize, out Size matrixSize)
        {
            try
            {
                if ((TileMatrixSetInfo == null) || (TileMatrixSetInfo.Matrices == null) || !TileMatrixSetInfo.Matrices.Any())
                {
                    throw new WmtsException(Resources.WMTS_TileMatrixSetParseError);
                }

                // Get level based on dPixelSpanInMeters, if there is higher level, see if it's close enough to fit
                level = MinLevel;
                // Advances while the next level's meters per pixel is still at least the request.
                // For example, with spans of 280, 140 and 70 m and a request of 100 m, it stops at
                // the 140 m level, the finest one not finer than requested.
                while ((level < MaxLevel) && (TileMatrixSetInfo.Matrices.ElementAt(level + 1).ScaleDenominator *
                                              WmtsInfo._pixelSizeInMeters >= dPixelSpanInMeters))
                {
                    level++;
                }

                tileSize = new Size(TileMatrixSetInfo.Matrices.ElementAt(level).TileWidth,
                    TileMatrixSetInfo.Matrices.ElementAt(level).TileHeight);

                // Checked only after level and tileSize are set; the thrown WmtsException
                // propagates without the zeroed outputs.
                if (Math.Abs(dUnitToMeter) < double.Epsilon)
                {
                    throw new WmtsException(Resources.WMTS_TilesOutOfBoundsError);
                }

                double pixelSpan = TileMatrixSetInfo.Matrices.ElementAt(level).ScaleDenominator *
                                   WmtsInfo._pixelSizeInMeters / dUnitToMeter;

                double tileWidth = TileMatrixSetInfo.Matrices.ElementAt(level).TileWidth * pixelSpan;
                double tileHeight = TileMatrixSetInfo.Matrices.ElementAt(level).TileHeight * pixelSpan;
                this.GetMaxTilesAtLevel(level, out var maxtiles);
                // Adds one to each dimension because GetMaxTilesAtLevel reports the difference
                // between inclusive bounds.
                matrixSize = new Size(maxtiles.Width + 1, maxtiles.Height + 1);

                // If the pixel span is less than half the coordsys span of image, do not get the image to show 
                if (TileMatrixSetInfo.Matrices.ElementAt(level).ScaleDenominator * WmtsInfo._pixelSizeInMeters <
                    dPixelSpanInMeters / 2.0)
                {
                    // If the size of the matrix to be returned exceeds 2560 x 2560 pixels, do not attempt
                    if ((tileSize.Width * matrixSize.Width > 2560) || (tileSize.Height * matrixSize.Height > 2560))
                    {
                        // The level and tileSize outputs keep their computed values on this early
                        // false return.
                        matrixSize = new Size(0, 0);
                        tileBounds = new Rect(0.0, 0.0, 0.0, 0.0);
                        return false;
                    }
                }

                // Width and height cover every tile in the limits. X and Y are the top-left corner
                // of the first limited tile: with top-left X -20000, first column 27 and tile
                // width 716.8, X = -646.4. Y is that tile's top edge because rows grow downwards.
                tileBounds = new Rect(0, 0, matrixSize.Width * tileWidth, matrixSize.Height * tileHeight)
                {
                    X = TileMatrixSetInfo.Matrices.ElementAt(level).TopLeftCorner.X + this.GetColumnForUrl(0, level) * tileWidth,
                    Y = TileMatrixSetInfo.Matrices.ElementAt(level).TopLeftCorner.Y - this.GetRowForUrl(0, level) * tileHeight
                };
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                level = 0;
                tileBounds = new Rect(0, 0, 0.0, 0.0);
                matrixSize = new Size(0, 0);
                tileSize = new Size(0, 0);
            }

            return true;
        }

        /// <summary>
        /// Fetches version 1.0.0 capabilities and replaces this instance's TileMatrixSetInfo with
        /// the named set. It returns that set's EPSG code and the layer's bounds extended to whole
        /// tiles. The result is always true; swallowed errors null both outputs.
        /// </summary>
        public bool GetCooordSysBoundsInfoForTileMatrixSet(int overrideCoordinateOrder, string tileMatrixSet, string layer, out string epsgCode, out WmtsCapabilities.BoundsExtent coordSysBounds)
        {
            try
            {
                coordSysBounds = null;
                if (tileMatrixSet == null)
                {
                    throw new WmtsException(Resources.WMTS_CoordsysError);
                }

                // An integer that is not a defined member of the enum falls back to Off.
                WmtsCapabilities.WmtsOverrideCoordinateOrderSetting overrideSetting = Enum.IsDefined(typeof(WmtsCapabilities.WmtsOverrideCoordinateOrderSetting), overrideCoordinateOrder) ? (WmtsCapabilities.WmtsOverrideCoordinateOrderSetting)overrideCoordinateOrder : WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off;
                var wmtsCapabilities = WmtsCapabilities.GetCapabilities(WmtsUtilities.GetWmtsServerInfo(UtilityController, CapabilitiesUrl, CapabilitiesUrl), "1.0.0", CacheDir, overrideSetting);
                TileMatrixSetInfo = wmtsCapabilities.TileMatrixSets.FirstOrDefault(p => p.Identifier == tileMatrixSet);

                // Matches the layer by identifier or title. If no layer matches, First throws, and
                // the general catch turns that into null outputs.
                WmtsCapabilities.WmtsLayerInfo layerInfo = wmtsCapabilities.LayerInfos.First(x => x.Identifier != null && (x.Identifier.Equals(layer) || x.Title.Equals(layer)));
                coordSysBounds = GetCoordSysBoundsInfo((IWmtsUtilityController)UtilityController, TileMatrixSetInfo, layerInfo, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On == overrideSetting, true);

                // Checked after the bounds call, so an empty or unknown set still fails here with
                // a coordinate-system error.
                if (TileMatrixSetInfo?.Matrices == null || !TileMatrixSetInfo.Matrices.Any())
                {
                    throw new WmtsException(Resources.WMTS_CoordsysError);
                }

                epsgCode = TileMatrixSetInfo.EpsgCode;
            }
            catch (WmtsException) { throw; }
            catch (WfsExceptionReportException) { throw; }
            catch (WfsCommunicateException) { throw; }
            catch (MiWFS.WfsCapabilitiesReader.WfsCapabilitiesReadException) { throw; }
            catch (Exception)
            {
                epsgCode = null;
                coordSysBounds = null;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds TileServerUrl from Layer, TileMatrixSet, Style, ImageFormat and
        /// PassThroughParams, and records the server's WMTS version. It uses the key-value or REST
        /// form that the capabilities offer for GetTile.
        /// </summary>
        public void GetTileUrl()
        {
            try
            {
                ServerInfo serverInfo = WmtsUtilities.GetWmtsServerInfo(UtilityController, CapabilitiesUrl, CapabilitiesUrl);
                if (serverInfo == null)
                {
                    return;
                }
                // Creates a fresh ServerInfo from the capabilities URL that carries over only the
                // request and read timeouts from the stored server information.
                WmtsCapabilities wmtsCapabilities = WmtsCapabilities.GetCapabilities(new ServerInfo(CapabilitiesUrl, string.Empty, string.Empty, string.Empty, serverInfo.RequestTimeOut, serverInfo.ReadTimeOut, false), "1.0.0", CacheDir, OverrideCoordinateOrder);

                if (wmtsCapabilities != null)
                {
                    Version = wmtsCapabilities.WmtsVersion.ToString();

                    // find layer and tms
                    var layerInfo =
                        wmtsCapabilities.LayerInfos.FirstOrDefault(t => t != null && (t.Title == Layer || t.Identifier == Layer));
                    var tileMatrixSetInfo =
                        wmtsCapabilities.TileMatrixSets.FirstOrDefault(t =>
                            t != null && (t.Title == TileMatrixSet || t.Identifier == TileMatrixSet));
                    if (string.IsNullOrWhiteSpace(layerInfo?.Identifier) ||
                        string.IsNullOrWhiteSpace(tileMatrixSetInfo?.Identifier))
                    {
                        throw new WmtsException(Resources.WMTS_GetTileUrlCreationError);
                    }

                    switch (wmtsCapabilities.GetTileServiceMode)
                    {
                        case WmtsCapabilities.WmtsServiceMode.Kvp:
                            // Without a dedicated GET endpoint, falls back to the capabilities URL
                            // with its query string removed.
                            string urls = string.IsNullOrWhiteSpace(wmtsCapabilities.KvpTileResourceForHttpGet) ? new Uri(wmtsCapabilities.CapabilitiesUrl).GetLeftPart(UriPartial.Path) : wmtsCapabilities.KvpTileResourceForHttpGet;
                            var queryString = WmtsUtilities.CreateKvpUrl(
                                urls,
                                $"service=WMTS&request=GetTile&version={wmtsCapabilities.WmtsVersion}"
                            );
                            // Doubled braces in the interpolated string produce literal
                            // {TileMatrix}, {TileRow} and {TileCol} placeholders that GetUrl fills
                            // later.
                            TileServerUrl = queryString +
                                            $"&layer={layerInfo.Identifier}&style={Style}&format={ImageFormat}" +
                                            $"&tileMatrixSet={tileMatrixSetInfo.Identifier}&tileMatrix={{TileMatrix}}" +
                                            "&TileRow={TileRow}&TileCol={TileCol}";
                            // Each non-blank pass-through key is appended as key=value, with the
                            // value as stored.
                            if (PassThroughParams != null && PassThroughParams.Any())
                            {
                                TileServerUrl = PassThroughParams.Keys.Where(key => !string.IsNullOrWhiteSpace(key))
                                    .Aggregate(TileServerUrl,
                                        (current, key) => current + "&" + key + "=" + PassThroughParams[key]);
                            }

                            // Dimensions without a pass-through value are appended with their
                            // server default, so each dimension appears once.
                            if (layerInfo.DimensionInfos != null && layerInfo.DimensionInfos.Any())
                            {
                                TileServerUrl = layerInfo.DimensionInfos.Where(key =>
                                    key != null && (PassThroughParams == null ||
                                                    !PassThroughParams.ContainsKey(key.Identifier))).Aggregate(
                                    TileServerUrl,
                                    (current, key) => current + "&" + key.Identifier + "=" + key.Default);
                            }

                            break;
                        case WmtsCapabilities.WmtsServiceMode.Rest:
                            // Ordinal, case-sensitive comparison with "tile". When no such
                            // template exists, TileServerUrl keeps its previous value.
                            var resourceUrl = layerInfo.ResourceUrls.FirstOrDefault(p => p.ResourceType == "tile");
                            if (resourceUrl != null)
                            {
                                var templateUrl = resourceUrl.Template;
                                templateUrl = WmtsUtilities.UpdateTemplateParameter(templateUrl, "format", ImageFormat);
                                templateUrl = WmtsUtilities.UpdateTemplateParameter(templateUrl, "style", Style);
                                templateUrl = WmtsUtilities.UpdateTemplateParameter(templateUrl, "TileMatrixSet",
                                    tileMatrixSetInfo.Identifier);

                                if (PassThroughParams != null && PassThroughParams.Any())
                                {
                                    templateUrl = PassThroughParams.Keys.Where(key => !string.IsNullOrWhiteSpace(key))
                                        .Aggregate(templateUrl,
                                            (current, key) => WmtsUtilities.UpdateTemplateParameter(current, key,
                                                PassThroughParams[key]));
                                }

                                // Runs after the pass-through substitution, offering each
                                // dimension's default for the same template.
                                if (layerInfo.DimensionInfos != null && layerInfo.DimensionInfos.Any())
                                {
                                    templateUrl = layerInfo.DimensionInfos.Where(key => key != null).Aggregate(
                                        templateUrl,
                                        (current, key) =>
                                            WmtsUtilities.UpdateTemplateParameter(current, key.Identifier,
                                                key.Default));
                                }

                                TileServerUrl = templateUrl;
                            }

                            break;
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (WfsExceptionReportException)
            {
                throw;
            }
            catch (WfsCommunicateException)
            {
                throw;
            }
            catch (MiWFS.WfsCapabilitiesReader.WfsCapabilitiesReadException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Converts a matrix's scale to the span of one pixel and of one tile in projection units.
        /// For example, scale 10000 and unit 1 give 2.8 and, for 256-pixel tiles, 716.8. A zero
        /// unit or a null matrix leaves all three at 0.
        /// </summary>
        public static void GetTileDimensions(out double pixelSpan, out double tileWidth, out double tileHeight, double projectionUnitInMeter, WmtsCapabilities.TileMatrixInfo matrix)
        {
            pixelSpan = tileWidth = tileHeight = 0;

            if (Math.Abs(projectionUnitInMeter) > double.Epsilon && (matrix != null))
            {
                pixelSpan = matrix.ScaleDenominator * WmtsInfo._pixelSizeInMeters / projectionUnitInMeter;
                tileWidth = matrix.TileWidth * pixelSpan;
                tileHeight = matrix.TileHeight * pixelSpan;
            }
        }

        /// <summary>
        /// Returns the matrix's full extent: lower-left (top-left X, top-left Y − height) and
        /// upper-right (top-left X + width, top-left Y). For example, 4×4 tiles of 716.8 span
        /// 2867.2 units each way. It returns null for a null matrix or on error.
        /// </summary>
        public static WmtsCapabilities.BoundsExtent GetMatrixBbox(WmtsCapabilities.TileMatrixInfo matrix, double projectionUnitInMeter)
        {
            WmtsCapabilities.BoundsExtent matrixBbox = null;

            try
            {
                GetTileDimensions(out _, out var tileWidth, out var tileHeight, projectionUnitInMeter, matrix);

                if (matrix != null)
                {
                    double width = matrix.MatrixWidth * tileWidth;
                    double height = matrix.MatrixHeight * tileHeight;
                    matrixBbox = new WmtsCapabilities.BoundsExtent(
                        new WmtsCapabilities.MapPoint(matrix.TopLeftCorner.X, matrix.TopLeftCorner.Y - height),
                        new WmtsCapabilities.MapPoint(matrix.TopLeftCorner.X + width, matrix.TopLeftCorner.Y));
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return matrixBbox;
        }

        public static void ExtendExtentToCoverFullTile(ref WmtsCapabilities.BoundsExtent bBox, WmtsCapabilities.TileMatrixSetInfo tileMatrixSet, double projectionUnitInMeter, WmtsCapabilities.WmtsLayerInfo layerInfo)
        {
            // A zero or negative projection unit returns immediately, because tile sizes could not
            // be computed.
            if ((bBox == null) || (tileMatrixSet == null) || (layerInfo == null) || (projectionUnitInMeter < double.Epsilon))
                return;

            WmtsCapabilities.TileMatrixLimitsInfo tileMatrixLimits = null;

            var tmsl = layerInfo.TileMatrixSetLinks?.FirstOrDefault(p =>
                p.TileMatrixSet != null && p.TileMatrixSet.Equals(tileMatrixSet.Identifier));

            if ((tmsl?.TileMatrixLimits != null) && (tmsl.TileMatrixLimits.Any()))
            {
                tileMatrixLimits = tmsl.TileMatrixLimits.ElementAt(0);
            }

            // Snapping uses the level that GetMinLevel picks for this box, limited by the layer's
            // first limits entry when one exists.
            int matrixNumber = GetMinLevel(tileMatrixSet, projectionUnitInMeter, bBox, tileMatrixLimits);

            var matrix = tileMatrixSet.Matrices.ElementAt(matrixNumber);
            var matrixBbox = GetMatrixBbox(matrix, projectionUnitInMeter);

            GetTileDimensions(out _, out var tileWidth, out var tileHeight, projectionUnitInMeter, matrix);

            if (matrixBbox == null)
                return;

            try
            {
                // Extend the bounding box based on the matrix to cover entire tile
                if (matrixBbox.LowerCorner != null && matrixBbox.LowerCorner.X < bBox.LowerCorner.X)
                {
                    var x = matrixBbox.LowerCorner.X;
                    // Steps right from the matrix's left edge one tile at a time and stops at the
                    // left edge of the tile containing the box's lower X. With left edge -20000,
                    // tile 716.8 and lower X 0, it stops at -646.4.
                    for (; (x + tileWidth) < bBox.LowerCorner.X; x += tileWidth)
                    {
                    }

                    // The box's corner object is changed in place, so every holder of this
                    // BoundsExtent sees the extended edge.
                    bBox.LowerCorner.X = x;
                }

                if (matrixBbox.LowerCorner != null && matrixBbox.LowerCorner.Y < bBox.LowerCorner.Y)
                {
                    var y = matrixBbox.LowerCorner.Y;
                    for (; (y + tileHeight) < bBox.LowerCorner.Y; y += tileHeight)
                    {
                    }

                    bBox.LowerCorner.Y = y;
                }

                // Steps left from the matrix's right edge to the right edge of the tile containing
                // the box's upper X. Each side changes only if the box lies inside the matrix on
                // that side.
                if (matrixBbox.UpperCorner != null && matrixBbox.UpperCorner.X > bBox.UpperCorner.X)
                {
                    var x = matrixBbox.UpperCorner.X;
                    for (; (x - tileWidth) > bBox.UpperCorner.X; x -= tileWidth)
                    {
                    }

                    bBox.UpperCorner.X = x;
                }

                if (matrixBbox.UpperCorner != null && matrixBbox.UpperCorner.Y > bBox.UpperCorner.Y)
                {
                    var y = matrixBbox.UpperCorner.Y;
                    for (; (y - tileHeight) > bBox.UpperCorner.Y; y -= tileHeight)
                    {
                    }

                    bBox.UpperCorner.Y = y;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Chooses bounds in the target EPSG code: the layer extent for that code, then the WGS84
        /// extent (transformed if needed), then the matrix set's extent. Bounds may be extended to
        /// whole tiles. With the override on, or when nothing is found, it uses the first matrix's
        /// full box. Errors yield null.
        /// </summary>
        public static WmtsCapabilities.BoundsExtent GetCoordSysBoundsInfo(IWmtsUtilityController utilityController,
            WmtsCapabilities.TileMatrixSetInfo matrixSetInfo, WmtsCapabilities.WmtsLayerInfo layerInfo,
            bool bOverrideCoordinateOrder, bool bExtendExtent = false, string epsgCodeStr = null)
        {
            // A caller-given EPSG code replaces the matrix set's own code, both for choosing the
            // extent and for the unit lookup.
            var epsgCode = string.IsNullOrEmpty(epsgCodeStr) 
                ? matrixSetInfo?.EpsgCode
                : epsgCodeStr;

            WmtsCapabilities.BoundsExtent coordSysBounds = null;
            try
            {
                if (utilityController != null && matrixSetInfo != null && layerInfo != null)
                {
                    if (!bOverrideCoordinateOrder)
                    {
                        if (layerInfo.Extents != null && layerInfo.Extents.Any())
                        {
                            // When the layer lists extents but none has this code, the result is
                            // null and the matrix box fallback below applies.
                            coordSysBounds = layerInfo.Extents.FirstOrDefault(e => e.EpsgCode == epsgCode)?.Extent;
                        }
                        else if (layerInfo.WgsExtent != null)
                        {
                            // A code of "4326" uses the WGS84 extent directly; any other code asks
                            // the controller to transform it.
                            if (epsgCode.Equals("4326"))
                                coordSysBounds = layerInfo.WgsExtent;
                            else
                                utilityController.GetBBoxFromWgs84BBox(epsgCode, layerInfo.WgsExtent, out coordSysBounds);
                        }
                        else if (matrixSetInfo.Extent != null)
                        {
                            coordSysBounds = matrixSetInfo.Extent;
                        }
                    }


                    utilityController.GetProjectionUnitInMeter(epsgCode, out var projectionUnitInMeter);
                    // Extension happens before the fallback, so a box taken from the first matrix
                    // is never extended.
                    if (bExtendExtent && coordSysBounds != null)
                    {
                        ExtendExtentToCoverFullTile(ref coordSysBounds, matrixSetInfo, projectionUnitInMeter, layerInfo);
                    }

                    // In override mode, the first matrix's box replaces any extent chosen above.
                    if (bOverrideCoordinateOrder || coordSysBounds == null)
                    {
                        var matrix = matrixSetInfo.Matrices?.FirstOrDefault();
                        if (matrix != null)
                        {
                            coordSysBounds = GetMatrixBbox(matrix, projectionUnitInMeter);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return coordSysBounds;
        }

        /// <summary>
        /// Pop up dialog to create a Wmts table using already open web server connection
        /// </summary>
        /// <param name="hwnd">Parent window handle for dialog</param>
        /// <param name="utilityController">reference to the utility controller class</param>
        /// <param name="tsServerInfo">Wmts tile server info containing information for opened Wmts table</param>
        /// <param name="tabPath">full path to the opened Wmts table</param>
        /// <param name="alias">name of the opened Wmts table</param>
        /// <returns>true if table was opened else false or null if operation was aborted</returns>
        public static bool? WmtsPropDlg(IntPtr hwnd, IWmtsUtilityController utilityController,
            IWmtsTileServerInfo tsServerInfo, string tabPath, string alias)
        {
            bool? createdStatus = null;
            WMTSControl wmtsctl = null;
            try
            {
                // Invalid arguments return false before any dialog is created.
                if (IntPtr.Zero == hwnd || utilityController == null || tsServerInfo == null || tabPath == null || alias == null)
                {
                    return false;
                }

                wmtsctl = new WMTSControl(utilityController, hwnd, tsServerInfo, tabPath, alias);
                createdStatus = wmtsctl.ShowModalDialog(hwnd, true);
                // Checked after the dialog closes; this exception propagates to the caller.
                if (wmtsctl.IsUnSupportedProjection) throw new WmtsException(Resources.WMTS_UnSupportedProjectionError);


                // Re-create table only if selected layer or tms has changed else just return
                // Delete current table and create new table
                var tms = wmtsctl._currentServerCapabilities.TileMatrixSets.FirstOrDefault(p => p.Title == wmtsctl.TileMatrixSet || p.Identifier == wmtsctl.TileMatrixSet);
                string selectedTms = null;
                if (tms != null)
                {
                    // A matching matrix set without an identifier throws here, and the general
                    // catch swallows it.
                    selectedTms = tms.Identifier ?? throw new ArgumentNullException("tileMatrixSet");
                }

                // Reads the open table's current coordinate system string so that it can be
                // compared with the one chosen in the dialog.
                string coordsys = utilityController.EvalMapBasicCommand("TableInfo(" + alias + ", " + _tabInfoCoordsysClause + ")", true, true);

                // The table is recreated if the layer, matrix set, override, style, format,
                // coordinate system or dimension values differ from the open table.
                bool needsRecreating = !(
                        ((wmtsctl.LayerIdentifier == tsServerInfo.Layer) &&
                        (selectedTms == tsServerInfo.TileMatrixSet) &&
                        (wmtsctl.OverrideCoordinateOrder == tsServerInfo.OverrideCoordinateOrder) &&
                        (wmtsctl.LayerStyle == tsServerInfo.Style) &&
                        (wmtsctl.ImageFormat == tsServerInfo.ImageFormat) &&
                        (wmtsctl.CoordSysString == coordsys) &&
                        !wmtsctl.HasDimensionsChanged)
                    );

                if ((createdStatus.HasValue) && ((bool)createdStatus) && needsRecreating)
                {
                    string command = "close table " + alias;
                    // The table is closed first; only if the close command succeeds is it
                    // recreated, with bNoPost true so it reopens through explicit commands.
                    if (utilityController.RunMapBasicCommand(command, true, true))
                    {
                        WmtsCommonDlg(wmtsctl, hwnd, utilityController, alias, true);
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // On the normal path, the method returns the dialog's DialogResult rather than the
                // earlier result, and null if the control was never created. The early return of
                // false is already fixed and is not changed by this assignment.
                createdStatus = wmtsctl?.DialogResult;
            }

            return createdStatus;
        }

        /// <summary>
        /// Returns a coordinate system string for a user-chosen EPSG code, built from bounds
        /// computed for that code and extended to whole tiles. It returns null when the controller
        /// has no user choice, an argument is null or an error occurs.
        /// </summary>
        public static string GetUserSpecifiedCoordSysStr(IWmtsUtilityController utilityController,
            WmtsCapabilities.TileMatrixSetInfo matrixSetInfo, WmtsCapabilities.WmtsLayerInfo layerInfo,
            bool bOverrideCoordinateOrder)
        {
            string mapBasiccoordsys = null;
            try
            {
                if (utilityController != null && matrixSetInfo != null && layerInfo != null)
                {
                    string userSpecifiedCoordsys = utilityController.GetUserSpecifiedCoordSys();
                    if (!string.IsNullOrEmpty(userSpecifiedCoordsys))
                    {
                        WmtsCapabilities.BoundsExtent boundsExtent = GetCoordSysBoundsInfo(utilityController,
                            matrixSetInfo, layerInfo, bOverrideCoordinateOrder, true, userSpecifiedCoordsys);

                        mapBasiccoordsys = utilityController.GetCoordSysStr(userSpecifiedCoordsys, boundsExtent);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return mapBasiccoordsys;
        }

        /// <summary>
        /// Builds and runs the Create Table command for the dialog's selection, then opens the new
        /// table in the preferred view. Nothing happens unless the matrix set and the layer are
        /// both found in the dialog's capabilities.
        /// </summary>
        public static void WmtsCommonDlg(WMTSControl wmtsctl, IntPtr hwnd, IWmtsUtilityController utilityController, string alias, bool bNoPost)
        {
            if (wmtsctl == null || utilityController == null || string.IsNullOrEmpty(alias))
                return;

            try
            {
                var layerInfo = wmtsctl._currentServerCapabilities.LayerInfos.FirstOrDefault
                    (p => p.Identifier == wmtsctl.LayerIdentifier);
                // Doubling each quote escapes values that are placed inside quoted strings in the
                // command.
                var layerStyle = wmtsctl.LayerStyle?.Replace("\"", "\"\"");

                var tms = wmtsctl._currentServerCapabilities.TileMatrixSets.FirstOrDefault(p =>
                    p.Title == wmtsctl.TileMatrixSet || p.Identifier == wmtsctl.TileMatrixSet);
                if (tms != null)
                {
                    var selectedTms = tms.Identifier;
                    var imageFormat = wmtsctl.ImageFormat?.Replace("\"", "\"\"");
                    var coordsys = wmtsctl.CoordSysString;

                    if (layerInfo != null)
                    {
                        var layerIdentifier = layerInfo.Identifier?.Replace("\"", "\"\"");
                        var selectedTmsIdentifier = selectedTms?.Replace("\"", "\"\"");
                        var capabilitiesUrl = wmtsctl._currentServerCapabilities.CapabilitiesUrl?.Replace("\"", "\"\"");
                        // The override clause is added only when the override is On; otherwise the
                        // command omits it.
                        var overrideCoordinateOrder = wmtsctl.OverrideCoordinateOrder == WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On ? " override coordinate order on " : "";
                        var passThroughTags = "";
                        if (wmtsctl.DimensionsData != null && wmtsctl.DimensionsData.Any())
                        {
                            passThroughTags = " passthrough ";
                            for (var i = 0; i < wmtsctl.DimensionsData.Count; i++)
                            {
                                var dimension = wmtsctl.DimensionsData.ElementAt(i);
                                if (i > 0)
                                {
                                    passThroughTags += ", ";
                                }

                                // Each dimension becomes a quoted identifier followed by a quoted
                                // value, and pairs are separated by commas after a single
                                // passthrough keyword.
                                passThroughTags += "\"" + dimension.Identifier?.Replace("\"", "\"\"") + "\"  \"" + dimension.UserSelectedValue?.Replace("\"", "\"\"") + "\"";
                            }
                        }

                        string command =
                            "Create Table \"" + alias + "\" File \"" + wmtsctl.TabFilePath + "\"  Type TILESERVER TileType \"WMTS\" " +
                            $"{overrideCoordinateOrder} URL\"{capabilitiesUrl}\" " +
                            $" layer \"{layerIdentifier}\" " +
                            $" tilematrixset \"{selectedTmsIdentifier}\" " +
                            $" style \"{layerStyle}\" " +
                            $" format \"{imageFormat}\" " +
                            $"{coordsys}{passThroughTags}";

                        // A failed create command stops here, so no open command is attempted.
                        if (!utilityController.RunMapBasicCommand(command, true, bNoPost))
                            return;

                        // For a new table, the controller's OpenTable applies the preferred view
                        // index. When recreating, the table is reopened by command and then added
                        // to the current map or a new map according to the preference.
                        if (!bNoPost)
                        {
                            utilityController.OpenTable(wmtsctl.TabFilePath,
                                wmtsctl.GetPreferredViewIndex());
                        }
                        else
                        {
                            if (wmtsctl.PreferredView.Option == WMTSControl.PreferredViewOption.Automatic)
                            {
                                utilityController.RunMapBasicCommand(
                                    "Open Table \"" + wmtsctl.TabFilePath + "\" view Automatic",
                                    true, true);
                            }
                            else
                            {
                                // A failed open stops here, so no map command runs for the table.
                                if (!utilityController.RunMapBasicCommand("Open Table \"" + wmtsctl.TabFilePath + "\"",
                                    true, true))
                                    return;
                                switch (wmtsctl.PreferredView.Option)
                                {
                                    case WMTSControl.PreferredViewOption.CurrentMapper:
                                        utilityController.RunMapBasicCommand("Add Map Auto layer " + alias, true, true);
                                        break;
                                    case WMTSControl.PreferredViewOption.NewMapper:
                                        utilityController.RunMapBasicCommand("Map From " + alias, true, true);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (WmtsException)
            {
                throw;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Precedence is the stored timeout attribute, then a positive read timeout from the server
        /// information, then the controller default. The server information is looked up even when
        /// the attribute exists. A non-numeric stored value makes int.Parse throw out of the
        /// getter.
        /// </summary>
        public override int ReadTimeout
        {
            get
            {
                string time = GetAttributeValue(_root, _tagTimeouts, _attrReadtimeout, true);
                var serverInfo = WmtsUtilities.GetWmtsServerInfo(UtilityController, CapabilitiesUrl, null);
                int timeout = UtilityController.DefaultTileServerReadTimeout;
                if ((serverInfo != null) && (serverInfo.ReadTimeOut > 0))
                {
                    timeout = serverInfo.ReadTimeOut;
                }
                if (time == null)
                {
                    return timeout;
                }

                return int.Parse(time);
            }
        }
        /// <summary>
        /// Uses the same precedence as ReadTimeout: the stored request timeout attribute first,
        /// then a positive server value, then the controller default.
        /// </summary>
        public override int RequestTimeout
        {
            get
            {
                string time = GetAttributeValue(_root, _tagTimeouts, _attrRequesttimeout, true);
                var serverInfo = WmtsUtilities.GetWmtsServerInfo(UtilityController, CapabilitiesUrl, null);
                int timeout = UtilityController.DefaultTileServerRequestTimeout;
                if ((serverInfo != null) && (serverInfo.RequestTimeOut > 0))
                {
                    timeout = serverInfo.RequestTimeOut;
                }
                if (time == null)
                {
                    return timeout;
                }

                return int.Parse(time);
            }
        }

        /// <summary>
        /// Shows the dialog for a new WMTS table. On OK, it derives the table alias from the chosen
        /// path and creates and opens the table. All exceptions, including WmtsException, are
        /// swallowed, and the result follows the same finally rule as WmtsPropDlg.
        /// </summary>
        public static bool? WmtsDlg(IntPtr hwnd, IWmtsUtilityController utilityController,
            string cacheDirectory)
        {
            bool? createdStatus = null;
            WMTSControl wmtsctl = null;
            try
            {
                if (IntPtr.Zero == hwnd || utilityController == null || string.IsNullOrWhiteSpace(cacheDirectory))
                {
                    return false;
                }

                wmtsctl = new WMTSControl(utilityController, cacheDirectory, hwnd);
                createdStatus = wmtsctl.ShowModalDialog(hwnd, true);

                if ((createdStatus.HasValue && createdStatus.Value))
                {
                    string tabNameCommand = "PathToTableName$(\"" + wmtsctl.TabFilePath + "\")";

                    // An empty alias skips table creation even though the dialog returned OK.
                    string alias = utilityController.EvalMapBasicCommand(tabNameCommand, true, true);
                    if (!string.IsNullOrEmpty(alias))
                    {
                        WmtsCommonDlg(wmtsctl, hwnd, utilityController, alias, false);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                createdStatus = wmtsctl?.DialogResult;
            }

            return createdStatus;
        }
    }

}
