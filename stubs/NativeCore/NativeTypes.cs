// Stand-in for the native core of the application (not in the tree): the C structs, handles
// and enums of the core that 006 passes around. They are only ever handed back to the core, so
// the structs stay empty; the enums hold the members 006 names.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1)] public struct HWND__ { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct HINSTANCE__ { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct ALLTYPE { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct TOOL_SETTINGS { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct table { }

/// <summary>The kind of a core window.</summary>
public enum e_win_type
{
    WIN_APPLICATION,
    MI_WIN_MAP_WINDOW,
    e_win_mapbasic,
    FRONT_WIN,
    window_map,
    WIN_TYPE_DBMS_DIALOG,
    WIN_BASE,
    WIN_BROWSER,
    WIN_TOOLBAR,
    WIN_PAPER_LEGEND,
    MAPPER_WIN,
}

/// <summary>
/// The kind of a table (InteropUtility.GetTableTypeString names 0 to 14; 0 to 12 in the order the
/// table list captions them, TlvController.FillTlvWithTableTypes).
/// </summary>
public enum enTableType
{
    NATIVE,
    RASTER,
    GRID,
    SEAMLESS,
    QUERIES,
    WFS,
    WMS,
    VIEWS,
    LINKED,
    SHAPE,
    DBMS,
    FME,
    TILE_SERVER,
}

/// <summary>The type of a core value (ALLTYPE).</summary>
public enum ALLTYPE_TYPE
{
    TYPE_NONE,
    ALLTYPE_CHAR,
    ALLTYPE_LONGCHAR,
    ALLTYPE_HEX,
    ALLTYPE_DECIMAL,
    ALLTYPE_FLOAT,
    ALLTYPE_INTEGER,
    ALLTYPE_INT,
    ALLTYPE_SMALLINT,
    ALLTYPE_LONG,
    ALLTYPE_LONG64,
    ALLTYPE_SQLNATIVE_INT,
    ALLTYPE_SQLNATIVE_SMALLINT,
    ALLTYPE_DATE,
    ALLTYPE_TIME,
    ALLTYPE_DATETIME,
    ALLTYPE_LOGICAL,
    TYPE_LAYER,
}

/// <summary>Core settings flags asked for with wsb_prfs.</summary>
public enum WsFlags
{
    T_RunningInWow64,
}

/// <summary>Which managed preferences changed (EventBroker.OnManagedSessionPreferencesChanged).</summary>
public enum eManagedPreferenceType
{
    WorkspaceOptions,
}

/// <summary>How the library service is used.</summary>
public enum eLibServiceMode
{
    eLibServiceConnectAndBrowse,
}
