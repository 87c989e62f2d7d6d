// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The window kinds by the numbers of WindowType.</summary>
    public enum MiWindowType
    {
        TaskManager = WindowType.TaskManager,
    }
}
