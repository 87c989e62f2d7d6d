using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TeltaTro.MelsaNex.LibraryServices;
using System.Windows.Media;
using System.Windows.Markup;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for ucLibraryView.xaml
    /// This user control is used to show the Folder structure of library service
    /// on the UI. This is designed in such a way that we can easily transform
    /// this into WCF service. The sole purpose of this user control is library
    /// service only. *** DO NOT USE THIS DIRECTLY. Obtain an instance of this class
    /// through LibraryServiceFolderView -- LibraryServiceFolderView.UserControl ***
    /// </summary>
    public partial class ucLibraryView : UserControl, IComponentConnector
    {
        public LibraryServiceInfo m_LibraryServiceInfo = null;

        private static ucLibraryView st_THIS;

        /// <summary>
        /// Initializes a new instance of the ucLibraryView class
        /// </summary>
        /// <param name="LibraryServiceInfo">Property LibraryServiceInfo object</param>
        public ucLibraryView(LibraryServiceInfo LibraryServiceInfo)
        {
            m_LibraryServiceInfo = LibraryServiceInfo;

            // The root listing is fetched synchronously before InitializeComponent, so the
            // ItemsSource binding sees a filled list. It is a plain List, so later additions would
            // not reach the tree.
            Entry[] arrEntry = this.m_LibraryServiceInfo.GetLibraryDetails("/");
            if (arrEntry != null && arrEntry.Count() > 0)
            {
                foreach (Entry entry in arrEntry)
                {
                    // Harvest-request folders are filtered out here at the top level only.
                    // LoadChildren does not filter them.
                    if (entry.isFolder && entry.folderType != FolderType.RDBHarvestRequest)
                    {
                        this.m_listLibraryFolderViewModel.Add(new LibraryFolderViewModel(entry));
                    }
                }
            }

            // The static reference lets the static Selected class handler reach this instance's
            // tree.
            st_THIS = this;
            // Class handlers apply to every TreeViewItem in the process, so TreeViewItem_Selected
            // checks that the item belongs to this tree.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), TreeViewItem.SelectedEvent, new RoutedEventHandler(TreeViewItem_Selected));
            InitializeComponent();
        }

        public List<LibraryFolderViewModel> listLibraryFolderViewModel
        {
            get { return m_listLibraryFolderViewModel; }
        }

        private List<LibraryFolderViewModel> m_listLibraryFolderViewModel = new List<LibraryFolderViewModel>();
		
		//Start images support for folders
        public event System.Windows.RoutedPropertyChangedEventHandler<Object> FolderSelectionChanged;

        /// <summary>
        /// Created on first use and shared by every instance and by the icon converter.
        /// </summary>
        public static BitmapImage BitmapFolder
        {
            get
            {
                if (st_BitmapFolder == null)
                {
                    st_BitmapFolder = new BitmapImage();
                    st_BitmapFolder.BeginInit();
                    st_BitmapFolder.UriSource = new System.Uri("images/LS_Folder.png", System.UriKind.Relative);
                    st_BitmapFolder.EndInit();
                }
                return st_BitmapFolder;
            }
        }

        public static BitmapImage BitmapFolderSelected
        {
            get
            {
                if (st_BitmapFolderSelected == null)
                {
                    st_BitmapFolderSelected = new BitmapImage();
                    st_BitmapFolderSelected.BeginInit();
                    st_BitmapFolderSelected.UriSource = new System.Uri("images/LS_Folder_Selected.png", System.UriKind.Relative);
                    st_BitmapFolderSelected.EndInit();
                }
                return st_BitmapFolderSelected;
            }
        }

        //Declare BitmapImage for folder images
        private static BitmapImage st_BitmapFolder;
        private static BitmapImage st_BitmapFolderSelected;

        private void ucLibraryView_Loaded(object sender, RoutedEventArgs e)
        {
            // Item MouseDown handlers mark the event handled, so this runs only for clicks that
            // did not land on an item.
            tvLibrary.MouseDown += TreeView_MouseDown;
        }

        private void ucLibraryView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Once cleared, the static Selected handler stops scrolling items.
            st_THIS = null;
        }


        /// <summary>
        /// This class handles mouse down event. This handles the
        /// case when user de-selects selected folder.
        /// </summary>
        /// <param name="sender"> This identifies whether
        /// sender is source of event</param>
        /// <param name="e">Selected event Arguments</param>
        void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //If the sender is the TreeView, the mouse was clicked but not on the item
            if (sender is LibraryFolderViewModel == false)
            {
                // If the root item is selected then deselect it
                if (this.tviLibraryRoot.IsSelected)
                {
                    // The root is a plain TreeViewItem with no view model, so it is deselected
                    // directly.
                    this.tviLibraryRoot.IsSelected = false;
                }
                else // deselect the current selected item
                {
                    // Deselecting through the view model lets the two-way binding update both the
                    // item and its icon.
                    LibraryFolderViewModel old = this.tvLibrary.SelectedItem as LibraryFolderViewModel;
                    if (old != null)
                        old.IsSelected = false;
                }

                tvLibrary.Focus();
            }
            // Reset the state of e.Handled to true if it is false.
            e.Handled = true;
        }

        private void tvLibrary_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (FolderSelectionChanged != null)
            {
                // NewValue is a LibraryFolderViewModel, or the root TreeViewItem itself when the
                // root is selected.
                FolderSelectionChanged(this, e);
            }
        }
        //End images support for folders

        private void tvLibrary_Expanded(object sender, RoutedEventArgs e)
        {
            BringChildrenIntoVisibleMode(e.OriginalSource as TreeViewItem);
        }

        void BringChildrenIntoVisibleMode(TreeViewItem tviParent)
        {
            try
            {
                if (tviParent != null && tviParent.Header != null &&
                    tviParent.Header is LibraryFolderViewModel &&
                    tviParent.Items.Count >= 1)
                {
                    // Bringing the item's last visual child into view scrolls the newly expanded
                    // children onto the screen. For bound items, Header holds the view model.
                    object item = VisualTreeHelper.GetChild(tviParent, VisualTreeHelper.GetChildrenCount(tviParent) - 1);
                    if (item != null)
                    {
                        FrameworkElement fe = item as FrameworkElement;
                        if (fe != null)
                        {
                            fe.BringIntoView();
                        }
                    }
                }
            }
            catch
            {
                //nothing
            }
        }

        private static void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            // When a TreeViewItem becomes selected, scroll it into view.
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (st_THIS != null && item != null && st_THIS.tvLibrary.IsAncestorOf(item))
            {
                item.BringIntoView();
            }
            }

        //This is used for resolving drag/drop conflict
        void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                // Selecting here and marking the event handled stops it bubbling to enclosing
                // items and the tree, so only the clicked item is selected.
                tvi.IsSelected = true;
                e.Handled = true;
            }
        }
        static ucLibraryView()
        {
        }
    }
}
