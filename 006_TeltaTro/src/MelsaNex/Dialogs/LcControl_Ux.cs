using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The layer control pane: a tree of the open maps and their layers, and (ShowButtons) the
    /// buttons for the chosen layers' properties and hotlinks, Add Layer and the options.
    /// Double-clicking a layer asks the controller.
    /// </summary>
    public class LcControl_Ux : UserControl, ILcView
    {
        private readonly TreeView _tree = new TreeView();
        private readonly StackPanel _buttons = new StackPanel { Orientation = Orientation.Horizontal };
        private ILcController _controller;
        private LcViewInfo _viewInfo;

        public LcControl_Ux()
        {
            AddButton("Add Layer", () => _controller.InvokeAddLayerView());
            AddButton("Properties", () => _controller.InvokeDisplayPropsView(-1));
            AddButton("Hotlinks", () => _controller.InvokeHotlinkPropsView());
            AddButton("Options", () => _controller.InvokeOptionsView());
            _tree.MouseDoubleClick += (sender, e) => _controller?.OnDoubleClick();
            var panel = new DockPanel();
            DockPanel.SetDock(_buttons, Dock.Top);
            panel.Children.Add(_buttons);
            panel.Children.Add(_tree);
            Content = panel;
            ShowButtons = false;
        }

        public bool ShowButtons
        {
            get { return _buttons.Visibility == Visibility.Visible; }
            set { _buttons.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ILcController Controller
        {
            set { _controller = value; }
        }

        public LcViewInfo ViewInfo
        {
            set
            {
                _viewInfo = value;
                UpdateList();
            }
        }

        /// <summary>Each map with its layers from the top (the cosmetic layer first), by title.</summary>
        public void UpdateList()
        {
            List<ItemId> selected = SelectionCollection;
            _tree.Items.Clear();
            if (_viewInfo == null)
                return;
            foreach (MapDefinition mapDef in _viewInfo.Maps)
            {
                var map = new TreeViewItem { Header = mapDef.Title.Value, Tag = new ItemId(mapDef.Id, 0, -1), IsExpanded = true };
                foreach (LayerDefinition layerDef in mapDef.Layers)
                {
                    bool group = (layerDef.Type & LayerType.Group) == LayerType.Group;
                    map.Items.Add(new TreeViewItem
                    {
                        Header = string.IsNullOrEmpty(layerDef.FriendlyName.Value) ? layerDef.Title.Value : layerDef.FriendlyName.Value,
                        Tag = new ItemId(mapDef.Id, group ? 0 : layerDef.Id, group ? layerDef.Id : -1),
                    });
                }
                _tree.Items.Add(map);
            }
            SelectItems(selected);
        }

        public List<ItemId> SelectionCollection
        {
            get
            {
                var item = _tree.SelectedItem as TreeViewItem;
                return item == null ? new List<ItemId>() : new List<ItemId> { (ItemId)item.Tag };
            }
        }

        public void SelectItems(IEnumerable<ItemId> items)
        {
            ItemId first = items.FirstOrDefault();
            foreach (TreeViewItem map in _tree.Items)
            {
                foreach (TreeViewItem layer in new[] { map }.Concat(map.Items.Cast<TreeViewItem>()))
                {
                    if (first != null && first.Equals(layer.Tag))
                        layer.IsSelected = true;
                }
            }
        }

        private void AddButton(string text, Action click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += (sender, e) =>
            {
                if (_controller != null)
                    click();
            };
            _buttons.Children.Add(button);
        }
    }
}
