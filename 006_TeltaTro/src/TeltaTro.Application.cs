/*
 * Forwards native calls to the host application's MIApplication object and its
 * TeltaTroExtensibility service. Each entry point turns raw char pointers and short or bool flags
 * into managed strings and bools. Most return 1 after forwarding and 0 when the application, the
 * service or a required pointer is missing. Button pads are addressed either by a numeric ID,
 * turned into its decimal text, or by name, in the same way in every pad method. A second group
 * keeps dictionaries in static maps on MelmeMex under integer handles taken from one counter
 * starting at 10000, fills them key by key with typed values, and hands them to the ribbon calls
 * together with the current program's name dictionary. Built-in control dictionaries are cached
 * per window handle, but only when they are non-empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.Runtime;
using TeltaTro.Data;
using TeltaTro.UtilityServices;
using TeltaTroPro;
using miui;
using menutemplate;
using DMenuCountInt = System.Int32;
using menu_template;
using System.Windows;
using System.Linq;
using TeltaTro.Windows.Dialogs;
using System.IO;
using System.Windows.Forms;
using System.Linq.Expressions;
using TeltaTro.MelsaNex.UX;
using System.Collections;
#region 
internal partial class Module1
{
    /// <summary>
    /// Shows or hides a pad. An nID other than -1 takes priority over ButtonPadName, so nID 5
    /// addresses the pad named "5". A null TabName is passed on as null. The method returns 1 once
    /// the request is forwarded, whatever AlterButtonPadShow does with it.
    /// </summary>
    internal static unsafe short ShowButtonPad(char* TabName, char* ButtonPadName, short nID, short fShow)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            string buttonPadName;
            bool show;
            // An nID of -1 means the pad is named by ButtonPadName; if that pointer is also null,
            // the method returns 0 without touching any pad.
            if (nID != -1)
                buttonPadName = nID.ToString();
            else if (ButtonPadName == null)
                return 0;
            else
                buttonPadName = new string(ButtonPadName);

            // Any non-zero fShow, not just 1, means show.
            show = fShow != 0 ? true : false;

            ti.TeltaTroExtensibility.AlterButtonPadShow(TabName == null ? null : new string(TabName), buttonPadName, show);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Resolves the pad name as ShowButtonPad does. Unlike that method, its result mirrors the
    /// boolean from AlterButtonPadDestroy, so 0 can also mean the service declined the destroy.
    /// </summary>
    internal static unsafe short DestroyButtonPad(char* TabName, char* ButtonPadName, short nID)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            string buttonPadName;

            if (nID != -1)
            {
                buttonPadName = nID.ToString();
            }
            else if (ButtonPadName == null)
                return 0;
            else
                buttonPadName = new string(ButtonPadName);
            return (short)(ti.TeltaTroExtensibility.AlterButtonPadDestroy(TabName == null ? null : new string(TabName), buttonPadName) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// The new title is required. A null pszTitle returns 0 after the pad name is resolved and
    /// before any change is requested.
    /// </summary>
    internal static unsafe short ModifyButtonPad(char* TabName, char* ButtonPadName, short nID, char* pszTitle)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            string buttonPadName;
            if (nID != -1)
                buttonPadName = nID.ToString();
            else if (ButtonPadName == null)
                return 0;
            else
                buttonPadName = new string(ButtonPadName);

            if (pszTitle == null)
                return 0;
            ti.TeltaTroExtensibility.AlterButtonPadModify(TabName == null ? null : new string(TabName), buttonPadName, new string(pszTitle));

            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Removes the button with ButtonID from the resolved pad and returns 1 once forwarded, without
    /// reporting whether such a button existed.
    /// </summary>
    internal static unsafe short RemoveButton(char* TabName, char* ButtonPadName, short nID, int ButtonID, short fByID)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            string buttonPadName;
            if (nID != -1)
                buttonPadName = nID.ToString();
            else if (ButtonPadName == null)
                return 0;
            else
                buttonPadName = new string(ButtonPadName);
            ti.TeltaTroExtensibility.AlterButtonPadRemove(TabName == null ? null : new string(TabName), buttonPadName, ButtonID);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// The pad ID is read through pdwPadID rather than passed by value. The current program handle
    /// hCurProgram goes to AlterButtonPadAdd as a UIntPtr together with the converted button.
    /// </summary>
    internal static unsafe short AppendButtonToPad(char* ButtonTabName, char* ButtonPadName, int* pdwPadID, tagPadButton* pBtn)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            string buttonTabName;
            string buttonPadName;
            var passport = (UIntPtr)hCurProgram;

            // A pointed-to ID of -1 selects the pad by ButtonPadName, as in the other pad methods.
            if (*pdwPadID != -1)
                buttonPadName = pdwPadID->ToString();
            else if (ButtonPadName == null)
                return 0;
            else
                buttonPadName = new string(ButtonPadName);
             
            buttonTabName = null;  // use default Tab, if not specified
            if (ButtonTabName != null)
                buttonTabName = new string(ButtonTabName);

            // A null button returns 0, but only after both names have been resolved.
            if (pBtn == null)
                return 0;

            // menuButton converts the native tagPadButton struct, copied here by dereference, into
            // the form AlterButtonPadAdd accepts.
            ti.TeltaTroExtensibility.AlterButtonPadAdd(passport, buttonTabName, buttonPadName, menuButton(*pBtn));
            return 1;
        }
        return 0;
    }
    #endregion buttonPad

    #region Menus

    /// <summary>
    /// The three integers pass through unchanged; the boolean from AlterMenuRemove becomes 1 or 0.
    /// </summary>
    internal static short AlterMenuCommandRemove(int fromMenuId, int mode, int whichId)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
            return (short)(ti.TeltaTroExtensibility.AlterMenuRemove(fromMenuId, mode, whichId) ? 1 : 0);
        return 0;
    }

    /// <summary>
    /// Any non-zero bShow means true. The call does nothing when the application or the
    /// extensibility service is absent.
    /// </summary>
    internal static void MenuBarCommand(short bShow)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
            ti.TeltaTroExtensibility.MenuBarCommand(bShow != 0 ? true : false);
    }
    #endregion menu

    /// <summary>
    /// An hMenu of 0 sends a null list to CreateMenuBar. Otherwise the native menu structure from
    /// GetMenuStruct is converted into a list of ContextMenuStruct first.
    /// </summary>
    internal static unsafe void CreateMenuBarCommand(ulong hMenu)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            List<ContextMenuStruct> menuBarArray = null;
            if (hMenu != 0)
            {
                menuBarArray = CoreControllerImpl.GetManagedContextMenuArrayfromUnmaged(GetMenuStruct(hMenu));
            }
            ti.TeltaTroExtensibility.CreateMenuBar(menuBarArray);
        }
    }
    #region Others
    /// <summary>
    /// Maps the menu ID to a native handle with menuid2handle and converts that menu. CreateMenu is
    /// called only when the conversion yields a list, and it receives the current command_mode as
    /// an int.
    /// </summary>
    internal static unsafe void CreateMenuIfExist(int menuId)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            List<ContextMenuStruct> menuArray = CoreControllerImpl.GetManagedContextMenuArrayfromUnmaged(GetMenuStruct(menuid2handle((uint)menuId)));
            if (menuArray != null)
                ti.TeltaTroExtensibility.CreateMenu(menuId, (int)command_mode, menuArray);
        }
    }

    /// <summary>
    /// A null caption pointer makes this a no-op. Any non-zero isUsers sets the user flag.
    /// </summary>
    internal static unsafe void AlterMenuItemCaption(short id, short isUsers, char* pStr)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (pStr != null && ti != null && ti.TeltaTroExtensibility != null)
        {
            string caption = new string(pStr);
            bool isUser = isUsers != 0 ? true : false;
            ti.TeltaTroExtensibility.AlterMenuItemCaption((int)id, isUser, caption);
        }
    }
    #endregion Others

    /// <summary>
    /// The new command ID is sent as decimal text, so newid 120 reaches AlterMenuItemCommand as
    /// "120".
    /// </summary>
    internal static void AlterMenuItemCommand(short id, short isUsers, short newid)
    {
        var ti = TeltaTro.Application.MelmeMex.Instance.MIApplication;
        if (ti != null && ti.TeltaTroExtensibility != null)
        {
            int newId = newid;
            bool isUser = isUsers != 0 ? true : false;
            ti.TeltaTroExtensibility.AlterMenuItemCommand((int)id, isUser, newId.ToString());
        }
    }

    /// <summary>
    /// Returns 1 whenever the application exists, so the result says the command was dispatched,
    /// not that it succeeded.
    /// </summary>
    internal static short RunButtonPadCommandByID(short nID)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
        {
            TeltaTro.Application.MelmeMex.Instance.MIApplication.InvokeCommandById(nID);
            return 1; // success
        }

        return 0; // failure
    }

    /// <summary>
    /// The native window value is translated with MapBasicWindowIDFromWindowID before it reaches
    /// the application.
    /// </summary>
    internal static void SetDropTargetWindowToFront(long win)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            TeltaTro.Application.MelmeMex.Instance.MIApplication.SetFrontDropTargetWindow(MapBasicWindowIDFromWindowID(win));
    }
    

    internal static void SetNextActiveWindow()
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            TeltaTro.Application.MelmeMex.Instance.MIApplication.SetNextActiveWindow();
    }

    internal static void ResetWorkspaceStatus()
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            TeltaTro.Application.MelmeMex.Instance.MIApplication.NotifyResetWorkspaceStatus();
    }

    /// <summary>
    /// Converts the native title to a string and passes it on only when the application exists.
    /// </summary>
    internal static unsafe void SetWpfApplicationTitle(char* szTitle)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            TeltaTro.Application.MelmeMex.Instance.MIApplication.SetApplicationTitle(new string(szTitle));
    }

    /// <summary>
    /// A zero window or a null value pointer makes this a no-op.
    /// </summary>
    internal static unsafe void SetWindowProperty(long win, int prop, char* value)
    {
        if ((win != 0) && (value != null) && TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
        {
            // A window equal to the value returned by get_value(0, 301) is sent with the fixed id
            // 1011 instead of going through MapBasicWindowIDFromWindowID.
            int intWin = (win == get_value(0, 301)) ? 1011 : MapBasicWindowIDFromWindowID(win);
            TeltaTro.Application.MelmeMex.Instance.MIApplication.SetWindowProperty(intWin, prop, new string(value));
        }
    }


    /// <summary>
    /// Returns 0 for a zero window or when no application exists. Callers cannot tell that case
    /// apart from a property whose real value is 0.
    /// </summary>
    internal static int GetWindowPropertyInt(long win, int prop)
    {
        if ((win != 0) && (TeltaTro.Application.MelmeMex.Instance.MIApplication != null))
        {
            int intWin = MapBasicWindowIDFromWindowID(win);
            return TeltaTro.Application.MelmeMex.Instance.MIApplication.GetWindowProperty<int>(intWin, prop);
        }

        return 0;
    }

    /// <summary>
    /// Returns false for a zero window or a missing application. The U1 marshalling gives the
    /// native caller a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsWindowSelectedTab(long win)
    {
        if (win != 0 && (TeltaTro.Application.MelmeMex.Instance.MIApplication != null))
        {
            int intWin = MapBasicWindowIDFromWindowID(win);
            return TeltaTro.Application.MelmeMex.Instance.MIApplication.IsWindowSelectedTab(intWin);
        }
        return false;
    }

    /// <summary>
    /// Decides visibility from the window's size style. Styles 0, 2, 5, 7 and 8 are visible, 3 and
    /// 4 are visible only when the window is the selected tab, and any other style or a zero window
    /// is not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsWindowContentVisible(long win)
    {
    	bool ret = false;
    	if (win != 0)
    	{
    		switch (WindowSizeStyle(win))
			{
			case 0:
			case 2:
			case 5:
			case 7:
			case 8:
			    ret = true;
			    break;
			case 3:
			case 4:
			    ret = IsWindowSelectedTab(win);
			    break;
			default:
			    ret = false;
			    break;
			}
    	}
    	return ret;
    }

    /// <summary>
    /// Translates property 501 of a window into a state code. A zero window, or one for which
    /// GetWinInLayout returns non-zero, yields 0.
    /// </summary>
    internal static unsafe int GetWindowState(long win)
    {
        if (win != 0)
        {
            const int Maximized = 1;

            int prop;

            prop = GetWindowPropertyInt(win, 501);
            // The layout check comes after property 501 is read, and it overrides that value: any
            // window in a layout reports 0.
            if (GetWinInLayout(win, 0, 0) != 0)
                return 0;

            // When property 501 equals Maximized (1), the result is taken from property 9 instead
            // of the table below.
            if (prop == Maximized)
                return GetWindowPropertyInt(win, 9);

            int state = 0;
            // Maps the remaining property values to state codes. For example, 0 gives 3, 2 gives
            // 6, 4 stays 4 and 6 gives 2; values outside 0 to 7 leave state at 0.
            switch (prop)
            {
                case 0:
                    state = 3;
                    break;
                case 1:
                    state = 7;
                    break;
                case 2:
                    state = 6;
                    break;
                case 3:
                    state = 5;
                    break;
                case 4:
                    state = 4;
                    break;
                case 5:
                    state = 0;
                    break;
                case 6:
                    state = 2;
                    break;
                case 7:
                    state = 1;
                    break;
            }

            return state;
        }
        return 0;
    }

    // ask ide to check if a window has been moved from default position
    internal static short IsWindowInDefaultState(long win)
    {
        // The application's answer becomes 1 or 0; a zero window or a missing application also
        // gives 0.
        if (win != 0 && TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
        {
            int intWin = MapBasicWindowIDFromWindowID(win);
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.IsWindowInDefaultState(intWin) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// Checks Instance rather than MIApplication and forwards the flag to the CoreController.
    /// Returns 1 whenever an instance exists.
    /// </summary>
    internal static short SetPromptForSaveWorkspace([MarshalAs(UnmanagedType.U1)] bool value)
    {
        if (TeltaTro.Application.MelmeMex.Instance != null)
        {
            TeltaTro.Application.MelmeMex.Instance.CoreController.SetShowWorkspaceMessagePrompt(value);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Reads the "IsUnloading" data slot of the current AppDomain and writes it through
    /// isUnloading, treating an unset slot as false. Returns the domain's Id.
    /// </summary>
    internal static unsafe int CurrentDomainID(bool* isUnloading)
    {
        object appIsUnloading = AppDomain.CurrentDomain.GetData("IsUnloading");
        *isUnloading = (appIsUnloading == null) ? false : (bool)appIsUnloading;
        return AppDomain.CurrentDomain.Id;
    }

    /// <summary>
    /// A null, empty or whitespace-only command does nothing, and the output buffer is left as it
    /// was.
    /// </summary>
    internal static unsafe void EvalMapBasicCommand(char* command, [MarshalAs(UnmanagedType.U1)] bool bClearErrors, char* output, ulong buflen)
    {
        if (command != null)
        {
            var sc = new string(command);
            if (!string.IsNullOrWhiteSpace(sc))
            {
                var s = InteropUtility.EvalMapBasicCommand(sc, bClearErrors, 0);
                // Only writes output when a buffer and a non-zero length are given; buflen is
                // passed on to StringToChar.
                if (output != null && buflen > 0)
                {
                    *(short*)output = 0;
                    if (s != null)
                        InteropUtility.StringToChar(s, output, buflen);
                }
            }
        }
    }

    /// <summary>
    /// Only sets the static MelmeMex.IsWindowEnabled flag; the method itself notifies nothing else.
    /// </summary>
    internal static void EnableMIWindow([MarshalAs(UnmanagedType.U1)] bool enable)
    {
        TeltaTro.Application.MelmeMex.IsWindowEnabled = enable;
    }
    /// <summary>
    /// Returns null, not an empty sequence, when no instance exists, so callers must check for
    /// null.
    /// </summary>
    internal static IEnumerable<RegisteredToolInfo> GetRegisteredTools()
    {
        if (TeltaTro.Application.MelmeMex.Instance != null)
        {
            return TeltaTro.Application.MelmeMex.Instance.CoreController.GetRegisteredTools();
        }
        return null;
    }

    /// <summary>
    /// Creates and shows the installer window only when bShowSplash is non-zero. The window is
    /// stored on the instance so StopUserInstallerMessage can close it later.
    /// </summary>
    internal static void StartUserInstallerMessage()
    {
        if (TeltaTro.Application.MelmeMex.Instance != null && bShowSplash != 0)
        {
            TeltaTro.Application.MelmeMex.Instance.userInstallerWindow = new UserInstaller();
            TeltaTro.Application.MelmeMex.Instance.userInstallerWindow.Show();
        }
    }

    /// <summary>
    /// Closes and clears the window stored by StartUserInstallerMessage under the same bShowSplash
    /// condition, so the two calls are expected to come in pairs.
    /// </summary>
    internal static void StopUserInstallerMessage()
    {
        if (TeltaTro.Application.MelmeMex.Instance != null && bShowSplash != 0)
        {
            TeltaTro.Application.MelmeMex.Instance.userInstallerWindow.Close();
            TeltaTro.Application.MelmeMex.Instance.userInstallerWindow = null;
        }
    }

    /// <summary>
    /// The application pointer may be null and is passed on as null. The final argument to
    /// AddScript is always true.
    /// </summary>
    internal static unsafe void AddScript(char* sql, char* application, [MarshalAs(UnmanagedType.U1)] bool browse, [MarshalAs(UnmanagedType.U1)] bool map, [MarshalAs(UnmanagedType.U1)] bool find)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && sql != null)
        {
            string app = (application == null) ? null : new string(application);
            TeltaTro.Application.MelmeMex.Instance.MIApplication.AddScript(new string(sql), app, browse, map, find, true);
        }
    }
    /// <summary>
    /// The script path is required; the boolean from RunScript becomes 1 or 0.
    /// </summary>
    internal static unsafe short RunScript(char* szFile)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && szFile != null)
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.RunScript(new string(szFile)) ? 1 : 0);

        return 0;
    }
    /// <summary>
    /// Same shape as RunScript: the path is required and the boolean from PreProcessPyFile becomes
    /// 1 or 0.
    /// </summary>
    internal static unsafe short PreProcessPyFile(char* szFile)
    {
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && szFile != null)
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.PreProcessPyFile(new string(szFile)) ? 1 : 0);

        return 0;
    }
	internal static unsafe short RunPythonScript(char* szFile)
	{
		// Python scripts run only when bIsTeltaTroProEXE is non-zero; otherwise 0 is returned, as
		// for a failure.
		if(bIsTeltaTroProEXE != 0 && TeltaTro.Application.MelmeMex.Instance.MIApplication != null && szFile != null)
			return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.RunPythonScript(new string(szFile)) ? 1 : 0);

		return 0;
	}

    #region dialog helpers
    /// <summary>
    /// Null, empty or whitespace-only names return 0. Otherwise the result is 1 only when no
    /// character from Path.GetInvalidFileNameChars appears. "report.txt" gives 1, while "a/b" gives
    /// 0 because '/' is in that set, so this checks a bare name rather than a path.
    /// </summary>
    internal static unsafe short isValidFileName(char* filename)
    {
        if (filename == null)
            return 0;
        string f = new string(filename);
        if (String.IsNullOrWhiteSpace(f))
            return 0;
        return (short)((f.IndexOfAny(Path.GetInvalidFileNameChars()) < 0) ? 1 : 0);
    }

    /// <summary>
    /// Caption and prompt are required. A null default becomes an empty string, and null properties
    /// or value expressions stay null.
    /// </summary>
    internal static unsafe short InputDialog(char* caption, char* prompt, char* defaultValue, char* type, char* properties, char* valuesExpr, char** value)
    {
        string mivalue = null;
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && caption != null && prompt != null)
        {
            mivalue = null;
            if (defaultValue != null)
                mivalue = new string(defaultValue);
            else
                mivalue = "";
            string vExpr = null;
            string props = null;
            if (valuesExpr != null)
                vExpr = new string(valuesExpr);
            if (properties != null)
                props = new string(properties);

            // mivalue is passed by ref, so the dialog can replace it.
            var accepted = TeltaTro.Application.MelmeMex.Instance.MIApplication.InputDialog(new string(caption), new string(prompt), ref mivalue, new string(type), props, vExpr);
            // The value is written back through value whether or not the dialog was accepted. Only
            // the return value tells the two cases apart.
            TeltaTro.MelsaNex.Interop.InteropUtility.StringToWChar(mivalue, value);
            return (short)(accepted ? 1 : 0);
        }
        return 0;
    }

    #endregion

    // replacement for melmeMexCreateDict
    private static int nextDictionaryHandle = 10000;
    /// <summary>
    /// Handles come from the shared counter, so the first call returns 10000 and the next 10001.
    /// DictionaryAddDictionary draws from the same counter, which keeps handles unique across both
    /// methods.
    /// </summary>
    internal static int CreateDictionary()
    {
        System.Collections.Generic.IDictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
        var handle = nextDictionaryHandle++;

        TeltaTro.Application.MelmeMex._dictionary_handles.Add(handle, dictionary);
        return handle;
    }

    /// <summary>
    /// Rebuilds the built-in controls for the window and replaces the cached entry only when the
    /// new dictionary is non-empty. An empty rebuild leaves any earlier cache in place.
    /// </summary>
    internal static void RefreshBuiltInDictionary(long handle)
    {
        System.Collections.Generic.IDictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
        {
            TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.InitBuiltInControls(dictionary, MapBasicWindowIDFromWindowID(handle));
            if(dictionary.Count > 0)
                TeltaTro.Application.MelmeMex._builtin_control_map[(UIntPtr)((ulong)(handle))] = dictionary;
        }
    }

    /// <summary>
    /// Returns the cached built-in controls for the handle, or builds them. An empty result is
    /// returned but not cached, so it is rebuilt on the next call. When the application is missing,
    /// an empty dictionary comes back.
    /// </summary>
    internal static System.Collections.Generic.IDictionary<string, object> GetBuiltInDictionary(long handle)
    {
        System.Collections.Generic.IDictionary<string, object> builtInControls;
        if (TeltaTro.Application.MelmeMex._builtin_control_map.ContainsKey((UIntPtr)((ulong)handle)))
        {
            builtInControls = TeltaTro.Application.MelmeMex._builtin_control_map[(UIntPtr)((ulong)handle)];
        }
        else
        {
            builtInControls = new System.Collections.Generic.Dictionary<string, object>();
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
            {
                TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.InitBuiltInControls(builtInControls, MapBasicWindowIDFromWindowID(handle));
                if(builtInControls.Count > 0)
                    TeltaTro.Application.MelmeMex._builtin_control_map[(UIntPtr)((ulong)(handle))] = builtInControls;
            }
        }
        return builtInControls;
    }

    /// <summary>
    /// Get-or-create: it always returns a dictionary, and registers a new empty one under the
    /// handle the first time that handle is seen.
    /// </summary>
    internal static System.Collections.Generic.IDictionary<string, System.Tuple<object, object>> GetNameDictionary(ulong handle)
    {
        System.Collections.Generic.IDictionary<string, System.Tuple<object, object>> controls;
        if (TeltaTro.Application.MelmeMex._control_map.ContainsKey((UIntPtr)handle))
        {
            controls = TeltaTro.Application.MelmeMex._control_map[(UIntPtr)handle];
        }
        else
        {
            controls = new System.Collections.Generic.Dictionary<string, System.Tuple<object, object>>();
            TeltaTro.Application.MelmeMex._control_map[(UIntPtr)handle] = controls;
        }
        return controls;
    }

    // replacement for melmeMexControlNameExists
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ControlNameExists(ulong hProgram, long window, ulong hStr)
    {
        // A name exists when the program named a control so, or a built-in control of the window has it.
        string name = new string((char*)hStr);
        // Both lookups can have side effects. GetNameDictionary registers an empty dictionary for
        // an unseen program, and GetBuiltInDictionary may build and cache the window's built-in
        // controls.
        return GetNameDictionary(hProgram).ContainsKey(name) || GetBuiltInDictionary(window).ContainsKey(name);
    }

    /// <summary>
    /// Returns null for an unknown handle; every caller treats null as failure.
    /// </summary>
    internal static System.Collections.Generic.IDictionary<string, object> GetDictionary(int id)
    {
        if (TeltaTro.Application.MelmeMex._dictionary_handles.ContainsKey((int)id))
        {
            return TeltaTro.Application.MelmeMex._dictionary_handles[(int)id];
        }
        return null;
    }

    // replacement for melmeMexDictionaryAddString
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddString(int dictHandle, char* pStrKey, char* pStrValue)
    {
        // An unknown handle returns false without setting an error. A duplicate key sets error
        // 1514 with the key and returns false, leaving the existing value unchanged. Any exception
        // is reported through SetMIMBError with the same code and its message.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // The value is stored as a string under the converted key.
                dict.Add(k, new string(pStrValue));
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }

    // replacement for melmeMexDictionaryAddStringTriple
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddStringTriple(int dictHandle, char* pStrKey, char* pStrValue1, char* pStrValue2, char* pStrValue3)
    {
        // Follows the same handle, duplicate-key and exception rules as DictionaryAddString.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // The three strings are stored together as a single Tuple of three strings under
                // one key.
                dict.Add(k, Tuple.Create(new string(pStrValue1), new string(pStrValue2), new string(pStrValue3)));
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }

    // replacement for melmeMexDictionaryAddBool
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddBool(int dictHandle, char* pStrKey, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        // Follows the same handle, duplicate-key and exception rules as DictionaryAddString.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // Stored as a boxed bool, so consumers read the value back as a bool rather than
                // as text.
                dict.Add(k, value);
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }


    // replacement for melmeMexDictionaryAddLong
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddLong(int dictHandle, char* pStrKey, int value)
    {
        // Follows the same handle, duplicate-key and exception rules as DictionaryAddString.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // Stored as a boxed int.
                dict.Add(k, value);
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }

    // replacement for melmeMexDictionaryAddLong64
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddLong64(int dictHandle, char* pStrKey, long value)
    {
        // Follows the same handle, duplicate-key and exception rules as DictionaryAddString.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // Stored as a boxed long, distinct from the int stored by DictionaryAddLong.
                dict.Add(k, value);
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }

    // replacement for melmeMexDictionaryAddDouble
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DictionaryAddDouble(int dictHandle, char* pStrKey, double value)
    {
        // Follows the same handle, duplicate-key and exception rules as DictionaryAddString.
        var dict = GetDictionary(dictHandle);
        if (dict != null)
        {
            try
            {
                var k = new string(pStrKey);
                if (dict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return false;
                }
                // Stored as a boxed double.
                dict.Add(k, value);
                return true;
            }
            catch (Exception ex)
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, ex.Message, null);
            }
        }
        return false;
    }

    // replacement for melmeMexDictionaryAddDictionary
    internal static unsafe int DictionaryAddDictionary(int dictHandle, char* pStrKey)
    {
        // Returns the handle of a new nested dictionary. A duplicate key returns 0, while an
        // unknown outer handle or an exception returns -1, so the two failure values differ.
        Exception err = null;
        var outerdict = GetDictionary(dictHandle);
        if (outerdict != null)
        {
            try
            {
                var k = new string(pStrKey);

                if (outerdict.ContainsKey(k))
                {
                    SetError(4, 1514, pStrKey, 0);
                    return 0;
                }
                var dict = new System.Collections.Generic.Dictionary<string, object>();
                // The nested dictionary gets its handle from the same counter as CreateDictionary
                // and is registered before it is added to the outer dictionary.
                var handle = nextDictionaryHandle++;

                TeltaTro.Application.MelmeMex._dictionary_handles.Add((int)handle, dict);
                outerdict.Add(new string(pStrKey), dict);
                // The nested dictionary records its own handle under "_map_id_", so that key
                // appears among its entries next to the caller's keys.
                dict.Add("_map_id_", handle);
                return handle;
            }
            catch (Exception ex)
            {
                err = ex;
                TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1514, err.Message, null);
            }
        }
        return -1;
    }

    // replacement for melmeMexCreateRibbonContextualTabGroup
    internal static short create_ribbon_contextual_group(int ribbon, [MarshalAs(UnmanagedType.U1)] bool create)
    {
        // ribbon is a dictionary handle, and an unknown handle returns 0. The current program's
        // name dictionary goes along with it.
        var dict = GetDictionary(ribbon);
        if (dict == null) return 0;
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
        {
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.CreateRibbonContextualTabGroup(dict, create, GetNameDictionary(hCurProgram)) ? 1 : 0);
        }
        return 0;
    }

    // replacement for melmeMexCreateRibbonTab
    internal static short create_ribbon(int ribbon, [MarshalAs(UnmanagedType.U1)] bool create)
    {
        // Same checks as create_ribbon_contextual_group, but forwards to CreateRibbonTab.
        var dict = GetDictionary(ribbon);
        if (dict == null) return 0;
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
        {
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.CreateRibbonTab(dict, create, GetNameDictionary(hCurProgram)) ? 1 : 0);
        }
        return 0;
    }

    // replacement for melmeMexClearRibbon
    internal static short clear_ribbon(int ribbon, long win)
    {
        // Unknown handles return 0. A dictionary holding the key "Refresh" rebuilds the window's
        // built-in controls and returns 1 without calling ClearRibbon.
        var dict = GetDictionary(ribbon);
        if (dict == null) return 0;
        if (dict.ContainsKey("Refresh"))
        {
            RefreshBuiltInDictionary(win);
            return 1;
        }
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
        {
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.ClearRibbon(dict, GetNameDictionary(hCurProgram)) ? 1 : 0);
        }
        return 0;
    }

    //********************************************** MiWPFApplication ************************************************
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShowSmartTextDialog(ref string smartText, ref int relativePos, ref bool positionedRelatively, ref bool border, ref string font)
    {
        // Every argument is passed by ref, so edits made in the dialog flow back to the caller.
        // The result is marshalled as one byte.
        return TeltaTro.Application.MelmeMex.Instance.MIApplication.ShowSmartTextDialog(ref smartText, ref relativePos, ref positionedRelatively, ref border, ref font);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BuildDbmsAggregationQueryDialog(ulong hConnection, DBMSOpenMultipleTablesDialog.DBMSTableDef tableDef, object controller, [MarshalAs(UnmanagedType.U1)] bool aggregation)
    {
        // The result stays false when there is no application or no table definition.
        bool result = false;
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && tableDef != null)
        {
            int ncols;
            // Fetches the column list for the table's owner and name. ClearErrors then runs, so
            // errors left by that lookup are cleared before the dialog is built.
            var cols = Module1.GetConnectionTableCols(hConnection, tableDef.OwnerName, tableDef.TableName, out ncols);
            ClearErrors();
            var connection = (TeltaTro.MelsaNex.Models.Connection)Module1.GetConnection(hConnection);
            result = TeltaTro.Application.MelmeMex.Instance.MIApplication.BuildDbmsAggregationQueryDialog(connection, tableDef, cols, controller, aggregation);
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OgrDriverAlwaysOpenAsMITab(char* driverName)
    {
        // Returns false for a null driver name or when no application exists.
        bool result = false;
        if (driverName != null && TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
        {
            result = TeltaTro.Application.MelmeMex.Instance.MIApplication.OgrDriverAlwaysOpenAsMITab(new string(driverName));
        }
        return result;
    }

    internal static unsafe short ExecuteTaskOperation(int taskId, char* opr)
    {
        // The operation text is required; the boolean from ExecuteTaskOperation becomes 1 or 0.
        if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null && TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null && opr != null)
        {
            return (short)(TeltaTro.Application.MelmeMex.Instance.MIApplication.TeltaTroExtensibility.ExecuteTaskOperation((int)taskId, new string(opr)) ? 1 : 0);
        }
        return 0;
    }
}
