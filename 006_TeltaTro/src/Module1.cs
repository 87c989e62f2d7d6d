/*
 * Exposes static entry points that the native side calls for data grid windows, the web geocode
 * dialogs, charset picking, bitmap encoder selection, and low-level allocation and list helpers.
 * Most data grid methods look up the DataGridController registered for a window id. When no
 * controller is registered, they do nothing or return a default. NewDataGridControl is where a
 * controller is built and registered, and it needs a window of type 33 and a provider looked up by
 * the same id. View-level calls reach the IDataGridView through that controller by way of
 * GetDataGridView. The allocation helpers send requests of 4096 bytes or more to cje and smaller
 * non-zero requests to @new, and return null for zero.
 */
using WebTimeouts = TeltaTro.MelsaNex.Controllers.WebTimeouts;
internal partial class Module1 {
	/// <summary>
	/// Thin wrapper that returns the result of SendMessageW unchanged, so callers in this class can
	/// use the shorter name.
	/// </summary>
	internal static unsafe long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam) {
		return SendMessageW(hWnd, Msg, wParam, lParam);
	}

	internal static unsafe void DestroyBx(std.bx* a) {
	}

	internal static unsafe void DestroyBz(std.bz* a) {
	}

	internal static unsafe void DestroyCbBuffer(std.cb._Bxty* a) {
	}

	internal static unsafe void DestroyCcBuffer(std.cc._Bxty* a) {
	}

	/// <summary>
	/// Returns 9223372036854775807, which equals long.MaxValue. This is the largest element count
	/// this allocator reports.
	/// </summary>
	internal static unsafe ulong GetAllocatorMaxSize(std.bo* a) {
		return 9223372036854775807UL;
	}

	internal static unsafe ulong GetStringMaxSize(std.br* a) {
		// Returns one less than long.MaxValue, which is one below the value returned by
		// GetAllocatorMaxSize.
		return 9223372036854775806UL;
	}

	internal static unsafe char* AllocateChars(std.cd* a, ulong _Count) {
		// Each char is 2 bytes. For example, 10 chars give 20 bytes and 3000 chars give 6000
		// bytes.
		ulong size = _Count * 2UL;
		// A count above long.MaxValue would overflow the multiply by 2, so size is saturated to
		// ulong.MaxValue instead of wrapping to a small value.
		if (9223372036854775807UL < _Count) {
			size = ulong.MaxValue;
		}
		void* memory;
		// Sizes of 4096 bytes or more go to cje. For example, 3000 chars (6000 bytes) take this
		// branch, while 10 chars (20 bytes) go to @new.
		if (size >= 4096UL) {
			memory = cje(size);
		} else if (size != 0UL) {
			memory = @new(size);
		} else {
			// A zero count allocates nothing, so the caller gets a null pointer back.
			memory = null;
		}
		return (char*)memory;
	}

	/// <summary>
	/// cjj always runs. Bit 1 of deleteFlags decides whether the 128-byte block is also freed. The pointer
	/// is returned either way.
	/// </summary>
	internal static unsafe void* DeleteDataset(OgrDataset* a, uint deleteFlags) {
		cjj(a);
		// Only the lowest bit of deleteFlags is tested. Any other bits have no effect here.
		if ((deleteFlags & 1U) != 0U) {
			delete((void*)a, 128UL);
		}
		return (void*)a;
	}

	internal static unsafe void RegisterAtExit() {
		// Passes the address of cjl to _atexit_m, so cjl runs when the process exits. Calling this
		// twice registers it twice.
		_atexit_m((delegate*<void>)(&cjl));
	}

	internal static unsafe void DestroyVector(std.bs* a) {
		cjp(a);
	}

	internal static unsafe void DestroyRange(std.bs* a, std.br* _First, std.br* _Last) {
		// The vector pointer is passed through as the third argument of cka, retyped as std.dq*,
		// alongside the half-open range from _First to _Last.
		cka(_First, _Last, (std.dq*)a);
	}

	internal static unsafe ulong GetVectorMaxSize(std.bs* a) {
		// Returns 576460752303423487, which is ulong.MaxValue / 32. It is the largest count whose
		// 32-byte elements still fit in a ulong.
		return 576460752303423487UL;
	}

	internal static unsafe std.br* AllocateElements(std.dq* a, ulong _Count) {
		// Each element is 32 bytes, so 100 elements need 3200 bytes and go to @new, while 200
		// elements need 6400 bytes and go to cje.
		ulong size = _Count * 32UL;
		// Above ulong.MaxValue / 32, the multiply would wrap, so size is forced to ulong.MaxValue.
		if (576460752303423487UL < _Count) {
			size = ulong.MaxValue;
		}
		void* memory;
		if (size >= 4096UL) {
			memory = cje(size);
		} else if (size != 0UL) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (std.br*)memory;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool PickCharset(int defaultCharset, int inCharset, int charsetListId, int* outCharset, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool allowUnicode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool constrainToSource) {
		// The list id and the two flags configure the controller. The charset values are only
		// passed at the PickCharset call below.
		TeltaTro.MelsaNex.Controllers.CharsetPickerController controller = new TeltaTro.MelsaNex.Controllers.CharsetPickerController(charsetListId, allowUnicode, constrainToSource);
		// The dialog owner is the window returned for WIN_BASE, wrapped as an IntPtr for the
		// managed controller.
		System.IntPtr owner = new System.IntPtr((void*)obtain_dialog_owner(e_win_type.WIN_BASE));
		// The controller writes the chosen charset through outCharset. Its bool result is
		// marshalled to native code as a single byte.
		return controller.PickCharset(owner, defaultCharset, inCharset, outCharset);
	}

	internal static unsafe void DestroyWebPixelLimits(WebPixelLimits* a) {
	}

	internal static unsafe void DestroyWebTimeouts(WebTimeouts* a) {
	}

	internal static unsafe void ffree(ulong* pHandle) {
		// The handle's address is passed as void** so that ffree_ can act on the caller's handle
		// variable in place.
		ffree_((void**)pHandle);
	}

	internal static unsafe void DestroyServerInfoDialogInfo(webgeocodeserverinfodialoginfo* a) {
	}

	/// <summary>
	/// Assigns the six captions to columns 0 through 5 of list view idCtl, in the order of the
	/// parameters.
	/// </summary>
	internal static unsafe void SetServerInfoColumnNames(long win, int idCtl, char* pCountry, char* pTypeStreet, char* pTypePostcode, char* pTypeGeographic, char* pCoreVersion, char* pEngineVersion) {
		ListViewSetColumnName(win, idCtl, 0, pCountry);
		ListViewSetColumnName(win, idCtl, 1, pTypeStreet);
		ListViewSetColumnName(win, idCtl, 2, pTypePostcode);
		ListViewSetColumnName(win, idCtl, 3, pTypeGeographic);
		ListViewSetColumnName(win, idCtl, 4, pCoreVersion);
		ListViewSetColumnName(win, idCtl, 5, pEngineVersion);
	}

	internal static int CompareReversed(long lparam1, long lparam2, long lparamsort) {
		// Swaps the first two arguments before calling cln, so this returns cln(lparam2, lparam1,
		// lparamsort) and reverses cln's ordering.
		return cln(lparam2, lparam1, lparamsort);
	}

	internal static int CompareReversedAlternate(long lparam1, long lparam2, long lparamsort) {
		// Same argument swap as CompareReversed, applied to clq.
		return clq(lparam2, lparam1, lparamsort);
	}

	/// <summary>
	/// Returns service 0 when win is 0 or when combo control 23 reports no selection.
	/// </summary>
	internal static unsafe eGeocodeService GetCurrentGeocodeService(long win) {
		eGeocodeService service = (eGeocodeService)0;
		if (win != 0L) {
			// Slot 602 of the window holds the dialog handle whose control 23 lists the services.
			HWND__* hDlg = (HWND__*)get_value(win, 602);
			// Message 327 returns the selected index, and a negative value is treated as no
			// selection.
			int selection = (int)SendMessageW(GetDlgItem(hDlg, 23), 327U, 0UL, 0L);
			if (selection >= 0) {
				// Message 336, sent with the selected index, returns a value that is cast straight
				// to eGeocodeService.
				service = (eGeocodeService)(int)SendMessageW(GetDlgItem(hDlg, 23), 336U, (ulong)selection, 0L);
			}
		}
		return service;
	}

	/// <summary>
	/// Leaves pServiceName untouched when win is 0 or nothing is selected. The caller should
	/// initialise the buffer beforehand.
	/// </summary>
	internal static unsafe void GetCurrentGeocodeServiceName(long win, char* pServiceName, ulong serviceNameLen) {
		if (win != 0L) {
			HWND__* hDlg = (HWND__*)get_value(win, 602);
			int selection = (int)SendMessageW(GetDlgItem(hDlg, 23), 327U, 0UL, 0L);
			if (selection >= 0) {
				// The result of this message is discarded. The name comes from the control's
				// window text on the next line.
				SendMessageW(GetDlgItem(hDlg, 23), 336U, (ulong)selection, 0L);
				// serviceNameLen is narrowed to int as the buffer length passed to GetWindowTextW.
				GetWindowTextW(GetDlgItem(hDlg, 23), pServiceName, (int)serviceNameLen);
			}
		}
	}

	/// <summary>
	/// Returns 1 only when each of the eleven popup menus checked below has at most one item. The
	/// &amp;&amp; chain stops at the first menu with two or more items and returns 0.
	/// </summary>
	internal static short AllOutputColumnsDisabled(long win) {
		if (CountPopupMenuItems(win, 8) <= 1
			&& CountPopupMenuItems(win, 9) <= 1
			&& CountPopupMenuItems(win, 12) <= 1
			&& CountPopupMenuItems(win, 14) <= 1
			&& CountPopupMenuItems(win, 15) <= 1
			&& CountPopupMenuItems(win, 16) <= 1
			&& CountPopupMenuItems(win, 10) <= 1
			&& CountPopupMenuItems(win, 17) <= 1
			&& CountPopupMenuItems(win, 18) <= 1
			&& CountPopupMenuItems(win, 20) <= 1
			&& CountPopupMenuItems(win, 19) <= 1) {
			return 1;
		}
		return 0;
	}

	internal static unsafe short ValidateWebGeocodeOpenDialog(long winDlg, webgeocodeopendialoginfo* pWebGeocodeDlgInfo) {
		return 1;
	}

	internal static unsafe short ValidateGeocodeOptions(long winDlg, geocodeoptions* pGeocodeOptions) {
		return 1;
	}

	internal static unsafe short CheckWebGeocodeOpenDialog(long win, webgeocodeopendialoginfo* pWebGeocodeDialogInfo) {
		// Converts the int result of cmf into the short 1 or 0 that callers expect, mapping any
		// non-zero value to 1.
		return (0 != cmf(win, pWebGeocodeDialogInfo)) ? (short)1 : (short)0;
	}

	/// <summary>
	/// Three sends are made in order. Message 244 with wParam 0 goes to the old control. Message
	/// 1025 carrying the new id goes to the dialog. Message 244 with wParam 1 goes to the new
	/// control. In both 244 sends, lParam is 1.
	/// </summary>
	internal static unsafe void SetDefaultButton(HWND__* hWnd, int newDefCtrlId, int oldDefCtrlId) {
		SendDlgItemMessageW(hWnd, oldDefCtrlId, 244U, 0UL, 1L);
		SendMessageW(hWnd, 1025U, (ulong)newDefCtrlId, 0L);
		SendDlgItemMessageW(hWnd, newDefCtrlId, 244U, 1UL, 1L);
	}

	internal static unsafe void FreeListNode(std.ec* a) {
		// The first 8 bytes of the list object are read as the node pointer, and that node is
		// handed to DeleteListNode.
		DeleteListNode((std.ef*)a, (std.ed*)*(long*)a);
	}

	/// <summary>
	/// Stores _Pnode as the iterator's first field and returns the same iterator pointer. _Plist is
	/// not stored.
	/// </summary>
	internal static unsafe std.eg* MakeListIterator(std.eg* a, std.ed* _Pnode, std.ee* _Plist) {
		*(std.ed**)a = _Pnode;
		return a;
	}

	internal static unsafe short AllocateCharHandle(ulong size, ulong* pHandle, char** ppMem) {
		// Forwards to falloc2 and returns its status. On success, pHandle and ppMem are filled by
		// falloc2.
		return falloc2(size, pHandle, (void**)ppMem);
	}

	internal static unsafe void DeleteListNode(std.ef* _Al, std.ed* _Ptr) {
		// Frees the node with a fixed size of 88 bytes, which must match the size the node was
		// allocated with.
		delete((void*)_Ptr, 88UL);
	}

	/// <summary>
	/// Returns a new encoder and writes the pixel format it expects. On an unknown ftype, it
	/// reports error 1893, returns null and leaves *pixelFormat unchanged.
	/// </summary>
	internal static unsafe System.Windows.Media.Imaging.BitmapEncoder GetBitmapSettingsForFileType(int ftype, System.Windows.Media.PixelFormat* pixelFormat) {
		System.Windows.Media.Imaging.BitmapEncoder encoder = null;
		System.Windows.Media.Imaging.TiffBitmapEncoder tiffEncoder;
		// Cases are offsets from 31. For example, ftype 31 selects BMP, 47 GIF, 48 uncompressed
		// RGB TIFF, 54 JPEG, 64 PNG, 73 uncompressed CMYK TIFF, 86 LZW TIFF and 87 CCITT4
		// black-and-white TIFF.
		switch (ftype - 31) {
		case 0:
			encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
			*pixelFormat = System.Windows.Media.PixelFormats.Rgb24;
			break;
		case 16:
			encoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
			*pixelFormat = System.Windows.Media.PixelFormats.Indexed8;
			break;
		case 17:
			tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
			tiffEncoder.Compression = System.Windows.Media.Imaging.TiffCompressOption.None;
			encoder = tiffEncoder;
			*pixelFormat = System.Windows.Media.PixelFormats.Rgb24;
			break;
		case 23:
			encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
			*pixelFormat = System.Windows.Media.PixelFormats.Rgb24;
			break;
		case 33:
			encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
			*pixelFormat = System.Windows.Media.PixelFormats.Rgb24;
			break;
		case 42:
			tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
			tiffEncoder.Compression = System.Windows.Media.Imaging.TiffCompressOption.None;
			encoder = tiffEncoder;
			*pixelFormat = System.Windows.Media.PixelFormats.Cmyk32;
			break;
		case 55:
			tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
			tiffEncoder.Compression = System.Windows.Media.Imaging.TiffCompressOption.Lzw;
			encoder = tiffEncoder;
			*pixelFormat = System.Windows.Media.PixelFormats.Rgb24;
			break;
		case 56:
			tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
			tiffEncoder.Compression = System.Windows.Media.Imaging.TiffCompressOption.Ccitt4;
			encoder = tiffEncoder;
			*pixelFormat = System.Windows.Media.PixelFormats.BlackWhite;
			break;
		default:
			SetError((short)4, (short)1893, FileTypeToString(ftype), 0L);
			break;
		}
		return encoder;
	}

	internal static void CreateCursorTypeManager() {
		// Publishes the CursorType singleton through InputUtility.CursorType, cast to the
		// ICursorType interface.
		TeltaTro.MelsaNex.Dialogs.InputUtility.CursorType = (TeltaTro.MelsaNex.CursorType.ICursorType)TeltaTro.MelsaNex.Cursor.CursorType.GetInstance();
	}

	internal static void DeleteCursorTypemanager() {
		TeltaTro.MelsaNex.Cursor.CursorType cursorType = TeltaTro.MelsaNex.Cursor.CursorType.GetInstance();
		if (null != cursorType) {
			// The singleton is disposed only if it implements IDisposable. Otherwise this method
			// does nothing.
			System.IDisposable disposable = (object)cursorType as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}

	internal static short GetGridLinesVisibility(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null == controller) {
			// With no registered controller, grid lines are reported as visible.
			return 1;
		}
		return (short)(controller.ShowGridLines ? 1 : 0);
	}

	internal static void SetGridLinesVisibility(long win, short bVisible) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			// Only the value 1 means visible. Any other short, such as 2 or -1, turns grid lines
			// off.
			bool visible = 1 == bVisible;
			// On a selection-based grid, only a value equal to the current one gets through. For
			// example, with lines shown and bVisible 0, nothing happens, but bVisible 1 re-applies
			// true and still raises the contents-changed notification.
			if (visible == controller.ShowGridLines || !controller.IsSelectionBased()) {
				controller.ShowGridLines = visible;
				controller.NotifyWinContentsChanged();
			}
		}
	}

	internal static void ToggleCustomView(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bOn) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.Toggle(bOn, false);
		}
	}

	internal static void ReApplySortFilters(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useMbCommand) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ReApplySortFilters(useMbCommand);
		}
	}

	internal static void ClearSortFilters(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useMbCommand) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ClearSortFilters(useMbCommand);
		}
	}

	internal static void SetDataGridScrollBarVisibility(long win, short bVisible) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			// Only 1 turns scroll bars on, and any other value turns them off.
			view.ShowScrollBars = 1 == bVisible;
		}
	}

	internal static void SetDataGridRowHeaderVisibility(long win, short bVisible) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.ShowRowHeaders = 1 == bVisible;
		}
	}

	/// <summary>
	/// With no view, the toolbar is reported as visible.
	/// </summary>
	internal static short GetDataGridToolBarVisibility(long win) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null == (object)view) {
			return 1;
		}
		return (short)(view.ShowToolBar ? 1 : 0);
	}

	internal static void SetDataGridToolBarVisibility(long win, short bVisible) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.ShowToolBar = 1 == bVisible;
			// Menu item 711's check state is kept in step with the toolbar, but only when a view
			// exists.
			CheckMenu(711, bVisible);
		}
	}

	internal static void SetDataGridOrigin(long win, int column, int row) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		// An empty grid is left alone, and no notification is raised.
		if (null != controller && !controller.IsEmpty) {
			try {
				// int.MinValue means leave this coordinate unchanged. For example, (int.MinValue,
				// 5) moves only the top row.
				if (int.MinValue != column) {
					controller.LeftmostColumn = column;
				}
				if (int.MinValue != row) {
					controller.TopmostRow = row;
				}
			}
			catch (System.ArgumentOutOfRangeException) {
			}
			controller.NotifyWinContentsChanged();
		}
	}

	internal static unsafe short GetDataGridOrigin(long win, int* row, int* column) {
		short result = 0;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		// Outputs are written whenever a controller exists. Without one, both pointers stay
		// untouched and 0 is returned.
		if (null != controller) {
			*column = controller.LeftmostColumn;
			int topRow = controller.TopmostRow;
			*row = topRow;
			// Returns 1 only for a top row above 0 and a column of 0 or more. For example, row 0
			// with column 3 writes both values but returns 0.
			result = (topRow > 0 && *column >= 0) ? (short)1 : (short)0;
		}
		return result;
	}

	internal static void ResizeColumns(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bIgnoreUserModifiedColumns, double dScale) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ResizeColumns(bIgnoreUserModifiedColumns, dScale);
			controller.NotifyWinContentsChanged();
		}
	}

	internal static void OnDataGridWindowReset(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			// Order matters here: reset first, then rebuild the sort/filter history from the reset
			// state, then notify the window.
			controller.Reset(false);
			controller.RefreshSortFilterHistory();
			controller.NotifyWinContentsChanged();
		}
	}

	internal static void OnDataGridUpdateRows(long win, int id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInsert, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bUnsortUnfilter) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.UpdateRows(id, bInsert, bUnsortUnfilter);
		}
	}

	internal static short DataGridNewRecord(long win) {
		short result = 0;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			result = controller.NewRecord() ? (short)1 : (short)0;
		}
		return result;
	}

	internal static unsafe short DataGridSetFont(long win, XFONT* pXfont) {
		short result = 0;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			result = controller.SetFont(pXfont) ? (short)1 : (short)0;
		}
		return result;
	}

	internal static short DataGridSetAlternatingRowColor(long win, uint rowcolor) {
		short result = 0;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			result = controller.SetAlternatingRowColor(rowcolor) ? (short)1 : (short)0;
		}
		return result;
	}

	internal static void DataGridEditClose(long win, short save) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.CloseEdit(1 == save);
		}
	}

	internal static void DataGridResetReadOnly(long win) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.ResetReadOnly();
		}
	}

	internal static void DataGridSortByColumnHeaderClick(long win, int direction) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ColumnHeaderSortMenuClicked(direction);
		}
	}

	internal static void DataGridFilterByColumnHeaderClick(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ColumnHeaderFilterMenuClicked();
		}
	}

	internal static void DataGridClearFilterByColumnHeaderClick(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.ColumnHeaderUnFilterMenuClicked();
		}
	}

	internal static void DataGridToggleViewColumnHeaderClick(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.Toggle(true);
		}
	}

	internal static void DataGridClearAllFiltersByColumnHeaderClick(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.UnFilterAll(true);
		}
	}

	internal static void DataGridSelectAllClick(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.SelectAll();
		}
	}

	internal static short OnDataGridCommand(long win, int menuID) {
		short result = 0;
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			System.Windows.Input.RoutedCommand command = null;
			switch (menuID) {
			// Menu 201 is one toggle item. When it is checked, it sends Redo, and otherwise it
			// sends Undo.
			case 201:
				if (0 != IsChecked(201)) {
					command = System.Windows.Input.ApplicationCommands.Redo;
				} else {
					command = System.Windows.Input.ApplicationCommands.Undo;
				}
				break;
			case 202:
				command = System.Windows.Input.ApplicationCommands.Cut;
				break;
			case 203:
				command = System.Windows.Input.ApplicationCommands.Copy;
				break;
			case 204:
				command = System.Windows.Input.ApplicationCommands.Paste;
				break;
			case 205:
				command = System.Windows.Input.ApplicationCommands.Delete;
				break;
			}
			// For a menuID not listed above, command stays null and is still passed to the view,
			// whose result decides the return value.
			result = view.OnDataGridCommand(command) ? (short)1 : (short)0;
		}
		return result;
	}

	internal static void OnDataGridGotFocus(long win) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.SetFocusToContent();
		}
	}

	internal static short DataGridIsEditing(long win) {
		short result = 0;
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			result = (short)(view.IsEditingItem ? 1 : 0);
		}
		return result;
	}

	internal static void OnDataGridCurrentTool(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.OnCurrentTool();
		}
	}

	internal static unsafe short DataGridCurrentCellValue(long win, ALLTYPE* value) {
		short result = 0;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = GetDataGridController(win);
		if (null != controller) {
			// When CurrentCellValue is null, the ALLTYPE buffer is not written and 0 is returned.
			TeltaTro.MelsaNex.Interop.AlltypeWrapper cellValue = controller.CurrentCellValue;
			if (null != cellValue) {
				cellValue.GetValue(value);
				result = 1;
			}
		}
		return result;
	}

	internal static void RefreshAllRows(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.RefreshAllRows();
		}
	}

	internal static void RefreshAddRowGUI(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enabled) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = GetDataGridView(win);
		if (null != (object)view) {
			view.IsNewRowEnabled = enabled;
		}
	}

	internal static void RefreshToolBarMenus(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.RefreshToolBarMenus();
		}
	}

	internal static void OnDataGridUnSort(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.UnSortAll(false);
		}
	}

	internal static void OnDataGridUnFilterAll(long win, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useMbCommand) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			controller.UnFilterAll(useMbCommand);
		}
	}

	internal static ushort OnGetDataGridSortFilterCommandLength(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null == controller) {
			return 0;
		}
		bool isSort = false;
		bool isFilter = false;
		// The isSort and isFilter outputs are not used here. Only the command text matters.
		string command = controller.GetLastExecutedSortFilter(ref isSort, ref isFilter);
		// A null or empty command yields length 0. Otherwise the size from GetStringSize is cast
		// to ushort.
		if (command != null && command != string.Empty) {
			return (ushort)TeltaTro.MelsaNex.Interop.InteropUtility.GetStringSize(command);
		}
		return 0;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsFiltered(long win) {
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			return controller.IsFiltered();
		}
		return false;
	}

	internal static System.Windows.Controls.UserControl NewDataGridControl(long windowId, int winStyle) {
		// Only windows of type 33 get a grid control. Any other window yields null.
		if (0 == WindowIsType(windowId, 33)) {
			return null;
		}
		TeltaTro.MelsaNex.Controls.DataGridControl control = new TeltaTro.MelsaNex.Controls.DataGridControl();
		TeltaTro.MelsaNex.Interop.IDataGridProvider<TeltaTro.MelsaNex.Interop.TeltaTroRow> provider = GetDataGridProvider(windowId);
		// A BrowserController is built over the control and the provider registered for this
		// window id.
		TeltaTro.MelsaNex.Controllers.DataGridController controller = new TeltaTro.MelsaNex.Controllers.BrowserController(windowId, (TeltaTro.MelsaNex.Controls.IDataGridView)control, provider, winStyle);
		// Registering under windowId is what lets every GetDataGridController(win) lookup in this
		// class find the controller.
		TeltaTro.MelsaNex.Controllers.DataGridController.RegisterDataGridWindow(windowId, controller);
		control.Controller = (TeltaTro.MelsaNex.Controllers.IDataGridController)controller;
		return control;
	}

	internal static unsafe short EmbedAsControl(long dataGridWindow, double xPos, double yPos, double width, double height, LayoutDesignerFrameProperties* pFrameProps, int frameId, int layoutPageIndex) {
		short result = 0;
		// Creates the grid with window style 7.
		System.Windows.Controls.UserControl control = NewDataGridControl(dataGridWindow, 7);
		if (null != (object)control) {
			if (LayoutControlEmbedControl(control, xPos, yPos, width, height, pFrameProps, frameId, layoutPageIndex) == true) {
				// After a successful embed, the grid is made read-only.
				result = 1;
				((TeltaTro.MelsaNex.Controls.DataGridControl)(object)control).SetReadOnly(true);
			} else {
				result = 0;
				// If embedding fails, the control is disposed when it implements IDisposable, and
				// 0 is returned.
				System.IDisposable disposable = (object)control as System.IDisposable;
				if (null != disposable) {
					disposable.Dispose();
				}
			}
		}
		return result;
	}

	internal static System.Windows.Controls.UserControl GetDataGridUserControl(long windowId) {
		if (0 != WindowIsType(windowId, 33)) {
			TeltaTro.MelsaNex.Controllers.DataGridController controller = GetDataGridController(windowId);
			if (null != controller) {
				// The view is cast to UserControl, and the cast throws if the view is of another
				// type.
				return (System.Windows.Controls.UserControl)(object)controller.GetDataGridView();
			}
		}
		return null;
	}

	internal static void DataGridEndTiling(System.Windows.Media.Visual visual) {
		try {
			TeltaTro.MelsaNex.Controls.DataGridMedia.EndTiling(visual);
		}
		catch (System.Exception ex) {
			// Any exception from EndTiling is reported through SetMIMBError with code 1761 and the
			// exception message instead of being propagated.
			TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1761, ex.Message, null);
		}
	}

	internal static TeltaTro.MelsaNex.Controls.IDataGridView GetDataGridView(long win) {
		TeltaTro.MelsaNex.Controls.IDataGridView view = null;
		TeltaTro.MelsaNex.Controllers.DataGridController controller = TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
		if (null != controller) {
			view = controller.GetDataGridView();
		}
		// Null when no controller is registered for win.
		return view;
	}

	internal static TeltaTro.MelsaNex.Controllers.DataGridController GetDataGridController(long win) {
		return TeltaTro.MelsaNex.Controllers.DataGridController.GetDataGridController(win);
	}

	internal static void UnregisterAllDataGridControllers() {
		TeltaTro.MelsaNex.Controllers.DataGridController.UnregisterAll();
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsIntNum(ALLTYPE_TYPE Type) {
		// Six integer kinds count as integral. Float and decimal are added only by IsNumber.
		switch (Type) {
		case ALLTYPE_TYPE.ALLTYPE_INT:
		case ALLTYPE_TYPE.ALLTYPE_SMALLINT:
		case ALLTYPE_TYPE.ALLTYPE_LONG:
		case ALLTYPE_TYPE.ALLTYPE_LONG64:
		case ALLTYPE_TYPE.ALLTYPE_SQLNATIVE_INT:
		case ALLTYPE_TYPE.ALLTYPE_SQLNATIVE_SMALLINT:
			return true;
		}
		return false;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsNumber(ALLTYPE_TYPE Type) {
		bool isDecimalType = ALLTYPE_TYPE.ALLTYPE_FLOAT == Type || ALLTYPE_TYPE.ALLTYPE_DECIMAL == Type;
		return isDecimalType || IsIntNum(Type);
	}

	internal static void RegisterDataGridProvider(long win, ulong hBrowserDoc) {
		// Providers are keyed by window id in a registry separate from the controllers.
		// NewDataGridControl looks up the provider by the same id.
		TeltaTro.MelsaNex.Interop.DataGridProvider.RegisterDataGridWindow(win, hBrowserDoc);
	}

	internal static void UnregisterDataGridProvider(long win) {
		TeltaTro.MelsaNex.Interop.DataGridProvider.UnregisterDataGridWindow(win);
	}

	internal static void UnregisterAllDataGridPoviders() {
		TeltaTro.MelsaNex.Interop.DataGridProvider.UnregisterAll();
	}

	internal static TeltaTro.MelsaNex.Interop.IDataGridProvider<TeltaTro.MelsaNex.Interop.TeltaTroRow> GetDataGridProvider(long win) {
		return TeltaTro.MelsaNex.Interop.DataGridProvider.GetDataGridProvider(win);
	}

	internal static unsafe short AllocateExprListHandle(ulong size, ulong* pHandle, exprlist** ppMem) {
		// Same falloc2 forwarding as AllocateCharHandle, typed for exprlist memory.
		return falloc2(size, pHandle, (void**)ppMem);
	}
}
