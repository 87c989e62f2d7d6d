using System.Collections.Generic;
using System.Xml;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Retrieve a url to access tiles from a Japanese map tile server that
    /// addresses tiles by data id per level and interleaved tile digits.
    /// </summary>
    public class LevelRowColumnJapaneseTileServerInfo : LevelRowColumnTileServerInfo
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="utilityController"></param>
        public LevelRowColumnJapaneseTileServerInfo (ITsUtilityController utilityController)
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
        public LevelRowColumnJapaneseTileServerInfo (string xmlFile, XmlDocument xmlDoc, string cachename, string tempDir, ITsUtilityController utilityController)
            : base (xmlFile, xmlDoc, cachename, tempDir, utilityController)
        {
            // Reads the per-level data ids right after the base constructor has parsed the
            // configuration; the boolean result is discarded, so a missing level is not reported
            // here.
            GetLevels ();
        }
        #endregion //Constructors
        #region Overrides

        ///-------------------------------------------------------------------------------------
        /// <summary>
        /// Get the url for the tile.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="tileX"></param>
        /// <param name="tileY"></param>
        /// <returns></returns>
        public override string GetUrl (int level, int tileX, int tileY)
        {
            SetBaseFilename (level, tileX, tileY);

            string sReturn = TileServerUrl;

            int col = GetColumnForUrl (tileX);
            int row = GetRowForUrl (tileY, level);
            int levelForUrl = GetLevelForUrl (level);

            // Set up all of our string substitution variables
            sReturn = sReturn.Replace ("{LEVEL}", levelForUrl.ToString ());

            // Both numbers are padded to seven digits, so tileX 12 and tileY 345 give "0000012"
            // followed by "0000345", and index 7 is always the first digit of Y.
            string sTileNumber = tileX.ToString ("D7") + tileY.ToString ("D7");

            // The first six digits of X and Y are paired position by position; the seventh digit
            // of each is only used through the full substrings.
            char sX1 = sTileNumber[0];
            char sY1 = sTileNumber[7];

            char sX2 = sTileNumber[1];
            char sY2 = sTileNumber[8];

            char sX3 = sTileNumber[2];
            char sY3 = sTileNumber[9];

            char sX4 = sTileNumber[3];
            char sY4 = sTileNumber[10];

            char sX5 = sTileNumber[4];
            char sY5 = sTileNumber[11];

            char sX6 = sTileNumber[5];
            char sY6 = sTileNumber[12];


            // With X 0000012 and Y 0000345 this yields "00/00/00/00/13/24/0000012/0000345". A
            // value over seven digits widens the string and shifts the Y indexes.
            sReturn = sReturn.Replace ("{TILE}",
                string.Format ("{0}{1}/{2}{3}/{4}{5}/{6}{7}/{8}{9}/{10}{11}/{12}{13}",
                sX1, sY1,
                sX2, sY2,
                sX3, sY3,
                sX4, sY4,
                sX5, sY5,
                sX6, sY6,
                sTileNumber.Substring (0, 7),
                sTileNumber.Substring (7, 7)));


            //Since Japanese maps maintain data id by zoom level, this has to be
            //used to locate which map to use for a level.
            string sDataId = GetDataIdForLevel (level);
            // A level outside MinLevel..MaxLevel, or an unloaded table, substitutes an empty
            // string.
            sReturn = sReturn.Replace ("{DATAID}", sDataId);

            return sReturn;
        }
        #endregion //Overrides

        #region Private
        /// <summary>
        /// Read the Data Id of each level from the configuration.
        /// Returns false if a level between MinLevel and MaxLevel has no Data Id.
        /// </summary>
        /// <returns></returns>
        protected bool GetLevels ()
        {
            bool ret = false;
            _dataIdsForLevels = new Dictionary<int, string> ();

            // Only the first Levels element is read; each child's text is the level number and its
            // DataId attribute the id.
            XmlNodeList list = _root.GetElementsByTagName (_tagLevels);

            if (list.Count > 0)
            {
                foreach (XmlNode node in list[0].ChildNodes)
                {
                    if (node != null)
                    {
                        // int.Parse throws on a non-numeric level, which propagates out of the
                        // constructor.
                        int level = int.Parse (node.InnerText);

                        if (node.Attributes != null)
                        {
                            string dataId = node.Attributes.GetNamedItem (_attrDataId).InnerText;
                            // A repeated level overwrites the earlier id. A child without a DataId
                            // attribute makes GetNamedItem return null, so InnerText throws.
                            _dataIdsForLevels[level] = dataId;

                        }
                    }
                }
            }

            ret = true;

            // Every level in the configured range must have an id; a gap makes the result false.
            for (int level = MinLevel; level <= MaxLevel; ++level)
            {
                if (!_dataIdsForLevels.ContainsKey (level) || null == _dataIdsForLevels[level])
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Get the Data Id of the map at the level in order to 
        /// construct a valid URL for this specific level.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public string GetDataIdForLevel (int level)
        {
            // if TileServer is never initialized, _dataIdsForLevels equals null.
            string sDataId = "";
            // Levels inside the range but absent from the configuration make the indexer throw
            // KeyNotFoundException.
            if (_dataIdsForLevels != null && level >= MinLevel && level <= MaxLevel)
                sDataId = _dataIdsForLevels[level];

            return sDataId;
        }
        #endregion

        protected const string _tagLevels = "Levels";
        protected const string _attrDataId = "DataId";
        private Dictionary<int, string> _dataIdsForLevels;
    }
}
