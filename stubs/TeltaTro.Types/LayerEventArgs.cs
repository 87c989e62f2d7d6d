// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A layer added, changed or removed in a map window.</summary>
    public class LayerEventArgs : EventArgs
    {
        public LayerEventTypes EventType { get; set; }

        public IWindowInfo WindowInfo { get; set; }

        public int LayerNumber { get; set; }
    }
}
