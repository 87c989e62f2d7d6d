/*
 * Collects workspace explorer preferences: which sections show, their remembered heights,
 * tool-window and task-list display options, MapBasic editing behaviour and the syntax editor
 * font. The constructor assigns every field a default. Each public property wraps one field and
 * carries a ProPreferenceAttribute number, running from 1 to 21 in declaration order. Bool
 * accessors are marshalled as single bytes, and the string and int setters store whatever they are
 * given, with no blank or range checks.
 */
#region Using directives

using System.Runtime.InteropServices;

#endregion


namespace TeltaTro.MelsaNex.Preferences
{
    public class WorkspaceExplorerPrefs
    {
        #region Members

        /// <summary>
        /// These are the visibility flags for the four explorer sections; only connections start
        /// hidden.
        /// </summary>
        private bool _showMaps;
        private bool _showTables;
        private bool _showWindows;
        private bool _showConnections;

        /// <summary>
        /// Section heights are strings, which lets them hold the non-numeric default "Auto".
        /// </summary>
        private bool _rememberSectionHeights;
        private string _mapsHeight;
        private string _tablesHeight;
        private string _windowsHeight;
        private string _connectionsHeight;

        private bool _showToolWindows;

        private bool _mapBasicOldCtrlKeyBehavior;
        private bool _mapBasicSyntaxHighlight;

        private bool _showTaskCompleteNotification;
        /// <summary>
        /// Task sort direction and column are plain ints; both default to 1 and no range is
        /// enforced.
        /// </summary>
        private int _taskSortDirection;
        private int _taskSortColumn;
        private bool _showTaskId;
        private bool _showTaskWindow;

        /// <summary>
        /// These are the syntax editor font settings, exposed under the MapBasic Editor Preferences
        /// region as properties 18 to 21.
        /// </summary>
        private string _syntaxEditorFontFamily;
        private int _syntaxEditorFontSize;
        private bool _syntaxEditorItalic;
        private bool _syntaxEditorBold;

        #endregion

        #region Constructor

        /// <summary>
        /// No argument is needed, because a fresh instance already holds a complete set of defaults
        /// that the setters can then overwrite one by one.
        /// </summary>
        public WorkspaceExplorerPrefs()
        {
            _showMaps = true;
            _showTables = true;
            _showWindows = true;
            _showConnections = false;

            _rememberSectionHeights = true;
            // In this chained assignment the rightmost assignment runs first and its result flows
            // left, so all four heights become "Auto". Each can later be changed on its own, since
            // strings are replaced, not mutated.
            _mapsHeight = _tablesHeight = _windowsHeight = _connectionsHeight = "Auto";

            _showToolWindows = false;

            _mapBasicOldCtrlKeyBehavior = true;
            _showTaskCompleteNotification = true;
            _taskSortDirection = 1;
            _taskSortColumn = 1;
            _showTaskId = true;
            _showTaskWindow = true;

            _mapBasicSyntaxHighlight = true;
            _syntaxEditorFontFamily = "Tahoma";
            _syntaxEditorFontSize = 12;
            _syntaxEditorItalic = false;
            _syntaxEditorBold = false;
        }

        #endregion

        #region Public Properties

        [ProPreferenceAttribute(1)]
        public bool ShowMaps
        {
            // U1 marshalling sends each bool to unmanaged code as one byte, 0 or 1, instead of the
            // four-byte default.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showMaps; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showMaps = value; }
        }

        [ProPreferenceAttribute(2)]
        public bool ShowTables
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showTables; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showTables = value; }
        }

        [ProPreferenceAttribute(3)]
        public bool ShowWindows
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showWindows; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showWindows = value; }
        }

        [ProPreferenceAttribute(4)]
        public bool ShowConnections
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showConnections; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showConnections = value; }
        }

        [ProPreferenceAttribute(5)]
        public bool RememberSectionHeights
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _rememberSectionHeights; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _rememberSectionHeights = value; }
        }

        /// <summary>
        /// Heights are numbered 6 to 9 in the order maps, tables, windows, connections, matching
        /// the visibility flags 1 to 4.
        /// </summary>
        [ProPreferenceAttribute(6)]
        public string MapsHeight
        {
            get { return _mapsHeight; }
            // Unlike the window preference classes' string setters, this one has no blank check,
            // so null or "" replaces the height; the same holds for the other three heights.
            set { _mapsHeight = value; }
        }

        [ProPreferenceAttribute(7)]
        public string TablesHeight
        {
            get { return _tablesHeight; }
            set { _tablesHeight = value; }
        }

        [ProPreferenceAttribute(8)]
        public string WindowsHeight
        {
            get { return _windowsHeight; }
            set { _windowsHeight = value; }
        }

        [ProPreferenceAttribute(9)]
        public string ConnectionsHeight
        {
            get { return _connectionsHeight; }
            set { _connectionsHeight = value; }
        }

        [ProPreferenceAttribute(10)]
        public bool ShowToolWindows
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showToolWindows; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showToolWindows = value; }
        }

        [ProPreferenceAttribute(11)]
        public bool MapBasicOldCtrlKeyBehavior
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _mapBasicOldCtrlKeyBehavior; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _mapBasicOldCtrlKeyBehavior = value; }
        }

        /// <summary>
        /// Property 12 sits in the general region even though the constructor sets its default
        /// beside the editor font defaults.
        /// </summary>
        [ProPreferenceAttribute(12)]
        public bool MapBasicSyntaxHighlight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _mapBasicSyntaxHighlight; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _mapBasicSyntaxHighlight = value; }
        }

        [ProPreferenceAttribute(13)]
        public bool ShowTaskCompleteNotification
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showTaskCompleteNotification; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showTaskCompleteNotification = value; }
        }

        [ProPreferenceAttribute(14)]
        public int TaskSortDirection
        {
            get { return _taskSortDirection; }
            // Any int is stored, including 0 or negatives; the default is 1.
            set { _taskSortDirection = value; }
        }

        [ProPreferenceAttribute(15)]
        public int TaskSortColumn
        {
            get { return _taskSortColumn; }
            set { _taskSortColumn = value; }
        }

        [ProPreferenceAttribute(16)]
        public bool ShowTaskId
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showTaskId; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showTaskId = value; }
        }

        [ProPreferenceAttribute(17)]
        public bool ShowTaskWindow
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showTaskWindow; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showTaskWindow = value; }
        }

        #region MapBasic Editor Preferences

        [ProPreferenceAttribute(18)]
        public string SyntaxEditorFontFamily
        {
            get { return _syntaxEditorFontFamily; }
            // The value is stored as given, so a null or empty family name replaces "Tahoma".
            set { _syntaxEditorFontFamily = value; }
        }

        [ProPreferenceAttribute(19)]
        public int SyntaxEditorFontSize
        {
            get { return _syntaxEditorFontSize; }
            // Font size is an int with a default of 12, and values such as 0 or negatives are
            // accepted.
            set { _syntaxEditorFontSize = value; }
        }

        [ProPreferenceAttribute(20)]
        public bool SyntaxEditorItalic
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _syntaxEditorItalic; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _syntaxEditorItalic = value; }
        }

        [ProPreferenceAttribute(21)]
        public bool SyntaxEditorBold
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _syntaxEditorBold; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _syntaxEditorBold = value; }
        }
        #endregion

        #endregion
    }
}
