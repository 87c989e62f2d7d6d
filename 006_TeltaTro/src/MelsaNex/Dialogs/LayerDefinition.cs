using System;
using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A row of the layer control: a layer of a map (Id is its number in the map; 0 the
    /// cosmetic layer), a group (Id numbers the map's groups) or a theme, label or style row of
    /// a layer (ParentLayer); ParentGroup is the group it is in (0 none). It holds the layer's
    /// table, titles and display, label and hotlink properties.
    /// </summary>
    public class LayerDefinition : ModelBase
    {
        private readonly ModelValue<string> _tableName = new ModelValue<string>(string.Empty);
        private readonly ModelValue<string> _title = new ModelValue<string>(string.Empty);
        private readonly ModelValue<string> _friendlyName = new ModelValue<string>(string.Empty);
        private LcDisplayPropsInfo _displayProps;
        private LcLabelPropsInfo _labelProps;
        private LcHotlinkPropsInfo _hotlinkProps;

        public LayerDefinition(UIntPtr mapId, int id, LayerType type, string tableName, LcDisplayPropsInfo displayProps, LcLabelPropsInfo labelProps)
        {
            MapId = mapId;
            Id = id;
            Type = type;
            _tableName.Value = tableName;
            _title.Value = tableName;
            _displayProps = displayProps;
            _labelProps = labelProps;
            _hotlinkProps = new LcHotlinkPropsInfo();
            Attach();
            Reset();
        }

        public UIntPtr MapId { get; set; }
        public int Id { get; set; }
        public LayerType Type { get; set; }
        public int ParentGroup { get; set; }
        public int ParentLayer { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsSeamless { get; set; }
        public string SeamlessTableName { get; set; }
        /// <summary>Set when a previewed change was taken back.</summary>
        public bool PreviewCanceled { get; set; }
        /// <summary>Set when the user removed the friendly name (FriendlyName is then empty).</summary>
        public bool DeleteFriendlyName { get; set; }
        public ThemeDefinition ThemeDefinition { get; set; }
        /// <summary>A layer added to the model that its map does not have yet (LcModelOps).</summary>
        internal bool IsNewLayer { get; set; }

        public ModelValue<string> TableName { get { return _tableName; } }
        public ModelValue<string> Title { get { return _title; } }
        public ModelValue<string> FriendlyName { get { return _friendlyName; } }
        public LcDisplayPropsInfo DisplayProps { get { return _displayProps; } }
        public LcLabelPropsInfo LabelProps { get { return _labelProps; } }
        public LcHotlinkPropsInfo HotlinkProps { get { return _hotlinkProps; } }
    }
}
