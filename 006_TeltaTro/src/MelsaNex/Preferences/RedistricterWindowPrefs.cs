/*
 * Holds redistricter window preferences in three fields whose defaults the constructor sets,
 * exposed through properties tagged with ProPreferenceAttribute numbers 1 to 3.
 */
using System;
using System.Runtime.InteropServices;
namespace TeltaTro.MelsaNex.Preferences
{
    public class RedistricterWindowPrefs
    {
        #region Members

        private bool _showRibbonInFloatingMode;
        private string _floatingModeRibbonTabs;
        private string _newWindowState;

        #endregion

        #region Constructor

        public RedistricterWindowPrefs()
        {
            _showRibbonInFloatingMode = true;
            _floatingModeRibbonTabs = "TabTable;TabMap";
            _newWindowState = "Document";
        }

        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public bool ShowRibbonInFloatingMode
        {
            // Marshalling as U1 passes the bool to unmanaged code as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showRibbonInFloatingMode; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showRibbonInFloatingMode = value; }
        }

        [ProPreferenceAttribute(2)]
        public string FloatingModeRibbonTabs
        {
            get { return _floatingModeRibbonTabs; }
            // Null, empty or whitespace-only values are ignored, so the tab list keeps its prior
            // value, which starts as the two-entry default.
            set { if (!String.IsNullOrWhiteSpace(value)) _floatingModeRibbonTabs = value; }
        }

        [ProPreferenceAttribute(3)]
        public string NewWindowState
        {
            get { return _newWindowState; }
            // This setter uses the same guard as the tab list, so a blank state never replaces the
            // current one.
            set { if (!String.IsNullOrWhiteSpace(value)) _newWindowState = value; }
        }

        #endregion
    }
}
