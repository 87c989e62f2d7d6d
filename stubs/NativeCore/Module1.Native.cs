// Stand-in for the native core of the application (not in the tree): the Module1 members that the
// core provides (its globals, text constants and functions). It answers as a running core with
// no tables, maps or windows open: it keeps what it is told and hands that back. Strings the
// core holds by number (strres, the *Text constants) stay hidden: they are empty text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Interop;

internal partial class Module1
{
    // ---- text the core hands out: kept in native buffers, one per distinct text ----
    static readonly Dictionary<string, IntPtr> _texts = new Dictionary<string, IntPtr>();

    internal static unsafe char* NativeText(string text)
    {
        IntPtr buffer;
        if (!_texts.TryGetValue(text, out buffer))
            _texts.Add(text, buffer = Marshal.StringToHGlobalUni(text));
        return (char*)buffer;
    }

    // ---- text constants of the core (hidden: null, which reads as empty text) ----
    internal static unsafe char* AggregationDialogText, BingAerialText, BingHybridText, BingRoadText, ComEnabledText,
        CreateTableText, DisableAdsText, EditableAccessText, EditableGeoPackageText, EditableNativeText,
        EditableNativeXText, EditableOGRText, EditableRDBText, EditableSQLLiteText, EnableAutosaveWorkspaceText,
        EnableBackupWorkspaceText, EnableSaveWorkspacePromptText, EnableSqlScriptsText, GriddingText,
        LabelContentControlsText, LabelPlacementControlsText, LabelStyleControlsText, LayerImageStyleControlsText,
        LayerStyleControlsText, LayerTranslucencyControlsText, LayoutFrameStyleControlsText,
        LayoutGuideAndGridControlsText, LayoutStyleControlsText, LegendGridStyleControlsText, MbAddCustomFrameText,
        MbAlterTableText, MbCommitTableText, MbCreateRedistricterText, MbCreateTableText, MbDDEExecuteText,
        MbDDEPokeText, MbDDETerminateAllText, MbDDETerminateText, MbDeleteText, MbDropIndexText, MbDropMapText,
        MbDropTableText, MbExportText, MbImportText, MbInsertText, MbObjectsCheckText, MbObjectsCleanText,
        MbObjectsCombineText, MbObjectsEncloseText, MbObjectsEraseText, MbObjectsExplodeText,
        MbObjectsIntersectText, MbObjectsMoveText, MbObjectsOffsetText, MbObjectsOverlayText,
        MbObjectsPLineSplitText, MbObjectsSnapText, MbObjectsSplitText, MbPackTableText, MbRenameTableText,
        MbRollbackTableText, MbRunApplicationText, MbSaveMwsText, MbSaveWindowText, MbSaveWorkspaceText,
        MbServerText, MbSetDigitizerText, MbSetRedistricterText, MbSetTableInUseText, MbSetTargetText,
        MbUpdateRedistricterText, MbUpdateText, MoveMapToText, RasterAnalysisText, SelectionByLocationDialogText,
        SqlWindowText, ThreeDText, UniversalDataText;

    /// <summary>A string resource of the core, by number: hidden, so empty text.</summary>
    internal static unsafe char* strres(int id) { return NativeText(string.Empty); }

    /// <summary>The MapBasic text of a token: hidden, so empty text.</summary>
    internal static unsafe char* tokentext(int token) { return NativeText(string.Empty); }

    internal static unsafe char* GetCultureCode() { return NativeText(CultureInfo.CurrentUICulture.Name); }

    /// <summary>
    /// Windows' GetSystemDefaultLCID gives the system locale. This stub instead gives the LCID of
    /// the operating system's installed UI culture, which can be a different language from the
    /// system locale.
    /// </summary>
    internal static uint GetSystemDefaultLCID() { return (uint)CultureInfo.InstalledUICulture.LCID; }

    // ---- globals the core keeps ----
    internal static short bIsTeltaTroProEXE;
    internal static short bIsDisposed;
    internal static short bEditMenuSetupForEditControl;
    internal static short bInteractiveTableClose;
    internal static unsafe HWND__* hDialogCenteredParent;

    static short _writeToolWindowsToWor;
    static bool _useOldCsysDlg;
    static readonly Dictionary<int, short> _defaultBlockSizes = new Dictionary<int, short>();
    internal static readonly Dictionary<int, short> _enabledMenus = new Dictionary<int, short>();
    static readonly Dictionary<int, string> _menuTexts = new Dictionary<int, string>();

    internal static short GetWriteToolWindowsToWor() { return _writeToolWindowsToWor; }
    internal static void SetWriteToolWindowsToWor(short value) { _writeToolWindowsToWor = value; }
    internal static void SetUseOldCsysDlg(bool value) { _useOldCsysDlg = value; }
    internal static void SetCurDefBlockSize(int tableType, short blockSize) { _defaultBlockSizes[tableType] = blockSize; }
    internal static short dwe(short blockSize, int unit) { return blockSize; }
    /// <summary>After the preferences load: the signed-in user's preferences become 025's user info.</summary>
    internal static void CredentialInitializePreferences()
    {
        TeltaTro.MelsaNex.RensaVio.LiApiUserAuthenticationHandler.LiApiUserInfo = new InteropWebServices.LiApiPreferences();
    }

