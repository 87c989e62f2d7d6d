// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>What every control on the ribbon has.</summary>
    public interface IRibbonItem
    {
        string KeyTip { get; set; }

        TeltaTroRibbonToolTip ToolTip { get; set; }
    }
}
