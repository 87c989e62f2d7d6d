// Stand-in for the native core of the application (not in the tree): the InteropUtility members
// that 006's tile-server and WMTS helpers call: the core's default timeouts (seconds) and its
// program folder.
using System;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropUtility
    {
        public static int GetDefaultTileServerReadTimeout() { return 30; }
        public static int GetDefaultTileServerRequestTimeout() { return 30; }
        public static int GetDefaultWmtsConnectTimeout() { return 30; }
        public static int GetDefaultWmtsSendTimeout() { return 30; }
        public static int GetDefaultWmtsReceiveTimeout() { return 60; }

        /// <summary>The folder of the program, with a trailing separator.</summary>
        public static string GetApplicationDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
