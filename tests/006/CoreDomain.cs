using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.MiGeometry;

namespace Tests.App006
{
    /// <summary>
    /// Runs test bodies in an AppDomain set up as the native core sets up the application's
    /// managed half: 014's domain manager holds the host object (here one that records the
    /// MapBasic text it gets, and answers Eval from Answers), 005's geometry runs over 006's
    /// factories, and the .config names the sign-in service (stubs/LiApiServer on a free port, with
    /// its admin key). A body's failure comes back as text: xunit's exceptions do not cross domains.
    /// </summary>
    public class CoreDomain : MarshalByRefObject
    {
        public const string AdminKey = "admin-key", AdminSecret = "admin-secret";

        static CoreDomain _instance;
        static readonly object _lock = new object();

        /// <summary>The port of the sign-in service the domain's .config names.</summary>
        public static int LiApiPort { get; private set; }

        public static void Run(Type jobs, string job)
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Core006.config");
                    File.WriteAllText(config, "<configuration><appSettings>" +
                        $"<add key=\"BASE_URL\" value=\"http://127.0.0.1:{port}\"/><add key=\"AdminApiKey\" value=\"{AdminKey}\"/>" +
                        $"<add key=\"AdminSecret\" value=\"{AdminSecret}\"/></appSettings></configuration>");
                    var domain = AppDomain.CreateDomain("006 core", null,
                        new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                    _instance = (CoreDomain)domain.CreateInstanceAndUnwrap(typeof(CoreDomain).Assembly.FullName, typeof(CoreDomain).FullName);
                    _instance.Start(port);
                }
                _instance.Invoke(jobs.FullName, job);
            }
        }

        public override object InitializeLifetimeService() => null;

        /// <summary>The host object of the domain (inside it).</summary>
        internal static RecordingHost Host { get; private set; }

        public void Start(int liApiPort)
        {
            LiApiPort = liApiPort;
            Host = new RecordingHost();
            var manager = new ProAppDomainManager { TeltaTroApplicationInstance = Host };
            typeof(AppDomain).GetField("_domain_manager", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(AppDomain.CurrentDomain, manager);
            IGeoObjectFactory geometry = mGeoObjectFactory.Instance();
            ICoordSysFactory coordSys = mCoordSys.InitAsFactory();
            GeometryFactory.Initialize(ref geometry);
            CoordSysFactory.Initialize(ref coordSys);
        }

        public void Invoke(string jobs, string job)
        {
            Host.Calls.Clear();
            try { Type.GetType(jobs).GetMethod(job).Invoke(Activator.CreateInstance(Type.GetType(jobs)), null); }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
        }
    }

    /// <summary>The host's COM application object: it records Do and Eval, and answers Eval from Answers.</summary>
    class RecordingHost : ITeltaTro3
    {
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public object Application => this;
        public object Parent => this;
        public string Name => "core";
        public string FullName => "core";
        public string Version => "1";
        public bool Visible { get; set; }
        public int LastErrorCode { get; set; }
        public string LastErrorMessage => "";
        public object MBApplications => null;
        public int ProductLevel => 0;
        public object MIMapGen => null;
        public void Do(string command) { Calls.Add("Do " + command); LastErrorCode = 0; }
        public string Eval(string expression) { Calls.Add("Eval " + expression); LastErrorCode = 0; return Answers.TryGetValue(expression, out var answer) ? answer : ""; }
        public void RunCommand(string command) { }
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
