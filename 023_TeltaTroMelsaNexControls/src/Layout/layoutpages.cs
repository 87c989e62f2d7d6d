using System;
using System.Linq;

using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// A collection of LayoutPage objects.
    /// </summary>
    public class LayoutPages : TeltaTro.Types.FastObservableCollection<LayoutPage>, System.IDisposable
    {
        private bool _disposed = false;
        private bool _enableThumbnails = true;
        private TeltaTro.MelsaNex.Controllers.ILayoutController _controller;
        private LayoutControl _layoutControl;

        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and never touches the
        /// pages.
        /// </summary>
        ~LayoutPages()
        {
            Dispose(false);
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {     
                    // Pages are taken from the end, so each RemoveAt drops the last item and
                    // nothing shifts. Each page is disposed before it leaves the collection, and
                    // the loop ends only when the collection is empty.
                    while (this.Count > 0)
                    {
                        LayoutPage layoutPage = this.Items[this.Count - 1];
                        if (layoutPage != null)
                        {
                            layoutPage.Dispose();
                            layoutPage = null;
                        }
                        this.RemoveAt(this.Count - 1);
                    }
                    _controller = null;
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// a value indicating whether the LayoutPages in this collection
        /// should create/update their thumbnail(s)
        /// </summary>
        public bool EnableThumbnails
        {
            get { return _enableThumbnails; }
            set
            {
                // Returning early avoids walking every page when the value has not changed.
                if (_enableThumbnails == value)
                {
                    return; // no need to do anything, value has not changed
                }
                _enableThumbnails = value;
                // Null entries are skipped. Pages added later get the current value through the
                // LayoutPage constructor in AddPage.
                foreach (LayoutPage layoutPage in this.Where(layoutPage => layoutPage != null))
                {
                    layoutPage.ThumbnailEnabled = _enableThumbnails;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets a ILayoutController object.
        /// </summary>
        public ILayoutController Controller
        {
            get { return _controller; }
            set
            {
                // Controller can be set only once. Null throws, the same value again does nothing,
                // and any other value after the first throws.
                if (value == null)
                {
                    throw new ArgumentException("Can't set LayoutPages Controller to null");
                }
                if (value == _controller)
                {
                    return; // no need to do anything
                }
                if (_controller != null)
                {
                    // Shouldn't be setting _controller twice
                    throw new ArgumentException("Can't change Controller");
                }
                _controller = value;
            }
        }

        /// <summary>
        /// Gets the LayoutControl object.
        /// </summary>
        public LayoutControl LayoutControl
        {
            get { return _layoutControl; }
            set
            {
                // LayoutControl follows the same set-once rule as Controller.
                if (value == null)
                {
                    throw new ArgumentException("Can't set LayoutPages LayoutControl to null");
                }
                if (value == _layoutControl)
                {
                    return; // no need to do anything
                }
                if (_layoutControl != null)
                {
                    // Shouldn't be setting _layoutControl twice
                    throw new ArgumentException("Can't change LayoutControl");
                }
                _layoutControl = value;
            }
        }

        /// <summary>
        /// Adds a blank LayoutPage.
        /// </summary>
        public LayoutPage AddPage()
        {
            // The page takes the current Controller, LayoutControl and EnableThumbnails. If any of
            // these is still unset, the page gets the default.
            LayoutPage layoutPage = new LayoutPage(Controller, this.LayoutControl, EnableThumbnails);
            // Only the first page keeps the size it was built with. Every later page copies its
            // size and margins from page 0, so all pages match. With page 0 at 8.5 x 11 and 0.5
            // margins, a new page gets 8.5 x 11 and 0.5 margins.
            if (this.Count > 0)
            {
                double width;
                double height;
                GetPageSize(out width, out height);
                double left;
                double top;
                double right;
                double bottom;
                GetPageMargins(out left, out top, out right, out bottom);
                layoutPage.SetLayoutPageSize(width, height, left, top, right, bottom);
            }
            this.Add(layoutPage);
            return layoutPage;
        }

        /// <summary>
        /// Returns the LayoutPage at the specified index
        /// </summary>
        /// <param name="pageIndex">the index in question</param>
        /// <returns>the LayoutPage or null</returns>
        private LayoutPage GetLayoutPage(int pageIndex)
        {
            LayoutPage layoutPage = null;
            // An out-of-range index, including any index on an empty collection, gives null
            // instead of throwing.
            if (pageIndex >= 0 && pageIndex < this.Count)
            {
                layoutPage = this.Items[pageIndex];
            }
            return layoutPage;
        }

        /// <summary>
        /// Gets the page size.
        /// </summary>
        /// <param name="width">width as inches</param>
        /// <param name="height">height as inches</param>
        public void GetPageSize(out double width, out double height)
        {
            // With no pages, both values come back as zero.
            width = 0;
            height = 0;
            LayoutPage layoutPage = GetLayoutPage(0);
            if (null == layoutPage)
            {
                return;
            }
            layoutPage.GetPageSize(out width, out height);
        }

        /// <summary>
        /// Gets the margins.
        /// </summary>
        /// <param name="left">left as inches</param>
        /// <param name="top">top as inches</param>
        /// <param name="right">right as inches</param>
        /// <param name="bottom">bottom as inches</param>
        public void GetPageMargins(out double left, out double top, out double right, out double bottom)
        {
            left = 0;
            top = 0;
            right = 0;
            bottom = 0;
            LayoutPage layoutPage = GetLayoutPage(0);
            if (null == layoutPage)
            {
                return;
            }
            layoutPage.GetPageMargins(out left, out top, out right, out bottom);
        }

        /// <summary>
        /// Changes the page size and margins
        /// </summary>
        /// <param name="width">new width</param>
        /// <param name="height">new height</param>
        /// <param name="leftMargin">new left margin</param>
        /// <param name="topMargin">new top margin</param>
        /// <param name="rightMargin">new right margin</param>
        /// <param name="bottomMargin">new bottom margin</param>
        public void SetLayoutPageSize(double width, double height, double leftMargin, double topMargin, double rightMargin, double bottomMargin)
        {
            // proactively change size for each LayoutPage (if it is null, no need to do anything)
            foreach (LayoutPage layoutPage in this)
            {
                if (layoutPage != null)
                {
                    layoutPage.SetLayoutPageSize(width, height, leftMargin, topMargin, rightMargin, bottomMargin);
                }
            }
        }

        /// <summary>
        /// Returns the number(index) of the live frame corresponding to the framed passed-in.
        /// unlike GetItemNum() from individual LayoutPages, this will check all pages
        /// and return the index of the element contained in the passed-in iFrame
        /// just like, same exact thing as GetItemNum() in the LayoutCanvas class, except that
        /// this method - returns the page index (if it exists), on which the searched
        /// element resides, as an output parameter
        /// </summary>
        /// <param name="iFrame">the UIElement whose item number needs to be found</param>
        /// <param name="layoutPageIndex">
        /// an output parameter for this method, which will communicate
        /// to the caller, which of the several pages in multi-page layout contains
        /// the element in question.  Note that if the element is found in the
        /// first page, <see cref="layoutPageIndex"/> will come back as zero,
        /// to actually know whether the element exists at all, you would
        /// need to check the method return value for positive integers.
        /// if -1 is the returned ItemNumber, it means that the element is
        /// not found.
        /// </param>
        public int GetItemNumAndPageIndex(IFrame iFrame, out int layoutPageIndex)
        {
            // The search stops at the first page that holds the frame. A result of -1 with a page
            // index of 0 means not found, so check the return value before using the index. A
            // frame that is item 3 on the second page returns 3 with a page index of 1.
            int itemNum = -1; // assume not found
            layoutPageIndex = 0;
            foreach (LayoutPage layoutPage in Items)
            {
                int localItemNum = layoutPage.GetItemNum(iFrame);
                if (localItemNum != -1)
                {
                    itemNum = localItemNum;
                    layoutPageIndex = this.IndexOf(layoutPage);
                    break;
                }
            }
            return itemNum;
        }

        /// <summary>
        /// search all content on all pages of a layout, answering the uniquely
        /// identifying DesignerItem in the design surface, which hosts the matching
        /// passed-in legend.
        /// returns null if not found.
        /// </summary>
        /// <param name="legend">target element</param>
        /// <param name="layoutCanvas">[out] the LayoutCanvas the DesignerItem lives on</param>
        /// <returns>the DesignerItem owning the passed-in legend</returns>
        public DesignerItem GetDesignerItemForLegendControl(LegendControl legend, out LayoutCanvas layoutCanvas)
        {
            layoutCanvas = null;
            if (legend == null)
            {
                return null;
            }

            DesignerItem designerItem = null;

            // The loop condition stops at the first page whose canvas holds the legend.
            for (int pageIndex = 0; designerItem == null && pageIndex < Items.Count; pageIndex++)
            {
                designerItem = GetDesignerItemForLegendControl(Items[pageIndex].LayoutCanvas, legend);
                if (designerItem != null)
                {
                    layoutCanvas = Items[pageIndex].LayoutCanvas;
                }
            }
            return designerItem;
        }

        /// <summary>
        /// search the content on a page of a layout, answering the uniquely
        /// identifying DesignerItem in the design surface, which hosts the matching
        /// passed-in legend.
        /// returns null if not found.
        /// </summary>
        /// <param name="layoutCanvas">physical container holding designer items and added frames</param>
        /// <param name="legend">target element</param>
        /// <returns>the DesignerItem owning the passed-in legend</returns>
        private DesignerItem GetDesignerItemForLegendControl(LayoutCanvas layoutCanvas, LegendControl legend)
        {
            if (layoutCanvas == null || legend == null)
            {
                return null;
            }

            // Only the DesignerItem children are searched; a child of any other type is skipped.
            foreach (var element in layoutCanvas.Children.OfType<DesignerItem>())
            {
                // The match is by reference on Content, so only the very legend instance passed in
                // is found.
                if (element != null && element.Content == legend)
                {
                    return element;
                }
            }
            return null;
        }
    }
}
