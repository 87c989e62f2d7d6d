// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The tooltip of a ribbon control.</summary>
    public class TeltaTroRibbonToolTip
    {
        public string ToolTipDescription { get; set; }

        public string ToolTipText { get; set; }

        public string ToolTipDisabledText { get; set; }
    }
}
