// Stand-in for the native core of the application (not in the tree): the half of
// InteropPathPreferences that reads the core's folder preferences (tables, workspaces, programs,
// imports, remote tables, tables made from shapefiles, WFS, WMS, WMTS) by their place in its
// preferences. No folder is set, so each is the core's default: the user's documents folder.
using System;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropPathPreferences
    {
        static string PrefPath(ulong offset)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
    }
}
