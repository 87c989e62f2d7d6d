// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>What happened to a layer (LayerEventArgs.EventType).</summary>
    public enum LayerEventTypes
    {
        Added,
        Changed,
        Removed,
    }
}
