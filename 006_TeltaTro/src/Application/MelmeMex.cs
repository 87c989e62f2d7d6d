/*
 * Holds one lazily created instance that keeps the main window handle, the application controller
 * and several public static maps and flags shared by all callers. SetMainWindowHandle stores the
 * handle and controller, hands the handle to the native layer, turns progress bars off, maintains
 * the system menus and then runs InitCOM, so COM setup happens only after the window is
 * registered. Shutdown releases the native resources in a fixed order and always returns 0.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Controls;

namespace TeltaTro.Application
{
    /// <summary>
    /// MelmeMex Class
    /// </summary>
    public class MelmeMex
    {
        public static System.Collections.Generic.List<int> worWinList = new System.Collections.Generic.List<int>(); 

        /// <summary>
        /// Filled on the first read of Instance and reused after that.
        /// </summary>
        private static MelmeMex _instance = null;
        private static string cmdLine = null;

        #region Private Fields
        /// <summary>
        /// These maps are public and static, so every caller shares the same entries for the life
        /// of the process.
        /// </summary>
        public static IDictionary<int, IDictionary<string, object>> _dictionary_handles = new Dictionary<int, IDictionary<string, object>>();
        public static IDictionary<nuint, IDictionary<string, object>> _builtin_control_map = new Dictionary<nuint, IDictionary<string, object>>();
        
        /// <summary>
        /// This field is a borrowed map from all the settings created through .NET by skinning/edit/create.
        /// This doesn't make a copy of the control, it simply stores a reference.
        /// </summary>
        public static IDictionary<nuint, IDictionary<string, Tuple<object, object>>> _control_map = new Dictionary<nuint, IDictionary<string, Tuple<object, object>>>();

        public static bool _isAppInitialized = false;
        public static bool _isWindowEnabled = true;
        #endregion
        
        #region Public Fields
        /// <summary>
        /// ApplicationWindow
        /// </summary>
        /// 
        public System.Windows.Window ApplicationWindow = null;

        public System.Windows.Window userInstallerWindow = null;

        /// <summary>
        /// MIApplicationObject
        /// </summary>
        public TeltaTro.MelsaNex.ITeltaTroApplicationInternal MIApplication = null;

        /// <summary>
        /// Application window handle
        /// </summary>
        public IntPtr ApplicationWindowHandle;

        /// <summary>
        /// TeltaTro Pro Core Controller
        /// </summary>
        public TeltaTroPro.ICoreController CoreController;
        #endregion

        #region Private Methods
        
        private unsafe void InitCOM() {
            // COM work runs when bIsIntMappingApp is 0, or when it is nonzero but
            // bInitComForIntegratedMapping is also nonzero. When both flags are nonzero-then-zero
            // (integrated mapping without the COM flag), nothing here runs.
            if( (TeltaTro.MelsaNex.Interop.InteropUtility.bIsIntMappingApp == 0) || (TeltaTro.MelsaNex.Interop.InteropUtility.bInitComForIntegratedMapping != 0 ) )
            {
                // When this check returns true, OLE is initialized. Otherwise only the clipboard
                // formats are registered and no IDispatch is published.
                if ( TeltaTro.MelsaNex.Interop.InteropUtility.wsb_prfs(WsFlags.T_RunningInWow64, false))
                {
                    if( TeltaTro.MelsaNex.Interop.InteropUtility.InitializeOLE() != 0)
                    {
                        // The IDispatch pointer comes back as a long and is wrapped in an IntPtr
                        // before it is given to the host.
                        long iDispatch = TeltaTro.MelsaNex.Interop.InteropUtility.GetMIIDispatch();
                        
                        // The host is the AppDomain's domain manager, and only when it implements
                        // IManagedHost. If not, the pointer is fetched but passed to no one.
                        TeltaTro.MelsaNex.Interop.IManagedHost host = System.AppDomain.CurrentDomain.DomainManager as TeltaTro.MelsaNex.Interop.IManagedHost;

                        if(host!=null)
                        {
                            IntPtr _iDispatch = new IntPtr(iDispatch);
                            host.SetIDispatch(_iDispatch);
                        }
                    }
                }
                else
                {
                    TeltaTro.MelsaNex.Interop.InteropUtility.RegisterCbFormats();
                }
            }
        }
        #endregion
        #region Public Properties
        // singleton instance functions
        public static MelmeMex Instance
        {
            get
            {
                // The first call creates the object and every later call returns that same object.
                if (_instance == null)
                {
                    _instance = new MelmeMex();
                }
                return _instance;
            }
        }

        public static bool SetMouseWheelEnabled
        {
            // Setter only. The native flag takes a short, so true is stored as 1 and false as 0.
            set { TeltaTro.MelsaNex.Interop.InteropUtility.g_bMouseWheelEnabled = (short)((value) ? 1 : 0); }
        }

        public static bool IsAppInitialized
        {
            get
            {
                return _isAppInitialized;
            }
        }

        public static bool IsWindowEnabled
        {
            get
            {
                return _isWindowEnabled;
            }

            set
            {
                _isWindowEnabled = value;
            }
        }
        #endregion

        #region melmemexCS.cs

        /// <summary>
        /// call before exiting the application 
        /// </summary>
        public virtual int Shutdown()
        {
            // Resources are ended first, then xvtwi_End, then wmalloc_end. The return value is 0
            // whatever these calls do.
            TeltaTro.MelsaNex.Interop.InteropUtility.appl_term_resources();
            TeltaTro.MelsaNex.Interop.InteropUtility.xvtwi_End();
            TeltaTro.MelsaNex.Interop.InteropUtility.wmalloc_end();
            return 0;
        }

        /// <summary>
        /// Set the main window handle and associate delegates defined in ApplicationDelegates
        /// </summary>
        /// <param name="handle"></param>
        public virtual unsafe void SetMainWindowHandle(IntPtr handle, TeltaTro.MelsaNex.ITeltaTroApplicationInternal controler)
        {
            // Save the window handle
            this.ApplicationWindowHandle = handle;
            // The handle must be stored before the next call, because SetAppWindowHandle reads it
            // back from the field through ToPointer. InitCOM runs last, after the menus are
            // maintained.
            this.MIApplication = controler;
            // Set ApplicationWindow -- for dialogs and popups
            TeltaTro.MelsaNex.Interop.InteropUtility.SetAppWindowHandle(this.ApplicationWindowHandle.ToPointer());
            // underlying binary commands
            TeltaTro.MelsaNex.Interop.InteropUtility.RunMapBasicCommand("set progressbars off", true, true);
            TeltaTro.MelsaNex.Interop.InteropUtility.maintain_system_menus();
            // Will init COM server for supercharged mapping or host application.
            InitCOM();
        }   

        public virtual TeltaTro.MelsaNex.EventBroker EventBroker
        {
            get
            {
                // Nothing is cached here. Each read returns whatever GetEventBroker returns at
                // that moment.
                return TeltaTro.MelsaNex.EventBroker.GetEventBroker();
            }
        }
        #endregion
    }
}
