// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Addin.BackStage
{
    /// <summary>The backstage tabs an add-in can add to.</summary>
    public enum BackStageTabs
    {
        AddIns,
    }
}
