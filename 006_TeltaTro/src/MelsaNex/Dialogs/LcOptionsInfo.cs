/*
 * Holds seven boolean options, each in a ModelValue that is created once and exposed only through
 * a getter, so LcOptionsView can keep the ModelValue objects and write into them on OK.
 */
using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The layer control's options (the LayerControl preferences).</summary>
    public class LcOptionsInfo : ModelBase
    {
        /// <summary>
        /// LcOptionsView lists these options by array position, so a new option has to be added to
        /// its three arrays at the same position.
        /// </summary>
        private readonly ModelValue<bool> _showToolTips = new ModelValue<bool>();
        private readonly ModelValue<bool> _confirmLayerRemoval = new ModelValue<bool>();
        private readonly ModelValue<bool> _collapseInactiveMaps = new ModelValue<bool>();
        private readonly ModelValue<bool> _hideInactiveMaps = new ModelValue<bool>();
        private readonly ModelValue<bool> _showLayerTypeIcons = new ModelValue<bool>();
        private readonly ModelValue<bool> _showFriendlyNames = new ModelValue<bool>();
        private readonly ModelValue<bool> _readFriendlyNameFromTabFile = new ModelValue<bool>();

        public ModelValue<bool> ShowToolTips { get { return _showToolTips; } }
        public ModelValue<bool> ConfirmLayerRemoval { get { return _confirmLayerRemoval; } }
        public ModelValue<bool> CollapseInactiveMaps { get { return _collapseInactiveMaps; } }
        public ModelValue<bool> HideInactiveMaps { get { return _hideInactiveMaps; } }
        public ModelValue<bool> ShowLayerTypeIcons { get { return _showLayerTypeIcons; } }
        public ModelValue<bool> ShowFriendlyNames { get { return _showFriendlyNames; } }
        public ModelValue<bool> ReadFriendlyNameFromTabFile { get { return _readFriendlyNameFromTabFile; } }
    }
}
