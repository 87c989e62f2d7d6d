// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;

    /// <summary>The tabs of the ribbon, in their order.</summary>
    public interface IRibbonTabCollection : IEnumerable<IRibbonTab>
    {
        /// <summary>Adds a tab at the end; a null caption shows the name.</summary>
        IRibbonTab Add(string name, string caption);

        /// <summary>Adds a tab at the index.</summary>
        IRibbonTab Insert(int index, string name, string caption);

        /// <summary>Removes the tab; false if it is not there.</summary>
        bool Remove(IRibbonTab tab);

        int Count { get; }

        IRibbonTab this[int index] { get; }
    }
}
