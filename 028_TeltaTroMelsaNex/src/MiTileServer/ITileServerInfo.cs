using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiGeometry;
using static TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities;
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Base class for ITileServerInfo specific classes
    /// </summary>
    public interface ITileServerInfo
    {
        /// <summary>
        /// Host services this tile server uses, including the fallback request and read timeouts.
        /// </summary>
        ITsUtilityController UtilityController { get; }
        string GetAttributionText(int level, DRect mbr);
        bool SetAttributionText(string text, int minLevel, int maxLevel, DRect mbr);
        string AttributionFont { get; set; }
        string TileServerUrl { get; set; }
        string TileServerType { get; set; }
        string CacheName { get; set; } //name of the tileserver cache xml file
        /// <summary>
        /// The Default timeout values are read-only. RequestTimeout and ReadTimeout are the
        /// adjustable values.
        /// </summary>
        int DefaultRequestTimeout { get; }
        int RequestTimeout { get; set; }
        int DefaultReadTimeout { get; }
        int ReadTimeout { get; set; }
        bool IgnoreExceptions { get; set; }
        string TileFileExtension { get; set; }
        /// <summary>
        /// System.Windows.Size, which holds double width and height.
        /// </summary>
        Size TileSize { get; set; }
        int MinLevel { get; set; }
        int DefaultMinLevel { get; }
        int MaxLevel { get; set; }
        /// <summary>
        /// The settable StartTileNum sits next to a read-only DefaultStartTileNum, as MinLevel does
        /// with DefaultMinLevel.
        /// </summary>
        int StartTileNum { get; set; }
        int DefaultStartTileNum { get; }
        string Origin { get; set; }
        string Locale { get; set; }
        string LogoFile { get; }
        bool WriteXml(string xmlFile);
        /// <summary>
        /// Argument order is level, column, row, so column comes before row.
        /// </summary>
        string GetUrl(int level, int column, int row);
        string GetBaseFilename();
        /// <summary>
        /// The test level, row and column are kept as settable properties alongside the server
        /// settings.
        /// </summary>
        int TestLevel { get; set; }
        int TestRow { get; set; }
        int TestColumn { get; set; }
    }
}

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Base class for ITileServerInfo specific classes
    /// </summary>
    public interface IWmtsTileServerInfo : ITileServerInfo
    {
        /// <summary>
        /// Adds WMTS selection state to ITileServerInfo: layer, tile matrix set, style, image
        /// format and extra parameters.
        /// </summary>
        WmtsOverrideCoordinateOrderSetting OverrideCoordinateOrder { get; set; }
        string CapabilitiesUrl { get; }
        string TileMatrixSet { get; set; }
        string Layer { get; set; }
        string Style { get; set; }
        string ImageFormat { get; set; }
        /// <summary>
        /// Extra request parameters kept as name-value pairs.
        /// </summary>
        Dictionary<string, string> PassThroughParams { get; set; }
        TileMatrixSetInfo TileMatrixSetInfo { get; } // fills itself with what it knows
        /// <summary>
        /// Returns nothing, so any result can only appear through this object's state.
        /// </summary>
        void GetTileUrl();
        /// <summary>
        /// Get the coordinate system info for the based the Tile Matrix Set and Layer
        /// </summary>
        /// <param name="overrideCoordinateOrder"></param>
        /// <param name="layer"></param>
        /// <param name="tileMatrixSet"></param>
        /// <returns>bool indicating success or failure</returns>
        bool GetCooordSysBoundsInfoForTileMatrixSet(int overrideCoordinateOrder, string tileMatrixSet, string layer, out string epsgCode, out BoundsExtent coordSysBounds);

        /// <summary>
        /// Update tile info with the required matrix level, tile bounds in the specified coordinate system and tile size
        /// </summary>
        /// <param name="dPixelSpanInMeters">pixel size in meters</param>
        /// <param name="dUnitToMeter">Number of meters per unit in the coordinate system. Set to zero to retrieve information from projection.</param>
        /// <param name="level">The matrix level index</param>
        /// <param name="tileBounds">The tile bounds in the specified coordinate system</param>
        /// <param name="tileSize">The tile size in pixels</param>
        /// <param name="matrixSize">The matrix size in terms of tile counts</param>
        bool UpdateTilesInfo(double dPixelSpanInMeters, double dUnitToMeter, out int level, out Rect tileBounds, out Size tileSize, out Size matrixSize);
    }
}
