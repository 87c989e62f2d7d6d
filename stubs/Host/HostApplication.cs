// Stand-in for the native host's application object: it answers the COM interface ITeltaTro3
// that 014 wraps, the add-in API object ITeltaTroPro, and the IUnmanagedHost callbacks. It has
// no MapBasic interpreter, map windows or task runner: it records and prints what it is asked, and
// keeps the windows that add-ins dock. It is also the source of the host events (ITeltaTroEvents)
// that add-ins subscribe to.
namespace TeltaTro.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using TeltaTro.Events;
    using TeltaTro.MelsaNex.Interop;
    using TeltaTro.Types;

    class HostApplication : ITeltaTro3, ITeltaTroPro, IUnmanagedHost, ITeltaTroEvents
    {
        readonly Dictionary<string, MapBasicApplication> _mapBasicApplications = new Dictionary<string, MapBasicApplication>(StringComparer.OrdinalIgnoreCase);
        internal readonly HostRibbon HostRibbon = new HostRibbon();

        static void Log(string format, params object[] args)
        {
            Console.WriteLine("host: " + format, args);
        }

        // ITeltaTro3 / ITeltaTro
        public object Application { get { return this; } }
        public object Parent { get { return this; } }
        public string Name { get { return "Host"; } }
        public string FullName { get { return GetType().Assembly.Location; } }
        public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }
        public bool Visible { get; set; }
        public int LastErrorCode { get; set; }
        public string LastErrorMessage { get; private set; }
        public object MBApplications { get { return null; } }
        public int ProductLevel { get { return 0; } }
        public object MIMapGen { get { return null; } }

        public void Do(string command)
        {
            LastErrorCode = 0;
            LastErrorMessage = "";
            Log("Do {0}", command);
        }

        public string Eval(string expression)
        {
            // No interpreter: every expression evaluates to the empty string.
            LastErrorCode = 0;
            LastErrorMessage = "";
            Log("Eval {0}", expression);
            // The user's application-data folder: the TELTATRO_APPDATA setting, else one in the user's app data.
            if (string.Equals(expression, "GetFolderPath$(-1)", StringComparison.OrdinalIgnoreCase))
                return Directory.CreateDirectory(Environment.GetEnvironmentVariable("TELTATRO_APPDATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeltaTro")).FullName;
            return "";
        }

        public void RunCommand(string command) { Do(command); }
        public void RunMenuCommand(int id) { Log("RunMenuCommand {0}", id); }
        public object DataObject(int windowId) { return null; }
        public void SetCallback(object callbackobject) { }

        public void RegisterCallback(IntPtr callbackobject) { Log("RegisterCallback {0}", callbackobject); }
        public void SetCallbackEvents(IntPtr callbackobject, int eventFlags) { Log("SetCallbackEvents {0} {1}", callbackobject, eventFlags); }
        public void UnregisterCallback(IntPtr callbackobject) { Log("UnregisterCallback {0}", callbackobject); }

        public object RegisterDockWindow(int hwnd, int domainid)
        {
            throw new NotSupportedException("The stand-in host has no docking system.");
        }

        public void UnregisterDockWindow(object dockWindow) { }

        // ITeltaTroPro
        public string EvalMapBasicCommand(string command) { return Eval(command); }
        public void RunMapBasicCommand(string command, bool flag) { Do(command); }
        public void ShowNotification(NotificationObject notification) { Log("Notification {0}: {1}", notification.Title, notification.Message); }

        public IMapBasicApplication GetMapBasicApplication(string mbxname)
        {
            MapBasicApplication mbx;
            if (!_mapBasicApplications.TryGetValue(mbxname, out mbx))
            {
                _mapBasicApplications.Add(mbxname, mbx = new MapBasicApplication(mbxname));
                Log("MapBasic application {0}", mbxname);
            }
            return mbx;
        }

        [DllImport("user32.dll")]
        static extern IntPtr GetDesktopWindow();

        // The stand-in has no main window of its own: the desktop's handle stands for it, unless
        // the host runs the add-ins' windows (--click): WinForms under Mono takes only a window of
        // this process as their owner, so the host then has a hidden one.
        internal System.Windows.Forms.Form MainWindow;
        public IntPtr MainHwnd { get { return MainWindow != null ? MainWindow.Handle : GetDesktopWindow(); } }

        // No document windows are open in the stand-in: its windows are those the add-ins docked.
        public IEnumerable<IWindowInfo> Windows { get { return _dockingManager.Windows; } }
        readonly HostDockingManager _dockingManager = new HostDockingManager();
        public IDockingManager DockingManager { get { return _dockingManager; } }

        public IRibbon Ribbon { get { return HostRibbon; } }
        public IBackStage BackStage { get; } = new HostBackStage();
        public IBackgroundTasks BackgroundTasks { get; } = new HostBackgroundTasks();

        // ITeltaTroEvents
        public event EventHandler<IWindowInfo> FrontWindowChanged;
        public event EventHandler<WindowActivatedEventArgs> WindowActivated;
        public event EventHandler<IWindowInfo> WindowChanged;
        public event EventHandler<IWindowInfo> WindowClosed;
        public event EventHandler<TableEventArgs> TableOpened;
        public event EventHandler<TableEventArgs> TableClosed;
        public event EventHandler CloseAllExecuted;
        public event EventHandler<TableRenameEventArgs> TableRenamed;
        public event EventHandler<LayerSelectionEventArgs> LayerSelectionChanged;
        public event EventHandler<LayerEventArgs> LayerUpdated;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<WorkSpaceEventArgs> WorkspacesOpened;
        public event EventHandler<ITeltaTroControl> HelpExecuted;
        public event EventHandler<KeyBoardEventArgs> KeyPressed;
        public event EventHandler<MouseMoveEventArgs> MapWindowMouseMove;
        public event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;

        // IUnmanagedHost
        public void RegisterDomain(int primaryDomainId, int domainId) { Log("domain {0} of {1}", domainId, primaryDomainId); }
        public void RegisterAssembly(int domainId, string assemblyName) { Log("loaded {0}", assemblyName); }
    }

    /// <summary>The .mbx an add-in belongs to; the stand-in runs no MapBasic, so it only has its name.</summary>
    class MapBasicApplication : IMapBasicApplication
    {
        public MapBasicApplication(string name) { Name = name; }
        public string Name { get; private set; }

        public void CallMapBasicSubroutine(string subroutine, params string[] arguments)
        {
            Console.WriteLine("host: Call {0} {1}({2})", Name, subroutine, string.Join(", ", arguments ?? new string[0]));
        }
    }

    /// <summary>The docking system of a host with no document windows: nothing is in front; it keeps the windows add-ins dock.</summary>
    class HostDockingManager : IDockingManager
    {
        internal readonly List<IWindowInfo> Windows = new List<IWindowInfo>();
        IWindowInfo _activeWindow;
        int _docked;

        public IWindowInfo FrontDocumentWindow { get { return null; } }

        public IWindowInfo DockUserControl(NativeHandleContractInsulator control, string caption, List<KeyValuePair<string, string>> properties)
        {
            var window = new DockWindow { WindowId = 1000 + _docked++, Name = control.Name, Caption = caption, Host = Windows };
            Windows.Add(window);
            Console.WriteLine("host: dock window {0} \"{1}\" ({2})", window.WindowId, caption,
                string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
            return window;
        }

        public IWindowInfo ActiveWindow
        {
            get { return _activeWindow; }
            set { _activeWindow = value; Console.WriteLine("host: active window {0}", value == null ? "none" : value.WindowId.ToString()); }
        }
    }

    /// <summary>A dockable window showing an add-in's content.</summary>
    class DockWindow : IWindowInfo
    {
        internal List<IWindowInfo> Host;
        public WindowType WindowType { get { return WindowType.AddInDockWindow; } }
        public int WindowId { get; set; }
        public bool IsDocumentWindow { get { return false; } }
        public object GetDocumentControl() { return null; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string WindowGroup { get { return null; } }
        public bool Visible { get; private set; } = true;
        public bool IsReparented { get { return false; } }
        public bool IsEmbedded { get { return false; } }
        public bool IsEmbeddedActivatable { get { return false; } }
        public int EmbeddedParentWindowId { get { return 0; } }
        public bool IsPrismWindow { get { return false; } }
        public DateTime CreationTime { get; } = DateTime.Now;
        public DateTime ActivatedTime { get { return CreationTime; } }
        public void ActivateEmbeddedWindow() { }
        public void Clone() { }
        public void ToggleHide() { Visible = !Visible; }
        public void Close(bool interactive) { Host.Remove(this); }
    }

    /// <summary>The task manager of a host that runs no tasks: it numbers and keeps the tasks it is given.</summary>
    class HostBackgroundTasks : IBackgroundTasks
    {
        readonly List<object> _tasks = new List<object>();

        public int AddTask(object task, bool flag)
        {
            _tasks.Add(task);
            Console.WriteLine("host: task {0} {1}", _tasks.Count, task);
            return _tasks.Count;
        }
    }
}
