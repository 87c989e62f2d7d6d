/*
 * Keeps the shell's state in dictionaries and sets keyed by integer ids: the core's notify and set
 * calls write to them, and its get and query calls read them back without any real window or
 * ribbon behind them. A window must first be registered by CreateUserControl,
 * CreateWorkspaceExplorer or EmbeddedWindowCreated; after that, per-window calls find it by id.
 * For an unknown id, the per-window calls do nothing or answer false, null, 0 or the type's
 * default. Two sentinels mark "none": 0 for the active window and -1 for the current document
 * window. Window changes and dirty events mark the workspace dirty, and opening, saving or
 * resetting a workspace clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.Application
{
    /// <summary>
    /// The application's shell (main window, ribbon, docking) as 006 sees it through
    /// ITeltaTroApplicationInternal, in its plainest form: it keeps what the core tells it (windows
    /// and their ids, the active and document windows, status-bar fields, checked and enabled
    /// commands, the workspace) and answers from that. A window it makes gets the view that the
    /// core controller makes for its kind. The ribbon, menus and button pads made
    /// through ITeltaTroExtensibility are kept by its Extensibility object. It has no dialogs of
    /// its own: a dialog it is asked for is not shown.
    /// </summary>
    public class MiWPFApplication : ITeltaTroApplicationInternal
    {
        /// <summary>What the shell keeps of a window.</summary>
        public class WindowInfo
        {
            /// <summary>
            /// The kind number the caller passed in; CreateContent picks the view from it.
            /// </summary>
            public int WinType;
            /// <summary>
            /// New windows start shown. SetNextActiveWindow passes over hidden ones.
            /// </summary>
            public bool Shown = true;
            /// <summary>
            /// Only ToggleWindowTopmostBehavior sets this, and only on windows in the Floating
            /// state.
            /// </summary>
            public bool Topmost;
            /// <summary>
            /// Nothing in this class assigns Name, so GetWpfWinName returns null unless a caller
            /// sets it through Windows.
            /// </summary>
            public string Name;
            /// <summary>
            /// Document is the default. SetCurrentDocumentWindowId accepts only windows in this
            /// state, and GetWindowDockState returns it cast to int.
            /// </summary>
            public DockingWindowState State = DockingWindowState.Document;
            /// <summary>The window's content: its view from the core controller, or null.</summary>
            public object Content;
            /// <summary>
            /// Values are kept as text, keyed by property number. GetWindowProperty converts them
            /// on each read, and an empty map is what IsWindowInDefaultState treats as the default
            /// state.
            /// </summary>
            public readonly Dictionary<int, string> Properties = new Dictionary<int, string>();
        }

        /// <summary>
        /// A create call that reuses an id replaces the earlier entry and its properties outright.
        /// </summary>
        readonly Dictionary<int, WindowInfo> _windows = new Dictionary<int, WindowInfo>();
        /// <summary>
        /// Fields never set have null text. Those missing from _statusVisible count as visible.
        /// </summary>
        readonly Dictionary<int, string> _statusText = new Dictionary<int, string>();
        readonly Dictionary<int, bool> _statusVisible = new Dictionary<int, bool>();
        readonly HashSet<int> _checked = new HashSet<int>();
        /// <summary>
        /// Only disabled ids are stored, so every control counts as enabled until EnableControl(id,
        /// false) is called.
        /// </summary>
        readonly HashSet<int> _disabled = new HashSet<int>();
        /// <summary>
        /// Commands are kept in call order. Command ids are stored as decimal text in the same
        /// list.
        /// </summary>
        readonly List<string> _commands = new List<string>();
        /// <summary>
        /// 0 means no active window. This is also what SetNextActiveWindow leaves when no candidate
        /// remains.
        /// </summary>
        int _activeWindow;
        /// <summary>
        /// -1 means no current document window. CloseWindow and NotifyCloseAllForWorkspace restore
        /// this value.
        /// </summary>
        int _currentDocumentWindow = -1;
        /// <summary>
        /// Only SetNextActiveWindow reads this, and it never picks this id as the next active
        /// window.
        /// </summary>
        int _nextDocumentWindow;
        /// <summary>
        /// ToggleWindowTopmostBehavior flips this and copies it onto floating windows.
        /// </summary>
        bool _topmostBehavior;

        public MiWPFApplication()
        {
            // One object serves for the shell's whole life. TeltaTroExtensibility returns it, and
            // NotifyMbApplicationTerminating tells it to drop a program's items.
            Extensibility = new MiWPFExtensibility();
        }

        public MiWPFExtensibility Extensibility { get; private set; }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so a change made through it changes what
        /// every window query answers.
        /// </summary>
        public IDictionary<int, WindowInfo> Windows { get { return _windows; } }

        public IList<string> PostedCommands { get { return _commands; } }

        public string Title { get; private set; }

        public string WorkspacePath { get; private set; }

        public bool WorkspaceDirty { get; private set; }

        public bool IsModal { get; private set; }

        public int ToolId { get; private set; }

        public string GetStatusFieldText(int nField)
        {
            string text;
            return _statusText.TryGetValue(nField, out text) ? text : null;
        }

        public bool IsStatusFieldVisible(int nField)
        {
            bool visible;
            // A field is hidden only after an explicit SetStatusFieldVisibility(n, false). A field
            // that was never set returns true.
            return !_statusVisible.TryGetValue(nField, out visible) || visible;
        }

        WindowInfo Window(int windowId)
        {
            WindowInfo info;
            // Null for an unknown id. Most per-window members below go through this and fall back
            // on it.
            return _windows.TryGetValue(windowId, out info) ? info : null;
        }

        // ---- windows ----
        public void CreateUserControl(int winType, int windowId, DockingWindowState state, Rectangle position, bool behind,
            out bool isWindowReparented, IntPtr hwnd = default(IntPtr))
        {
            // The entry is stored before its view is made, so it stays registered even if the
            // factory call throws. A reused id loses its earlier entry.
            var window = _windows[windowId] = new WindowInfo { WinType = winType, State = state };
            window.Content = CreateContent(winType, windowId, state);
            // With behind set, the previous active window stays active.
            if (!behind)
                _activeWindow = windowId;
            // Always false, because no window is ever reparented.
            isWindowReparented = false;
        }

        /// <summary>
        /// The view of a window, by its kind, from the core controller's factories: a browser
        /// (33), legend designer (35) or layout (36) window, the table list, layer control or
        /// find-address tab; null for the other kinds.
        /// </summary>
        static object CreateContent(int winType, int windowId, DockingWindowState state)
        {
            // Each call reads the controller from the singleton again instead of keeping it.
            var core = MelmeMex.Instance.CoreController;
            switch (winType)
            {
                case 33:
                    return core.CreateBrowserControl(windowId, state);
                case 35:
                    return core.CreateLegendDesignerControl(windowId);
                case 36:
                    return core.CreateActveLayoutControl(windowId);
                case (int)enumWindowID.TABLE_LIST_VIEW_TOOL_TAB_BUTTON_ID:
                    return core.CreateTableListControl(windowId);
                case (int)enumWindowID.LAYER_CONTROL_WINDOW_TAB_BUTTON_ID:
                    return core.CreateLayerControl(windowId);
                case (int)enumWindowID.BROWSER_EXIT_TAB_BUTTON_ID:
                    return core.CreateBingGeocodeControl(windowId);
            }
            // Any other kind is still registered, with null Content.
            return null;
        }

        public void CreateWorkspaceExplorer(int winType, int windowId, DockingWindowState state, Rectangle position,
            ref FrameworkElement lcControl, ref FrameworkElement tlControl, IntPtr hwnd = default(IntPtr))
        {
            // This entry gets no Content. The two panes go back to the caller through the ref
            // parameters instead.
            _windows[windowId] = new WindowInfo { WinType = winType, State = state };
            CreateWorkspaceExplorerContent(ref lcControl, ref tlControl);
        }

        /// <summary>The explorer's panes, for Module1 to build their controllers on.</summary>
        public void CreateWorkspaceExplorerContent(ref FrameworkElement lcControl, ref FrameworkElement tlControl)
        {
            // Each call makes new controls and overwrites whatever the refs held before.
            lcControl = new LcControl_Ux();
            tlControl = new TlvControl_Ux();
        }

        public void DestroyWorkspaceExplorerContent() { }

        public void EmbeddedWindowCreated(int winId, int winType, int intoWinId, bool activatable)
        {
            // Stored as ChildWindow, so SetCurrentDocumentWindowId will never accept this window.
            _windows[winId] = new WindowInfo { WinType = winType, State = DockingWindowState.ChildWindow };
        }

        public int GetCurrentDocumentWindowId() { return _currentDocumentWindow; }

        public void SetCurrentDocumentWindowId(int windowId)
        {
            // Accepts -1, an id not registered, or a window in the Document state. For example,
            // passing a floating window's id leaves the current document window unchanged.
            if (windowId == -1 || Window(windowId) == null || Window(windowId).State == DockingWindowState.Document)
                _currentDocumentWindow = windowId;
        }

        public void SetNextDocumentWindowId(int windowId) { _nextDocumentWindow = windowId; }

        public int GetActiveWindow() { return _activeWindow; }

        public int SetActiveWindow(int windowId)
        {
            if (Window(windowId) == null)
                return 0;
            _activeWindow = windowId;
            // Returns the id on success and 0 for an unknown id, and 0 is also the "no active
            // window" value.
            return windowId;
        }

        public void SetNextActiveWindow()
        {
            // Takes the first id in the dictionary's enumeration order that is shown and is
            // neither the active window nor the next document window. For example, with 1 active,
            // 2 as the next document window, 3 hidden and 4 shown, the result is 4. If no window
            // qualifies, FirstOrDefault gives 0.
            _activeWindow = _windows.Keys.FirstOrDefault(id => id != _activeWindow && id != _nextDocumentWindow && _windows[id].Shown);
        }

        public bool ShowWindow(int windowId, bool show)
        {
            var window = Window(windowId);
            if (window == null)
                return false;
            // Only the flag changes. A hidden window that is active stays active.
            window.Shown = show;
            return true;
        }

        /// <summary>
        /// An unknown id compares null with true and so answers false.
        /// </summary>
        public bool IsWindowShown(int windowId) { return Window(windowId)?.Shown == true; }

        public void CloseWindow(int windowId)
        {
            // The entry is removed before a successor is chosen. If the closed window was active,
            // the next shown window takes over; if it was the current document window, -1 marks
            // that there is none.
            _windows.Remove(windowId);
            if (_activeWindow == windowId)
                SetNextActiveWindow();
            if (_currentDocumentWindow == windowId)
                _currentDocumentWindow = -1;
        }

        public void PreviewCloseWindow(int windowId) { }

        /// <summary>
        /// An unknown id reports Hidden, cast to int.
        /// </summary>
        public int GetWindowDockState(int winId) { return (int)(Window(winId)?.State ?? DockingWindowState.Hidden); }

        public void SetFrontDropTargetWindow(int winId) { }

        public bool IsWindowTopmost(int windowId) { return Window(windowId)?.Topmost == true; }

        public void ToggleWindowTopmostBehavior(bool toggleTopmost)
        {
            // Passing false applies the current setting again without flipping it, for example to
            // windows that have become floating since the last call.
            if (toggleTopmost)
                _topmostBehavior = !_topmostBehavior;
            // Docked and document windows keep whatever Topmost value they had. A window that
            // becomes floating later is not updated until the next call.
            foreach (var window in _windows.Values.Where(w => w.State == DockingWindowState.Floating))
                window.Topmost = _topmostBehavior;
        }

        /// <summary>
        /// The selected tab is simply the active window.
        /// </summary>
        public bool IsWindowSelectedTab(int windowId) { return windowId == _activeWindow; }

        public string GetWpfWinName(int windowId) { return Window(windowId)?.Name; }

        public string GetWinMbxName(int windowId) { return null; }

        public void SetWindowProperty(int windowId, int property, string value)
        {
            var window = Window(windowId);
            if (window != null)
                window.Properties[property] = value;
        }

        public TReturnType GetWindowProperty<TReturnType>(int windowId, int property)
        {
            string value;
            var window = Window(windowId);
            if (window == null || !window.Properties.TryGetValue(property, out value))
                return default(TReturnType);
            // Convert.ChangeType uses the current culture, so "12" read as int gives 12. Text that
            // cannot be converted throws instead of returning the default.
            return (TReturnType)Convert.ChangeType(value, typeof(TReturnType));
        }

        /// <summary>
        /// Unknown ids compare null with 0 and give false. Only a registered window with no stored
        /// properties gives true.
        /// </summary>
        public bool IsWindowInDefaultState(int windowId) { return Window(windowId)?.Properties.Count == 0; }

        /// <summary>
        /// Every change to a window marks the workspace dirty. Opening, saving or resetting the
        /// workspace clears the flag.
        /// </summary>
        public void NotifyWinChanged(int win) { WorkspaceDirty = true; }

        public Rect GetApplicationClientRect() { return Rect.Empty; }

        // ---- status bar, commands and tools ----
        public void SetStatusFieldText(int nField, string statusBarFieldText) { _statusText[nField] = statusBarFieldText; }

        public void SetStatusFieldVisibility(int nField, bool bShow) { _statusVisible[nField] = bShow; }

        public void ConfigureStatusField(int windowId, int winType) { }

        /// <summary>
        /// The command is only recorded, not run. Callers read the list through PostedCommands.
        /// </summary>
        public void PostCommand(string command) { _commands.Add(command); }

        public void InvalidateRequery(int commandId) { }

        public void SetChecked(int commandId, bool bChecked)
        {
            // Backed by a set, so repeated SetChecked(id, true) calls still leave one entry, and a
            // single false clears it.
            if (bChecked)
                _checked.Add(commandId);
            else
                _checked.Remove(commandId);
        }

        public bool IsChecked(int commandId) { return _checked.Contains(commandId); }

        public void EnableControl(int id, bool bEnabled)
        {
            if (bEnabled)
                _disabled.Remove(id);
            else
                _disabled.Add(id);
        }

        public bool IsControlEnabled(int id) { return !_disabled.Contains(id); }

        /// <summary>
        /// The id goes into the same list as posted command text, as decimal text, so id 301 and a
        /// posted "301" look the same afterwards.
        /// </summary>
        public void InvokeCommandById(int id) { _commands.Add(id.ToString()); }

        public void InvokeCustomToolCommand(int id) { _commands.Add(id.ToString()); }

        public void NotifyToolChanged(int toolId, int drawMode) { ToolId = toolId; }

        public void NotifyToolAdded() { }

        /// <summary>
        /// Only the last call counts. There is no nesting count, so a single EnterModal(false) ends
        /// modal state however many true calls came before.
        /// </summary>
        public void EnterModal(bool bModal) { IsModal = bModal; }

        public bool IfEventSuspended(int whichEvent) { return false; }

        public void SetApplicationTitle(string title) { Title = title; }

        public void HideRibbon() { }

        public bool ShowLayerTabs() { return false; }

        public void ShowNotificationBubble(string message, System.Windows.Point location, int timeToShow) { }

        // ---- context menus ----
        public void CloseContextMenu(int winId, int winType, int menuId) { }

        public void OpenContextMenuOrRePositionContextMenu(int winType, int menuId, double x, double y) { }

        public void OpenMapperWpfContextMenu(double x, double y) { }

        public ContextMenu GetContextMenu(int menuId) { return null; }

        // ---- workspace ----
        public void NotifyWorkspaceOpening(string path) { WorkspacePath = path; }

        /// <summary>
        /// Opening a workspace sets the path and clears the dirty flag. NotifyWorkspaceOpening sets
        /// only the path.
        /// </summary>
        public void NotifyWorkspacesOpened(string path, bool bAutoLoad) { WorkspacePath = path; WorkspaceDirty = false; }

        public bool NotifyPreviewWorkspaceOpening(string path) { return true; }

        public void NotifyMultipleWorkspaceAsUntitled(bool value) { }

        public void NotifyStartupWorkspace(bool value) { }

        public void NotifyWorkspaceSaved(string path, List<int> worWinList, bool bChangeCurrentWorkspace)
        {
            // The path changes only when the save makes the file the current workspace. The dirty
            // flag is cleared either way.
            if (bChangeCurrentWorkspace)
                WorkspacePath = path;
            WorkspaceDirty = false;
        }

        public void NotifyWorkSpaceLocationChanged(string path) { WorkspacePath = path; }

        public bool NotifyCloseAllForWorkspace(bool bInteractive)
        {
            // Drops every window and resets the active and current document windows. Status
            // fields, checked and disabled ids, posted commands and stored variables are kept. The
            // method always returns true.
            _windows.Clear();
            _activeWindow = 0;
            _currentDocumentWindow = -1;
            return true;
        }

        public void NotifyResetWorkspaceStatus() { WorkspaceDirty = false; }

        public void SetWorkspaceClean() { WorkspaceDirty = false; }

        public void NotifyWorkspaceDirtyEvents(bool bIgnore)
        {
            // Passing true leaves the flag as it is rather than clearing it.
            if (!bIgnore)
                WorkspaceDirty = true;
        }

        public void NotifyMruChanged() { }

        public void HandleMruPick(int id, short flag) { }

        public void NotifyConnectionsChanged() { }

        public void HandleConnectionPick(string connectionName) { }

        public void NotifyProgramsChanged() { }

        public void NotifyPreferencesChanged() { }

        public void NotifySelectionChanged(short selectionType, int rowId, bool bInt) { }

        public void NotifyLayerSelectionChanged(IEnumerable<KeyValuePair<int, int>> mapLayerPairs) { }

        // ---- MapBasic applications ----
        readonly Dictionary<string, string> _variables = new Dictionary<string, string>();

        public string GetMapBasicVariable(UIntPtr handle, string name)
        {
            string value;
            // The key joins the handle and the name with a colon, so handle 7 and name "x" give
            // "7:x". A key that was never set returns null.
            return _variables.TryGetValue(handle + ":" + name, out value) ? value : null;
        }

        /// <summary>
        /// Writing to an existing handle-and-name key replaces its value.
        /// </summary>
        public void SetMapBasicVariable(UIntPtr handle, string name, string value) { _variables[handle + ":" + name] = value; }

        public bool IsApplicationActive(string name) { return false; }

        public void EndApplication(string applicationName) { }

        public void NotifyMbApplicationTerminating(UIntPtr handle, IDictionary<string, Tuple<object, object>> controls)
        {
            // Only the program's extensibility items go. Variables stored under its handle stay in
            // _variables.
            Extensibility.RemoveProgram(handle);
        }

        // ---- dialogs and scripts: the shell has none of these dialogs ----
        public bool ShowSymbolDialog(IntPtr owner, ref object prop, uint mixedToolName, ref uint changedToolName) { return false; }

        public void OpenPreferenceManagedDialog(int commandId) { }

        public short ShowPreferredViewDialog() { return 0; }

        public bool ShowSelectByAttributeDialog(IntPtr owner, bool initWithSelection) { return false; }

        public bool NotifyCloseSelectByAttributeDlg() { return true; }

        public bool ShowLayerTimeDialog(IntPtr owner, int windowId, ref string mapBasic, int layerId, bool returnMapBasicOnly) { return false; }

        public bool ShowExportTimeSeriesDialog(IntPtr owner, IntPtr timeSeriesWindow) { return false; }

        public bool IsTimeSeriesPlaying(int windowId) { return false; }

        public void PrintTimeSlider(int windowId, double hRes, double vRes, string path, int imageFormat) { }

        public bool ShowSmartTextDialog(ref string smartText, ref int relativePos, ref bool positionedRelatively, ref bool border, ref string font) { return false; }

        public bool BuildDbmsAggregationQueryDialog(object connection, object tableDef, object columns, object controller, bool aggregation) { return false; }

        public bool OgrDriverAlwaysOpenAsMITab(string driverName) { return false; }

        public void AddScript(string sql, string application, bool browse, bool map, bool find, bool run) { }

        public bool RunScript(string file) { return false; }

        public bool PreProcessPyFile(string file) { return false; }

        public bool RunPythonScript(string file) { return false; }

        /// <summary>
        /// Returns false without touching the value, so the caller's ref value is what it passed
        /// in.
        /// </summary>
        public bool InputDialog(string caption, string prompt, ref string value, string type, string properties, string valuesExpression) { return false; }

        // ---- properties ----
        public bool IsTeltaTroApplication { get { return true; } }

        /// <summary>
        /// The same object as Extensibility, typed as the interface.
        /// </summary>
        public ITeltaTroExtensibility TeltaTroExtensibility { get { return Extensibility; } }

        /// <summary>
        /// A plain settable flag. Nothing else in this class reads it.
        /// </summary>
        public bool IsMiniToolBarDropDownOpened { get; set; }
    }
}
