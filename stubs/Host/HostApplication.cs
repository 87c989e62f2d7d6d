// Stand-in for the native host's application object: it answers the COM interface ITeltaTro3
// that 014 wraps, the add-in API object ITeltaTroPro, and the IUnmanagedHost callbacks. It has
// no MapBasic interpreter, windows or docking: it records and prints what it is asked. It is
// also the source of the host events (ITeltaTroEvents) that add-ins subscribe to.
namespace TeltaTro.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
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

        // No windows are open in the stand-in.
        public IEnumerable<IWindowInfo> Windows { get { return new IWindowInfo[0]; } }
        public IDockingManager DockingManager { get; } = new HostDockingManager();

        public IRibbon Ribbon { get { return HostRibbon; } }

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

    /// <summary>The docking system of a host with no windows: nothing is in front.</summary>
    class HostDockingManager : IDockingManager
    {
        public IWindowInfo FrontDocumentWindow { get { return null; } }
    }
}
