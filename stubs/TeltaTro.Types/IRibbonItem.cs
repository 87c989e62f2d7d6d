// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>What every control on the ribbon has.</summary>
    public interface IRibbonItem : ITeltaTroControl
    {
        /// <summary>
        /// The add-ins set WPF's Visibility here. The WPF-typed members of the ribbon stand-in hold
        /// object, so that its host loads where WPF is absent (under Mono).
        /// </summary>
        object Visibility { get; set; }

        string KeyTip { get; set; }

        TeltaTroRibbonToolTip ToolTip { get; set; }
    }
}
