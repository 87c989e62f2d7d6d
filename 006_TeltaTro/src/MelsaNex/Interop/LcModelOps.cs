using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The layer control's model operations over the core: the maps and their layers are read
    /// through MapBasic (MapperInfo 9 is a map's layer count, LayerInfo 1 a layer's table, LayerInfo 3
    /// its type: 2 an image, 4 a grid, both raster layers, as the raster add-in reads it) and
    /// what the model changes goes back to the map as MapBasic statements (layers added, label
    /// placement) or to the core (hotlinks).
    /// </summary>
    public class LcModelOps
    {
        /// <summary>MapBasic's label positions, by the number a layer's label properties keep.</summary>
        public static readonly string[] LabelPositionNames =
        {
            "Center", "Right", "Left", "Above", "Below", "Center Above", "Center Below",
            "Right Above", "Right Below", "Left Above", "Left Below",
        };

        /// <summary>Fills the model with every open map window.</summary>
        public static void GetLcViewInfo(LcViewInfo viewInfo, bool bSkipObjectFetch)
        {
            List<long> mapWindows = InteropUtility.GetMapWindowList();
            if (mapWindows != null)
            {
                foreach (long window in mapWindows)
                    AddMapDefinition(viewInfo, window);
            }
        }

        /// <summary>Adds a map window, with its layers as the core has them, to the model.</summary>
        public static MapDefinition AddMapDefinition(LcViewInfo viewInfo, long window)
        {
            var mapDef = new MapDefinition((UIntPtr)window);
            UpdateMapDefinition(mapDef);
            viewInfo.Maps.Add(mapDef);
            return mapDef;
        }

        public static MapDefinition GetMapDefinition(LcViewInfo viewInfo, long window)
        {
            return viewInfo.Maps.FirstOrDefault(map => map.Id == (UIntPtr)window);
        }

        public static unsafe MapDefinition GetMapDefinition(LcViewInfo viewInfo, void* window)
        {
            return GetMapDefinition(viewInfo, (long)window);
        }

        /// <summary>
        /// Reads the map's title and layers again: the cosmetic layer, then layers 1 to n as
        /// the map draws them.
        /// </summary>
        public static void UpdateMapDefinition(MapDefinition mapDef)
        {
            long window = (long)mapDef.Id;
            int mbWindow = InteropUtility.MapBasicWindowIDFromWindow(window);
            int count;
            int.TryParse(Eval("MapperInfo({0}, 9)", mbWindow), NumberStyles.Integer, CultureInfo.InvariantCulture, out count);

            mapDef.Title.Value = InteropUtility.GetCaption(window) ?? string.Empty;
            mapDef.Layers.Clear();
            mapDef.Layers.Add(NewLayer(mapDef.Id, 0, LayerType.Cosmetic, string.Empty));
            for (int layer = 1; layer <= count; layer++)
            {
                string type = Eval("LayerInfo({0}, {1}, 3)", mbWindow, layer);
                mapDef.Layers.Add(NewLayer(mapDef.Id, layer, type == "2" || type == "4" ? LayerType.Raster : LayerType.Table, Eval("LayerInfo({0}, {1}, 1)", mbWindow, layer)));
            }
            mapDef.Reset();
        }

        /// <summary>A new layer of the table for the map; it is added to the map by GetMBForAdd.</summary>
        public static unsafe LayerDefinition CreateLayerDefinition(string tableName, void* mapId)
        {
            if (string.IsNullOrEmpty(tableName))
                return null;
            LayerDefinition layerDef = NewLayer((UIntPtr)mapId, 0, LayerType.Table, tableName);
            layerDef.IsNewLayer = true;
            return layerDef;
        }

        /// <summary>
        /// The statement that adds the map's new layers (from the row startIndex on) to it,
        /// placed by the core when autoLayer; empty when there are none.
        /// </summary>
        public static string GetMBForAdd(MapDefinition mapDef, int startIndex, bool autoLayer)
        {
            var tables = new List<string>();
            for (int i = startIndex; i < mapDef.Layers.Count; i++)
            {
                LayerDefinition layerDef = mapDef.Layers[i];
                if (layerDef.IsNewLayer)
                {
                    layerDef.IsNewLayer = false;
                    tables.Add(layerDef.TableName.Value);
                }
            }
            if (tables.Count == 0)
                return string.Empty;
            return string.Format(CultureInfo.InvariantCulture, " Add Map Window {0}{1} Layer {2}",
                InteropUtility.MapBasicWindowIDFromWindow((long)mapDef.Id), autoLayer ? " Auto" : string.Empty, string.Join(", ", tables));
        }

        /// <summary>
        /// Runs what waits on each map: its pending statements, then the changed label placement
        /// and hotlinks of its layers; the map's changes are then cleared. False when nothing ran.
        /// </summary>
        public static bool ApplyChanges(LcViewInfo viewInfo, bool noPost)
        {
            bool applied = false;
            foreach (MapDefinition mapDef in viewInfo.Maps.ToList())
            {
                if (!mapDef.Dirty && string.IsNullOrEmpty(mapDef.PendingMBStatements))
                    continue;
                int mbWindow = InteropUtility.MapBasicWindowIDFromWindow((long)mapDef.Id);
                var statements = new StringBuilder(mapDef.PendingMBStatements ?? string.Empty);
                foreach (LayerDefinition layerDef in mapDef.Layers)
                {
                    if (layerDef.Id <= 0 || (layerDef.Type & (LayerType.Table | LayerType.Raster)) == 0)
                        continue;
                    if (layerDef.LabelProps.Dirty)
                        statements.Append(GetMBForLabels(mbWindow, layerDef));
                    if (layerDef.HotlinkProps.Dirty)
                        Module1.SetLayerHotlink((long)mapDef.Id, layerDef.Id, layerDef.HotlinkProps.Expression.Value,
                            layerDef.HotlinkProps.Relative.Value, layerDef.HotlinkProps.Mode.Value);
                }
                mapDef.PendingMBStatements = null;
                mapDef.Reset();
                if (statements.Length > 0)
                    InteropUtility.RunMapBasicCommand(statements.ToString().Trim(), true, noPost);
                applied = true;
            }
            return applied;
        }

        /// <summary>The layer in the model a layer control row stands for; null if there is none.</summary>
        public static LayerDefinition GetLayerDefinition(LcViewInfo viewInfo, ItemId itemId)
        {
            MapDefinition mapDef = GetMapDefinition(viewInfo, (long)itemId.MapId);
            if (mapDef == null)
                return null;
            return mapDef.Layers.FirstOrDefault(layerDef => itemId.IsGroup
                ? (layerDef.Type & LayerType.Group) == LayerType.Group && layerDef.Id == itemId.GroupId
                : (layerDef.Type & LayerType.Group) != LayerType.Group && layerDef.Id == itemId.LayerId);
        }

        /// <summary>The core draws the style samples of the layers when they are shown: nothing is kept here.</summary>
        public static void RefreshStyleSamplesForLayers(LayerDefinitionList layerDefList, bool bSkipObjectFetch)
        {
        }

        public static void FreeStyleSamplesForLayers(LayerDefinitionList layerDefList)
        {
        }

        /// <summary>"Set Map Window w Layer n Label ...": the label placement MapBasic takes.</summary>
        private static string GetMBForLabels(int mbWindow, LayerDefinition layerDef)
        {
            LcLabelPropsInfo labels = layerDef.LabelProps;
            int position = labels.DefPosition.Value;
            return string.Format(CultureInfo.InvariantCulture, " Set Map Window {0} Layer {1} Label Position {2} Offset {3} Overlap {4} PartialSegments {5} {6}",
                mbWindow, layerDef.Id, LabelPositionNames[position >= 0 && position < LabelPositionNames.Length ? position : 0],
                Math.Abs(labels.Offset.Value), OnOff(labels.AllowOverlap.Value), OnOff(labels.LblPartialObj.Value),
                labels.Orientation_Type.Value == 2 ? "Follow Path" : "Parallel " + OnOff(labels.Orientation_Type.Value == 1));
        }

        private static string OnOff(bool value)
        {
            return value ? "On" : "Off";
        }

        private static string Eval(string format, params object[] args)
        {
            return InteropUtility.EvalMapBasicCommand(string.Format(CultureInfo.InvariantCulture, format, args), true) ?? string.Empty;
        }

        /// <summary>
        /// A layer of the map with the core's default styles, and a raster layer with the core's
        /// image styles of that layer; which kinds of objects it has (HasRegionObj, HasLineObj, ...)
        /// is not asked of the core.
        /// </summary>
        private static LayerDefinition NewLayer(UIntPtr mapId, int id, LayerType type, string tableName)
        {
            var displayProps = new LcDisplayPropsInfo(new ToolSettingsWrapper(Module1.GetDefaultToolSettings(0)),
                new ImageStylesWrapper(type == LayerType.Raster ? Module1.GetLayerImageStyles((long)mapId, id) : UIntPtr.Zero)) { Layer_Type = (int)type };
            displayProps.ToolSettingsList.Add(displayProps.DefToolSettings);
            var layerDef = new LayerDefinition(mapId, id, type, tableName, displayProps, new LcLabelPropsInfo(new ToolSettingsWrapper(Module1.GetDefaultToolSettings(2))));
            layerDef.Reset();
            return layerDef;
        }
    }
}
