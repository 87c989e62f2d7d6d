// Stand-in for the native core of the application (not in the tree): the Module1 members that
// the layer control, table list, labels, thematic and adornment code of 006 calls. It answers as
// a core with no tables or maps that keeps what it is told: the adornments it is given (per map
// window) and the style settings it hands out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>An adornment as the core was given it.</summary>
    internal class Adornment
    {
        internal short Type, Position, PaperUnits, BarStyle;
        internal double OffsetX, OffsetY, BarLength;
        internal string TableName;
        internal UIntPtr Tools, BackgroundTools;
    }

    /// <summary>The adornments of each map window, in the order they were created.</summary>
    internal static readonly Dictionary<long, List<Adornment>> Adornments = new Dictionary<long, List<Adornment>>();
    static readonly Dictionary<int, UIntPtr> _defaultToolSettings = new Dictionary<int, UIntPtr>();

    static void AddAdornment(long window, bool replace, Adornment adornment)
    {
        List<Adornment> list;
        if (!Adornments.TryGetValue(window, out list))
            Adornments.Add(window, list = new List<Adornment>());
        if (replace)
            list.RemoveAll(a => a.Type == adornment.Type);
        list.Add(adornment);
    }

    internal static void CreateScaleBarAdornment(long window, bool edit, short position, double offsetX, double offsetY, short paperUnits,
        short barStyle, double barLength, UIntPtr tools, UIntPtr backgroundTools)
    {
        AddAdornment(window, edit, new Adornment { Type = 0, Position = position, OffsetX = offsetX, OffsetY = offsetY, PaperUnits = paperUnits,
            BarStyle = barStyle, BarLength = barLength, Tools = tools, BackgroundTools = backgroundTools });
    }

    internal static void CreateTableAdornment(long window, bool edit, short position, double offsetX, double offsetY, short paperUnits,
        string tableName, UIntPtr backgroundTools)
    {
        AddAdornment(window, edit, new Adornment { Type = 1, Position = position, OffsetX = offsetX, OffsetY = offsetY, PaperUnits = paperUnits,
            TableName = tableName, BackgroundTools = backgroundTools });
    }

    /// <summary>The core's default style settings of a kind (0 lines, 1 a background): one block each.</summary>
    internal static UIntPtr GetDefaultToolSettings(int kind)
    {
        UIntPtr settings;
        if (!_defaultToolSettings.TryGetValue(kind, out settings))
            _defaultToolSettings.Add(kind, settings = (UIntPtr)(ulong)Marshal.AllocHGlobal(Marshal.SizeOf(typeof(TOOL_SETTINGS))));
        return settings;
    }

    /// <summary>Two style settings draw the same when they are one block: the stand-in keeps no styles.</summary>
    internal static short ToolSettingsAreSame(UIntPtr settings1, UIntPtr settings2, bool background)
    {
        return (short)(settings1 == settings2 ? 1 : 0);
    }

    /// <summary>The core's bitmaps by resource number: it has none (0).</summary>
    internal static ulong GetMIBitmapFromResourceId(int resourceId) { return 0uL; }
}

internal partial class Module1
{
    /// <summary>A window the core has open: its type (1 a map) and caption.</summary>
    internal class CoreWindow
    {
        internal int Type;
        internal string Caption;
    }

    /// <summary>
    /// The core's open windows by id, and the last active window of each type; the core opens
    /// and activates them itself (as its user asks), so nothing in 006 adds to them.
    /// </summary>
    internal static readonly Dictionary<long, CoreWindow> Windows = new Dictionary<long, CoreWindow>();
    internal static readonly Dictionary<long, long> LastActiveWindows = new Dictionary<long, long>();

    /// <summary>The aliases of the core's open tables, as the core opened them.</summary>
    internal static readonly List<string> OpenTables = new List<string>();

    /// <summary>The hotlinks set on layers, by map window and layer.</summary>
    internal static readonly Dictionary<Tuple<long, int>, Tuple<string, bool, short>> Hotlinks = new Dictionary<Tuple<long, int>, Tuple<string, bool, short>>();

    internal static void SetLayerHotlink(long window, int layerId, string expression, bool relative, short mode)
    {
        Hotlinks[Tuple.Create(window, layerId)] = Tuple.Create(expression, relative, mode);
    }

    internal static unsafe short filter_mappabletables(table* t) { return 0; }

    /// <summary>The core's own label priority dialog: the stand-in has no dialogs.</summary>
    internal static void ShowLabelPriorityDialog(long window) { }

    /// <summary>The core's layer time dialog: the stand-in has no dialogs.</summary>
    internal static unsafe bool ShowLayerTimeDialog(void* map, ref string expression, int layerId, bool flag) { return false; }

    internal static unsafe void xvt_note2(char* text) { TeltaTro.MelsaNex.Interop.InteropUtility.ShowMessage(new string(text)); }

    // ---- labels and text objects: nothing is selected ----
    internal static int CountSelectedLabels() { return 0; }
    internal static int CountSelectedTextObjects() { return 0; }
    internal static unsafe tLABEL_TOOL_SETTINGS*[] GetSelectedLabelFonts(bool labels) { return new tLABEL_TOOL_SETTINGS*[0]; }
    internal static unsafe short ApplyLabelFonts(bool labels, tLABEL_TOOL_SETTINGS*[] settings) { return 0; }
    internal static unsafe void FreeLabelToolSettings(tLABEL_TOOL_SETTINGS* settings) { }
}

