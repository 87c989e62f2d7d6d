/*
 * Gives the layout designer its item-level operations: a frame is found by item number and page
 * index through GetPage and GetDesignerItem, and the work is then handed to the LayoutPage or to
 * the DesignerItem itself. Frame sizes come in and go out in inches and are turned into WPF pixels
 * with WpfHelper. The size setters check the value against the bounds from GetItemSizeMinMax
 * before applying it, and call NotifyLayoutCanvasChanged once a change is made. The legend members
 * first find the DesignerItem that hosts a given LegendControl, then read or change that item.
 * Failure shows up as a false result, a null, -1 or zeroed out values rather than as a thrown
 * exception.
 */
using System;
using System.Xml.Serialization;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Interop;
using System.Printing;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using System.Collections;
using System.Collections.Generic;


namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Designer View
    /// </summary>
    public partial class LayoutControl : UserControl, ILayoutView
    {
        #region IOtherLayoutFrames

        /// <summary>
        /// Reads the position through CurrentPage only. x and y are set to 0 beforehand so they
        /// hold a defined value when there is no current page.
        /// </summary>
        public bool GetDesignerItemPosition(DesignerItem designerItem, out double x, out double y)
        {
            x = 0.0;
            y = 0.0;
            bool bSuccess = false;
            if (this.CurrentPage != null)
            {
                bSuccess = this.CurrentPage.GetDesignerItemPosition(designerItem, out x, out y);
            }
            return bSuccess;
        }

        /// <summary>
        /// The item is looked up on the page at layoutPageIndex, but GetDesignerItemPosition then
        /// reads its position through CurrentPage rather than through that page.
        /// </summary>
        public bool GetItemPosition(int itemNum, int layoutPageIndex, out double x, out double y)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            bool bSuccess = GetDesignerItemPosition(designerItem, out x, out y);
            return bSuccess;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so when there is no page at layoutPageIndex,
        /// page.SetItemPosition is never called and false is returned. A null designerItem is still
        /// handed on to the page.
        /// </summary>
        public bool SetItemPosition(int itemNum, int layoutPageIndex, double x, double y)
        {
            LayoutPage page = this.GetPage(layoutPageIndex);
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);
            return (page != null) && (page.SetItemPosition(designerItem, x, y));
        }

        /// <summary>
        /// Overload for callers that already hold the DesignerItem, so the lookup by item number is
        /// skipped.
        /// </summary>
        public bool SetItemPosition(DesignerItem designerItem, int layoutPageIndex, double x, double y)
        {
            LayoutPage page = this.GetPage(layoutPageIndex);
            return (page != null) && (page.SetItemPosition(designerItem, x, y));
        }

        /// <summary>
        /// Moves the item relative to where it is by reading its position and writing back the sum.
        /// If the read fails, nothing moves. Example: an item at (1.0, 2.0) with offsets 0.5 and
        /// -0.25 ends at (1.5, 1.75).
        /// </summary>
        public void OffsetItem(int itemId, int layoutPageIndex, double xoffset, double yoffset)
        {
            double x, y;

            if (GetItemPosition(itemId, layoutPageIndex, out x, out y))
            {
                SetItemPosition(itemId, layoutPageIndex, x + xoffset, y + yoffset);
            }
        }

        /// <summary>
        /// Item numbers are counted back from the last item on the page. With 5 items and
        /// lastNItems = 2, items 4 and then 3 are offset. The item count is read again on each pass
        /// of the loop.
        /// </summary>
        public void OffsetLastNItems(int lastNItems, int layoutPageIndex, double xoffset, double yoffset)
        {
            for (int i = 0; i < lastNItems; i++)
            {
                OffsetItem((GetNumItemsOnPage(layoutPageIndex) - 1) - i, layoutPageIndex, xoffset, yoffset);
            }
        }

        public bool GetItemSizeMinMax(int itemNum, int layoutPageIndex, out double minWidth, out double minHeight,
            out double maxWidth, out double maxHeight)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetItemSizeMinMax(designerItem, out minWidth, out minHeight, out maxWidth, out maxHeight);
        }

        public bool GetItemSizeMinMax(DesignerItem designerItem, out double minWidth, out double minHeight,
            out double maxWidth, out double maxHeight)
        {
            bool bSuccess = false;
            maxWidth = maxHeight = minWidth = minHeight = 0.0;
            if (designerItem != null)
            {
                bool gotMinDimensions = false;

                // If item has an associated custom shape frame control, get it's min width and height
                ShapeFrameControl sfCtl = designerItem.Content as ShapeFrameControl;
                if (sfCtl != null)
                {
                    gotMinDimensions = sfCtl.GetMinDimensions(out minWidth, out minHeight);
                }

                // If no custom min width/height was explicitly set, use the designerItem min values
                if (gotMinDimensions == false)
                {
                    // Negative minimums are clamped, so a MinWidth of -1 is reported as 0.
                    minWidth = (designerItem.MinWidth < 0.0) ? 0.0 : designerItem.MinWidth;
                    minHeight = (designerItem.MinHeight < 0.0) ? 0.0 : designerItem.MinHeight;
                }

                // The minimums are in WPF pixels here and are turned into inches so they can be
                // compared with the inch values that the size setters receive.
                minWidth = LayoutFrameProperties.ToDoubleN3(WpfHelper.WpfPixelsToInches(minWidth));
                minHeight = LayoutFrameProperties.ToDoubleN3(WpfHelper.WpfPixelsToInches(minHeight));

                // Width and height share the same controller limit, so an item's maximum size is
                // square.
                maxWidth = LayoutFrameProperties.ToDoubleN3(Controller.GetMaxSizeOfEmbeddedWindow());
                maxHeight = LayoutFrameProperties.ToDoubleN3(Controller.GetMaxSizeOfEmbeddedWindow());
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Both outs are zeroed first because the short-circuit skips the item's own call when
        /// designerItem is null.
        /// </summary>
        public bool GetDesignerItemSize(DesignerItem designerItem, out double width, out double height)
        {
            width = 0.0;
            height = 0.0;
            return (designerItem != null) && (designerItem.GetDesignerItemSize(out width, out height));
        }

        public bool GetItemSize(int itemNum, int layoutPageIndex, out double width, out double height)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetDesignerItemSize(designerItem, out width, out height);
        }

        public bool SetItemSize(int itemNum, int layoutPageIndex, double width, double height)
        {
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);
            return SetDesignerItemSize(designerItem, width, height);
        }

        public bool SetItemWidth(int itemNum, int layoutPageIndex, double width)
        {
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);
            return SetDesignerItemWidth(designerItem, width);
        }

        public bool SetItemHeight(int itemNum, int layoutPageIndex, double height)
        {
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);
            return SetDesignerItemHeight(designerItem, height);
        }

        /// <summary>
        /// Only the case where both values are zero or less is rejected. When just one is zero, it
        /// goes on to the width or height setter, which fails it against the minimum. Width is
        /// applied before height: if the width is accepted and the height is rejected, the new
        /// width stays in place and false is returned.
        /// </summary>
        private bool SetDesignerItemSize(DesignerItem designerItem, double width, double height)
        {
            if (WpfHelper.DoublesLtEq(width, 0.0) && WpfHelper.DoublesLtEq(height, 0.0))
            {
                // Width and Height of 0,0 signals frame is autosized.  Disallow this from being set after creation.
                return false;
            }
            else
            {
                return (SetDesignerItemWidth(designerItem, width) && SetDesignerItemHeight(designerItem, height));
            }
        }

        /// <summary>
        /// The width, in inches, is accepted only inside the inclusive [min, max] range, compared
        /// with WpfHelper's double helpers. A value outside that range, or a null item, leaves the
        /// item untouched and returns false.
        /// </summary>
        private bool SetDesignerItemWidth(DesignerItem designerItem, double width)
        {
            bool success = false;
            if (designerItem != null)
            {
                double minWidth, minHeight, maxWidth, maxHeight;
                GetItemSizeMinMax(designerItem, out minWidth, out minHeight, out maxWidth, out maxHeight);
                if (WpfHelper.DoublesGtEq(width, minWidth) && WpfHelper.DoublesLtEq(width, maxWidth))
                {
                    // SaveCurrentSize runs before Width is assigned, so what it stores is the size
                    // the item had before this change.
                    designerItem.SaveCurrentSize();
                    double wpfWidth = WpfHelper.InchesToWpfPixels(width);

                    designerItem.Width = wpfWidth;
                    (designerItem.Content as IFrame)?.Resize(wpfWidth, designerItem.Height);
                    NotifyLayoutCanvasChanged();
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Mirrors SetDesignerItemWidth for the height, with the same inclusive range check,
        /// save-before-change order and notification.
        /// </summary>
        private bool SetDesignerItemHeight(DesignerItem designerItem, double height)
        {
            bool success = false;
            if (designerItem != null)
            {
                double minWidth, minHeight, maxWidth, maxHeight;
                GetItemSizeMinMax(designerItem, out minWidth, out minHeight, out maxWidth, out maxHeight);

                if (WpfHelper.DoublesGtEq(height, minHeight) && WpfHelper.DoublesLtEq(height, maxHeight))
                {
                    designerItem.SaveCurrentSize();
                    double wpfHeight = WpfHelper.InchesToWpfPixels(height);

                    designerItem.Height = wpfHeight;
                    (designerItem.Content as IFrame)?.Resize(designerItem.Width, wpfHeight);
                    NotifyLayoutCanvasChanged();
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Copies the hosted UserControl's Width and Height onto its DesignerItem after a layout
        /// pass. If the content's Width or Height is NaN (WPF Auto), the item takes on NaN too.
        /// Nothing happens when the item is missing or its content is not a UserControl.
        /// </summary>
        public void ResizeItem(int itemNum, int layoutPageIndex)
        {
            DesignerItem designerItem = this.GetDesignerItem(itemNum,layoutPageIndex);
            UserControl content = designerItem?.Content as UserControl;
            if (content != null)
            {
                content.UpdateLayout();
                designerItem.Width = content.Width;
                designerItem.Height = content.Height;
                designerItem.UpdateLayout();
            }
        }

        /// <summary>
        /// An item counts as auto-sized only when both Width and Height are NaN. An item that is
        /// not found is also reported as auto-sized, since the result starts as true.
        /// </summary>
        public bool ItemIsAutoSized(int itemNum, int layoutPageIndex)
        {
            bool isAutoSized = true;
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);
            if (designerItem != null)
            {
                isAutoSized = double.IsNaN(designerItem.Width) && double.IsNaN(designerItem.Height);
            }
            return isAutoSized;
        }

        /// <summary>
        /// Gives an empty string when there is no page at layoutPageIndex.
        /// </summary>
        public string GetItemFrameName(int itemNum, int layoutPageIndex)
        {
            string name = "";
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                name = page.GetItemFrameName(itemNum);
            }
            return name;
        }

        public bool SetItemFrameName(int itemNum, int layoutPageIndex, string name)
        {
            bool bSuccess = false;
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                bSuccess = page.SetItemFrameName(itemNum, name);
            }
            return bSuccess;
        }

        /// <summary>
        /// Gives 0.0 when there is no page, which cannot be told apart from a real angle of zero.
        /// </summary>
        public double GetItemFrameAngle(int itemNum, int layoutPageIndex)
        {
            double angle = 0.0;
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                angle = page.GetItemFrameAngle(itemNum);
            }
            return angle;
        }

        public bool SetItemFrameAngle(int itemNum, int layoutPageIndex, double angle)
        {
            bool bSuccess = false;
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                bSuccess = page.SetItemFrameAngle(itemNum, angle);
            }
            return bSuccess;
        }

        /// <summary>
        /// Gives -1 when there is no page at layoutPageIndex.
        /// </summary>
        public int GetItemNum(IFrame iFrame, int layoutPageIndex)
        {
            int itemNum = -1;
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                itemNum = page.GetItemNum(iFrame);
            }
            return itemNum;
        }

        /// <summary>
        /// Searches every page through LayoutPages and reports, through layoutPageIndex, the page
        /// where the frame was found.
        /// </summary>
        public int GetItemNumAndPageIndex(IFrame iFrame, out int layoutPageIndex)
        {
            return LayoutPages.GetItemNumAndPageIndex(iFrame, out layoutPageIndex);
        }

        /// <summary>
        /// The null-conditional gives null when there is no page at layoutPageIndex.
        /// </summary>
        public double? GetItemAspectRatio(int itemNum, int layoutPageIndex)
        {
            return GetPage(layoutPageIndex)?.GetItemAspectRatio(itemNum);
        }
        #endregion

        #region IOtherLayoutFrameProperties

        /// <summary>
        /// When there is no page, visibleRect is set to an all-zero Rect and false is returned.
        /// </summary>
        public bool GetItemVisibleRect(int itemNum, int layoutPageIndex, out System.Windows.Rect visibleRect)
        {
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                return page.GetItemVisibleRect(itemNum, out visibleRect);
            }
            else
            {
                visibleRect = new Rect(0,0,0,0);
                return false;
            }
        }
        public bool GetItemProperties(int itemNum, int layoutPageIndex, out LayoutFrameProperties layoutFrameProperties)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetItemProperties(designerItem, out layoutFrameProperties);
        }

        /// <summary>
        /// Builds a snapshot of a frame. Style values come from the ShapeFrameControl when there is
        /// one, and otherwise from the item's brushes and border pen width. Rotation, workspace
        /// version, position, centre, size, size bounds, canvas limits, name and z-index then apply
        /// to every item. The results of the position, centre and size reads are not checked, so a
        /// read that fails leaves zeros in the snapshot. Any exception returns false with the
        /// partly filled object in the out parameter.
        /// </summary>
        public bool GetItemProperties(DesignerItem designerItem, out LayoutFrameProperties layoutFrameProperties)
        {
            layoutFrameProperties = new LayoutFrameProperties(CurrentPage.MinCoordInches);

            double minWidth = 0.0;
            double maxWidth = 0.0;
            double minHeight = 0.0;
            double maxHeight = 0.0;

            try
            {
                if (designerItem == null)
                {
                    return false;
                }

                // Populate layoutFrameProperties from designerItem

                if (designerItem.Content is ShapeFrameControl control)
                {
                    control.SetupStyleProperties(layoutFrameProperties);
                }
                else
                {
                    layoutFrameProperties.BorderColor = designerItem.BorderBrush;
                    layoutFrameProperties.BackgroundColor = designerItem.Background;
                    layoutFrameProperties.ForegroundColor = designerItem.Foreground;
                    short borderPenWidth;
                    GetBorderPenWidth(designerItem, out borderPenWidth);
                    layoutFrameProperties.BorderPenWidth = borderPenWidth;
                }

                // Populate parameters that are common to all items
                layoutFrameProperties.RotationAngle = designerItem.RotationAngle;
                SetWorkspaceVersion(designerItem, layoutFrameProperties);

                double x, y, centerX, centerY, width, height;
                GetDesignerItemPosition(designerItem, out x, out y);
                layoutFrameProperties.X1 = x;
                layoutFrameProperties.Y1 = y;

                GetDesignerItemCenterPosition(designerItem, out centerX, out centerY);
                layoutFrameProperties.CenterX = centerX;
                layoutFrameProperties.CenterY = centerY;

                GetDesignerItemSize(designerItem, out width, out height);
                layoutFrameProperties.Width = width;
                layoutFrameProperties.Height = height;

                // Always true at this point because designerItem has already been checked against
                // null.
                if (GetItemSizeMinMax(designerItem, out minWidth, out minHeight, out maxWidth, out maxHeight))
                {
                    layoutFrameProperties.MinimumWidth = minWidth;
                    layoutFrameProperties.MinimumHeight = minHeight;
                    layoutFrameProperties.MaximumWidth = maxWidth;
                    layoutFrameProperties.MaximumHeight = maxHeight;
                }

                // Both canvas limits use the one controller value, turned from WPF pixels into
                // inches.
                layoutFrameProperties.MaxCanvasXCoord =
                    WpfHelper.WpfPixelsToInches(Controller.GetMaxPositionOfEmbeddedWindow());
                layoutFrameProperties.MaxCanvasYCoord =
                    WpfHelper.WpfPixelsToInches(Controller.GetMaxPositionOfEmbeddedWindow());
                layoutFrameProperties.Name = designerItem.ItemName;

                // Only IFrame content has a z-index to report. Other content keeps the default
                // from the constructor.
                if (designerItem.Content is IFrame iframe)
                {
                    layoutFrameProperties.ZIndex = GetFrameZIndex(iframe);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up the item by number, then uses the DesignerItem overload below.
        /// </summary>
        public bool GetItemSymbolProperties(int itemNum, int layoutPageIndex, out SymbolProperties symbolProperties)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetItemSymbolProperties(designerItem, out symbolProperties);
        }

        /// <summary>
        /// True with a null symbolProperties means the item exists but is not a symbol frame.
        /// Callers must check for null even on success. False comes only from a null item or an
        /// exception.
        /// </summary>
        public bool GetItemSymbolProperties(DesignerItem designerItem, out SymbolProperties symbolProperties)
        {
            symbolProperties = null;
            try
            {
                if (designerItem == null)
                {
                    return false;
                }
                // Get the Symbol properties
                ISymbolFrameControl symbolFrame = designerItem.Content as ISymbolFrameControl;
                if (symbolFrame == null)
                {
                    // Not a symbol frame control so we're done
                    return true;
                }
                symbolProperties = symbolFrame.Properties;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public IFontProperties GetItemFontProperties(int itemNum, int layoutPageIndex)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetItemFontProperties(designerItem);
        }

        /// <summary>
        /// Gives null unless the item hosts an EmptyFrameControl.
        /// </summary>
        public IFontProperties GetItemFontProperties(DesignerItem designerItem)
        {
            return (designerItem?.Content as EmptyFrameControl)?.LabelFont;
        }

        /// <summary>
        /// Lets an IFrame write its workspace version into the properties. Any other content leaves
        /// them unchanged.
        /// </summary>
        private static void SetWorkspaceVersion(DesignerItem designerItem, LayoutFrameProperties layoutFrameProperties)
        {
            (designerItem?.Content as IFrame)?.UpdateWorkspaceVersion(layoutFrameProperties);
        }

        /// <summary>
        /// Looks up the item by number, then uses the DesignerItem overload below.
        /// </summary>
        public bool SetItemProperties(int itemNum, int layoutPageIndex, LayoutFrameProperties layoutFrameProperties,
            bool addToUndoRedoStack)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return SetItemProperties(designerItem, layoutFrameProperties, addToUndoRedoStack);
        }

        /// <summary>
        /// The result is true only when a style, size or position change was applied. Rotation,
        /// name and z-index are always assigned, but changing only those does not set either flag,
        /// so the method returns false and sends no canvas notification.
        /// </summary>
        public bool SetItemProperties(DesignerItem designerItem, LayoutFrameProperties layoutFrameProperties, bool addToUndoRedoStack)
        {
            if (CurrentPage == null || layoutFrameProperties == null || designerItem == null)
            {
                return false;
            }

            bool bShouldUpdateLayout = false;
            LayoutFrameProperties currentProperties;
            // The snapshot has to be taken before anything is changed: the differences below are
            // measured against it, and the undo entry stores it as the prior state.
            GetItemProperties(designerItem, out currentProperties);

            if (addToUndoRedoStack)
            {
                AddFramePropertiesActionToUndoRedoStack(designerItem, DesignerCanvasPropertyChangingType.ItemFrameProperties, currentProperties, null);
            }

            if (designerItem.Content is ShapeFrameControl)
            {
                ShapeFrameControl control = designerItem.Content as ShapeFrameControl;
                bShouldUpdateLayout = control.SetShapeStyle(layoutFrameProperties, currentProperties);
            }
            else
            {
                // Brushes are compared with SolidColorBrushEquals, so equal colours held in
                // separate brush objects do not count as a change.
                if (!WpfHelper.SolidColorBrushEquals(layoutFrameProperties.BorderColor, currentProperties.BorderColor))
                {
                    designerItem.BorderBrush = layoutFrameProperties.BorderColor;
                    bShouldUpdateLayout = true;
                }

                // Pen widths are short values and can be compared directly.
                if (layoutFrameProperties.BorderPenWidth != currentProperties.BorderPenWidth)
                {
                    SetItemBorderThickness(designerItem, layoutFrameProperties.BorderPenWidth);
                    bShouldUpdateLayout = true;
                }

                if (! WpfHelper.SolidColorBrushEquals(layoutFrameProperties.BackgroundColor, currentProperties.BackgroundColor))
                {
                    designerItem.Background = layoutFrameProperties.BackgroundColor;
                    bShouldUpdateLayout = true;
                }

                if (! WpfHelper.SolidColorBrushEquals(layoutFrameProperties.ForegroundColor, currentProperties.ForegroundColor))
                {
                    designerItem.Foreground = layoutFrameProperties.ForegroundColor;
                    bShouldUpdateLayout = true;
                }
            }

            designerItem.RotationAngle = layoutFrameProperties.RotationAngle;

            designerItem.ItemName = layoutFrameProperties.Name;

            if (designerItem.Content is IFrame frame)
            {
                MoveFrameToZIndex(frame, layoutFrameProperties.ZIndex);
            }

            bool bResizeChanged = false;
            // Resizing is tried when either dimension differs, and both values are passed on. If
            // SetDesignerItemSize rejects them (for example 0 by 0, or outside the bounds),
            // bResizeChanged stays false.
            if (! WpfHelper.DoublesEqual(currentProperties.Width, layoutFrameProperties.Width) ||
                ! WpfHelper.DoublesEqual(currentProperties.Height, layoutFrameProperties.Height))
            {
                bResizeChanged = SetDesignerItemSize(designerItem, layoutFrameProperties.Width, layoutFrameProperties.Height);
            }

            // Position is compared on X1/Y1 and is applied through CurrentPage.
            bool bPositionChanged = false;
            if (! WpfHelper.DoublesEqual(currentProperties.X1, layoutFrameProperties.X1) ||
                ! WpfHelper.DoublesEqual(currentProperties.Y1, layoutFrameProperties.Y1))
            {
                bPositionChanged = CurrentPage.SetItemPosition(designerItem, layoutFrameProperties.X1, layoutFrameProperties.Y1);
            }

            bool bResizeOrPositionChanged = bResizeChanged || bPositionChanged;
            if (bResizeOrPositionChanged)
            {
                // Forces a layout pass so that later reads of the geometry see the new size and
                // position.
                designerItem.UpdateLayout();
            }

            if (bShouldUpdateLayout || bResizeOrPositionChanged)
            {
                NotifyLayoutCanvasChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives IntPtr.Zero unless the content is an IActivatableFrame.
        /// </summary>
        public IntPtr GetItemWin(int itemNum, int layoutPageIndex)
        {
            IntPtr win = IntPtr.Zero;
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);

            if (designerItem?.Content is IActivatableFrame frame)
            {
                win = frame.FrameWin;
            }

            return win;
        }

        public object GetItemContent(int itemNum, int layoutPageIndex)
        {
            object content = null;
            DesignerItem designerItem = this.GetDesignerItem(itemNum, layoutPageIndex);

            if (designerItem != null)
            {
              content = designerItem.Content;
            }
            return content;
        }

        /// <summary>
        /// Gives null when the item is missing, is not an IFrame, or its properties cannot be read.
        /// Any exception, including one from GetMbString, also gives null.
        /// </summary>
        public string GetItemMbString(int itemNum, int layoutPageIndex)
        {
            string mbString = null;

            try
            {
                DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);

                if (designerItem?.Content is IFrame frame &&
                    GetItemProperties(designerItem, out LayoutFrameProperties layoutFrameProperties) &&
                    layoutFrameProperties != null)
                {
                    mbString = frame.GetMbString(layoutFrameProperties);
                }
            }
            catch (System.Exception)
            {
                mbString = null;
            }

            return mbString;
        }

        /// <summary>
        /// The out flag stays false when there is no page, and false is returned.
        /// </summary>
        public bool GetItemIsActivated(int itemNum, int layoutPageIndex, out bool bIsActivated)
        {
            bIsActivated = false;
            LayoutPage page = this.GetPage(layoutPageIndex);
            return (page != null) && (page.GetItemIsActivated(itemNum, out bIsActivated));
        }

        /// <summary>
        /// Same pattern as GetItemIsActivated, applied to the selection state.
        /// </summary>
        public bool GetItemIsSelected(int itemNum, int layoutPageIndex, out bool bIsSelected)
        {
            bIsSelected = false;
            LayoutPage page = this.GetPage(layoutPageIndex);
            return (page != null) && (page.GetItemIsSelected(itemNum, out bIsSelected));
        }

        /// <summary>
        /// Same pattern again for emptiness: isEmpty stays false and the result is false when there
        /// is no page.
        /// </summary>
        public bool GetItemIsEmpty(int itemNum, int layoutPageIndex, out bool isEmpty)
        {
            isEmpty = false;
            LayoutPage page = this.GetPage(layoutPageIndex);
            return (page != null) && (page.GetItemIsEmpty(itemNum, out isEmpty));
        }

        /// <summary>
        /// Sets an empty Rect and returns false when there is no page at layoutPageIndex.
        /// </summary>
        public bool GetItemMbr(int itemNum, int layoutPageIndex, out System.Windows.Rect itemMbr)
        {
            LayoutPage page = this.GetPage(layoutPageIndex);
            if (page != null)
            {
                return (page.GetItemMbr(itemNum, out itemMbr));
            }
            else
            {
                itemMbr = new Rect();
                return false;
            }
        }

        #endregion

        #region ILegendDesignerView Members

        /// <summary>
        /// Explicit implementation with its own auto-property storage. It is separate from the
        /// Controller member that GetItemSizeMinMax and GetItemProperties use.
        /// </summary>
        ILegendDesignerController ILegendDesignerView.Controller
        {
            get; set;
        }

        /// <summary>
        /// A change to legend content is reported through the general frame-content notification.
        /// </summary>
        public void NotifyLegendContentChanged()
        {
            NotifyFrameContentChanged();
        }

        public void GetDpiScaleFactors(out double dpiDx, out double dpiDy)
        {
            WpfHelper.GetDpiScaleFactors(this, out dpiDx, out dpiDy);
        }

        /// <summary>
        /// Uses the default look: no brushes, zero border width, DefaultZindex, an empty frame name
        /// and frameIndex -1.
        /// </summary>
        public bool AddLegend(LegendControl legendControl, double x, double y)
        {
            return AddLegend(legendControl,  x, y, null, null, null, 0.0, DefaultZindex, "", -1);
        }

        /// <summary>
        /// Fails when there is no current page or when the page refuses the legend. The legend is
        /// always added to CurrentPage.
        /// </summary>
        public bool AddLegend(LegendControl legendControl, double x, double y,
             System.Windows.Media.Brush background, System.Windows.Media.Brush foreground, System.Windows.Media.Brush border,
             double borderWidth, int zIndex, string frameName, int frameIndex)
        {
            if (CurrentPage == null)
            {
                return false;
            }

            if (! CurrentPage.AddLegend(legendControl, x, y, background, foreground, border,
                                        borderWidth, zIndex, frameName, frameIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places the styled legend at the origin (0, 0).
        /// </summary>
        public bool AddLegend(LegendControl legend, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex)
        {
            return AddLegend(legend, 0, 0, background, foreground, border, borderWidth, zIndex, frameName, frameIndex);
        }

        /// <summary>
        /// Places the legend at the origin with the same defaults as the positioned overload.
        /// </summary>
        public bool AddLegend(LegendControl legend)
        {
            return AddLegend(legend, 0, 0, null, null, null, 0.0, DefaultZindex, "", -1);
        }


        /// <summary>
        /// Passes the given legends to the current page for arranging. Does nothing when there is
        /// no page.
        /// </summary>
        public void AutoArrange(bool bVerticalLayout, IEnumerable <LegendControl> legends, double x, double y)
        {
            if (CurrentPage != null)
            {
                CurrentPage.DoAutoArrange(bVerticalLayout, legends, x, y);
            }
        }

        public void AutoArrange(bool bVerticalLayout)
        {

        }

        public void AutoArrange(bool bVerticalLayout, int startIndex)
        {

        }
        /// <summary>
        /// The legend is looked up across all pages, and the item is removed from whichever page
        /// holds it. A null page or null item ends the call quietly.
        /// </summary>
        public void RemoveLegend(LegendControl legendControl)
        {
            try
            {
                LayoutCanvas page;
                DesignerItem designerItem = LayoutPages.GetDesignerItemForLegendControl(legendControl, out page);

                if (page == null)
                {
                    return;
                }

                if (designerItem != null)
                {
                    page.RemoveItem(designerItem, true);
                    NotifyLayoutCanvasChanged();
                }
            }
            catch (System.ApplicationException)
            {
                // Legend control is not part of the current page designer item.
            }
        }

        /// <summary>
        /// Acts only when the found item really hosts this legend. Hidden, unlike Collapsed, keeps
        /// the item's layout space in WPF. A hidden item is also taken out of the selection.
        /// Nothing is changed or notified when the visibility is already as requested.
        /// </summary>
        public void SetLegendVisibility(LegendControl legendControl, bool bVisible)
        {
            LayoutCanvas page;
            DesignerItem designerItem = LayoutPages.GetDesignerItemForLegendControl(legendControl, out page);

            if (page == null)
            {
                return;
            }

            if (designerItem != null && object.Equals(designerItem.Content, legendControl))
            {
                Visibility visibility = bVisible ? Visibility.Visible : Visibility.Hidden;
                if (visibility != designerItem.Visibility)
                {
                    designerItem.Visibility = visibility;
                    if (!bVisible)
                    {
                        page.RemoveDesignerItemFromSelection(designerItem);
                    }
                    NotifyLayoutCanvasChanged();
                }
            }
        }

        public bool IsLegendFrameSelected(LegendControl legendControl)
        {
            // False when there is no current page.
            return CurrentPage != null && CurrentPage.IsLegendFrameSelected(legendControl);
        }

        public void FrameProperties()
        {
        }

        public void ModifyTheme()
        {
            // Calls the thematic handler with a null argument.
            ModifyThematic(null);
        }

        public void QuickRefresh()
        {
            // Calls the refresh handler with a null argument.
            OnQuickRefresh(null);
        }

        /// <summary>
        /// The caller's x and y are scaled by GetWpfDeviceIndPixel before being given to the page.
        /// The factor applies to both axes alike.
        /// </summary>
        public bool SetLegendPosition(LegendControl legend, double x, double y)
        {
            System.Windows.Point newPoint = new System.Windows.Point(x * WpfHelper.GetWpfDeviceIndPixel, y * WpfHelper.GetWpfDeviceIndPixel);
            LayoutCanvas page;
            DesignerItem designerItem = LayoutPages.GetDesignerItemForLegendControl(legend, out page);

            if (page == null)
            {
                return false;
            }

            if (designerItem != null)
            {
                page.SetItemPosition(designerItem, newPoint.X, newPoint.Y, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The values passed in through ref are overwritten by the page's out call. They are scaled
        /// by DeviceIndependentPixelValue only when the item is found.
        /// </summary>
        public bool GetLegendPosition(LegendControl legend, ref double x, ref double y)
        {
            LayoutCanvas page;
            DesignerItem designerItem = LayoutPages.GetDesignerItemForLegendControl(legend, out page);

            if (page == null)
            {
                return false;
            }

            if (designerItem != null)
            {
                page.GetItemPosition(designerItem, out x, out y);
                x = x * WpfHelper.DeviceIndependentPixelValue;
                y = y * WpfHelper.DeviceIndependentPixelValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An auto-sized item has a NaN Height, so its rendered ActualHeight is used instead. The
        /// result is scaled by DeviceIndependentPixelValue, and 0.0 means the legend was not found.
        /// </summary>
        public double GetLegendHeight(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                double height = designerItem.Height;
                if (double.IsNaN(height))
                {
                    height = designerItem.ActualHeight;
                }
                return height * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0.0;
        }

        /// <summary>
        /// Same as GetLegendHeight for the width: NaN falls back to ActualWidth, and 0.0 means not
        /// found.
        /// </summary>
        public double GetLegendWidth(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                double width = designerItem.Width;
                if (double.IsNaN(width))
                {
                    width = designerItem.ActualWidth;
                }
                return width * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0.0;
        }

        /// <summary>
        /// Gives -1 when the legend has no item or its content is not an IFrame.
        /// </summary>
        public int GetLegendZPriority(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                IFrame iFrame = designerItem.Content as IFrame;
                if (iFrame != null)
                {
                    return GetFrameZPriority(iFrame);
                }
            }
            return -1;
        }

        /// <summary>
        /// The page index is thrown away, so only the item number on its page is returned.
        /// </summary>
        public int GetLegendItemNum(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                int pageIndex;
                return GetItemNumAndPageIndex(designerItem.Content as IFrame, out pageIndex);
            }
            return -1;
        }

        /// <summary>
        /// Gives an empty string when the legend is not found.
        /// </summary>
        public string GetLegendFrameName(LegendControl legend)
        {
            string name = "";
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                name = designerItem.ItemName;
            }
            return name;
        }

        /// <summary>
        /// Gives null when the legend's item is not found.
        /// </summary>
        public System.Windows.Media.SolidColorBrush GetLegendBackgroundBrush(LegendControl legend)
        {
            SolidColorBrush brush = null;
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                designerItem.GetBackgroundBrush(out brush);
            }
            return brush;
        }

        public System.Windows.Media.SolidColorBrush GetLegendForegroundBrush(LegendControl legend)
        {
            SolidColorBrush brush = null;
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                designerItem.GetForegroundBrush(out brush);
            }
            return brush;
        }

        public System.Windows.Media.SolidColorBrush GetLegendBorderBrush(LegendControl legend)
        {
            SolidColorBrush brush = null;
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                designerItem.GetBorderBrush(out brush);
            }
            return brush;
        }

        /// <summary>
        /// Gives 0 when the legend's item is not found.
        /// </summary>
        public short GetLegendBorderPenWidth(LegendControl legend)
        {
            short width = 0;
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                GetBorderPenWidth(designerItem, out width);
            }
            return width;
        }
    }
    #endregion

}
