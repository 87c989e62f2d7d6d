/*
 * Holds the host application's COM object in an object that code in another application domain can
 * call. Each member forwards straight to ITeltaTro3, with no error check of its own. It also keeps
 * a reference to each DockWindow it creates, from RegisterDockWindow until UnregisterDockWindow.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    internal class TeltaTroApplicationProxy : MarshalByRefObject
    {
        private readonly ITeltaTro3 _teltatro;
        private readonly List<DockWindow> _dockWindows;

        public TeltaTroApplicationProxy(IntPtr idisp)
        {
            // The raw IDispatch is wrapped in a runtime callable wrapper; the cast fails if the
            // object does not implement ITeltaTro3.
            _teltatro = (ITeltaTro3)Marshal.GetObjectForIUnknown(idisp);
            _dockWindows = new List<DockWindow>();
        }

        /// <summary>
        /// Releases this wrapper's COM reference; calls made through _teltatro after this fail.
        /// </summary>
        public void Dispose()
        {
            // Releases this wrapper's reference to the host object; any later call through _teltatro
            // will fail.
            Marshal.ReleaseComObject(_teltatro);
        }

        public void Do(string command)
        {
            _teltatro.Do(command);
        }

        public string Eval(string expression)
        {
            return _teltatro.Eval(expression);
        }

        public string Name
        {
            get { return _teltatro.Name; }
        }

        public string FullName
        {
            get { return _teltatro.FullName; }
        }

        public string Version
        {
            get { return _teltatro.Version; }
        }

        public int LastErrorCode
        {
            get { return _teltatro.LastErrorCode; }
        }

        public string LastErrorMessage
        {
            get { return _teltatro.LastErrorMessage; }
        }

        /// <summary>
        /// The host's result is cast to IDockWindow, which throws InvalidCastException if the
        /// object does not implement it. The handle is narrowed with ToInt32, which on a 64-bit
        /// process throws OverflowException for a value outside the Int32 range.
        /// </summary>
        public DockWindow RegisterDockWindow(IntPtr hwnd, int domainId)
        {
            IDockWindow dockWindow = (IDockWindow)_teltatro.RegisterDockWindow(hwnd.ToInt32(), domainId);
            DockWindow dw = new DockWindow(dockWindow);
            _dockWindows.Add(dw);
            return dw;
        }

        /// <summary>
        /// Remove compares by reference and does nothing if the wrapper is not in the list; the
        /// host is asked to unregister the window either way.
        /// </summary>
        public void UnregisterDockWindow(DockWindow dockWindow)
        {
            _dockWindows.Remove(dockWindow);
            IDockWindow internalDockWindow = dockWindow._internalDockWindow;
            _teltatro.UnregisterDockWindow(internalDockWindow);
        }

        /// <summary>
        /// The lease never expires, so callers in other domains keep a working reference.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The pointer is the IDispatch of a TeltaTroCallBack made by TeltaTroApplication;
        /// SetCallbackEvents then picks which kinds of event the host delivers to it.
        /// </summary>
        public void RegisterCallback(IntPtr callbackobject)
        {
            _teltatro.RegisterCallback(callbackobject);
        }

        public void SetCallbackEvents(IntPtr callbackobject, int eventFlags)
        {
            _teltatro.SetCallbackEvents(callbackobject, eventFlags);
        }

        public void UnregisterCallback(IntPtr callbackobject)
        {
            _teltatro.UnregisterCallback(callbackobject);
        }
    }
}
