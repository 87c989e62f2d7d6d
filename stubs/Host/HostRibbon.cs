// Stand-in for the native host's ribbon: it draws nothing; it keeps the tabs, groups and buttons
// the add-ins add, prints them, and clicks a button on request (executes its command).
namespace TeltaTro.Host
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using TeltaTro.Types;

    class HostRibbon : IRibbon, IRibbonTabCollection
    {
        readonly List<RibbonTab> _tabs = new List<RibbonTab>();

        public IRibbonTabCollection Tabs { get { return this; } }

        public IRibbonTab Add(string name, string caption)
        {
            var tab = new RibbonTab(name);
            _tabs.Add(tab);
            Console.WriteLine("host: ribbon tab {0}", name);
            return tab;
        }

        public IEnumerator<IRibbonTab> GetEnumerator() { return _tabs.Cast<IRibbonTab>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Clicks the button at "tab/group/button" (names); false if there is none.</summary>
        public bool Click(string path)
        {
            var names = path.Split('/');
            var button = names.Length != 3 ? null : _tabs.Where(t => t.Name == names[0])
                .SelectMany(t => t.Groups).Where(g => g.Name == names[1])
                .SelectMany(g => g.Controls).OfType<RibbonButton>().FirstOrDefault(b => b.Name == names[2]);
            if (button == null || button.Command == null || !button.Command.CanExecute(button.CommandParameter))
                return false;
            Console.WriteLine("host: click {0}", path);
            button.Command.Execute(button.CommandParameter);
            return true;
        }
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
            var group = new RibbonGroup(Name + "/" + name);
            Groups.Add(group);
            return group;
        }
    }

    class RibbonGroup : IRibbonControlGroup, IRibbonControlCollection
    {
        readonly string _path;
        public RibbonGroup(string path) { _path = path; Name = path.Substring(path.IndexOf('/') + 1); }
        public string Name { get; private set; }
        public bool IsLauncherVisible { get; set; }
        public readonly List<IRibbonItem> Controls = new List<IRibbonItem>();
        IRibbonControlCollection IRibbonControlGroup.Controls { get { return this; } }

        public IRibbonItem Add(string name, string caption, ControlType controlType)
        {
            var control = new RibbonButton { Name = name, Caption = caption };
            Controls.Add(control);
            Console.WriteLine("host: ribbon {0} {1}/{2} \"{3}\"", controlType, _path, name, caption);
            return control;
        }
    }

    class RibbonButton : IRibbonButtonControl
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string KeyTip { get; set; }
        public TeltaTroRibbonToolTip ToolTip { get; set; }
        public bool IsLarge { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public string KeyGesture { get; set; }
        public Uri LargeIcon { get; set; }
        public Uri SmallIcon { get; set; }
    }
}
