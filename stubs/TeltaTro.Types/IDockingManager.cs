// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The host's docking system, as ITeltaTroPro.DockingManager.</summary>
    public interface IDockingManager
    {
        /// <summary>The front-most document window, or null when there is none.</summary>
        IWindowInfo FrontDocumentWindow { get; }
    }
}
