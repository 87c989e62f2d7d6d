using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Opens several tables of a DBMS connection: an owner (schema), its tables to choose, and
    /// what to show them in once open (0 nothing, 1 a browser, 2 the current map, 3 a new map).
    /// </summary>
    public class DBMSOpenMultipleTablesDialog : WpfModalDialog
    {
        /// <summary>A table of the connection.</summary>
        public class ListItem
        {
            public ListItem(string owner, string name)
            {
                Owner = owner;
                Name = name;
            }

            public string Owner { get; private set; }
            public string Name { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>A table of the connection a query is built on.</summary>
        public class DBMSTableDef
        {
            public string OwnerName { get; set; }
            public string TableName { get; set; }
        }

        /// <summary>A column of a table of the connection.</summary>
        public class DBMSColumn
        {
        }

        private readonly IDBMSOpenMultipleTablesController _controller;
        private readonly ComboBox _owners = new ComboBox();
        private readonly ListBox _tables = new ListBox { SelectionMode = SelectionMode.Extended, Height = 200 };
        private readonly ComboBox _view = new ComboBox();

        public DBMSOpenMultipleTablesDialog(IDBMSOpenMultipleTablesController controller, int preferredView) : base(controller)
        {
            _controller = controller;
            SizeToContent = SizeToContent.WidthAndHeight;
            _owners.ItemsSource = controller.GetOwners().ToList();
            _owners.SelectionChanged += (sender, e) => _tables.ItemsSource = controller.GetTables((string)_owners.SelectedItem).ToList();
            _view.ItemsSource = new[] { "None", "Browser", "Current map", "New map" };
            _view.SelectedIndex = preferredView == 2 && !controller.isLastActiveWindowisMapper() ? 0 : preferredView;

            var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(2) };
            ok.Click += (sender, e) => DialogResult = true;
            var cancel = new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(2) };
            var help = new Button { Content = "Help", Margin = new Thickness(2) };
            help.Click += (sender, e) => controller.ShowHelp();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            buttons.Children.Add(help);

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Label { Content = "Owner:" });
            panel.Children.Add(_owners);
            panel.Children.Add(new Label { Content = "Tables:" });
            panel.Children.Add(_tables);
            panel.Children.Add(new Label { Content = "Show in:" });
            panel.Children.Add(_view);
            panel.Children.Add(buttons);
            Content = panel;
            // The owner chosen last time comes first, if the connection has it.
            if (_owners.Items.Count > 0)
                _owners.SelectedIndex = System.Math.Max(0, _owners.Items.IndexOf(DBMSOpenMultipleTablesController.last_owner));
        }

        public int PreferredView
        {
            get { return _view.SelectedIndex; }
        }

        public List<ListItem> SelectedTables
        {
            get { return _tables.SelectedItems.Cast<ListItem>().ToList(); }
        }
    }
}
