using System;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The kinds of rows of the layer control. Group is a flag: a group row has it set, so a
    /// bit test finds every group.
    /// </summary>
    [Flags]
    public enum LayerType
    {
        Table = 0x1,
        Cosmetic = 0x2,
        Raster = 0x4,
        Grid = 0x8,
        WMS = 0x10,
        TileServer = 0x20,
        BingMaps = 0x40,
        HERE = 0x80,
        Annotation = 0x100,
        NonSelectable = 0x200,
        DistanceGrid = 0x400,
        MiSenseGrid = 0x800,
        CmsLayer = 0x1000,
        Theme = 0x2000,
        /// <summary>A thematic layer: the same rows as Theme.</summary>
        ThematicLayer = Theme,
        Label = 0x4000,
        Style = 0x8000,
        Group = 0x10000,
        /// <summary>A group of layers: the same rows as Group.</summary>
        GroupLayer = Group,
    }
}
