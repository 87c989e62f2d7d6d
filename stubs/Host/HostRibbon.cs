// Stand-in for the native host's ribbon: it draws nothing; it keeps the tabs, groups and controls
// the add-ins add (and its own contextual tab, where add-ins add groups), prints them, and clicks
// a button on request (executes its command). It also keeps the backstage's add-in controls.
namespace TeltaTro.Host
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using TeltaTro.Addin.BackStage;
    using TeltaTro.Types;

    class HostRibbon : IRibbon
    {
        readonly RibbonTabs _tabs = new RibbonTabs();

        // The host's contextual tab for the style of the chosen layer; it has no groups of its own here.
        readonly RibbonTabs _styleTabs = new RibbonTabs(new RibbonTab("TabStyle"));

        public HostRibbon()
        {
            ContextualTabGroups = new List<IRibbonContextualTabGroup> { new ContextualTabGroup(_styleTabs) };
        }

        public IRibbonTabCollection Tabs { get { return _tabs; } }

        public IList<IRibbonContextualTabGroup> ContextualTabGroups { get; private set; }

        /// <summary>Clicks the command control at "tab/group/control" (names; the control may sit in a stack panel or gallery); false if there is none.</summary>
        public bool Click(string path)
        {
            var names = path.Split('/');
            var button = names.Length != 3 ? null : _tabs.Concat(_styleTabs).Cast<RibbonTab>().Where(t => t.Name == names[0])
                .SelectMany(t => t.Groups).Where(g => g.Name == names[1])
                .SelectMany(g => g.Descendants()).OfType<RibbonCommandControl>().FirstOrDefault(b => b.Name == names[2]);
            if (button == null || button.Command == null || !button.Command.CanExecute(button.CommandParameter))
                return false;
            Console.WriteLine("host: click {0}", path);
            button.Command.Execute(button.CommandParameter);
            return true;
        }
    }

    class ContextualTabGroup : IRibbonContextualTabGroup
    {
        public ContextualTabGroup(IRibbonTabCollection tabs) { Tabs = tabs; }
        public IRibbonTabCollection Tabs { get; private set; }
    }

    class RibbonTabs : IRibbonTabCollection
    {
        readonly List<RibbonTab> _tabs = new List<RibbonTab>();

        public RibbonTabs(params RibbonTab[] tabs) { _tabs.AddRange(tabs); }

        public IRibbonTab Add(string name, string caption) { return Insert(_tabs.Count, name, caption); }

        public IRibbonTab Insert(int index, string name, string caption)
        {
            var tab = new RibbonTab(name);
            _tabs.Insert(index, tab);
            Console.WriteLine("host: ribbon tab {0}", name);
            return tab;
        }

        public bool Remove(IRibbonTab tab) { return _tabs.Remove(tab as RibbonTab); }
        public int Count { get { return _tabs.Count; } }
        public IRibbonTab this[int index] { get { return _tabs[index]; } }
        public IEnumerator<IRibbonTab> GetEnumerator() { return _tabs.Cast<IRibbonTab>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    class RibbonTab : IRibbonTab, IRibbonControlGroupCollection
    {
        public RibbonTab(string name) { Name = name; }
        public string Name { get; private set; }
        public string KeyTip { get; set; }
        public readonly List<RibbonGroup> Groups = new List<RibbonGroup>();
        IRibbonControlGroupCollection IRibbonTab.Groups { get { return this; } }

        public IRibbonControlGroup Add(string name, string caption)
        {
            var group = new RibbonGroup { Name = name, Caption = caption, Path = Name + "/" + name };
            Groups.Add(group);
            return group;
        }

        public bool Remove(IRibbonControlGroup group) { return Groups.Remove(group as RibbonGroup); }
        public IRibbonControlGroup this[string name] { get { return Groups.FirstOrDefault(g => g.Name == name); } }
    }

    /// <summary>A control of the ribbon; Path is where it sits ("tab/group/name").</summary>
    abstract class RibbonItem : IRibbonItem
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Path { get; set; }
        public string KeyTip { get; set; }
        public TeltaTroRibbonToolTip ToolTip { get; set; }
        public object Visibility { get; set; }
        public object ContextHelpIdentifier { get; set; }

        /// <summary>The controls it holds, and theirs.</summary>
        public virtual IEnumerable<RibbonItem> Descendants() { return Enumerable.Empty<RibbonItem>(); }
    }

    /// <summary>The controls of a group (or of a stack panel, drop-down or gallery group): Add makes the kind asked for.</summary>
    class RibbonControls : IRibbonControlCollection
    {
        readonly string _path;
        readonly List<RibbonItem> _controls = new List<RibbonItem>();

        public RibbonControls(string path) { _path = path; }

        public IRibbonItem Add(string name, string caption, ControlType controlType) { return Insert(_controls.Count, name, caption, controlType); }

        public IRibbonItem Insert(int index, string name, string caption, ControlType controlType)
        {
            RibbonItem control;
            switch (controlType)
            {
                case ControlType.ToolButton: control = new RibbonToolButton(); break;
                case ControlType.SplitButton: control = new RibbonSplitButton(); break;
                case ControlType.DropDownButton: control = new RibbonDropDown(); break;
                case ControlType.GalleryControl: control = new RibbonGallery(); break;
                case ControlType.GalleryItem: control = new RibbonGalleryItem(); break;
                case ControlType.StackPanel: control = new RibbonStackPanel(); break;
                case ControlType.Control: control = new RibbonCustomControl(); break;
                default: control = new RibbonButton(); break;
            }
            control.Name = name;
            control.Caption = caption;
            control.Path = _path + "/" + name;
            // The host's own controls are not kept here: an index past them adds at the end.
            _controls.Insert(Math.Min(index, _controls.Count), control);
            Console.WriteLine("host: ribbon {0} {1} \"{2}\"", controlType, control.Path, caption);
            return control;
        }

        public bool Remove(IRibbonItem control) { return _controls.Remove(control as RibbonItem); }
        public void Clear() { _controls.Clear(); }
        public IRibbonItem this[string name] { get { return _controls.FirstOrDefault(c => c.Name == name); } }
        public IRibbonItem this[int index] { get { return _controls[index]; } }
        public IEnumerable<RibbonItem> Descendants() { return _controls.SelectMany(c => new[] { c }.Concat(c.Descendants())); }
        public IEnumerator<IRibbonItem> GetEnumerator() { return _controls.Cast<IRibbonItem>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    abstract class RibbonContainer : RibbonItem, IControlGroup
    {
        RibbonControls _controls;
        public IRibbonControlCollection Controls { get { return _controls ?? (_controls = new RibbonControls(Path)); } }
        public override IEnumerable<RibbonItem> Descendants() { return _controls == null ? base.Descendants() : _controls.Descendants(); }
    }

    class RibbonGroup : RibbonContainer, IRibbonControlGroup
    {
        public bool IsLauncherVisible { get; set; }
        public Uri CollapsedImage { get; set; }
    }

    class RibbonStackPanel : RibbonContainer, IStackPanel
    {
        public object Orientation { get; set; }
        public object HorizontalAlignment { get; set; }
        public double Width { get; set; }
    }

    class RibbonDropDown : RibbonContainer, IRibbonDropDownControl
    {
        public bool Enabled { get; set; } = true;
        public bool IsLarge { get; set; }
        public Uri LargeIcon { get; set; }
        public Uri SmallIcon { get; set; }
        public object HorizontalAlignment { get; set; }
        public object VerticalAlignment { get; set; }
    }

    class RibbonGalleryGroup : RibbonContainer, IRibbonGalleryGroup
    {
        public int[] FilterIndex { get; set; }
    }

    class RibbonGallery : RibbonItem, IRibbonGalleryControl, IRibbonGalleryGroupCollection
    {
        readonly List<RibbonGalleryGroup> _groups = new List<RibbonGalleryGroup>();
        public readonly List<string> Filters = new List<string>();

        public IRibbonGalleryGroupCollection Groups { get { return this; } }

        public IRibbonGalleryGroup Add(string name, string caption)
        {
            var group = new RibbonGalleryGroup { Name = name, Caption = caption, Path = Path + "/" + name };
            _groups.Add(group);
            return group;
        }

        public int Count { get { return _groups.Count; } }
        public void AddFilter(string filter) { Filters.Add(filter); }
        public bool Inline { get; set; }
        public bool IsLarge { get; set; }
        public bool IsMenuIconBarEnabled { get; set; }
        public bool IsManipulationEnabled { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public double ExpandHeight { get; set; }
        public override IEnumerable<RibbonItem> Descendants() { return _groups.SelectMany(g => new RibbonItem[] { g }.Concat(g.Descendants())); }
    }

    class RibbonCustomControl : RibbonItem, IRibbonCustomControl
    {
        public double Width { get; set; }
        public NativeHandleContractInsulator Content { get; private set; }
        public void SetContent(NativeHandleContractInsulator content) { Content = content; }
    }

    /// <summary>A control that runs a command when clicked.</summary>
    abstract class RibbonCommandControl : RibbonItem, ICommandControl, IImageControl
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public bool IsLarge { get; set; }
        public Uri LargeIcon { get; set; }
        public Uri SmallIcon { get; set; }
    }

    class RibbonButton : RibbonCommandControl, IRibbonButtonControl
    {
        public string KeyGesture { get; set; }
        public double Width { get; set; }
        public object Tag { get; set; }
        public bool IsSelected { get; set; }
    }

    class RibbonSplitButton : RibbonButton, IRibbonSplitControl
    {
        public bool RememberLastCommand { get; set; }
    }

    class RibbonToolButton : RibbonCommandControl, IRibbonToolButtonControl
    {
        public MiCursors Cursor { get; set; }
        public DrawingInputModes DrawMode { get; set; }
    }

    class RibbonGalleryItem : RibbonCommandControl, IRibbonGalleryItem
    {
        public bool CheckOnClick { get; set; }
        public bool IsQatItem { get; set; }
    }

    /// <summary>The backstage: the Add-Ins tab's controls and the options page's groups.</summary>
    class HostBackStage : IBackStage, IBackStageTab, IBackStageOptionTab
    {
        readonly RibbonControls _addIns = new RibbonControls("BackStage/AddIns");
        readonly Dictionary<string, RibbonControls> _options = new Dictionary<string, RibbonControls>();

        public IBackStageTab GetBackStageTab(BackStageTabs tab) { return this; }
        public IRibbonControlCollection Controls { get { return _addIns; } }
        public IBackStageOptionTab GetBackStageOptionTab() { return this; }

        public IRibbonItem AddOption(string groupName, string name, string caption, string description, ControlType controlType)
        {
            RibbonControls group;
            if (!_options.TryGetValue(groupName, out group))
                _options.Add(groupName, group = new RibbonControls("BackStage/Options/" + groupName));
            return group.Add(name, caption, controlType);
        }

        public void RemoveOption(IRibbonItem control, string groupName)
        {
            RibbonControls group;
            if (_options.TryGetValue(groupName, out group))
                group.Remove(control);
        }
    }
}
