// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Lookups on the host's window list (ITeltaTroPro.Windows).</summary>
    public static class WindowsExtensions
    {
        /// <summary>The window with that id, or null when the host has none (it was closed).</summary>
        public static IWindowInfo FromId(this IEnumerable<IWindowInfo> windows, int windowId)
        {
            return windows.FirstOrDefault(w => w != null && w.WindowId == windowId);
        }
    }
}
