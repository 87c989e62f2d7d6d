/*
 * Holds the program's preferences as one static object per section and moves them between those
 * objects and an XML preferences file. The static constructor builds each section object with its
 * own defaults. Load opens the file through XmlPrefReaderWriter and overwrites section properties
 * one path at a time, inside try groups, so a missing or malformed value leaves the rest of its
 * group at their current values. Save writes the current values back under the same paths. As
 * values are read, some are pushed to Module1, and at the end the workspace section is handed to
 * the session preferences object; callers reach every section through static get-only accessors.
 */
using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Preferences in TeltaTro Pro are grouped based on sections.
	///	Each section may contain more than one preferences
    /// section>
	///		pref#1: Load on startup
    /// section>
	///		pref#2: Save window state on exit
    /// section>
    ///		pref#3: Tab Tracking Type
	/// 
	/// Each section is an object in this class.
	/// Each preference is a property in the object.
	/// also, each preference is identified by a path.
    /// e.g. Ribbon\\LoadOnStartup
	/// 
	/// Refer to each section below for the complete list
	/// of preferences and their defaults.
    /// </summary>
	public class ProPrefs
	{
        /// <summary>
        /// String constants for various paths.
        /// </summary>        
        public static string PREFPATH_LC_SHOW_TOOLTIPS = @"LayerControl\ShowToolTips";
        /// <summary>
        /// Load and Save both look up each value through these path fields, so editing a path here
        /// moves the value to a new key for reading and writing alike. A file written under the old
        /// key would then not be found, and the value would keep its default. The fields are static
        /// but not readonly, so an assignment elsewhere at run time changes the key both methods
        /// use.
        /// </summary>
        public static string PREFPATH_LC_HIDE_INACTIVE = @"LayerControl\HideInactiveMaps";
        public static string PREFPATH_LC_COLLAPSE_INACTIVE = @"LayerControl\CollapseInactiveMaps";
        public static string PREFPATH_LC_CONFIRM_LAYER_REMOVAL = @"LayerControl\ConfirmLayerRemoval";
        public static string PREFPATH_LC_SHOW_LAYER_TYPE_ICONS = @"LayerControl\ShowLayerTypeIcons";
        public static string PREFPATH_LC_SHOW_FRIENDLY_NAMES = @"LayerControl\ShowFriendlyNames";
        public static string PREFPATH_LC_READ_FRIENDLYNAMES_FROM_TABFILE = @"LayerControl\ReadFriendlyNamesFromTabFile";
        public static string PREFPATH_LC_VISIBILITY = @"LayerControl\LCVisible";

        /// <summary>
        /// The sorting type is parsed with Int32.Parse, so it must be a whole number in the file.
        /// The two flags under this prefix are parsed as Boolean.
        /// </summary>
        public static string PREFPATH_TLV_SORTING_TYPE = @"TableControl\SortingType";
        public static string PREFPATH_TLV_ISGROUPED = @"TableControl\IsGrouped";
        public static string PREFPATH_TLV_VISIBILITY = @"TableControl\TLVisible";

        /// <summary>
        /// These two flags are loaded in a try group of their own, so a bad value here does not
        /// affect any other section.
        /// </summary>
        public static string PREFPATH_BG_VISIBILITY = @"BingGeocodeControl\BGVisible";
        public static string PREFPATH_BG_ZOOMTOBESTVIEW = @"BingGeocodeControl\ZoomToBestView";

        /// <summary>
        /// The default URL is stored as a raw string. The three time-outs are parsed as Int32, and
        /// the last two are Boolean flags.
        /// </summary>
        public static string PREFPATH_MIMGR_DEFAULTURL = @"LibraryService\DefaultURL";
        public static string PREFPATH_MIMGR_AUTHTIMEOUT = @"LibraryService\AuthTimeOut";
        public static string PREFPATH_MIMGR_GETCAPTIMEOUT = @"LibraryService\GetCapTimeOut";
        public static string PREFPATH_MIMGR_REQUESTTIMEOUT = @"LibraryService\RequestTimeOut";
        public static string PREFPATH_MIMGR_ADDTOLIB_VIEWMETADATA = @"LibraryService\ViewMetadataOfManagedTable";
        public static string PREFPATH_MIMGR_ADDTOLIB_OPENMANAGEDTABLE = @"LibraryService\OpenManagedTable";

        /// <summary>
        /// These two are loaded separately from the ribbon values, so a failure in the ribbon group
        /// does not stop them from loading.
        /// </summary>
        public static string PREFPATH_DOCKING_LOADONSTARTUP = @"Docking\LoadOnStartup";
        public static string PREFPATH_DOCKING_SAVEONEXIT = @"Docking\SaveOnExit";

		/// <summary>
		/// The tab tracking type is parsed as Int32, and the other three ribbon values are Boolean.
		/// </summary>
		public static string PREFPATH_RIBBON_TABTRACKING_TYPE = @"Ribbon\TabTrackingType";
        public static string PREFPATH_RIBBON_LOADONSTARTUP = @"Ribbon\LoadOnStartup";
        public static string PREFPATH_RIBBON_SAVEONEXIT = @"Ribbon\SaveOnExit";
        public static string PREFPATH_RIBBON_HIDEKEYTIP = @"Ribbon\HideKeyTip";

		/// <summary>
		/// The four show flags and the section-heights flag are parsed as Boolean. The four height
		/// values below them are stored as raw strings without any parsing.
		/// </summary>
		public static string PREFPATH_WE_SHOW_MAPS = @"WorkspaceExplorer\ShowMaps";
		public static string PREFPATH_WE_SHOW_TABLES = @"WorkspaceExplorer\ShowTables";
		public static string PREFPATH_WE_SHOW_WINDOWS = @"WorkspaceExplorer\ShowWindows";
		public static string PREFPATH_WE_SHOW_CONNECTIONS = @"WorkspaceExplorer\ShowConnections";
		public static string PREFPATH_WE_REMEMBER_SECTIONHEIGHTS = @"WorkspaceExplorer\RememberSectionHeights";
		/// <summary>
		/// The height values are copied as they are read, so a missing key simply sets the property
		/// to whatever ReadPref returned, and no parse exception can occur.
		/// </summary>
		public static string PREFPATH_WE_HEIGHT_MAPS = @"WorkspaceExplorer\MapsHeight";
		public static string PREFPATH_WE_HEIGHT_TABLES = @"WorkspaceExplorer\TablesHeight";
		public static string PREFPATH_WE_HEIGHT_WINDOWS = @"WorkspaceExplorer\WindowsHeight";
		public static string PREFPATH_WE_HEIGHT_CONNECTIONS = @"WorkspaceExplorer\ConnectionsHeight";

		/// <summary>
		/// The favourite and recent projection values are stored as one string joined with ';' and
		/// are split back into lists on load. The ribbon tabs and new window state are kept as raw
		/// strings.
		/// </summary>
		public static string PREFPATH_MW_FLOATMODE_SHOWRIBBON = @"MapWindow\ShowRibbonInFloatingMode";
		public static string PREFPATH_MW_FLOATMODE_RIBBONTABS = @"MapWindow\FloatingModeRibbonTabs";
		public static string PREFPATH_MW_NEWWINDOWSTATE = @"MapWindow\NewWindowState";
		public static string PREFPATH_MW_MAPTSPINNED = @"MapWindow\MapTimeSliderPinned";
		public static string PREFPATH_MW_MAPTSPOPPEDOUT = @"MapWindow\MapTimeSliderPoppedOut";
		public static string PREFPATH_MW_MAPTSDOCKBOTTOM = @"MapWindow\MapTimeSliderDockBottom";
        /// <summary>
        /// On load, the value read from this path is split on ';' into
        /// _mapWindowPrefs.FavoriteProj. On save, that list is joined back with ';'.
        /// </summary>
        public static string PREFPATH_MW_MAPTSFAVPROJ = @"MapWindow\FavoriteProjections";
		public static string PREFPATH_MW_MAPTSRECPROJ = @"MapWindow\RecentProjections";
        public static string PREFPATH_MW_MAPUSEOLDCSYSDLG = @"MapWindow\UseOldCsysDlg";

		/// <summary>
		/// These are read inside the map window try group, so a parse failure earlier in the map
		/// window values leaves them at their defaults too.
		/// </summary>
		public static string PREFPATH_BW_FLOATMODE_SHOWRIBBON = @"BrowserWindow\ShowRibbonInFloatingMode";
		public static string PREFPATH_BW_FLOATMODE_RIBBONTABS = @"BrowserWindow\FloatingModeRibbonTabs";
		public static string PREFPATH_BW_NEWWINDOWSTATE = @"BrowserWindow\NewWindowState";

		/// <summary>
		/// The two flags here are parsed as Boolean. The ribbon tabs and new window state are
		/// stored as raw strings.
		/// </summary>
		public static string PREFPATH_LW_FLOATMODE_SHOWRIBBON = @"LayoutWindow\ShowRibbonInFloatingMode";
		public static string PREFPATH_LW_FLOATMODE_RIBBONTABS = @"LayoutWindow\FloatingModeRibbonTabs";
		public static string PREFPATH_LW_ENABLESINGLECLICKDEACTIVATION = @"LayoutWindow\EnableSingleClickDeactivation";
		public static string PREFPATH_LW_NEWWINDOWSTATE = @"LayoutWindow\NewWindowState";
		public static string PREFPATH_LW_ENABLETHUMBNAILSINMAPSERVER = @"LayoutWindow\EnableThumbnailsInMapServer";

		/// <summary>
		/// These are the last values read in the map window try group.
		/// </summary>
		public static string PREFPATH_RW_FLOATMODE_SHOWRIBBON = @"RedistricterWindow\ShowRibbonInFloatingMode";
		public static string PREFPATH_RW_FLOATMODE_RIBBONTABS = @"RedistricterWindow\FloatingModeRibbonTabs";
		public static string PREFPATH_RW_NEWWINDOWSTATE = @"RedistricterWindow\NewWindowState";

		/// <summary>
		/// Although these three paths use their own prefixes, their values live in
		/// _workspaceExplorerPrefs and are loaded inside that section's try group.
		/// </summary>
		public static string PREFPATH_WL_SHOW_TOOLWINDOWS = @"WindowList\ShowToolWindows";
        public static string PREFPATH_MBW_OLDCTRLKEYBEHAVIOR = @"MapBasicWindow\OldCtrlKeyBehavior";
        public static string PREFPATH_MBW_SHOWSYNTAXHIGHLIGHT = @"MapBasicWindow\ShowSyntaxHighlight";

        /// <summary>
        /// The font family is stored as a string and the font size is parsed as Int32. The italic
        /// and bold values are Boolean, and all four are kept on _workspaceExplorerPrefs.
        /// </summary>
        public static string PREFPATH_SEC_FONTFAMILY = @"SyntaxEditor\FontFamily";
		public static string PREFPATH_SEC_FONTSIZE = @"SyntaxEditor\FontSize";
		public static string PREFPATH_SEC_ITALIC = @"SyntaxEditor\Italic";
		public static string PREFPATH_SEC_BOLD = @"SyntaxEditor\Bold";

        /// <summary>
        /// Sort direction and sort column are parsed as Int32, and the rest as Boolean. All five
        /// are kept on _workspaceExplorerPrefs.
        /// </summary>
        public static string PREFPATH_TASKMANAGER_SHOW_TASKCOMPLETE_NOTIFICATION = @"TaskManager\ShowTaskCompleteNotification";
        public static string PREFPATH_TASKMANAGER_TASK_SORT_DIRECTION = @"TaskManager\TaskSortDirection";
        public static string PREFPATH_TASKMANAGER_TASK_SORT_COLUMN = @"TaskManager\TaskSortColumn";
        public static string PREFPATH_TASKMANAGER_SHOW_TASK_ID = @"TaskManager\ShowTaskId";
        public static string PREFPATH_TASKMANAGER_SHOW_TASK_WINDOW = @"TaskManager\ShowTaskWindow";

		// Workspace window properties (AutoOpen...)
		public static string PREFPATH_WKS_DOC_WINDOW_PROPERTY_CHANGED = @"Workspace\WindowProperties";
		/// <summary>
		/// The auto-save interval is parsed with UInt32.Parse, so a negative number in the file
		/// throws and ends the workspace group early.
		/// </summary>
		public static string PREFPATH_WKS_AUTO_SAVE_WORKSPACE = @"Workspace\AutoSave";
		public static string PREFPATH_WKS_AUTO_SAVE_WORKSPACE_INTERVAL = @"Workspace\AutoSaveInterval";
		public static string PREFPATH_WKS_AUTO_BACKUP_WORKSPACE = @"Workspace\AutoBackup";
		public static string PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE = @"Workspace\SaveInteractive";
        /// <summary>
        /// The interactive option is parsed as Int32. The recent URL list is stored as one string
        /// joined with ';'.
        /// </summary>
        public static string PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE_OPTIONS = @"Workspace\SaveInteractiveOptions";
        public static string PREFPATH_WKS_SAVE_LOCAL_IF_MAPPEDDRIVE_PATH = @"Workspace\SaveLocalIfMappedDrivePath";
        public static string PREFPATH_WKS_SUB_REMAIN_OFFLINE = @"Workspace\SubscriptionRemainOffline";
        public static string PREFPATH_WKS_OGR_WEB_URL = @"Workspace\RecentOGRWebUrl";
		
		/// <summary>
		/// Both block sizes are parsed with Int16.Parse, so they must fit in -32768..32767. For
		/// example, "40000" throws OverflowException and leaves both values unchanged.
		/// </summary>
		public static string PREFPATH_TAB_DEF_BLKSIZE_NATIVE = @"Table\DefaultBlockSizeNative";
        public static string PREFPATH_TAB_DEF_BLKSIZE_NATIVEX = @"Table\DefaultBlockSizeNativeX";

        /// <summary>
        /// Private objects to hold the preferences.
        /// </summary>
        /// 
        private static LayerControlPrefs _layerControlPrefs;
		/// <summary>
		/// Each field holds the only instance of its section. Load sets properties on these objects
		/// rather than replacing them, so a reference taken from an accessor before Load sees the
		/// loaded values.
		/// </summary>
		private static TableControlPrefs _tableControlPrefs;
        private static RibbonPrefs _ribbonPrefs;
		private static DockingPrefs _dockingPrefs;

		private static BingGeocodePrefs _bingGeocodePrefs;
        private static LibServicePrefs _LibraryServicePrefs;

        private static WorkspaceExplorerPrefs _workspaceExplorerPrefs;
		private static MapWindowPrefs _mapWindowPrefs;
		private static BrowserWindowPrefs _browserWindowPrefs;
		private static LayoutWindowPrefs _layoutWindowPrefs;
        private static RedistricterWindowPrefs _redistricterWindowPrefs;
		private static WorkspacePrefs _workspacePrefs;
		private static TablePrefs _tablePrefs;

        //Session Preferences which do not get saved permenantly and will be valid till user session
        private static ManagedPreferencesSession _sessionPrefs;
        /// <summary>
        /// Static constructor for the class.
        /// Creates default preference objects.
        /// </summary>
        /// 

		static ProPrefs()
        {
            // The static constructor runs before any static member is first used, so every section
            // already holds its defaults before Load or Save can touch it. If Load is never
            // called, or the file cannot be read, these defaults stay in effect.
            _layerControlPrefs = new LayerControlPrefs();
            _tableControlPrefs = new TableControlPrefs();
            _bingGeocodePrefs = new BingGeocodePrefs();
            _LibraryServicePrefs = new LibServicePrefs();
            _ribbonPrefs = new RibbonPrefs();
            _dockingPrefs = new DockingPrefs();
            _workspaceExplorerPrefs = new WorkspaceExplorerPrefs();
            _mapWindowPrefs = new MapWindowPrefs();
            _browserWindowPrefs = new BrowserWindowPrefs();
            _layoutWindowPrefs = new LayoutWindowPrefs();
            _redistricterWindowPrefs = new RedistricterWindowPrefs();
            _workspacePrefs = new WorkspacePrefs();
			_tablePrefs = new TablePrefs();
            _sessionPrefs = new ManagedPreferencesSession();
		}
        /// <summary>
        /// Read Pro Preferences from file.
        /// </summary>
        /// <param name="localAppdataFilename"></param>
        public static void Load(string localAppdataFilename)
        {
            // The same string is reused for every read, and each value is parsed into the type its
            // property expects.
            string tmpValue;
            // This array is reused for each ';'-separated list that gets split below.
            string[] returnArray =null;

            // The reader is constructed outside any try block, so an exception from the
            // constructor reaches the caller of Load.
            XmlPrefReaderWriter xmlPrefReader = new XmlPrefReaderWriter(localAppdataFilename);

            // When StartRead fails, nothing is read, the section objects keep their current
            // values, and the session preferences are not updated.
            if (xmlPrefReader.StartRead())
            {
                // Within each try group, the first value that is missing or cannot be parsed
                // throws. The empty catch then ends that group, so every later value in the same
                // group keeps its previous value. For example, Boolean.Parse(null) throws
                // ArgumentNullException, and "1" throws FormatException.
                tmpValue = null;
                try
                {
                    // hide and collpase inactive maps
                    //POSITION1 Read visibility and collapsed preferences first.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_COLLAPSE_INACTIVE);
                    // Boolean.Parse accepts "True" or "false" in any case, with or without
                    // surrounding white space.
                    _layerControlPrefs.CollapseInactiveMaps = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_HIDE_INACTIVE);
                    _layerControlPrefs.HideInactiveMaps = Boolean.Parse(tmpValue);
                }
                catch { }

                // This group is separate from the collapse and hide group above, so a failure
                // there does not stop these layer control values from loading.
                try
                {
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_SHOW_TOOLTIPS);
                    _layerControlPrefs.ShowToolTips = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_CONFIRM_LAYER_REMOVAL);
                    _layerControlPrefs.ConfirmLayerRemoval = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_SHOW_LAYER_TYPE_ICONS);
                    _layerControlPrefs.ShowLayerTypeIcons = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_VISIBILITY);
                    _layerControlPrefs.IsLCVisible = Boolean.Parse(tmpValue);

					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_SHOW_FRIENDLY_NAMES);
					_layerControlPrefs.ShowFriendlyNames = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LC_READ_FRIENDLYNAMES_FROM_TABFILE);
					_layerControlPrefs.ReadFriendlyNameFromTabFile = Boolean.Parse(tmpValue);
                }
                catch { }

				// table control visibility and sorting type
				try
				{
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_TLV_SORTING_TYPE);
					// Int32.Parse throws on a null value, on text that is not a number, or on a
					// value outside the Int32 range. Any of these ends this group before the
					// visibility and grouping flags are read.
					_tableControlPrefs.SortingType = Int32.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_TLV_VISIBILITY);
					_tableControlPrefs.IsTLVisible = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TLV_ISGROUPED);
                    _tableControlPrefs.IsGrouped = Boolean.Parse(tmpValue);
                }
                catch { }

                // ribbon and docking prefs
                try
                {
                    // A bad tab tracking type ends this group before LoadOnStartup, SaveOnExit and
                    // HideKeyTip are read.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_RIBBON_TABTRACKING_TYPE);
                    _ribbonPrefs.TabTrackingType = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_RIBBON_LOADONSTARTUP);
                    _ribbonPrefs.LoadOnStartup = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_RIBBON_SAVEONEXIT);
                    _ribbonPrefs.SaveOnExit = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_RIBBON_HIDEKEYTIP);
                    _ribbonPrefs.HideKeyTip = Boolean.Parse(tmpValue);
                }
                catch { }

                try
                {
                    // Docking values are read in their own try group, so they still load when the
                    // ribbon group fails.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_DOCKING_LOADONSTARTUP);
                    _dockingPrefs.LoadOnStartup = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_DOCKING_SAVEONEXIT);
                    _dockingPrefs.SaveOnExit = Boolean.Parse(tmpValue);
                }
                catch { }

                // workspace explorer, map window prefs
                try
                {
                    // This group reaches past the workspace explorer flags to the window list, the
                    // MapBasic window, the task manager and the syntax editor values. A failure on
                    // any earlier value therefore leaves all of the later ones at their defaults.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_SHOW_MAPS);
                    _workspaceExplorerPrefs.ShowMaps = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_SHOW_TABLES);
                    _workspaceExplorerPrefs.ShowTables = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_SHOW_WINDOWS);
                    _workspaceExplorerPrefs.ShowWindows = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_SHOW_CONNECTIONS);
                    _workspaceExplorerPrefs.ShowConnections = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_REMEMBER_SECTIONHEIGHTS);
                    _workspaceExplorerPrefs.RememberSectionHeights = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_HEIGHT_MAPS);
                    // The heights are not parsed here, so whatever the file holds, including a
                    // null from a missing key, is stored unchanged.
                    _workspaceExplorerPrefs.MapsHeight = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_HEIGHT_TABLES);
					_workspaceExplorerPrefs.TablesHeight = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_HEIGHT_WINDOWS);
					_workspaceExplorerPrefs.WindowsHeight = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_WE_HEIGHT_CONNECTIONS);
					_workspaceExplorerPrefs.ConnectionsHeight = tmpValue;
                    // This value and the two MapBasic window values below it come from other path
                    // prefixes but are stored on the workspace explorer object.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WL_SHOW_TOOLWINDOWS);
                    _workspaceExplorerPrefs.ShowToolWindows = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MBW_OLDCTRLKEYBEHAVIOR);
                    _workspaceExplorerPrefs.MapBasicOldCtrlKeyBehavior = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MBW_SHOWSYNTAXHIGHLIGHT);
                    _workspaceExplorerPrefs.MapBasicSyntaxHighlight = Boolean.Parse(tmpValue);
					
                    // copy task manager preferences
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TASKMANAGER_SHOW_TASKCOMPLETE_NOTIFICATION);
                    _workspaceExplorerPrefs.ShowTaskCompleteNotification = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TASKMANAGER_TASK_SORT_DIRECTION);
                    // Sort direction and sort column must be whole numbers in the file. A bad
                    // value here skips the remaining task manager values and every syntax editor
                    // value.
                    _workspaceExplorerPrefs.TaskSortDirection = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TASKMANAGER_TASK_SORT_COLUMN);
                    _workspaceExplorerPrefs.TaskSortColumn = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TASKMANAGER_SHOW_TASK_ID);
                    _workspaceExplorerPrefs.ShowTaskId = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TASKMANAGER_SHOW_TASK_WINDOW);
                    _workspaceExplorerPrefs.ShowTaskWindow = Boolean.Parse(tmpValue);

					// copy syntax editor prefs now.
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_SEC_FONTFAMILY);
					// The font family is taken as a raw string, while the font size that follows
					// must parse as Int32.
					_workspaceExplorerPrefs.SyntaxEditorFontFamily = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_SEC_FONTSIZE);
					_workspaceExplorerPrefs.SyntaxEditorFontSize = Int32.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_SEC_ITALIC);
					_workspaceExplorerPrefs.SyntaxEditorItalic = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_SEC_BOLD);
					_workspaceExplorerPrefs.SyntaxEditorBold = Boolean.Parse(tmpValue);
				}

                catch { }

                // map window and other windows preferences
                try
                {
                    // This group also reads the browser, layout and redistricter window values. A
                    // failure on any map window value skips all of them.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_FLOATMODE_SHOWRIBBON);
					_mapWindowPrefs.ShowRibbonInFloatingMode = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_FLOATMODE_RIBBONTABS);
					// The ribbon tabs and new window state are raw strings and cannot cause a
					// parse failure.
					_mapWindowPrefs.FloatingModeRibbonTabs = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_NEWWINDOWSTATE);
					_mapWindowPrefs.NewWindowState = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPTSPINNED);
					_mapWindowPrefs.MapTimeSliderPinned = Boolean.Parse(tmpValue);					
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPTSPOPPEDOUT);
                    _mapWindowPrefs.MapTimeSliderPoppedOut = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPTSDOCKBOTTOM);
                    _mapWindowPrefs.MapTimeSliderDockBottom = Boolean.Parse(tmpValue);

                    // read the favorite projections
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPTSFAVPROJ);
					// Because of this check, a null or empty value leaves FavoriteProj as it was
					// instead of replacing it with a list holding one empty string.
					if (!string.IsNullOrEmpty(tmpValue))
					{
						try
						{
							// For example, "A;B;C" becomes a new list of three items, which Save
							// joins back into "A;B;C". The inner try keeps any failure while
							// building the list from ending the outer group.
							returnArray = tmpValue.Split(';');
							_mapWindowPrefs.FavoriteProj = new List<string>(returnArray);
						}
						catch { _mapWindowPrefs.FavoriteProj.Clear(); };
					}

					// The recent projections list follows the same rule as the favourites list:
					// empty means unchanged, and otherwise a new list is built from the
					// ';'-separated parts.
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPTSRECPROJ);
					if (!string.IsNullOrEmpty(tmpValue))
					{
						try
						{
							returnArray = tmpValue.Split(';');
							_mapWindowPrefs.RecentProj = new List<string>(returnArray);
						}
						catch { _mapWindowPrefs.RecentProj.Clear(); };
					}
                    // If this parse throws, the Module1 call below is skipped and the browser,
                    // layout and redistricter values are not read.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MW_MAPUSEOLDCSYSDLG);
                    _mapWindowPrefs.UseOldCsysDlg = Boolean.Parse(tmpValue);
                    // The parsed value is passed to Module1 right away, so Module1 matches the
                    // loaded preference without waiting for the rest of Load.
                    Module1.SetUseOldCsysDlg(_mapWindowPrefs.UseOldCsysDlg);
					// The browser window's ribbon flag is parsed, while its ribbon tabs and new
					// window state are copied as strings.
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_BW_FLOATMODE_SHOWRIBBON);
                    _browserWindowPrefs.ShowRibbonInFloatingMode = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_BW_FLOATMODE_RIBBONTABS);
					_browserWindowPrefs.FloatingModeRibbonTabs = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_BW_NEWWINDOWSTATE);
					_browserWindowPrefs.NewWindowState = tmpValue;

					// Two layout window values are parsed as Boolean, and the other two are stored
					// as strings.
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LW_FLOATMODE_SHOWRIBBON);
                    _layoutWindowPrefs.ShowRibbonInFloatingMode = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LW_FLOATMODE_RIBBONTABS);
					_layoutWindowPrefs.FloatingModeRibbonTabs = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LW_ENABLESINGLECLICKDEACTIVATION);
					_layoutWindowPrefs.EnableSingleClickDeactivation = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LW_NEWWINDOWSTATE);
					_layoutWindowPrefs.NewWindowState = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_LW_ENABLETHUMBNAILSINMAPSERVER);
					_layoutWindowPrefs.EnableThumbnailsInMapServer = Boolean.Parse(tmpValue);

					// The redistricter window values end the map window group. Only the first of
					// them is parsed.
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_RW_FLOATMODE_SHOWRIBBON);
                    _redistricterWindowPrefs.ShowRibbonInFloatingMode = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_RW_FLOATMODE_RIBBONTABS);
					_redistricterWindowPrefs.FloatingModeRibbonTabs = tmpValue;
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_RW_NEWWINDOWSTATE);
					_redistricterWindowPrefs.NewWindowState = tmpValue;
				}
                catch { }

                // The geocode control flags are isolated in their own group, so nothing else in
                // Load depends on them.
                try
                {
                    // BING GEOCODE PREFS
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_BG_VISIBILITY);
                    _bingGeocodePrefs.IsBGVisible = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_BG_ZOOMTOBESTVIEW);
                    _bingGeocodePrefs.ZoomToBestView = Boolean.Parse(tmpValue);
                }
                catch { }

                // Library service values are read in this group. A bad time-out skips the
                // time-outs and flags that come after it.
                try
                {
                    // Library Service PREFS
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_DEFAULTURL);
                    // A missing default URL keeps the default from the static constructor. An
                    // empty string, however, is not null and does replace it.
                    if (tmpValue != null)
                    {
                        _LibraryServicePrefs.LibSvcDefaultURL = tmpValue;
                    }
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_AUTHTIMEOUT);
                    // The three time-outs must each parse as Int32. The first failure ends the
                    // group and leaves the later time-outs and both flags at their defaults.
                    _LibraryServicePrefs.LibSvcAuthenticationTimeOut = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_GETCAPTIMEOUT);
                    _LibraryServicePrefs.LibSvcGetCapabilitiesTimeOut = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_REQUESTTIMEOUT);
                    _LibraryServicePrefs.LibSvcRequestTimeOut = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_ADDTOLIB_VIEWMETADATA);
                    _LibraryServicePrefs.ViewMetadataOfManagedTable = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_MIMGR_ADDTOLIB_OPENMANAGEDTABLE);
                    _LibraryServicePrefs.OpenManagedTable = Boolean.Parse(tmpValue);

                }
                catch { }

				// workspace preferences
                try
                {
                    // The workspace values here also feed the session preferences update after the
                    // reader is closed, so a value skipped here reaches the session object at its
                    // previous value.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_AUTO_SAVE_WORKSPACE);
                    _workspacePrefs.AutoSaveWorkspaceState = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_DOC_WINDOW_PROPERTY_CHANGED);
					_workspacePrefs.DocWindowPropertiesChanged = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_AUTO_SAVE_WORKSPACE_INTERVAL);
                    // The auto-save interval must be a non-negative whole number within the UInt32
                    // range. For example, "300" parses to 300, and "-1" throws.
                    _workspacePrefs.AutoSaveWorkspaceTime = UInt32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_AUTO_BACKUP_WORKSPACE);
                    _workspacePrefs.BackupWorkspace = Boolean.Parse(tmpValue);
					tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_SAVE_LOCAL_IF_MAPPEDDRIVE_PATH);
					_workspacePrefs.SaveLocalIfMappedDrivePath = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE);
                    _workspacePrefs.SaveWorkspaceInteractive = Boolean.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE_OPTIONS);
                    // The interactive save option must parse as Int32. A failure here also
                    // prevents the offline flag from being read and pushed to Module1.
                    _workspacePrefs.SaveWorkspaceInteractiveOption = Int32.Parse(tmpValue);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_SUB_REMAIN_OFFLINE);
                    _workspacePrefs.SubscriptionRemainOffline = Boolean.Parse(tmpValue);
                    // Module1 is updated right after this flag is parsed. If any earlier workspace
                    // value fails, this call does not happen during this Load.
                    Module1.SetIsRemainOffline(_workspacePrefs.SubscriptionRemainOffline);
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_WKS_OGR_WEB_URL);
                    // As with the projection lists, an empty or missing value keeps the current
                    // list of recent URLs. Otherwise the ';'-separated parts replace it.
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        try
                        {
                            returnArray = tmpValue.Split(';');
                            _workspacePrefs.RecentOgrWebUrls = new List<string>(returnArray);

                        }
                        catch { _workspacePrefs.RecentOgrWebUrls.Clear(); };
                    }

				}
                catch { }

                // Each block size is parsed, then passed through Module1.dwe with 512, and the
                // result is stored before being handed to Module1.SetCurDefBlockSize. A parse
                // failure on the first value skips the second one entirely.
                try
                {
                    // copy table preferences last
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TAB_DEF_BLKSIZE_NATIVE);
                    _tablePrefs.DefaultBlockSizeNative = Int16.Parse(tmpValue);
                    // The value returned by Module1.dwe replaces the parsed one. That processed
                    // value, not the raw file value, is what gets passed on and later saved.
                    _tablePrefs.DefaultBlockSizeNative = Module1.dwe(_tablePrefs.DefaultBlockSizeNative, 512);
                    // The stored block size is passed to Module1 along with the literal 5. The
                    // second block size below is passed with 14.
                    Module1.SetCurDefBlockSize(5, _tablePrefs.DefaultBlockSizeNative);
                    // The second block size goes through the same steps as the first, and is only
                    // reached when the first one succeeds.
                    tmpValue = xmlPrefReader.ReadPref(PREFPATH_TAB_DEF_BLKSIZE_NATIVEX);
                    _tablePrefs.DefaultBlockSizeNativeX = Int16.Parse(tmpValue);
                    _tablePrefs.DefaultBlockSizeNativeX = Module1.dwe(_tablePrefs.DefaultBlockSizeNativeX, 512);
                    Module1.SetCurDefBlockSize(14, _tablePrefs.DefaultBlockSizeNativeX);
                }
                catch { }

                // EndRead is called once after all groups have run, since each group swallows its
                // own exceptions.
                xmlPrefReader.EndRead();

                // update session object
                _sessionPrefs.UpdateWorkSpaceSessionPreference(_workspacePrefs);
            }
        }
		/// <summary>
        /// Save Pro preferences to file.
		/// </summary>
		/// <param name="localAppDataFilename"></param>
		public static void Save(string localAppDataFilename)
        {
            // The writer starts as null so the check below can tell whether construction failed.
            XmlPrefReaderWriter xmlPrefWriter = null;

            // An exception while constructing the writer is swallowed, which makes Save return
            // without writing anything and without any error.
            try
            {
                xmlPrefWriter = new
                XmlPrefReaderWriter(localAppDataFilename);
            }
            catch (Exception)
            {
            }

            // Nothing is written unless the writer was constructed and StartWrite returned true.
            if (xmlPrefWriter != null && xmlPrefWriter.StartWrite())
            {
                // Each value is passed to WritePref with its property's own type. Save writes
                // every path that Load reads, though not in the same order.
                xmlPrefWriter.WritePref(PREFPATH_LC_SHOW_TOOLTIPS, _layerControlPrefs.ShowToolTips);
                xmlPrefWriter.WritePref(PREFPATH_LC_CONFIRM_LAYER_REMOVAL, _layerControlPrefs.ConfirmLayerRemoval);
                xmlPrefWriter.WritePref(PREFPATH_LC_COLLAPSE_INACTIVE, _layerControlPrefs.CollapseInactiveMaps);
                xmlPrefWriter.WritePref(PREFPATH_LC_HIDE_INACTIVE, _layerControlPrefs.HideInactiveMaps);
                xmlPrefWriter.WritePref(PREFPATH_LC_SHOW_LAYER_TYPE_ICONS, _layerControlPrefs.ShowLayerTypeIcons);
				xmlPrefWriter.WritePref(PREFPATH_LC_SHOW_FRIENDLY_NAMES, _layerControlPrefs.ShowFriendlyNames);
				xmlPrefWriter.WritePref(PREFPATH_LC_READ_FRIENDLYNAMES_FROM_TABFILE, _layerControlPrefs.ReadFriendlyNameFromTabFile);
				xmlPrefWriter.WritePref(PREFPATH_LC_VISIBILITY, _layerControlPrefs.IsLCVisible);
				// The table control sorting type is written as an Int32, so that Load's
				// Int32.Parse can read it back.
				xmlPrefWriter.WritePref(PREFPATH_TLV_SORTING_TYPE, _tableControlPrefs.SortingType);
                xmlPrefWriter.WritePref(PREFPATH_TLV_VISIBILITY, _tableControlPrefs.IsTLVisible);
                xmlPrefWriter.WritePref(PREFPATH_TLV_ISGROUPED, _tableControlPrefs.IsGrouped);

				xmlPrefWriter.WritePref(PREFPATH_RIBBON_TABTRACKING_TYPE, _ribbonPrefs.TabTrackingType);
                xmlPrefWriter.WritePref(PREFPATH_RIBBON_LOADONSTARTUP, _ribbonPrefs.LoadOnStartup);
                xmlPrefWriter.WritePref(PREFPATH_RIBBON_SAVEONEXIT, _ribbonPrefs.SaveOnExit);
                xmlPrefWriter.WritePref(PREFPATH_RIBBON_HIDEKEYTIP, _ribbonPrefs.HideKeyTip);

				xmlPrefWriter.WritePref(PREFPATH_DOCKING_LOADONSTARTUP, _dockingPrefs.LoadOnStartup);
				xmlPrefWriter.WritePref(PREFPATH_DOCKING_SAVEONEXIT, _dockingPrefs.SaveOnExit);

				xmlPrefWriter.WritePref(PREFPATH_WE_SHOW_MAPS, _workspaceExplorerPrefs.ShowMaps);
				xmlPrefWriter.WritePref(PREFPATH_WE_SHOW_TABLES, _workspaceExplorerPrefs.ShowTables);
				xmlPrefWriter.WritePref(PREFPATH_WE_SHOW_WINDOWS, _workspaceExplorerPrefs.ShowWindows);
                xmlPrefWriter.WritePref(PREFPATH_WE_SHOW_CONNECTIONS, _workspaceExplorerPrefs.ShowConnections);
				xmlPrefWriter.WritePref(PREFPATH_WE_REMEMBER_SECTIONHEIGHTS, _workspaceExplorerPrefs.RememberSectionHeights);
				// The heights are written back as the same strings Load copied in, without any
				// conversion.
				xmlPrefWriter.WritePref(PREFPATH_WE_HEIGHT_MAPS, _workspaceExplorerPrefs.MapsHeight);
				xmlPrefWriter.WritePref(PREFPATH_WE_HEIGHT_TABLES, _workspaceExplorerPrefs.TablesHeight);
				xmlPrefWriter.WritePref(PREFPATH_WE_HEIGHT_WINDOWS, _workspaceExplorerPrefs.WindowsHeight);
				xmlPrefWriter.WritePref(PREFPATH_WE_HEIGHT_CONNECTIONS, _workspaceExplorerPrefs.ConnectionsHeight);

                xmlPrefWriter.WritePref(PREFPATH_MW_FLOATMODE_SHOWRIBBON, _mapWindowPrefs.ShowRibbonInFloatingMode);
				// The ribbon tabs and new window state strings are written as they are held.
				xmlPrefWriter.WritePref(PREFPATH_MW_FLOATMODE_RIBBONTABS, _mapWindowPrefs.FloatingModeRibbonTabs);
				xmlPrefWriter.WritePref(PREFPATH_MW_NEWWINDOWSTATE, _mapWindowPrefs.NewWindowState);
				xmlPrefWriter.WritePref(PREFPATH_MW_MAPTSPINNED, _mapWindowPrefs.MapTimeSliderPinned);
				xmlPrefWriter.WritePref(PREFPATH_MW_MAPTSPOPPEDOUT, _mapWindowPrefs.MapTimeSliderPoppedOut);
				xmlPrefWriter.WritePref(PREFPATH_MW_MAPTSDOCKBOTTOM, _mapWindowPrefs.MapTimeSliderDockBottom);
                // string.Join writes the list as one ';'-separated string, which matches the Split
                // in Load. An empty list produces an empty string, and Load then leaves the list
                // unchanged on the next start.
                xmlPrefWriter.WritePref(PREFPATH_MW_MAPTSFAVPROJ, string.Join(";", _mapWindowPrefs.FavoriteProj));
				xmlPrefWriter.WritePref(PREFPATH_MW_MAPTSRECPROJ, string.Join(";", _mapWindowPrefs.RecentProj));
                // The saved value comes from the section object. Module1 is not queried here.
                xmlPrefWriter.WritePref(PREFPATH_MW_MAPUSEOLDCSYSDLG, _mapWindowPrefs.UseOldCsysDlg);

                xmlPrefWriter.WritePref(PREFPATH_BW_FLOATMODE_SHOWRIBBON, _browserWindowPrefs.ShowRibbonInFloatingMode);
				xmlPrefWriter.WritePref(PREFPATH_BW_FLOATMODE_RIBBONTABS, _browserWindowPrefs.FloatingModeRibbonTabs);
				xmlPrefWriter.WritePref(PREFPATH_BW_NEWWINDOWSTATE, _browserWindowPrefs.NewWindowState);

                xmlPrefWriter.WritePref(PREFPATH_LW_FLOATMODE_SHOWRIBBON, _layoutWindowPrefs.ShowRibbonInFloatingMode);
				xmlPrefWriter.WritePref(PREFPATH_LW_FLOATMODE_RIBBONTABS, _layoutWindowPrefs.FloatingModeRibbonTabs);
				xmlPrefWriter.WritePref(PREFPATH_LW_ENABLESINGLECLICKDEACTIVATION, _layoutWindowPrefs.EnableSingleClickDeactivation);
				xmlPrefWriter.WritePref(PREFPATH_LW_NEWWINDOWSTATE, _layoutWindowPrefs.NewWindowState);
				xmlPrefWriter.WritePref(PREFPATH_LW_ENABLETHUMBNAILSINMAPSERVER, _layoutWindowPrefs.EnableThumbnailsInMapServer);

				xmlPrefWriter.WritePref(PREFPATH_RW_FLOATMODE_SHOWRIBBON, _redistricterWindowPrefs.ShowRibbonInFloatingMode);
				xmlPrefWriter.WritePref(PREFPATH_RW_FLOATMODE_RIBBONTABS, _redistricterWindowPrefs.FloatingModeRibbonTabs);
				xmlPrefWriter.WritePref(PREFPATH_RW_NEWWINDOWSTATE, _redistricterWindowPrefs.NewWindowState);

                // These values live on the workspace explorer object but are written under the
                // window list and MapBasic window paths, matching how Load reads them.
                xmlPrefWriter.WritePref(PREFPATH_WL_SHOW_TOOLWINDOWS, _workspaceExplorerPrefs.ShowToolWindows);
                xmlPrefWriter.WritePref(PREFPATH_MBW_OLDCTRLKEYBEHAVIOR, _workspaceExplorerPrefs.MapBasicOldCtrlKeyBehavior);
                xmlPrefWriter.WritePref(PREFPATH_MBW_SHOWSYNTAXHIGHLIGHT, _workspaceExplorerPrefs.MapBasicSyntaxHighlight);

                // do the syntax editor
                xmlPrefWriter.WritePref(PREFPATH_SEC_FONTFAMILY, _workspaceExplorerPrefs.SyntaxEditorFontFamily);
				// The font size is written as an Int32 for the Int32.Parse in Load.
				xmlPrefWriter.WritePref(PREFPATH_SEC_FONTSIZE, _workspaceExplorerPrefs.SyntaxEditorFontSize);
				xmlPrefWriter.WritePref(PREFPATH_SEC_ITALIC, _workspaceExplorerPrefs.SyntaxEditorItalic);
				xmlPrefWriter.WritePref(PREFPATH_SEC_BOLD, _workspaceExplorerPrefs.SyntaxEditorBold);

                // write task manager preferences
                xmlPrefWriter.WritePref(PREFPATH_TASKMANAGER_SHOW_TASKCOMPLETE_NOTIFICATION, _workspaceExplorerPrefs.ShowTaskCompleteNotification);
                // Sort direction and sort column are written as Int32 values, and the task flags
                // as Boolean.
                xmlPrefWriter.WritePref(PREFPATH_TASKMANAGER_TASK_SORT_DIRECTION, _workspaceExplorerPrefs.TaskSortDirection);
                xmlPrefWriter.WritePref(PREFPATH_TASKMANAGER_TASK_SORT_COLUMN, _workspaceExplorerPrefs.TaskSortColumn);
                xmlPrefWriter.WritePref(PREFPATH_TASKMANAGER_SHOW_TASK_ID, _workspaceExplorerPrefs.ShowTaskId);
                xmlPrefWriter.WritePref(PREFPATH_TASKMANAGER_SHOW_TASK_WINDOW, _workspaceExplorerPrefs.ShowTaskWindow);

                // save bing geocode prefs
                xmlPrefWriter.WritePref(PREFPATH_BG_VISIBILITY, _bingGeocodePrefs.IsBGVisible);
                xmlPrefWriter.WritePref(PREFPATH_BG_ZOOMTOBESTVIEW, _bingGeocodePrefs.ZoomToBestView);
                // save library service prefs
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_DEFAULTURL, _LibraryServicePrefs.LibSvcDefaultURL);
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_AUTHTIMEOUT, _LibraryServicePrefs.LibSvcAuthenticationTimeOut);
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_GETCAPTIMEOUT, _LibraryServicePrefs.LibSvcGetCapabilitiesTimeOut);
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_REQUESTTIMEOUT, _LibraryServicePrefs.LibSvcRequestTimeOut);
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_ADDTOLIB_VIEWMETADATA, _LibraryServicePrefs.ViewMetadataOfManagedTable);
                xmlPrefWriter.WritePref(PREFPATH_MIMGR_ADDTOLIB_OPENMANAGEDTABLE, _LibraryServicePrefs.OpenManagedTable);

                // save workspace preferences
				xmlPrefWriter.WritePref(PREFPATH_WKS_DOC_WINDOW_PROPERTY_CHANGED, _workspacePrefs.DocWindowPropertiesChanged);
                xmlPrefWriter.WritePref(PREFPATH_WKS_AUTO_SAVE_WORKSPACE, _workspacePrefs.AutoSaveWorkspaceState);
                // The interval is written as held, which matches the UInt32 parse in Load.
                xmlPrefWriter.WritePref(PREFPATH_WKS_AUTO_SAVE_WORKSPACE_INTERVAL, _workspacePrefs.AutoSaveWorkspaceTime);
                xmlPrefWriter.WritePref(PREFPATH_WKS_AUTO_BACKUP_WORKSPACE, _workspacePrefs.BackupWorkspace);
                xmlPrefWriter.WritePref(PREFPATH_WKS_SAVE_LOCAL_IF_MAPPEDDRIVE_PATH, _workspacePrefs.SaveLocalIfMappedDrivePath);
                xmlPrefWriter.WritePref(PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE, _workspacePrefs.SaveWorkspaceInteractive);
                xmlPrefWriter.WritePref(PREFPATH_WKS_SAVE_WORKSPACE_INTERACTIVE_OPTIONS, _workspacePrefs.SaveWorkspaceInteractiveOption);
                xmlPrefWriter.WritePref(PREFPATH_WKS_SUB_REMAIN_OFFLINE, _workspacePrefs.SubscriptionRemainOffline);
                // The recent URL list is joined with ';' here and split on ';' again in Load.
                xmlPrefWriter.WritePref(PREFPATH_WKS_OGR_WEB_URL, string.Join(";", _workspacePrefs.RecentOgrWebUrls));

                // The stored block sizes are written back; these are the values already processed
                // by Module1.dwe during Load.
                xmlPrefWriter.WritePref(PREFPATH_TAB_DEF_BLKSIZE_NATIVE, _tablePrefs.DefaultBlockSizeNative);
                xmlPrefWriter.WritePref(PREFPATH_TAB_DEF_BLKSIZE_NATIVEX, _tablePrefs.DefaultBlockSizeNativeX);
                // EndWrite is called only on the path where StartWrite succeeded.
                xmlPrefWriter.EndWrite();
            }

        }
        /// <summary>
        /// All public subobjects.
        /// </summary>

        [ProPreferenceAttribute(51)]
		public static LayerControlPrefs LayerControl
		{
			// Every accessor is get-only and returns the shared instance, so callers change
			// preferences by setting properties on it, and Save then persists those changes.
			get { return _layerControlPrefs; }
		}

		/// <summary>
		/// Each section accessor carries a ProPreferenceAttribute with a different number from 50
		/// to 63. These numbers do not follow the order in which the accessors are declared.
		/// </summary>
		[ProPreferenceAttribute(52)]
		public static TableControlPrefs TableControl
		{
			get { return _tableControlPrefs; }
		}
		[ProPreferenceAttribute(53)]
		public static TablePrefs Table
		{
			get { return _tablePrefs; }
		}
		[ProPreferenceAttribute(54)]
        public static RibbonPrefs Ribbon
		{
            get { return _ribbonPrefs; }
		}

        [ProPreferenceAttribute(55)]
        public static DockingPrefs Docking
        {
            get { return _dockingPrefs; }
        }

        [ProPreferenceAttribute(60)]
		public static WorkspaceExplorerPrefs WorkspaceExplorer
		{
			get { return _workspaceExplorerPrefs; }
		}

		[ProPreferenceAttribute(56)]
		public static MapWindowPrefs MapWindow
		{
			get { return _mapWindowPrefs; }
		}

		[ProPreferenceAttribute(57)]
		public static BrowserWindowPrefs BrowserWindow
		{
			get { return _browserWindowPrefs; }
		}

		[ProPreferenceAttribute(58)]
		public static LayoutWindowPrefs LayoutWindow
		{
			get { return _layoutWindowPrefs; }
		}

		[ProPreferenceAttribute(59)]
		public static RedistricterWindowPrefs RedistricterWindow
		{
			get { return _redistricterWindowPrefs; }
		}

        [ProPreferenceAttribute(61)]
        public static BingGeocodePrefs BingGeocodeControl
        {
            get { return _bingGeocodePrefs; }
        }

        [ProPreferenceAttribute(62)]
        public static LibServicePrefs LibService
        {
            get { return _LibraryServicePrefs; }
        }
        
        /// <summary>
        /// The workspace section is tagged 50, the lowest number among the accessors, even though
        /// it appears near the end of the class.
        /// </summary>
        [ProPreferenceAttribute(50)]
		public static WorkspacePrefs WorkspacePreferences
		{
			get { return _workspacePrefs; }
		}
        [ProPreferenceAttribute(63)]
        public static ManagedPreferencesSession SessionPreferences
        {
            // The session object is built in the static constructor and is never written by Save.
            // Its only update shown here is UpdateWorkSpaceSessionPreference, called at the end of
            // a successful Load.
            get { return _sessionPrefs; }
        }
    }
}
