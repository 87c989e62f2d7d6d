// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The control groups of a ribbon tab.</summary>
    public interface IRibbonControlGroupCollection
    {
        /// <summary>Adds a group at the end; a null caption shows the name.</summary>
        IRibbonControlGroup Add(string name, string caption);

        /// <summary>Removes the group; false if it is not there.</summary>
        bool Remove(IRibbonControlGroup group);

        /// <summary>The group of that name, or null.</summary>
        IRibbonControlGroup this[string name] { get; }
    }
}
