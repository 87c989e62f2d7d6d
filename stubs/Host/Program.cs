// Stand-in for the native host executable, which is not in the tree: the shortest program that
// does its part of the start (hosting 014's ProAppDomainManager and loading the add-ins).
namespace TeltaTro.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using TeltaTro.MelsaNex.Interop;

    static class Program
    {
        /// <summary>Usage: Host.exe &lt;add-in.dll&gt; &lt;class&gt; [&lt;add-in.dll&gt; &lt;class&gt; ...]</summary>
        static int Main(string[] args)
        {
            if (args.Length == 0 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: Host.exe <add-in.dll> <class> [<add-in.dll> <class> ...]");
                return 2;
            }

            var app = new HostApplication();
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
            // The application's managed half: the shell to MelmeMex, then the init hooks (no main window here).
            ManagedHalf.Start(IntPtr.Zero);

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
                    ManagedHalf.CallMethod(manager, path, assemblyName, className, "Initialize", initArgs, null, addIn);
                    Console.WriteLine("host: {0} from {1} initialized (object {2})", className, assemblyName, addIn.Data);
                }
                catch (Exception e)
                {
                    failed++;
                    Console.WriteLine("host: {0} from {1} failed: {2}", className, assemblyName, e.Message);
                }
            }
            ManagedHalf.Stop();
            return failed == 0 ? 0 : 1;
        }
    }
}
