using System.Xml;
using TeltaTro.MelsaNex.Controllers;


namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Retrieve a url to access tiles from a standard tile server that
    /// uses the standard Level/Row/Column to construct a url.
    /// </summary>
    public class LevelRowColumnTileServerInfo : TileServerInfo
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="utilityController"></param>
        public LevelRowColumnTileServerInfo (ITsUtilityController utilityController)
            : base (utilityController)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="cachename"></param>
        /// <param name="tempDir"></param>
        /// <param name="utilityController"></param>
        public LevelRowColumnTileServerInfo (string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, ITsUtilityController utilityController)
            : base (xmlFile, xmlDoc, cachename, tempDir, utilityController)
        {
        }

        #endregion //Constructors

        #region Overrides
        /// <summary>
        /// Get the url for the tile. This constructs a standard tile server url. 
        /// </summary>
        /// <param name="level"></param>
        /// <param name="tileX"></param>
        /// <param name="tileY"></param>
        /// <returns></returns>
        public override string GetUrl (int level, int tileX, int tileY)
        {
            // Must run before the url is returned so GetBaseFilename matches this tile.
            SetBaseFilename (level, tileX, tileY);

            string sReturn = TileServerUrl;

            int columnForUrl = GetColumnForUrl (tileX);
            int rowForUrl = GetRowForUrl (tileY, level);

            // The column value fills {ROW} and the row value fills {COL}; templates depend on this
            // mapping.
            return sReturn.Replace ("{LEVEL}", GetLevelForUrl (level).ToString ())
            .Replace ("{ROW}", columnForUrl.ToString())
            .Replace ("{COL}", rowForUrl.ToString());
        }
        #endregion //Overrides

        #region Private
        /// <summary>
        /// 
        /// </summary>
        /// <param name="level"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        protected void SetBaseFilename (int level, int column, int row)
        {
            // Cache path is CacheName\level\column\row with a trailing dot, so the caller appends
            // only the extension, e.g. "cache\3\5\2.".
            _baseFilename = string.Format ("{0}\\{1}\\{2}\\{3}.", CacheName, level, column, row);

        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetBaseFilename ()
        {
            // Holds the last tile passed to GetUrl, so interleaving calls from several threads on
            // one instance can mix names.
            return _baseFilename;
        }
        #endregion

        private string _baseFilename;
    }
}
