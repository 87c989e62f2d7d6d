// Stand-in for the native core of the application (not in the tree): the Module1 members that the
// entry points of 006 (Module1.cs, Module1.LayoutWindow.cs, Module1.LegendDesignerAndContextMenus.cs, Module1.ServicesAndEvents.cs, Application/Module1.cs,
// TeltaTro.Application.cs) and CoreControllerImpl call. It answers as a running core with no
// tables, maps, menus, MapBasic programs or dialogs of its own that keeps what it is told: the
// windows it hands out, the commands enabled and checked, the front document window, the tool
// set, the errors set. Its licence checks refuse, always (no command is licensed, no subscription
// licence is checked out); strings it holds (version, file type names) stay hidden: empty text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Interop;

internal partial class Module1
{
    // ---- the session ----
    internal static short bInQuit;
    internal static short bShowSplash;
    internal static short bGlobalPrintExportFlag;
    internal static short bHoldWindowUpdates;
    internal static bool bShowWorkspaceMessagePrompt = true;
    /// <summary>The core has opened the documents named at its start (then a quit is raised, not kept pending).</summary>
    internal static bool openInitialDocumentsDone;
    internal static bool bPendingQuit;
    internal static bool bInteractiveQuit;
    /// <summary>Set once the core was asked to exit (PostExitMessage).</summary>
    internal static bool ExitPosted;
    internal static short bIsIntMappingApp { get { return InteropUtility.bIsIntMappingApp; } }

    internal static short IsCurrentSessionDirty() { return 0; }
    /// <summary>Whether the session may end: nothing is left unsaved.</summary>
    internal static short QueryQuit(short interactive) { return 1; }
    internal static void PostExitMessage() { ExitPosted = true; }
    internal static void maintain_system_menus() { InteropUtility.maintain_system_menus(); }
    internal static void HandleMRUPick(int id, short flag) { }
    internal static unsafe char* BuildVerString() { return NativeText(string.Empty); }
    internal static unsafe char* BuildApplicationTitleStringWithVersion() { return NativeText(string.Empty); }
    internal static unsafe char* FileTypeToString(int fileType) { return NativeText(string.Empty); }
    internal static void SetMCFileWhatFlag(short flag) { PreferredView = flag; }
    internal static short PreferredView;
    /// <summary>Whether the shell hears of changes to the connection list.</summary>
    internal static bool _connection_notify;

    // ---- errors: those set, as InteropUtility keeps them ----
    internal static unsafe void SetError(int level, int id, char* text, long value)
    {
        InteropUtility.SetMIMBError(level, id, text == null ? null : new string(text), null);
    }

    internal static int HaveErrors(bool ignoreErrorHandler) { return InteropUtility.LastErrorId != 0 ? 1 : 0; }
    internal static void ClearErrors() { InteropUtility.SetMIMBError(0, 0, null, null); }
    internal static short HaveWorkspaceErrors() { return (short)(GetWorkspaceErrors().Any() ? 1 : 0); }
    internal static void ClearWorkspaceErrors() { }
    internal static void EnvSave(long env) { }

    // ---- licences: none is held, so every check refuses ----
    /// <summary>Whether the core licenses by subscription (it does: a licence must be checked out).</summary>
    internal static bool dve() { return true; }
    internal static bool Subscription_License_Checkout() { return false; }
    internal static bool Subscription_License_Checkin() { return false; }
    internal static bool IsMenuItemLicensed(int menuItem) { return false; }
    /// <summary>Whether a workspace may override the licence list (false while it is read).</summary>
    internal static bool LicenseOverrideProhibited = true;
    internal static void UpdateLicenseOverrideList(bool overrideProhibited) { LicenseOverrideProhibited = overrideProhibited; }

    // ---- commands and menus: the enabled and checked state is kept; the core has no menus of its own ----
    static readonly Dictionary<int, short> _checkedMenus = new Dictionary<int, short>();
    internal static int command_mode;

    internal static void EnableNewUXMenu(int menuItem, short enable) { _enabledMenus[menuItem] = enable; }

    /// <summary>A command is enabled when it was enabled and is licensed.</summary>
    internal static short IsMenuItemEnabled(int menuItem)
    {
        short enabled;
        return (short)(IsMenuItemLicensed(menuItem) && _enabledMenus.TryGetValue(menuItem, out enabled) && enabled != 0 ? 1 : 0);
    }

