/*
 * Supplies lazy loading, selection and expansion state for tree nodes that notify listeners of
 * changes. A node that may have children starts with one shared placeholder child. The first
 * expansion, or a subclass calling LoadChildrenIfTheyAreNotLoaded, removes the placeholder and
 * calls the subclass's LoadChildren to fill Children. IsExpanded and IsSelected raise
 * PropertyChanged only when their values actually change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace TeltaTro.MelsaNex.Dialogs
{
    public abstract class TVIViewModel : INotifyPropertyChanged
    {
        #region Data

        /// <summary>
        /// Every node shares this one placeholder instance. It is built with deferral off, so it
        /// never holds a placeholder itself.
        /// </summary>
        private static readonly DummyTVIViewModel st_DummyChild = new DummyTVIViewModel();

        private readonly ObservableCollection<TVIViewModel> m_children;
        private readonly TVIViewModel m_parent;

        private bool m_bIsExpanded;
        private bool m_bIsSelected;

        #endregion // Data

        #region Constructors

        protected TVIViewModel(TVIViewModel parent, bool bDeferLoadingChildren)
        {
            m_parent = parent;

            m_children = new ObservableCollection<TVIViewModel>();

            if (bDeferLoadingChildren)
                m_children.Add(st_DummyChild);
        }

        private TVIViewModel()
        {
        }

        #endregion // Constructors

        #region Properties

        public ObservableCollection<TVIViewModel> Children
        {
            get { return m_children; }
        }

        public bool HasDummyChild
        {
            get
            {
                // True only when the placeholder is the sole child, meaning children have not been
                // loaded yet.
                return m_children.Count == 1 && m_children[0] == st_DummyChild;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return m_bIsExpanded;
            }
            set
            {
                if (value != m_bIsExpanded)
                {
                    m_bIsExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
                
                // Runs on every set, even when collapsing or when the value is unchanged, so any
                // write to IsExpanded triggers the one-time load.
                LoadChildrenIfTheyAreNotLoaded();
            }
        }

        protected void LoadChildrenIfTheyAreNotLoaded()
        {
            // Load the m_children if that has not already occurred.
            if (this.HasDummyChild)
            {
                // The placeholder is removed before LoadChildren, so the subclass fills an empty
                // collection and a repeated call finds no placeholder and does not load twice. If
                // LoadChildren adds nothing, the node stays childless with no retry.
                this.RemoveDummyChild();
                this.LoadChildren();
            }
        }

        protected void RemoveDummyChild()
        {
            m_children.Remove(st_DummyChild);
        }

        public bool IsSelected
        {
            get
            {
                return m_bIsSelected;
            }
            set
            {
                if (value != m_bIsSelected)
                {
                    m_bIsSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public TVIViewModel Parent
        {
            get { return m_parent; }
        }

        #endregion // Properties

        #region LoadChildren

        /// <summary>
        /// Invoked when the child items need to be loaded on demand.
        /// Subclasses can override this to populate the Children collection.
        /// </summary>
        protected abstract void LoadChildren();

        #endregion // LoadChildren
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Members
    }

    internal class DummyTVIViewModel : TVIViewModel
    {
        public DummyTVIViewModel()
            : base(null, false)
        {}

        protected override void LoadChildren()
        {}
    }
}
