// Stand-in for the native host executable: its part of the start of the application's managed
// half (006, TeltaTro.Application), with what of 006 is built so far.
namespace TeltaTro.Host
{
    using System;
    using System.Reflection;
    using TeltaTro.Application;
    using TeltaTro.MelsaNex.Controllers;
    using TeltaTro.MelsaNex.MiGeometry;
    using TeltaTro.MelsaNex.Interop;
    using TeltaTro.MelsaNex.Preferences;

    static class ManagedHalf
    {
        static void Log(string format, params object[] args)
        {
            Console.WriteLine("host: " + format, args);
        }

        /// <summary>Runs a step of the start; a step that cannot run here is reported and the start goes on.</summary>
        static bool Step(string name, Action step)
        {
            try
            {
                step();
                return true;
            }
            catch (Exception e)
            {
                Log("{0} not run: {1}", name, (e.InnerException ?? e).Message);
                return false;
            }
        }

        /// <summary>The shell object to MelmeMex with the main window's handle, then the init hooks.</summary>
        public static void Start(IntPtr mainWindow)
        {
            if (Step("the shell to MelmeMex.SetMainWindowHandle", () => SetMainWindowHandle(mainWindow)))
                Log("shell handed to MelmeMex (window {0})", mainWindow);
            if (Step("geometry", StartGeometry))
                Log("geometry (005) made through 006's factories");
            if (Step("preferences", () => PreferenceController.GetPreferenceController().Load()))
                Log("preferences loaded from {0}", InteropUtility.GetSpecialProFolder(SpecialFolders.Preferences));
        }

        // The shell and MelmeMex use WPF types (windows, framework elements): where WPF is
        // missing (Mono) they cannot load, and this step is reported as not run.
        static void SetMainWindowHandle(IntPtr mainWindow)
        {
            MelmeMex.Instance.SetMainWindowHandle(mainWindow, new MiWPFApplication());
        }

        // The core hands 005's geometry model the factories of its objects and coordinate systems.
        static void StartGeometry()
        {
            IGeoObjectFactory geometry = mGeoObjectFactory.Instance();
            ICoordSysFactory coordSys = mCoordSys.InitAsFactory();
            GeometryFactory.Initialize(ref geometry);
            CoordSysFactory.Initialize(ref coordSys);
        }

        /// <summary>
        /// Registers the add-in with 006's AddInManager and calls a method on it. Mono gives a new
        /// domain no domain manager, so, as before, the add-ins share the start's domain: the start
        /// hands the add-in that domain and its manager instead of letting it make its own.
        /// </summary>
        public static void CallMethod(ProAppDomainManager manager, string path, string assemblyName, string className, string methodName, Arg[] args, SimpleArg returnArg, SimpleArg thisPtr)
        {
            var addIns = AddInManager.Instance;
            if (!addIns.IsAddInRegisted(path))
            {
                addIns.RegisterAddIn(path);
                var addIn = typeof(AddInManager).GetMethod("GetAddIn", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(addIns, new object[] { path });
                typeof(AddIn).GetField("_appDomain", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(addIn, AppDomain.CurrentDomain);
                typeof(AddIn).GetField("_appDomainManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(addIn, manager);
            }
            addIns.CallMethod(path, assemblyName, className, methodName, args, returnArg, thisPtr);
        }

        /// <summary>The host object as the add-in's domain hands it out.</summary>
        public static int GetTeltaTroApplicationProxy(string path)
        {
            return AddInManager.Instance.GetTeltaTroApplicationProxy(path);
        }

        public static void Stop()
        {
            if (Step("MelmeMex.Shutdown", Shutdown))
                Log("shut down");
        }

        static void Shutdown()
        {
            MelmeMex.Instance.Shutdown();
        }
    }
}
