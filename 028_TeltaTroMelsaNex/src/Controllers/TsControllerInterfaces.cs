/*
 * Defines the contracts a tile-server layer uses to reach its host application. ITsController is
 * called each time a tile request is serviced from ECW/JPEG 2000. ITsUtilityController supplies
 * default timeouts, the application directory, type-support checks and help pages.
 * IWmtsUtilityController adds WMTS services: running and evaluating MapBasic commands, resolving
 * coordinate systems, bounding boxes and projection units, managing the saved server list, and
 * opening or saving tables.
 */
using static TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities;

namespace TeltaTro.MelsaNex.Controllers
{
    public interface ITsController
    {
        /// <summary>
        /// Called every time a tile request is serviced from ECW/JPEG 2000.
        /// </summary>
        /// <param name="bReset">Called any time to reset</param>
        /// <returns></returns>
        bool CheckEsc4Update(bool bReset);
    }


    public interface ITsUtilityController : IModalDialogController
    {
        int DefaultTileServerReadTimeout { get; }
        int DefaultTileServerRequestTimeout { get; }
        string ApplicationDirectory { get; }
        void DetermineIfSupported(System.Type type);
        bool AllowRoads(System.Type type);

        void ShowBingHelp();
        void ShowWmtsOpenTableHelp();
        void ShowWmtsTablePropertiesHelp();
        void ShowWmtsDimensionsHelp();
    }

    /// <summary>
    /// Listing IModalDialogController again has no effect in C#, because ITsUtilityController
    /// already inherits it.
    /// </summary>
    public interface IWmtsUtilityController : ITsUtilityController, IModalDialogController
    {
        bool RunMapBasicCommand(string mbCommand, bool bReportErrors, bool bNoPost);
        string EvalMapBasicCommand(string command, bool bClearErrors, bool reportErrors);
        string GetCoordSysStr(string epsgCode, BoundsExtent coordSysBoundsInfo);
        string GetUserSpecifiedCoordSys();
        string GetWmtsFileSavePath();
        string GetWmtsDefaultServer();
        string GetWmtsSelectedServer();
        void SetWmtsSelectedServer(string serverUrl);
        System.Collections.Generic.List<TeltaTro.MelsaNex.MiTileServer.ServerInfo> GetWmtsServerList();
        bool HasWmtsServerListUpdated();

        bool VerifyTableName(string tableName);
        void OpenTable(string tableName, int preferredViewIndex);
        string CheckFilePath(string tableName);
        string SaveFileDlg(string tableName);
        void DisplayServerDetailsDialog(string serverUrl);
        bool GetBBoxFromWgs84BBox(string epsgCode, BoundsExtent wgsBBox, out BoundsExtent bBox);
        bool GetProjectionUnitInMeter(string epsgCode, out double projectionUnitInMeter);
    }
}
