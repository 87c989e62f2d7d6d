using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.MiTileServer;
using BoundsExtent = TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities.BoundsExtent;
using MapPoint = TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities.MapPoint;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the WMTS utility controller that reaches the core: its WMTS server list and
    /// table paths, its coordinate systems, and the tables the WMTS dialogs create.
    /// </summary>
    public partial class WmtsUtilityController
    {
        public virtual List<ServerInfo> GetWmtsServerList()
        {
            return Module1.GetWmtsServerList();
        }

        public virtual string GetWmtsDefaultServer()
        {
            return Module1.GetDefaultWmtsServerUrl();
        }

        public virtual void SetWmtsSelectedServer(string serverUrl)
        {
            Module1.SetSelectedServerUrl(serverUrl);
        }

        public virtual void DisplayServerDetailsDialog(string serverUrl)
        {
            Module1.ShowWmtsServerDetailsDialog(serverUrl);
        }

        /// <summary>The folder new WMTS tables are saved in: the user's WMTS tables folder preference.</summary>
        public virtual string GetWmtsFileSavePath()
        {
            return InteropPathPreferences.PrefTablesFromWMTS;
        }

        /// <summary>The table file the dialog asked for, as a .TAB file.</summary>
        public virtual string CheckFilePath(string tableName)
        {
            return Path.HasExtension(tableName) ? tableName : tableName + ".TAB";
        }

        public virtual bool VerifyTableName(string tableName)
        {
            return Module1.VerifyTableName(tableName);
        }

        public virtual string SaveFileDlg(string tableName)
        {
            return Module1.SaveFileDialog(Path.GetDirectoryName(tableName), Path.GetFileName(tableName), "TAB");
        }

        /// <summary>
        /// Opens the new table as the Open dialog does, in the preferred view the dialog lists:
        /// automatic, the current map, a new map or none.
        /// </summary>
        public virtual void OpenTable(string tableName, int preferredViewIndex)
        {
            if (!RunMapBasicCommand("Open Table \"" + tableName + "\" Interactive" + (preferredViewIndex == 0 ? " View Automatic" : ""), true, false))
                return;
            string alias = EvalMapBasicCommand("TableInfo(0, 1)", true, false);
            if (preferredViewIndex == 1)
                RunMapBasicCommand("Add Map Auto Layer " + alias, true, false);
            else if (preferredViewIndex == 2)
                RunMapBasicCommand("Map From " + alias, true, false);
        }

        /// <summary>The coordinate system the user chose for WMTS tables; empty when the tile matrix set's is used.</summary>
        public virtual string GetUserSpecifiedCoordSys()
        {
            return Module1.GetWmtsUserCoordSys();
        }

        /// <summary>The MapBasic CoordSys clause of an EPSG code, with the bounds given; null for a code the core does not know.</summary>
        public virtual unsafe string GetCoordSysStr(string epsgCode, BoundsExtent coordSysBoundsInfo)
        {
            CSYS csys;
            if (!EpsgToCSYS(epsgCode, &csys))
                return null;
            if (coordSysBoundsInfo != null)
                Module1.SetCSYSBounds(&csys, coordSysBoundsInfo.LowerCorner.X, coordSysBoundsInfo.LowerCorner.Y,
                    coordSysBoundsInfo.UpperCorner.X, coordSysBoundsInfo.UpperCorner.Y);
            return Module1.CSYSToMapBasicString(&csys);
        }

        /// <summary>Projects WGS 84 bounds into the coordinate system of an EPSG code.</summary>
        public virtual unsafe bool GetBBoxFromWgs84BBox(string epsgCode, BoundsExtent wgsBBox, out BoundsExtent bBox)
        {
            bBox = null;
            CSYS wgs84, target;
            if (wgsBBox == null || !EpsgToCSYS("4326", &wgs84) || !EpsgToCSYS(epsgCode, &target))
                return false;
            double x1 = wgsBBox.LowerCorner.X, y1 = wgsBBox.LowerCorner.Y, x2 = wgsBBox.UpperCorner.X, y2 = wgsBBox.UpperCorner.Y;
            if (Module1.TransformRect(&wgs84, &target, &x1, &y1, &x2, &y2) == 0)
                return false;
            bBox = new BoundsExtent(new MapPoint(x1, y1), new MapPoint(x2, y2));
            return true;
        }

        /// <summary>How many metres one unit of the EPSG code's coordinate system is.</summary>
        public virtual unsafe bool GetProjectionUnitInMeter(string epsgCode, out double projectionUnitInMeter)
        {
            projectionUnitInMeter = 0.0;
            CSYS csys;
            if (!EpsgToCSYS(epsgCode, &csys))
                return false;
            projectionUnitInMeter = Module1.CSYSUnitInMeters(&csys);
            return true;
        }

        private static unsafe bool EpsgToCSYS(string epsgCode, CSYS* csys)
        {
            int code;
            return int.TryParse(epsgCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) && Module1.POSCToCSYS(code, csys) != 0;
        }
    }
}
