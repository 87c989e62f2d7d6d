// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The host's ribbon, as ITeltaTroPro.Ribbon returns it.</summary>
    public interface IRibbon
    {
        /// <summary>The ribbon's tabs.</summary>
        IRibbonTabCollection Tabs { get; }
    }
}
