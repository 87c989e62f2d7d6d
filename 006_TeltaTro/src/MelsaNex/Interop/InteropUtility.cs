/*
 * Static helpers that connect managed code to the native application reached through Module1. They
 * cover date parsing, formatting and arithmetic, resource and handle lookups, context-menu and
 * edit-menu upkeep for WPF controls, table filters, colour and pen-width conversion, and unique
 * file-name generation. Most methods are thin wrappers that turn native short or int flags into
 * bool and native character pointers into managed strings. The date helpers report failure both
 * through their return value and through Module1.SetError. The locale and charset properties store
 * into static fields shared by every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Dialogs;
using Microsoft.Win32.SafeHandles;

namespace TeltaTro.MelsaNex.Interop
{
	public partial class InteropUtility
	{
		/// <summary>
		/// Parses str with exactly the given format. It uses locale when that names a valid culture
		/// and the current thread culture otherwise. A blank str, a parse failure or any exception
		/// returns false and records the same native error. After a parse failure TryParseExact
		/// leaves dateTime at DateTime.MinValue, while a blank str leaves it untouched.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private static bool StringToDateTime(string str, string format, string locale, ref DateTime dateTime)
		{
			bool result = false;
			try
			{
				if (!string.IsNullOrWhiteSpace(str))
				{
					CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
					if (!string.IsNullOrWhiteSpace(locale))
					{
						// An unknown locale name makes the CultureInfo constructor throw. That is
						// caught here, so a bad locale falls back to the thread culture instead of
						// failing the parse.
						try
						{
							cultureInfo = new CultureInfo(locale);
						}
						catch (Exception)
						{
							cultureInfo = Thread.CurrentThread.CurrentCulture;
						}
					}
					result = DateTime.TryParseExact(str, format, cultureInfo, DateTimeStyles.None, out dateTime);
				}
			}
			catch (Exception)
			{
				result = false;
			}
			if (!result)
			{
				Module1.SetError(4, 854);
			}
			return result;
		}

		/// <summary>
		/// Formats dateTime with format and a culture chosen as in StringToDateTime. A blank
		/// format, or one the culture rejects, returns null and records the native error, so
		/// callers must check for null.
		/// </summary>
		public static string DateTimeToString(DateTime dateTime, string format, string locale)
		{
			string result = null;
			try
			{
				if (!string.IsNullOrWhiteSpace(format))
				{
					CultureInfo provider = Thread.CurrentThread.CurrentCulture;
					if (!string.IsNullOrWhiteSpace(locale))
					{
						try
						{
							provider = new CultureInfo(locale);
						}
						catch (Exception)
						{
							provider = Thread.CurrentThread.CurrentCulture;
						}
					}
					result = dateTime.ToString(format, provider);
				}
			}
			catch (Exception)
			{
				result = null;
			}
			if (result == null)
			{
				Module1.SetError(4, 854);
			}
			return result;
		}

		/// <summary>
		/// Adds count units to dateTime in place. An unknown unit, or a result outside the DateTime
		/// range, returns false and leaves dateTime unchanged. Day, week, hour, minute and second
		/// keep the fraction of count. Month, year, decade and century truncate it first, so 2.7
		/// decades adds 20 years and 1.9 months adds one month.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool DateTimeAdd(ref DateTime dateTime, double count, DateTimeUnit unit)
		{
			bool result = true;
			try
			{
				if (unit == DateTimeUnit.Day)
				{
					dateTime = dateTime.AddDays(count);
				}
				else if (unit == DateTimeUnit.Week)
				{
					dateTime = dateTime.AddDays(count * 7.0);
				}
				else if (unit == DateTimeUnit.Month)
				{
					dateTime = dateTime.AddMonths((int)count);
				}
				else if (unit == DateTimeUnit.Year)
				{
					dateTime = dateTime.AddYears((int)count);
				}
				else if (unit == DateTimeUnit.Hour)
				{
					dateTime = dateTime.AddHours(count);
				}
				else if (unit == DateTimeUnit.Minute)
				{
					dateTime = dateTime.AddMinutes(count);
				}
				else if (unit == DateTimeUnit.Second)
				{
					dateTime = dateTime.AddSeconds(count);
				}
				else if (unit == DateTimeUnit.Decade)
				{
					dateTime = dateTime.AddYears((int)count * 10);
				}
				else if (unit == DateTimeUnit.Century)
				{
					dateTime = dateTime.AddYears((int)count * 100);
				}
				else
				{
					result = false;
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The wide-char overload passes true as the last argument of the four-argument
		/// StringToChar, and the sbyte overload passes false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool StringToChar(string str, char* buf, ulong nbuf)
		{
			return InteropUtility.StringToChar(str, buf, nbuf, true);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool StringToChar(string str, sbyte* buf, ulong nbuf)
		{
			return InteropUtility.StringToChar(str, buf, nbuf, false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsValidDocumentWindowId(long winId)
		{
			return winId != 0L;
		}

		public static IntPtr StringToHGlobal(string str)
		{
			return Marshal.StringToHGlobalUni(str);
		}

		public unsafe static HINSTANCE__* GetAppInstance()
		{
			return (HINSTANCE__*)Module1.get_value(0L, 10001);
		}

		public unsafe static HINSTANCE__* GetResDllInstance()
		{
			return (HINSTANCE__*)Module1.get_value(0L, 10038);
		}

		public unsafe static HINSTANCE__* GetNonLocalizedResInstance()
		{
			return (HINSTANCE__*)Module1.get_value(0L, 10061);
		}

		public unsafe static Bitmap GetStyleSwatch(global::TOOL_SETTINGS* pToolSettings, ValueType rect, StyleSwatchType swatchType)
		{
			return InteropUtility.GetStyleSwatchEx(pToolSettings, rect, swatchType, false);
		}

		/// <summary>
		/// A zero handle returns null without calling GetStyleSwatchEx.
		/// </summary>
		public unsafe static Bitmap GetStyleSwatch(ulong hToolSettings, ValueType rect, StyleSwatchType swatchType)
		{
			Bitmap result = null;
			if (hToolSettings != 0uL)
			{
				result = InteropUtility.GetStyleSwatchEx(hToolSettings, rect, swatchType, false);
			}
			return result;
		}

		/// <summary>
		/// The type the dialog reports is thrown away; only the edited expression and the OK result
		/// reach the caller.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ShowExpressionDialog(ref string expression, string tableAlias)
		{
			ALLTYPE_TYPE outputType = default(ALLTYPE_TYPE);
			return InteropUtility.ShowExpressionDialog(ref expression, tableAlias, ref outputType);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ShowExpressionDialog(ref string expression, ulong hTable, uint dataType)
		{
			ALLTYPE_TYPE outputType = default(ALLTYPE_TYPE);
			return InteropUtility.ShowExpressionDialog(ref expression, hTable, dataType, ref outputType);
		}

		public static ulong TableAliasToHandle(string tableAlias)
		{
			return InteropUtility.TableAliasToHandle(tableAlias, 0);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsInUse(ulong hTable)
		{
			return Module1.IsTableInUse(hTable) != 0;
		}

		public unsafe static string GetResString(int resId)
		{
			return new string(Module1.strres(resId));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CheckEsc()
		{
			return Module1.CheckEsc() != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CheckEsc4Update([MarshalAs(UnmanagedType.U1)] bool bReset)
		{
			return Module1.CheckEsc4Update((short)(bReset ? 1 : 0)) != 0;
		}

		public static void ShowWaitCursor()
		{
			Module1.wait_cursor2();
		}

		public static long GetActiveMapWindow(int winType)
		{
			return Module1.get_last_active_window(winType);
		}

		public static long GetActiveMap()
		{
			return Module1.get_last_active_window(1);
		}

		public static long GetFrontDocWindow()
		{
			return Module1.get_front_doc_window();
		}

		public static int MapBasicWindowIDFromWindow(long win)
		{
			return Module1.MapBasicWindowIDFromWindowID(win);
		}

		public static long WindowIdFromMapBasicWindowId(int id)
		{
			return Module1.WindowIDFromMapBasicWindowID(id);
		}

		public static void OpenHelpContext(uint contextId)
		{
			Module1.HelpContext(1, contextId);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CanWriteTabMetadata(ulong hTable)
		{
			return Module1.TabMetadataCanWrite(hTable) == 1;
		}

		/// <summary>
		/// The hotlink handle is returned even when creation gives zero. Init and the metadata read
		/// run only for a non-zero handle, so callers must test the result.
		/// </summary>
		public static ulong ReadHotlinkMetaData(ulong hTable)
		{
			ulong hHotlink = Module1.HotlinkCreate();
			if (hHotlink != 0uL)
			{
				Module1.HotlinkInit(hHotlink, hTable);
				Module1.HotlinkReadMetadata(hHotlink);
			}
			return hHotlink;
		}

		/// <summary>
		/// Maps an id to a context menu number; an id not listed maps to 0 and is still passed on.
		/// The overload below repeats this table and differs only by passing position 0,0, so any
		/// change must be made to both.
		/// </summary>
		public static void DisplayContextMenu(int id, double x, double y)
		{
			int contextMenu = 0;
			switch (id)
			{
			case 17:
				contextMenu = 1;
				break;
			case 18:
				contextMenu = 33;
				break;
			case 23:
				contextMenu = 27;
				break;
			case 33:
			case 34:
			case 35:
			case 38:
				contextMenu = 31;
				break;
			case 50:
				contextMenu = 35;
				break;
			}
			Module1.OpenContextMenuOrRePositionContextMenu(contextMenu, id, x, y);
		}

		public static void DisplayContextMenu(int id)
		{
			int contextMenu = 0;
			switch (id)
			{
			case 17:
				contextMenu = 1;
				break;
			case 18:
				contextMenu = 33;
				break;
			case 23:
				contextMenu = 27;
				break;
			case 33:
			case 34:
			case 35:
			case 38:
				contextMenu = 31;
				break;
			case 50:
				contextMenu = 35;
				break;
			}
			Module1.OpenContextMenuOrRePositionContextMenu(contextMenu, id, 0.0, 0.0);
		}

		public static void EnableMenu(int menuitem, short enable)
		{
			Module1.EnableMenu(menuitem, enable);
		}

		public static Bitmap MiBitmapToBitmap(ulong hMiBitmap)
		{
			return InteropUtility.MiBitmapToBitmapTransparent(hMiBitmap, false);
		}

		public static int GetLcOverridesCount()
		{
			return Module1.dlgovr_GetOverrideCount();
		}

		/// <summary>
		/// Always uses the invariant culture, so the decimal separator is a dot whatever the user's
		/// locale. With max precision the G17 format keeps every significant digit, so 0.1 gives
		/// 0.10000000000000001 instead of 0.1.
		/// </summary>
		public static string DoubleToMBString(double d, [MarshalAs(UnmanagedType.U1)] bool BWithMaxPrecision)
		{
			return BWithMaxPrecision ? d.ToString("G17", CultureInfo.InvariantCulture) : d.ToString(CultureInfo.InvariantCulture);
		}

		public static string DoubleToMBString(double d)
		{
			return InteropUtility.DoubleToMBString(d, false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool SelectionIsNewSet()
		{
			return Module1.sel_selection_is_new_set() != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsBaseTableClosing(ulong hBaseTable)
		{
			// Also true whenever the global interactive-close flag is set, which makes every table
			// count as closing while it is on.
			return Module1.BaseTableIsClosing(hBaseTable) != 0 || Module1.bInteractiveTableClose != 0;
		}

		/// <summary>
		/// A parent set in hDialogCenteredParent takes precedence. Only when it is null is
		/// obtain_dialog_owner asked for an owner of the given window type.
		/// </summary>
		public unsafe static IntPtr ObtainDialogOwner(e_win_type wtype)
		{
			IntPtr owner;
			if (Module1.hDialogCenteredParent != null)
			{
				owner = new IntPtr((void*)Module1.hDialogCenteredParent);
			}
			else
			{
				owner = new IntPtr((void*)Module1.obtain_dialog_owner(wtype));
			}
			return owner;
		}

		public unsafe static short testGrid(global::table* pTable)
		{
			return Module1.filter_gridtables(pTable);
		}

		public unsafe static short testQueries(global::table* pTable)
		{
			return Module1.filter_QueryTables(pTable);
		}

		public unsafe static short testRaster(global::table* pTable)
		{
			return Module1.filter_rastertables(pTable);
		}

		public unsafe static short testShapefiles(global::table* pTable)
		{
			return Module1.filter_shapetable(pTable);
		}

		public unsafe static short testWFS(global::table* pTable)
		{
			return Module1.filter_WFStables(pTable);
		}

		public unsafe static short testWMS(global::table* pTable)
		{
			return Module1.filter_WMStables(pTable);
		}

		public unsafe static short testFME(global::table* pTable)
		{
			return Module1.filter_FMEtables(pTable);
		}

		public unsafe static short testTileServer(global::table* pTable)
		{
			return Module1.filter_tileservertables(pTable);
		}

		public unsafe static short testGeoPackage(global::table* pTable)
		{
			return Module1.filter_GeoPackageTable(pTable);
		}

		public unsafe static short testOgr(global::table* pTable)
		{
			return Module1.filter_OgrTable(pTable);
		}

		public unsafe static HWND__* GetApplicationHWND()
		{
			// The first get_value result is the handle for the second lookup, so the two calls
			// must stay nested in this order.
			return (HWND__*)Module1.get_value(Module1.get_value(0L, 301), 602);
		}

		/// <summary>
		/// Brings the host's edit menu in line with the focused WPF element, enabling each item
		/// from the matching ApplicationCommands.CanExecute. A null element leaves the menu as it
		/// is.
		/// </summary>
		public unsafe static void MaintainEditMenuForWpfControl(IInputElement inputElement)
		{
			if (inputElement != null)
			{
				Module1.bEditMenuSetupForEditControl = 1;
				Module1.ChangeMenuText(203, Module1.strres(2142));
				Module1.ChangeMenuText(204, Module1.strres(2144));
				bool canCut = ApplicationCommands.Cut.CanExecute(null, inputElement);
				Module1.EnableMenu(202, (short)(canCut ? 1 : 0));
				bool canCopy = ApplicationCommands.Copy.CanExecute(null, inputElement);
				Module1.EnableMenu(203, (short)(canCopy ? 1 : 0));
				bool canPaste = ApplicationCommands.Paste.CanExecute(null, inputElement);
				Module1.EnableMenu(204, (short)(canPaste ? 1 : 0));
				bool canDelete = ApplicationCommands.Delete.CanExecute(null, inputElement);
				Module1.EnableMenu(205, (short)(canDelete ? 1 : 0));
				bool canUndo = ApplicationCommands.Undo.CanExecute(null, inputElement);
				bool canRedo = ApplicationCommands.Redo.CanExecute(null, inputElement);
				short undoRedoEnable;
				// Menu id 201 is enabled when either undo or redo is possible. Its checked state
				// is cleared when undo is available and set when only redo is.
				if (canUndo)
				{
					Module1.SetChecked(201, 0);
					undoRedoEnable = 1;
				}
				else
				{
					if (canRedo)
					{
						Module1.SetChecked(201, 1);
						undoRedoEnable = 1;
					}
					else
					{
						undoRedoEnable = 0;
					}
				}
				Module1.EnableMenu(201, undoRedoEnable);
				Module1.EnableMenu(2917, (short)(canRedo ? 1 : 0));
				Module1.EnableMenu(2916, (short)(canUndo ? 1 : 0));
				// For a TextBox or RichTextBox, menu id 205 is decided again by whether text is
				// selected, overriding the Delete CanExecute result set above; other elements keep
				// that result.
				TextBox textBox = inputElement as TextBox;
				if (textBox != null)
				{
					bool hasSelection = textBox.SelectionLength > 0;
					Module1.EnableMenu(205, (short)(hasSelection ? 1 : 0));
				}
				else
				{
					RichTextBox richTextBox = inputElement as RichTextBox;
					if (richTextBox != null)
					{
						bool hasSelection = !richTextBox.Selection.IsEmpty;
						Module1.EnableMenu(205, (short)(hasSelection ? 1 : 0));
					}
				}
			}
		}

		/// <summary>
		/// A missing command or gesture adds nothing, and any exception is swallowed. A failed
		/// binding therefore leaves the menu item without a shortcut and is not reported.
		/// </summary>
		public static void SetKeyGestureForWpfCommand(int menuitem, uint accelkey, int virtualKey)
		{
			try
			{
				global::System.Windows.Input.RoutedUICommand routedUICommand = Module1.dmc(menuitem);
				if (routedUICommand != null)
				{
					global::System.Windows.Input.KeyGesture keyGesture = Module1.dme(accelkey, virtualKey);
					if (keyGesture != null)
					{
						routedUICommand.InputGestures.Add(keyGesture);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public static void ReportErrors([MarshalAs(UnmanagedType.U1)] bool bImmediate)
		{
			Module1.ReportErrors((short)(bImmediate ? 1 : 0));
		}

		public unsafe static string TokenText(int token)
		{
			return new string(Module1.tokentext(token));
		}

		public unsafe static void GetBaseTablePath(ulong hTable, char* pszFullPath, int nLen)
		{
			InteropUtility.GetBaseTablePath(hTable, pszFullPath, nLen, false);
		}

		/// <summary>
		/// Returns 0 for a zero handle or a table that is not a graphic base table, and 7 for
		/// tables matched by filter_rasterorgridorWMSortileservertables. Every other table gets the
		/// native object type.
		/// </summary>
		public unsafe static short GetTableDominantObjectType(ulong hTable)
		{
			short objectType = 0;
			if (hTable != 0uL)
			{
				if (Module1.filter_rasterorgridorWMSortileservertables(hTable) != 0)
				{
					objectType = 7;
				}
				else
				{
					if (0uL != Module1.GraphicBaseTable(hTable))
					{
						objectType = Module1.GetTableObjectType(hTable);
					}
				}
			}
			return objectType;
		}

		/// <summary>
		/// Asks the native side for the longest possible text and adds one for the terminator. It
		/// allocates that many two-byte chars, so a maximum of 20 gives 21 chars in 42 bytes, then
		/// copies the text into a managed string before freeing the buffer. A null pointer gives an
		/// empty string.
		/// </summary>
		public unsafe static string AllTypeToString(global::ALLTYPE* pAllType)
		{
			string result;
			if (pAllType != null)
			{
				uint bufferLength = Module1.MaxAlltypeToStringLen(pAllType) + 1U;
				char* buffer = (char*)Module1.malloc((ulong)bufferLength * 2uL);
				if (buffer != null)
				{
					Module1.AlltypeToString(pAllType, buffer, (int)bufferLength, -1);
				}
				string allTypeText = new string(buffer);
				Module1.free((void*)buffer);
				result = allTypeText;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		public static uint GetBitmapTransparentColor()
		{
			return Module1.get_default_back_color(4294967292U);
		}

		/// <summary>
		/// Treats hString as the address of a null-terminated wide string. A zero handle reports
		/// false, while text that is empty or only whitespace reports true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool IsStringEmpty(ulong hString)
		{
			bool result;
			if (hString == 0uL)
			{
				result = false;
			}
			else
			{
				string content = new string((char*)hString);
				if (string.IsNullOrEmpty(content) || string.IsNullOrWhiteSpace(content))
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Values 0 to 12 map to resource 16000 plus the value, so 5 reads 16005. Values 13 and 14
		/// map to 16015 and 16018, and any other value returns an empty string.
		/// </summary>
		public unsafe static string GetTableTypeString(enTableType type)
		{
			string result = string.Empty;
			switch ((int)type)
			{
			case 0:
				result = new string(Module1.strres(16000));
				break;
			case 1:
				result = new string(Module1.strres(16001));
				break;
			case 2:
				result = new string(Module1.strres(16002));
				break;
			case 3:
				result = new string(Module1.strres(16003));
				break;
			case 4:
				result = new string(Module1.strres(16004));
				break;
			case 5:
				result = new string(Module1.strres(16005));
				break;
			case 6:
				result = new string(Module1.strres(16006));
				break;
			case 7:
				result = new string(Module1.strres(16007));
				break;
			case 8:
				result = new string(Module1.strres(16008));
				break;
			case 9:
				result = new string(Module1.strres(16009));
				break;
			case 10:
				result = new string(Module1.strres(16010));
				break;
			case 11:
				result = new string(Module1.strres(16011));
				break;
			case 12:
				result = new string(Module1.strres(16012));
				break;
			case 13:
				result = new string(Module1.strres(16015));
				break;
			case 14:
				result = new string(Module1.strres(16018));
				break;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsDrawingSomething()
		{
			return Module1.IsDrawingPoly() != 0 || Module1.IsDrawingRuler() != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsTextRightToLeft()
		{
			// When the current culture uses native digit substitution, its own text direction is
			// used; otherwise the direction comes from the system default culture.
			return (CultureInfo.CurrentCulture.NumberFormat.DigitSubstitution == DigitShapes.NativeNational) ? CultureInfo.CurrentCulture.TextInfo.IsRightToLeft : new CultureInfo((int)Module1.GetSystemDefaultLCID()).TextInfo.IsRightToLeft;
		}

		/// <summary>
		/// Packs the colour as R*65536 + G*256 + B and ignores alpha. For example, R=1, G=2, B=3
		/// gives (2 + 256) * 256 + 3 = 66051.
		/// </summary>
		public static uint ClrToNativeColor(global::System.Windows.Media.Color clrColor)
		{
			uint redShifted = (uint)clrColor.R * 256U;
			return ((uint)clrColor.G + redShifted) * 256U + (uint)clrColor.B;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool PenWidthIsPixels(short width)
		{
			return Module1.WidthIsPixels(width) != 0;
		}

		/// <summary>
		/// A width the native side marks as pixels is treated as device pixels at dpi. Any other
		/// width is converted to points first and then to WPF pixels.
		/// </summary>
		public static double PenWidthToWPFPixels(short width, double dpi)
		{
			return (Module1.WidthIsPixels(width) != 0) ? WpfHelper.ConvertFromDeviceToWpf((double)width, dpi) : WpfHelper.PointsToWpfPixels((double)Module1.WidthToPoint(width));
		}

		public static int ScalePixelsForDisplay(int pixels)
		{
			return Module1.ScalePixelsForDisplayResolution(pixels);
		}

		/// <summary>
		/// This property and the two after it read and write static fields, so the last value
		/// assigned anywhere is what every reader sees.
		/// </summary>
		public static string UiLocale
		{
			get
			{
				return InteropUtility.uiLocale;
			}
			set
			{
				InteropUtility.uiLocale = value;
			}
		}

		public static string AppLocale
		{
			get
			{
				return InteropUtility.appLocale;
			}
			set
			{
				InteropUtility.appLocale = value;
			}
		}

		public static string SystemCharset
		{
			get
			{
				return InteropUtility.systemCharset;
			}
			set
			{
				InteropUtility.systemCharset = value;
			}
		}

		/// <summary>
		/// Counts up from nextId until prefix_id plus extension names neither an existing file in
		/// folderPath nor an entry of exclusionFileNamesList, then returns that bare name. For
		/// example, with prefix Query, extension .tab and nextId 3, if Query_3.tab exists it is
		/// skipped, Query_4.tab is returned and nextId becomes 5. The exclusion list is compared
		/// with the full combined path, so its entries must be full paths to match.
		/// </summary>
		public static string FindNextName(string folderPath, string prefix, string extension, ref int nextId, List<string> exclusionFileNamesList)
		{
			string candidateName;
			string path;
			do
			{
				int candidateId = nextId;
				nextId = candidateId + 1;
				candidateName = string.Format("{0}_{1}", prefix, candidateId) + extension;
				path = Path.Combine(folderPath, candidateName);
			}
			while (File.Exists(path) || (exclusionFileNamesList != null && exclusionFileNamesList.Contains(path)));
			return candidateName;
		}

		public static bool RanUserInstaller
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.RanUserInstaller() != 0;
			}
		}

		private static string uiLocale;

		private static string appLocale;

		private static string systemCharset;

		private static string gpkgTableStr;
	}
}
