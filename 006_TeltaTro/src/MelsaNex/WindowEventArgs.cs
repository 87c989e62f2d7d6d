/*
 * Wraps a window ID for window events. The stored ID is returned as-is, and MapBasicWindowID
 * converts it through InteropUtility on each read rather than caching the result.
 */
using System;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex
{
    public class WindowEventArgs : EventArgs
    {
        private long _windowID;

        public WindowEventArgs(long WindowID)
        {
            _windowID = WindowID;
        }

        public long WindowID
        {
            get
            {
                return (_windowID);
            }
        }

        public int MapBasicWindowID
        {
            get
            {
                return InteropUtility.MapBasicWindowIDFromWindow(_windowID);
            }
        }
    } // class

} // namespace
