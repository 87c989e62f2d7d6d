// Stand-in for the native core of the application (not in the tree): the Module1 members that
// 006's services and small dialogs call (library service, tile servers and WMTS, find address,
// news, dialogs). It answers as a running core with no tables, maps or windows that keeps what it
// is told. Feature licences refuse; questions put to the user take the first (default) answer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    // ---- how the core runs: a desktop application, neither a mapping nor an OLE server ----
    internal static short bMappingServer;
    internal static short bOleServer;

    // ---- dialogs ----
    /// <summary>Asks the user a question with up to two buttons; with no user the first (default) answer, 0, is taken.</summary>
    internal static unsafe short xvt_ask2(char* text, char* button1, long flags, char* button2) { return 0; }

    /// <summary>Win32 SendMessage: the core has no windows, so no window answers.</summary>
    internal static unsafe long SendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam) { return 0L; }

    // ---- feature licences: none is held, so every feature check refuses ----
    internal const int cdo = 0;
    internal const int ces = 1;
    internal static unsafe FeatureLicense* dto() { return null; }
    internal static unsafe bool dtn(FeatureLicense* licence, int feature, bool report) { return false; }

    /// <summary>Pixels per inch of the display the core draws on, across or down.</summary>
    internal static double GetDisplayPixelsPerInch(bool horizontal) { return 96.0; }

    /// <summary>
    /// The charsets the core can read tables in, by code (code page) and name, from the system's
    /// encodings; Unicode ones only where allowed. Both lists (character sets, language drivers)
    /// are the same here.
    /// </summary>
    internal static IList<KeyValuePair<int, string>> GetCharsetList(int listId, bool allowUnicode, bool constrainToSource, int sourceCharset)
    {
        var list = new List<KeyValuePair<int, string>>();
        foreach (var encoding in System.Text.Encoding.GetEncodings())
        {
            if (allowUnicode || !encoding.Name.StartsWith("utf", StringComparison.OrdinalIgnoreCase))
                list.Add(new KeyValuePair<int, string>(encoding.CodePage, encoding.DisplayName));
        }
        list.Sort((a, b) => a.Key.CompareTo(b.Key));
        return list;
    }

    // ---- workspaces: the errors met while opening the last one (none: the core opens none) ----
    internal static IEnumerable<string> GetWorkspaceErrors() { return new string[0]; }

    // ---- web timeouts (seconds) the core keeps for web services ----
    internal static void GetWebTimeouts(out int connect, out int send, out int receive)
    {
        connect = 30;
        send = 30;
        receive = 30;
    }

    // ---- the library service ----
    internal static eLibServiceMode GetLibraryServiceInteractionMode() { return eLibServiceMode.eLibServiceConnectAndBrowse; }

    /// <summary>The aliases of the tables in one of the core's table lists: it has none open.</summary>
    internal static IEnumerable<string> TableListAliases(ulong hTableList) { return new string[0]; }

    /// <summary>The library registration id of an open table, empty when it is not a managed table: none is open.</summary>
    internal static string GetManagedTableId(string tableAlias) { return string.Empty; }

    // ---- WMTS servers: the core keeps the server chosen last and the list of servers ----
    static string _selectedServerUrl = string.Empty;
    static bool _wmtsServerListUpdated;

    internal static bool IsWmtsServerListUpdated() { return _wmtsServerListUpdated; }
    internal static unsafe char* GetSelectedServerUrl() { return NativeText(_selectedServerUrl); }
    internal static void SetSelectedServerUrl(string url) { _selectedServerUrl = url ?? string.Empty; }
    internal static string GetDefaultWmtsServerUrl() { return string.Empty; }
    internal static string GetWmtsUserCoordSys() { return string.Empty; }

    /// <summary>The WMTS servers of the user's server list: none is set up.</summary>
    internal static List<TeltaTro.MelsaNex.MiTileServer.ServerInfo> GetWmtsServerList() { return new List<TeltaTro.MelsaNex.MiTileServer.ServerInfo>(); }

    /// <summary>The server list dialog showing one server: no window is shown.</summary>
    internal static void ShowWmtsServerDetailsDialog(string serverUrl) { }

    // ---- tables a dialog is about to create ----
    /// <summary>Whether a table may be created under this file name: it names a file, and no open table has it (none is open).</summary>
    internal static bool VerifyTableName(string tableFile)
    {
        return System.IO.Path.GetFileNameWithoutExtension(tableFile ?? string.Empty).Length > 0;
    }

    /// <summary>The save-file dialog: with no user the proposed file is taken.</summary>
    internal static string SaveFileDialog(string folder, string fileName, string extension)
    {
        return System.IO.Path.Combine(folder ?? string.Empty, fileName ?? string.Empty);
    }
}

/// <summary>A licence of one of the core's features.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct FeatureLicense { }
