using System.Collections.Generic;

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
    }
}
