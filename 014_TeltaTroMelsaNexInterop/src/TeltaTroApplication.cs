namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;

    /// <summary>
    /// Represents a TeltaTro Professional application. This class is used to
    /// integrate into an already running instance of TeltaTro Professional.
    /// </summary>
    public class TeltaTroApplication
    {
        #region Fields

        private readonly TeltaTroApplicationProxy _teltatro;

        private TeltaTroCallBack _teltatroCallback;
        private IntPtr _teltatroCallbackIDisp;

        /// <summary>
        /// Captured at construction so Dispose can tell whether it runs on the thread that created
        /// this object.
        /// </summary>
        private readonly int _creationThreadId = Thread.CurrentThread.ManagedThreadId;

        /// <summary>
        /// Internal store of the WindowContentsChangedEvent event handlers.
        /// </summary>
        private WindowContentsChangedEventHandler _windowContentsChangedEventStore;

        /// <summary>
        /// Internal store of the StatusBarTextChangedEvent event handlers.
        /// </summary>
        private StatusBarTextChangedEventHandler _statusBarTextChangedEventStore;

        /// <summary>
        /// Internal store of the MenuItemClickEvent event handlers.
        /// </summary>
        private MenuItemClickEventHandler _menuItemClickEventStore;

        #endregion

        #region Constructors, Destructors and Dispose

        /// <summary>
        /// Creates a new instance of an TeltaTroApplication object.
        /// </summary>
        /// <param name="teltaTroApplicationProxy">A proxy to the IDispatch TeltaTro Professional instance.</param>
        internal TeltaTroApplication(TeltaTroApplicationProxy teltaTroApplicationProxy)
        {
            _teltatro = teltaTroApplicationProxy;
        }

        /// <summary>
        /// Dispose the TeltaTroApplication.
        /// </summary>
        public void Dispose()
        {
            // The host is only told to drop the callback when one was registered through an event
            // subscription.
            if (_teltatroCallback != null)
            {
                var currentThreadId = Thread.CurrentThread.ManagedThreadId;
                // Unregistering is skipped on any other thread, so Dispose from a finalizer or
                // worker thread leaves the host registration in place.
                if (currentThreadId == _creationThreadId)
                {
                    _teltatro.UnregisterCallback(_teltatroCallbackIDisp);
                }
            }
            // Handlers are cleared on every thread, so no further events are raised even when the
            // host still calls back.
            _windowContentsChangedEventStore = null;
            _statusBarTextChangedEventStore = null;
            _menuItemClickEventStore = null;
        }

        #endregion
        #region TeltaTro

        /// <summary>
        /// Runs a MapBasic command similar to Map >> Run Menu Command.
        /// </summary>
        /// <param name="command">The command string to be executed.</param>
        public void Do(string command)
        {
            _teltatro.Do(command);
        }

        /// <summary>
        /// Evaluates a MapBasic expression similar to Eval() of the MapBasic programming language.
        /// </summary>
        /// <param name="expression">A string containing the expression to be evaluated by TeltaTro Professional.</param>
        /// <returns>Result of the evaluation as a string.</returns>
        public string Eval(string expression)
        {
            return _teltatro.Eval(expression);
        }

        /// <summary>
        /// TeltaTro Professional Application name.
        /// </summary>
        public string Name
        {
            get { return _teltatro.Name; }
        }

        /// <summary>
        /// TeltaTro Professional Application full name.
        /// </summary>
        public string FullName
        {
            get { return _teltatro.FullName; }
        }

        /// <summary>
        /// TeltaTro Professional Application version.
        /// </summary>
        public string Version
        {
            get { return _teltatro.Version; }
        }

        /// <summary>
        /// The last error code that happened in the TeltaTro Sever.
        /// </summary>
        public int LastErrorCode
        {
            get { return _teltatro.LastErrorCode; }
        }

        /// <summary>
        /// Message describing the last error that happened in the TeltaTro Sever.
        /// </summary>
        public string LastErrorMessage
        {
            get { return _teltatro.LastErrorMessage; }
        }

        /// <summary>
        /// Registers the dock window hwnd with TeltaTro.
        /// </summary>
        /// <param name="hwnd">Window handle to register</param>
        /// <returns>A DockWindow object representing the registered dock window</returns>
        public DockWindow RegisterDockWindow(IntPtr hwnd)
        {
            // The current AppDomain id is passed so the host can tie the window to the add-in
            // domain that owns it.
            return _teltatro.RegisterDockWindow(hwnd, AppDomain.CurrentDomain.Id);
        }

        /// <summary>
        /// Unregisters the dock window.
        /// </summary>
        /// <param name="dockWindow">DockWindow object representing the dock window to unregister</param>
        public void UnregisterDockWindow(DockWindow dockWindow)
        {
            _teltatro.UnregisterDockWindow(dockWindow);
        }

        #endregion
        #region Events

        /// <summary>
        /// The window contents of the specified window in the specified application have changed
        /// </summary>
        public event WindowContentsChangedEventHandler WindowContentsChanged
        {
            add
            {
                _windowContentsChangedEventStore += value;
                // Every add refreshes the host's event mask, including the first add, which also
                // creates and registers the callback object.
                OnEventSubscribe();
            }
            remove
            {
                _windowContentsChangedEventStore -= value;
                // Runs after the handler is removed so the recomputed mask no longer counts it;
                // when nothing is left, the callback is unregistered.
                OnEventUnsubscribe();
            }
        }

        /// <summary>
        /// The TeltaTro MapBasic StatusBar has been changed.
        /// </summary>
        public event StatusBarTextChangedEventHandler StatusBarTextChanged
        {
            add
            {
                _statusBarTextChangedEventStore += value;
                OnEventSubscribe();
            }
            remove
            {
                _statusBarTextChangedEventStore -= value;
                OnEventUnsubscribe();
            }
        }

        /// <summary>
        /// A menu item has been clicked.
        /// </summary>
        public event MenuItemClickEventHandler MenuItemClick
        {
            add
            {
                _menuItemClickEventStore += value;
                OnEventSubscribe();
            }
            remove
            {
                _menuItemClickEventStore -= value;
                OnEventUnsubscribe();
            }
        }

        /// <summary>
        /// Called from the COM callback; a missing subscriber is a no-op, not an error.
        /// </summary>
        internal void OnMenuItemClick(uint id)
        {
            if (null != _menuItemClickEventStore)
            {
                _menuItemClickEventStore(this, new MenuItemClickEventArgs(id));
            }
        }

        internal void OnStatusBarTextChanged(string text)
        {
            if (null != _statusBarTextChangedEventStore)
            {
                _statusBarTextChangedEventStore(this, new StatusBarTextChangedEventArgs(text));
            }
        }

        internal void OnWindowContentsChanged(uint id)
        {
            if (null != _windowContentsChangedEventStore)
            {
                _windowContentsChangedEventStore(this, new WindowContentsChangedEventArgs(id));
            }
        }

        /// <summary>
        /// The callback is created and registered once, then the mask is updated on every call.
        /// Order matters: SetCallbackEvents needs the IDispatch pointer made just above.
        /// </summary>
        private void OnEventSubscribe()
        {
            if (null == _teltatroCallback)
            {
                _teltatroCallback = new TeltaTroCallBack { TeltaTroApplication = this };
                // The IDispatch pointer is kept so the same pointer can be passed to later
                // SetCallbackEvents and UnregisterCallback calls.
                _teltatroCallbackIDisp = Marshal.GetIDispatchForObjectInContext(_teltatroCallback);
                _teltatro.RegisterCallback(_teltatroCallbackIDisp);
            }

            _teltatro.SetCallbackEvents(_teltatroCallbackIDisp, (int)GetCallbackEvents());
        }

        /// <summary>
        /// Removing a handler that was never added still reaches this method; with no callback
        /// registered, the pointer passed to the host is whatever was stored last, or zero.
        /// </summary>
        private void OnEventUnsubscribe()
        {
            CallbackEvents callbackEvents = GetCallbackEvents();
            if (callbackEvents == CallbackEvents.None)
            {
                _teltatro.UnregisterCallback(_teltatroCallbackIDisp);
                // Setting the field to null lets the next subscription create and register a new
                // callback object.
                _teltatroCallback = null;
            }
            else
            {
                _teltatro.SetCallbackEvents(_teltatroCallbackIDisp, (int)callbackEvents);
            }
        }

        /// <summary>
        /// The flags are rebuilt from which delegate stores are non-null, so the mask always
        /// matches the current subscribers.
        /// </summary>
        private CallbackEvents GetCallbackEvents()
        {
            CallbackEvents callbackEvents = CallbackEvents.None;

            if (null != _menuItemClickEventStore)
                callbackEvents |= CallbackEvents.MenuItem;

            if (null != _windowContentsChangedEventStore)
                callbackEvents |= CallbackEvents.WindowChanged;

            if (null != _statusBarTextChangedEventStore)
                callbackEvents |= CallbackEvents.SetStatusText;

            return callbackEvents;
        }

        #endregion
    }
}
