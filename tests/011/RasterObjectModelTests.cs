/*
 * These tests check the raster object model against FakeRasterHost, starting each test from
 * Install. Tables reach MiUtility through TableUtility's scan of the host or through AddNewTable,
 * and windows through MapperUtility or AddWindow. Host events reach MiUtility once
 * MiProEventsSubscriber has subscribed. Assertions read MiUtility's lists, the objects' properties
 * and the exact MapBasic commands recorded in host.Run, in their order. MiUtility is a singleton,
 * so the event test unsubscribes and removes its handlers in finally to keep them from firing in
 * later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Preferences;
using TeltaTro.Types;
using Xunit;

namespace Tests.RasterOM
{
    public class RasterObjectModelTests
    {
        static KeyValuePair<int, int> Layer(int window, int layer) => new KeyValuePair<int, int>(window, layer);

        // MiProAddInBase.Initialize's steps after it sets the host: MiProAddInBase itself holds WPF controls,
        // which Mono cannot load, so the test takes the steps one by one.
        [Fact]
        public void StartUpScansTablesAndMapsThenHostEventsReachMiUtility()
        {
            var host = FakeRasterHost.Install();
            host["NumTables()"] = "2";
            host["TableInfo(1, 1)"] = "Roads";
            host["TableInfo(1, 3)"] = "1";
            // Query1 has table type 2 and is expected to stay out of the table list; only Roads,
            // type 1, enters it.
            host["TableInfo(2, 1)"] = "Query1";
            host["TableInfo(2, 3)"] = "2";
            host["TableInfo(\"Roads\", 3)"] = "1";
            host["TableInfo(\"Roads\", 19)"] = "/data/Roads.TAB";
            host["FrontWindow()"] = "7";
            host["MapperInfo(7,9)"] = "1";
            host["LayerInfo(7,1,1)"] = "Roads";
            host.OpenWindows.Add(new FakeWindow { WindowId = 7, WindowType = WindowType.Mapper });
            // Window 8 is not a mapper and is expected to be skipped, leaving window 7 as the
            // single map.
            host.OpenWindows.Add(new FakeWindow { WindowId = 8, WindowType = WindowType.RasterTaskProgressWindow });

            new TableUtility().FindAndAddAllTables();
            new MapperUtility().FindAlreadyOpenedWindows();

            Assert.Equal(new[] { "Roads" }, MiUtility.Instance.TableList.Select(t => t.TableAlias));
            var map = Assert.Single(MiUtility.Instance.WindowList);
            Assert.Equal(7, map.WindowId);
            // The map's document name comes from the file of its layer 1's table, Roads.
            Assert.Equal("/data/Roads.TAB", map.WindowDocumentName);
            Assert.Equal("Roads", Assert.Single(map.AssociatedLayers).LayerName);
            // The active window comes from the FrontWindow() answer, 7.
            Assert.Equal(7, MiUtility.Instance.CurrentActiveWindow.WindowId);

            var subscriber = new MiProEventsSubscriber();
            subscriber.Subscribe();
            var tableActions = new List<string>();
            var frontWindows = new List<int>();
            int layerSelections = 0;
            EventHandler<TableActionEventAgrs> onTable = (s, e) => tableActions.Add((e.ActionType == TableActionType.TableAdded ? "added " : "removed ") + e.Table.TableAlias);
            EventHandler<IWindowInfo> onFront = (s, e) => frontWindows.Add(e.WindowId);
            EventHandler onLayers = (s, e) => layerSelections++;
            MiUtility.Instance.TableAddRemoveEvent += onTable;
            MiUtility.Instance.FrontWindowChangedEvent += onFront;
            MiUtility.Instance.LayerSelectionChangedEvent += onLayers;
            try
            {
                host.RaiseTableOpened("Rivers");
                // Closing "rivers" in lower case is expected to remove "Rivers", so aliases are
                // matched without regard to case.
                host.RaiseTableClosed("rivers");
                Assert.Equal(new[] { "added Rivers", "removed Rivers" }, tableActions);
                Assert.DoesNotContain(MiUtility.Instance.TableList, t => t.TableAlias == "Rivers");

                // One host event holding three pairs is expected to raise
                // LayerSelectionChangedEvent once, with layers grouped per window in the order the
                // windows first appear: 7 gets 1 and 2, and 9 gets 1.
                host.RaiseLayerSelectionChanged(Layer(7, 1), Layer(7, 2), Layer(9, 1));
                Assert.Equal(1, layerSelections);
                Assert.Equal(new[] { "7:1,2", "9:1" },
                    MiUtility.Instance.SelectedLayers.Select(l => l.Item1 + ":" + string.Join(",", l.Item2)));

                // Window 9's layer answers are set before the event so the new map can read its
                // layer while it is being added.
                host["MapperInfo(9,9)"] = "1";
                host["LayerInfo(9,1,1)"] = "Roads";
                var error = Record.Exception(() => host.RaiseFrontWindowChanged(new FakeWindow { WindowId = 9, WindowType = WindowType.Mapper }));
                // After telling MiUtility the handler goes on into MiProAddInBase's window list, which Mono cannot load.
                Assert.True(error == null || error is BadImageFormatException || error is TypeLoadException, error?.ToString());
                Assert.Equal(new[] { 9 }, frontWindows);
                // The new window is appended after window 7 rather than replacing it.
                Assert.Equal(new[] { 7, 9 }, MiUtility.Instance.WindowList.Select(w => w.WindowId));
                Assert.Equal(9, MiUtility.Instance.CurrentActiveWindow.WindowId);
            }
            finally
            {
                subscriber.UnSubscribe();
                MiUtility.Instance.TableAddRemoveEvent -= onTable;
                MiUtility.Instance.FrontWindowChangedEvent -= onFront;
                MiUtility.Instance.LayerSelectionChangedEvent -= onLayers;
            }
        }

        [Fact]
        public void MapWindowLayersFollowTheHostFromEmptyToAfterARemove()
        {
            var host = FakeRasterHost.Install();
            // No answers are set for these aliases, so each table is built from "" replies.
            foreach (var alias in new[] { "Roads", "Rivers", "Lakes" })
                new TableUtility().AddNewTable(alias);
            // A layer count of 0 gives a map with no layers and an empty document name.
            host["MapperInfo(7,9)"] = "0";

            var map = new MiWindow(new FakeWindow { WindowId = 7, WindowType = WindowType.Mapper });
            Assert.Empty(map.AssociatedLayers);
            Assert.Equal("", map.WindowDocumentName);
            MiUtility.Instance.AddWindow(map);

            host["MapperInfo(7,9)"] = "3";
            host["LayerInfo(7,1,1)"] = "Roads";
            host["LayerInfo(7,2,1)"] = "Rivers";
            host["LayerInfo(7,3,1)"] = "Lakes";
            new MapperUtility().UpdateMapperWindowForLayerAdd(7);
            // The host removes layer 1; the others move up.
            host["MapperInfo(7,9)"] = "2";
            host["LayerInfo(7,1,1)"] = "Rivers";
            host["LayerInfo(7,2,1)"] = "Lakes";
            new MapperUtility().UpdateMapperWindowForLayerRemove(7, 1);

            // After the remove, the layers are expected to be renumbered from the host's answers,
            // not just to have one entry dropped.
            Assert.Equal(new[] { "1:Rivers", "2:Lakes" }, map.AssociatedLayers.Select(l => l.LayerNumber + ":" + l.LayerName));
        }

        [Fact]
        public void TableReadsItsInfoColumnsExtentsAndCoordSysFromTheHost()
        {
            var host = FakeRasterHost.Install();
            host["TableInfo(\"Elev\", 3)"] = "4";
            host["RasterTableInfo(Elev,1)"] = "/data/elev.tif";
            host["TableInfo(\"Elev\", 19)"] = "/data/elev.tab";
            host["Numcols(\"Elev\")"] = "2";
            host["ColumnInfo(Elev,\"col1\",1)"] = "Name";
            host["ColumnInfo(Elev,\"col1\",2)"] = "1";
            // Column type answers "1" and "8" are expected to give CHAR and FLOAT, and only the
            // FLOAT column counts as numeric.
            host["ColumnInfo(Elev,\"col1\",3)"] = "1";
            host["ColumnInfo(Elev,\"col2\",1)"] = "Height";
            host["ColumnInfo(Elev,\"col2\",2)"] = "2";
            host["ColumnInfo(Elev,\"col2\",3)"] = "8";
            host["TableInfo(Elev,29)"] = "CoordSys Earth Projection 8, 104, \"m\", 3, 0, 0.9996, 500000, 0";
            host["UnitName$(\"m\")"] = "meter";
            host["TableInfo(Elev,20)"] = "100";
            host["TableInfo(Elev,21)"] = "200";
            host["TableInfo(Elev,22)"] = "350.5";
            host["TableInfo(Elev,23)"] = "260";
            host["SessionInfo(1)"] = "CoordSys Earth Projection 1, 104";
            new TableUtility().AddNewTable("Elev");

            var table = MiUtility.Instance.TableList.Single();
            Assert.True(table.IsRasterImage);
            Assert.False(table.IsVectorTable);
            Assert.Equal("/data/elev.tif", table.ImageFileName);
            // The table name is expected in file-name form, "elev", not the alias "Elev".
            Assert.Equal("elev", table.TableName);
            // IsTableOpen is expected to match the .tab path without regard to case.
            Assert.True(MiUtility.Instance.IsTableOpen("/DATA/ELEV.TAB"));
            Assert.Equal(new[] { ColumnType.CHAR, ColumnType.FLOAT }, table.Columns.Select(c => c.ColumnType).ToArray());
            Assert.Equal(new[] { "Height" }, ((MiTable)table).NumericColumns);
            Assert.Equal("meter", table.UnitName);
            // Width and height come from extent codes 20 to 23: 350.5 - 100 = 250.5 and 260 - 200
            // = 60.
            Assert.Equal(250.5, table.GetTableWidth(table.CoordsysClause));
            Assert.Equal(60, table.GetTableHeight(table.CoordsysClause));
            // Each extent read sets the table's coordsys and puts the session's back.
            Assert.Equal(new[] { "Set CoordSys Table Elev", "Set CoordSys Earth Projection 1, 104" }, host.Run.Take(2));
            // Four commands in all: a set-and-restore pair for each of the two extent reads.
            Assert.Equal(4, host.Run.Count);
        }

        // The host's session takes the coordsys that each Set CoordSys names, so the session's own must be read before
        // the table's is set for it to come back.
        [Fact]
        public void ExtentReadsPutBackTheSessionCoordSysTheyFound()
        {
            var host = FakeRasterHost.Install();
            host["TableInfo(Elev,20)"] = "100";
            host["TableInfo(Elev,21)"] = "200";
            host["TableInfo(Elev,22)"] = "350.5";
            host["TableInfo(Elev,23)"] = "260";
            host["SessionInfo(1)"] = "CoordSys Earth Projection 1, 104";
            // After each command, the session's coordsys becomes whatever that command set, as the
            // host would do: the table's own for "Set CoordSys Table…", and otherwise the
            // command's text without "Set ".
            host.Ran = command => host["SessionInfo(1)"] =
                command.StartsWith("Set CoordSys Table") ? "CoordSys Earth Projection 8, 104" : command.Substring("Set ".Length);
            new TableUtility().AddNewTable("Elev");
            var table = MiUtility.Instance.TableList.Single();

            Assert.Equal(250.5, table.GetTableWidth("CoordSys Earth Projection 8, 104"));
            Assert.Equal(60, table.GetTableHeight("CoordSys Earth Projection 8, 104"));
            // Both restores name the session's original coordsys, so it must be read before each
            // table coordsys is set; the second set quotes the alias.
            Assert.Equal(new[] { "Set CoordSys Table Elev", "Set CoordSys Earth Projection 1, 104",
                "Set CoordSys Table \"Elev\"", "Set CoordSys Earth Projection 1, 104" }, host.Run);
        }

        [Theory]
        [InlineData(OpenFileInto.NoView, "Open Table \"{0}\"")]
        [InlineData(OpenFileInto.NewMapper, "Map From  \"DEM\"")]
        [InlineData(OpenFileInto.CurrentMapper, "Add Map Auto Layer \"DEM\"")]
        [InlineData(OpenFileInto.Automatic, "Open Table \"{0}\"View Automatic")]
        public void RasterIsRegisteredAsATableAndOpenedAsThePreferenceSays(OpenFileInto preference, string lastCommand)
        {
            var host = FakeRasterHost.Install();
            // The folder is never created, because only the paths are used; the .tab path is the
            // raster's path with its extension changed.
            var raster = Path.Combine(Path.GetTempPath(), "raster-om-" + Guid.NewGuid().ToString("N"), "dem.tif");
            var tab = Path.ChangeExtension(raster, ".tab");
            // The table registered as "DEM" reports the .tab path, which is filled into {0} in the
            // expected last command.
            host["TableInfo(\"DEM\", 19)"] = tab;
            new TableUtility().AddNewTable("DEM");

            new MiMapBasicUtility().OpenMapWindow(raster, preference);

            Assert.Equal($"Register Table \"{raster}\" type raster interactive into \"{tab}\"", host.Run.First());
            // The expected commands must match exactly, including the double space after "Map
            // From" and the missing space before "View Automatic".
            Assert.Equal(string.Format(lastCommand, tab), host.Run.Last());
        }

        [Fact]
        public void ClickIsReadInTheMapOrConvertedToTheRasterCoordSys()
        {
            var host = FakeRasterHost.Install();
            host["FrontWindow()"] = "0";
            // A front window of 0 is expected to throw a plain Exception with this message.
            var e = Assert.Throws<Exception>(() => MiMapBasicUtility.GetClickedCoordinatesForRaster("CoordSys Earth"));
            Assert.Equal("There is no front window.", e.Message);

            host["FrontWindow()"] = "7";
            host["MapperInfo(7,17)"] = "CoordSys NonEarth Units \"m\"";
            host["FORMAT$(CommandInfo(1),\".###############\")"] = "1.5";
            host["FORMAT$(CommandInfo(2),\".###############\")"] = "2.25";
            // When the map's coordsys (MapperInfo code 17) equals the raster's, the clicked
            // coordinates are read and formatted directly and no command runs.
            Assert.Equal(new[] { "1.5", "2.25" }, MiMapBasicUtility.GetClickedCoordinatesForRaster("CoordSys NonEarth Units \"m\""));
            Assert.Empty(host.Run);

            host["SessionInfo(1)"] = "CoordSys Earth Projection 1, 0";
            host["ObjectGeography(pto,1)"] = "10";
            host["ObjectGeography(pto,2)"] = "20";
            // With a different coordsys, the point 1.5, 2.25 is created in the map's coordsys
            // within ±1000000 bounds, read back in the raster's coordsys as 10 and 20, and then
            // freed. Finally, the session's coordsys from SessionInfo(1) is put back.
            Assert.Equal(new[] { "10", "20" }, MiMapBasicUtility.GetClickedCoordinatesForRaster("CoordSys Earth Projection 1, 104", 1.5, 2.25));
            Assert.Equal(new[]
            {
                "Set CoordSys NonEarth Units \"m\" Bounds (-1000000,-1000000) (1000000,1000000)\nDim pto as object\npto = CreatePoint(1.5, 2.25)\nSet CoordSys Earth Projection 1, 104",
                "UnDim pto",
                "Set CoordSys Earth Projection 1, 0",
            }, host.Run);
        }

        [Theory]
        [InlineData("7", true)]
        [InlineData("5", false)]
        public void SelectedRegionIsCommittedToATemporaryTable(string objectType, bool committed)
        {
            var host = FakeRasterHost.Install();
            // One selected row from the selection table Query3; its object type answer decides the
            // outcome, and the test expects only "7" to be committed.
            host["SelectionInfo(3)"] = "1";
            host["SelectionInfo(2)"] = "Query3";
            host["ObjectInfo(Query3.obj,1)"] = objectType;
            var folder = Path.GetTempPath();

            var table = new MiSelectionUtility().CreateTempTableFromSelection("dem.tif", 7, 1, folder);

            // GetTempPath ends with a directory separator, so appending "Selection.Tab" gives the
            // full path; when nothing is committed, the result is "".
            Assert.Equal(committed ? folder + "Selection.Tab" : "", table);
            Assert.Equal(committed, host.Run.Contains($"Commit table Query3 As \"{folder}Selection.Tab\" "));
            // Progress bars are expected to be switched back on as the last command in both cases.
            Assert.Equal("Set ProgressBars on", host.Run.Last());
        }
    }
}
