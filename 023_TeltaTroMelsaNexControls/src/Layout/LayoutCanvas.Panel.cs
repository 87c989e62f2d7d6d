/*
 * Implements the canvas's own scrolling, bulk removal and selection of designer items, and
 * snapping of the selection to page guide lines. MeasureOverride keeps the scroll extent at least
 * one page in size and tells the owning ScrollViewer whenever the extent or viewport changes.
 * Every scroll command ends in SetHorizontalOffset or SetVerticalOffset, which also move
 * ScrollOwner. Adding an item subscribes the canvas to its PropertyChanged, and RemoveItem
 * unsubscribes it. Each SnapTo method pairs a setter with a position function and a SnapDirection,
 * and SnapToPage applies them to every selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout.Properties;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutCanvas: IScrollInfo, ILayoutCanvas
    {
        #region Scrolling

        /// <summary>
        /// Current scroll position, set only by SetHorizontalOffset and SetVerticalOffset.
        /// </summary>
        private Point _offset;
        /// <summary>
        /// Scroll step in pixels for one mouse wheel notch.
        /// </summary>
        private const int MouseWheelInc = 20;
        /// <summary>
        /// Scroll step in pixels for one scroll-button (line) command.
        /// </summary>
        private const int ScrollBtnInc = 10;
        /// <summary>
        /// Scrollable content size computed in MeasureOverride; never smaller than the page.
        /// </summary>
        private Size _extent = new Size(0, 0);
        /// <summary>
        /// Last measure constraint, reported to ScrollOwner as the visible size.
        /// </summary>
        private Size _viewport = new Size(0, 0);

        public ScrollViewer ScrollOwner { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double HorizontalOffset => _offset.X;
        public double VerticalOffset => _offset.Y;
        public double ExtentWidth => _extent.Width;
        public double ExtentHeight => _extent.Height;
        public double ViewportWidth => _viewport.Width;
        public double ViewportHeight => _viewport.Height;

        /// <summary>
        /// Reports to the ScrollViewer a content size that covers both the children and the whole
        /// page.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // The base measure gives the size the children need; the page size is then applied as
            // a lower bound.
            Size extent = base.MeasureOverride(constraint);

            // Example: children measuring 600 by 1200 on an 816 by 1056 page give an extent of 816
            // by 1200.
            extent.Width = Math.Max(extent.Width, PageWidth);
            extent.Height = Math.Max(extent.Height, PageHeight);

            bool invalidate = false;

            // The ScrollViewer is told to requery only when the extent or viewport actually
            // changed.
            if (extent != _extent)
            {
                _extent = extent;
                invalidate = true;
            }
            if (constraint != _viewport)
            {
                _viewport = constraint;
                invalidate = true;
            }
            if (invalidate)
            {
                ScrollOwner?.InvalidateScrollInfo();
            }

            // Returning the extent as the desired size lets the panel grow to hold items placed
            // past the page edge.
            return _extent;
        }

        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - ScrollBtnInc);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + ScrollBtnInc);
        }

        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ScrollBtnInc);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + ScrollBtnInc);
        }

        /// <summary>
        /// Page commands move by a full page dimension, not by the viewport size.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - PageHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + PageHeight);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - PageWidth);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + PageWidth);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - MouseWheelInc);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + MouseWheelInc);
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - MouseWheelInc);
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + MouseWheelInc);
        }

        /// <summary>
        /// Both axes follow the same rules, so a change here should be mirrored in
        /// SetVerticalOffset.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            // A negative offset, or content that already fits inside the viewport, snaps the
            // position back to 0.
            if (offset < 0 || ScrollOwner.ViewportWidth >= ScrollOwner.ExtentWidth)
            {
                offset = 0;
            }

            // The stored offset and the ScrollViewer position are updated together so
            // HorizontalOffset matches what is shown.
            _offset.X = offset;
            ScrollOwner.ScrollToHorizontalOffset(offset);
            ScrollOwner?.InvalidateScrollInfo();
        }

        public void SetVerticalOffset(double offset)
        {
            if (offset < 0 || ScrollOwner.ViewportHeight >= ScrollOwner.ExtentHeight)
            {
                offset = 0;
            }
            _offset.Y = offset;
            ScrollOwner.ScrollToVerticalOffset(offset);
            ScrollOwner?.InvalidateScrollInfo();
        }

        /// <summary>
        /// Scrolls the smallest distance needed to show the rectangle, with a 5 pixel border around
        /// it. Returns the inflated rectangle in canvas coordinates.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Empty targets, null visuals and the canvas itself need no scrolling.
            if (rectangle.IsEmpty || visual == null || visual == this)
            {
                return Rect.Empty;
            }

            var viewport = new Rect(ScrollOwner.HorizontalOffset, ScrollOwner.VerticalOffset, ScrollOwner.ViewportWidth, ScrollOwner.ViewportHeight);
            // Converts the target rectangle from the visual's coordinates into canvas coordinates,
            // so it can be compared with the viewport.
            rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);
            rectangle.Inflate(5, 5);

            // An axis is scrolled only when the target fits in the viewport on that axis. Example:
            // viewport at X 100, width 400. Target left 520, width 50 inflates to left 515, right
            // 575. Since 575 > 500, the offset becomes 575 - 400 = 175.
            if (rectangle.Width < viewport.Width)
            {
                if (rectangle.Left < viewport.Left)
                {
                    SetHorizontalOffset(rectangle.Left);
                }
                else if (rectangle.Right > viewport.Right)
                {
                    SetHorizontalOffset(rectangle.Right - viewport.Width);
                }
            }
            if (rectangle.Height < viewport.Height)
            {
                if (rectangle.Top < viewport.Top)
                {
                    SetVerticalOffset(rectangle.Top);
                }
                else if (rectangle.Bottom > viewport.Bottom)
                {
                    SetVerticalOffset(rectangle.Bottom - viewport.Height);
                }
            }
            return rectangle;
        }

        #endregion
        #region Remove Items

        public bool RemoveSelectedItems()
        {
            return RemoveAllItems(true);
        }

        public bool RemoveAllItems()
        {
            return RemoveAllItems(false);
        }

        /// <summary>
        /// Removes and destroys every DesignerItem child, or only the selected ones. Returns true
        /// if at least one item was removed.
        /// </summary>
        public bool RemoveAllItems(bool onlySelectedItems)
        {
            var returnvalue = false;
            var itemsToRemove = new List<DesignerItem>();
            // Removal is done in a second pass, so Children is not changed while it is being
            // iterated.
            for (int index = Children.Count - 1; index >= 0; index--)
            {
                var child = Children[index] as DesignerItem;
                if (child != null && (onlySelectedItems == false || child.IsSelected))
                {
                    itemsToRemove.Add(child);
                }
            }

            foreach (var item in itemsToRemove)
            {
                // Passing true makes RemoveItem both detach and destroy each item.
                RemoveItem(item, true);
                returnvalue = true;
            }

            return returnvalue;
        }

        /// <summary>
        /// Adds the item through the base class, then watches it for rotation changes in
        /// DesignerItemPropertyChanged.
        /// </summary>
        public override void AddDesignerItem(DesignerItem newItem, Point position, int itemIndex = -1, bool trySnapToGrid = true)
        {
            base.AddDesignerItem(newItem, position, itemIndex, trySnapToGrid);
            if (newItem != null)
            {
                newItem.PropertyChanged += DesignerItemPropertyChanged;
            }

            //Tell frame its hosting designeritem
            if (newItem?.Content == null ||
                !(newItem.Content is IFrame))
            {
                return;
            }

            ((IFrame)newItem.Content).HostingDesignerItem = newItem;
        }

        /// <summary>
        /// Unsubscribes first so that a removed item no longer raises FrameAngleChanged. Destroy
        /// runs only when dispose is true and the item is not null.
        /// </summary>
        public void RemoveItem(DesignerItem item, bool dispose)
        {
            if (item != null)
            {
                item.PropertyChanged -= DesignerItemPropertyChanged;
            }

            base.RemoveDesignerItem(item);

            if (dispose && item != null)
            {
                item.Destroy();
                item = null;
            }
        }

        #endregion
        #region Selection

        /// <summary>
        /// Adds every DesignerItem child to the selection; other child types are skipped.
        /// </summary>
        public void SelectAll()
        {
            foreach (var designerItem in Children.OfType<DesignerItem>())
            {
                AddDesignerItemToSelection(designerItem);
            }
        }

        #endregion
        #region Alignment

        /// <summary>
        /// Get the position of the line relative to canvas.
        /// </summary>
        /// <returns>Position</returns>
        public double FindAlignmentLineForPage(SnapDirection direction)
        {
            // Returns NaN for a direction not handled below. Example with PageWidth 800 and 20
            // pixel left and right margins: Right gives 780, and Center gives 20 + 760 / 2 = 400.
            var positionReferenceLine = double.NaN;
            switch (direction)
            {
                case SnapDirection.Left:
                    positionReferenceLine = PageMargin.Left;
                    break;

                case SnapDirection.Right:
                    positionReferenceLine = PageWidth - PageMargin.Right;
                    break;

                case SnapDirection.Top:
                    positionReferenceLine = PageMargin.Top;
                    break;

                case SnapDirection.Bottom:
                    positionReferenceLine = PageHeight - PageMargin.Bottom;
                    break;

                case SnapDirection.Center:
                    // Center and Middle are measured to the middle of the usable area inside the
                    // margins, not to the middle of the page.
                    positionReferenceLine = PageMargin.Left + (UsablePageWidth / 2);
                    break;

                case SnapDirection.Middle:
                    positionReferenceLine = PageMargin.Top + (UsablePageHeight / 2);
                    break;
            }

            return positionReferenceLine;
        }

        /// <summary>
        /// Horizontal snaps (Left, Right, Center) set the item's left coordinate, and vertical ones
        /// set its top. The Align function turns the guide line into the matching left or top
        /// value.
        /// </summary>
        public void SnapToLeftPageMargin()
        {
            SnapToPage(SetItemLeft, AlignLeftItemXPosition, SnapDirection.Left);
        }

        public void SnapToTopPageMargin()
        {
            SnapToPage(SetItemTop, AlignTopItemYPosition, SnapDirection.Top);
        }

        public void SnapToRightPageMargin()
        {
            SnapToPage(SetItemLeft, AlignRightItemXPosition, SnapDirection.Right);
        }

        public void SnapToBottomPageMargin()
        {
            SnapToPage(SetItemTop, AlignBottomItemYPosition, SnapDirection.Bottom);
        }

        public void SnapToPageCenter()
        {
            SnapToPage(SetItemLeft, AlignCenterItemXPosition, SnapDirection.Center);
        }

        public void SnapToPageMiddle()
        {
            SnapToPage(SetItemTop, AlignMiddleItemYPosition, SnapDirection.Middle);
        }

        private void SnapToPage(Action<DesignerItem, double> setItemDirectionFn, Func<DesignerItem, double, double> posFn, SnapDirection direction)
        {
            var positionReferenceLine = FindAlignmentLineForPage(direction);
            // Property-changing events for the whole selection are raised once, before any item
            // moves.
            RaisePropertyChangingEventsForSelection(DesignerCanvasPropertyChangingType.Frame, raiseCommittedEvents: true);
            foreach (ISelectable item in SelectedItems)
            {
                // Selected entries that do not resolve to a DesignerItem are skipped.
                var designerItem = FindDesignerItem((item as System.Windows.DependencyObject));
                if (designerItem != null)
                {
                    setItemDirectionFn(designerItem, posFn(designerItem, positionReferenceLine));
                }
            }
        }

        #endregion
    }
}
