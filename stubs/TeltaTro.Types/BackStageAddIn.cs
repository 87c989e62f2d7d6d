// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Addin.BackStage
{
    using System.Windows.Controls;

    /// <summary>The host's backstage pieces for add-ins.</summary>
    public static class BackStageAddIn
    {
        /// <summary>The section an add-in shows on the Add-Ins backstage tab (the stand-in's is empty).</summary>
        public class AdvancedAboutSection : UserControl
        {
        }
    }
}
