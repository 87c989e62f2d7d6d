/*
 * Tree node for choosing a WMTS layer and tile matrix set. Each item has a menu type (layer, tile
 * matrix set or root), display strings, a parent link and a collection of child items. It raises
 * PropertyChanged when Selected, Expanded, Title or Name actually change, so a bound view can
 * refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TeltaTro.MelsaNex.MiTileServer
{
    public class WmtsLayerItem : INotifyPropertyChanged
    {
        public enum MenuType { Layer, TileMatrixSet, Root };
        bool _selected;
        bool _expanded;

        string _title;
        string _name;

        public WmtsLayerItem()
        {
            // Items is created up front so children can be added without a null check. The null
            // assignments that follow equal the defaults and so raise no events.
            Items = new ObservableCollection<WmtsLayerItem>();
            Title = null;
            Name = null;
            Identifier = null;
            ToolTip = null;
            Parent = null;
        }

        public MenuType Type { get; set; }
        public string Identifier { get; set; }
        public WmtsLayerItem Parent { get; set; }
        public string ToolTip { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Layer nodes can never be selected: setting true on a Layer stores false, so only
                // TileMatrixSet and Root nodes report selection.
                bool selected = Type != MenuType.Layer && value;
                // The event fires only on a real change, so setting the same value twice notifies
                // once.
                if (selected != _selected)
                {
                    _selected = selected;
                    OnPropertyChanged("Selected");
                }
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value != _expanded)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                }
            }
        }
        public string Title
        {
            get
            { return _title; }
            set
            {
                if (value != _title)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        public string Name
        {
            get
            { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            // When nothing has subscribed, no event is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Replacing the whole collection through this setter raises no PropertyChanged event.
        /// </summary>
        public ObservableCollection<WmtsLayerItem> Items { get; set; }
    }
}
