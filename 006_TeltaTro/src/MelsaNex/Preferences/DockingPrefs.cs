#region Using directives

using System.Runtime.InteropServices;

#endregion


namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Provides access to TeltaTro Pro Docking preferences.
    /// Also loads and saves the layout state in the pref file when requested.
    /// </summary>
    public class DockingPrefs
    {
        #region Members
        private bool _loadOnStartup;
        private bool _saveOnExit;
        #endregion

        #region Constructor
        /// <summary>
        /// Both layout settings default to true, so a new instance loads the saved layout at
        /// startup and saves it on exit.
        /// </summary>
        public DockingPrefs()
        {
            _loadOnStartup = true;
            _saveOnExit = true;
        }
        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public bool LoadOnStartup
        {
            // Marshalled as a one-byte bool, matching the other preference classes.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _loadOnStartup; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _loadOnStartup = value; }
        }

        [ProPreferenceAttribute(2)]
        public bool SaveOnExit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _saveOnExit; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _saveOnExit = value; }
        }

        #endregion
    }
}
