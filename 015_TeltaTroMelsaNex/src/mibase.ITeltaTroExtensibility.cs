namespace TeltaTro.MelsaNex
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A button pad param is a structure that defines a button pad for the ctrl bar, 
    /// toolbar, and status bar objects.  These button pads are shown and hidden 
    /// using the ITeltaTroExtensibility::AlterButtonPadShow() method and destroyed
    /// using the ITeltaTroExtensibility::AlterButtonPadDestroy() method.
    /// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ButtonPadParam
    {
        /// <summary>
        /// Windows menu caption.
        /// </summary>
        public string caption;

        /// <summary>
        /// Name of the button pad.
        /// </summary>
        public string name;

        /// <summary>
        /// Width, in pixels, on a vertical control bar only.
        /// </summary>
        public double width;

        /// <summary>
        /// Flag to indicate the visibility of the control bar.
        /// </summary>
        public bool bShow;

        /// <summary>
        /// Id of the button pad.  
        /// </summary>
        public int id;

        /// <summary>
        /// Array of button definitions.
        /// </summary>
        public List<ButtonDefinition> buttonDef;
    }

    /// <summary>
    /// Defines a button pad interface.
    /// </summary>
    public interface ITeltaTroExtensibility
    {
        /// <summary>
        /// Createss the button pad.
        /// </summary>
        /// <param name="handle">The native window handle.</param>
        /// <param name="btnPad">The buttonpad config.</param>
        /// <returns>True if created inteernally.</returns>
        bool CreateButtonPad(UIntPtr handle, ButtonPadParam btnPad);

        /// <summary>
        /// Createss the default button pad.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="bResetAll">if set to <c>true</c> reset all buttons.</param>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <returns>True if the default button pad was created.</returns>
        bool CreateDefaultButtonPad(string name, int id, bool bResetAll, string tabName);

        /// <summary>
        /// Alters the buttonpad's visibility.
        /// </summary>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <param name="name">The name.</param>
        /// <param name="bShow">Whether to show or hide the button pad.</param>
        void AlterButtonPadShow(string tabName, string name, bool bShow);

        /// <summary>
        /// Alters the buttonpad's caption.
        /// </summary>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <param name="name">The name.</param>
        /// <param name="caption">The caption.</param>
        void AlterButtonPadModify(string tabName, string name, string caption);

        /// <summary>
        /// Destroys the specified button pad.
        /// </summary>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <param name="name">The name.</param>
        /// <returns>True if success otherwise false.</returns>
        bool AlterButtonPadDestroy(string tabName, string name);

        /// <summary>
        /// Alters the button pad by adding a button.
        /// </summary>
        /// <param name="handle">The native window handle.</param>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <param name="name">The name.</param>
        /// <param name="btn">The button definition.</param>
        void AlterButtonPadAdd(UIntPtr handle, string tabName, string name, ButtonDefinition btn);

        /// <summary>
        /// Alters the button pad by removing a button by its' id.
        /// </summary>
        /// <param name="tabName">The ribbon tab of the button pad, or null for the default tab.</param>
        /// <param name="name">The name.</param>
        /// <param name="id">The identifier.</param>
        void AlterButtonPadRemove(string tabName, string name, int id);

        /// <summary>
        /// Creates a menu bar.
        /// </summary>
        /// <param name="menuBar">The menu bar.</param>
        void CreateMenuBar(List<ContextMenuStruct> menuBar);

        /// <summary>
        /// Alters the menu by adding a menu.
        /// </summary>
        /// <param name="menuId">The menu identifier.</param>
        /// <param name="mode">Whether to add before, after or within the specified menu item.</param>
        /// <param name="menu">The menu.</param>
        /// <returns>True if the menu specified could be found and the menu was added.</returns>
        bool AlterMenuAdd(int menuId, int mode, ContextMenuStruct menu);

        /// <summary>
        /// Alters the menu by removing a menu.
        /// </summary>
        /// <param name="fromMenuId">Which menu to remove from.</param>
        /// <param name="mode">The remove mode.</param>
        /// <param name="whichId">Menu id of menu to remove, or separator index.</param>
        /// <returns>True if the menu specified could be found and the menu was removed.</returns>
        bool AlterMenuRemove(int fromMenuId, int mode, int whichId);

        /// <summary>
        /// Alters the menu item caption.
        /// </summary>
        /// <param name="id">The menu id.</param>
        /// <param name="isUser">The whether a builtin or user menu item.</param>
        /// <param name="newCaption">The new caption.</param>
        void AlterMenuItemCaption(int id, bool isUser, string newCaption);

        /// <summary>
        /// Alters the menu item command for the specified user menu item.
        /// </summary>
        /// <param name="id">The menu id.</param>
        /// <param name="isUser">The whether a builtin or user menu item.</param>
        /// <param name="newCommand">The new command.</param>
        void AlterMenuItemCommand(int id, bool isUser, string newCommand);

        /// <summary>
        /// Creates a menu with the specified identifier.
        /// </summary>
        /// <param name="menuId">The menu identifier.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="menu">The list<see cref="ContextMenuStruct"/>of menu items included.
        /// Note: Trailing NULLs are not required, but a leading NULL must be supplied. If there are more
        /// than 6 menu items including the first dummy NULL parameter, than the list will be extended in accordance
        /// with the supplied arguments.
        /// </param>
        void CreateMenu(int menuId, int mode, List<ContextMenuStruct> menu);

        /// <summary>
        /// Menu Bar Command.  Shows or hides the menu bar.
        /// </summary>
        /// <param name="bShow">True to show the menu bar, false to hide it.</param>
        void MenuBarCommand(bool bShow);

        /// <summary>
        /// Retrieves information about a menu item.  If no menu item could be found
        /// with the specified identifier, the method returns false.  If a source size
        /// is not equal to 0 or 1, then up to source size entries are copied into the
        /// menuInfo structure.  Otherwise if source size is 0 or 1 the method simply
        /// returns whether the menu item exists or not.
        /// </summary>
        /// <param name="id">The id of the menu item. </param>
        /// <param name="menuInfo"> An adequarely sized structure that will be filled with
        /// up to sourceSize dimension.</param>
        /// <returns>True if menu item found, otherwise false.</returns>
        bool MenuItemInfo(int id, ref ContextMenuStruct menuInfo);

        /// <summary>
        /// Gets the button pad id associated with the command id or 0.
        /// </summary>
        /// <param name="id">The command id.</param>
        /// <returns>The button pad id or 0 if none is associated with the command.</returns>
        int GetButtonPadId(int id);

        /// <summary>
        /// Creates (or, with create false, alters) the ribbon tab that a MapBasic program
        /// describes as a dictionary of its properties, groups and controls.
        /// </summary>
        /// <param name="ribbon">The tab's description.</param>
        /// <param name="create">True to create the tab, false to alter an existing one.</param>
        /// <param name="names">The program's control names and their controls.</param>
        /// <returns>True if the tab was created or altered.</returns>
        bool CreateRibbonTab(IDictionary<string, object> ribbon, bool create, IDictionary<string, Tuple<object, object>> names);

        /// <summary>
        /// Creates (or alters) a contextual tab group described as a dictionary.
        /// </summary>
        /// <param name="group">The group's description.</param>
        /// <param name="create">True to create the group, false to alter an existing one.</param>
        /// <param name="names">The program's control names and their controls.</param>
        /// <returns>True if the group was created or altered.</returns>
        bool CreateRibbonContextualTabGroup(IDictionary<string, object> group, bool create, IDictionary<string, Tuple<object, object>> names);

        /// <summary>
        /// Removes from the ribbon what the dictionary names.
        /// </summary>
        /// <param name="ribbon">What to remove.</param>
        /// <param name="names">The program's control names and their controls.</param>
        /// <returns>True if something was removed.</returns>
        bool ClearRibbon(IDictionary<string, object> ribbon, IDictionary<string, Tuple<object, object>> names);

        /// <summary>
        /// Fills the dictionary with the built-in controls of a window's ribbon, by name.
        /// </summary>
        /// <param name="controls">The dictionary to fill.</param>
        /// <param name="windowId">The window id, or 0 for the application's ribbon.</param>
        void InitBuiltInControls(IDictionary<string, object> controls, int windowId);

        /// <summary>
        /// Performs an operation (such as cancel) on a task of the task manager.
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>True if the task exists and the operation was performed.</returns>
        bool ExecuteTaskOperation(int taskId, string operation);
    }
}
