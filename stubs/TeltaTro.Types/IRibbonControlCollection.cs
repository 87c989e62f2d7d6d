// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;

    /// <summary>The controls of a ribbon group (or of another control that holds controls), in their order.</summary>
    public interface IRibbonControlCollection : IEnumerable<IRibbonItem>
    {
        /// <summary>Adds a control of the given kind; the result is the interface of that kind (IRibbonButtonControl for ControlType.Button).</summary>
        IRibbonItem Add(string name, string caption, ControlType controlType);

        /// <summary>Adds a control of the given kind at the index.</summary>
        IRibbonItem Insert(int index, string name, string caption, ControlType controlType);

        /// <summary>Removes the control; false if it is not there.</summary>
        bool Remove(IRibbonItem control);

        void Clear();

        /// <summary>The control of that name, or null.</summary>
        IRibbonItem this[string name] { get; }

        IRibbonItem this[int index] { get; }
    }
}
