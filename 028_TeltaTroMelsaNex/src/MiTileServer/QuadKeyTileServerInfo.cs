using System.Text;
using System.Xml;
using TeltaTro.MelsaNex.Controllers;


namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Allows TeltaTro Pro to access servers such as Bing that uses
    /// the QuadKey addressing scheme to access the tiles.
    /// </summary>
    public class QuadKeyTileServerInfo : TileServerInfo
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="utilityController"></param>
        public QuadKeyTileServerInfo (ITsUtilityController utilityController)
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
        public QuadKeyTileServerInfo (string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, ITsUtilityController utilityController)
            : base (xmlFile, xmlDoc, cachename, tempDir, utilityController)
        {
        }

        #endregion //Constructors


        #region Overrides
        /// <summary>
        /// Get the url for the tile. This is the standard tile server url but the QuadKey
        /// tile descriptor (location of tile) is substituted in the url. 
        /// </summary>
        /// <param name="level"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public override string GetUrl (int level, int column, int row)
        {
            // QuadKey combines the standard level/column/row
            // into a unique id of a tile.
            string sQuadKey = GetQuadKey (level, column, row);

            // The cache file is named after the quadkey alone, which already encodes level, column
            // and row.
            SetBaseFilename (sQuadKey);

            // QuadKey cannot be repeated hence cache filename based on this is same.
            return TileServerUrl.Replace ("{QUADKEY}", sQuadKey);
        }
        #endregion //Overrides


        #region Private
        private void SetBaseFilename (string sTile)
        {
            _baseFilename = string.Format ("{0}\\{1}.", CacheName, sTile);
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetBaseFilename ()
        {
            return _baseFilename;
        }

        /// <summary>
        /// Calculate the QuadKey.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        protected string GetQuadKey (int level, int column, int row)
        {
            StringBuilder sb = new StringBuilder ();

            // Emits one digit per level, most significant bit first, so level 0 gives an empty
            // key.
            for (int bit = level; bit > 0; bit--)
            {
                char digit = '0';
                // For level 3, column 5 (101) and row 2 (010): digits 1, 2, 1 give "121".
                int mask = 1 << (bit - 1);

                if ((column & mask) != 0)
                {
                    digit++;
                }

                if ((row & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                sb.Append (digit);
            }

            return sb.ToString ();
        }
        #endregion

        protected string _baseFilename;
    }
}
