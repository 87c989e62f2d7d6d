/*
 * Wraps a host dock window in an object that can be used across application domains. Each member
 * forwards to the wrapped IDockWindow, then reads its LastErrorCode and turns a recognized code
 * into a typed exception. Getters read the value before checking, so an error set by the read
 * itself throws instead of returning the value. Instances are built only inside this assembly, by
 * TeltaTroApplicationProxy.RegisterDockWindow, which keeps them in a list until
 * UnregisterDockWindow.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Security.Permissions;

    public class DockWindow : MarshalByRefObject
    {
        /// <summary>
        /// The host object is stored as given; no call is made here, so no error check is needed.
        /// </summary>
        internal DockWindow(IDockWindow dockWindow)
        {
            _internalDockWindow = dockWindow;
        }

        /// <summary>
        /// Reads the id without an error check, so CheckForErrors can use it while building an
        /// exception without calling itself again.
        /// </summary>
        public int id
        {
            get { return _internalDockWindow.id; }
        }

        public string Title
        {
            get
            {
                string retval = _internalDockWindow.Title;
                CheckForErrors();
                return retval;
            }
            set
            {
                _internalDockWindow.Title = value;
                CheckForErrors();
            }
        }

        public bool Pinned
        {
            get
            {
                bool retval = _internalDockWindow.Pinned;
                CheckForErrors();
                return retval;
            }
        }

        public void Pin()
        {
            _internalDockWindow.Pin();
            CheckForErrors();
        }

        public void Close()
        {
            _internalDockWindow.Close();
            CheckForErrors();
        }

        public bool Closed
        {
            get
            {
                bool retval = _internalDockWindow.Closed;
                CheckForErrors();
                return retval;
            }
        }

        public bool Floating
        {
            get
            {
                bool retval = _internalDockWindow.Floating;
                CheckForErrors();
                return retval;
            }
        }

        public void Activate()
        {
            _internalDockWindow.Activate();
            CheckForErrors();
        }

        public bool Active
        {
            get
            {
                bool retval = _internalDockWindow.Active;
                CheckForErrors();
                return retval;
            }
        }

        public void Dock(DockPosition dockPosition, int cx, int cy)
        {
            _internalDockWindow.Dock(dockPosition, cx, cy);
            CheckForErrors();
        }

        public void Float(int left, int top, int right, int bottom)
        {
            _internalDockWindow.Float(left, top, right, bottom);
            CheckForErrors();
        }

        public DockPosition DockPosition
        {
            get
            {
                DockPosition retval = _internalDockWindow.DockPosition;
                CheckForErrors();
                return retval;
            }
        }

        public int DockSizeCX
        {
            get
            {
                int retval = _internalDockWindow.DockSizeCX;
                CheckForErrors();
                return retval;
            }
        }

        public int DockSizeCY
        {
            get
            {
                int retval = _internalDockWindow.DockSizeCY;
                CheckForErrors();
                return retval;
            }
        }

        /// <summary>
        /// The caller's incoming values are not read; the host writes all four through out
        /// parameters, and they stay overwritten even if CheckForErrors then throws.
        /// </summary>
        public void FloatSize(ref int left, ref int top, ref int right, ref int bottom)
        {
            _internalDockWindow.FloatSize(out left, out top, out right, out bottom);
            CheckForErrors();

        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so a reference held in another
        /// application domain is not disconnected by a lease timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The wrapped host object; TeltaTroApplicationProxy.UnregisterDockWindow reads it to hand
        /// the raw window back to the host.
        /// </summary>
        internal IDockWindow _internalDockWindow { get; private set; }

        /// <summary>
        /// Maps the host's last error code to an exception; any code not listed, zero included,
        /// returns normally and the caller goes on. Two of the exceptions carry the window id.
        /// </summary>
        private void CheckForErrors()
        {
            switch (_internalDockWindow.LastErrorCode)
            {
                case 1724:
                    throw new MiDockSystemCreateWindowException(id);

                case 1723:
                    throw new MiDockSystemInitializationException();

                case 1721:
                    throw new MiDockSystemInvalidWindowException(id);

                case 1722:
                    throw new MiDockSystemNotInitializedException();

                case 1725:
                    throw new MiDockSystemUnknownException();
            }
        }
    }

    #region TeltaTroProException classes

    /// <summary>
    /// Thrown by CheckForErrors for its matching code, with the window's id kept in Id.
    /// </summary>
    public class MiDockSystemInvalidWindowException : ApplicationException
    {
        public MiDockSystemInvalidWindowException(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }

    public class MiDockSystemNotInitializedException : ApplicationException
    {
        public MiDockSystemNotInitializedException() { }
    }

    public class MiDockSystemInitializationException : ApplicationException
    {
        public MiDockSystemInitializationException() { }
    }

    /// <summary>
    /// Thrown by CheckForErrors for its matching code, with the window's id kept in Id.
    /// </summary>
    public class MiDockSystemCreateWindowException : ApplicationException
    {
        public MiDockSystemCreateWindowException(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }

    public class MiDockSystemUnknownException : ApplicationException
    {
        public MiDockSystemUnknownException() { }
    }
    #endregion
}
