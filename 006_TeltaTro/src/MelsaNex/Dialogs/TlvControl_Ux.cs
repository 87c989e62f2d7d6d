/*
 * Shows the view info's table collection in a ListBox through the collection's default view, which
 * SortingType and IsGroupByTypeChecked rearrange without changing the collection. Changes the user
 * makes to the sort or group choice go through those same properties and then ask the controller
 * to save the preference. The controller is set after construction, so each handler checks it for
 * null. Group header captions come from the TableType setters and are looked up by TypeCaption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The table list pane: the open tables (sorted by name or in the order opened, grouped by
    /// kind when asked), with the sort and grouping choices. Double-clicking a table browses it;
    /// right-clicking shows the table list's menu for the tables chosen.
    /// </summary>
    public class TlvControl_Ux : UserControl, ITlvView
    {
        private readonly TlvViewInfo _viewInfo = new TlvViewInfo();
        /// <summary>
        /// Extended selection lets several tables be chosen with Shift and Ctrl, and
        /// SelectionCollection returns them all; items show their Name.
        /// </summary>
        private readonly ListBox _list = new ListBox { SelectionMode = SelectionMode.Extended, DisplayMemberPath = "Name" };
        private readonly ComboBox _sorting = new ComboBox();
        private readonly CheckBox _grouping = new CheckBox { Content = "Group by type" };
        /// <summary>
        /// Filled by the TableType setters and shared with TypeCaption, so a caption set after
        /// grouping is turned on appears the next time groups are built.
        /// </summary>
        private readonly Dictionary<enTableType, string> _typeCaptions = new Dictionary<enTableType, string>();
        /// <summary>
        /// Set after construction through TlvController; until then the event handlers call
        /// nothing.
        /// </summary>
        private TlvController _controller;
        private enSortingType _sortingType;

        public TlvControl_Ux()
        {
            _list.ItemsSource = _viewInfo.TableCollection;
            // Fires for a double-click anywhere in the list, so Browse acts on whatever is
            // selected at that moment.
            _list.MouseDoubleClick += (sender, e) => _controller?.ExecuteTableListCommand(TableListCommandId.Browse);
            _list.MouseRightButtonUp += (sender, e) => _controller?.ShowContextMenus(e.GetPosition(this));
            // The item order must match enSortingType, because the selected index is cast to it
            // and the setter casts back.
            _sorting.ItemsSource = new[] { "Name (A to Z)", "Name (Z to A)", "Order opened" };
            _sorting.SelectionChanged += (sender, e) =>
            {
                // Setting SortingType from code changes SelectedIndex, which raises this handler
                // as well, so setting a new value from code also saves the preference.
                SortingType = (enSortingType)_sorting.SelectedIndex;
                _controller?.SaveSortPreference();
            };
            _grouping.Click += (sender, e) =>
            {
                // Click fires only when the user clicks, not when IsChecked is set in code, so
                // setting IsGroupByTypeChecked from code saves nothing.
                IsGroupByTypeChecked = _grouping.IsChecked == true;
                _controller?.SaveGroupPreference();
            };
            var choices = new StackPanel { Orientation = Orientation.Horizontal };
            choices.Children.Add(_sorting);
            choices.Children.Add(_grouping);
            var panel = new DockPanel();
            DockPanel.SetDock(choices, Dock.Top);
            panel.Children.Add(choices);
            panel.Children.Add(_list);
            Content = panel;
        }

        public TlvViewInfo ViewInfo
        {
            get { return _viewInfo; }
        }

        public TlvController TlvController
        {
            set { _controller = value; }
        }

        public enSortingType SortingType
        {
            get { return _sortingType; }
            set
            {
                _sortingType = value;
                _sorting.SelectedIndex = (int)value;
                // Sorting and grouping act on the default view, so the underlying collection keeps
                // the order the tables were opened in; OpenOrder shows that order by adding no
                // sort.
                ICollectionView view = CollectionViewSource.GetDefaultView(_list.ItemsSource);
                // Cleared first so only one sort applies; NameDescending, for example, leaves a
                // single descending sort on Name.
                view.SortDescriptions.Clear();
                if (value != enSortingType.OpenOrder)
                    view.SortDescriptions.Add(new SortDescription("Name", value == enSortingType.NameAscending ? ListSortDirection.Ascending : ListSortDirection.Descending));
            }
        }

        public bool IsGroupByTypeChecked
        {
            get { return _grouping.IsChecked == true; }
            set
            {
                _grouping.IsChecked = value;
                ICollectionView view = CollectionViewSource.GetDefaultView(_list.ItemsSource);
                view.GroupDescriptions.Clear();
                // The group style is removed along with the group description; without one, the
                // ListBox shows no group headers.
                _list.GroupStyle.Clear();
                if (value)
                {
                    // Groups by each table's Type and names each group through TypeCaption.
                    view.GroupDescriptions.Add(new PropertyGroupDescription("Type", new TypeCaption(_typeCaptions)));
                    _list.GroupStyle.Add(GroupStyle.Default);
                }
            }
        }

        /// <summary>Whether Add to Library is offered (the library service is on).</summary>
        public bool IsLibraryServiceEnabled { get; set; }

        public List<TlvTableDefinition> SelectionCollection
        {
            // Builds a new list on each call, so changing the list doesn't change the selection.
            get { return _list.SelectedItems.Cast<TlvTableDefinition>().ToList(); }
        }

        public enSelectionType SelectionType
        {
            get { return enSelectionType.Table; }
        }

        public void SetSelectedItem(TlvTableDefinition table)
        {
            _list.SelectedItem = table;
        }

        /// <summary>The list starts no drags.</summary>
        public bool DraggedFromTlvControl()
        {
            return false;
        }

        /// <summary>
        /// Each setter replaces the group caption for that kind; none of them has a getter.
        /// </summary>
        public string TableTypeNATIVE { set { _typeCaptions[enTableType.NATIVE] = value; } }
        public string TableTypeRASTER { set { _typeCaptions[enTableType.RASTER] = value; } }
        public string TableTypeGRID { set { _typeCaptions[enTableType.GRID] = value; } }
        public string TableTypeSEAMLESS { set { _typeCaptions[enTableType.SEAMLESS] = value; } }
        public string TableTypeQUERIES { set { _typeCaptions[enTableType.QUERIES] = value; } }
        public string TableTypeWFS { set { _typeCaptions[enTableType.WFS] = value; } }
        public string TableTypeWMS { set { _typeCaptions[enTableType.WMS] = value; } }
        public string TableTypeVIEWS { set { _typeCaptions[enTableType.VIEWS] = value; } }
        public string TableTypeLINKED { set { _typeCaptions[enTableType.LINKED] = value; } }
        public string TableTypeSHAPE { set { _typeCaptions[enTableType.SHAPE] = value; } }
        public string TableTypeDBMS { set { _typeCaptions[enTableType.DBMS] = value; } }
        public string TableTypeFME { set { _typeCaptions[enTableType.FME] = value; } }
        public string TableTypeTILE_SERVER { set { _typeCaptions[enTableType.TILE_SERVER] = value; } }

        /// <summary>The caption of a kind of table, for the group headers.</summary>
        private class TypeCaption : IValueConverter
        {
            private readonly Dictionary<enTableType, string> _captions;

            public TypeCaption(Dictionary<enTableType, string> captions)
            {
                _captions = captions;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                string caption;
                // Falls back to the enum's name when no caption is set or the caption is empty;
                // with no RASTER caption, the header reads RASTER.
                return _captions.TryGetValue((enTableType)value, out caption) && !string.IsNullOrEmpty(caption) ? caption : value.ToString();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Grouping only converts kinds to captions, so the reverse direction is not
                // supported.
                throw new NotSupportedException();
            }
        }
    }
}
