// Stand-in for the native core of the application (not in the tree): the structs and enums of the
// core that 006's browser (the data grid window) passes around. The enums hold the members the
// browser names; their numbers are the stand-in's own.

/// <summary>The core's box around one value (ALLTYPE) that the browser's AlltypeWrapper owns.</summary>
public struct AlltypeContainer
{
    public ALLTYPE Value;
}

/// <summary>The core's list of a browser's record ids, in the order the browser shows them.</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
public struct keylist { }

/// <summary>The browser's menu items that the core enables, disables and checks.</summary>
public enum IDM
{
    IDM_SET_SORT = 2101,
    IDM_HIDE_SORT,
    IDM_RESET_SORT,
    IDM_SET_FILTER,
    IDM_HIDE_FILTER,
    IDM_RESET_FILTER,
    IDM_SORT_FILTER,
    IDM_REAPPLY_FILTERS_SORTS,
    IDM_TOGGLE_DATA_GRID,
    IDM_SELECT_QUERY,
    IDM_UPDATE_COLUMN,
    IDM_DELETE_QUERY,
}

/// <summary>MapBasic keywords of the browser's sort and filter statements, by number (their text is the core's).</summary>
public enum tokens
{
    MI_SO_UNSORT = 2201,
    MI_SO_TABLE,
    MI_SO_WINDOW,
    MI_SO_KEYWORD,
    MI_SO_DISPLAY,
    MI_SO_TOGGLE,
    MI_SO_ON,
}

public static class e
{
    /// <summary>The core's column type codes (DataGridProvider.GetTypeCode maps the same codes).</summary>
    public enum MIColumnType : short
    {
        MITypeDate = 5,
        MITypeLogical = 6,
        MITypeFloat = 8,
        MITypeTime = 0x25,
    }
}

namespace TeltaTro.MelsaNex.Data
{
    /// <summary>How the core formats a value as text (AlltypeToStringFmtCtl/EditCtl).</summary>
    public enum FormatUI
    {
        DataAwareUI,
        EditTableUI,
        CurrencyTableUI,
    }
}

/// <summary>A font as the core describes it (the browser's font, DataGridSetFont).</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
public struct XFONT { }