    internal static void CheckMenu(int menuItem, short check) { _checkedMenus[menuItem] = check; }
    internal static int CountPopupMenuItems(long win, int popup) { return 0; }
    internal static ulong menuid2handle(uint menuId) { return 0uL; }
    internal static unsafe ContextMenuStruct* GetMenuStruct(ulong hMenu) { return null; }
    internal static unsafe ContextMenuStruct* GetContextMenuStruct(int menuId) { return null; }
    internal static unsafe int GetMenuStructCount(ContextMenuStruct* menu) { return 0; }
    /// <summary>A button of a MapBasic program's button pad as the shell takes it.</summary>
    internal static ButtonDefinition menuButton(tagPadButton button) { return new ButtonDefinition(); }

    // ---- MapBasic programs and tools: no program runs; the tool last set is kept ----
    internal static ulong hCurProgram;
    internal static ulong GetCurrentMbProgHandle() { return hCurProgram; }
    internal static unsafe void UnregisterPublicMapBasicFunctionInternal(void* program, int functionId) { }
    /// <summary>The tools that MapBasic programs registered (none runs).</summary>
    internal static readonly List<TeltaTroPro.RegisteredToolInfo> RegisteredTools = new List<TeltaTroPro.RegisteredToolInfo>();
    internal static int ayf, baa;
    internal static short bao, azo;
    internal static unsafe void* azc;
    internal static int CurrentTool;
    internal static int nLastUsedTool = -1;
    internal static short _string_id, _modifier_key;
    internal static int _map_style, _tool_id;
    internal static ulong _lib_handle;

    internal static int CommandToDrawMode(int command) { return 0; }
    internal static void SetCurrentTool(int command, bool flag) { CurrentTool = command; }
    internal static short GetCursorNumber(short stringId) { return 0; }
    internal static void SetCommandInfo(short flag, ALLTYPE_TYPE type, int id) { }

    // ---- windows: the front document window, the active ones and the tool windows handed out are kept ----
    static long _frontDocWindow;
    static long _lastToolWindow = 0x20000;
    /// <summary>The WPF windows the core made (New_WPF_WINDOW), by id: their tool tab.</summary>
    internal static readonly Dictionary<long, int> ToolWindows = new Dictionary<long, int>();
    internal static long _idPreviousActiveWindow = -1;
    internal static long last_opened_window;
    internal static long WorkspaceExpWindow;
    internal static long _windowListWindow, _toolManagerWindow, _taskManagerWindow, _connectionListWindow,
        _notificationsWindow, _sqlWindow, _pythonWindow;
    static readonly Dictionary<long, short> _windowsShown = new Dictionary<long, short>();

    internal static void set_front_doc_window(long win, int winType) { _frontDocWindow = win; }
    internal static long get_front_window2() { return GetFrontWindow(); }
    internal static int GetWindowType(long win) { return InteropUtility.GetWindowType(win); }
    internal static short WindowIsType(long win, int winType) { return (short)(win != 0 && GetWindowType(win) == winType ? 1 : 0); }
    internal static long LayoutActiveWindow(long win) { return 0L; }
    internal static int WindowSizeStyle(long win) { return 0; }
    internal static short GetWinInLayout(long win, int x, int y) { return 0; }
    internal static void SaveWindowNormalSize(long win) { }
    internal static void SetWindowInfoShown(long win, short shown) { _windowsShown[win] = shown; }
    internal static long GetDragSourceMapWindowId() { return 0L; }
    internal static short DraggedFromTlvControl() { return 0; }
    internal static unsafe int MapBasicWindowIDFromWindowID(void* window) { return MapBasicWindowIDFromWindowID((long)window); }

