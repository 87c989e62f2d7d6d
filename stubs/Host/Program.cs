// Stand-in for the native host executable, which is not in the tree: the shortest program that
// does its part of the start (hosting 014's ProAppDomainManager and loading the add-ins).
namespace TeltaTro.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using TeltaTro.MelsaNex.Interop;

    static class Program
    {
        /// <summary>Usage: Host.exe [--click &lt;tab&gt;/&lt;group&gt;/&lt;button&gt;] [&lt;add-in.dll&gt; &lt;class&gt; ...]; with no add-ins, the start and shutdown alone</summary>
        static int Main(string[] args)
        {
            // --click: after the add-ins are loaded, click that ribbon button as a user would.
            string click = null;
            if (args.Length > 1 && args[0] == "--click")
            {
                click = args[1];
                args = args.Skip(2).ToArray();
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: Host.exe [--click <tab>/<group>/<button>] [<add-in.dll> <class> ...]");
                return 2;
            }

            var app = new HostApplication();
            if (click != null)
                app.MainWindow = new Form { Text = "Host" };
            var manager = new ProAppDomainManager();
            // A CLR host installs the domain manager before any managed code runs; Mono never
            // does, but keeps the slot, so the stand-in fills it.
            typeof(AppDomain).GetField("_domain_manager", BindingFlags.NonPublic | BindingFlags.Instance)
                ?.SetValue(AppDomain.CurrentDomain, manager);
            manager.InitializeNewDomain(AppDomain.CurrentDomain.SetupInformation);
            IManagedHost managedHost = manager;
            managedHost.SetUnmanagedHost(app);
            managedHost.SetIDispatch(Marshal.GetIUnknownForObject(app));
            // What ProAppDomainManager.CreateDomain does for a new add-in domain, done here for
            // the one domain the add-ins share.
            manager.TeltaTroApplicationProxy = new TeltaTroApplicationProxy(manager._dispatch);
            manager.TeltaTroApplicationInstance = app;
            manager.IsNewUx = true;
            mibase.RunTimeConditionalCodeInfo.NewUx = true;
            // The application's managed half: the shell to MelmeMex with the main window, then the init hooks.
            ManagedHalf.Start(app.MainHwnd);

            // Each add-in domain of the native host has the add-in's folder as its base.
            var folders = new List<string>();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                foreach (var folder in folders)
                {
                    var file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                    if (File.Exists(file))
                        return Assembly.LoadFrom(file);
                }
                return null;
            };

            int failed = 0;
            for (int i = 0; i < args.Length; i += 2)
            {
                var path = Path.GetFullPath(args[i]);
                var className = args[i + 1];
                var assemblyName = Path.GetFileName(path);
                folders.Add(Path.GetDirectoryName(path));
                try
                {
                    var addIn = new SimpleArg { ParamType = MbParamType.This };
                    ManagedHalf.CallMethod(manager, path, assemblyName, className, "Ctor_CreateInstance", null, addIn, null);
                    var initArgs = new Arg[]
                    {
                        new SimpleArg { ParamType = MbParamType.This, Data = ManagedHalf.GetTeltaTroApplicationProxy(path) },
                        new SimpleArg { ParamType = MbParamType.String, Data = Path.ChangeExtension(path, ".mbx") },
                    };
                    try
                    {
                        ManagedHalf.CallMethod(manager, path, assemblyName, className, "Initialize", initArgs, null, addIn);
                    }
                    catch (MiMethodNotFoundException)
                    {
                        // A class that its MapBasic program drives itself takes the host object alone.
                        var result = new SimpleArg { ParamType = MbParamType.Logical };
                        ManagedHalf.CallMethod(manager, path, assemblyName, className, "Initialize", new[] { initArgs[0] }, result, addIn);
                        Console.WriteLine("host: Initialize returned {0}", result.Data);
                    }
                    Console.WriteLine("host: {0} from {1} initialized (object {2})", className, assemblyName, addIn.Data);
                }
                catch (Exception e)
                {
                    failed++;
                    Console.WriteLine("host: {0} from {1} failed: {2}", className, assemblyName, e.Message);
                }
            }
            if (click != null)
            {
                if (!app.HostRibbon.Click(click))
                {
                    failed++;
                    Console.WriteLine("host: no button {0}", click);
                }
                // The native host's message loop: runs while a window the click opened is open.
                var windows = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                var loop = new ApplicationContext();
                foreach (var window in windows)
                {
                    Console.WriteLine("host: window \"{0}\"", window.Text);
                    window.FormClosed += (sender, e) => { if (windows.Remove((Form)sender) && windows.Count == 0) loop.ExitThread(); };
                }
                if (windows.Count > 0)
                    Application.Run(loop);
            }
            ManagedHalf.Stop();
            return failed == 0 ? 0 : 1;
        }
    }
}
