/*
 * Builds a tree of PropertyGridItems for SelectedObject through RootPropertyGridItem.Create and
 * exposes the root's children as ObjectProperties. Replacing SelectedObject moves the
 * PropertyChanged subscription from the old object to the new one, drops any open tabs and
 * rebuilds the tree with the current PropertySortType. A change in PropertySortType re-sorts the
 * existing root instead of rebuilding it. Tabs form a stack whose last entry is shown in the
 * PART_Overlay panel, and the editor lists are searched by FindEditor and FindCategoryEditor.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Shows the properties of SelectedObject as a tree of PropertyGridItems, sorted and grouped as PropertySort says.
    /// </summary>
    public partial class PropertyGrid : UserControl
    {
        /// <summary>
        /// How the items are ordered: as discovered, by name, or grouped in categories
        /// </summary>
        [Flags]
        public enum PropertySort
        {
            /// <summary>
            /// Bit values under [Flags], so Alphabetical and Categorized can be or-ed into 3, and
            /// NoSort, being 0, is the empty set.
            /// </summary>
            NoSort = 0,
            Alphabetical = 1,
            Categorized = 2
        }

        /// <summary>
        /// Static, so it is shared by every PropertyGrid in the process and each theme file is
        /// loaded once for all of them. CurrentThemeResourceLocator reads and writes it only under
        /// a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, ResourceDictionary> themeDictionaries = new Dictionary<string, ResourceDictionary>();

        private readonly List<PropertyGridTab> tabs = new List<PropertyGridTab>();

        /// <summary>
        /// Null while no object is selected; in that state property-change and sort-change events
        /// do nothing.
        /// </summary>
        private RootPropertyGridItem root;

        /// <summary>
        /// The callback passes the old value so SelectedObjectChanged can unhook that object's
        /// PropertyChanged before hooking the new one.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register("SelectedObject",
            typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).SelectedObjectChanged(e.OldValue)));

        public static readonly DependencyProperty PropertySortTypeProperty = DependencyProperty.Register("PropertySortType",
            typeof(PropertySort), typeof(PropertyGrid), new PropertyMetadata(PropertySort.Categorized, (d, e) => ((PropertyGrid)d).SortTypeChanged()));

        public static readonly DependencyProperty ObjectPropertiesProperty = DependencyProperty.Register("ObjectProperties",
            typeof(ObservableCollection<PropertyGridItem>), typeof(PropertyGrid));

        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError",
            typeof(bool), typeof(PropertyGrid));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header",
            typeof(string), typeof(PropertyGrid));

        public static readonly DependencyProperty ShowDescriptionProperty = DependencyProperty.Register("ShowDescription",
            typeof(bool), typeof(PropertyGrid));

        public static readonly DependencyProperty HideToolTipProperty = DependencyProperty.Register("HideToolTip",
            typeof(bool), typeof(PropertyGrid));

        public PropertyGrid()
        {
            // These lists are created before InitializeComponent, so they are never null once the
            // control exists.
            SuggestedCategoryOrder = new List<string>();
            CustomTypeEditors = new List<CustomTypeEditor>();
            CategoryEditors = new List<CategoryEditor>();
            InitializeComponent();
        }

        /// <summary>
        /// The object whose properties are shown
        /// </summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public PropertySort PropertySortType
        {
            get { return (PropertySort)GetValue(PropertySortTypeProperty); }
            set { SetValue(PropertySortTypeProperty, value); }
        }

        /// <summary>
        /// The top level items (properties, or categories of properties) of SelectedObject
        /// </summary>
        public ObservableCollection<PropertyGridItem> ObjectProperties
        {
            get { return (ObservableCollection<PropertyGridItem>)GetValue(ObjectPropertiesProperty); }
            private set { SetValue(ObjectPropertiesProperty, value); }
        }

        /// <summary>
        /// Whether any item failed its validation rule
        /// </summary>
        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool ShowDescription
        {
            get { return (bool)GetValue(ShowDescriptionProperty); }
            set { SetValue(ShowDescriptionProperty, value); }
        }

        public bool HideToolTip
        {
            get { return (bool)GetValue(HideToolTipProperty); }
            set { SetValue(HideToolTipProperty, value); }
        }

        /// <summary>
        /// Hides or locks properties as they are discovered
        /// </summary>
        public IDataFilter CustomFilter { get; set; }

        /// <summary>
        /// Category names ("Name" or "Name|Label") in the order they are shown
        /// </summary>
        public List<string> SuggestedCategoryOrder { get; private set; }

        /// <summary>
        /// Editors for property types
        /// </summary>
        public List<CustomTypeEditor> CustomTypeEditors { get; private set; }

        /// <summary>
        /// Editors for categories
        /// </summary>
        public List<CategoryEditor> CategoryEditors { get; private set; }

        /// <summary>
        /// The editor registered for the type, or else for a type it derives from
        /// </summary>
        public CustomTypeEditor FindEditor(Type type)
        {
            // A null type finds no editor. Otherwise an exact ElementType match wins, and failing
            // that the first editor, in list order, whose ElementType is a base type or interface
            // of the type. For example, with editors for object and then Stream, FileStream gets
            // the object editor because it comes first.
            if (type == null)
                return null;
            return CustomTypeEditors.FirstOrDefault(e => e.ElementType == type)
                ?? CustomTypeEditors.FirstOrDefault(e => e.ElementType != null && e.ElementType.IsAssignableFrom(type));
        }

        public CategoryEditor FindCategoryEditor(string categoryName)
        {
            // Uses plain string equality, so case must match; returns null when no editor has the
            // name.
            return CategoryEditors.FirstOrDefault(e => e.CategoryName == categoryName);
        }

        /// <summary>
        /// The outermost PropertyGrid that holds the element (or is the element)
        /// </summary>
        public static PropertyGrid FindTopmostPropertyGridInVisualTree(DependencyObject element)
        {
            // Walks all the way to the root, overwriting topmost at each grid, so when grid A
            // holds grid B and B holds the element, A is returned. Each step takes the visual
            // parent when there is one, else the logical parent.
            PropertyGrid topmost = null;
            while (element != null)
            {
                if (element is PropertyGrid)
                    topmost = (PropertyGrid)element;
                element = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
            }
            return topmost;
        }

        /// <summary>
        /// The theme dictionary of the given file (in Themes/DefaultView), loaded once
        /// </summary>
        public static ResourceDictionary CurrentThemeResourceLocator(string resourceName)
        {
            ResourceDictionary dictionary;
            // Checks and loads under the lock so two threads cannot load the same file twice. If
            // LoadComponent throws, nothing is stored and the lock is released, so the next call
            // tries again.
            lock (themeDictionaries)
            {
                if (!themeDictionaries.TryGetValue(resourceName, out dictionary))
                {
                    // This is a relative pack URI into this assembly; for "X.xaml" it is
                    // /<assembly name>;component/src/Controls/Themes/DefaultView/X.xaml.
                    var uri = new Uri("/" + typeof(PropertyGrid).Assembly.GetName().Name + ";component/src/Controls/Themes/DefaultView/" + resourceName, UriKind.Relative);
                    dictionary = (ResourceDictionary)Application.LoadComponent(uri);
                    themeDictionaries[resourceName] = dictionary;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Shows the item's editor in a panel over the grid; closing it shows the tab added before it
        /// </summary>
        public void AddTab(string tabName, PropertyGridItem item, bool activate)
        {
            // The tab's index is the number of tabs before it. With activate false the tab joins
            // the stack but the overlay keeps what it shows.
            var tab = new PropertyGridTab(tabName, item, tabs.Count) { Tab = PART_Overlay };
            tabs.Add(tab);
            if (activate)
                ShowTab(tab);
        }

        private void ShowTab(PropertyGridTab tab)
        {
            PART_OverlayHeader.Text = tab == null ? null : tab.TabName;
            PART_OverlayContent.Content = tab == null ? null : tab.PropertyItem;
            PART_Overlay.Visibility = tab == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private void CloseTab_Click(object sender, RoutedEventArgs e)
        {
            // Removes the most recently added tab, whether or not it is the one shown, then shows
            // the new last tab. When no tabs remain, ShowTab(null) hides the overlay.
            if (tabs.Count > 0)
                tabs.RemoveAt(tabs.Count - 1);
            ShowTab(tabs.LastOrDefault());
        }

        private void SelectedObjectChanged(object oldObject)
        {
            var notifying = oldObject as INotifyPropertyChanged;
            if (notifying != null)
                notifying.PropertyChanged -= SelectedObject_PropertyChanged;
            notifying = SelectedObject as INotifyPropertyChanged;
            if (notifying != null)
                notifying.PropertyChanged += SelectedObject_PropertyChanged;

            // Open tabs are dropped and the overlay is hidden before the tree is rebuilt for the
            // new object.
            tabs.Clear();
            ShowTab(null);
            // A null SelectedObject leaves root and ObjectProperties null; otherwise the tree is
            // built with the sort in force now.
            root = SelectedObject == null ? null : RootPropertyGridItem.Create(this, SelectedObject, PropertySortType);
            ObjectProperties = root == null ? null : root.Children;
        }

        private void SelectedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (root != null)
                root.InvalidatePropertyValue(e.PropertyName);
        }

        private void SortTypeChanged()
        {
            // With no tree there is nothing to sort. The new value still takes effect, because the
            // next tree is built with PropertySortType.
            if (root == null)
                return;
            root.SortProperties(PropertySortType);
            ObjectProperties = root.Children;
        }
    }
}