    /// <summary>
    /// A new window of the core for WPF content (a tool window); its id. The shell is asked for
    /// the window's content, but for the workspace explorer's, which Module1 asks for itself.
    /// </summary>
    internal static unsafe long New_WPF_WINDOW(char* caption, int kind, int toolTab, int flags)
    {
        long win = ++_lastToolWindow;
        ToolWindows.Add(win, toolTab);
        if (toolTab != (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID)
            CreateWindowContent(win, toolTab, flags);
        return win;
    }

    // The shell (MelmeMex) has WPF members: only this method names it, so that Mono, which has no
    // WPF, compiles it only when a window is made.
    static void CreateWindowContent(long win, int toolTab, int flags)
    {
        var shell = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (shell == null)
            return;
        bool reparented;
        var layout = new System.Windows.Rect();
        shell.CreateUserControl(toolTab, MapBasicWindowIDFromWindowID(win), cxk(toolTab, flags, ref layout), new System.Drawing.Rectangle(),
            (flags & (int)e_WPF_WIN_INIT_FLAGS.WPF_WIN_INIT_HIDDEN) != 0, out reparented);
    }

    internal static void close_window2(long win)
    {
        ToolWindows.Remove(win);
        Windows.Remove(win);
    }

    /// <summary>The state a new WPF window of a tool tab starts in: hidden when asked so.</summary>
    internal static DockingWindowState cxk(int toolTab, int flags, ref System.Windows.Rect layout)
    {
        return (flags & (int)e_WPF_WIN_INIT_FLAGS.WPF_WIN_INIT_HIDDEN) != 0 ? DockingWindowState.Hidden : DockingWindowState.Dock;
    }

    /// <summary>The tool window of a tab (window list, tool manager ...), made when create is nonzero.</summary>
    internal static long GetToolWindow(short create, int toolTab)
    {
        long win = ToolWindowOf(toolTab);
        if (win == 0 && create != 0)
        {
            unsafe { win = New_WPF_WINDOW(null, 1, toolTab, 0); }
            switch ((enumWindowID)toolTab)
            {
                case enumWindowID.WINDOW_LIST_TOOL_TAB_BUTTON_ID: _windowListWindow = win; break;
                case enumWindowID.TOOL_MANAGER_TOOL_TAB_BUTTON_ID: _toolManagerWindow = win; break;
                case enumWindowID.TASK_MANAGER_TOOL_TAB_BUTTON_ID: _taskManagerWindow = win; break;
                case enumWindowID.CONNECTION_LIST_TOOL_TAB_BUTTON_ID: _connectionListWindow = win; break;
                case enumWindowID.NOTIFICATIONS_WINDOW_TOOL_TAB_BUTTON_ID: _notificationsWindow = win; break;
                case enumWindowID.SQL_WIN_TOOL_TAB_BUTTON_ID: _sqlWindow = win; break;
                case enumWindowID.PYTHON_WINDOW_TOOL_TAB_BUTTON_ID: _pythonWindow = win; break;
            }
        }
        return win;
    }

    static long ToolWindowOf(int toolTab)
    {
        return ToolWindows.Where(w => w.Value == toolTab).Select(w => w.Key).FirstOrDefault();
    }

    // the core's own windows (command line, message, ruler, legend, statistics, table list, layer
    // control, find address): those made for their tab, when create is nonzero
    internal static long GetCommandWindow(int create) { return GetToolWindow((short)create, (int)enumWindowID.COMMAND_LINE_TOOL_TAB_BUTTON_ID); }
    internal static long GetMessageWin(int create) { return GetToolWindow((short)create, (int)enumWindowID.MESSAGE_WINDOW_TOOL_TAB_BUTTON_ID); }
    internal static long GetMapRulerWin(int create) { return GetToolWindow((short)create, (int)enumWindowID.MAP_RULE_TOOL_TAB_BUTTON_ID); }
    internal static long GetLegendToolWin(int create) { return GetToolWindow((short)create, (int)enumWindowID.LEGEND_TOOL_TAB_BUTTON_ID); }
    internal static long GetStatisticsToolWin(int create) { return GetToolWindow((short)create, (int)enumWindowID.STATISTICS_TOOL_TAB_BUTTON_ID); }
    internal static long GetTlvWindow(int create) { return GetToolWindow((short)create, (int)enumWindowID.TABLE_LIST_VIEW_TOOL_TAB_BUTTON_ID); }
    internal static long GetLcWindow(int create) { return GetToolWindow((short)create, (int)enumWindowID.LAYER_CONTROL_WINDOW_TAB_BUTTON_ID); }
    internal static long GetBgWindow(int create) { return GetToolWindow((short)create, (int)enumWindowID.BROWSER_EXIT_TAB_BUTTON_ID); }

    // ---- the dialogs of the core: it shows none ----
    internal static bool ShowProjectionDialog() { return false; }
    internal static unsafe void ListViewSetColumnName(long win, int control, int column, char* name) { }
    internal static unsafe HWND__* GetDlgItem(HWND__* dialog, int control) { return null; }
    internal static unsafe int GetWindowTextW(HWND__* hwnd, char* text, int length)
    {
        if (text != null && length > 0)
            *text = '\0';
        return 0;
    }
    internal static unsafe long SendDlgItemMessageW(HWND__* dialog, int control, uint message, ulong wParam, long lParam) { return 0L; }
    internal static unsafe int cmf(long win, webgeocodeopendialoginfo* info) { return 0; }
    internal static int cln(long lparam1, long lparam2, long lparamSort) { return 0; }
    internal static int clq(long lparam1, long lparam2, long lparamSort) { return 0; }

    // ---- OLE: the core is in no OLE container ----
    internal static bool AnyOLECallbacks() { return false; }
    internal static unsafe void NotifyOLEStatusBarText(char* text) { }

    // ---- Win32 drawing: the core draws on no display, so no device context or bitmap is made ----
    internal static unsafe HDC__* GetDC(HWND__* hwnd) { return null; }
    internal static unsafe int ReleaseDC(HWND__* hwnd, HDC__* dc) { return 0; }
    internal static unsafe HDC__* CreateCompatibleDC(HDC__* dc) { return null; }
    internal static unsafe int DeleteDC(HDC__* dc) { return 0; }
    internal static unsafe HBITMAP__* CreateCompatibleBitmap(HDC__* dc, int width, int height) { return null; }
    internal static unsafe void* SelectObject(HDC__* dc, void* gdiObject) { return null; }
    internal static unsafe int BitBlt(HDC__* destination, int x, int y, int width, int height, HDC__* source, int x1, int y1, uint rop) { return 0; }

    // ---- DBMS connections: those the core keeps (DbmsConnections); their tables have no columns or rows ----
    internal static unsafe void* get_active_env() { return null; }
    internal static unsafe short valid_connection_handle(void* env, ulong hConnection) { return (short)(DbmsConnections.ContainsKey(hConnection) ? 1 : 0); }
    /// <summary>A new connection: the core asks its user for one; with no user, none is made.</summary>
    internal static ulong CreateDBMSConnection(bool interactive, int flags) { return 0uL; }
    internal static object GetConnection(ulong hConnection) { return DbmsConnections.ContainsKey(hConnection) ? new TeltaTro.MelsaNex.Models.Connection(hConnection) : null; }
    internal static int DbmsInsertBatchSize;
    internal static void setBatchSizeFromAppConfig(int size) { DbmsInsertBatchSize = size; }

    internal static List<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.DBMSColumn> GetConnectionTableCols(ulong hConnection, string owner, string table, out int rowCount)
    {
        rowCount = GetConnectionTables(hConnection, owner).Contains(table) ? 0 : -1;
        return new List<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.DBMSColumn>();
    }

    // ---- adornments with smart text, by window: text, position, border, font ----
    internal static readonly Dictionary<int, Tuple<string, int, bool, string>> SmartTextAdornments = new Dictionary<int, Tuple<string, int, bool, string>>();

    internal static void CreateEditSmartTextAdornment(string smartText, int relativePos, bool positioned, string fontClause, int windowId,
        bool edit, int flags, bool border, bool interactive)
    {
        SmartTextAdornments[windowId] = Tuple.Create(smartText, relativePos, border, fontClause);
    }

    // ---- layouts and frames: the core frames nothing, and a shape frame spec has no points ----
    internal static unsafe bool LayoutControlEmbedControl(System.Windows.Controls.UserControl control, double x, double y, double width, double height,
        LayoutDesignerFrameProperties* frameProperties, int frameId, int layoutPageIndex) { return false; }
    internal static unsafe List<System.Windows.Point> cro(ulong hLayoutShapeFrameSpec, void* data) { return new List<System.Windows.Point>(); }
    internal static unsafe void cqx(Gml2Writer* writer, int count, LPNT* points, System.Xml.XmlDocument document, System.Xml.XmlElement element) { }

    /// <summary>The font of a style setting (its label text style): the settings' own block.</summary>
    internal static unsafe XFONT* ToolSettingsFont(TOOL_SETTINGS* tools) { return (XFONT*)tools; }

    // ---- numbers ----
    /// <summary>A value rounded to the nearest multiple of roundBy (0: not rounded).</summary>
    internal static double mi_round(double value, double roundBy)
    {
        return roundBy == 0 ? value : Math.Round(value / roundBy) * roundBy;
    }

    /// <summary>A number as the core shows it: grouped thousands, no trailing zeros.</summary>
    internal static unsafe void FormatScaleForDisplay(char* buffer, int length, double value)
    {
        InteropUtility.StringToChar(value.ToString("#,##0.##########", CultureInfo.CurrentCulture), buffer, (ulong)length, true);
    }

    // ---- events the core raises to the managed half ----
    internal static void RaiseManagedSessionPreferenceChanged(eManagedPreferenceType type)
    {
        EventBroker.GetEventBroker().OnManagedSessionPreferencesChanged(type);
    }

    // ---- memory of the core (its C++ library's helpers) ----
    internal static unsafe void* cje(ulong size) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)size); }

    /// <summary>Memory with a handle (the handle is the memory's address); 1 when made.</summary>
    internal static unsafe short falloc2(ulong size, ulong* pHandle, void** ppMem)
    {
        void* memory = (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1uL));
        *pHandle = (ulong)memory;
        *ppMem = memory;
        return 1;
    }

    internal static unsafe void ffree_(void** pMemory)
    {
        if (*pMemory != null)
            Marshal.FreeHGlobal((IntPtr)(*pMemory));
        *pMemory = null;
    }

    internal static unsafe int _atexit_m(delegate*<void> function) { return 0; }
    internal static void cjl() { }
    internal static unsafe void cjj(OgrDataset* dataset) { }
    internal static unsafe void cjp(std.bs* vector) { }
    internal static unsafe void cka(std.br* first, std.br* last, std.dq* allocator) { }
    internal static unsafe void cni(std.ef* allocator, std.ed* node) { }
    internal static unsafe void cyz(std.ip* value) { }
    internal static unsafe void czb(std.iz* value) { }
    internal static unsafe long dui(std.bv* stream, char* text, long count) { return 0L; }
    internal static unsafe long duj(std.bv* stream, char* text, long count) { return 0L; }
    internal static unsafe void dbl(std.iq* first, std.iq* last, std.je* allocator) { }
    internal static unsafe void dck(InternalRegisteredFunction** first, InternalRegisteredFunction** last, InternalRegisteredFunction** destination, std.ix* allocator) { }
    internal static unsafe void dcl(HINSTANCE__** first, HINSTANCE__** last, HINSTANCE__** destination, std.jf* allocator) { }
    internal static unsafe void dfj(std.kn* value) { }
    internal static unsafe void dfn(std.km* first, std.km* last, std.ko* allocator) { }
    internal static unsafe void dhl(std.kt* value) { }
    internal static unsafe void dhu(WFSFeatureType** first, WFSFeatureType** last, WFSFeatureType** destination, std.kv* allocator) { }
    /// <summary>A new tile manager of the core (8 bytes, as DestroyWpfBitmapTileManager frees it).</summary>
    internal static unsafe WpfBitmapTileManagerUnmanagedABC* dlr() { return (WpfBitmapTileManagerUnmanagedABC*)@new(8uL); }
}

