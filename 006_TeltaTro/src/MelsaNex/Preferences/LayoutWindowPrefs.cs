/*
 * Keeps layout window preferences in five fields whose defaults the constructor sets, each exposed
 * through a property tagged with a ProPreferenceAttribute number from 1 to 5. Bool accessors
 * marshal as one byte for unmanaged callers, and the string setters drop null, empty or
 * whitespace-only input.
 */
using System;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Summary description for LayoutWindowPrefs.
    /// </summary>
    public class LayoutWindowPrefs
    {
        #region Members

        private bool _showRibbonInFloatingMode;
        private bool _bEnableSingleClickDeactivation;
        private bool _enableThumbnailsInMapServer;

        private string _floatingModeRibbonTabs;
        private string _newWindowState;

        #endregion

        #region Constructor

        public LayoutWindowPrefs()
        {
            _showRibbonInFloatingMode = true;
            // The default is a semicolon-separated list of four tab names; assigning "" or "  " to
            // FloatingModeRibbonTabs later leaves this list in place.
            _floatingModeRibbonTabs = "TabTable;TabMap;TabSpatial;TabLayout";
            _bEnableSingleClickDeactivation = true;
            _newWindowState = "Document";
            _enableThumbnailsInMapServer = false;
        }

        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public bool ShowRibbonInFloatingMode
        {
            // The U1 attribute makes the bool cross to native code as one byte, 0 or 1, rather
            // than the four-byte default.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showRibbonInFloatingMode; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showRibbonInFloatingMode = value; }
        }

        [ProPreferenceAttribute(2)]
        public string FloatingModeRibbonTabs
        {
            get { return _floatingModeRibbonTabs; }
            set { if (!String.IsNullOrWhiteSpace(value)) _floatingModeRibbonTabs = value; }
        }

        /// <summary>
        /// Sets up Map Layout Pan/Map-Window Zoom when single clicking dragging over a map window
        /// in layout window
        /// </summary>
        [ProPreferenceAttribute(3)]
        public bool EnableSingleClickDeactivation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _bEnableSingleClickDeactivation; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _bEnableSingleClickDeactivation = value; }
        }

        [ProPreferenceAttribute(4)]
        public string NewWindowState
        {
            get { return _newWindowState; }
            set { if (!String.IsNullOrWhiteSpace(value)) _newWindowState = value; }
        }

        /// <summary>
        /// Only this flag starts false; the other two bools default to true.
        /// </summary>
        [ProPreferenceAttribute(5)]
        public bool EnableThumbnailsInMapServer
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _enableThumbnailsInMapServer; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _enableThumbnailsInMapServer = value; }
        }
        #endregion
    }
}
