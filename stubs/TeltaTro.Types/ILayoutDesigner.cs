// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The control of a layout window (IWindowInfo.GetDocumentControl of a WindowType.Layout window).</summary>
    public interface ILayoutDesigner
    {
    }
}
