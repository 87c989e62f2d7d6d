// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon tab.</summary>
    public interface IRibbonTab
    {
        string Name { get; }

        string KeyTip { get; set; }

        /// <summary>The tab's control groups.</summary>
        IRibbonControlGroupCollection Groups { get; }
    }
}
