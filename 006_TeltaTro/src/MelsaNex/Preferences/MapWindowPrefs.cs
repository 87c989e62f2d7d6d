/*
 * Stores map window preferences: ribbon and window-state settings, time slider placement flags,
 * the UseOldCsysDlg flag and two string lists, all given defaults in the constructor. Each
 * property carries a ProPreferenceAttribute number from 1 to 9, in declaration order. Bool
 * accessors are marshalled as single bytes. The two string setters ignore blank input, and the
 * list properties hand out and accept list references directly.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Summary description for MapWindowPrefs.
    /// </summary>
    public class MapWindowPrefs
    {
        #region Members

        private bool _showRibbonInFloatingMode;
        private bool _mapTimeSliderPinned;
        private bool _mapTimeSliderPoppedOut;
        private bool _mapTimeSliderDockBottom;
        private bool _useOldCsysDlg;

        private string _floatingModeRibbonTabs;
        private string _newWindowState;

        /// <summary>
        /// The lists are exposed by reference, so a caller that adds to the list returned by
        /// FavoriteProj or RecentProj changes the stored preference without calling a setter.
        /// </summary>
        private List<string> _listFavProj;
        private List<string> _listRecProj;

        #endregion

        #region Constructor

        public MapWindowPrefs()
        {
            _showRibbonInFloatingMode = true;
            _floatingModeRibbonTabs = "TabTable;TabMap;TabSpatial";
            _newWindowState = "Document";
            _mapTimeSliderDockBottom = true;
            _mapTimeSliderPinned = false;
            _mapTimeSliderPoppedOut = true;
            _useOldCsysDlg = false;
            // Both lists start empty, not null, so readers can enumerate them straight away unless
            // a setter later assigns null.
            _listFavProj = new List<string>();
            _listRecProj = new List<string>();
        }
        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public bool ShowRibbonInFloatingMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showRibbonInFloatingMode; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showRibbonInFloatingMode = value; }
        }

        [ProPreferenceAttribute(2)]
        public string FloatingModeRibbonTabs
        {
            get { return _floatingModeRibbonTabs; }
            // A whitespace-only value such as " " is skipped, so the previous tab list stays; at
            // first that list holds three names.
            set { if (!string.IsNullOrWhiteSpace(value)) _floatingModeRibbonTabs = value; }
        }

        [ProPreferenceAttribute(3)]
        public string NewWindowState
        {
            get { return _newWindowState; }
            set { if (!string.IsNullOrWhiteSpace(value)) _newWindowState = value; }
        }

        [ProPreferenceAttribute(4)]
        public bool MapTimeSliderPinned
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _mapTimeSliderPinned; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _mapTimeSliderPinned = value; }
        }

        [ProPreferenceAttribute(5)]
        public bool MapTimeSliderPoppedOut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _mapTimeSliderPoppedOut; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _mapTimeSliderPoppedOut = value; }
        }

        [ProPreferenceAttribute(6)]
        public bool MapTimeSliderDockBottom
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _mapTimeSliderDockBottom; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _mapTimeSliderDockBottom = value; }
        }

        [ProPreferenceAttribute(7)]
        public List<string> FavoriteProj
        {
            get { return _listFavProj; }
            // Unlike the string setters above, this setter has no null check. The stored list is
            // whatever object is passed, and it stays shared with the caller.
            set { _listFavProj = value; }
        }

        [ProPreferenceAttribute(8)]
        public List<string> RecentProj
        {
            get { return _listRecProj; }
            set { _listRecProj = value; }
        }

        [ProPreferenceAttribute(9)]
        public bool UseOldCsysDlg
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _useOldCsysDlg; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _useOldCsysDlg = value; }
        }
        #endregion
    }
}
