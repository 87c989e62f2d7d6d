/*
 * Builds a library service's folder tree, one node per folder, and fetches a folder's entries only
 * when its node is first expanded or its entries are read. Each node works out its path from its
 * parents and checks it against the static last-selected path. A node on that path expands itself,
 * which loads children that repeat the check, so the tree opens down to that folder and selects
 * it.
 */
using System;
using System.Linq;
using System.Text;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.LibraryServices;

namespace TeltaTro.MelsaNex.Dialogs
{
    public class LibraryFolderViewModel : TVIViewModel
    {
        /// <summary>
        /// Stays null until a load. A folder without subfolders gets no placeholder child, so
        /// reading arrChildEntry returns null.
        /// </summary>
        private Entry[] m_arrChildEntry;

        public static ILibraryViewController ILibraryViewController { get; set; }

        public Entry FolderEntry { get; set; }

        public Entry[] arrChildEntry 
        {
            get
            {
                if (m_arrChildEntry == null)
                {
                    LoadChildrenIfTheyAreNotLoaded();
                }
                return m_arrChildEntry; 
            }
            private set
            {
                m_arrChildEntry = value;
            }
        }

        public LibraryFolderViewModel(Entry entry)
            : this(null, entry)
        {}

        /// <summary>
        /// Empty means not yet computed; a computed path always starts with '/'.
        /// </summary>
        private string m_strCompleteFolderPath = string.Empty;

        public LibraryFolderViewModel(TVIViewModel parent, Entry entry)
            : base(parent, entry.hasSubfolder)
        {
            FolderEntry = entry;

            string strCurrentFolderCompletePath = this.GetCompleteFolderPath();
            //check if the user's last selected folder is in this view model path
            if (st_strLastSelectedFolderPath != string.Empty)
            {
                bool bIsExpanded = false;
                // A node expands only if it is a strict ancestor of the last-selected folder. For
                // "/Data", the path "/Data/Maps" has its next '/' at index 5, the current path's
                // length, so the node expands; "/Database" has no further '/' (-1), so it stays
                // collapsed despite sharing the prefix.
                if (st_strLastSelectedFolderPath != strCurrentFolderCompletePath &&
                    st_strLastSelectedFolderPath.IndexOf(strCurrentFolderCompletePath) == 0)
                {
                    bIsExpanded = true;
                    if (st_strLastSelectedFolderPath.Length > strCurrentFolderCompletePath.Length)
                    {
                        int iNextPartStartIndex = st_strLastSelectedFolderPath.IndexOf('/', strCurrentFolderCompletePath.Length);
                        if (iNextPartStartIndex != strCurrentFolderCompletePath.Length)
                        {
                            bIsExpanded = false;
                        }
                    }
                }

                if (bIsExpanded)
                {
                    IsExpanded = true;
                }
                if (st_strLastSelectedFolderPath == strCurrentFolderCompletePath)
                {
                    IsSelected = true;
                }
            }
        }

        protected override void LoadChildren()
        {
            m_arrChildEntry = ILibraryViewController.LibServiceInfo.GetLibraryDetails(GetCompleteFolderPath());

            // When the service reports an exception, its message is shown and no children are
            // added; the placeholder is already gone, so the node stays empty.
            if (ILibraryViewController.LibServiceInfo.Exception != null)
            {
                ILibraryViewController.ShowMessage(ILibraryViewController.LibServiceInfo.Exception.Message);
                return;
            }
            //Now add childs
            if (m_arrChildEntry != null && m_arrChildEntry.Count() > 0)
            {
                foreach(Entry childEntry in m_arrChildEntry)
                {
                    // Only folders become child nodes; other entries stay in m_arrChildEntry.
                    if (childEntry.isFolder)
                    {
                        this.Children.Add(new LibraryFolderViewModel(this, childEntry));
                    }
                }
            }
        }

        private static string st_strLastSelectedFolderPath = string.Empty;

        public static string LastSelectedFolderPath
        {
            set { st_strLastSelectedFolderPath = value; }
        }

        /// <summary>
        /// It will search for parent to get parent's path
        /// </summary>
        /// <returns></returns>
        public string GetCompleteFolderPath()
        {
            if (m_strCompleteFolderPath != string.Empty)
            {
                return m_strCompleteFolderPath;
            }

            // Root "Data" gives "/Data", and its child "Maps" gives "/Data" + "/Maps".
            StringBuilder sbPath = new StringBuilder("/");
            LibraryFolderViewModel lbParentFVM = this.Parent as LibraryFolderViewModel;
            if (lbParentFVM != null)
            {
                sbPath.Insert(0,lbParentFVM.GetCompleteFolderPath());
            }
            m_strCompleteFolderPath = sbPath.ToString() + this.FolderEntry.Name;

            return m_strCompleteFolderPath;
        }
    }
}
