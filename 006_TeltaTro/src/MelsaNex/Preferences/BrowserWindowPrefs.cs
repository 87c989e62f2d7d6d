/*
 * Holds browser window preferences in three fields with fixed defaults, each exposed by a property
 * tagged with a ProPreferenceAttribute number from 1 to 3. The bool property is marshalled as a
 * single byte. The two string setters keep the old value when handed null, empty or
 * whitespace-only text.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion


namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Summary description for BrowserWindowPrefs.
    /// </summary>
    public class BrowserWindowPrefs
    {
        #region Members

        private bool _showRibbonInFloatingMode;
        private string _floatingModeRibbonTabs;
        private string _newWindowState;

        #endregion

        #region Constructor

        public BrowserWindowPrefs()
        {
            _showRibbonInFloatingMode = true;
            _floatingModeRibbonTabs = "TabTable";
            // Both string fields start non-empty, and the guarded setters stop them from ever
            // becoming blank afterwards.
            _newWindowState = "Document";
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
            set { if (!String.IsNullOrWhiteSpace(value)) _floatingModeRibbonTabs = value; }
        }

        [ProPreferenceAttribute(3)]
        public string NewWindowState
        {
            get { return _newWindowState; }
            set { if (!String.IsNullOrWhiteSpace(value)) _newWindowState = value; }
        }

        #endregion 
    }
}
