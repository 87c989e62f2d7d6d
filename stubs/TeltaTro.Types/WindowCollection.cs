// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>The windows the host knows (ITeltaTroPro.Windows).</summary>
    public class WindowCollection : Collection<IWindowInfo>
    {
        /// <summary>The window with that id, or null when the host has none (it was closed).</summary>
        public IWindowInfo FromId(int windowId)
        {
            return this.FirstOrDefault(w => w != null && w.WindowId == windowId);
        }
    }
}