/// <summary>A filter the core applies to its open tables (nonzero keeps the table).</summary>
public unsafe delegate short filterproc(table* t);

[StructLayout(LayoutKind.Sequential, Size = 1)] public struct tLABEL_TOOL_SETTINGS { }

internal partial class Module1
{
    // ---- image styles of raster layers: the translucency each is set to ----
    static readonly Dictionary<UIntPtr, short> _imageStylesTranslucency = new Dictionary<UIntPtr, short>();

    /// <summary>The image styles of a raster layer of a map window: one handle for each window and layer.</summary>
    internal static UIntPtr GetLayerImageStyles(long window, int layerId) { return (UIntPtr)(ulong)(window << 16 | (long)layerId); }

    internal static void SetImageStylesTranslucency(UIntPtr imageStyles, short alpha) { _imageStylesTranslucency[imageStyles] = alpha; }

    internal static short GetImageStylesTranslucency(UIntPtr imageStyles)
    {
        short alpha;
        return _imageStylesTranslucency.TryGetValue(imageStyles, out alpha) ? alpha : (short)0;
    }

    /// <summary>The core's raster adjustment dialog: the stand-in has no dialogs.</summary>
    internal static short ShowRasterAdjustDialog(UIntPtr viewLayer, UIntPtr imageStyles, short alpha, UIntPtr owner) { return 0; }
}

internal partial class Module1
{
    // ---- the table list: the core's dialogs for a table (the stand-in has none) ----
    internal static void ShowModifyTableStructureDialog(ulong hTable) { }
    internal static void ShowExportTableDialog(ulong hTable) { }
    internal static void ShowSaveCopyAsDialog(ulong hTable) { }
    internal static void ShowCompareTableStructureDialog(ulong[] hTables) { }
    internal static void Table_Rename(ulong hTableName) { }
}

/// <summary>The core's selection and table dialogs: the stand-in has no selection and no dialogs.</summary>
public static partial class NativeMethods
{
    public static short sel_isempty() { return 1; }
    public static short sel_selection_is_new_set() { return 0; }
    public static void sel_invalidate_table(ulong hTable) { }
    public static void mc_wfs_props_for_table(ulong hTableName) { }
    public static void mc_wms_props_for_table(ulong hTableName) { }
    public static void ShowThmSaveAsTemplateDlg(ulong hThematic) { }
}

internal partial class Module1
{
    /// <summary>A theme the core keeps on a layer: its type and the settings it is set to.</summary>
    internal class Theme
    {
        internal int Type, Ranges, DotSize;
        internal short HalfPie, StartAngle, Clockwise, DotSquare, StyleReplace;
        internal double ValuePerDot;
        internal uint DotColor;
        internal byte ApplyAttribute;
        internal int Recalculations;
    }

    /// <summary>
    /// The themes of the core's layers, by MapBasic window id and layer; a theme's handle is its
    /// place in the list plus one.
    /// </summary>
    internal static readonly List<Tuple<int, int, Theme>> Themes = new List<Tuple<int, int, Theme>>();

    internal static nuint ThemeHandle(int mbWindow, int layerId)
    {
        int index = Themes.FindIndex(t => t.Item1 == mbWindow && t.Item2 == layerId);
        return (nuint)(index + 1);
    }

    internal static Theme ThemeOf(nuint handle)
    {
        return handle > 0 && handle <= (nuint)Themes.Count ? Themes[(int)handle - 1].Item3 : null;
    }
}

internal partial class Module1
{
    /// <summary>
    /// The core's DBMS connections by handle: the tables of each owner (schema) of the server the
    /// connection reaches; the core connects itself (as its user asks).
    /// </summary>
    internal static readonly Dictionary<ulong, Dictionary<string, List<string>>> DbmsConnections = new Dictionary<ulong, Dictionary<string, List<string>>>();

    internal static IEnumerable<string> GetConnectionOwners(ulong hConnection)
    {
        Dictionary<string, List<string>> owners;
        return DbmsConnections.TryGetValue(hConnection, out owners) ? owners.Keys : (IEnumerable<string>)new string[0];
    }

    internal static IEnumerable<string> GetConnectionTables(ulong hConnection, string owner)
    {
        Dictionary<string, List<string>> owners;
        List<string> tables;
        return owner != null && DbmsConnections.TryGetValue(hConnection, out owners) && owners.TryGetValue(owner, out tables) ? tables : (IEnumerable<string>)new string[0];
    }

    /// <summary>Opens a table of the connection: the core then has it open as owner_table.</summary>
    internal static void OpenConnectionTable(ulong hConnection, string owner, string table, int preferredView)
    {
        OpenTables.Add(owner + "_" + table);
    }

    internal static short IsOracle(ulong hConnection) { return 0; }
    internal static short srv_IsSnowflakeConnection(ulong hConnection) { return 0; }
    internal static short sel_isempty() { return 1; }

    // ---- windows of the desktop: the core has no dialog of its own open ----
    internal static short IsWindow(IntPtr hwnd) { return 0; }
    internal static IntPtr SendMessageW(IntPtr hwnd, uint message, ulong wParam, IntPtr lParam) { return IntPtr.Zero; }
    internal static void process_events() { }
}

/// <summary>The core's variables get_value reads.</summary>
public enum e_var_type
{
    var_frontwindow = 1,
}

internal partial class Module1
{
    /// <summary>The window the shell last made active (0: not known yet).</summary>
    internal static long _idCurrentActiveWindow;

    internal static short IsWindowValid(long window) { return (short)(Windows.ContainsKey(window) ? 1 : 0); }
}
