// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The host's map cursors.</summary>
    public enum MiCursors
    {
        DefaultArrow,
    }
}
