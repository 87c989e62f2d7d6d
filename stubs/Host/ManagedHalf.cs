// Stand-in for the native host executable: its part of the start and shutdown of the application's
// managed half (006, TeltaTro.Application), through 006's own entry points (Module1, MelmeMex).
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

        /// <summary>
        /// Runs a step of the start or shutdown and prints its name (or what it did, which begins
        /// with its name); a step that cannot run here is reported as not run and the start goes on.
        /// </summary>
        static bool Step(string name, Action step, Func<string> done = null)
        {
            try
            {
                step();
                Log("{0}", done != null ? done() : name);
                return true;
            }
            catch (Exception e)
            {
                Log("{0} not run: {1}", name, (e.InnerException ?? e).Message);
                return false;
            }
        }

        /// <summary>
        /// The native executable's start of the managed half, in its order: the shell object to
        /// MelmeMex with the main window's handle, the core controller to MelmeMex, then the init
        /// hooks (cursor types, adornments, the library service, the PDF library, preferences)
        /// and ApplicationStarting. The core opens no documents at its start (none are named), so
        /// it has then opened them: a quit is raised from there on.
        /// </summary>
        public static void Start(IntPtr mainWindow)
        {
            Step("MelmeMex.SetMainWindowHandle", () => SetMainWindowHandle(mainWindow), () => "MelmeMex.SetMainWindowHandle: the shell, window " + mainWindow);
            Step("MelmeMex.CoreController", SetCoreController);
            Step("geometry (005) over 006's factories", StartGeometry);
            Step("CreateCursorTypeManager", Module1.CreateCursorTypeManager);
            Step("CreateAdornmentManager", Module1.CreateAdornmentManager);
            Step("InitializeLibServiceInterop", Module1.InitializeLibServiceInterop);
            bool pdf = false;
            Step("InitPDFLibrary", () => pdf = Module1.InitPDFLibrary(), () => "InitPDFLibrary: " + (pdf ? "the PDF library started" : "no PDF library"));
            Step("preferences", () => PreferenceController.GetPreferenceController().Load(),
                () => "preferences loaded from " + InteropUtility.GetSpecialProFolder(SpecialFolders.Preferences));
            Step("RaiseApplicationStarting", Module1.RaiseApplicationStarting);
            Module1.openInitialDocumentsDone = true;
        }

        // The shell and MelmeMex use WPF types (windows, framework elements): where WPF is
        // missing (Mono) they cannot load, and these steps are reported as not run.
        static void SetMainWindowHandle(IntPtr mainWindow)
        {
            MelmeMex.Instance.SetMainWindowHandle(mainWindow, new MiWPFApplication());
        }

        static void SetCoreController()
        {
            MelmeMex.Instance.CoreController = new CoreControllerImpl();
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

        /// <summary>
        /// The native executable's shutdown of the managed half, in its order: ApplicationClosing,
        /// ApplicationQuit (not interactive: no user asked), the hooks that free what the start
        /// made, the add-in domains' manager, then MelmeMex.Shutdown.
        /// </summary>
        public static void Stop()
        {
            Step("RaiseApplicationClosing", Module1.RaiseApplicationClosing);
            Step("RaiseApplicationQuit", () => Module1.RaiseApplicationQuit(0));
            Step("DeleteAdornmentManager", Module1.DeleteAdornmentManager);
            Step("DeleteCursorTypemanager", Module1.DeleteCursorTypemanager);
            Step("TermPDFLibrary", Module1.TermPDFLibrary);
            Step("CleanUpAppDomainManager", Module1.CleanUpAppDomainManager);
            Step("MelmeMex.Shutdown", Shutdown);
        }

        static void Shutdown()
        {
            MelmeMex.Instance.Shutdown();
        }
    }
}
