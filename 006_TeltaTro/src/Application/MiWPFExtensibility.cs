/*
 * Keeps, in memory only, the button pads, menus and ribbon descriptions that callers hand in, and
 * answers later queries from those copies. Button pads live in one list and are looked up by name,
 * optionally narrowed to a tab. Menus are stored by menu id, while item captions and commands are
 * kept in separate maps by item id. Ribbon tabs and contextual tab groups are matched by their
 * "Name" entry, and both creating and altering register every named part in the caller's names
 * map. Several members return fixed answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex;

namespace TeltaTro.Application
{
    /// <summary>
    /// The shell's ribbon, menus and button pads as MapBasic programs make them through
    /// ITeltaTroExtensibility, in their plainest form: it keeps what it is told and answers from
    /// that. A ribbon tab, group or control is the dictionary that describes it; its "Name" entry
    /// names it.
    /// </summary>
    public class MiWPFExtensibility : ITeltaTroExtensibility
    {
        /// <summary>A button pad: its tab, caption, visibility, buttons and owning program.</summary>
        public class ButtonPad
        {
            /// <summary>
            /// Null when the pad is on no tab; CreateButtonPad never sets it.
            /// </summary>
            public string TabName;
            public string Name;
            public string Caption;
            public int Id;
            public bool Shown = true;
            /// <summary>
            /// Zero for pads made by CreateDefaultButtonPad; RemoveProgram skips zero and a reset
            /// with bResetAll removes only zero.
            /// </summary>
            public UIntPtr Program;
            public readonly List<ButtonDefinition> Buttons = new List<ButtonDefinition>();
        }

        /// <summary>
        /// Key of the entry that names a ribbon tab, group or control in its description
        /// dictionary.
        /// </summary>
        const string NameKey = "Name";

        readonly List<ButtonPad> _buttonPads = new List<ButtonPad>();
        /// <summary>
        /// Keyed by menu id; a value can be null because CreateMenu stores whatever list it is
        /// given.
        /// </summary>
        readonly Dictionary<int, List<ContextMenuStruct>> _menus = new Dictionary<int, List<ContextMenuStruct>>();
        /// <summary>
        /// Filled by AlterMenuItemCaption and read by GetMenuItemCaption, apart from the menu
        /// lists; an id never set reads back as null.
        /// </summary>
        readonly Dictionary<int, string> _menuCaptions = new Dictionary<int, string>();
        readonly Dictionary<int, string> _menuCommands = new Dictionary<int, string>();
        readonly List<IDictionary<string, object>> _ribbonTabs = new List<IDictionary<string, object>>();
        readonly List<IDictionary<string, object>> _contextualTabGroups = new List<IDictionary<string, object>>();

        public IList<ButtonPad> ButtonPads { get { return _buttonPads; } }

        public IList<IDictionary<string, object>> RibbonTabs { get { return _ribbonTabs; } }

        public IList<IDictionary<string, object>> ContextualTabGroups { get { return _contextualTabGroups; } }

        /// <summary>
        /// Null until CreateMenuBar is called.
        /// </summary>
        public List<ContextMenuStruct> MenuBar { get; private set; }

        public bool MenuBarShown { get; private set; } = true;

        public string GetMenuItemCaption(int id)
        {
            string caption;
            return _menuCaptions.TryGetValue(id, out caption) ? caption : null;
        }

        public string GetMenuItemCommand(int id)
        {
            string command;
            return _menuCommands.TryGetValue(id, out command) ? command : null;
        }

        ButtonPad FindButtonPad(string tabName, string name)
        {
            // A null tabName matches a pad on any tab and the first in list order wins: with pads
            // ("A","X") and ("B","X"), a search for (null,"X") returns the one on tab A.
            return _buttonPads.FirstOrDefault(p => p.Name == name && (tabName == null || p.TabName == tabName));
        }

        internal void RemoveProgram(UIntPtr program)
        {
            // The zero check keeps pads with no owning program even when program itself is zero.
            _buttonPads.RemoveAll(p => p.Program == program && program != UIntPtr.Zero);
        }

        // ---- button pads ----
        public bool CreateButtonPad(UIntPtr handle, ButtonPadParam btnPad)
        {
            // The name is checked across all tabs, so a duplicate returns false and leaves the
            // existing pad unchanged.
            if (FindButtonPad(null, btnPad.name) != null)
                return false;
            var pad = new ButtonPad { Name = btnPad.name, Caption = btnPad.caption, Id = btnPad.id, Shown = btnPad.bShow, Program = handle };
            // A null button list gives an empty pad.
            if (btnPad.buttonDef != null)
                pad.Buttons.AddRange(btnPad.buttonDef);
            _buttonPads.Add(pad);
            return true;
        }

        public bool CreateDefaultButtonPad(string name, int id, bool bResetAll, string tabName)
        {
            if (bResetAll)
                _buttonPads.RemoveAll(p => p.Program == UIntPtr.Zero);
            // A null name is refused; with a null tabName, a pad of that name on any tab counts as
            // a duplicate.
            if (name == null || FindButtonPad(tabName, name) != null)
                return false;
            _buttonPads.Add(new ButtonPad { TabName = tabName, Name = name, Caption = name, Id = id });
            return true;
        }

        public void AlterButtonPadShow(string tabName, string name, bool bShow)
        {
            var pad = FindButtonPad(tabName, name);
            if (pad != null)
                pad.Shown = bShow;
        }

        public void AlterButtonPadModify(string tabName, string name, string caption)
        {
            var pad = FindButtonPad(tabName, name);
            if (pad != null)
                pad.Caption = caption;
        }

        public bool AlterButtonPadDestroy(string tabName, string name)
        {
            // When no pad matches, Remove gets null and returns false, because the list holds no
            // nulls.
            return _buttonPads.Remove(FindButtonPad(tabName, name));
        }

        /// <summary>Adds a button, making the pad (on the tab given, or none) when it is not there yet.</summary>
        public void AlterButtonPadAdd(UIntPtr handle, string tabName, string name, ButtonDefinition btn)
        {
            var pad = FindButtonPad(tabName, name);
            if (pad == null)
                _buttonPads.Add(pad = new ButtonPad { TabName = tabName, Name = name, Caption = name, Program = handle });
            pad.Buttons.Add(btn);
        }

        /// <summary>Buttons carry no id the shell can match, so a removal by id finds none.</summary>
        public void AlterButtonPadRemove(string tabName, string name, int id) { }

        public int GetButtonPadId(int id) { return 0; }

        // ---- menus ----
        public void CreateMenuBar(List<ContextMenuStruct> menuBar) { MenuBar = menuBar; }

        public void MenuBarCommand(bool bShow) { MenuBarShown = bShow; }

        /// <summary>
        /// Replaces any menu already stored under that id; mode is not used.
        /// </summary>
        public void CreateMenu(int menuId, int mode, List<ContextMenuStruct> menu) { _menus[menuId] = menu; }

        public bool AlterMenuAdd(int menuId, int mode, ContextMenuStruct menu)
        {
            List<ContextMenuStruct> items;
            // An unknown id or a null stored list both fail without adding.
            if (!_menus.TryGetValue(menuId, out items) || items == null)
                return false;
            items.Add(menu);
            return true;
        }

        public bool AlterMenuRemove(int fromMenuId, int mode, int whichId)
        {
            List<ContextMenuStruct> items;
            // whichId is a position in the list, not an item id: for a menu of 3 items, 0 to 2
            // remove one and 3 returns false.
            if (!_menus.TryGetValue(fromMenuId, out items) || items == null || whichId < 0 || whichId >= items.Count)
                return false;
            items.RemoveAt(whichId);
            return true;
        }

        public void AlterMenuItemCaption(int id, bool isUser, string newCaption) { _menuCaptions[id] = newCaption; }

        public void AlterMenuItemCommand(int id, bool isUser, string newCommand) { _menuCommands[id] = newCommand; }

        /// <summary>
        /// Only reports whether a menu with that id is stored; menuInfo is left as it was.
        /// </summary>
        public bool MenuItemInfo(int id, ref ContextMenuStruct menuInfo) { return _menus.ContainsKey(id); }

        // ---- ribbon ----
        static string NameOf(IDictionary<string, object> description)
        {
            object name;
            // A missing or non-string Name gives null.
            return description.TryGetValue(NameKey, out name) ? name as string : null;
        }

        /// <summary>Names every described part (the tab and what it holds) for the program's later statements.</summary>
        static void AddNames(IDictionary<string, object> description, object parent, IDictionary<string, Tuple<object, object>> names)
        {
            var name = NameOf(description);
            if (name != null && names != null)
                names[name] = Tuple.Create((object)description, parent);
            // Recursion follows only values that are themselves string-keyed dictionaries.
            foreach (var part in description.Values.OfType<IDictionary<string, object>>())
                AddNames(part, description, names);
        }

        static bool CreateOrAlter(List<IDictionary<string, object>> kept, IDictionary<string, object> description, bool create, IDictionary<string, Tuple<object, object>> names)
        {
            var name = NameOf(description);
            // A description without a name matches nothing, so creating always adds it and
            // altering always fails.
            var existing = kept.FirstOrDefault(d => name != null && NameOf(d) == name);
            if (create)
            {
                if (existing != null)
                    return false;
                kept.Add(description);
            }
            else
            {
                if (existing == null)
                    return false;
                // Entries are written into the stored dictionary, and entries the new description
                // lacks are kept; the merged dictionary is what gets named next.
                foreach (var entry in description)
                    existing[entry.Key] = entry.Value;
                description = existing;
            }
            AddNames(description, null, names);
            return true;
        }

        public bool CreateRibbonTab(IDictionary<string, object> ribbon, bool create, IDictionary<string, Tuple<object, object>> names)
        {
            return CreateOrAlter(_ribbonTabs, ribbon, create, names);
        }

        public bool CreateRibbonContextualTabGroup(IDictionary<string, object> group, bool create, IDictionary<string, Tuple<object, object>> names)
        {
            return CreateOrAlter(_contextualTabGroups, group, create, names);
        }

        public bool ClearRibbon(IDictionary<string, object> ribbon, IDictionary<string, Tuple<object, object>> names)
        {
            var name = NameOf(ribbon);
            // Both lists are searched; a null name matches stored descriptions that have no string
            // Name.
            int removed = _ribbonTabs.RemoveAll(d => NameOf(d) == name) + _contextualTabGroups.RemoveAll(d => NameOf(d) == name);
            // Only the entry for the cleared name itself is removed from names, not those of its
            // parts.
            if (name != null && names != null)
                names.Remove(name);
            return removed > 0;
        }

        /// <summary>The shell has no built-in ribbon controls to list.</summary>
        public void InitBuiltInControls(IDictionary<string, object> controls, int windowId) { }

        /// <summary>The shell runs no tasks.</summary>
        public bool ExecuteTaskOperation(int taskId, string operation) { return false; }
    }
}
