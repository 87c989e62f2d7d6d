// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;

    /// <summary>The host's ribbon, as ITeltaTroPro.Ribbon returns it.</summary>
    public interface IRibbon
    {
        /// <summary>The ribbon's tabs.</summary>
        IRibbonTabCollection Tabs { get; }

        /// <summary>The groups of tabs the host shows only in a context (a layer chosen ...).</summary>
        IList<IRibbonContextualTabGroup> ContextualTabGroups { get; }
    }
}
