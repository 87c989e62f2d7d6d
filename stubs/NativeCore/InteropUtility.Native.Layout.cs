// Stand-in for the native core of the application (not in the tree): the half of InteropUtility
// that 006's layout window calls. The core has no windows open.
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropUtility
    {
        /// <summary>The core's windows of a type: none.</summary>
        public static List<long> GetWindowList(int windowType) { return new List<long>(); }

        /// <summary>A window's title: the core has no windows, so none.</summary>
        public static string GetWindowTitle(long win) { return string.Empty; }
    }
}
