using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// The page list of a layout window as its paging controls see it: the current page
    /// (PageIndex, 0-based), the page count and the commands that add, remove and move between
    /// pages. The current page is the current item of the pages' default collection view, which the
    /// LayoutControl moves; every change of it is reported as PageChanged.
    /// </summary>
    public class LayoutPagesViewModel : IDisposable
    {
        public class PageChangedEventArgs : EventArgs
        {
            public PageChangedEventArgs(int oldPageIndex, int newPageIndex, bool pageRemoved)
            {
                OldPageIndex = oldPageIndex;
                NewPageIndex = newPageIndex;
                PageRemoved = pageRemoved;
            }

            public int OldPageIndex { get; }

            public int NewPageIndex { get; }

            /// <summary>
            /// The page changed because the old page was removed.
            /// </summary>
            public bool PageRemoved { get; }
        }

        private readonly LayoutPages _layoutPages;
        private readonly LayoutControl _layoutControl;
        private readonly ICollectionView _pagesView;
        private int _pageIndex = -1;
        private bool _removingPage;
        private bool _disposed;
        private RelayCommand _addPageCommand;
        private RelayCommand _removePageCommand;
        private RelayCommand _firstPageCommand;
        private RelayCommand _previousPageCommand;
        private RelayCommand _nextPageCommand;
        private RelayCommand _lastPageCommand;

        public LayoutPagesViewModel(LayoutPages layoutPages, LayoutControl layoutControl)
        {
            _layoutPages = layoutPages ?? throw new ArgumentNullException(nameof(layoutPages));
            _layoutControl = layoutControl ?? throw new ArgumentNullException(nameof(layoutControl));
            _pagesView = CollectionViewSource.GetDefaultView(layoutPages);
            _pagesView.CurrentChanged += OnCurrentPageChanged;
        }

        public event EventHandler<PageChangedEventArgs> PageChanged;

        public int PageIndex => _pageIndex;

        public int PageCount => _layoutPages.Count;

        /// <summary>
        /// Adds a page after the last one and makes it the current page.
        /// </summary>
        public ICommand AddPageCommand => _addPageCommand ?? (_addPageCommand = new RelayCommand(o =>
        {
            _layoutPages.AddPage();
            _layoutControl.PageAdded();
        }));

        /// <summary>
        /// Removes the page whose index is the parameter (the current page when there is none),
        /// never the last one left. An interactive removal (the delete button) asks first. Its
        /// frames are released and the undo history is cleared, since it may refer to them.
        /// </summary>
        public ICommand RemovePageCommand => _removePageCommand ?? (_removePageCommand = new RelayCommand(o =>
        {
            int index = o is int i ? i : _pageIndex;
            if (PageCount < 2 || index < 0 || index >= PageCount)
            {
                return;
            }
            if (_layoutControl.IsPageRemovalInteractive && !_layoutControl.ConfirmPageRemoval())
            {
                return;
            }
            RemovePage(index);
        }, o => PageCount > 1));

        public ICommand FirstPageCommand => _firstPageCommand ?? (_firstPageCommand = new RelayCommand(
            o => _layoutControl.PageIndex = 0, o => _pageIndex > 0));

        public ICommand PreviousPageCommand => _previousPageCommand ?? (_previousPageCommand = new RelayCommand(
            o => _layoutControl.PageIndex = _pageIndex - 1, o => _pageIndex > 0));

        public ICommand NextPageCommand => _nextPageCommand ?? (_nextPageCommand = new RelayCommand(
            o => _layoutControl.PageIndex = _pageIndex + 1, o => _pageIndex < PageCount - 1));

        public ICommand LastPageCommand => _lastPageCommand ?? (_lastPageCommand = new RelayCommand(
            o => _layoutControl.PageIndex = PageCount - 1, o => _pageIndex < PageCount - 1));

        private void RemovePage(int index)
        {
            // A current page that is removed is left first, the normal way (PageChanged), so the
            // view moves its handlers to the page that takes its place.
            if (index == _pageIndex)
            {
                _pagesView.MoveCurrentToPosition(index + 1 < PageCount ? index + 1 : index - 1);
            }
            LayoutPage page = _layoutPages[index];
            _removingPage = true;
            try
            {
                page.CleanupFramesOnPage(_layoutControl);
                _layoutPages.RemoveAt(index);
                page.Dispose();
            }
            finally
            {
                _removingPage = false;
            }
            _pageIndex = Math.Max(0, _pagesView.CurrentPosition);
            PageChanged?.Invoke(this, new PageChangedEventArgs(index, _pageIndex, true));
            _layoutControl.PageRemoved();
            _layoutControl.ClearUndoStack();
        }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            if (_removingPage || _pagesView.CurrentPosition < 0 || _pagesView.CurrentPosition == _pageIndex)
            {
                return;
            }
            int oldIndex = _pageIndex;
            _pageIndex = _pagesView.CurrentPosition;
            PageChanged?.Invoke(this, new PageChangedEventArgs(oldIndex, _pageIndex, false));
        }

        /// <summary>
        /// Frees the frames of every page.
        /// </summary>
        public void CleanupFrames()
        {
            foreach (LayoutPage page in _layoutPages)
            {
                page?.CleanupFramesOnPage(_layoutControl);
            }
        }

        /// <summary>
        /// Puts the current page's guidelines on the adorner layer its canvas now has: they were
        /// on the layer of wherever the page was shown before.
        /// </summary>
        public void ReapplyAdornerLayer()
        {
            LayoutCanvas canvas = _layoutControl.CurrentPageCanvas;
            if (canvas == null)
            {
                return;
            }
            var guidelines = canvas.GuidelineSet.ToList();
            canvas.RemoveAllGuideLines();
            foreach (GuidelineAdorner guideline in guidelines)
            {
                canvas.RecreateGuideline(guideline);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _pagesView.CurrentChanged -= OnCurrentPageChanged;
        }
    }
}
