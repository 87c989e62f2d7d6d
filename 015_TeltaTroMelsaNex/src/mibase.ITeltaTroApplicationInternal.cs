namespace TeltaTro.MelsaNex
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Internal TeltaTro Application Interface that provide methods to internal code running
    /// in the TeltaTro Pro process to access the application.
    /// </summary>
    public interface ITeltaTroApplicationInternal
    {
        /// <summary>
        /// Shows the window symbol dialog.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="prop">The property.</param>
        /// <param name="mixedToolName">Name of the mixed tool.</param>
        /// <param name="changedToolName">Name of the changed tool.</param>
        /// <returns>Whether the dialog returns OK.</returns>
        bool ShowSymbolDialog(IntPtr owner, ref object prop, uint mixedToolName, ref uint changedToolName);

        /// <summary>
        /// Creates the user control in the specified window.
        /// </summary>
        /// <param name="winType">Window type.</param>
        /// <param name="windowId">The window id.</param>
        /// <param name="state">The state of the window.</param>
        /// <param name="position">The position of the window.</param>
        /// <param name="behind">If true shows window behind, if false shows it in front of the other table or map windows.</param>
        /// <param name="isWindowReparented">Whether the window is reparented.</param>
        /// <param name="hwnd">The parent native window.</param>
        void CreateUserControl(int winType, int windowId, DockingWindowState state, System.Drawing.Rectangle position, bool behind,
            out bool isWindowReparented, IntPtr hwnd = default(IntPtr));

        /// <summary>
        /// Creates the Workspace Explorer in the same dockable area as the layer
        /// control.  The WPF FrameworkElements for the Layer control and WORSP
        /// window are returned to be used in the UI.
        /// </summary>
        /// <param name="winType">Window type.</param>
        /// <param name="windowId">The window id.</param>
        /// <param name="state">The state of the window.</param>
        /// <param name="position">The position of the window.</param>
        /// <param name="lcControl">The layer control.</param>
        /// <param name="tlControl">Hte Workspace Explorer.</param>
        /// <param name="hwnd">The parent native window.</param>
        void CreateWorkspaceExplorer(int winType, int windowId, DockingWindowState state, System.Drawing.Rectangle position,
            ref System.Windows.FrameworkElement lcControl, ref System.Windows.FrameworkElement tlControl, IntPtr hwnd = default(IntPtr));

        /// <summary>
        /// Called when an embedded window is created.
        /// </summary>
        /// <param name="winId">The window id.</param>
        /// <param name="winType">The window type.</param>
        /// <param name="intoWinId">The windoow id into which the other window is embedded.</param>
        /// <param name="activatable">Whether the embedded window can be activated.</param>
        void EmbeddedWindowCreated(int winId, int winType, int intoWinId, bool activatable);

        /// <summary>
        /// Closes the context menu specificed the menu identifier and window.
        /// </summary>
        /// <param name="winId">The window id or Commands.Window.ActiveWindow to use the active window id.</param>
        /// <param name="winType">The window type.</param>
        /// <param name="menuId">The menu identifier.  This identifier should not be a extended menu identifier,
        /// as the uses of this function are restricted to built-in UI menus.</param>
        void CloseContextMenu(int winId, int winType, int menuId);

        /// <summary>
        /// Opens the context menu or re-positions the context menu corresponding to the 
        /// menuid and window if open.
        /// </summary>
        /// <param name="winType">Window type.</param>
        /// <param name="menuId">The menu identifier.  This identifier should not be a extended menu identifier,
        /// as the uses of this function are restricted to built-in UI menus.</param>
        /// <param name="x">The x coordinate of the point relative to the upper left corner of the mapper window 
        /// containing the map portion, i.e., not the docking window border or the scroll bar or the window
        /// menu bar.</param>
        /// <param name="y">The y coordinate of the point.</param>
        void OpenContextMenuOrRePositionContextMenu(int winType, int menuId, double x, double y);

        /// <summary>
        /// Opens a context menu from the base context menus.
        /// </summary>
        /// <param name="x">The x coordinate of the point relative to the upper left corner of the mapper window 
        /// containing the map portion, i.e., not the docking window border or the scroll bar or the window
        /// menu bar in WPF device indepdendent pixels.</param>
        /// <param name="y">The y coordinate of the point.</param>
        void OpenMapperWpfContextMenu(double x, double y);

        /// <summary>
        /// Gets the specified context menu for testing purposes.
        /// </summary>
        /// <param name="menuId">The menu identifier.</param>
        /// <returns>The context menu.</returns>
        ContextMenu GetContextMenu(int menuId);

        /// <summary>
        /// Gets the current document window id as tracked by the application or -1.
        /// </summary>
        /// <returns>The window id.</returns>
        int GetCurrentDocumentWindowId();

        /// <summary>
        /// Sets the current document window id.
        /// </summary>
        /// <param name="windowId">The window id or -1 to reset.  If a non-document window
        /// has a particularly window id, the current window id is unchanged.</param>
        void SetCurrentDocumentWindowId(int windowId);

        /// <summary>
        /// Gets the active window identifier if none is active, zero.
        /// </summary>
        /// <returns>The active window identifier.</returns>
        int GetActiveWindow();

        /// <summary>
        /// Activate a window.
        /// </summary>
        /// <param name="windowId">The window identifier to activate.</param>
        /// <returns>The result of the activation.</returns>
        int SetActiveWindow(int windowId);

        /// <summary>
        /// Shows or hides the given window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <param name="show"> true shows the window, false hides it.</param>
        /// <returns>True if the window ID was found, false otherwise.</returns>
        bool ShowWindow(int windowId, bool show);

        /// <summary>
        /// Returns whether the given window id is shown.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>True if shown, otherwise false.</returns>
        bool IsWindowShown(int windowId);

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        void CloseWindow(int windowId);

        /// <summary>
        /// Called when a window is about to close, but before the UI has confirmed.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        void PreviewCloseWindow(int windowId);

        /// <summary>
        /// Sets the status field text.
        /// </summary>
        /// <param name="nField">The field.</param>
        /// <param name="statusBarFieldText"> The new text.</param>
        void SetStatusFieldText(int nField, string statusBarFieldText);

        /// <summary>
        /// Sets the status field visibility.
        /// </summary>
        /// <param name="nField">The field.</param>
        /// <param name="bShow">whether to show the field or not.</param>
        void SetStatusFieldVisibility(int nField, bool bShow);

        /// <summary>
        /// Configures the status field with for the specified window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <param name="winType">Type of the window.</param>
        void ConfigureStatusField(int windowId, int winType);

        /// <summary>
        /// Posts the command corresponding to the command string.
        /// </summary>
        /// <param name="command">The command to invoke.  The command string is structued as
        /// follows:
        /// [0x%08x]
        /// Where the parameter inside the bracket encloses a 32-bit number which in turn
        /// consists of two 16-bit fields.  The left field (31-16 bits) specifies the command's window,
        /// i.e., frame, dialog, document window or CommandWindowHandle.  The right field
        /// (0-15) specifies the command id or resource unique identifier.
        /// Parameters are space delineated in the command string.
        /// For example, [0x%08x 0x%08x] has two parameters, [0x%08x] and [0x%08x].
        /// These two may be combined into a single hex unsigned int value [0x%08x] as described prevously.
        /// This is how paramters that are not strings are structured.
        /// </param>
        void PostCommand(string command);

        /// <summary>
        /// Notifies the window changed. Called from the UI to notify core that there is been a change
        /// to a specific window. The value of the win parameter should be the window's HWNDS
        /// in native applications and a window id corresponding to the window in .NET applications.
        /// The window identifier can be determined from a Window instance using window.Tag as 
        /// in int id = (int) window.Tag;  The window id is a positive nonzero value.
        /// Using -1 indicates to apply updates to all windows whereas 0 indicates that the activeWorkspace has
        /// changed and that core must update its management structures.
        /// If the window id subsequently changes, NotifyWinChanged may be called so the window
        /// id is updated (e.g., in the worspace might change). 
        /// </summary>
        /// <param name="win">The window id of the window or -1 for all windows or 0 to change workspaces.</param>
        void NotifyWinChanged(int win);

        /// <summary>
        /// Called when a workspace is about to open.
        /// </summary>
        /// <param name="path">The path of the workspace.</param>
        void NotifyWorkspaceOpening(string path);

        /// <summary>
        /// Called when workspaces are opened.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="bAutoLoad">Whether the workspaces were opened automatically.</param>
        void NotifyWorkspacesOpened(string path, bool bAutoLoad);

        /// <summary>
        /// Notifies whether multiple workspaces should be treated as untitled or not.
        /// </summary>
        /// <param name="value">Whether multiple workspaces should be treated as untitled or not.</param>
        void NotifyMultipleWorkspaceAsUntitled(bool value);

        /// <summary>
        /// Notifies the startup workspace change .
        /// </summary>
        /// <param name="value">Whether the startup I-file has changed or not.</param>
        void NotifyStartupWorkspace(bool value);

        /// <summary>
        /// Called from the UI when a workspace is saved as.
        /// </summary>
        /// <param name="path">The path of the workspace saved as.</param>
        /// <param name="worWinList">All windows saved in the workspace.</param>
        /// <param name="bChangeCurrentWorkspace">True to change the workspace.</param>
        void NotifyWorkspaceSaved(string path, System.Collections.Generic.List<int> worWinList, bool bChangeCurrentWorkspace);

        /// <summary>
        /// Called from UI when a workspace is about to be opened.
        /// </summary>
        /// <param name="path">The path of the workspace.</param>
        bool NotifyPreviewWorkspaceOpening(string path);

        /// <summary>
        /// Called from the UI to prepare core for closing out all windows.
        /// </summary>
        /// <param name="bInteractive">True if this method is operating under the control of the UI.</param>
        bool NotifyCloseAllForWorkspace(bool bInteractive);

        /// <summary>
        /// Notifies the MRU configuration and/or content changed.
        /// </summary>
        void NotifyMruChanged();

        /// <summary>
        /// Notifies the connections changed.
        /// </summary>
        void NotifyConnectionsChanged();

        /// <summary>
        /// Notifies the programs command line changed.
        /// </summary>
        void NotifyProgramsChanged();

        /// <summary>
        /// Notifies the preferences changed.
        /// </summary>
        void NotifyPreferencesChanged();

        /// <summary>
        /// Notifies the tool added.
        /// </summary>
        void NotifyToolAdded();

        /// <summary>
        /// Notifies the selection of a particular table changed.
        /// </summary>
        /// <param name="selectionType">The selection type.</param>
        /// <param name="rowId">The row identifier.</param>
        /// <param name="bInt">The selection flag.</param>
        void NotifySelectionChanged(short selectionType, int rowId, bool bInt);

        /// <summary>
        /// Called to notify that the layer selection has changed.
        /// </summary>
        /// <param name="mapLayerPairs">The map and layer identifier pairs with viewable selection.</param>
        void NotifyLayerSelectionChanged(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> mapLayerPairs);

        /// <summary>
        /// Notifies that a MapBasic application is terminating.
        /// </summary>
        /// <param name="handle">The application handle.</param>
        /// <param name="controls">The application's named controls, or null.</param>
        void NotifyMbApplicationTerminating(UIntPtr handle, System.Collections.Generic.IDictionary<string, Tuple<object, object>> controls);

        /// <summary>
        /// Shows a notification bubble message based on WPF point coordinates..
        /// </summary>
        /// <param name="message">The bubble message string.</param>
        /// <param name="location">The Point location of the bubble.</param>
        /// <param name="timeToShow">The time to show the bubble in seconds.</param>
        void ShowNotificationBubble(string message, System.Windows.Point location, int timeToShow);

        /// <summary>
        /// Invalidates the state of the requery within the UI.
        /// </summary>
        /// <param name="commandId">The command id.</param>
        void InvalidateRequery(int commandId);

        /// <summary>
        /// Sets the checked status for the specified menu item.
        /// </summary>
        /// <param name="commandId">Command id to set.</param>
        /// <param name="bChecked">True to check the command, false to uncheck it.</param>
        void SetChecked(int commandId, bool bChecked);

        /// <summary>
        /// Determines whether the specified menu item is checked.
        /// </summary>
        /// <param name="commandId">The command id.</param>
        /// <returns>True if checked, false otherwise.</returns>
        bool IsChecked(int commandId);

        /// <summary>
        /// Enables the control corresponding to the provided identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="bEnabled">Whether the control should be enabled.</param>
        void EnableControl(int id, bool bEnabled);

        /// <summary>
        /// Invokes the command associated with the given id.
        /// </summary>
        /// <param name="id">The command identifier.</param>
        void InvokeCommandById(int id);

        /// <summary>
        /// Invokes the custom tool command by id.
        /// </summary>
        /// <param name="id">The command identifier.</param>
        void InvokeCustomToolCommand(int id);

        /// <summary>
        /// Enters/Leaves modal.
        /// </summary>
        /// <param name="bModal">True to enter modal, false to exit.</param>
        void EnterModal(bool bModal);

        /// <summary>
        /// Gets whether the window is docked, floating or hidden.
        /// </summary>
        /// <param name="winId">The window identifier.</param>
        /// <returns>The window state.</returns>
        int GetWindowDockState(int winId);

        /// <summary>
        /// Sets the front most window as a target for drop for window move
        /// </summary>
        /// <param name="winId">The window to bring to the front.</param>
        void SetFrontDropTargetWindow(int winId);

        /// <summary>
        /// Sets the next active window.
        /// </summary>
        void SetNextActiveWindow();

        /// <summary>
        /// Sets the application title in the title bar.
        /// </summary>
        /// <param name="title">The application title or null to set the standard title.</param>
        void SetApplicationTitle(string title);

        /// <summary>
        /// Hides the ribbon.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void HideRibbon();

        /// <summary>
        /// Sets the window property.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        void SetWindowProperty(int windowId, int property, string value);

        /// <summary>
        /// Gets the window property.
        /// </summary>
        /// <typeparam name="TReturnType">THe return type of the property.</typeparam>
        /// <param name="windowId">The window identifier.</param>
        /// <param name="property">The property.</param>
        /// <returns>Property value as the return type.</returns>
        TReturnType GetWindowProperty<TReturnType>(int windowId, int property);

        /// <summary>
        /// Returns whether the window is in the default state as indicated by the IsWindowInDefaultState
        /// property of the window type plugin in the application. If there is no reserved window
        /// type with the corresposnding window's reserved window id, the window is considered to be in a non-default
        /// state preventing the user from saving the workspace and possibly other actions.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>True if the window is in the default state, otherwise false.</returns>
        bool IsWindowInDefaultState(int windowId);

        /// <summary>
        /// Signals the application that the workspace is should reset all modified state.
        /// </summary>
        void NotifyResetWorkspaceStatus();

        /// <summary>
        /// Notifies the workspace location changed.
        /// </summary>
        /// <param name="path">The new workspace path location.</param>
        void NotifyWorkSpaceLocationChanged(string path);

        /// <summary>
        /// Gets the application client rect.
        /// </summary>
        /// <returns>The client rectangle.</returns>
        Rect GetApplicationClientRect();

        /// <summary>
        /// Dispatched when an MRU item is picked.
        /// </summary>
        /// <param name="id">The command id.</param>
        /// <param name="flag">Whether to keep the MRU wokrspace open after opening.</param> 
        [EditorBrowsable(EditorBrowsableState.Never)]
        void HandleMruPick(int id, short flag);

        /// <summary>
        /// Dispatched when a connection is picked.
        /// </summary>
        /// <param name="connectionName">The name of the connection.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void HandleConnectionPick(string connectionName);

        /// <summary>
        /// Shows the layer tabs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ShowLayerTabs();

        /// <summary>
        /// Gets a MapBasic Variable given a string handle.
        /// </summary>
        /// <param name="handle">The window handle.</param>
        /// <param name="name">The variable name.</param>
        /// <returns>The retrieved MapBasic variable.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string GetMapBasicVariable(UIntPtr handle, string name);

        /// <summary>
        /// Sets the MapBasic variable.
        /// </summary>
        /// <param name="handle">The native window handle.</param>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetMapBasicVariable(UIntPtr handle, string name, string value);

        /// <summary>
        /// Is the application with a given name active.
        /// </summary>
        /// <param name="name">The name of the application.</param>
        /// <returns>True if the application is active, otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsApplicationActive(string name);

        /// <summary>
        /// Ends the application instance.
        /// </summary>
        /// <param name="applicationName">The application name to end.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EndApplication(string applicationName);

        /// <summary>
        /// Notifies the tool changed.
        /// </summary>
        /// <param name="toolId">The tool id.</param>
        /// <param name="drawMode">The draw mode.</param>
        void NotifyToolChanged(int toolId, int drawMode);

        /// <summary>
        /// Sets the window that the next document window search skips.
        /// </summary>
        /// <param name="windowId">The window identifier, or 0.</param>
        void SetNextDocumentWindowId(int windowId);

        /// <summary>
        /// Whether the window stays on top of the application.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>True if the window is topmost.</returns>
        bool IsWindowTopmost(int windowId);

        /// <summary>
        /// Turns the topmost behaviour of floating windows on or off.
        /// </summary>
        /// <param name="toggleTopmost">Whether to toggle.</param>
        void ToggleWindowTopmostBehavior(bool toggleTopmost);

        /// <summary>
        /// Whether the window is the selected tab of its tab group.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>True if the window is the selected tab.</returns>
        bool IsWindowSelectedTab(int windowId);

        /// <summary>
        /// Gets the title the UI shows for a window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>The window's name.</returns>
        string GetWpfWinName(int windowId);

        /// <summary>
        /// Gets the MapBasic application (.mbx) that owns a window.
        /// </summary>
        /// <param name="windowId">The window identifier.</param>
        /// <returns>The application name, or null.</returns>
        string GetWinMbxName(int windowId);

        /// <summary>
        /// Whether the given event is suspended in the UI.
        /// </summary>
        /// <param name="whichEvent">The event.</param>
        /// <returns>True if suspended.</returns>
        bool IfEventSuspended(int whichEvent);

        /// <summary>
        /// Creates the content (layer control and table list) of the Workspace Explorer.
        /// </summary>
        /// <param name="lcControl">The layer control.</param>
        /// <param name="tlControl">The table list.</param>
        void CreateWorkspaceExplorerContent(ref System.Windows.FrameworkElement lcControl, ref System.Windows.FrameworkElement tlControl);

        /// <summary>
        /// Releases the content of the Workspace Explorer.
        /// </summary>
        void DestroyWorkspaceExplorerContent();

        /// <summary>
        /// Marks the workspace as saved.
        /// </summary>
        void SetWorkspaceClean();

        /// <summary>
        /// Opens the preferences dialog at the page of a menu command.
        /// </summary>
        /// <param name="commandId">The menu command identifier.</param>
        void OpenPreferenceManagedDialog(int commandId);

        /// <summary>
        /// Shows the preferred view dialog of the find-address panel.
        /// </summary>
        /// <returns>The view chosen.</returns>
        short ShowPreferredViewDialog();

        /// <summary>
        /// Shows the select by attribute dialog.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="initWithSelection">Whether to start from the selection.</param>
        /// <returns>Whether the dialog returns OK.</returns>
        bool ShowSelectByAttributeDialog(IntPtr owner, bool initWithSelection);

        /// <summary>
        /// Called when the select by attribute dialog is to close.
        /// </summary>
        /// <returns>True if it may close.</returns>
        bool NotifyCloseSelectByAttributeDlg();

        /// <summary>
        /// Shows the time settings dialog of a layer.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="windowId">The map window identifier.</param>
        /// <param name="mapBasic">The MapBasic statement for the settings.</param>
        /// <param name="layerId">The layer identifier.</param>
        /// <param name="returnMapBasicOnly">True to return the statement without applying it.</param>
        /// <returns>Whether the dialog returns OK.</returns>
        bool ShowLayerTimeDialog(IntPtr owner, int windowId, ref string mapBasic, int layerId, bool returnMapBasicOnly);

        /// <summary>
        /// Shows the export time series dialog.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="timeSeriesWindow">The time series window.</param>
        /// <returns>Whether the dialog returns OK.</returns>
        bool ShowExportTimeSeriesDialog(IntPtr owner, IntPtr timeSeriesWindow);

        /// <summary>
        /// Whether the time series of a map window is playing.
        /// </summary>
        /// <param name="windowId">The map window identifier.</param>
        /// <returns>True if playing.</returns>
        bool IsTimeSeriesPlaying(int windowId);

        /// <summary>
        /// Prints the time slider of a map window to an image file.
        /// </summary>
        /// <param name="windowId">The map window identifier.</param>
        /// <param name="hRes">The horizontal resolution.</param>
        /// <param name="vRes">The vertical resolution.</param>
        /// <param name="path">The image file.</param>
        /// <param name="imageFormat">The image format.</param>
        void PrintTimeSlider(int windowId, double hRes, double vRes, string path, int imageFormat);

        /// <summary>
        /// Shows the smart text dialog.
        /// </summary>
        /// <returns>Whether the dialog returns OK.</returns>
        bool ShowSmartTextDialog(ref string smartText, ref int relativePos, ref bool positionedRelatively, ref bool border, ref string font);

        /// <summary>
        /// Shows the aggregation query dialog for a DBMS table.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="tableDef">The table.</param>
        /// <param name="columns">The table's columns.</param>
        /// <param name="controller">The calling controller.</param>
        /// <param name="aggregation">True for an aggregation query.</param>
        /// <returns>Whether the dialog returns OK.</returns>
        bool BuildDbmsAggregationQueryDialog(object connection, object tableDef, object columns, object controller, bool aggregation);

        /// <summary>
        /// Whether tables of an OGR driver always open as TAB files.
        /// </summary>
        /// <param name="driverName">The driver name.</param>
        /// <returns>True if they do.</returns>
        bool OgrDriverAlwaysOpenAsMITab(string driverName);

        /// <summary>
        /// Adds a SQL script to the SQL window.
        /// </summary>
        void AddScript(string sql, string application, bool browse, bool map, bool find, bool run);

        /// <summary>
        /// Runs a script file.
        /// </summary>
        /// <param name="file">The script file.</param>
        /// <returns>True if it ran.</returns>
        bool RunScript(string file);

        /// <summary>
        /// Prepares a Python file to run.
        /// </summary>
        /// <param name="file">The Python file.</param>
        /// <returns>True if it is ready.</returns>
        bool PreProcessPyFile(string file);

        /// <summary>
        /// Runs a Python script file.
        /// </summary>
        /// <param name="file">The Python file.</param>
        /// <returns>True if it ran.</returns>
        bool RunPythonScript(string file);

        /// <summary>
        /// Asks the user for a value.
        /// </summary>
        /// <param name="caption">The dialog caption.</param>
        /// <param name="prompt">The prompt.</param>
        /// <param name="value">The default value in, the user's value out.</param>
        /// <param name="type">The value's type.</param>
        /// <param name="properties">Extra properties, or null.</param>
        /// <param name="valuesExpression">An expression listing the allowed values, or null.</param>
        /// <returns>True if the user accepted.</returns>
        bool InputDialog(string caption, string prompt, ref string value, string type, string properties, string valuesExpression);

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is the TeltaTro Application.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is teltatro application otherwise, <c>false</c>.
        /// </value>
        bool IsTeltaTroApplication { get; }

        /// <summary>
        /// Gets the extensibility interface of the application.
        /// </summary>
        ITeltaTroExtensibility TeltaTroExtensibility { get; }

        /// <summary>
        /// Gets/sets whether there is mini toolbar dropdown opened or not
        /// </summary>
        bool IsMiniToolBarDropDownOpened { get; set; }

        /// <summary>
        /// Notifies the workspace or windows are dirty.
        /// </summary>
        /// <param name="bIgnore">Whether to ignore the notification.</param>
        void NotifyWorkspaceDirtyEvents(bool bIgnore);

        #endregion Properties
    }
}
