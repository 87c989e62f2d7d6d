/*
 * Bridges calls from the unmanaged host into the WPF application object held in
 * MelmeMex.Instance.MIApplication. Along the way it converts native window ids to MapBasic ids,
 * short flags to bools (zero is false, any nonzero value is true) and null-terminated char
 * pointers to strings. Nearly every entry point first checks that the application object exists,
 * and when it is null it does nothing or returns a fixed default. Tool windows such as the
 * workspace explorer are created lazily and cached in static window-id fields, and the explorer is
 * paired with layer-control and table-list controllers stored in DialogControllers. Closing or
 * disabling those windows suspends, disposes and clears the controllers, and can hand layer
 * control back to the core controller. NotifyWorkspaceSaved sends whatever window list
 * SaveOneWindow has built up in MelmeMex.worWinList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.Interop;
using TeltaTro.Application;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex;
using System.Drawing.Imaging;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows;

    /// <summary>
    /// Handles common APIs used in both WPF mode and Legacy mode for Quake.
    /// </summary>
    internal partial class Module1
    {
        #region extern method call implementation

        #region Wpf view

        /// <summary>
        /// TeltaTro Pro unmanaged code calls this function to handle export timeseries dialog.
        /// </summary>
        /// <returns>True if the dialog succeeded, false otherwise.</returns>
        /// <link type="code">ShowExportTimeSeriesDialog</link>
        /// <paramlink name="win">MI_TIMESERIES_WIN_ID.</paramlink>
        /// <vbadoc method="true" prefix="MelmeMex">True if operation succeeded</vbadoc>
        internal static bool ShowExportTimeSeriesDialog(long win)
        {
            // result stays false when there is no application object, so the caller gets a failure
            // without any dialog being shown.
            bool result = false;
            if (MelmeMex.Instance.MIApplication != null)
            {
                try
                {
                    // Modal state is entered before the owner lookup and cleared in the finally
                    // block. The application is therefore not left flagged modal when the lookup
                    // or the dialog throws: EnterModal(0) still runs, and the exception then
                    // propagates to the caller.
                    EnterModal(1);
                    // The owner handle is looked up for the map window type. It is not derived
                    // from the time-series window id passed in.
                    IntPtr parentHWnd = InteropUtility.ObtainDialogOwner(e_win_type.MI_WIN_MAP_WINDOW);
                    // The native window id is wrapped as a pointer-sized handle so it can be
                    // handed to the WPF side together with the owner handle.
                    IntPtr ptrTimeSeriesWin = new IntPtr(win);
                    result = MelmeMex.Instance.MIApplication.ShowExportTimeSeriesDialog(parentHWnd, ptrTimeSeriesWin);
                }
                finally
                {
                    EnterModal(0);
                }
            }
            return result;
        }

        /// <summary>
        /// TeltaTro Pro unmanaged code call this function to show a WPF managed dialog that previously 
        /// existed in unmanaged world
        /// </summary>
        /// <param name="commandId">Menu command Id.</param>
        /// <vbadoc method="true" prefix="MelmeMex">Method call that doesn't return a result.</vbadoc>
        internal static void ShowPreferenceManagedDialog(int commandId)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Command 2524 is not sent to OpenPreferenceManagedDialog. It is run as a MapBasic
                // statement instead, so the text passed is "Run Menu Command 2524", and every
                // other id goes straight to the WPF preference dialog.
                if (commandId == 2524)
                {
                    InteropUtility.RunMapBasicCommand(string.Format("Run Menu Command {0}", 2524), true, true);
                }
                else
                {
                    MelmeMex.Instance.MIApplication.OpenPreferenceManagedDialog(commandId);
                }
            }
        }

        /// <summary>
        /// TeltaTro Pro unmanaged code calls this function to show or hide the legacy window passed  in
        /// </summary>
        /// <link type="code">ShowWindowManaged</link>
        /// <param name="win">Id of the window. Currently only supports Table List View(TLV) and Layer Control(LC)</param> 
        /// <param name="show">Nonzero to show the window, zero to hide it</param>
        internal static short ShowWindowManaged(long win, short show)
        {
            // Stays 0 when there is no application object, when the window id is zero, or when the
            // WPF side reports that the show or hide did not succeed.
            short success = 0;
            if (MelmeMex.Instance.MIApplication != null && win != 0)
            {
                // The native id must be converted before any call into the WPF application, which
                // addresses windows by MapBasic id.
                int miWindowId = MapBasicWindowIDFromWindowID(win);
                // Any nonzero show value collapses to 1. Example: show = 5 gives bShow 1 and
                // ShowWindow(id, true), while show = 0 gives ShowWindow(id, false).
                byte bShow = (show == 0) ? (byte)0 : (byte)1;
                if (MelmeMex.Instance.MIApplication.ShowWindow(miWindowId, bShow != 0) == true)
                {
                    // The shown state is recorded only after WPF confirms the change, so a failed
                    // call leaves the recorded state untouched and the method returns 0.
                    SetWindowInfoShown(win, show);
                    success = 1;
                }
            }
            return success;
        }

        /// <summary>
        /// Close WPF window for the passed in legacy win id
        /// </summary>
        /// <param name="win">window id</param>
        /// <vbadoc method="true" prefix="MelmeMex">Method call that doesn't return a result.</vbadoc>
        internal static void CloseWindowManaged(long win)
        {
            // Zero ids and a missing application object make the whole close a no-op, including
            // the menu refresh and the map cleanup.
            if (MelmeMex.Instance.MIApplication != null && win != 0)
            {
                int miWindowId = MapBasicWindowIDFromWindowID(win);
                MelmeMex.Instance.MIApplication.CloseWindow(miWindowId);
                // System menus are refreshed after the close, except while bInQuit is nonzero.
                if (bInQuit == 0)
                {
                    maintain_system_menus();
                }
                // The window id is reused as the _control_map key by casting through ulong to
                // UIntPtr, the same key form that NotifyMBApplicationTerminating uses. Removing
                // the entry drops the dictionary stored under this id once the window is gone.
                if (MelmeMex._control_map.ContainsKey((UIntPtr)(ulong)win))
                {
                    MelmeMex._control_map.Remove((UIntPtr)(ulong)win);
                }
            }
        }

        /// <summary>
        /// TeltaTro Pro unmanaged code calls this function to see whether a WPF window is shown or not
        /// </summary>
        /// <param name="win">Window id</param>
        /// <vbadoc method="true" prefix="MelmeMex">True if WPF window is shown false otherwise</vbadoc>
        internal static short IsManagedWindowShown(long win)
        {
            // Returns 1 only when WPF reports the window as shown. A zero id or a missing
            // application object gives 0.
            short shown = 0;
            if (MelmeMex.Instance.MIApplication != null && win != 0)
            {
                int miWindowId = MapBasicWindowIDFromWindowID(win);
                shown = MelmeMex.Instance.MIApplication.IsWindowShown(miWindowId) == true ? (short)1 : (short)0;
            }
            return shown;
        }

        /// <summary>
        /// Gets the active window. The active window
        /// will in maintained by WPF/WinForms code.
        /// </summary>
        /// <returns>Long that contains window id</returns>
        internal static long GetWpfActiveWindow()
        {
            // A cached id of zero means window monitoring has not been seeded, so
            // SetNextActiveWindow runs once before the validity check.
            if (_idCurrentActiveWindow == 0)
            {
                SetNextActiveWindow(); // get seed value for window monitoring code
            }
            // When the cached id no longer names a valid window, the front window reported by
            // get_value is returned instead. The cached id itself is not changed here.
            if (IsWindowValid(_idCurrentActiveWindow) == 0)
            {
                return get_value(0, (short)e_var_type.var_frontwindow);
            }
            else
                return _idCurrentActiveWindow;
        }

        /// <summary>
        /// Gets the previous active window. The previous active window
        /// will in maintained by WPF/WinForms code.
        /// </summary>
        /// <returns>Long that contains window id</returns>
        internal static long GetPreviousWpfActiveWindow()
        {
            // -1 marks that no previous window is known, and callers see it as 0.
            if (_idPreviousActiveWindow != -1)
            {
                return _idPreviousActiveWindow;
            }
            return 0;
        }

        internal static void SetWpfNextDocWindow(long ignoreWin)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // A zero ignoreWin is passed on as 0 without conversion, because
                // MapBasicWindowIDFromWindowID is only called for nonzero ids. Example: ignoreWin
                // 0 gives SetNextDocumentWindowId(0).
                int ignoreWindow = 0;
                if (ignoreWin != 0)
                    ignoreWindow = MapBasicWindowIDFromWindowID(ignoreWin);
                MelmeMex.Instance.MIApplication.SetNextDocumentWindowId(ignoreWindow);
            }
        }

        internal static void SetWpfFrontDocWindow(long win)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // As in SetWpfNextDocWindow, a zero id reaches SetCurrentDocumentWindowId as 0,
                // and any other id is converted to its MapBasic id first.
                int window = 0;
                if (win != 0)
                    window = MapBasicWindowIDFromWindowID(win);
                MelmeMex.Instance.MIApplication.SetCurrentDocumentWindowId(window);
            }
        }

        /// <summary>
        /// Sets WPF's app window's corresponding visibility
        /// </summary>
        internal static void SetApplicationVisibility(bool visible)
        {
            // Acts only when bIsIntMappingApp is zero and bMappingServer is nonzero. In every
            // other mode, and when the application window is null, the window is left unchanged.
            if (bIsIntMappingApp == 0 && bMappingServer != 0)
            {
                if (MelmeMex.Instance.ApplicationWindow != null)
                {
                    if (visible == true)
                    {
                        // Showing restores the taskbar entry and a single-border frame. Hiding
                        // applies the two settings in the reverse order, a borderless style and
                        // then no taskbar entry.
                        MelmeMex.Instance.ApplicationWindow.ShowInTaskbar = true;
                        MelmeMex.Instance.ApplicationWindow.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                    }
                    else
                    {
                        MelmeMex.Instance.ApplicationWindow.WindowStyle = System.Windows.WindowStyle.None;
                        MelmeMex.Instance.ApplicationWindow.ShowInTaskbar = false;
                    }
                }
            }
        }

        /// <summary>
        /// Notify wpf to update MRU list.
        /// </summary>
        internal static void NotifyMruListChanged()
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                MelmeMex.Instance.MIApplication.NotifyMruChanged();
            }
        }

        /// <summary>
        /// Enable/Disable connection notification
        /// </summary>
        internal static void EnableConnectionNotifications(short enable)
        {
            // Any nonzero enable switches notifications on. The stored flag is read by
            // NotifyConnectionListChanged.
            bool notify = (enable == 0) ? false : true;
            _connection_notify = notify;
        }

        /// <summary>
        /// Notify wpf to update connection list(Called on OnProgramListChanged in legacy).
        /// </summary>
        internal static void NotifyConnectionListChanged()
        {
            // While the flag is off, connection changes are dropped rather than queued, so
            // re-enabling does not replay them.
            if (_connection_notify && MelmeMex.Instance.MIApplication != null)
            {
                MelmeMex.Instance.MIApplication.NotifyConnectionsChanged();
            }
        }

        /// <summary>
        /// Notify wpf that a change occurs in the tab programs list
        /// </summary>
        internal static void NotifyProgramsChanged()
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                MelmeMex.Instance.MIApplication.NotifyProgramsChanged();
            }
        }

        /// <summary>
        /// Passes MB Run Application Statement to wpf project for execution
        /// </summary>
        /// <link type="code">PostCommandManaged</link>
        /// <paramlink name="szCommand">String command that's a MapBasic command retrieved from the .bar file</paramlink>
        internal unsafe static void PostCommandManaged(char* szCommand)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // new string(char*) copies characters up to the first null character, so szCommand
                // must be null-terminated. The WPF side receives a managed copy, not the native
                // buffer.
                MelmeMex.Instance.MIApplication.PostCommand(new string(szCommand));
            }
        }

        /// <summary>
        /// Notify Wpf that a change occurs in a window
        /// </summary>
        internal static void NotifyWinChangedEvent(long win)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Uses the same native-to-MapBasic id conversion as the other window calls, so WPF
                // sees the id it uses for its own windows.
                int window = MapBasicWindowIDFromWindowID(win);
                MelmeMex.Instance.MIApplication.NotifyWinChanged(window);
            }
        }

        /// <summary>
        /// Notify Wpf that a selection change just ocurred.
        /// </summary>
        internal static void NotifySelectionChanged(short seltype, int rowid, short bInt)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Any nonzero bInt marks the selection change as interruptable. seltype and rowid
                // are passed through unchanged.
                bool interruptable = (bInt == 0) ? false : true;
                MelmeMex.Instance.MIApplication.NotifySelectionChanged(seltype, rowid, interruptable);
            }
        }

        /// <summary>
        /// Notify Wpf that a window is about to close
        /// </summary>
        internal static void NotifyPreviewWinClosedEvent(long win)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // The window is converted and announced through PreviewCloseWindow before it
                // closes. CloseWindowManaged performs the actual close.
                int window = MapBasicWindowIDFromWindowID(win);
                MelmeMex.Instance.MIApplication.PreviewCloseWindow(window);
            }
        }

        /// <summary>
        /// Wrapper for status bar text
        /// </summary>
        internal unsafe static void SetStatusBarText(char* pText)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Writes to status field 11 from a managed copy of the text. The same raw pointer,
                // not the copy, goes to NotifyOLEStatusBarText, and only when AnyOLECallbacks
                // reports registered callbacks.
                MelmeMex.Instance.MIApplication.SetStatusFieldText(11, new string(pText));
                // Notify OLE container status bar has changed
                if (AnyOLECallbacks())
                {
                    NotifyOLEStatusBarText(pText);
                }
            }
        }

        /// <summary>
        /// status bar variant obsoleted by SetStatusBarText(pText)
        /// </summary>
        internal unsafe static void SetStatusBarTextEx(char* pText, IntPtr hIcon)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Performs the same two steps as SetStatusBarText: it sets status field 11 from a
                // managed copy and notifies OLE containers with the raw pointer when any callbacks
                // exist.
                MelmeMex.Instance.MIApplication.SetStatusFieldText(11, new string(pText));
                // Notify OLE container status bar has changed
                if (AnyOLECallbacks())
                {
                    NotifyOLEStatusBarText(pText);
                }
            }
        }

        internal static void SetStatusBarFieldVisibility(int nField, short bShow)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // nField is passed through unchanged. Any nonzero bShow makes the field visible
                // and zero hides it.
                bool show = (bShow == 0) ? false : true;
                MelmeMex.Instance.MIApplication.SetStatusFieldVisibility(nField, show);
            }
        }

        /// <summary>
        /// Invalidates the specified command id to force the CanExecute to be called.
        /// </summary>
        /// <param name="cmdId"></param>
        internal static void InvalidateRequerySuggested(int cmdId)
        {
            // Without an application object nothing is invalidated, so CanExecute is not
            // re-evaluated for this command.
            if (MelmeMex.Instance.MIApplication != null)
                MelmeMex.Instance.MIApplication.InvalidateRequery(cmdId);
        }

        /// <summary>
        /// Wpf Quake Mode check the selected toolbar tool
        /// </summary>
        internal static void SetToolChecked(int cmdId, short bChecked)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // nLastUsedTool of -1 means no tool was recorded yet. Trace: last 100, new 200
                // with bChecked 1 gives SetChecked(100, false), then SetChecked(200, true),
                // nLastUsedTool = 200, and NotifyToolChanged(200, draw mode).
                if (nLastUsedTool != -1) // Clear drawing check marks on editable tool buttons
                {
                    MelmeMex.Instance.MIApplication.SetChecked(nLastUsedTool, false);
                }
                bool bChecks = (bChecked == 0) ? false : true;
                MelmeMex.Instance.MIApplication.SetChecked(cmdId, bChecks);
                // Save last used tool button id, to clear in next setting.
                nLastUsedTool = cmdId;
                // nLastUsedTool was updated even when bChecked is 0, so the next call clears this
                // id again. The tool-change notification carries GetDrawMode's value cast to int.
                MelmeMex.Instance.MIApplication.NotifyToolChanged(cmdId, (int)GetDrawMode());
            }
        }

        internal static void SetChecked(int cmdId, short bChecked)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Unlike SetToolChecked, this changes only the one command and neither clears nor
                // records the last used tool.
                bool bChecks = (bChecked == 0) ? false : true;
                MelmeMex.Instance.MIApplication.SetChecked(cmdId, bChecks);
            }
        }

        internal static void EnableControl(int id, short bEnabled)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Any nonzero bEnabled enables the control and zero disables it.
                bool Enable = (bEnabled == 0) ? false : true;
                MelmeMex.Instance.MIApplication.EnableControl(id, Enable);
            }
        }

        internal static bool IsEventSuspended(int whichEvent)
        {
            // Without an application object every event is reported as not suspended.
            if (MelmeMex.Instance.MIApplication != null)
            {
                return MelmeMex.Instance.MIApplication.IfEventSuspended(whichEvent);
            }
            return false;
        }

        internal static short IsChecked(int cmdId)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Converts WPF's bool to 1 or 0, and returns 0 when there is no application
                // object.
                return (MelmeMex.Instance.MIApplication.IsChecked(cmdId) == true ? (short)1 : (short)0);
            }

            return 0;
        }

        /// <summary>
        /// Get the current custom cursor number
        /// </summary>
        internal static short GetCurCustomCursor()
        {
            // The cursor number is looked up from _string_id each time through GetCursorNumber.
            // The getters that follow return their stored fields unchanged, without any call into
            // WPF.
            return GetCursorNumber(_string_id);
        }

        /// <summary>
        /// Get the current custom DrawMode
        /// </summary>
        internal static int GetCurCustomDrMode()
        {
            // The draw mode reported here is the stored _map_style value.
            return _map_style;
        }

        /// <summary>
        /// Get current custom toolId
        /// </summary>
        internal static int GetCurCustomToolId()
        {
            return _tool_id;
        }

        /// <summary>
        /// Get current tool's modifier key.
        /// </summary>
        internal static short GetCurCustomToolModifierKey()
        {
            return _modifier_key;
        }

        /// <summary>
        /// Get the current custom libray handle
        /// </summary>
        internal static ulong GetCurCustomCursorLib()
        {
            return _lib_handle;
        }

        /// <summary>
        /// Handoff custom map tool command to WPF project
        /// </summary>
        internal static void InvokeCustomToolCommand(int id)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // The tool id is handed over unchanged, and with no application object the command
                // is dropped.
                MelmeMex.Instance.MIApplication.InvokeCustomToolCommand(id);
            }
        }

        /// <summary>
        /// Unmanaged code call this when MapBasic application is about to terminate
        /// </summary>
        internal static void NotifyMBApplicationTerminating(ulong handle)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                IDictionary<string, Tuple<object, object>> dict = null;
                // The handle is used as a UIntPtr key into _control_map. dict stays null when
                // nothing is stored for it.
                if ( MelmeMex._control_map.ContainsKey((UIntPtr)handle) )
                    dict = MelmeMex._control_map[(UIntPtr)handle];

                // WPF receives the dictionary before it is removed, so it still sees the entries
                // tied to the terminating application. null is passed when none exist.
                MelmeMex.Instance.MIApplication.NotifyMbApplicationTerminating((UIntPtr)handle, dict);

                // The entry is removed only after the notification, and only when one was found.
                if (dict != null)
                    MelmeMex._control_map.Remove((UIntPtr)handle);
            }
        }

        /// <summary>
        /// Unmanaged code call this to treat workspace as untitled when a multiple workspaces are open
        /// </summary>
        internal static void NotifyMultipleWorkspaceAsUntitled(short value)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Any nonzero value becomes true.
                bool notify = (value == 0) ? false : true;
                MelmeMex.Instance.MIApplication.NotifyMultipleWorkspaceAsUntitled(notify);
            }
        }

        /// <summary>
        /// Unmanaged code call this to treat a workspace is opened at startup
        /// </summary>
        internal static void NotifyStartupWorkspace(short value)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Any nonzero value becomes true before the startup-workspace notification is
                // sent.
                bool notify = (value == 0) ? false : true;
                MelmeMex.Instance.MIApplication.NotifyStartupWorkspace(notify);
            }
        }

        /// <summary>
        /// Unmanaged code call this notify wpf that a workspace is opening
        /// </summary>
        internal unsafe static void NotifyWorkspaceOpening(char* path)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // The path is copied to a managed string up to its null terminator.
                MelmeMex.Instance.MIApplication.NotifyWorkspaceOpening(new string(path));
            }
        }

        internal unsafe static short NotifyPreviewWorkspaceOpening(char* path)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Returns 0 only when WPF explicitly answers false. Without an application object
                // the result is 1, the same as a true answer.
                return (MelmeMex.Instance.MIApplication.NotifyPreviewWorkspaceOpening(new string(path)) == false) ? (short)0 : (short)1;
            }

            return 1;
        }

        /// <summary>
        /// Unmanaged code call this notify wpf that the select by attribute dialog
        /// </summary>
        internal static short NotifyCloseSelectByAttributeDlg()
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Returns 1 for a true answer or when there is no application object, and 0 only
                // for false.
                return (MelmeMex.Instance.MIApplication.NotifyCloseSelectByAttributeDlg() == true) ? (short)1 : (short)0;
            }

            return 1;
        }

        /// <summary>
        /// Unmanaged code call this to close all windows associated with the workspace
        /// </summary>
        internal static short NotifyCloseAllForWorkspace(short bInteractive)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                bool bInterActive = (bInteractive == 0) ? false : true;
                // The mapping here runs the other way from its neighbours: true from
                // NotifyCloseAllForWorkspace gives 0, false gives 1, and no application object
                // also gives 1. Example: WPF returns true, so the caller receives 0.
                return (short)((MelmeMex.Instance.MIApplication.NotifyCloseAllForWorkspace(bInterActive) == true) ? 0 : 1);
            }

            return 1;
        }

        /// <summary>
        /// Unmanaged code call this to notify wpf that the workspace has just been saved
        /// </summary>
        internal unsafe static void NotifyWorkspaceSaved(char* path, short bChangeCurrentWorkspace)
        {
            // Skipped when path is null. The window list sent is whatever SaveOneWindow has
            // collected in MelmeMex.worWinList up to this call.
            if (MelmeMex.Instance.MIApplication != null && path != null)
            {
                bool _bChangeCurrentWorkspace = (bChangeCurrentWorkspace == 0) ? false : true;
                MelmeMex.Instance.MIApplication.NotifyWorkspaceSaved(new string(path), MelmeMex.worWinList, _bChangeCurrentWorkspace);
            }
        }

        /// <summary>
        /// Unmanaged code call this to inform wpf that workspace location changed
        /// </summary>
        internal unsafe static void NotifyWorkSpaceLocationChanged(char* path)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                MelmeMex.Instance.MIApplication.NotifyWorkSpaceLocationChanged(new string(path));
            }
        }

        /// <summary>
        /// Unmanaged code call this to fire at events of (1, WORKSPACE_CHANGED_EVENT) and (37, DEFAULT_CLOSE_WIN_EVENT)
        /// </summary>
        internal static void NotifyWorkspaceDirtyEvents(short bIgnore)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Any nonzero bIgnore asks WPF to ignore the dirty events.
                bool bIgnoreEvent = (bIgnore == 0) ? false : true;
                MelmeMex.Instance.MIApplication.NotifyWorkspaceDirtyEvents(bIgnoreEvent);
            }
        }

        /// <summary>
        /// Unmanaged code call this to show preferred view dialog
        /// </summary>
        internal static void SetPreferredView()
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // The short returned by the preferred-view dialog is passed unchanged to
                // SetMCFileWhatFlag.
                short travelMode = MelmeMex.Instance.MIApplication.ShowPreferredViewDialog();
                SetMCFileWhatFlag(travelMode);
            }
        }

        /// <summary>
        /// Unmanaged code call this to save one window
        /// </summary>
        internal static void SaveOneWindow(long win)
        {
            // Builds MelmeMex.worWinList in place: a zero window id clears it, and any other id
            // appends its MapBasic id. Duplicates are not filtered, and nothing happens while the
            // list is null.
            if (MelmeMex.worWinList != null)
            {
                List<int> winList = MelmeMex.worWinList; //save and close operation

                if (win == 0)
                    winList.Clear();
                else
                {
                    int idMapBasic = MapBasicWindowIDFromWindowID(win);
                    winList.Add(idMapBasic);
                }
            }
        }

        /// <summary>
        /// For WPF threads to notify Workbench about being in modal state or not.
        /// </summary>
        /// <param name="bModel">Modal state</param>
        internal static void EnterModal(short bModel)
        {
            if (MelmeMex.Instance.MIApplication != null)
            {
                // Zero leaves modal state and any nonzero value enters it.
                // ShowExportTimeSeriesDialog pairs EnterModal(1) and EnterModal(0) around its
                // dialog.
                bool bIn = (bModel == 0) ? false : true;
                MelmeMex.Instance.MIApplication.EnterModal(bIn);
            }
        }

        internal static short IsMainWindowDispatcherDisabled()
        {
            try
            {
                // Reads the non-public _disableProcessingCount field of the application window's
                // Dispatcher by reflection. The result is 0 when the window is null, the field
                // cannot be found, or the read throws.
                if (MelmeMex.Instance.ApplicationWindow != null)
                {
                    FieldInfo field = typeof(System.Windows.Threading.Dispatcher).GetField("_disableProcessingCount", BindingFlags.Instance | BindingFlags.NonPublic);
                    if ( field != null )
                    {
                        // A count above zero reports 1. Example: count 2 gives 1 and count 0 gives
                        // 0. The unboxing to int happens inside the try block, so a field of
                        // another type is caught and yields 0.
                        short dispatcherDisabled = (int)field.GetValue(MelmeMex.Instance.ApplicationWindow.Dispatcher) > 0 ? (short)1 : (short)0;
                        return dispatcherDisabled;
                    }
                    return 0;   
                }
            }
            catch (Exception) { }
            return 0;
        }

        /// <summary>
        /// Check if the window is topmost or not.
        /// </summary>
        /// <param name="win">The window id.</param>
        /// <returns>True if it's topmost, false otherwise.</returns>
        internal static bool IsWindowTopmost(long win)
        {
            if (win != 0 && MelmeMex.Instance.MIApplication != null)
            {
                // A zero id or a missing application object reports the window as not topmost.
                int nTempWindowID = MapBasicWindowIDFromWindowID(win);
                return MelmeMex.Instance.MIApplication.IsWindowTopmost(nTempWindowID);
            }
            return false;
        }

        internal static void ToggleWindowTopmostBehavior(bool toggleTopmost)
        {
            // The flag is passed through unchanged, and without an application object nothing
            // happens.
            if (MelmeMex.Instance.MIApplication != null)
                MelmeMex.Instance.MIApplication.ToggleWindowTopmostBehavior(toggleTopmost);
        }

        /// <summary>
        /// Workspace manager ui import in mbw
        /// </summary>
        internal unsafe static long GetWorkspaceExplorer(short bShowOnCreate)
        {
            System.Windows.FrameworkElement uiElement = null;
            System.Windows.FrameworkElement toolElement = null;
            uiElement = null;
            toolElement = null;
            // The explorer is created only once. Later calls return the cached WorkspaceExpWindow
            // id without touching the controllers, so bShowOnCreate matters only on this first
            // creation.
            if (WorkspaceExpWindow == 0L)
            {
                // Create New WPF Window
                WorkspaceExpWindow = New_WPF_WINDOW(strres(2077), 1, (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID, 0);
                // If New_WPF_WINDOW returned 0, WorkspaceExpWindow stays 0 and the next call tries
                // to create it again.
                if (MelmeMex.Instance.MIApplication != null && WorkspaceExpWindow != 0L)
                {
                    uiElement = null;
                    toolElement = null;
                    TeltaTro.MelsaNex.Dialogs.TlvControl_Ux _tlv_ux;
                    TeltaTro.MelsaNex.Dialogs.LcControl_Ux _lc_ux;
                    int nInitialShow;
                    // Zero bShowOnCreate sets the hidden-init flag, so the window exists but is
                    // not shown. Any nonzero value uses no flags.
                    if (bShowOnCreate == 0)
                        nInitialShow = 0 | (int)e_WPF_WIN_INIT_FLAGS.WPF_WIN_INIT_HIDDEN; // do not show at create
                    else
                        nInitialShow = 0; // default, show on execution
                    Rect winlayout = new Rect();
                    IntPtr hd = new IntPtr(0);
                    Rectangle rect = new Rectangle();
                    // CreateWorkspaceExplorer fills uiElement and toolElement through ref. The
                    // layout comes from cxk with the tool-tab id and the init flags, while rect
                    // and hd are passed empty.
                    MelmeMex.Instance.MIApplication.CreateWorkspaceExplorer((int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID, InteropUtility.MapBasicWindowIDFromWindow(WorkspaceExpWindow), cxk((int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID, nInitialShow, ref winlayout), rect, ref uiElement, ref toolElement, hd);
                    // The new explorer becomes last_opened_window.
                    last_opened_window = WorkspaceExpWindow;

                    // Create Layer Control controller
                    // Bind UI element TeltaTro.MiPro.Dialogs.LcControl_Ux to Controllers.LcController
                    _lc_ux = (TeltaTro.MelsaNex.Dialogs.LcControl_Ux)uiElement;
                    // The direct cast before this line throws InvalidCastException if uiElement is
                    // not an LcControl_Ux, and gives null if uiElement is null. The controller is
                    // bound to the explorer window and synchronized, and SetLayerController(false)
                    // then switches off the core controller's own layer handling. CloseToolWindow
                    // and DisableWindowContent switch it back on only when no layer-control
                    // controller of either kind remains.
                    LcController _lc_controller = new TeltaTro.MelsaNex.Controllers.LcController(TeltaTro.MelsaNex.EventBroker.GetEventBroker(), null, _lc_ux, false);
                    if (_lc_controller != null)
                    {
                        DialogControllers.WorkspaceExplorerLcController = _lc_controller;
                        _lc_controller.Win = WorkspaceExpWindow;
                        _lc_controller.SynchronizeLayerSelections();
                        MelmeMex.Instance.CoreController.SetLayerController(false);
                    }

                    // Create a table list view controller for the window
                    _tlv_ux = (TeltaTro.MelsaNex.Dialogs.TlvControl_Ux)toolElement;
                    // The table-list controller refreshes its view info before it is stored in
                    // DialogControllers.
                    TlvController _tlv_controller = new TeltaTro.MelsaNex.Controllers.TlvController(TeltaTro.MelsaNex.EventBroker.GetEventBroker(), null, _tlv_ux);
                    if (_tlv_controller != null)
                    {
                        _tlv_controller.UpdateTlvViewInfo();

                        DialogControllers.WorkspaceExploreTlvController = _tlv_controller;
                    }
                }
            }

            // Returns the cached or newly created window id, or 0 if creation failed.
            return WorkspaceExpWindow;
        }

        /// <summary>
        ///  ui import in mbw, this import is MB3 API early native window import
        /// </summary>
        internal static void ShowWorkspaceExplorer(short bShow)
        {
            // bShow is used twice, as the creation flag and as the show flag.
            // ShowWorkspaceExplorer(0) can therefore create the explorer hidden and then hide it.
            ShowWindowManaged(GetWorkspaceExplorer(bShow), bShow);
        }

        /// <summary>
        ///  ui import in mbw, this import is MB3 API early native window import
        /// </summary>
        internal static void ShowWindowList(short bShow)
        {
            // Uses the same pattern as the methods below: GetToolWindow supplies the window for
            // the tool-tab id, and ShowWindowManaged performs the show or hide and records the
            // shown state.
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.WINDOW_LIST_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowToolManager(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.TOOL_MANAGER_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowTaskManager(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.TASK_MANAGER_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowNotificationsWindow(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.NOTIFICATIONS_WINDOW_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowConnectionList(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.CONNECTION_LIST_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowSqlWindow(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.SQL_WIN_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static void ShowPythonWindow(short bShow)
        {
            ShowWindowManaged(GetToolWindow(bShow, (int)enumWindowID.PYTHON_WINDOW_TOOL_TAB_BUTTON_ID), bShow);
        }

        internal static long ToolWindowId(int windowType)
        {
            // An unknown windowType leaves win at 0.
            long win = 0;
            switch (windowType)
            {
                case (int)enumWindowID.COMMAND_LINE_TOOL_TAB_BUTTON_ID:
                    {
                        // Every getter is called with 0. For GetWorkspaceExplorer, 0 means an
                        // explorer that does not yet exist is created hidden.
                        win = GetCommandWindow(0);
                        break;
                    }
                case (int)enumWindowID.MESSAGE_WINDOW_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetMessageWin(0);
                        break;
                    }
                case (int)enumWindowID.MAP_RULE_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetMapRulerWin(0);
                        break;
                    }
                case (int)enumWindowID.INFO_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetInfoToolWin(0);
                        break;
                    }
                case (int)enumWindowID.LEGEND_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetLegendToolWin(0);
                        break;
                    }
                case (int)enumWindowID.STATISTICS_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetStatisticsToolWin(0);
                        break;
                    }
                case (int)enumWindowID.TABLE_LIST_VIEW_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetTlvWindow(0);
                        break;
                    }
                case (int)enumWindowID.LAYER_CONTROL_WINDOW_TAB_BUTTON_ID:
                    {
                        // A layer-control request is answered by the workspace explorer when
                        // LcLayerTreeConfig.UseDataBinding is true, and otherwise by the separate
                        // layer control window.
                        if (LcLayerTreeConfig.UseDataBinding)
                        {
                            win = GetWorkspaceExplorer(0);
                        }
                        else
                        {
                            win = GetLcWindow(0);
                        }
                        break;
                    }
                case (int)enumWindowID.BROWSER_EXIT_TAB_BUTTON_ID:
                    {
                        win = GetBgWindow(0);
                        break;
                    }
                case (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetWorkspaceExplorer(0);
                        break;
                    }
                // These seven ids share GetToolWindow, which receives windowType as its second
                // argument.
                case (int)enumWindowID.WINDOW_LIST_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.TOOL_MANAGER_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.TASK_MANAGER_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.CONNECTION_LIST_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.NOTIFICATIONS_WINDOW_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.SQL_WIN_TOOL_TAB_BUTTON_ID:
                case (int)enumWindowID.PYTHON_WINDOW_TOOL_TAB_BUTTON_ID:
                    {
                        win = GetToolWindow(0, windowType);
                        break;
                    }
            }
            return win;
        }

        /// <summary>
        /// Releases the content of the workspace explorer window and its controllers
        /// </summary>
        internal static void DisableWindowContent(int windowType)
        {
            // Acts only for the explorer id and only while the explorer window exists. Unlike
            // CloseToolWindow, this keeps the window and WorkspaceExpWindow, so
            // EnableWindowContent can rebuild the content inside it.
            if (windowType == (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID && 0 != WorkspaceExpWindow)
            {
                if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController != null)
                {
                    // Both controllers are suspended before DestroyWorkspaceExplorerContent runs,
                    // so they are stopped before their views are destroyed, and they are disposed
                    // only afterwards.
                    TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController.Suspend();
                }

                if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController != null)
                {
                    TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController.Suspend();
                }

                MelmeMex.Instance.MIApplication.DestroyWorkspaceExplorerContent();

                // The as/?. pattern disposes a controller only when it implements IDisposable, and
                // does nothing otherwise.
                if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController != null)
                {
                    (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController as IDisposable)?.Dispose();
                }

                if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController != null)
                {
                    (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController as IDisposable)?.Dispose();
                }

                // Both DialogControllers fields are cleared whether or not disposal happened.
                TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController = null;
                TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController = null;
                // The core controller takes layer handling back only when the stand-alone layer
                // control controller is also absent.
                if (TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController == null && MelmeMex.Instance.CoreController != null)
                {
                    MelmeMex.Instance.CoreController.SetLayerController(true);
                }
            }
        }

        /// <summary>
        /// Recreates the content of the workspace explorer window and its controllers
        /// </summary>
        internal static void EnableWindowContent(int windowType)
        {
            System.Windows.FrameworkElement uiElement = null;
            System.Windows.FrameworkElement toolElement = null;
            // Requires the explorer window to exist. Content is recreated inside the window kept
            // by DisableWindowContent.
            if (windowType == (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID && MelmeMex.Instance.MIApplication != null && WorkspaceExpWindow != 0L)
            {
                uiElement = null;
                toolElement = null;
                MelmeMex.Instance.MIApplication.CreateWorkspaceExplorerContent(ref uiElement, ref toolElement);
                // Each element is handled on its own: a null uiElement skips the layer-control
                // controller, while a non-null toolElement still gets its table-list controller.
                if (uiElement != null)
                {
                    TeltaTro.MelsaNex.Dialogs.LcControl_Ux _lc_ux = (TeltaTro.MelsaNex.Dialogs.LcControl_Ux)uiElement;
                    LcController _lc_controller = new TeltaTro.MelsaNex.Controllers.LcController(TeltaTro.MelsaNex.EventBroker.GetEventBroker(), null, _lc_ux, false);
                    if (_lc_controller != null)
                    {
                        DialogControllers.WorkspaceExplorerLcController = _lc_controller;
                        _lc_controller.Win = WorkspaceExpWindow;
                        _lc_controller.SynchronizeLayerSelections();
                        // Same pairing as in GetWorkspaceExplorer: once the explorer's
                        // layer-control controller exists, the core controller's layer handling is
                        // switched off.
                        MelmeMex.Instance.CoreController.SetLayerController(false);
                    }
                }
                if (toolElement != null)
                {
                    TeltaTro.MelsaNex.Dialogs.TlvControl_Ux _tlv_ux = (TeltaTro.MelsaNex.Dialogs.TlvControl_Ux)toolElement;
                    TlvController _tlv_controller = new TeltaTro.MelsaNex.Controllers.TlvController(TeltaTro.MelsaNex.EventBroker.GetEventBroker(), null, _tlv_ux);
                    if (_tlv_controller != null)
                    {
                        _tlv_controller.UpdateTlvViewInfo();

                        DialogControllers.WorkspaceExploreTlvController = _tlv_controller;
                    }
                }
            }
        }

        /// <summary>
        /// Close WPF Window
        /// </summary>
        internal static void CloseToolWindow(int windowType)
        {
            // Each case stops the controller, clears its started flag, closes the window with
            // close_window2, zeroes the stored id and drops the controller. A null controller or a
            // zero id makes that case a no-op, so repeated closes are harmless.
            switch (windowType)
            {
                case (int)enumWindowID.TABLE_LIST_VIEW_TOOL_TAB_BUTTON_ID:
                    {
                        if (null != TeltaTro.MelsaNex.Controllers.DialogControllers.TableListController)
                        {
                            TeltaTro.MelsaNex.Controllers.DialogControllers.TableListController.Suspend();
                            // The started flag is cleared before the window is closed.
                            TeltaTro.MelsaNex.Controllers.DialogControllers.bTlvStarted = false;
                            // Close MI_TLV_WIN
                            close_window2(TeltaTro.MelsaNex.Controllers.DialogControllers.TableListController.Win);
                            // Win is zeroed only after close_window2 has used it.
                            TeltaTro.MelsaNex.Controllers.DialogControllers.TableListController.Win = 0;
                            TeltaTro.MelsaNex.Controllers.DialogControllers.TableListController = null;
                        }
                        break;
                    }
                case (int)enumWindowID.LAYER_CONTROL_WINDOW_TAB_BUTTON_ID:
                    {
                        if (null != TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController)
                        {
                            TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController.Suspend();
                            TeltaTro.MelsaNex.Controllers.DialogControllers.bLcStarted = false;
                            // Close MI_LC_WIN
                            close_window2(TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController.Win);
                            TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController.Win = 0;
                            TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController = null;
                            // The core layer handling is restored only when the workspace explorer
                            // has no layer-control controller of its own.
                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController == null && MelmeMex.Instance.CoreController != null)
                            {
                                MelmeMex.Instance.CoreController.SetLayerController(true);
                            }
                        }
                        break;
                    }
                case (int)enumWindowID.BROWSER_EXIT_TAB_BUTTON_ID:
                    {
                        if (null != TeltaTro.MelsaNex.Controllers.DialogControllers.BgController)
                        {
                            // Reset the controller and close the MI_BG_WIN
                            TeltaTro.MelsaNex.Controllers.DialogControllers.BgController.Reset();
                            // The browser controller is reset rather than suspended, and its
                            // started flag is then cleared.
                            TeltaTro.MelsaNex.Controllers.DialogControllers.bBgStarted = false;
                            // Close MI_BG_WIN
                            close_window2(TeltaTro.MelsaNex.Controllers.DialogControllers.BgController.Win);
                            TeltaTro.MelsaNex.Controllers.DialogControllers.BgController.Win = 0;
                            TeltaTro.MelsaNex.Controllers.DialogControllers.BgController = null;
                        }
                        break;
                    }
                case (int)enumWindowID.WORKSPACE_EXPLORER_TOOL_TAB_BUTTON_ID:
                    {
                        // Mirrors DisableWindowContent, except that close_window2 closes the whole
                        // window and WorkspaceExpWindow is zeroed, so the next
                        // GetWorkspaceExplorer call builds a new explorer.
                        if (0 != WorkspaceExpWindow)
                        {
                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController != null)
                            {
                                TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController.Suspend();
                            }

                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController != null)
                            {
                                TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController.Suspend();
                            }

                            close_window2(WorkspaceExpWindow);
                            WorkspaceExpWindow = 0;

                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController != null)
                            {
                                (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController as IDisposable)?.Dispose();
                            }

                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController != null)
                            {
                                (TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController as IDisposable)?.Dispose();
                            }

                            TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExplorerLcController = null;
                            TeltaTro.MelsaNex.Controllers.DialogControllers.WorkspaceExploreTlvController = null;
                            if (TeltaTro.MelsaNex.Controllers.DialogControllers.LayerControlController == null && MelmeMex.Instance.CoreController != null)
                            {
                                MelmeMex.Instance.CoreController.SetLayerController(true);
                            }
                        }
                        break;
                    }
                case (int)enumWindowID.WINDOW_LIST_TOOL_TAB_BUTTON_ID:
                    {
                        // These tool windows have no controllers here. The id is zeroed after
                        // closing, so a second close does nothing.
                        if (0 != _windowListWindow)
                        {
                            close_window2(_windowListWindow);
                            _windowListWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.TOOL_MANAGER_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _toolManagerWindow)
                        {
                            close_window2(_toolManagerWindow);
                            _toolManagerWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.TASK_MANAGER_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _taskManagerWindow)
                        {
                            close_window2(_taskManagerWindow);
                            _taskManagerWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.CONNECTION_LIST_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _connectionListWindow)
                        {
                            close_window2(_connectionListWindow);
                            _connectionListWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.NOTIFICATIONS_WINDOW_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _notificationsWindow)
                        {
                            close_window2(_notificationsWindow);
                            _notificationsWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.SQL_WIN_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _sqlWindow)
                        {
                            close_window2(_sqlWindow);
                            _sqlWindow = 0;
                        }
                        break;
                    }
                case (int)enumWindowID.PYTHON_WINDOW_TOOL_TAB_BUTTON_ID:
                    {
                        if (0 != _pythonWindow)
                        {
                            close_window2(_pythonWindow);
                            _pythonWindow = 0;
                        }
                        break;
                    }
                // Any other id is ignored.
                default:
                    {
                        break;
                    }
            }
        }

        internal static unsafe short CreateDefaultButtonPad(char* ButtonPadName, short nID, char* TabName)
        {
            // returns true if ButtonPadbar is created, false otherwise
            if (MelmeMex.Instance.MIApplication != null && MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
            {
                string buttonName;
                string tabName;
                // A null pointer becomes a null string, not an empty one. A non-null pointer is
                // read up to its null terminator.
                if (TabName == null)
                    tabName = null;
                else
                    tabName = new string(TabName);

                if (ButtonPadName == null)
                    buttonName = null;
                else
                    buttonName = new string(ButtonPadName);
                // Passes false as the third argument, where CreateDefaultButtonPads passes true.
                // The bool result is returned as 1 or 0.
                bool result = MelmeMex.Instance.MIApplication.TeltaTroExtensibility.CreateDefaultButtonPad(buttonName, nID, false, tabName);

                return result == true ? (short)1 : (short)0;
            }
            // 0 is also returned when either the application object or its extensibility object is
            // missing.
            return (short)0;
        }

        internal static void CreateDefaultButtonPads()
        {
            if (MelmeMex.Instance.MIApplication != null && MelmeMex.Instance.MIApplication.TeltaTroExtensibility != null)
            {
                // One call with a null name, id -1, true and a null tab, unlike the per-pad call
                // in CreateDefaultButtonPad.
                MelmeMex.Instance.MIApplication.TeltaTroExtensibility.CreateDefaultButtonPad(null, -1, true, null);
            }
        }
        #endregion Wpf view
        #endregion extern method call implementation
    }
