/*
 * These tests check the raster add-in's ribbon tab and its active-file lookups against a freshly
 * installed FakeRasterHost. The first builds the tab into a HostRibbon that already has Home,
 * Layout and Help. Because building is expected to throw partway, its asserts check what was built
 * before that point and that clicks on the open commands run host menu commands. The second
 * describes a map window with one vector and two raster layers, lets TableUtility and
 * MapperUtility scan them into MiUtility, and checks which file names AddInRibbon reports with and
 * without a selected layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.Host;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Addin;
using TeltaTro.RasterEngine.UI.Addin.Commands;
using TeltaTro.Types;
using Tests.RasterOM;
using Xunit;

namespace Tests.RasterAddIn
{
    public class RasterAddInTests
    {
        // RasterAddIn.AddIn_StartUp's AddRasterTab over the stand-in host's ribbon. Under Mono it stops at the menu's first
        // command that takes the add-in (Info): RasterAddIn's base, 011's MiProAddInBase, holds a WPF UserControl.
        [Fact]
        public void RasterTabIsBuiltFromTheRibbonMenuAfterTheLayoutTab()
        {
            var host = FakeRasterHost.Install();
            var ribbon = new HostRibbon();
            ribbon.Tabs.Add("TabHome", "Home");
            ribbon.Tabs.Add("TabLayout", "Layout");
            ribbon.Tabs.Add("TabHelp", "Help");
            host.Ribbon = ribbon;

            // Record.Exception catches the expected failure so the ribbon's partial state can
            // still be checked; the add-in passed in is null.
            var error = Record.Exception(() => new AddInRibbon(null).AddRasterTab());

            // Passing error?.ToString() as the message shows the whole exception whenever it is of
            // another type.
            Assert.True(error is TypeLoadException, error?.ToString());
            // The raster tab is inserted directly after Layout and before Help, not appended at
            // the end.
            Assert.Equal(new[] { "TabHome", "TabLayout", "rasterTab", "TabHelp" }, ribbon.Tabs.Select(t => t.Name));
            var tab = (RibbonTab)ribbon.Tabs[2];
            Assert.Equal("R", tab.KeyTip);
            Assert.Equal(new[] { "Open", "Information" }, tab.Groups.Select(g => g.Name));
            var controls = tab.Groups.SelectMany(g => g.Descendants()).Cast<RibbonCommandControl>().ToList();
            Assert.Equal(new[] { "OpenTable", "OpenWorkSpace", "Info" }, controls.Select(c => c.Name));
            Assert.IsType<OpenTableCommand>(controls[0].Command);
            Assert.Equal("Open a table or raster.", controls[0].ToolTip.ToolTipText);
            Assert.EndsWith("TeltatroRaster_32x32.png", controls[0].LargeIcon.LocalPath);
            Assert.Null(controls[2].Command);

            // A click path is tab, group and control names joined by "/"; each successful click
            // adds one "run menu command" entry to host.Run, in click order.
            Assert.True(ribbon.Click("rasterTab/Open/OpenTable"));
            Assert.True(ribbon.Click("rasterTab/Open/OpenWorkSpace"));
            Assert.Equal(new[] { "run menu command 102", "run menu command 108" }, host.Run);
        }

        // The files the commands take as input, and their CanExecute rules read: those of the active map, a selected layer first.
        [Fact]
        public void ActiveFilesAreThoseOfTheActiveMapSelectedLayersFirst()
        {
            var host = FakeRasterHost.Install();
            // With no answers set, every host expression gives "" and no tables or windows are
            // known, so the lookup finds nothing.
            Assert.Equal("", AddInRibbon.GetActiveFileName());

            host["FrontWindow()"] = "7";
            // The map has three layers. Roads has table type 1 and its file comes from TableInfo
            // code 19, while Elev and DEM have type 4 and their files come from RasterTableInfo.
            host["MapperInfo(7,9)"] = "3";
            host["LayerInfo(7,1,1)"] = "Roads";
            host["LayerInfo(7,2,1)"] = "Elev";
            host["LayerInfo(7,3,1)"] = "DEM";
            host["TableInfo(\"Roads\", 3)"] = "1";
            host["TableInfo(\"Roads\", 19)"] = "/data/Roads.TAB";
            host["TableInfo(\"Elev\", 3)"] = "4";
            host["RasterTableInfo(Elev,1)"] = "/data/elev.tif";
            host["TableInfo(\"DEM\", 3)"] = "4";
            host["RasterTableInfo(DEM,1)"] = "/data/dem.grd";
            host["NumTables()"] = "3";
            host["TableInfo(1, 1)"] = "Roads";
            host["TableInfo(1, 3)"] = "1";
            host["TableInfo(2, 1)"] = "Elev";
            host["TableInfo(2, 3)"] = "4";
            host["TableInfo(3, 1)"] = "DEM";
            host["TableInfo(3, 3)"] = "4";
            host.OpenWindows.Add(new FakeWindow { WindowId = 7, WindowType = WindowType.Mapper });
            new TableUtility().FindAndAddAllTables();
            new MapperUtility().FindAlreadyOpenedWindows();

            // With no layer selected, the first raster layer, Elev, is chosen even though DEM is a
            // raster too.
            Assert.Equal("/data/elev.tif", AddInRibbon.GetActiveFileName());
            Assert.Equal("/data/Roads.TAB", AddInRibbon.GetActiveVectorFileName());

            // Selecting layer 3 of window 7 switches the raster file to DEM but leaves the vector
            // file as Roads.
            MiUtility.Instance.SelectedLayers = new List<Tuple<int, List<int>>> { Tuple.Create(7, new List<int> { 3 }) };
            Assert.Equal("/data/dem.grd", AddInRibbon.GetActiveFileName());
            Assert.Equal("/data/Roads.TAB", AddInRibbon.GetActiveVectorFileName());
            // FakeRasterHost.Install does not clear SelectedLayers on the MiUtility singleton, so
            // the test has to reset it for later tests.
            MiUtility.Instance.SelectedLayers = null;
        }
    }
}
