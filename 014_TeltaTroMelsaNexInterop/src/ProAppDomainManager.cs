namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Security.Policy;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    /// <summary>
    /// Eanbles communication between Pro and Managed world 
    /// Creates remote AppDomains
    /// </summary>
    class ProAppDomainManager : AppDomainManager, IManagedHost
    {
        /// <summary>
        /// Statics are per AppDomain, so every domain's manager holds its own copy; CreateDomain
        /// must set it on each new manager, because the new domain cannot see the creator's value.
        /// </summary>
        static AppDomain _primaryDomain;

        // Dictionary keeps track of objects we give to COM. Used for calling arbitrary .Net routine COM Design, and for WPF integration
        readonly Dictionary<int, object> _clrObjectList = new Dictionary<int, object>();

        /// <summary>
        /// Stays null until SetUnmanagedHost is called; until then, domain and assembly
        /// registration with the host is skipped.
        /// </summary>
        IUnmanagedHost _unmanagedHost;
        
        // controls what is sent to output window
        static TraceSource _domainTraceSourceField;
        
        // set when MiPro creates the CustomFrameAddIn in managed world- so we know it has been created, and can obviate need for multiple instances
        int _addInIndex;

        // dispatch interface to MiApplication for interop when not new UX
        internal IntPtr _dispatch { get; private set; }

        MethodInvoker _mInvoker;
        bool _disposed;

        // marked internal so tests can force dispose
        internal int _ownerDomainId { get; set; }

        public MethodInvoker MInvoker
        {
            get
            {
                // Built on first access, so even DestroyObjectInstance creates the invoker if
                // nothing has used it yet.
                if (_mInvoker == null)
                    _mInvoker = new MethodInvoker(_clrObjectList);

                return _mInvoker;
            }
        }

        public ProAppDomainManager()
            : base()
        {
        }

        /// <summary>
        /// Created lazily once per domain; its listeners come from the config section for the
        /// source named "DomainTraceSource".
        /// </summary>
        private static TraceSource _domainTraceSource
        {
            get
            {
                return _domainTraceSourceField ?? (_domainTraceSourceField = new TraceSource("DomainTraceSource"));
            }
        }

        #region AppDomain Hooks

        // Used by separateDomainTest.  Not used in main product assembly, but could be.  By being defined here, this whole
        // class could be made more shareable
        private void SetPrimaryDomain(AppDomain primaryDomain)
        {
            _primaryDomain = primaryDomain;
        }

        private void SetPrimaryDomainToSelf()
        {
            _primaryDomain = AppDomain.CurrentDomain;
        }

        public static AppDomain GetPrimaryAppDomain()
        {
            return _primaryDomain;
        }

        // Override the CreateDomain method.
        public override AppDomain CreateDomain(string friendlyName, Evidence securityInfo, AppDomainSetup appDomainInfo)
        {
            _domainTraceSource.TraceInformation("ProAppDomainManager.CreatedDomain:  current friendlyName={0}, new friendlyName={1}", AppDomain.CurrentDomain.FriendlyName, friendlyName);
            // A caller may pass no setup; one is needed here to carry the binding configuration
            // bytes.
            if (appDomainInfo == null)
            {
                appDomainInfo = new AppDomainSetup();
            }

            string executingAssemblyName;
            string executingAssemblyVersion;
            string executingAssemblyCodeBase;
            string executingAssemblyPublicKeyToken;
            GetAssemblyInfo(out executingAssemblyName, out executingAssemblyVersion,
                            out executingAssemblyCodeBase, out executingAssemblyPublicKeyToken);
            // The default domain uses the same list in InitializeNewDomain; keep both lists equal,
            // or child domains and the default domain will bind differently.
            string[] mergedAssemblyNames = new [] { "miadm.dll", "micm.dll",  "miinteropmanager.dll", "mibase.dll", "TeltaTro.Types.dll", "TeltaTro.Events.dll", "miui.dll", 
                                   							  "AxXtremeDockingPane.dll", "XtremeDockingPane.dll", "TeltaTroPro.exe", 
                                   							  "TeltaTro.Controls.dll", "TeltaTro.Application.dll", "TeltaTro.StyleResources.dll" };

            // Trim trailing '/' since adding will make an arbitrarily long string otherwise
            string mergedCodeBase = executingAssemblyCodeBase.Substring(0, executingAssemblyCodeBase.LastIndexOf('/') + 1);

            appDomainInfo.SetConfigurationBytes(GetConfigBytes(mergedAssemblyNames, executingAssemblyVersion, mergedCodeBase, executingAssemblyPublicKeyToken));

            // InitializeNewDomain runs inside the new domain before this returns, so the new
            // manager already exists below.
            var newDomain = base.CreateDomain(friendlyName, securityInfo, appDomainInfo);

            // AppDomainManager is a MarshalByRefObject, so this is a proxy into the new domain and
            // the calls below run there. The cast throws if the new domain was given a different
            // manager type.
            var appDomainMgr = (ProAppDomainManager)newDomain.DomainManager;

            appDomainMgr.SetPrimaryDomain(_primaryDomain);      // primary domain isn't determined until after base.CreateDomain.  Manually wire things up, otherwise get chicken and egg problem.

            // If on the main thread (generally only occurs if Addin created during DevEnv).  Need to connect things up, since IDispatch only works
            // on the MAIN thread.  Not currently possible to do the subsequent "if" until we hit the assembly resolution event (with has a different
            // thread than this guy is on)
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // A domain created from the default domain owns itself. A domain created by
                // another child inherits that child's owner id, so every domain maps back to the
                // first-level domain that holds the dispatch pointer.
                appDomainMgr._ownerDomainId = newDomain.Id;

                // Create new Managed MiApplication, so that new rendering pipeline etc are connected as appropriate.
                var currentManager = (ProAppDomainManager)AppDomain.CurrentDomain.DomainManager;
                // The pointer is forwarded only if SetIDispatch has already given one to the
                // default domain's manager; otherwise the child keeps IntPtr.Zero and no proxy is
                // built.
                if (currentManager != null && currentManager._dispatch != IntPtr.Zero)
                {
                    appDomainMgr._dispatch = currentManager._dispatch;
                    // Outside the new UX the child keeps IsNewUx false, so its
                    // CreateObjectInstance returns -1 and GetTeltaTroApplicationInstance returns -1.
                    if (currentManager.IsNewUx)
                    {
                        appDomainMgr.TeltaTroApplicationInstance = currentManager.TeltaTroApplicationInstance;
                        appDomainMgr.IsNewUx = currentManager.IsNewUx;
                    }
                }

                // The proxy is built once, from the first forwarded dispatch pointer, and the same
                // instance is handed to every later domain.
                if (TeltaTroApplicationProxy == null && appDomainMgr._dispatch != IntPtr.Zero)
                    TeltaTroApplicationProxy = new TeltaTroApplicationProxy(appDomainMgr._dispatch);
            }
            else
            {
                // Handle Cases where one remote AppDomain creates another because of a type lookup failure, we want to have the correct DispatchPtr, which is what _ownerDomainId does.
                appDomainMgr._ownerDomainId = this._ownerDomainId;
            }

            // Create a local copy of the TeltaTroApplication object inside the newly created AppDomain.
            // This is needed since application domains will own the objects they create.
            // The reference stored in this collection is sent back to the managed world through CreateObjectInstance()
            appDomainMgr.TeltaTroApplicationProxy = this.TeltaTroApplicationProxy;

            // For a domain created from the default domain both ids are equal.
            if (_unmanagedHost != null)
            {
                // Set the HostManager object so remote AppDomain managers can call back to the host.
                // We could also register the event handlers in MiAapp as new AppDomains are created.
                _unmanagedHost.RegisterDomain(appDomainMgr._ownerDomainId, newDomain.Id);
            }

            return newDomain;
        }

        /// <summary>
        /// Cleanup method.  Recommend that it not be made an override of Dispose since don't know if it can be called in a Finalizer to release COM object
        /// </summary>
        public void CleanUp()
        {
            // Release the TeltaTroApplication reference.
            if (TeltaTroApplicationProxy != null && AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // Only the default domain built the proxy, so only it disposes it; child domains
                // merely received the reference.
                TeltaTroApplicationProxy.Dispose();
            }
        }

        public TeltaTroApplicationProxy TeltaTroApplicationProxy { get; internal set; }

        /// <summary>
        /// Called just after AppDomain4.1.CreateDomain creates a new domain,
        /// and after computing the default AppDomainSetup and AppDomainManager for the created domain.
        /// In this case we never execute managed code outside of a call to CreateDomain.
        /// </summary>
        /// <param name="appDomainInfo"></param>
        public override void InitializeNewDomain(AppDomainSetup appDomainInfo)
        {
            _domainTraceSource.TraceInformation("ProAppDomainManager.InitializeNewDomain: domain name={0}", AppDomain.CurrentDomain.FriendlyName);
            // Asks the runtime to hand this manager to the unmanaged host.
            InitializationFlags = AppDomainManagerInitializationOptions.RegisterWithHost;

            // The default domain probes the catalog browser folder; child domains instead resolve
            // through the handler below.
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // Specify location of the default catalog browser folder. This is required here, as it cannot be found in merged config.
                appDomainInfo.PrivateBinPath = appDomainInfo.ApplicationBase + "Catalog Browser";
            }
            else
            {
                // Add an event handler to resolve child AppDomain's assemblies.
                AppDomain.CurrentDomain.AssemblyResolve +=
                    (sender, args) =>
                    {
                        var assemblyName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(",")) : args.Name;
                        assemblyName += ".dll";
                        var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        var assemblyFile = String.Format("{0}\\{1}", location, assemblyName);

                        Assembly result;
                        if (File.Exists(assemblyFile))
                        {
                            try
                            {
                                result = Assembly.LoadFile(assemblyFile);
                            }
                            catch (Exception)
                            {
                                // ignored
                                result = null;
                            }
                        }
                        else
                        {
                            result = null;
                        }
                        return result;
                    };

                // Tablet support is disabled only in child domains.
                DisableWPFTabletSupport();
            }

            // Every domain, the default one included, reports each load to the host.
            AppDomain.CurrentDomain.AssemblyLoad += this.OnAssemblyLoad;

            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                if (appDomainInfo == null)
                {
                    appDomainInfo = new AppDomainSetup();
                }

                // In main product, C++ managed code does this
                ((ProAppDomainManager)AppDomain.CurrentDomain.DomainManager).SetPrimaryDomainToSelf();

                string executingAssemblyName;
                string executingAssemblyVersion;
                string executingAssemblyCodeBase;
                string executingAssemblyPublicKeyToken;
                GetAssemblyInfo(out executingAssemblyName, out executingAssemblyVersion,
                                out executingAssemblyCodeBase, out executingAssemblyPublicKeyToken);
                string[] mergedAssemblyNames = new[] { "miadm.dll", "micm.dll", "miinteropmanager.dll", "mibase.dll", "TeltaTro.Types.dll", "TeltaTro.Events.dll", "miui.dll", 
                                                       "AxXtremeDockingPane.dll", "XtremeDockingPane.dll", "TeltaTroPro.exe",  
                                                       "TeltaTro.Controls.dll", "TeltaTro.Application.dll", "TeltaTro.StyleResources.dll" };

                // Trim trailing '/' since adding will make an arbitrarily long string otherwise
                string mergedCodeBase = executingAssemblyCodeBase.Substring(0, executingAssemblyCodeBase.LastIndexOf('/') + 1);
                // The merge helper takes text, so the generated bytes are decoded back to a
                // string. The default domain gets its config file merged with the binding entries,
                // while child domains get only the binding entries.
                string xmlConfigText = Encoding.UTF8.GetString(GetConfigBytes(mergedAssemblyNames, executingAssemblyVersion, mergedCodeBase, executingAssemblyPublicKeyToken));

                // get merged config file
                appDomainInfo.SetConfigurationBytes(
                    XMLConfigurationManager.GetMergedConfigBytesFromFile(appDomainInfo.ConfigurationFile, xmlConfigText));
            }
        }

        /// <summary>
        /// A null lease means the remoting lifetime service never expires this manager, so
        /// cross-domain proxies to it stay valid for the life of the domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Removes every tablet from WPF stylus handling through the non-public
        /// StylusLogic.OnTabletRemoved. A renamed member in PresentationCore makes InvokeMember
        /// throw.
        /// </summary>
        private static void DisableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this Window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            // With no tablets, no reflection is done.
            if (devices.Count > 0)
            {
                // Get the Type of InputManager.
                Type inputManagerType = typeof(InputManager);

                // Call the StylusLogic property on the InputManager.Current instance.
                object stylusLogic = inputManagerType.InvokeMember(
                    "StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                    null, InputManager.Current, null);

                // Each call removes index 0; the loop ends only when the runtime shrinks the
                // device collection.
                if (stylusLogic != null)
                {
                    // Get the Type of the StylusLogic class.
                    Type stylusLogicType = stylusLogic.GetType();

                    // Loop until there are no more devices to remove.
                    while (devices.Count > 0)
                    {
                        // Invoke the OnTabletRemoved method on the 
                        // StylusLogic instance for each attached device.
                        stylusLogicType.InvokeMember(
                            "OnTabletRemoved",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                            null, stylusLogic, new object[] { (uint) 0 });
                    }
                }
            }
        }

        #endregion

        #region Disposable methods

        /// <summary>
        /// Stops remote calls into this manager, then disconnects tracked objects that are
        /// local marshal-by-reference objects. Other objects are only dropped from the table.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                RemotingServices.Disconnect(this);
                foreach (var clrObject in _clrObjectList)
                {
                    if (clrObject.Value != null && clrObject.Value is MarshalByRefObject &&
                        !RemotingServices.IsTransparentProxy(clrObject.Value as MarshalByRefObject))
                        RemotingServices.Disconnect(clrObject.Value as MarshalByRefObject);
                }
            }
            finally
            {
                // The table is emptied even when a disconnect throws; the exception still
                // propagates.
                _clrObjectList.Clear();
            }
        }

        // Public implementation of Dispose pattern callable by consumers. 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposing)
        {
            // _disposed is set only after Disconnect succeeds, so a throwing Disconnect is retried
            // by the next Dispose.
            if (_disposed)
                return;

            Disconnect();

            _disposed = true;
        }

        #endregion


        #region IManagedHost members

        /// <summary>
        /// Registering the same instance again returns the same id, so repeated calls do not grow
        /// the table.
        /// </summary>
        public int GetTeltaTroApplicationInstance()
        {
            // Only exists in the new UX
            if (IsNewUx)
                return this.CreateObjectInstance(TeltaTroApplicationInstance);

            return -1;
        }

        /// <summary>
        /// Zero means no add-in has been created, since object ids are never zero.
        /// </summary>
        public int GetAddInObjectInstanceIndex()
        {
            // Only exists in the new UX
            if (IsNewUx)
                return _addInIndex;

            return -1;
        }

        /// <summary>
        /// Removing an unknown id is a no-op, and any error here is swallowed. Clearing _addInIndex
        /// lets CallMethod construct a custom frame add-in again.
        /// </summary>
        public void DestroyObjectInstance(int id, bool bDisconnect = true)
        {
            if (_clrObjectList != null)
            {
                try
                {
                    MInvoker._clrObjectList.Remove(id);
                    _clrObjectList.Remove(id);

                    if (IsNewUx && (id == _addInIndex))
                        _addInIndex = 0;
                }
                catch
                {

                }
                
            }
        }

        #endregion

        /// <summary>
        /// Returns -1 outside the new UX or for null. The same object always gets the same id, and
        /// it is re-added if it was destroyed earlier.
        /// </summary>
        public int CreateObjectInstance(object obj)
        {
            var objectId = -1;
            if (IsNewUx && _clrObjectList != null && obj != null)
            {
                bool isFirstTime;

                objectId = obj.GetObjectID(out isFirstTime);

                if (isFirstTime || !_clrObjectList.ContainsKey(objectId))
                {
                    try
                    {
                        // Add throws on a duplicate key; that case is ignored and the existing
                        // entry is kept.
                        _clrObjectList.Add(objectId, obj);
                    }
                    catch (Exception)
                    {
                        // Ignored.
                    }
                }
            }
            return objectId;
        }

        /// <summary>
        /// Builds closed generic types from their text form. For example,
        /// "System.Collections.Generic.List`1[[System.String]]" gives main type
        /// "System.Collections.Generic.List`1" and argument "System.String", resolved recursively.
        /// </summary>
        public bool TryGetGenericType(string typeName, out Type classType)
        {
            try
            {
                // The single-argument Type.GetType returns null rather than throwing when the type
                // is not found.
                classType = System.Type.GetType(typeName);

                if (typeName.Contains("`"))
                {
                    var match = Regex.Match(typeName, @"(?<MainType>.+?`(?<ParamCount>[0-9]+))\[(?<Types>.*)\]");
                    // If the pattern does not match, the result is whatever the plain lookup
                    // found.
                    if (match.Success)
                    {
                        // The count only sizes the list. MakeGenericType throws if the number of
                        // parsed arguments differs from the arity, and that is wrapped below.
                        var count = Int32.Parse(match.Groups["ParamCount"].Value);
                        var subTypes = match.Groups["Types"].Value;

                        // Match the types e.g. [TeltaTro.Mapping.Feature, TeltaTro.Engine], [System.String, System.String]
                        var matches = Regex.Matches(subTypes, @"\[(?<Type>(?>[^\[\]]+|\[(?<d>)|\](?<-d>))*(?(d)(?!)))\],?");
                        var stringTypes = new List<string>(count);

                        foreach (Match m in matches)
                        {
                            if (m.Success)
                            {
                                stringTypes.Add(m.Groups["Type"].Value.Trim());
                            }
                        }

                        var types = new Type[stringTypes.Count];
                        for (int i = 0; i < stringTypes.Count; i++)
                        {
                            Type subClassType;
                            if (TryGetGenericType(stringTypes[i], out subClassType))
                            {
                                types[i] = subClassType;
                            }
                            else
                            {
                                // The out value may still hold the plain lookup's result here, so
                                // callers must check the return value.
                                return false;
                            }
                        }

                        var mainType = match.Groups["MainType"].Value; // e.g. System.Collections.Generic.Dictionary`2, mscorlib
                        Type genericType;
                        // If the generic definition is not found, classType keeps the plain
                        // lookup's result.
                        if (TryGetGenericType(mainType, out genericType))
                        {
                            classType = genericType.MakeGenericType(types);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from recursive calls arrive here already wrapped and are wrapped
                // again once for each nesting level.
                throw new MiClassNotFoundException(typeName, e);
            }

            return classType != null;
        }

        /// <summary>
        /// Invokes a managed method.
        /// </summary>
        /// <param name="assemblyName">Name of the Assembly which contians the method.</param>
        /// <param name="className">Name of the class containing the method.</param>
        /// <param name="methodName">Name of the method to be executed.</param>
        /// <param name="args">Parameters for the method.</param>
        /// <param name="returnArg">Return value of the method.</param>
        /// <param name="thisPtr">Handle to the object which contains the method to execute.</param>
        public void CallMethod(string assemblyName, string className,
                               string methodName, Arg[] args, SimpleArg returnArg, SimpleArg thisPtr)
        {
            _domainTraceSource.TraceInformation("ProAppDomainManager.CallMethod: domain name={0}, assemblyName={1}, className={2}, methodname={3} ", AppDomain.CurrentDomain.FriendlyName, assemblyName, className, methodName);

            Assembly loadedAssembly;
            try
            {
                loadedAssembly = LoadAssembly(assemblyName);
            }
            catch (Exception e)
            {
                throw new MiAssemblyLoadException(assemblyName, e);
            }

            // check if the miadm is stale (earlier version than that referenced by other assembly)
            VerifyMiadmVersion(loadedAssembly);

            // load the appropriate class type
            Type classType;
            try
            {
                // Throws on failure so that the generic-name fallback below can run.
                classType = loadedAssembly.GetType(className, true);
            }
            catch (Exception e)
            {
                classType = null;
                var isType = this.TryGetGenericType(className, out classType);
                if (classType == null || !isType)
                {
                    throw new MiClassNotFoundException(className, e);
                }
            }

            // Get any item in the Object table.  Needed to associated unmanaged objects with managed methods
            // This method is used to create the MiApplication object.
            object subject;
            try
            {
                // A null thisPtr means no target, as for constructors and static methods. An id
                // missing from the table becomes MiInvalidTargetException.
                subject = (thisPtr == null) ? null : _clrObjectList[(int)thisPtr.Data];
            }
            catch (KeyNotFoundException e)
            {
                throw new MiInvalidTargetException(e.GetType().Name, "Invalid target object");
            }
            
            var mInvoker = MInvoker;

            if (string.Compare(methodName, "Ctor_CreateInstance", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                // The interface is matched by simple name, ignoring case.
                var inter = classType.GetInterface("ICustomFrameAddIn", true);
                if (inter != null)
                {
                    if (_addInIndex != 0)
                        throw new MiUserException(methodName, "Only one instance of the custom frame Addin can be created.");
                }

                // _addInIndex takes the new object's id only when the constructed class is an
                // add-in.
                mInvoker.CreateInstance(classType, args, returnArg);
                // save a reference to this, so we don't create more than one
                // Essentially, MiPro owns the singleton, and tells us about it and when we can start creating managed frame addins
                if (inter != null)
                    _addInIndex = (int)returnArg.Data;
            }
            else if (string.Compare(methodName, "F_GenAddEventHandler", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                // The last argument selects removal; false means subscribe.
                mInvoker.AddOrRemoveEventHandler(args, subject, false);
            }
            else if (string.Compare(methodName, "F_GenRemoveEventHandler", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                mInvoker.AddOrRemoveEventHandler(args, subject, true);
            }
            else
            {
                mInvoker.CallMethod(classType, methodName, args, returnArg, subject);
            }
        }

        /// <summary>
        /// Plumbs Unmanaged / Managed code together.  This methods will usually not be called,
        /// unless we are running the C# unit tests, or entry point is ManagedHost.Start
        /// </summary>
        /// <param name="unmanagedHost"></param>
        void IManagedHost.SetUnmanagedHost(IUnmanagedHost unmanagedHost)
        {
            _unmanagedHost = unmanagedHost;
        }

        /// <summary>
        /// Defined by IManagedHost, so when hosting, we are first called through this method
        /// </summary>
        /// <param name="iDisp"></param>
        void IManagedHost.SetIDispatch(IntPtr iDisp)
        {
            // In the default domain this pointer is later copied to each child manager by
            // CreateDomain.
            _dispatch = iDisp;
        }

        internal object TeltaTroApplicationInstance { get; set; }
        internal bool IsNewUx { get; set; }

        #region Private methods
        /// <summary>
        /// The extension check is case-sensitive. For example, "Foo.dll" loads "Foo", while
        /// "Foo.DLL" is passed unchanged as a display name.
        /// </summary>
        static Assembly LoadAssembly(string assemblyName)
        {
            _domainTraceSource.TraceInformation("ProAppDomainManager.LoadAssembly: domain name={0}, assemblyName={1}", System.AppDomain.CurrentDomain.FriendlyName, assemblyName);

            Assembly assem = null;
            string assemblyNameToLoad;
            if (assemblyName.EndsWith(".dll") || assemblyName.EndsWith(".exe"))
            {
                assemblyNameToLoad = Path.GetFileNameWithoutExtension(assemblyName);
            }
            else
            {
                assemblyNameToLoad = assemblyName;
            }

            try
            {
                // Only a FileNotFoundException triggers the global assembly cache lookup; if that
                // lookup also fails, the first exception is rethrown.
                assem = Assembly.Load(assemblyNameToLoad);
            }
            catch (FileNotFoundException ex)
            {
                // assembly couldn't be found in the application directory
                // try looking in the global assembly cache
                try
                { 
                    assem = Assembly.LoadFrom(AssemblyResolver.GetGacAssemblyPath(assemblyNameToLoad));
                }
                catch (Exception)
                {
                    throw ex;
                }
            }

            return assem;
        }

		// Used to make sure that the DLL package is not older than dependent managed assemblies.
        static void VerifyMiadmVersion(Assembly assem)
        {
            // Only a reference to a newer miadm throws; equal or older versions pass. Names are
            // compared exactly.
            AssemblyName executingAssemblyName = Assembly.GetExecutingAssembly().GetName();
            AssemblyName[] referencedAssemblies = assem.GetReferencedAssemblies();

            foreach (var name in referencedAssemblies)
            {
                if (executingAssemblyName.Name == name.Name)
                {
                    if (executingAssemblyName.Version < name.Version)
                    {
                        throw new MiMiamdVersionException(assem.GetName().Name, name.Version.ToString());
                    }
                }
            }
        }

        private static void GetAssemblyInfo(out string name, out string version, out string codeBase, out string publicKeyToken)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            name = executingAssembly.GetName().Name;
            version = executingAssembly.GetName().Version.ToString();
            codeBase = executingAssembly.GetName().CodeBase;

            byte[] pubkeybytes = executingAssembly.GetName().GetPublicKeyToken();
            publicKeyToken = "";
            // Each byte becomes two lowercase hex digits. For example, {0x0A, 0xFF} gives "0aff".
            for (int i = 0; i < pubkeybytes.GetLength(0); i++)
                publicKeyToken += pubkeybytes[i].ToString("x2");
        }

        private static byte[] GetConfigBytes(IEnumerable<string> assemblyNames, string assemblyVersion, string assemblyCodebase, string assemblyKeyToken)
        {
            string mergedConfigString = "<configuration> <runtime> <assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\"> ";

            foreach (string asmName in assemblyNames)
            {
                string simpleName = Path.GetFileNameWithoutExtension(asmName);

                // The bindingRedirect sends versions 9.5.0.0 to this one ({2}) to this one.
                mergedConfigString += string.Format("<dependentAssembly> " +
                                                    "<assemblyIdentity name=\"{0}\" publicKeyToken=\"{1}\" culture=\"neutral\" /> " +
                                                    "<codeBase version=\"{2}\" href=\"{3}{4}\" />" + 
                                                    "<bindingRedirect oldVersion=\"9.5.0.0-{2}\" newVersion=\"{2}\"/>" +
                                                    "</dependentAssembly> ", simpleName, assemblyKeyToken, assemblyVersion, assemblyCodebase, asmName);
            }

            mergedConfigString += "</assemblyBinding> </runtime> </configuration>";

            return Encoding.UTF8.GetBytes(mergedConfigString);
        }

        private void OnAssemblyLoad(Object sender, AssemblyLoadEventArgs args)
        {
            _domainTraceSource.TraceInformation("ProAppDomainManager.OnAssemblyLoad: domain name={0}, assembly name={1}", AppDomain.CurrentDomain.FriendlyName, args.LoadedAssembly.FullName);

            // Notify the host about the new assembly loaded in this AppDomain.
            if (_unmanagedHost != null)
            {
                // This also reports loads made by the AssemblyResolve handler, under the current
                // domain's id.
                _unmanagedHost.RegisterAssembly(AppDomain.CurrentDomain.Id, args.LoadedAssembly.FullName);
            }
        }

        #endregion
    }
}
