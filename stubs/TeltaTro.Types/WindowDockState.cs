// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The state of a dockable window.</summary>
    public enum WindowDockState
    {
        Docked,
        Floating,
        Hidden,
    }
}