    internal static void EnableMenu(int menuItem, short enable) { _enabledMenus[menuItem] = enable; }
    internal static unsafe void ChangeMenuText(int menuItem, char* text) { _menuTexts[menuItem] = new string(text); }
    internal static System.Windows.Input.RoutedUICommand dmc(int menuItem) { return null; }
    internal static System.Windows.Input.KeyGesture dme(uint accelKey, int virtualKey) { return null; }

    // ---- errors: kept, and handed to the host ----
    internal static void SetError(int level, int id) { InteropUtility.SetMIMBError(level, id, null, null); }
    internal static void ReportErrors(short immediate) { }
    internal static short CheckEsc() { return 0; }
    internal static short CheckEsc4Update(short reset) { return 0; }
    internal static void wait_cursor2() { }
    internal static short HelpContext(int command, uint contextId) { return 0; }

    // ---- windows: the core has none open; a window's MapBasic id is its own number ----
    internal static long get_value(long window, int what) { return what == 602 ? (long)InteropUtility.AppWindowHandle : 0L; }
    internal static unsafe HWND__* obtain_dialog_owner(e_win_type type) { return (HWND__*)InteropUtility.AppWindowHandle; }
    internal static long get_last_active_window(long windowType) { long window; return LastActiveWindows.TryGetValue(windowType, out window) ? window : 0L; }
    internal static long get_front_doc_window() { return _frontDocWindow; }
    internal static int MapBasicWindowIDFromWindowID(long window) { return (int)window; }
    internal static long WindowIDFromMapBasicWindowID(int id) { return id; }
    internal static void mc_export_time_series(long window) { }
    internal static short IsDrawingPoly() { return 0; }
    internal static short IsDrawingRuler() { return 0; }
    internal static int dlgovr_GetOverrideCount() { return 0; }
    internal static short GetTrueColorCursors() { return 0; }
    internal static short RanUserInstaller() { return 0; }

    // ---- tables: the core has none open ----
    internal static short IsTableInUse(ulong table) { return 0; }
    internal static short TabMetadataCanWrite(ulong table) { return 0; }
    internal static short BaseTableIsClosing(ulong table) { return 0; }
    internal static short filter_RaiseExternalEvents(ulong table) { return 0; }
    internal static short filter_rasterorgridorWMSortileservertables(ulong table) { return 0; }
    internal static ulong GraphicBaseTable(ulong table) { return 0uL; }
    internal static short GetTableObjectType(ulong table) { return 0; }
    internal static short sel_selection_is_new_set() { return 0; }
    internal static ulong HotlinkCreate() { return 0uL; }
    internal static void HotlinkInit(ulong hotlink, ulong table) { }
    internal static void HotlinkReadMetadata(ulong hotlink) { }
    internal static unsafe short filter_gridtables(table* t) { return 0; }
    internal static unsafe short filter_QueryTables(table* t) { return 0; }
    internal static unsafe short filter_rastertables(table* t) { return 0; }
    internal static unsafe short filter_shapetable(table* t) { return 0; }
    internal static unsafe short filter_WFStables(table* t) { return 0; }
    internal static unsafe short filter_WMStables(table* t) { return 0; }
    internal static unsafe short filter_FMEtables(table* t) { return 0; }
    internal static unsafe short filter_tileservertables(table* t) { return 0; }
    internal static unsafe short filter_GeoPackageTable(table* t) { return 0; }
    internal static unsafe short filter_OgrTable(table* t) { return 0; }

    // ---- values, styles and memory ----
    internal static unsafe uint MaxAlltypeToStringLen(ALLTYPE* value) { return 0u; }
    internal static unsafe void AlltypeToString(ALLTYPE* value, char* text, int length, int format) { if (length > 0) *text = '\0'; }
    internal static uint get_default_back_color(uint which) { return 0xFFFFFFu; }
    internal static short WidthIsPixels(short width) { return 1; }
    internal static double WidthToPoint(short width) { return width; }
    internal static int ScalePixelsForDisplayResolution(int pixels) { return pixels; }
    /// <summary>
    /// C's malloc gives a null pointer when memory runs out, but Marshal.AllocHGlobal throws
    /// OutOfMemoryException instead, so callers here never see null for a failed allocation.
    /// </summary>
    internal static unsafe void* malloc(ulong size) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)size); }
    internal static unsafe void free(void* p) { Marshal.FreeHGlobal((IntPtr)p); }
    internal static unsafe void delete(void* p, ulong size) { Marshal.FreeHGlobal((IntPtr)p); }
}
