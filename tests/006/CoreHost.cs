using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using TeltaTro.MelsaNex.Interop;

namespace Tests.App006
{
    // The host object the native core's stand-in hands MapBasic to (as stubs/Host installs it):
    // it answers expressions from the answers a test gives it (spaces do not count) and records
    // the statements it is told to run.
    class CoreHost : ITeltaTro3, IDisposable
    {
        readonly Dictionary<string, string> _answers = new Dictionary<string, string>();
        public readonly List<string> Run = new List<string>();

        static string Key(string expression) => Regex.Replace(expression, @"\s+", "");

        public string this[string expression] { set { _answers[Key(expression)] = value; } }

        public static CoreHost Install()
        {
            var manager = AppDomain.CurrentDomain.DomainManager as ProAppDomainManager;
            if (manager == null)
            {
                manager = new ProAppDomainManager();
                typeof(AppDomain).GetField("_domain_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppDomain.CurrentDomain, manager);
            }
            var host = new CoreHost();
            manager.TeltaTroApplicationInstance = host;
            return host;
        }

        public void Dispose()
        {
            ((ProAppDomainManager)AppDomain.CurrentDomain.DomainManager).TeltaTroApplicationInstance = null;
        }

        public void Do(string command) => Run.Add(command);
        public string Eval(string expression) => _answers.TryGetValue(Key(expression), out var answer) ? answer : "";
        public object Application => this;
        public object Parent => this;
        public string Name => "CoreHost";
        public string FullName => Name;
        public string Version => "0";
        public bool Visible { get; set; }
        public int LastErrorCode { get; set; }
        public string LastErrorMessage => "";
        public object MBApplications => null;
        public int ProductLevel => 0;
        public object MIMapGen => null;
        public void RunCommand(string command) => Do(command);
        public void RunMenuCommand(int id) { }
        public object DataObject(int windowId) => null;
        public void SetCallback(object callbackobject) { }
        public void RegisterCallback(IntPtr callbackobject) { }
        public void SetCallbackEvents(IntPtr callbackobject, int eventFlags) { }
        public void UnregisterCallback(IntPtr callbackobject) { }
        public object RegisterDockWindow(int hwnd, int domainid) => null;
        public void UnregisterDockWindow(object dockWindow) { }
    }
}
