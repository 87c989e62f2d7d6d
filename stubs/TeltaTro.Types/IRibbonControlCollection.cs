// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The controls of a ribbon group.</summary>
    public interface IRibbonControlCollection
    {
        /// <summary>Adds a control of the given kind; the result is the interface of that kind (IRibbonButtonControl for ControlType.Button).</summary>
        IRibbonItem Add(string name, string caption, ControlType controlType);
    }
}