/// <summary>The tabs of the core's tool windows (their window kinds).</summary>
public enum enumWindowID
{
    COMMAND_LINE_TOOL_TAB_BUTTON_ID = 1,
    MESSAGE_WINDOW_TOOL_TAB_BUTTON_ID,
    MAP_RULE_TOOL_TAB_BUTTON_ID,
    INFO_TOOL_TAB_BUTTON_ID,
    LEGEND_TOOL_TAB_BUTTON_ID,
    STATISTICS_TOOL_TAB_BUTTON_ID,
    TABLE_LIST_VIEW_TOOL_TAB_BUTTON_ID,
    LAYER_CONTROL_WINDOW_TAB_BUTTON_ID,
    BROWSER_EXIT_TAB_BUTTON_ID,
    WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID,
    WINDOW_LIST_TOOL_TAB_BUTTON_ID,
    TOOL_MANAGER_TOOL_TAB_BUTTON_ID,
    TASK_MANAGER_TOOL_TAB_BUTTON_ID,
    CONNECTION_LIST_TOOL_TAB_BUTTON_ID,
    NOTIFICATIONS_WINDOW_TOOL_TAB_BUTTON_ID,
    SQL_WIN_TOOL_TAB_BUTTON_ID,
    PYTHON_WINDOW_TOOL_TAB_BUTTON_ID,
}

/// <summary>How a new WPF window of the core starts.</summary>
[Flags]
public enum e_WPF_WIN_INIT_FLAGS
{
    WPF_WIN_INIT_HIDDEN = 1,
}

namespace TeltaTro.MelsaNex
{
    /// <summary>The core's window types that 006 names (a browser is 33, a layout 36).</summary>
    public enum WindowType
    {
        BROWSER = 33,
    }
}

[StructLayout(LayoutKind.Sequential, Size = 1)] public struct HDC__ { }
