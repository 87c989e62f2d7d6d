/*
 * Hosts each registered add-in in its own AppDomain and forwards calls into it. AddInManager is a
 * lazily created singleton whose add-ins are keyed by path without regard to case. RegisterAddIn
 * creates an AddIn entry, and the key-taking methods look that entry up and delegate to it. An
 * AddIn creates its AppDomain only on the first CallMethod or GetTeltaTroApplicationProxy, using
 * the add-in's directory as its application base unless SetAppBase replaced it beforehand.
 * UnregisterAddIn removes the entry and unloads its domain.
 */
using System;
using System.Collections.Generic;
using TeltaTro.MelsaNex;
using System.IO;

namespace TeltaTro.MelsaNex.Interop
{
    class AddIn
    {

        string _fullName = null;
        string _appBase = null;
        AppDomain _appDomain = null;
        ProAppDomainManager _appDomainManager = null;

        /// <summary>
        /// Create a new AppDomain in which to load .Net AddIns
        /// </summary>
        private void CreateDomain()
        {
            // The new domain is named after the add-in's full path and resolves assemblies from
            // _appBase.
            AppDomainSetup appDomaininfo = new AppDomainSetup();
            appDomaininfo.ApplicationBase = _appBase;
            _appDomain = AppDomain.CreateDomain(_fullName,null,appDomaininfo);
            _appDomainManager = _appDomain.DomainManager as ProAppDomainManager;
        }

        /// <summary>
        /// Unload all AppDomains that we created
        /// </summary>
        private void UnloadAppDomains()
        {
            System.AppDomain appDomain = _appDomain;
            if (appDomain != null)
            {
                try
                {
                    System.AppDomain.Unload(_appDomain);
                }
                catch (Exception)
                {
                    // Eat the exceptions since there's nothing we can do here.
                }
                // Even if there was an error try and GC to free resources.
                GC.Collect();
            }
        }

        public AddIn(string addInFullPath)
        {
            _fullName = addInFullPath;
            // For example, a key of C:\AddIns\Foo.dll gives an application base of C:\AddIns.
            _appBase = System.IO.Path.GetDirectoryName(addInFullPath);
        }

        public void SetAppBase(string appBase)
        {
            // The application base is only read when the domain is created, so it can be changed
            // only before the first call that creates it; after that this throws.
            if (_appDomain != null)
            {
                throw new ApplicationException();
            }
            _appBase = appBase;
        }

        /// <summary>
        /// For the indicated AddIn, make a given method call on the given
        /// object instance.
        /// </summary>
        /// <param name="assemblyName">For Unmanaged AddIns, this will be the file name.  For .Net AddIns it's the full assembly identity.</param>
        /// <param name="className">Class name that contains the method</param>
        /// <param name="methodName">Method to invoke</param>
        /// <param name="args">Argument data to pass in</param>
        /// <param name="returnArg">Return value</param>
        /// <param name="thisPtr">"this" ptr of the managed C# object</param>
        public void CallMethod(string assemblyName, string className, string methodName, Arg[] args, SimpleArg returnArg, SimpleArg thisPtr)
        {
            // The domain is created lazily on the first call that needs it, and later calls reuse
            // it.
            if (this._appDomain == null)
            {
                this.CreateDomain();
            }
            _appDomainManager.CallMethod(assemblyName,className,methodName,args,returnArg,thisPtr);
        }

        /// <summary>
        /// Create a single TeltaTro Application instance in the new AppDomain
        /// </summary>
        /// <returns>The index of the new object</returns>
        public int GetTeltaTroApplicationProxy()
        {
            if (this._appDomain == null)
            {
                this.CreateDomain();
            }
            return _appDomainManager.GetTeltaTroApplicationInstance();
        }

        public int GetAddInObjectInstanceIndex()
        {
            return _appDomainManager.GetAddInObjectInstanceIndex();
        }

        public void DestroyObjectInstance(int objectId)
        {
            // With no domain yet there are no objects to destroy, so the call returns without
            // doing anything.
            if (this._appDomain == null)
            {
                return;
            }
            _appDomainManager.DestroyObjectInstance(objectId,true);
        }

        public void OnTerminate()
        {
            UnloadAppDomains();
            // Clearing both fields means a later call creates a fresh domain instead of using the
            // unloaded one.
            _appDomain = null;
            _appDomainManager = null;
        }
    }

    class AddInManager
    {
        /// <summary>
        /// Created on the first read of Instance and not replaced afterwards.
        /// </summary>
        static AddInManager _addinManager = null;
        Dictionary<string, AddIn> _addIns = null;

        AddIn GetAddIn(string addInKey)
        {
            AddIn retVal = null;
            if (!_addIns.TryGetValue(addInKey, out retVal))
            {
                return null;
            }
            return retVal;
        }

        private AddInManager()
        {
            // Keys compare case-insensitively, so C:\A\X.dll and c:\a\x.dll name the same add-in.
            _addIns = new Dictionary<string, AddIn>(StringComparer.OrdinalIgnoreCase);
        }

        public static AddInManager Instance
        {
            get
            {
                if(_addinManager == null)
                {
                    _addinManager = new AddInManager();
                }
                return _addinManager;
            }
        }

        public void CallMethod(string addInKey,string assemblyName, string className, string methodName, Arg[] args, SimpleArg returnArg, SimpleArg thisPtr)
        {
            AddIn addIn = null;
            if (!this._addIns.TryGetValue(addInKey, out addIn))
            {
                addIn = null;
            }
            addIn.CallMethod(assemblyName,className,methodName,args,returnArg,thisPtr);
        }

        /// <summary>
        /// Returns -1 when the key is not registered; otherwise the proxy call may create the
        /// add-in's domain.
        /// </summary>
        public int GetTeltaTroApplicationProxy(string addInKey)
        {
            AddIn addIn = null;
            if (!this._addIns.TryGetValue(addInKey, out addIn))
            {
                addIn = null;
            }
            if (addIn != null)
            {
                return addIn.GetTeltaTroApplicationProxy();
            }
            return -1;
        }

        public int GetAddInObjectInstanceIndex(string addInKey)
        {
            AddIn addIn = null;
            if (!this._addIns.TryGetValue(addInKey, out addIn))
            {
                addIn = null;
            }
            if (addIn != null)
            {
                return addIn.GetAddInObjectInstanceIndex();
            }
            return -1;
        }

        public void DestroyObjectInstance(string addInKey,int id)
        {
            AddIn addIn = null;
            if (!this._addIns.TryGetValue(addInKey, out addIn))
            {
                addIn = null;
            }
            if (addIn != null)
            {
                addIn.DestroyObjectInstance(id);
            }
        }

        public void RegisterAddIn(string addInKey)
        {
            // Registering a key that is already present keeps the existing AddIn and its domain.
            if (!_addIns.ContainsKey(addInKey))
            {
                AddIn addIn = new AddIn(addInKey);
                _addIns.Add(addInKey, addIn);
            }
        }

        public void UnregisterAddIn(string addInKey)
        {
            AddIn addIn = null;
            if (!this._addIns.TryGetValue(addInKey, out addIn))
            {
                addIn = null;
            }
            // The entry is removed first, and its domain is torn down only if it was registered;
            // an unknown key is ignored.
            this._addIns.Remove(addInKey);
            if (addIn != null)
            {
                addIn.OnTerminate();
            }
         }
        
        public bool IsAddInRegisted(string addInKey)
        {
            // Null or empty keys return false before the lookup, because Dictionary rejects a null
            // key.
            if (string.IsNullOrEmpty(addInKey))
                return false;

            return this._addIns.ContainsKey(addInKey);
        }
    }


}
