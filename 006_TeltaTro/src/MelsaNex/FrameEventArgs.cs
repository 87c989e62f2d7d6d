/*
 * Holds the details of a layout frame event: the window ID, frame index, layout page index, unique
 * frame ID string and event type. The constructor sets them all once, and they are exposed
 * read-only.
 */
using System;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex
{
    public class FrameEventArgs : EventArgs
    {
        private long _windowID;
        private int _frameIndex;
        private int _layoutPageIndex;
        private string _uniqueFrameId;
        private LayoutFrameEventType _eventType;

        public FrameEventArgs(long windowID, int frameIndex, int layoutPageIndex, string uniqueFrameId, LayoutFrameEventType eventType)
        {
            _windowID = windowID;
            _frameIndex = frameIndex;
            _layoutPageIndex = layoutPageIndex;
            _uniqueFrameId = uniqueFrameId;
            _eventType = eventType;
        }

        public long WindowID
        {
            get
            {
                return (_windowID);
            }
        }

        /// <summary>
        /// Not stored: every read passes the stored window ID to
        /// InteropUtility.MapBasicWindowIDFromWindow, so the result reflects that conversion at the
        /// moment of the call.
        /// </summary>
        public int MapBasicWindowID
        {
            get
            {
                return InteropUtility.MapBasicWindowIDFromWindow(_windowID);
            }
        }

        public int FrameIndex
        {
            get
            {
                return _frameIndex;
            }
        }

        public int LayoutPageIndex
        {
            get
            {
                return _layoutPageIndex;
            }
        }

        public string UniqueFrameId
        {
            get
            {
                return _uniqueFrameId;
            }
        }

        public LayoutFrameEventType EventType
        {
            get
            {
                return _eventType;
            }
        }
    } // class

} // namespace
