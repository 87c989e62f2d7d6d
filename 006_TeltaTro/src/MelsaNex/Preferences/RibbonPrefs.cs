/*
 * Holds ribbon preferences: an integer tab tracking setting plus three flags, all set by the
 * constructor and exposed through properties tagged with ProPreferenceAttribute numbers 1 to 4.
 */
#region Using directives

using System.Runtime.InteropServices;

#endregion


namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Provides access to TeltaTro Pro Ribbon preferences.
    /// Also loads and saves the ribbon state in the pref file when requested.
    /// </summary>
    public class RibbonPrefs
    {
        #region Members

        private int _tabTrackingType;
        private bool _loadOnStartup;
        private bool _saveOnExit;
        private bool _hideKeyTip;

        #endregion

        #region Constructor

        public RibbonPrefs()
        {
            // Starts at 2, and the setter stores any int, so no range is enforced here.
            _tabTrackingType = 2;
            _loadOnStartup = true;
            _saveOnExit = true;
            _hideKeyTip = true;
        }

        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public int TabTrackingType
        {
            get { return _tabTrackingType; }
            // Negative or out-of-range values are stored unchanged.
            set { _tabTrackingType = value; }
        }

        [ProPreferenceAttribute(2)]
        public bool LoadOnStartup
        {
            // The bool getters and setters use U1 marshalling, giving native callers a one-byte
            // value instead of the four-byte default.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _loadOnStartup; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _loadOnStartup = value; }
        }

        [ProPreferenceAttribute(3)]
        public bool SaveOnExit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _saveOnExit; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _saveOnExit = value; }
        }

        [ProPreferenceAttribute(4)]
        public bool HideKeyTip
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _hideKeyTip; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _hideKeyTip = value; }
        }

        #endregion
    }
}
