/*
 * Connects native TeltaTro code to managed services. Static entry points take raw pointers, window
 * IDs and short flags, turn them into strings, booleans and MapBasic window IDs, and call
 * MelmeMex.Instance.MIApplication, dialog controllers, the library-service controller held in
 * DialogControllers, the tiling and adornment singletons, and the shared EventBroker. Results go
 * back as short 1/0 values, one-byte bools or pointers. A second group manages raw memory for
 * native container types: allocators turn an element count into a clamped byte size and choose a
 * heap routine by size, and free helpers pass the matching fixed node size to delete. Most Raise
 * methods forward to EventBroker only while its events are not suspended, and RaiseApplicationQuit
 * only records the request until openInitialDocumentsDone is set.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using TeltaTro.Application;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.LibraryServices;
using TeltaTro.MelsaNex.MIDisplayRssFeed;
using TeltaTro.MelsaNex.Mws;
using ColumnType = TeltaTro.MelsaNex.Dialogs.SortItem.ColumnType;

internal static partial class Module1
{
	/// <summary>
	/// Prints the time slider of a native window to an image file. Nothing happens when there is no
	/// MIApplication, when path is null or when win is 0, so the caller gets no sign that printing
	/// was skipped.
	/// </summary>
	internal static unsafe void PrintTimeSeriesSlider(long win, double hRes, double vRes, char *path, int imageFormat)
	{
		if (MelmeMex.Instance.MIApplication != null && path != null && win != 0)
		{
			// new string(char*) reads up to the first null character, so path must be
			// null-terminated.
			string pathString = new string(path);
			// Native window IDs are converted with MapBasicWindowIDFromWindowID before
			// MIApplication sees them; the same conversion is used by every window query in this
			// file.
			MelmeMex.Instance.MIApplication.PrintTimeSlider(MapBasicWindowIDFromWindowID(win), hRes, vRes, pathString, imageFormat);
		}
	}

	internal static void SetWorkspaceClean()
	{
		if (MelmeMex.Instance.MIApplication != null)
		{
			MelmeMex.Instance.MIApplication.SetWorkspaceClean();
		}
	}

	internal static short IsMapTimeSeriesPlaying(long win)
	{
		// Starts at 0, so a missing application or a window ID of 0 reads as "not playing" rather
		// than as an error.
		short result = 0;
		if (MelmeMex.Instance.MIApplication != null && 0 != win)
		{
			result = (short)(MelmeMex.Instance.MIApplication.IsTimeSeriesPlaying(MapBasicWindowIDFromWindowID(win)) ? 1 : 0);
		}
		return result;
	}

	/// <summary>
	/// Copies the window's MBX name into the caller's buffer of len characters. Returns 1 after a
	/// copy, or 0 when there is no application, win is 0 or the name is null; on 0 the buffer is
	/// left untouched.
	/// </summary>
	internal static unsafe short GetWindowMbxName(long win, char *wMbx, ulong len)
	{
		short result = 0;
		if (MelmeMex.Instance.MIApplication != null && 0 != win)
		{
			string winMbxName = MelmeMex.Instance.MIApplication.GetWinMbxName(MapBasicWindowIDFromWindowID(win));
			if (winMbxName == null)
			{
				return 0;
			}
			// The final true argument is passed the same way by GetWpfWinName, so both fill their
			// buffers alike.
			InteropUtility.StringToChar(winMbxName, wMbx, len, true);
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Unlike GetWindowMbxName, the title is not checked for null before copying, and 1 is returned
	/// whenever the application exists and win is nonzero.
	/// </summary>
	internal static unsafe short GetWpfWinName(long win, char *wTitle, ulong len)
	{
		short result = 0;
		if (MelmeMex.Instance.MIApplication != null && 0 != win)
		{
			InteropUtility.StringToChar(MelmeMex.Instance.MIApplication.GetWpfWinName(MapBasicWindowIDFromWindowID(win)), wTitle, len, true);
			result = 1;
		}
		return result;
	}

	internal static unsafe void DestructIp(std.ip *a)
	{
		cyz(a);
	}

	internal static unsafe void DestructIz(std.iz *a)
	{
		czb(a);
	}

	internal static unsafe long StreamTransferChars(std.jd *a, char *_Ptr, long _Count)
	{
		return dui((std.bv *)a, _Ptr, _Count);
	}

	internal static unsafe long StreamTransferCharsAlternate(std.jd *a, char *_Ptr, long _Count)
	{
		return duj((std.bv *)a, _Ptr, _Count);
	}

	internal static unsafe void FreeHeadNodeJj(std.jj *a)
	{
		// Reads the first 8 bytes of the container as a node pointer (its head node) and frees
		// that node as a 64-byte jh node.
		FreeJhNode((std.jq *)a, (std.jh *)(*(long *)a));
	}

	internal static unsafe void FreeHeadNodeJn(std.jn *a)
	{
		// Same pattern as FreeHeadNodeJj, but the head is freed as a 40-byte jl node.
		FreeJlNode((std.js *)a, (std.jl *)(*(long *)a));
	}

	internal static unsafe void DestroyIqRange(std.ip *a, std.iq *_First, std.iq *_Last)
	{
		dbl(_First, _Last, (std.je *)a);
	}

	internal static unsafe void DestroyRegisteredFunctionRange(std.il *a, InternalRegisteredFunction **_First, InternalRegisteredFunction **_Last)
	{
	}

	internal static unsafe void DestroyInstanceHandleRange(std.iz *a, HINSTANCE__ **_First, HINSTANCE__ **_Last)
	{
	}

	/// <summary>
	/// Allocates room for _Count pointers of 8 bytes each. The returned block is uninitialized and
	/// must be released with the same size it was requested with.
	/// </summary>
	internal static unsafe HINSTANCE__ **AllocateInstanceHandles(std.jf *a, ulong _Count)
	{
		ulong byteCount = _Count * 8;
		// The limit is the largest count whose product with 8 still fits in a ulong; above it the
		// size is forced to ulong.MaxValue, so the request asks for an impossible size instead of
		// a wrapped, too-small one.
		if (2305843009213693951uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		// Sizes below 4096 bytes go to @new and sizes of 4096 or more go to cje; a count of 0
		// returns null. With 8-byte items, 511 items (4088 bytes) take the @new path and 512 items
		// (4096 bytes) take the cje path.
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (HINSTANCE__ **)value;
	}

	/// <summary>
	/// Builds an iterator in place by storing the node pointer in its first 8 bytes. _Plist is not
	/// stored, and returning a lets the call be used inline.
	/// </summary>
	internal static unsafe std.jp *InitJpIterator(std.jp *a, std.jh *_Pnode, std.ji *_Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}

	internal static unsafe std.jr *InitJrIterator(std.jr *a, std.jl *_Pnode, std.jm *_Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}

	internal static unsafe std.jh* AllocateJhNodes(std.jq *a, ulong _Count)
	{
		ulong byteCount = _Count * 64;
		if (288230376151711743uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.jh *)value;
	}

	internal static unsafe std.jl *AllocateJlNodes(std.js *a, ulong _Count)
	{
		// Each jl node takes 40 bytes, matching FreeJlNode; counts above the limit would overflow
		// count × 40 and are clamped to ulong.MaxValue.
		ulong byteCount = _Count * 40;
		if (461168601842738790uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.jl *)value;
	}

	internal static unsafe void FreeJhNode(std.jq *_Al, std.jh *_Ptr)
	{
		// The size given to delete must match the 64 bytes used per node in AllocateJhNodes.
		delete(_Ptr, 64uL);
	}

	internal static unsafe void FreeJlNode(std.js *_Al, std.jl *_Ptr)
	{
		delete(_Ptr, 40uL);
	}

	internal static unsafe std.iq *AllocateIqItems(std.je *a, ulong _Count)
	{
		// Items are 40 bytes, the same element size and overflow limit as AllocateJlNodes and
		// AllocateKmItems.
		ulong byteCount = _Count * 40;
		if (461168601842738790uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.iq *)value;
	}

	internal static unsafe void MoveRegisteredFunctions(std.il *a, InternalRegisteredFunction **_First, InternalRegisteredFunction **_Last, InternalRegisteredFunction **_Dest)
	{
		dck(_First, _Last, _Dest, (std.ix *)a);
	}

	internal static unsafe InternalRegisteredFunction **AllocateRegisteredFunctions(std.ix *a, ulong _Count)
	{
		ulong byteCount = _Count * 8;
		if (2305843009213693951uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (InternalRegisteredFunction **)value;
	}

	internal static unsafe void MoveInstanceHandles(std.iz *a, HINSTANCE__ **_First, HINSTANCE__ **_Last, HINSTANCE__ **_Dest)
	{
		dcl(_First, _Last, _Dest, (std.jf *)a);
	}

	/// <summary>
	/// Frees a node detached from a jj container, using the same 64-byte size as FreeHeadNodeJj.
	/// </summary>
	internal static unsafe void FreeNodeJj(std.jj *a, std.jh *_Pnode)
	{
		FreeJhNode((std.jq *)a, _Pnode);
	}

	internal static unsafe void FreeNodeJn(std.jn *a, std.jl *_Pnode)
	{
		FreeJlNode((std.js *)a, _Pnode);
	}

	/// <summary>
	/// Frees a new node as a 40-byte jl node through the ja container's allocator.
	/// </summary>
	internal static unsafe void FreeNewNodeJa(std.ja *a, std.jl *_Newnode)
	{
		FreeJlNode((std.js *)a, _Newnode);
	}

	/// <summary>
	/// Loads the workspace file named by mf. The license override list is updated with
	/// overrideProhibited false for the read and set back to true once it returns; the result is 1
	/// when readMwsFileName succeeds and 0 otherwise.
	/// </summary>
	internal static unsafe short RunMwsWorkspace(char *mf)
	{
		MwsController mwsController = new MwsController(new string(mf));
		UpdateLicenseOverrideList(overrideProhibited: false);
		short result = (short)(mwsController.readMwsFileName() ? 1 : 0);
		UpdateLicenseOverrideList(overrideProhibited: true);
		return result;
	}

	internal static unsafe void ShowNotificationsPreferencesDialog()
	{
		NotificationsPreferencesController notificationsPreferencesController = new NotificationsPreferencesController();
		// The dialog is owned by the application window, which obtain_dialog_owner supplies.
		nint hWnd = new IntPtr((void*)obtain_dialog_owner(e_win_type.WIN_APPLICATION));
		notificationsPreferencesController.ShowNotificationsPreferencesDialog(hWnd);
	}

	internal static unsafe void DestructKn(std.kn *a)
	{
		dfj(a);
	}

	internal static unsafe void DestroyKmRange(std.kn *a, std.km *_First, std.km *_Last)
	{
		dfn(_First, _Last, (std.ko *)a);
	}

	/// <summary>
	/// Allocates 40-byte km items under the same clamp and size rules as the other allocators.
	/// </summary>
	internal static unsafe std.km *AllocateKmItems(std.ko *a, ulong _Count)
	{
		ulong byteCount = _Count * 40;
		if (461168601842738790uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.km *)value;
	}

	/// <summary>
	/// Together with the next four methods this reports fixed answers whatever a points to:
	/// requests use Post, the format count is 0, no format or name is ever found, and no
	/// capabilities are reported.
	/// </summary>
	internal static unsafe HttpRequestType GetCapabilitiesRequestType(ProWFSCapabilities *a)
	{
		return HttpRequestType.Post;
	}

	internal static unsafe uint GetCapabilitiesFormatCount(ProWFSCapabilities *a)
	{
		return 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryGetCapabilitiesFormat(ProWFSCapabilities *a, char **pFormat, uint index)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasCapabilitiesName(ProWFSCapabilities *a, char *pName)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasCapabilities(ProWFSCapabilities *a)
	{
		return false;
	}

	internal static unsafe void DestructKt(std.kt *a)
	{
		dhl(a);
	}

	internal static unsafe void DestroyFeatureTypeRange(std.kt *a, WFSFeatureType **_First, WFSFeatureType **_Last)
	{
	}

	internal static unsafe void MoveFeatureTypes(std.kt *a, WFSFeatureType **_First, WFSFeatureType **_Last, WFSFeatureType **_Dest)
	{
		dhu(_First, _Last, _Dest, (std.kv *)a);
	}

	/// <summary>
	/// Allocates 8-byte pointer slots for feature types, with the same clamp and size-based choice
	/// as AllocateRegisteredFunctions.
	/// </summary>
	internal static unsafe WFSFeatureType **AllocateFeatureTypes(std.kv *a, ulong _Count)
	{
		ulong byteCount = _Count * 8;
		if (2305843009213693951uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (WFSFeatureType **)value;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool UseWfsHttpGet(ProWFSClient *a)
	{
		bool result = false;
		bool.TryParse(ConfigurationManager.AppSettings["WfsUseGet"], out result);
		return result;
	}

	internal static unsafe void FreeHeadNodeLm(std.lm *a)
	{
		// Reads the head pointer from the first 8 bytes of the container and frees it as a 72-byte
		// lk node.
		FreeLkNode((std.lt *)a, (std.lk *)(*(long *)a));
	}

	internal static unsafe void FreeHeadNodeLq(std.lq *a)
	{
		FreeLoNode((std.lu *)a, (std.lo *)(*(long *)a));
	}

	internal static unsafe std.ls *InitLsIterator(std.ls *a, std.lo *_Pnode, std.lp *_Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}

	internal static unsafe std.lk *AllocateLkNodes(std.lt *a, ulong _Count)
	{
		// Both lk and lo nodes are 72 bytes. The limit is the largest count for which count × 72
		// fits in a ulong, and 56 nodes (4032 bytes) is the largest count that stays on the @new
		// path.
		ulong byteCount = _Count * 72;
		if (256204778801521550uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.lk *)value;
	}

	internal static unsafe std.lo *AllocateLoNodes(std.lu *a, ulong _Count)
	{
		ulong byteCount = _Count * 72;
		if (256204778801521550uL < _Count)
		{
			byteCount = ulong.MaxValue;
		}
		void *value = (byteCount < 4096) ? ((byteCount != 0) ? @new(byteCount) : null) : cje(byteCount);
		return (std.lo *)value;
	}

	internal static unsafe void FreeLkNode(std.lt *_Al, std.lk *_Ptr)
	{
		// Size must match the 72 bytes per node used in AllocateLkNodes.
		delete(_Ptr, 72uL);
	}

	internal static unsafe void FreeLoNode(std.lu *_Al, std.lo *_Ptr)
	{
		delete(_Ptr, 72uL);
	}

	internal static unsafe void FreeNodeLq(std.lq *a, std.lo *_Pnode)
	{
		FreeLoNode((std.lu *)a, _Pnode);
	}

	internal static unsafe void FreeNodeLm(std.lm *a, std.lk *_Pnode)
	{
		FreeLkNode((std.lt *)a, _Pnode);
	}

	/// <summary>
	/// Forwards to falloc2 and returns its status unchanged; the handle and memory pointer come
	/// back through pHandle and ppMem.
	/// </summary>
	internal static unsafe short AllocateGuidMemory(ulong size, ulong *pHandle, _GUID **ppMem)
	{
		return falloc2(size, pHandle, (void **)ppMem);
	}

	/// <summary>
	/// Creates the library-service controller bound to the shared EventBroker and stores it in
	/// DialogControllers. Until this runs, the library-service methods below find no controller and
	/// return 0.
	/// </summary>
	internal static void InitializeLibServiceInterop()
	{
		DialogControllers.LibraryServiceController = new LibraryServiceController(EventBroker.GetEventBroker());
		if (DialogControllers.LibraryServiceController != null)
		{
			DialogControllers.LibraryServiceController.Unsuspend();
		}
	}

	/// <summary>
	/// Returns the default library-service URL converted by StringToChar, or 0 when the URL is
	/// empty. A missing controller also gives 0, and SetMIMBError is called first so the caller can
	/// tell this case apart.
	/// </summary>
	internal static ulong GetLibraryServiceDefaultURL()
	{
		ulong result = 0uL;
		if (DialogControllers.LibraryServiceController != null)
		{
			string defLibServiceURL = DialogControllers.LibraryServiceController.LibServiceInfo.DefLibServiceURL;
			if (defLibServiceURL != string.Empty)
			{
				result = InteropUtility.StringToChar(defLibServiceURL);
			}
		}
		else
		{
			InteropUtility.SetMIMBError(4, 735, null, null);
		}
		return result;
	}

	/// <summary>
	/// Shows the preferences view owned by the application window, then saves the preferences
	/// whatever was chosen. Returns 1 only when a default URL is set afterwards; a missing
	/// controller or preferences controller gives 0 and shows nothing.
	/// </summary>
	internal static short InvokeLibraryServicePreferencesView()
	{
		if (DialogControllers.LibraryServiceController != null)
		{
			if (DialogControllers.LibraryServiceController.LibServicePrefController != null)
			{
				nint hWnd = InteropUtility.ObtainDialogOwner(e_win_type.WIN_APPLICATION);
				DialogControllers.LibraryServiceController.LibServicePrefController.InvokeView(hWnd);
				DialogControllers.LibraryServiceController.SaveLibSrvcPreferences();
				return (short)((DialogControllers.LibraryServiceController.LibServiceInfo.DefLibServiceURL != string.Empty) ? 1u : 0u);
			}
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when the preferences controller accepts the current preferences, and 0 when they
	/// fail or either controller is missing.
	/// </summary>
	internal static short ValidateLibraryServicePreferences()
	{
		if (DialogControllers.LibraryServiceController != null)
		{
			if (DialogControllers.LibraryServiceController.LibServicePrefController != null)
			{
				return (short)(DialogControllers.LibraryServiceController.LibServicePrefController.ValidatePreferences() ? 1u : 0u);
			}
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Every link in the chain controller, LibServiceInfo and LibraryServicePrefs must be non-null;
	/// if any is null the result is 0. Otherwise any availability mode other than Never counts as
	/// enabled.
	/// </summary>
	internal static short IsLibraryServiceEnabled()
	{
		short result = 0;
		if (DialogControllers.LibraryServiceController != null && DialogControllers.LibraryServiceController.LibServiceInfo != null && DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs != null)
		{
			result = (short)((DialogControllers.LibraryServiceController.LibServiceInfo.LibraryServicePrefs.LibSvcAvailabilityMode != AvailabilityMode.Never) ? 1u : 0u);
		}
		return result;
	}

	internal static void RaiseLibraryServiceEvent()
	{
		if (DialogControllers.LibraryServiceController != null)
		{
			DialogControllers.LibraryServiceController.OnLibraryServiceChanged();
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ShowProductUpdateDialog([MarshalAs(UnmanagedType.U1)] bool bForceDisplay)
	{
		// The owner window handle comes from two nested get_value lookups; ShowNewsDialog uses the
		// same lookup.
		nint hWnd = new IntPtr(get_value(get_value(0L, 301), 602));
		return DisplayFeeds.ShowProductUpdateDlg(bForceDisplay, hWnd, "2300", 2300);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ShowNewsDialog([MarshalAs(UnmanagedType.U1)] bool bForceDisplay)
	{
		HWND__* value = (HWND__*)get_value(get_value(0L, 301), 602);
		// With no feature license, showTerritory stays false; otherwise dtn decides it.
		FeatureLicense* ptr = dto();
		bool showTerritory = false;
		if (ptr != null)
		{
			showTerritory = dtn(ptr, ces, false);
		}
		nint teltaTroMainWindow = new IntPtr(value);
		return DisplayFeeds.ShowNewsDlg(bForceDisplay, teltaTroMainWindow, "2300", showTerritory);
	}

	/// <summary>
	/// Adapts the short flag for native callers: any nonzero value forces the dialog, and the bool
	/// result comes back as 1 or 0.
	/// </summary>
	internal static short ShowNews(short bForceDisplay)
	{
		return (short)(ShowNewsDialog(bForceDisplay != 0) ? 1u : 0u);
	}

	internal static short ShowProductUpdate(short bForceDisplay)
	{
		return (short)(ShowProductUpdateDialog(bForceDisplay != 0) ? 1u : 0u);
	}

	/// <summary>
	/// Maps a column type to a sort type. IsNumber is tested first, so a type it accepts becomes
	/// Number even if a later branch would also match. The three date and time types become
	/// DateTime, logical becomes Boolean, and everything else, including unknown types, falls back
	/// to String.
	/// </summary>
	internal static ColumnType GetSortColumnType(ALLTYPE_TYPE type)
	{
		ColumnType result = ColumnType.String;
		if (IsNumber(type))
		{
			result = ColumnType.Number;
		}
		else if (type == ALLTYPE_TYPE.ALLTYPE_DATE || type == ALLTYPE_TYPE.ALLTYPE_DATETIME || type == ALLTYPE_TYPE.ALLTYPE_TIME)
		{
			result = ColumnType.DateTime;
		}
		else if (type == ALLTYPE_TYPE.ALLTYPE_LOGICAL)
		{
			result = ColumnType.Boolean;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 for every call and never reads the grid pointer.
	/// </summary>
	internal static unsafe short EnableSort(ulong *phDataGridDoc)
	{
		return 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsString(ALLTYPE_TYPE Type)
	{
		return ((Type == ALLTYPE_TYPE.ALLTYPE_CHAR || Type == ALLTYPE_TYPE.ALLTYPE_LONGCHAR) ? true : ((Type == ALLTYPE_TYPE.ALLTYPE_DECIMAL || Type == ALLTYPE_TYPE.ALLTYPE_INTEGER) ? true : ((Type == ALLTYPE_TYPE.ALLTYPE_HEX) ? true : false)));
	}

	internal static unsafe void ShowWorkspaceErrorDialog(char *pWorkspacePath)
	{
		WorkspaceErrorController ctr = new WorkspaceErrorController(new string(pWorkspacePath));
		// Stored workspace errors are cleared before the dialog opens; the controller was already
		// built from the path.
		ClearWorkspaceErrors();
		nint hWnd = new IntPtr((void*)obtain_dialog_owner(e_win_type.WIN_APPLICATION));
		// EnvSave runs only when the dialog returns true and the chosen action is RepairWorkspace;
		// any other outcome leaves the workspace unsaved.
		if (ctr.ShowWorkspaceErrorDialog(hWnd) && WorkspaceErrorDialog.WorkspaceAction.RepairWorkspace == ctr.Action)
		{
			EnvSave(0L);
		}
	}

	internal static unsafe WpfBitmapTileManagerUnmanagedABC *CreateWpfBitmapTileManager()
	{
		return dlr();
	}

	internal static unsafe void DestroyWpfBitmapTileManager(WpfBitmapTileManagerUnmanagedABC **ppWpfBitmapTileManagerUnmanagedABC)
	{
		// Frees the manager as an 8-byte object and then zeroes the caller's pointer, so a later
		// call sees null rather than freed memory.
		delete(*(void **)ppWpfBitmapTileManagerUnmanagedABC, 8uL);
		*(long*)ppWpfBitmapTileManagerUnmanagedABC = 0L;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BeginWpfTiling(WpfBitmapTileManagerUnmanaged *a, long win, int winType, LRECT *pPortRct, LRECT *pPortRctClip, double hRes, double vRes, double zoom, int tilesizeWidth, int tilesizeHeight)
	{
		WpfBitmapTileManager wpfBitmapTileManager = null;
		bool result = false;
		wpfBitmapTileManager = WpfBitmapTileManager.GetInstance();
		if (wpfBitmapTileManager != null)
		{
			result = wpfBitmapTileManager.BeginTiling(win, winType, pPortRct, pPortRctClip, hRes, vRes, zoom, tilesizeWidth, tilesizeHeight);
		}
		return result;
	}

	internal static unsafe void EndWpfTiling(WpfBitmapTileManagerUnmanaged *a)
	{
		WpfBitmapTileManager wpfBitmapTileManager = WpfBitmapTileManager.GetInstance();
		if (wpfBitmapTileManager != null)
		{
			wpfBitmapTileManager.EndTiling();
		}
	}

	/// <summary>
	/// Returns 1 whenever RegisterAddIn returns without throwing; the outcome of the registration
	/// is not passed back.
	/// </summary>
	internal static unsafe short RegisterAddIn(char *pAddInFileName)
	{
		string addInFileName = new string(pAddInFileName);
		AddInManager.Instance.RegisterAddIn(addInFileName);
		return 1;
	}

	internal static unsafe short UnregisterAddIn(char *pAddInFileName)
	{
		string addInFileName = new string(pAddInFileName);
		AddInManager.Instance.UnregisterAddIn(addInFileName);
		return 1;
	}

	internal static void CleanUpAppDomainManager()
	{
		// The cast gives null when the current domain manager is not a ProAppDomainManager, and
		// then there is nothing to clean up.
		ProAppDomainManager proAppDomainManager = AppDomain.CurrentDomain.DomainManager as ProAppDomainManager;
		if (proAppDomainManager != null)
		{
			proAppDomainManager.CleanUp();
		}
	}

	internal static void CreateAdornmentManager()
	{
		// GetInstance is called only for its effect; the returned manager is discarded.
		AdornmentManager.GetInstance();
	}

	internal static void DeleteAdornmentManager()
	{
		// GetCurrentInstance can return null, so deleting before any creation does nothing.
		AdornmentManager currentInstance = AdornmentManager.GetCurrentInstance();
		if (currentInstance != null)
		{
			((IDisposable)currentInstance).Dispose();
		}
	}

	internal static void ShowCreateAdornmentDialog(long win, short adornmentType)
	{
		// Uses GetInstance rather than GetCurrentInstance, unlike DeleteAdornmentManager.
		AdornmentManager.GetInstance().CreateAdornment(win, adornmentType);
	}

	internal static void RaiseActiveMdiWindowChanged(long WindowID)
	{
		// Like most Raise methods here, the event is dropped while EventBroker events are
		// suspended; it is not queued for later.
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnActiveMdiWindowChanged(WindowID);
		}
	}

	internal static void RaiseMapOpened(long MapWindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnMapOpened(MapWindowID);
		}
	}

	internal static void RaiseMapTimeSettingsChanged(long MapWindowID, int nWhatChanged)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnMapTimeSettingsChanged(MapWindowID, nWhatChanged);
		}
	}

	internal static void RaiseMdiWindowClosed(long WindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnMdiWindowClosed(WindowID);
		}
	}

	internal static void RaiseWindowVisibilityChanged(long WindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnWindowVisibilityChanged(WindowID);
		}
	}

	internal static void RaiseLayerChanged(long MapWindowID, int LayerID, [MarshalAs(UnmanagedType.U1)] bool OverridesChanged)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerChanged(MapWindowID, LayerID, OverridesChanged);
		}
	}

	internal static void RaiseLayerFilterChanged(long MapWindowID, int LayerID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerFilterChanged(MapWindowID, LayerID);
		}
	}

	internal static void RaiseLegendLayerChanged(long MapWindowID, int LayerID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLegendLayerChanged(MapWindowID, LayerID);
		}
	}

	internal static void RaiseGroupLayerChanged(long MapWindowID, int GroupLayerID)
	{
		// Reads the broker once and reuses it, where the other Raise methods call GetEventBroker
		// twice.
		EventBroker eventBroker = EventBroker.GetEventBroker();
		if (!eventBroker.EventsSuspended)
		{
			eventBroker.OnGroupLayerChanged(MapWindowID, GroupLayerID);
		}
	}

	internal static void RaiseLayerAdded(long MapWindowID, int LayerID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerAdded(MapWindowID, LayerID);
		}
	}

	internal static void RaiseAnimationLayerAdded(long MapWindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnAnimationLayerAdded(MapWindowID);
		}
	}

	internal static void RaiseLayerRemoved(long MapWindowID, int LayerId)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerRemoved(MapWindowID, LayerId);
		}
	}

	internal static void RaiseLayerRemovedCompleted(long MapWindowID, int LayerId)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerRemovedCompleted(MapWindowID, LayerId);
		}
	}

	internal static void RaiseGroupLayerRemoved(long MapWindowID, int GroupLayerID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnGroupLayerRemoved(MapWindowID, GroupLayerID);
		}
	}

	internal static void RaiseUnGroupLayer(long MapWindowID, int GroupLayerID, short bUngroupAll)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			// Any nonzero bUngroupAll is passed to the broker as true.
			EventBroker.GetEventBroker().OnUnGroupLayer(MapWindowID, GroupLayerID, bUngroupAll != 0);
		}
	}

	internal static void RaiseLayerReordered(long MapWindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnLayerReordered(MapWindowID);
		}
	}

	internal static void RaiseThemeLayerBinsChanged(long MapWindowID, int LayerID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnThemeLayerBinsChanged(MapWindowID, LayerID);
		}
	}

	/// <summary>
	/// Raised without checking EventsSuspended, as are RaiseApplicationClosing,
	/// RaiseApplicationQuit and RaiseWindowTitleChanged.
	/// </summary>
	internal static void RaiseApplicationStarting()
	{
		EventBroker.GetEventBroker().OnApplicationStarting();
	}

	internal static void RaiseApplicationClosing()
	{
		EventBroker.GetEventBroker().OnApplicationClosing();
	}

	internal static void RaiseApplicationQuit(short interactive)
	{
		// Before the initial documents are open, the quit is not raised; the pending flag and the
		// interactive choice are stored in the shared fields bPendingQuit and bInteractiveQuit.
		if (!openInitialDocumentsDone)
		{
			bPendingQuit = true;
			bInteractiveQuit = interactive != 0;
		}
		else
		{
			// Any nonzero interactive value is passed as true.
			EventBroker.GetEventBroker().OnApplicationQuit(interactive != 0);
		}
	}

	internal static void RaiseWorkspaceOpenComplete()
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnWorkspaceOpenComplete();
		}
	}

	internal static void RaiseWindowCloneComplete(long WindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnWindowCloneComplete(WindowID);
		}
	}

	internal static void RaiseSelectionChanged()
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnSelectionChanged();
		}
	}

	internal static void RaiseMapperScaleChanged(long WindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnMapperScaleChanged(WindowID);
		}
	}

	internal static void RaisePaperUnitChanged()
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnPaperUnitChanged();
		}
	}

	internal static void RaiseWindowTitleChanged(long WindowID)
	{
		// Fires even while EventsSuspended is set.
		EventBroker.GetEventBroker().OnWindowTitleChanged(WindowID);
	}

	internal static void RaiseZoomChanged(long WindowID)
	{
		if (!EventBroker.GetEventBroker().EventsSuspended)
		{
			EventBroker.GetEventBroker().OnZoomChanged(WindowID);
		}
	}
}
