// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A backstage tab.</summary>
    public interface IBackStageTab
    {
        IRibbonControlCollection Controls { get; }
    }
}
