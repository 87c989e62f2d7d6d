using System.Collections.Generic;
using TeltaTro.MelsaNex;

namespace TeltaTroPro
{
    /// <summary>
    /// The core's services for the application's UI (MelmeMex.CoreController): the members the
    /// program calls on it.
    /// </summary>
    public interface ICoreController
    {
        /// <summary>Whether the core controller listens to layer events for the layer control.</summary>
        void SetLayerController(bool listen);

        /// <summary>Whether saving a workspace asks the user first.</summary>
        void SetShowWorkspaceMessagePrompt(bool value);

        /// <summary>The tools registered with the core.</summary>
        IEnumerable<RegisteredToolInfo> GetRegisteredTools();

        // The views (WPF user controls) of the core's windows, with their controllers (null: the
        // window has none yet), that the shell puts in a window it makes, by the window's MapBasic
        // id. They are typed object: Mono, which runs the tests, cannot load a class whose
        // interface's members name WPF types.

        /// <summary>A browser window's data grid.</summary>
        object CreateBrowserControl(int windowId, DockingWindowState state);

        /// <summary>A legend designer window's view.</summary>
        object CreateLegendDesignerControl(int windowId);

        /// <summary>A layout window's view.</summary>
        object CreateActveLayoutControl(int windowId);

        /// <summary>The table list pane.</summary>
        object CreateTableListControl(int windowId);

        /// <summary>The layer control pane.</summary>
        object CreateLayerControl(int windowId);

        /// <summary>The find-address pane.</summary>
        object CreateBingGeocodeControl(int windowId);
    }
}
