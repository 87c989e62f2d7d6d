/*
 * Tests the layer control's model and dialogs against a RecordingHost that answers the MapperInfo
 * and LayerInfo queries. They run in the tests' own domain, not CoreDomain. Each test's
 * constructor registers map window 21 in Module1's static tables and opens it through the shared
 * EventBroker. LayerController then builds a MapDefinition from the host's answers, and Dispose
 * undoes all of it. Assertions read the MapBasic that the host recorded, mostly the last Do
 * statement.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Preferences;
using Xunit;
using static Tests.App006.DialogUser;

namespace Tests.App006
{
    // The layer control's model of the core's maps (LayerController) and its dialogs, over a core
    // that has map window 21 open with the layers States and Cities.
    public class LayerControlTests : IDisposable
    {
        const long Map = 21;
        /// <summary>
        /// Each test instance gets a fresh host, so Calls and Answers never carry over between
        /// tests.
        /// </summary>
        readonly RecordingHost _host = new RecordingHost();
        readonly EventBroker _broker = EventBroker.GetEventBroker();
        readonly MapDefinition _map;

        // The core's host object gets the MapBasic of the tests' domain, as stubs/Host sets it up.
        static ProAppDomainManager Manager
        {
            get
            {
                // The field is set through reflection only when the domain has no manager yet.
                // Later tests reuse the same manager and only swap its host object.
                if (AppDomain.CurrentDomain.DomainManager == null)
                    typeof(AppDomain).GetField("_domain_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppDomain.CurrentDomain, new ProAppDomainManager());
                return (ProAppDomainManager)AppDomain.CurrentDomain.DomainManager;
            }
        }

        // The last statement the core was told to run.
        string LastRun => _host.Calls.Last(call => call.StartsWith("Do ")).Substring(3);

        public LayerControlTests()
        {
            // The host is installed before anything queries it, because the model's build below
            // calls Eval on it.
            Manager.TeltaTroApplicationInstance = _host;
            Module1.Windows[Map] = new Module1.CoreWindow { Type = 1, Caption = "Map of States" };
            Module1.LastActiveWindows[1] = Map;
            // With "2" from MapperInfo, the model reads layers 1 and 2 by name, so the map gets
            // States and Cities after its cosmetic layer.
            _host.Answers["MapperInfo(21, 9)"] = "2";
            _host.Answers["LayerInfo(21, 1, 1)"] = "States";
            _host.Answers["LayerInfo(21, 2, 1)"] = "Cities";
            // Listening starts before OnMapOpened so that the model receives the open and adds map
            // 21.
            LayerController.Instance().Listen(true);
            _broker.OnMapOpened(Map);
            _map = LayerController.Instance().ViewInfo.Maps.Single(m => m.Id == (UIntPtr)Map);
        }

        public void Dispose()
        {
            // Module1's tables, the broker and LayerController are static, so leftovers would leak
            // into the next test.
            _broker.OnMdiWindowClosed(Map);
            Module1.Windows.Remove(Map);
            Module1.LastActiveWindows.Remove(1);
            Module1.OpenTables.Clear();
            Manager.TeltaTroApplicationInstance = null;
        }

        /// <summary>
        /// OnCommandExecuted gets the address of a local flag. The result is true only when a
        /// handler set that flag.
        /// </summary>
        static unsafe bool RunCommand(int command)
        {
            bool handled = false;
            EventBroker.GetEventBroker().OnCommandExecuted(command, &handled);
            return handled;
        }

        [Fact]
        public unsafe void TheModelHoldsTheMapsTheCoreOpensAndAddLayerOffersItsOpenTables()
        {
            // Opening the same map a second time leaves a single entry for it.
            _broker.OnMapOpened(Map);
            Assert.Single(LayerController.Instance().ViewInfo.Maps, m => m.Id == (UIntPtr)Map);
            Assert.Equal("Map of States", _map.Title.Value);
            // The cosmetic layer comes first and has no table name.
            Assert.Equal(new[] { "", "States", "Cities" }, _map.Layers.Select(l => l.TableName.Value));
            Assert.Equal(LayerType.Cosmetic, _map.Layers[0].Type);

            // Two table layers in the active map: label priority can be set.
            _broker.OnLayerAdded(Map, 2);
            // A layer added to the active map enables menu item 2522 in Module1.
            Assert.Equal(1, Module1._enabledMenus[2522]);

            // Add Layer: LayerController.InvokeAddLayerView shows the dialog through
            // LcAddLayerController.InvokeView, which first puts the shell (WPF) in its modal state;
            // here the dialog is shown with the tables the core has open, as InvokeView shows it.
            Module1.OpenTables.AddRange(new[] { "Rivers", "Roads" });
            // The list offered comes from the core's open tables that pass
            // Module1.filter_mappabletables.
            var addLayer = new LcAddLayerController(InteropUtility.GetOpenTableList(new filterproc(Module1.filter_mappabletables), true));
            using (var view = new LcAddLayerView(addLayer))
            {
                // Shown fires inside ShowDialog's loop, so the checks run while the dialog is up,
                // and clicking OK ends the modal loop.
                view.Shown += (sender, e) =>
                {
                    var tables = Field<ListBox>(view, "Tables");
                    Assert.Equal(new[] { "Rivers", "Roads" }, tables.Items.Cast<TableDefinition>().Select(t => t.Name));
                    tables.SetSelected(1, true);
                    Click(view, "OK");
                };
                Assert.Equal(DialogResult.OK, view.ShowDialog());
            }
            // The controller keeps the choice after its view has been disposed.
            Assert.Equal(new[] { "Roads" }, addLayer.GetSelectedTables().Select(t => t.Name));
        }

        [Fact]
        public void ThePreviewOfLabelPlacementReachesTheMapCancelTakesItBackAndOKKeepsIt()
        {
            LayerDefinition states = _map.Layers[1];
            var controller = new LcDisplayPropsController(new LayerDefinitionList { states }, false, null);
            bool ok = true;
            AsUser(() => ok = controller.InvokeView(IntPtr.Zero, -1),
                properties =>
                {
                    // Index 1 of LabelPosition is sent as Right in the Preview statement below.
                    Field<ComboBox>(properties, "LabelPosition").SelectedIndex = 1;
                    Field<CheckBox>(properties, "AllowOverlap").Checked = true;
                    Click(properties, "Preview");
                    Assert.Equal("Set Map Window 21 Layer 1 Label Position Right Offset 0 Overlap On PartialSegments Off Parallel Off", LastRun);
                    Click(properties, "Cancel");
                });
            // Cancel makes InvokeView return false. It also sends a statement that restores Center
            // and Overlap Off, and the layer's DefPosition stays 0.
            Assert.False(ok);
            Assert.Equal("Set Map Window 21 Layer 1 Label Position Center Offset 0 Overlap Off PartialSegments Off Parallel Off", LastRun);
            Assert.Equal(0, states.LabelProps.DefPosition.Value);

            // OK with nothing changed sends no MapBasic, so the recorded call count stays the
            // same.
            int run = _host.Calls.Count;
            AsUser(() => ok = new LcDisplayPropsController(new LayerDefinitionList { states }, false, null).InvokeView(IntPtr.Zero, -1),
                properties => Click(properties, "OK"));
            Assert.True(ok);
            Assert.Equal(run, _host.Calls.Count);
            AsUser(() => ok = new LcDisplayPropsController(new LayerDefinitionList { states }, false, null).InvokeView(IntPtr.Zero, -1),
                properties =>
                {
                    Field<NumericUpDown>(properties, "LabelOffset").Value = 3;
                    // Orientation index 2 ends the statement with Follow Path instead of Parallel
                    // Off. The offset of 3 appears as Offset 3.
                    Field<ComboBox>(properties, "Orientation").SelectedIndex = 2;
                    Click(properties, "OK");
                });
            Assert.Equal("Set Map Window 21 Layer 1 Label Position Center Offset 3 Overlap Off PartialSegments Off Follow Path", LastRun);
        }

        // The core's layer type (LayerInfo 3: 2 an image, as the raster add-in reads it) makes a
        // raster layer, whose properties show its own translucency; a table layer's do not.
        [Fact]
        public void ARasterLayerShowsAndKeepsItsOwnTranslucency()
        {
            _host.Answers["MapperInfo(21, 9)"] = "3";
            _host.Answers["LayerInfo(21, 1, 1)"] = "Harbours";
            _host.Answers["LayerInfo(21, 2, 1)"] = "Ferries";
            _host.Answers["LayerInfo(21, 3, 1)"] = "DepthGrid";
            // LayerInfo(21, 3, 3) answered with "2" makes layer 3 a raster layer. The other two
            // remain table layers.
            _host.Answers["LayerInfo(21, 3, 3)"] = "2";
            _broker.OnLayerAdded(Map, 3);
            Assert.Equal(new[] { LayerType.Cosmetic, LayerType.Table, LayerType.Table, LayerType.Raster }, _map.Layers.Select(l => l.Type).ToArray());

            AsUser(() => new LcDisplayPropsController(new LayerDefinitionList { _map.Layers[3] }, false, null).InvokeView(IntPtr.Zero, -1),
                properties =>
                {
                    Field<NumericUpDown>(properties, "Translucency").Value = 40;
                    Click(properties, "OK");
                });
            AsUser(() => new LcDisplayPropsController(new LayerDefinitionList { _map.Layers[1] }, false, null).InvokeView(IntPtr.Zero, -1),
                properties =>
                {
                    // A table layer's properties dialog has no Translucency control.
                    Assert.Empty(properties.Controls.Find("Translucency", true));
                    Click(properties, "Cancel");
                });
            // The model is refreshed by another OnLayerAdded, and the raster dialog still shows
            // 40.
            _broker.OnLayerAdded(Map, 3);
            AsUser(() => new LcDisplayPropsController(new LayerDefinitionList { _map.Layers[3] }, false, null).InvokeView(IntPtr.Zero, -1),
                properties =>
                {
                    Assert.Equal(40, Field<NumericUpDown>(properties, "Translucency").Value);
                    Click(properties, "Cancel");
                });
        }

        [Fact]
        public void AHotlinkReachesTheCoreOnlyOnOK()
        {
            LayerDefinition cities = _map.Layers[2];
            // Module1.Hotlinks is static, so it is cleared before checking that Cancel adds
            // nothing.
            Module1.Hotlinks.Clear();
            AsUser(() => new LcHotlinkPropsController(cities.HotlinkProps, "Cities").InvokeView(IntPtr.Zero),
                hotlink =>
                {
                    Field<ComboBox>(hotlink, "Expression").Text = "Photo";
                    Click(hotlink, "Cancel");
                });
            Assert.Empty(Module1.Hotlinks);
            Assert.Equal("", cities.HotlinkProps.Expression.Value);

            AsUser(() => new LcHotlinkPropsController(cities.HotlinkProps, "Cities").InvokeView(IntPtr.Zero),
                hotlink =>
                {
                    Field<ComboBox>(hotlink, "Expression").Text = "Photo";
                    Field<CheckBox>(hotlink, "Relative").Checked = true;
                    Click(hotlink, "OK");
                });
            // The hotlink is registered under the pair (map 21, layer 2) and carries its
            // expression and Relative flag.
            Assert.Equal(Tuple.Create("Photo", true, (short)1), Module1.Hotlinks[Tuple.Create(Map, 2)]);
        }

        [Fact]
        public void TheOptionsCommandShowsThePreferencesAndKeepsThemOnlyOnOK()
        {
            // ProPrefs is global state, so the original value is restored in finally whatever the
            // outcome.
            bool showToolTips = ProPrefs.LayerControl.ShowToolTips;
            try
            {
                // Command 2524 goes through the broker as the core would send it, and brings up
                // the options dialog.
                AsUser(() => RunCommand(2524), options =>
                {
                    Assert.Equal(showToolTips, Field<CheckBox>(options, "ShowToolTips").Checked);
                    Field<CheckBox>(options, "ShowToolTips").Checked = !showToolTips;
                    Click(options, "Cancel");
                });
                Assert.Equal(showToolTips, ProPrefs.LayerControl.ShowToolTips);
                AsUser(() => RunCommand(2524), options =>
                {
                    Field<CheckBox>(options, "ShowToolTips").Checked = !showToolTips;
                    Click(options, "OK");
                });
                Assert.Equal(!showToolTips, ProPrefs.LayerControl.ShowToolTips);
            }
            finally
            {
                ProPrefs.LayerControl.ShowToolTips = showToolTips;
            }
        }

        // Label rules change only the layers with the kind of objects they are for, on a working
        // copy: Preview shows it on the layers, Preview(revert) takes back what was previewed since
        // the rule was made or last applied, Apply keeps it.
        [Fact]
        public void LabelRulesApplyToTheirKindOfLayerAndPreviewRevertTakesThemBack()
        {
            LayerDefinition regions = _map.Layers[1], lines = _map.Layers[2];
            // The rule picks its layers by these object flags: regions here, lines there, and no
            // points.
            regions.DisplayProps.HasRegionObj = true;
            lines.DisplayProps.HasLineObj = true;
            var rule = new LabelRule(new LayerDefinitionList { regions, lines });
            Assert.True(rule.HasRegions() && rule.HasLines() && !rule.HasPoints());

            rule.ApplyRegionAutoSizeWithCalloutRule();
            Assert.False(regions.LabelProps.AllowCallouts.Value);
            // Until Preview the rule works on a copy, so the layer's AllowCallouts stays false.
            rule.Preview(false);
            Assert.True(regions.LabelProps.AllowCallouts.Value);
            Assert.Equal(4, regions.LabelProps.AutoSizes.Value);
            Assert.False(lines.LabelProps.AllowCallouts.Value);
            // Reverting takes back the previewed region settings.
            rule.Preview(true);
            Assert.False(regions.LabelProps.AllowCallouts.Value);

            rule.ApplyLineCurvedWithFallbackRule();
            rule.Apply();
            Assert.Equal(2, lines.LabelProps.Orientation_Type.Value);
            Assert.Equal(5, lines.LabelProps.Offset.Value);
            // The line rule leaves the region layer's orientation unchanged.
            Assert.Equal(0, regions.LabelProps.Orientation_Type.Value);
            Assert.Equal("Set Map Window 21 Layer 2 Label Position Center Offset 5 Overlap Off PartialSegments On Follow Path", LastRun);
            rule.Preview(true);
            // Nothing has been previewed since Apply, so reverting keeps the applied orientation.
            Assert.Equal(2, lines.LabelProps.Orientation_Type.Value);
        }

        // New gridline spacing for a grid layer of a given map window.
        [Fact]
        public void GridlineSpacingReachesTheLayerOfItsMapWindow()
        {
            Assert.True(GridlineController.Instance.UpdateGridline(21, 2, 1000, 500, 0, "km", 0, "km", false));
            // Only the start is checked, so the spacing text that follows is not pinned down.
            Assert.StartsWith("Set Map Window 21 Layer 2 gridline spacing ", LastRun);
        }
    }
}
