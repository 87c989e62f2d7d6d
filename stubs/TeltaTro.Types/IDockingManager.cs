// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;

    /// <summary>The host's docking system, as ITeltaTroPro.DockingManager.</summary>
    public interface IDockingManager
    {
        /// <summary>The front-most document window, or null when there is none.</summary>
        IWindowInfo FrontDocumentWindow { get; }

        /// <summary>Shows an add-in's content in a dockable window; properties as "State", "Docked" ...; the result is the new window.</summary>
        IWindowInfo DockUserControl(NativeHandleContractInsulator control, string caption, List<KeyValuePair<string, string>> properties);

        /// <summary>The active dockable window; setting it brings that window forward.</summary>
        IWindowInfo ActiveWindow { get; set; }
    }
}
