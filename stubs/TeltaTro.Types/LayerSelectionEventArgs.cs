// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;
    using System.Collections.Generic;

    /// <summary>The layers selected in the layer list.</summary>
    public class LayerSelectionEventArgs : EventArgs
    {
        /// <summary>The selected layers as (window id, layer number) pairs.</summary>
        public IEnumerable<KeyValuePair<int, int>> Items { get; set; }
    }
}
