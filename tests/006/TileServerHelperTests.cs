/*
 * Runs each WMTS helper check through CoreDomain.Run, naming a method of TileServerJobs by type
 * and method name; TileServerJobs holds the test bodies. The jobs create a WmtsUtilityController
 * and check what it answers about timeouts, coordinate systems, bounding boxes and units. They
 * also check the commands it sends to CoreDomain.Host, which records each call in Calls and
 * answers evaluations from its Answers table.
 */
using System;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiTileServer;
using Xunit;
using BoundsExtent = TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities.BoundsExtent;
using MapPoint = TeltaTro.MelsaNex.MiTileServer.WmtsCapabilities.MapPoint;

namespace Tests.App006
{
    // The host services that 028's tile-server and WMTS dialogs ask 006's controllers for.
    public class TileServerHelperTests
    {
        [Fact] public void WmtsHelpersAnswerFromTheCore() => CoreDomain.Run(typeof(TileServerJobs), nameof(TileServerJobs.WmtsHelpersAnswerFromTheCore));
        [Fact] public void ANewWmtsTableOpensInThePreferredView() => CoreDomain.Run(typeof(TileServerJobs), nameof(TileServerJobs.ANewWmtsTableOpensInThePreferredView));
    }

    public class TileServerJobs
    {
        public void WmtsHelpersAnswerFromTheCore()
        {
            var controller = new WmtsUtilityController();
            // WMTS reads within the send and receive timeouts together, and connects within the connect timeout.
            Assert.Equal(30 + 60, controller.DefaultTileServerReadTimeout);
            Assert.Equal(30, controller.DefaultTileServerRequestTimeout);
            // Bing road tiles are a licensed feature: refused.
            Assert.False(controller.AllowRoads(typeof(BingTileServerInfo)));

            var world = new BoundsExtent(new MapPoint(-180, -90), new MapPoint(180, 90));
            // Only the plain code 4326 is recognised, giving a lat/long CoordSys clause with the
            // bounds written in; 27700 and the prefixed "EPSG:4326" give null.
            Assert.Equal("CoordSys Earth Projection 1, 104 Bounds (-180, -90) (180, 90)", controller.GetCoordSysStr("4326", world));
            Assert.Null(controller.GetCoordSysStr("27700", world));
            Assert.Null(controller.GetCoordSysStr("EPSG:4326", world));

            // Longitudes −180 to 180 and latitudes 0 to about 85.05 map in 3857 to x ≈
            // ±20037508.34 m, with latitude 0 at y 0; this is the square extent of web mercator.
            Assert.True(controller.GetBBoxFromWgs84BBox("3857", new BoundsExtent(new MapPoint(-180, 0), new MapPoint(180, 85.0511287798)), out var mercator));
            Assert.Equal(-20037508.34, mercator.LowerCorner.X, 2);
            Assert.Equal(0, mercator.LowerCorner.Y, 6);
            Assert.Equal(20037508.34, mercator.UpperCorner.Y, 2);
            Assert.False(controller.GetBBoxFromWgs84BBox("27700", world, out var none));
            Assert.True(controller.GetProjectionUnitInMeter("4326", out var degree));
            // One degree of longitude at the equator is 2π × 6378137 / 360 ≈ 111319.49 metres.
            Assert.Equal(111319.49, degree, 2);
            Assert.True(controller.GetProjectionUnitInMeter("3857", out var metre));
            Assert.Equal(1, metre);

            controller.SetWmtsSelectedServer("http://127.0.0.1/wmts");
            Assert.Equal("http://127.0.0.1/wmts", controller.GetWmtsSelectedServer());
            // A path with no extension gets .TAB appended; one already ending in .tab is left as
            // it is, case included.
            Assert.Equal("/data/Roads.TAB", controller.CheckFilePath("/data/Roads"));
            Assert.Equal("/data/Roads.tab", controller.CheckFilePath("/data/Roads.tab"));
        }

        public void ANewWmtsTableOpensInThePreferredView()
        {
            var controller = new WmtsUtilityController();
            CoreDomain.Host.Answers["TableInfo(0, 1)"] = "Roads";
            // Preferred view 2 opens the table without a view and then maps it by the name
            // TableInfo(0, 1) answers; view 0 adds View Automatic to the open and maps nothing.
            controller.OpenTable("/data/Roads.TAB", 2);
            controller.OpenTable("/data/Roads.TAB", 0);
            Assert.Equal(new[]
            {
                "Do Open Table \"/data/Roads.TAB\" Interactive", "Eval TableInfo(0, 1)", "Do Map From Roads",
                "Do Open Table \"/data/Roads.TAB\" Interactive View Automatic", "Eval TableInfo(0, 1)",
            }, CoreDomain.Host.Calls);
            // An empty command is never sent.
            Assert.False(controller.RunMapBasicCommand("", true, false));
            // Calls still holds only the five commands from the two opens, so the empty command
            // added none.
            Assert.Equal(5, CoreDomain.Host.Calls.Count);
        }
    }
}
