/*
 * Reports a layout window event with its window ID and a scale value, both fixed at construction.
 */
using System;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex
{
    public class LayoutEventArgs : EventArgs
    {
        private long _windowID;
        private double _scale;

        public LayoutEventArgs(long windowID, double scale)
        {
            _windowID = windowID;
            _scale = scale;
        }

        public long WindowID
        {
            get
            {
                return (_windowID);
            }
        }

        /// <summary>
        /// Converted through InteropUtility on each read rather than cached, unlike
        /// MapDrawEventArgs, which computes it once in its constructor.
        /// </summary>
        public int MapBasicWindowID
        {
            get
            {
                return InteropUtility.MapBasicWindowIDFromWindow(_windowID);
            }
        }

        public double Scale
        {
            get
            {
                return _scale;
            }
        }
    }

}
