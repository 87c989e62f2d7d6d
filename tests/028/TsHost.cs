/*
 * Gives the tile-server code a host whose callbacks mostly return fixed values: ten-second
 * timeouts, the temp folder for saved files, one coordinate-system string, no server list, and
 * MapBasic commands that report success without running. Dialogs and help requests do nothing.
 * Roads is the only setting a test can change, and AllowRoads returns it. TempDir gives each
 * caller a new folder, so caches written by one test stay apart from another's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiTileServer;

namespace Tests.TileServer
{
    /// <summary>The host's side of the tile-server services, as the tests need it.</summary>
    class TsHost : IWmtsUtilityController, ITsController
    {
        public int DefaultTileServerReadTimeout => 10;
        public int DefaultTileServerRequestTimeout => 10;
        /// <summary>
        /// Any trailing forward slashes are removed and exactly one is added, so callers can append
        /// a file name directly.
        /// </summary>
        public string ApplicationDirectory => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        public bool Roads = true;
        public void DetermineIfSupported(Type type) { }
        public bool AllowRoads(Type type) => Roads;
        public void ShowBingHelp() { }
        public void ShowWmtsOpenTableHelp() { }
        public void ShowWmtsTablePropertiesHelp() { }
        public void ShowWmtsDimensionsHelp() { }
        public void OnBeforeInvoked(ref IntPtr owner) { }
        public void OnAfterDismissed() { }
        /// <summary>
        /// Reports that no owner rectangle is known: false, with Rect.Empty in the out value.
        /// </summary>
        public bool OwnerRect(IntPtr owner, out Rect ownerRect) { ownerRect = Rect.Empty; return false; }
        public bool RunMapBasicCommand(string mbCommand, bool bReportErrors, bool bNoPost) => true;
        public string EvalMapBasicCommand(string command, bool bClearErrors, bool reportErrors) => "";
        /// <summary>
        /// The same coordinate-system string comes back whatever EPSG code or bounds are passed.
        /// </summary>
        public string GetCoordSysStr(string epsgCode, WmtsCapabilities.BoundsExtent b) => "CoordSys Earth Projection 1, 104";
        public string GetUserSpecifiedCoordSys() => null;
        public string GetWmtsFileSavePath() => Path.GetTempPath();
        public string GetWmtsDefaultServer() => null;
        public string GetWmtsSelectedServer() => null;
        public void SetWmtsSelectedServer(string serverUrl) { }
        public List<ServerInfo> GetWmtsServerList() => null;
        public bool HasWmtsServerListUpdated() => false;
        public bool VerifyTableName(string tableName) => true;
        public void OpenTable(string tableName, int preferredViewIndex) { }
        public string CheckFilePath(string tableName) => tableName;
        public string SaveFileDlg(string tableName) => tableName;
        public void DisplayServerDetailsDialog(string serverUrl) { }
        public bool GetBBoxFromWgs84BBox(string epsgCode, WmtsCapabilities.BoundsExtent wgsBBox, out WmtsCapabilities.BoundsExtent bBox) { bBox = null; return false; }
        // metres per unit: degrees for EPSG:4326, metres otherwise
        public bool GetProjectionUnitInMeter(string epsgCode, out double m) { m = epsgCode == "4326" ? 111319.49079327357 : 1.0; return true; }
        public bool CheckEsc4Update(bool bReset) => false;

        public static string TempDir()
        {
            // The GUID in N format is 32 hex digits without hyphens, so each call names a new
            // folder; the appended slash lets callers write dir + file name.
            var dir = Path.Combine(Path.GetTempPath(), "ts" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
