// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using TeltaTro.Addin.BackStage;

    /// <summary>The host's backstage (the File tab): its tabs and its options page.</summary>
    public interface IBackStage
    {
        IBackStageTab GetBackStageTab(BackStageTabs tab);

        /// <summary>The options page, or null when the host has none.</summary>
        IBackStageOptionTab GetBackStageOptionTab();
    }
}
