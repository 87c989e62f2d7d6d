// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A group of contextual ribbon tabs.</summary>
    public interface IRibbonContextualTabGroup
    {
        IRibbonTabCollection Tabs { get; }
    }
}
