// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon element that holds controls (a group, a stack panel, a drop-down, a gallery group).</summary>
    public interface IControlGroup
    {
        /// <summary>The controls it holds.</summary>
        IRibbonControlCollection Controls { get; }
    }
}
