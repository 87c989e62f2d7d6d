/*
 * Exposes the application's fixed values as static methods: version numbers, font-attribute bit
 * flags, command modes, open preferences, error levels, string ids and a large set of help-topic
 * ids, most of them returning a literal. Other members read outside state instead. Localized
 * messages come from InteropUtility.GetResString, folders from InteropUtility.GetSpecialProFolder,
 * and web-service values from InteropWebServices. Many named texts are built as new managed
 * strings from pointers exposed by Module1. Two setter and getter pairs store flags in Module1
 * globals as 1 or 0, so every reader of those globals sees the same state. No call order is
 * required, and each member can be called on its own.
 */
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.Constants
{
	/// <summary>
	/// Nothing here is held per instance. Every member except AggregationDialog and
	/// SelectionByLocationDialog is static, so callers normally use the class name and never
	/// construct it.
	/// </summary>
	public class ConstantsC
	{
		public static string CourtesyMessage()
		{
            // The text is fetched by resource id through InteropUtility on every call and is never
            // cached here, so the result follows whatever string resources the interop layer
            // provides at that moment.
            return InteropUtility.GetResString(3565);
		}

		public static string LicensePermanentMessage()
		{
            // Uses the same resource lookup as CourtesyMessage with a different id. No text is
            // stored in this class, so changing the message means changing the resource, not this
            // method.
            return InteropUtility.GetResString(3551);
		}

		/// <summary>
		/// These are mutable shared static fields with no initializer, so they are null until other
		/// code assigns them. Every reader sees the last value written, and nothing here guards
		/// concurrent writes.
		/// </summary>
		public static string SubscriptionPlan;
		public static string SubsciptionPlanAppTitle;

		public static int TeltaTroVersion()
		{
			// TeltaTroVersion, TeltaTroFullVersion and TeltaTroRibbonStateVersion all return 2300
			// at present. A stored 2300 alone therefore cannot show which of the three produced
			// it, and each must be changed separately when its own meaning changes.
			return 2300;
		}

		public static int TeltaTroFullVersion()
		{
			return 2300;
		}

		public static int TeltaTroRibbonStateVersion()
		{
			return 2300;
		}

		public static int TeltaTroWindowId()
		{
			// The window id is a literal returned on each call, so it cannot be changed at run
			// time and every caller gets the same value.
			return 1011;
		}

		public static void SetIsTeltaTroProExe([MarshalAs(UnmanagedType.U1)]
			bool isExe)
		{
			// The managed bool is stored in the Module1 global as 1 or 0. MarshalAs U1 on the
			// parameter makes it a one-byte boolean when this method is reached through interop
			// marshalling.
			if (isExe) {
				global::Module1.bIsTeltaTroProEXE = 1;
			} else {
				global::Module1.bIsTeltaTroProEXE = 0;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetIsTeltaTroProExe()
		{
			// Any nonzero value in the global reads as true, not only 1, so a value such as 255
			// written by other code still returns true. The return is marshalled as a one-byte
			// boolean.
			if (global::Module1.bIsTeltaTroProEXE != 0) {
				return true;
			} else {
				return false;
			}
		}

		public static void SetIsDisposed([MarshalAs(UnmanagedType.U1)]
			bool isDisposed)
		{
			// Uses the same 1-or-0 storage as SetIsTeltaTroProExe, but in the separate bIsDisposed
			// global, so setting one flag never changes the other.
			if (isDisposed) {
				global::Module1.bIsDisposed = 1;
			} else {
				global::Module1.bIsDisposed = 0;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetIsDisposed()
		{
			// Mirrors GetIsTeltaTroProExe: zero means false and any other value means true.
			if (global::Module1.bIsDisposed != 0) {
				return true;
			} else {
				return false;
			}
		}

		public static string GetProLocalAppDataFolder()
		{
			// Each folder getter passes one SpecialFolders value to
			// InteropUtility.GetSpecialProFolder and returns its result unchanged. Nothing here
			// checks that the folder exists or creates it.
			return InteropUtility.GetSpecialProFolder(SpecialFolders.LocalAppDataFolder);
		}

		public static string GetProAppDataFolder()
		{
            return InteropUtility.GetSpecialProFolder(SpecialFolders.AppDataFolder);
		}

		public unsafe static string CultureCode()
		{
			// Builds a new managed string from the native pointer on every call. Each call
			// therefore copies the current culture text, and callers receive independent string
			// objects.
			return new string(global::Module1.GetCultureCode());
		}

		public static string GetProTempFolder()
		{
            return InteropUtility.GetSpecialProFolder(SpecialFolders.TempFolder);
		}

		public static string TeltaTroChannel()
		{
			// Returns the InteropWebServices member TeltaTroYouTubeKey. The method name and the
			// member name differ, so search for both when tracing where the value is used.
			return InteropWebServices.TeltaTroYouTubeKey;
		}

		// For Li360
		public static string Li360UserId()
		{
			// The four Li360 getters forward InteropWebServices values directly. Nothing is cached
			// or checked here, so each call reads the value as it currently stands in that class.
			return InteropWebServices.Li360UserId;
		}

		public static string Li360Password()
		{
			return InteropWebServices.Li360Password;
		}

		public static string Li360Key()
		{
			return InteropWebServices.Li360Key;
		}

		public static string Li360Secret()
		{
			return InteropWebServices.Li360Secret;
		}

		public static int ToolNameFontFamily()
		{
			// The tool-name font flags are single bits: 512, 1024, 2048, 4096 and 8192, then 32768
			// doubling up to 1048576. They can be combined with bitwise OR and tested with AND.
			return 512;
		}

		public static int ToolNameFontSize()
		{
			return 1024;
		}

		public static int ToolNameFontBold()
		{
			return 2048;
		}

		public static int ToolNameFontItalic()
		{
			return 4096;
		}

		public static int ToolNameFontUnderline()
		{
			return 8192;
		}

		public static int ToolNameFontShadow()
		{
			return 32768;
		}

		public static int ToolNameFontStyle()
		{
			// Composite mask: 2048 + 4096 + 8192 + 32768 = 47104, which is the bold, italic,
			// underline and shadow bits together. (flags & 47104) != 0 is true when any of those
			// four is set.
			return 47104;
		}

		public static int ToolNameFontHalo()
		{
			return 65536;
		}

		public static int ToolNameFontAllCaps()
		{
			return 131072;
		}

		public static int ToolNameFontDblSpace()
		{
			return 262144;
		}

		public static int ToolNameFontExtStyle()
		{
			// Composite mask: 65536 + 131072 + 262144 = 458752, which combines the halo, all-caps
			// and double-space bits.
			return 458752;
		}

		public static int ToolNameFontFgColor()
		{
			return 524288;
		}

		public static int ToolNameFontBgColor()
		{
			return 1048576;
		}

		public static int ToolNameFont()
		{
			// The union of all eleven single-bit font flags above: 512 + 1024 + 2048 + 4096 + 8192
			// + 32768 + 65536 + 131072 + 262144 + 524288 + 1048576 = 2080256. ANDing with it keeps
			// every font bit and drops all other bits.
			return 2080256;
		}

		public static int MaxFontSize()
		{
			// MinFontSize and MaxFontSize bound font sizes to 1 through 999 inclusive. For
			// example, a requested size of 1200 lies outside that range and must be limited to 999
			// or rejected before use.
			return 999;
		}

		public static int MinFontSize()
		{
			return 1;
		}

		public static int CommandModeCompile()
		{
			// The command modes are distinct plain codes, 0 interpret, 1 compile, 2 program and 3
			// link. They are not bit flags, so compare them with equality, never with masks.
			return 1;
		}

		public static int CommandModeInterpret()
		{
			return 0;
		}

		public static int CommandModeProgram()
		{
			return 2;
		}

		public static int CommandModeLink()
		{
			return 3;
		}

		public static int CmdInfoFlag()
		{
			// CmdInfoFlag and CmdInfoFlagDefault both return 0, while the tool-button, menu, name
			// and full-name entries use 7 through 10. Code switching on these values cannot tell
			// the two zero entries apart.
			return 0;
		}

		public static int CmdInfoToolBtnId()
		{
			return 7;
		}

		public static int CmdInfoMenuId()
		{
			return 8;
		}

		public static int CmdInfoFlagDefault()
		{
			return 0;
		}

		public static int CmdInfoName()
		{
			return 9;
		}

		public static int CmdInfoFullName()
		{
			return 10;
		}

		public static short PrefOpenAuto()
		{
			// The open preferences are short bit values 1, 2, 16, 32, 64 and 128, with
			// PrefOpenNoView as 0. They can be ORed: for example, PrefOpenBrowser |
			// PrefOpenAddToMapper gives 17.
			return 32;
		}

		public static short PrefOpenNoView()
		{
			return 0;
		}

		public static short PrefOpenBrowser()
		{
			return 1;
		}

		public static short PrefOpenAddToMapper()
		{
			return 16;
		}

		public static short PrefOpenNewMapper()
		{
			return 2;
		}

		public static short PrefOpenWor()
		{
			return 64;
		}

		public static short PrefAddWor()
		{
			return 128;
		}

		public static short ERRLEVEL_0()
		{
			// The error levels are 0 and 1 for the first two. CMP, SEVERE, RUNTIME and MAPBASIC
			// all return 4, so a level of 4 cannot tell a caller which of those four it came from.
			return 0;
		}

		public static short ERRLEVEL_WARNING()
		{
			return 1;
		}

		public static short ERRLEVEL_CMP()
		{
			return 4;
		}

		public static short ERRLEVEL_SEVERE()
		{
			return 4;
		}

		public static short ERRLEVEL_RUNTIME()
		{
			return 4;
		}

		public static short ERRLEVEL_MAPBASIC()
		{
			return 4;
		}

		public static short STR_ERR_RUN_URI()
		{
			// These return numeric string ids only, as short values. No text is fetched here,
			// unlike CourtesyMessage, which passes its id to GetResString.
			return 1509;
		}

		public static short STR_ERR_RUN_SCRIPT()
		{
			return 1510;
		}

		public static short STR_ERR_CONTROL_EXISTS()
		{
			return 1511;
		}

		public static short STR_ERR_CONTROL_BUILTIN()
		{
			return 1512;
		}

		public static short STR_ERROR_CONTROL_NOT_FOUND()
		{
			return 1513;
		}

		public static short STR_ERR_INVALID_OGR_DRIVER()
		{
			return 1424;
		}

		public static int AdornmentHelpId()
		{
			// Help-topic ids begin here. They are literals that are not ordered by declaration;
			// for example, SmartTextAdornmentHelpId (10017) sits between 10013 and 10014. Check
			// the whole class before choosing a new id.
			return 10011;
		}

		public static int ScalebarHelpId()
		{
			return 10012;
		}

		public static int TableAdornmentHelpId()
		{
			return 10013;
		}

		public static int SmartTextAdornmentHelpId()
		{
			return 10017;
		}

		public static int SortHelpId()
		{
			return 10014;
		}

		public static int FilterHelpId()
		{
			return 10015;
		}

		public static int CreateQueryHelpId()
		{
			return 10016;
		}

		public static int WorkSpaceErrorHelpId()
		{
			return 10020;
		}

		public static int LayerControlHelpId()
		{
			return 10021;
		}

		public static int LayerControlLayerPropsHelpId()
		{
			return 10022;
		}

		public static int TableListHelpId()
		{
			return 10023;
		}

		public static int LibraryServicePrefHelpId()
		{
			return 10024;
		}

		public static int LibraryServiceAddLibraryHelpId()
		{
			return 10025;
		}

		public static int LegendDesignerWindowPropsHelpId()
		{
			return 10026;
		}

		public static int LegendDesignerFramePropsHelpId()
		{
			return 10027;
		}

		public static int DbmsOpenMultipleTablesHelpId()
		{
			return 10028;
		}

		public static int GpkgOpenMultipleTablesHelpId()
		{
			return 10031;
		}

		public static int GpkgOpenMultipleTablesOptionsHelpId()
		{
			return 10032;
		}

		public static int LegendDesignerTextFramePropsHelpId()
		{
			return 10029;
		}

		public static int LayoutDesignerFramePropsHelpId()
		{
			return 10030;
		}

		public static int DisplayOverrideHelpId()
		{
			return 10080;
		}

		public static int LabelOverrideHelpId()
		{
			return 10084;
		}

		public static int StackedStyleHelpId()
		{
			return 10086;
		}

		public static int LabelPriorityHelpId()
		{
			return 10087;
		}

		public static int TableStructureCompareHelpId()
		{
			return 10088;
		}

		public static int RssNotificationsHelpId()
		{
			return 10089;
		}

		public static int UserBingKeyHelpId()
		{
			return 10090;
		}

		public static int WmtsOpenTableHelpId()
		{
			return 10091;
		}

		public static int WmtsTablePropertiesHelpId()
		{
			return 10094;
		}

		public static int WmtsDimensionsHelpId()
		{
			// Returns 10178, far from the other WMTS ids 10091 and 10094, which is another case of
			// the non-sequential numbering.
			return 10178;
		}

		public static int LabelToolHelpId()
		{
			return 10092;
		}

		public static int SelectTableLabelsHelpId()
		{
			return 10093;
		}

		public static int HotlinkHelpId()
		{
			return 10095;
		}

		public static int HotlinkOptionsHelpId()
		{
			return 10139;
		}

		//'Windows
		public static int LayersWindowHelpId()
		{
			return 10096;
		}

		public static int ExlporerWindowHelpId()
		{
			return 10097;
		}

		public static int WindowHeaderContextMenuHelpId()
		{
			return 10098;
		}

		public static int RegisterToolHelpId()
		{
			// 1822 is four digits among five-digit neighbours. The ids in this class span several
			// ranges: 400, 18xx, 100xx to 101xx, 65xxx to 68xxx, and 100300 to 101300.
			return 1822;
		}

		//'selection
		public static int SelectByLocationHelpId()
		{
			return 10190;
		}
		public static int SelectByAttributeHelpId()
		{
			return 10193;
		}
		public static int SqlWindowHelpId()
		{
			return 10191;
		}

		//'Time Series
		public static int TimeSeriesLayerPropertiesDialogHelpId()
		{
			return 10192;
		}
		public static int TimeSeriesMapOptionsDialogHelpId()
		{
			return 10194;
		}

		//''Borrow
		public static int TransferLicenseHelpId()
		{
			// The license ids use 66752 to 66754, then 66759 and 66760. No member of this class
			// returns 66755 to 66758.
			return 66752;
		}

		public static int BorrowLicenseHelpId()
		{
			return 66753;
		}

		public static int ReturnBorrowedLicenseHelpId()
		{
			return 66754;
		}

		public static int StartAdvancedEvaluationHelpId()
		{
			return 66759;
		}

		public static int ActivateAdvancedLicenseHelpId()
		{
			return 66760;
		}

		//''Help
		public static int WebTutorialHelpId()
		{
			return 66749;
		}

		public static int SystemInfoHelpId()
		{
			return 10099;
		}

		public static int TechSupportHelpId()
		{
			return 66744;
		}

		public static int HelpSearchHelpId()
		{
			// At 400, HelpSearchHelpId is the smallest help id in this class.
			return 400;
		}

		public static int DownloadProductManulHelpId()
		{
			return 10103;
		}

		public static int TeltaTroWebsiteHelpId()
		{
			return 66746;
		}

		public static int DataProductsHelpId()
		{
			return 66747;
		}

		public static int OnlineStoreHelpId()
		{
			return 10102;
		}

		//''recent files
		public static int RecentFilesHelpId()
		{
			return 65686;
		}

		public static int RecentQueriesHelpId()
		{
			// RecentQueriesHelpId returns a six-digit id, 101200, while its neighbours in this
			// group have five digits.
			return 101200;
		}

		public static int ConnectionsListHelpId()
		{
			return 10174;
		}

		//''Layout Menu
		public static int InsertTextFrameHelpId()
		{
			return 10104;
		}

		public static int InsertImageFrameHelpId()
		{
			return 10105;
		}

		public static int InsertShapeHelpId()
		{
			return 10106;
		}
		public static int InsertLineHelpid()
		{
			// The line, ellipse, rectangle, rounded and symbol inserts use 10033 to 10037, well
			// below the 10104 to 10106 of the other insert entries.
			return 10033;
		}
		public static int InsertEllipseHelpId()
		{
			return 10034;
		}
		public static int InsertRectangleHelpId()
		{
			return 10035;
		}
		public static int InsertRoundedHelpId()
		{
			return 10036;
		}
		public static int InsertSymbolHelpId()
		{
			return 10037;
		}

		public static int RemoveShapeHelpId()
		{
			return 10111;
		}

		public static int AddVerticalGuidelineHelpId()
		{
			return 10112;
		}

		public static int AddHorizontalGuidelineHelpId()
		{
			return 10113;
		}

		public static int DisableGuidelinesHelpId()
		{
			return 10114;
		}

		public static int RemoveAllGuidelinesHelpId()
		{
			return 10115;
		}

		public static int GridlinesHelpId()
		{
			return 10116;
		}

		public static int SnapToGridHelpId()
		{
			return 10117;
		}

		public static int GridSizeHelpId()
		{
			return 10118;
		}

		//''Layout Preview Toolbar
		public static int LayoutSelectHelpId()
		{
			return 10119;
		}

		public static int ZoomInHelpId()
		{
			// ZoomInHelpId and ZoomOutHelpId use 67241 and 67242, outside the 101xx block of
			// LayoutSelectHelpId (10119) and LayoutPanHelpId (10122). No member here returns 10120
			// or 10121.
			return 67241;
		}

		public static int ZoomOutHelpId()
		{
			return 67242;
		}

		public static int LayoutPanHelpId()
		{
			return 10122;
		}

		//''Layout Style Bar
		public static int FontFamilyHelpId()
		{
			return 10123;
		}

		public static int FontSizeHelpId()
		{
			return 10124;
		}

		public static int IncreaseFontSizeHelpId()
		{
			return 10125;
		}

		public static int DecreaseFontSizeHelpId()
		{
			return 10126;
		}

		public static int BoldHelpId()
		{
			return 10127;
		}

		public static int ItalicHelpId()
		{
			return 10128;
		}

		public static int FontColorHelpId()
		{
			return 10129;
		}

		public static int LeftAlignTextHelpId()
		{
			return 10130;
		}

		public static int CenterTextHelpId()
		{
			return 10131;
		}

		public static int RightAlignTextHelpId()
		{
			return 10132;
		}

		public static int LineSpacingHelpId()
		{
			return 10133;
		}

		public static int RegionStyleHelpid()
		{
			return 10134;
		}

		public static int LineStyleHelpId()
		{
			return 10135;
		}

		public static int FrameStyleHelpId()
		{
			return 10136;
		}

		public static int SymbolStyleHelpId()
		{
			// Returns 10042, outside the 10134 to 10149 run of the neighbouring style ids. 10041
			// and 10043 belong to LayoutFrameOrientationHelpId and MapBasicWindowHelpId.
			return 10042;
		}

		public static int ModifyStyleHelpId()
		{
			return 10140;
		}

		public static int ReorderHelpId()
		{
			return 10137;
		}

		public static int AlignHelpId()
		{
			return 10138;
		}

		public static int UnderlineHelpId()
		{
			return 10147;
		}

		public static int CapitalizeHelpId()
		{
			return 10148;
		}

		public static int ExpandedHelpId()
		{
			return 10149;
		}

		public static int FontShadowHelpId()
		{
			return 10170;
		}

		public static int FontHaloHelpId()
		{
			return 10171;
		}

		public static int FontHighlightHelpId()
		{
			return 10172;
		}

		public static int LabelBackgroundColorHelpid()
		{
			return 10173;
		}

		//''Copyright help
		public static int CopyrightHelpId()
		{
			return 66743;
		}

		//''Options Menu
		public static int LayoutOptionsHelpId()
		{
			return 10157;
		}

		//''LAYOUT TOOLBAR HelpID
		//'Text Style Toolbar
		public static int LayoutTextStyleHelpId()
		{
			return 66040;
		}
		//'Align - Orient - Space Objects Toolbar
		public static int LayoutFrameOrientationHelpId()
		{
			return 10041;
		}

		public static int SnapToLeftHelpId()
		{
			// The snap and align ids run from 66447 to 66452 in declaration order, one id per
			// toolbar action.
			return 66447;
		}

		public static int SnapToRightHelpId()
		{
			return 66448;
		}

		public static int SnapToTopHelpId()
		{
			return 66449;
		}

		public static int SnapToBottomHelpId()
		{
			return 66450;
		}

		public static int AlignHorizontalCenterHelpId()
		{
			return 66451;
		}

		public static int AlignVerticalCenterHelpId()
		{
			return 66452;
		}

		//'Insert Map and Browser Layout window
		public static int AddMapFrameHelpId()
		{
			return 68437;
		}

		public static int AddBrowserFrameHelpId()
		{
			return 68438;
		}

		//''MapBasic Window
		public static int MapBasicWindowHelpId()
		{
			return 10043;
		}

		//''Symbol Dialog
		public static int SymbolRotationHelpId()
		{
			return 10044;
		}
		//'Layer Control
		public static int LayerTranslucencyHelpId()
		{
			return 10141;
		}
		//'LayerProps - LabelProps
		public static int LabelTranslucencyHelpId()
		{
			return 10142;
		}

		//'BROWSER
		public static int InsertPolylineHelpId()
		{
			return 10038;
		}
		public static int InsertPolygonHelpId()
		{
			return 10039;
		}

		//'LABEL STYLE PANE
		public static int LabelContentHelpId()
		{
			return 10143;
		}
		public static int LabelPlacementHelpId()
		{
			return 10144;
		}
		public static int LabelLinesHelpId()
		{
			return 10145;
		}
		public static int EnablePreviewsHelpId()
		{
			return 10146;
		}

		public static int ProjectionDialogHelpId()
		{
			// ProjectionDialogHelpId returns 1870, another four-digit id outside the 100xx block.
			return 1870;
		}

		public static int LabelRulesHelpId()
		{
			return 10160;
		}

		public static int LRAutosizeHelpId()
		{
			// The label-rule ids 10160 to 10169 are consecutive in declaration order, starting
			// from LabelRulesHelpId.
			return 10161;
		}

		public static int LRAutosizeCalloutHelpId()
		{
			return 10162;
		}

		public static int LRAutosizeOverflowHelpId()
		{
			return 10163;
		}

		public static int LRAutopositionHelpId()
		{
			return 10164;
		}

		public static int LRAutopositionCalloutHelpId()
		{
			return 10165;
		}

		public static int LRAutopositionOverflowHelpId()
		{
			return 10166;
		}

		public static int LRCentroidHelpId()
		{
			return 10167;
		}

		public static int LRFontReductionHelpId()
		{
			return 10168;
		}

		public static int LRFontSizeHelpId()
		{
			return 10169;
		}

		//''Preferences
		public static int WorkspacePrefDialogHelpId()
		{
			return 10150;
		}

		public static int ApplicationPrefDialogHelpId()
		{
			return 10151;
		}

		public static int MapBasicPrefDialogHelpId()
		{
			return 10152;
		}

		public static int WindowListPrefDialogHelpId()
		{
			return 10153;
		}

		public static int TaskManagerPrefDialogHelpId()
		{
			return 10154;
		}

		public static int ExplorerPrefDialogHelpId()
		{
			return 10155;
		}

		public static int UserExperienceProgramHelpId()
		{
			return 10156;
		}

		public static int SymbolDialogHelpID()
		{
			return 10175;
		}

		public static int RibbonCustomizationDialogHelpID()
		{
			return 10179;
		}

		public static int QATCustomizationDialogHelpID()
		{
			return 10180;
		}

		public static int MiniToolbarCustomizationDialogHelpID()
		{
			return 10181;
		}

		public static int LayoutToolbarCustomizationDialogHelpID()
		{
			return 10182;
		}

		public static int DrawModeMapbasic()
		{
			// The draw mode is a single literal code, 21. It is not part of any bit-flag set in
			// this class.
			return 21;
		}

		//'Constants for sample program-----------------------------------------------
		public static int PushButton()
		{
			// The button kinds are powers of two: 1 push, 2 toggle, 4 tool and 8 separator. They
			// can therefore be tested bitwise as well as by equality.
			return 1;
		}

		public static int ToolButton()
		{
			return 4;
		}

		public static int ToggleButton()
		{
			return 2;
		}

		public static int Separator()
		{
			return 8;
		}

		public static short ThmDotDensitySquareMinWidth()
		{
			// These bound dot sizes. Square dots have a minimum width of 1 and circle dots a
			// minimum of 2, with 25 as the maximum for both, so circle widths run from 2 to 25 and
			// square widths from 1 to 25.
			return 1;
		}

		public static short ThmDotDensityCircleMinWidth()
		{
			return 2;
		}

		public static short ThmDotDensityMaxDotWidth()
		{
			return 25;
		}

		public static int ThmRangedMapsHelpId()
		{
			// Each theme kind owns a block of one hundred ids: ranged 1003xx, bar 1004xx, pie
			// 1005xx, graduated symbol 1006xx, dot density 1007xx and individual 1008xx. The
			// ...Maps entry takes x00, and its options count up from x01.
			return 100300;
		}

		public static int ThmRangedFieldHelpId()
		{
			return 100301;
		}

		public static int ThmRangedMethodEqualCountHelpId()
		{
			return 100302;
		}

		public static int ThmRangedMethodEqualRangesHelpId()
		{
			return 100303;
		}

		public static int ThmRangedMethodStdDevHelpId()
		{
			return 100304;
		}

		public static int ThmRangedMethodNaturalBreakHelpId()
		{
			return 100305;
		}

		public static int ThmRangedMethodQuantileHelpId()
		{
			return 100306;
		}

		public static int ThmRangedMethodCustomHelpId()
		{
			return 100307;
		}

		public static int ThmRangedRangeCountHelpId()
		{
			return 100308;
		}

		public static int ThmRangedRoundByHelpId()
		{
			return 100309;
		}

		public static int ThmRangedColorPaletteHelpId()
		{
			return 100310;
		}

		public static int ThmBarMapsHelpId()
		{
			return 100400;
		}

		public static int ThmBarChartTypeStackedHelpId()
		{
			return 100401;
		}

		public static int ThmBarChartTypeStackedGraduatedHelpId()
		{
			return 100402;
		}

		public static int ThmBarChartTypeMultipleHelpId()
		{
			return 100403;
		}

		public static int ThmBarMultipleIndependentHelpId()
		{
			return 100404;
		}

		public static int ThmBarGraduationSqrtHelpId()
		{
			return 100405;
		}

		public static int ThmBarGraduationConstHelpId()
		{
			return 100406;
		}

		public static int ThmBarGraduationLogHelpId()
		{
			return 100407;
		}

		public static int ThmBarHeightHelpId()
		{
			return 100408;
		}

		public static int ThmBarWidthHelpId()
		{
			return 100409;
		}

		public static int ThmBarOrientationHelpId()
		{
			return 100410;
		}

		public static int ThmPieMapsHelpId()
		{
			return 100500;
		}

		public static int ThmPieChartTypeWholePieHelpId()
		{
			return 100501;
		}

		public static int ThmPieChartTypeHalfPieHelpId()
		{
			return 100502;
		}

		public static int ThmPieGraduationSqrtHelpId()
		{
			return 100503;
		}

		public static int ThmPieGraduationConstHelpId()
		{
			return 100504;
		}

		public static int ThmPieGraduationLogHelpId()
		{
			return 100505;
		}

		public static int ThmPieGraduationNoneHelpId()
		{
			return 100506;
		}

		public static int ThmPieSizeHelpId()
		{
			return 100507;
		}

		public static int ThmPieStartAngleHelpId()
		{
			return 100508;
		}

		public static int ThmPieOrientationHelpId()
		{
			return 100509;
		}

		public static int ThmGraduatedSymbolMapsHelpId()
		{
			return 100600;
		}

		public static int ThmGraduatedSymbolFieldHelpId()
		{
			return 100601;
		}

		public static int ThmGraduatedSymbolGraduationSqrtHelpId()
		{
			return 100602;
		}

		public static int ThmGraduatedSymbolGraduationConstHelpId()
		{
			return 100603;
		}

		public static int ThmGraduatedSymbolGraduationLogHelpId()
		{
			return 100604;
		}

		public static int ThmGraduatedSymbolPositiveSymbolHelpId()
		{
			return 100605;
		}

		public static int ThmGraduatedSymbolNegativeSymbolHelpId()
		{
			return 100606;
		}

		public static int ThmGraduatedSymbolShowNegativeValuesHelpId()
		{
			return 100607;
		}

		public static int ThmGraduatedSymbolSizeHelpId()
		{
			return 100608;
		}

		public static int ThmGraduatedSymbolIncreaseSizeHelpId()
		{
			return 100609;
		}

		public static int ThmGraduatedSymbolDecreaseSizeHelpId()
		{
			return 100610;
		}

		public static int ThmGraduatedSymbolAtValueHelpId()
		{
			return 100611;
		}

		public static int ThmDotDensityMapsHelpId()
		{
			return 100700;
		}

		public static int ThmDotDensityFieldHelpId()
		{
			return 100701;
		}

		public static int ThmDotDensityChartTypeSquareHelpId()
		{
			return 100702;
		}

		public static int ThmDotDensityChartTypeCircleHelpId()
		{
			return 100703;
		}

		public static int ThmDotDensitySizeHelpId()
		{
			return 100704;
		}

		public static int ThmDotDensityIncreaseSizeHelpId()
		{
			return 100705;
		}

		public static int ThmDotDensityDecreaseSizeHelpId()
		{
			return 100706;
		}

		public static int ThmDotDensityValuePerDotHelpId()
		{
			return 100707;
		}

		public static int ThmDotDensityDotColorHelpId()
		{
			return 100708;
		}

		public static int ThmIndividualMapsHelpId()
		{
			return 100800;
		}

		public static int ThmIndividualFieldHelpId()
		{
			return 100801;
		}

		public static int ThmIndividualColorPaletteHelpId()
		{
			return 100802;
		}

		public static int ThmFileSaveAsTemplateHelpId()
		{
			// The theme-file block starts at 100901 and has no x00 entry, unlike the theme-kind
			// blocks above.
			return 100901;
		}

		public static int ThmFileSaveHelpId()
		{
			return 100902;
		}

		public static int ThmFileRemoveHelpId()
		{
			return 100903;
		}

		public static int ThmFileRefreshHelpId()
		{
			return 100904;
		}

		public static int ThmThemeStyleHelpId()
		{
			return 100905;
		}

		public static int LiApiSignUpDialogHelpId()
		{
			// The LiApi block runs from 101100 to 101104. It sits next to RecentQueriesHelpId
			// (101200) and TimeSeriesExportHelpId (101300).
			return 101100;
		}

		public static int LiApiCredentialDialogHelpId()
		{
			return 101101;
		}

		public static int LiApiUpgradePlanHelpId()
		{
			return 101102;
		}

		public static int LiApiAddOtherAccountHelpId()
		{
			return 101103;
		}

		public static int LiApiForgotCredentialsDialogHelpId()
		{
			return 101104;
		}

		//'TimeSeriesHelpID
		public static int TimeSeriesExportHelpId()
		{
			return 101300;
		}

		//'EditableNative object is used for Create New Table.
		public unsafe static string EditableNative()
		{
			// Each named-text method from here on builds a new managed string from a Module1
			// pointer on every call. No result is cached, and every call returns a fresh copy.
			return new string(global::Module1.EditableNativeText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableNativeX()
		{
			return new string(global::Module1.EditableNativeXText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableAccess()
		{
			return new string(global::Module1.EditableAccessText);
		}
		//'CreateTable object is used for Create New Table.
		public unsafe static string CreateTable()
		{
			return new string(global::Module1.CreateTableText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableGeoPackage()
		{
			return new string(global::Module1.EditableGeoPackageText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableOGR()
		{
			return new string(global::Module1.EditableOGRText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableRDB()
		{
			return new string(global::Module1.EditableRDBText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string EditableSQLLite()
		{
			return new string(global::Module1.EditableSQLLiteText);
		}
		//'EditableTable object is used for Create New Table.
		public unsafe static string UniversalData()
		{
			return new string(global::Module1.UniversalDataText);
		}
		//'Bing Maps
		public unsafe static string BingAerial()
		{
			// The Bing names are read from Module1 in the same way as the table-type names above.
			return new string(global::Module1.BingAerialText);
		}
		public unsafe static string BingHybrid()
		{
			return new string(global::Module1.BingHybridText);
		}
		public unsafe static string BingRoad()
		{
			return new string(global::Module1.BingRoadText);
		}

		/// <summary>
		/// The feature names below follow the same pattern. Each reads one Module1 text field whose
		/// name is the method name plus Text.
		/// </summary>
		public unsafe static string MoveMapTo()
		{
			return new string(global::Module1.MoveMapToText);
		}

		public unsafe static string Gridding()
		{
			return new string(global::Module1.GriddingText);
		}

		public unsafe static string RasterAnalysis()
		{
			return new string(global::Module1.RasterAnalysisText);
		}

		public unsafe static string DisableAds()
		{
			return new string(global::Module1.DisableAdsText);
		}

		public unsafe static string ComEnabled()
		{
			return new string(global::Module1.ComEnabledText);
		}

		public unsafe static string EnableAutosaveWorkspace()
		{
			return new string(global::Module1.EnableAutosaveWorkspaceText);
		}

		public unsafe static string EnableBackupWorkspace()
		{
			return new string(global::Module1.EnableBackupWorkspaceText);
		}

		public unsafe static string EnableSaveWorkspacePrompt()
		{
			return new string(global::Module1.EnableSaveWorkspacePromptText);
		}

		public unsafe static string SqlWindow()
		{
			return new string(global::Module1.SqlWindowText);
		}

		public unsafe static string EnableSqlScripts()
		{
			return new string(global::Module1.EnableSqlScriptsText);
		}

		public unsafe static string ThreeD()
		{
			return new string(global::Module1.ThreeDText);
		}

		public unsafe string AggregationDialog()
		{
			// Unlike its neighbours, this is an instance member, so it needs a ConstantsC object.
			// It still reads the same static Module1 text regardless of which instance is used.
			return new string(global::Module1.AggregationDialogText);
		}
		public unsafe string SelectionByLocationDialog()
		{
			// Also an instance member like AggregationDialog. Every instance returns the same
			// Module1 text.
			return new string(global::Module1.SelectionByLocationDialogText);
		}

		//for Style
		public unsafe static string LayoutStyleControls()
		{
			// The style-control names each wrap the Module1 field of the same name plus Text,
			// copied fresh on each call.
			return new string(global::Module1.LayoutStyleControlsText);
		}
		public unsafe static string LayoutFrameStyleControls()
		{
			return new string(global::Module1.LayoutFrameStyleControlsText);
		}
		public unsafe static string LayoutGuideAndGridControls()
		{
			return new string(global::Module1.LayoutGuideAndGridControlsText);
		}
		public unsafe static string LegendGridStyleControls()
		{
			return new string(global::Module1.LegendGridStyleControlsText);
		}
		public unsafe static string LabelContentControls()
		{
			return new string(global::Module1.LabelContentControlsText);
		}
		public unsafe static string LabelPlacementControls()
		{
			return new string(global::Module1.LabelPlacementControlsText);
		}
		public unsafe static string LabelStyleControls()
		{
			return new string(global::Module1.LabelStyleControlsText);
		}

		public unsafe static string LayerTranslucencyControls()
		{
			// The layer control names follow the same pattern: for example, LayerStyleControls
			// reads LayerStyleControlsText.
			return new string(global::Module1.LayerTranslucencyControlsText);
		}

		public unsafe static string LayerStyleControls()
		{
			return new string(global::Module1.LayerStyleControlsText);
		}

		public unsafe static string LayerImageStyleControls()
		{
			return new string(global::Module1.LayerImageStyleControlsText);
		}
		//for MapBasic Window
		public unsafe static string MB_AlterTable()
		{
			// Each MapBasic command text wraps one Module1 field. The MB_ prefix becomes Mb in the
			// field name; for example, MB_AlterTable reads MbAlterTableText.
			return new string(global::Module1.MbAlterTableText);
		}
		public unsafe static string MB_CommitTable()
		{
			return new string(global::Module1.MbCommitTableText);
		}
		public unsafe static string MB_Delete()
		{
			return new string(global::Module1.MbDeleteText);
		}
		public unsafe static string MB_Export()
		{
			return new string(global::Module1.MbExportText);
		}
		public unsafe static string MB_Import()
		{
			return new string(global::Module1.MbImportText);
		}
		public unsafe static string MB_PackTable()
		{
			return new string(global::Module1.MbPackTableText);
		}
		public unsafe static string MB_RenameTable()
		{
			return new string(global::Module1.MbRenameTableText);
		}
		public unsafe static string MB_RollbackTable()
		{
			return new string(global::Module1.MbRollbackTableText);
		}
		public unsafe static string MB_RunApplication()
		{
			return new string(global::Module1.MbRunApplicationText);
		}
		public unsafe static string MB_SaveWorkspace()
		{
			return new string(global::Module1.MbSaveWorkspaceText);
		}
		public unsafe static string MB_SaveMws()
		{
			return new string(global::Module1.MbSaveMwsText);
		}
		public unsafe static string MB_SaveWindow()
		{
			return new string(global::Module1.MbSaveWindowText);
		}
		public unsafe static string MB_DropTable()
		{
			return new string(global::Module1.MbDropTableText);
		}
		public unsafe static string MB_DropMap()
		{
			return new string(global::Module1.MbDropMapText);
		}
		public unsafe static string MB_DropIndex()
		{
			return new string(global::Module1.MbDropIndexText);
		}
		public unsafe static string MB_Update()
		{
			return new string(global::Module1.MbUpdateText);
		}
		public unsafe static string MB_UpdateRedistricter()
		{
			return new string(global::Module1.MbUpdateRedistricterText);
		}

		public unsafe static string MB_ObjectsCombine()
		{
			// The object-operation texts keep the same mapping; for example, MB_ObjectsCombine
			// reads MbObjectsCombineText.
			return new string(global::Module1.MbObjectsCombineText);
		}
		public unsafe static string MB_ObjectsEnclose()
		{
			return new string(global::Module1.MbObjectsEncloseText);
		}
		public unsafe static string MB_ObjectsCheck()
		{
			return new string(global::Module1.MbObjectsCheckText);
		}
		public unsafe static string MB_ObjectsClean()
		{
			return new string(global::Module1.MbObjectsCleanText);
		}
		public unsafe static string MB_ObjectsSnap()
		{
			return new string(global::Module1.MbObjectsSnapText);
		}
		public unsafe static string MB_ObjectsExplode()
		{
			return new string(global::Module1.MbObjectsExplodeText);
		}
		public unsafe static string MB_ObjectsOffset()
		{
			return new string(global::Module1.MbObjectsOffsetText);
		}
		public unsafe static string MB_ObjectsMove()
		{
			return new string(global::Module1.MbObjectsMoveText);
		}
		public unsafe static string MB_ObjectsPLineSplit()
		{
			return new string(global::Module1.MbObjectsPLineSplitText);
		}
		public unsafe static string MB_ObjectsSplit()
		{
			return new string(global::Module1.MbObjectsSplitText);
		}
		public unsafe static string MB_ObjectsErase()
		{
			return new string(global::Module1.MbObjectsEraseText);
		}
		public unsafe static string MB_ObjectsIntersect()
		{
			return new string(global::Module1.MbObjectsIntersectText);
		}
		public unsafe static string MB_ObjectsOverlay()
		{
			return new string(global::Module1.MbObjectsOverlayText);
		}
		public unsafe static string MB_CreateTable()
		{
			return new string(global::Module1.MbCreateTableText);
		}

		public unsafe static string MB_CreateRedistricter()
		{
			return new string(global::Module1.MbCreateRedistricterText);
		}

		public unsafe static string MB_DDEExecute()
		{
			// The DDE command texts use the same mapping, from MB_DDEExecute to MbDDEExecuteText.
			return new string(global::Module1.MbDDEExecuteText);
		}
		public unsafe static string MB_DDEPoke()
		{
			return new string(global::Module1.MbDDEPokeText);
		}
		public unsafe static string MB_DDETerminate()
		{
			return new string(global::Module1.MbDDETerminateText);
		}
		public unsafe static string MB_DDETerminateAll()
		{
			return new string(global::Module1.MbDDETerminateAllText);
		}
		public unsafe static string MB_Insert()
		{
			return new string(global::Module1.MbInsertText);
		}
		public unsafe static string MB_Server()
		{
			return new string(global::Module1.MbServerText);
		}
		public unsafe static string MB_SetDigitizer()
		{
			return new string(global::Module1.MbSetDigitizerText);
		}
		public unsafe static string MB_SetRedistricter()
		{
			return new string(global::Module1.MbSetRedistricterText);
		}
		public unsafe static string MB_SetTarget()
		{
			return new string(global::Module1.MbSetTargetText);
		}
		public unsafe static string MB_SetTableInUse()
		{
			return new string(global::Module1.MbSetTableInUseText);
		}
		public unsafe static string MB_AddCustomFrame()
		{
			// Reads MbAddCustomFrameText like the rest of the group, returning a new string on
			// each call.
			return new string(global::Module1.MbAddCustomFrameText);
		}
	}
}
