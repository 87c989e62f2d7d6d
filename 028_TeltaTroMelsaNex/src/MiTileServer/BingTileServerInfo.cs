using System.Drawing;
using mibase.Properties;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiGeometry;
using System;
using System.Web;
using System.Xml;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Specialized version of the base QuadTileServerInfo 
    /// class for accessing the Bing tile server.
    /// </summary>
    public sealed class BingTileServerInfo : QuadKeyTileServerInfo
    {
        #region Bing Tile Layer Variables
        /// <summary>
        /// Specific types of "Bing Tile Servers" that will be determined by inspecting the url. 
        /// </summary>
        public enum TileType
        {
            Road,
            Aerial,
            Hybrid
        };

        private TileType _tileType { get; set; }

        /// <summary>
        /// Indexed by the TileType value, so the order must match the enum: Road, Aerial, Hybrid.
        /// </summary>
        private readonly char[] _tileTypeChar = { 'r', 'a', 'h'};

        /// <summary>
        /// Static, so the roads permission is asked for once and shared by every instance.
        /// </summary>
        private static bool _bDetermineRoadsInitialization;
        private static bool _bAllowRoads;

        /// <summary>
        /// Internet address partial text that will match with a Bing internet address
        /// </summary>
        private const string _bingPartialUrl = "virtualearth.net";

        private readonly BingCapabilities _capabilities;

        /// <summary>
        /// Indexed by TileType like _tileTypeChar, giving each tile type its own cache directory.
        /// </summary>
        private readonly string[] _cachePartialName = { "BingRoads", "BingAerial", "BingHybrid" };

        private const string _defaultAttributionFontString = "Font (\"Tahoma\",256,8,{0},{1})";
        #endregion

        /// <summary>
        /// Constructor for Bing server info
        /// </summary>
        /// <param name="utilityController"> </param>
        public BingTileServerInfo(ITsUtilityController utilityController) : base(utilityController)
        {
        }

        /// <summary>
        /// Internal Bing Tile Server Info initialization constructor
        /// </summary>
        /// <param name="xmlFile">Name of the config file that has tile server configuration</param>
        /// <param name="xmlDoc">TileServerXmlDocument node for the Tile Server</param>
        /// <param name="cachename">Tile server uses a custom cache for it's offline use, this is the cache name  to use</param>
        /// <param name="tempDir">The path to the temporary directory</param>
        /// <param name="utilityController"> </param>
        public BingTileServerInfo(string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, ITsUtilityController utilityController)
            : base(xmlFile, xmlDoc, cachename, tempDir, utilityController)
        {
            _tileType = DetermineTileType(TileServerUrl);
            // For example tempDir "C:\tmp\" and Aerial give "C:\tmp\BingAerial".
            _sCacheName = String.Format("{0}{1}", tempDir, _cachePartialName[(int) _tileType]);
            _capabilities = new BingCapabilities(_sCacheName, _tileType);
        }

        private static string RemoveQueryParametersFromUrl(string url, params string[] parametersToRemove)
        {
            var uri = new Uri(url);

            var queryString = HttpUtility.ParseQueryString(uri.Query);

            if(parametersToRemove != null)
            {
                foreach(string parameter in parametersToRemove)
                {
                    queryString.Remove(parameter);
                }
            }

            var newUri = uri.GetLeftPart(UriPartial.Path);

            return queryString.Count <= 0 ? newUri : 
                string.Format("{0}?{1}", newUri, queryString);
        }

        /// <summary>
        /// Get the final tile url for this server
        /// </summary>
        /// <param name="level"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public override string GetUrl(int level, int column, int row)
        {
            var sTile = GetQuadKey(level, column, row);
            SetBaseFilename(sTile);
            // The tile's quad key replaces the {quadkey} token and the "n" query parameter is
            // dropped from the final address.
            return RemoveQueryParametersFromUrl(_capabilities.TileServerUrl.Replace("{quadkey}", sTile), "n");
        }

        /// <summary>
        /// Default attribution text font is black.
        /// </summary>
        /// <remarks>We'll adjust the color of the attribution text (black or white) so that it contrasts against
        /// the background color. There are competing requirements from the TS document (dynamic change in the color
        /// of the font) and from our limited support for the communication of the font. At this point, the basic font classes
        /// in Common.Interfaces handle minimal work on colors and they now can toggle between black and white.</remarks>
        private static readonly int _black = Color.Black.ToArgb() & 0xffffff;

        /// <summary>
        /// White that we can toggle back and forth for.
        /// </summary>
        private static readonly int _white = Color.White.ToArgb() & 0xffffff;

        /// <summary>
        /// The font used to render the text for the cartographic representation of the bing attribution.
        /// </summary>
        public override string AttributionFont
        {
            get
            {
                // Road maps swap the two colour values relative to the aerial types, so the text
                // contrasts with the lighter or darker imagery.
                return string.Format(_defaultAttributionFontString,
                    _tileType == TileType.Road ? _black : _white,
                    _tileType == TileType.Road ? _white : _black);
            }
        }

        /// <summary>
        /// Get the attribution text for this location.
        /// </summary>
        /// <param name="level">Zoom level</param>
        /// <param name="mbr"> </param>
        /// <returns>
        /// The text, possibly empty, to be used in the aggregate attribution shown for any given zoom and any given area.
        /// Note that this returns all the attribution in a given area, which could look horrid at large zooms, where there
        /// may be several attirbution strings.
        /// </returns>
        public override string GetAttributionText(int level, DRect mbr)
        {
            return _capabilities.GetAttributionText(level, mbr);
        }

        /// <summary>
        /// Minimum available zoom level
        /// </summary>
        public override int MinLevel
        {
            get
            {
                return _capabilities.MinLevel;
            }
        }

        /// <summary>
        /// Maximum available zoom level
        /// </summary>
        public override int MaxLevel
        {
            get
            {
                return _capabilities.MaxLevel;
            }
        }

        /// <summary>
        /// size of the tile images
        /// </summary>
        public override Size TileSize
        {
            get
            {
                return new Size(_capabilities.TileHeight, _capabilities.TileWidth);
            }
        }

        /// <summary>
        /// An image that may be required to be displayed
        /// </summary>
        public override string LogoFile
        {
            get
            {
                return _capabilities.LogoFile;
            }
        }

        /// <summary>
        /// Determine whether or not the given url is that of a Bing tile layer
        /// </summary>
        /// <param name="url">The Internet address to check to see if it's Bing</param>
        /// <returns>True if the Internet address is Bing...false if it's not</returns>
        public static bool IsBing(string url)
        {
            return url.ToLower().Contains(_bingPartialUrl);
        }

        private void SetBaseFilename(string sTile)
        {
            // For example CacheName "C:\c", Aerial and quad key "0231" give "C:\c\a0231.".
            _baseFilename = string.Format("{0}\\{1}{2}.", CacheName, _tileTypeChar[(int)_tileType], sTile);
        }

        private TileType DetermineTileType(string strUrl)
        {
            var ttRes = TileType.Hybrid;
            // The search is ordinal, so only the upper-case token is found.
            var iIndex = strUrl.IndexOf("{QUADKEY}", StringComparison.Ordinal);
            // With no token, or the token at the very start, the type stays Hybrid.
            if (iIndex > 0)
            {
                // The type is read from the single character just before the token, compared
                // without regard to case.
                var strT = strUrl.Substring(iIndex - 1, 1);
                if (strT.Equals("a", StringComparison.OrdinalIgnoreCase))
                {
                    ttRes = TileType.Aerial;
                }
                else if (strT.Equals("h", StringComparison.OrdinalIgnoreCase))
                {
                    ttRes = TileType.Hybrid;
                }
                else if (strT.Equals("r", StringComparison.OrdinalIgnoreCase))
                {
                    // Road tiles fall back to Hybrid when roads are not allowed for this type.
                    ttRes = _allowRoads ? TileType.Road : TileType.Hybrid;
                }
                else
                {
                    throw new TileServerLoadException(string.Format(Resources.TS_Bad_Bing_Tile_Type, strT));
                }
            }
            return ttRes;
        }

        private bool _allowRoads
        {
            get
            {
                // The first instance to ask fixes the answer for the rest of the process.
                if (!_bDetermineRoadsInitialization)
                {
                    _bAllowRoads = UtilityController.AllowRoads(GetType());
                    _bDetermineRoadsInitialization = true;
                }
                return _bAllowRoads;
            }
        }
    }
}
