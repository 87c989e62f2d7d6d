/*
 * Partial class of a WPF UserControl that finds, selects, adds and removes DesignerItems on layout
 * pages and reads their pens and brushes. Most calls name an item by its index and a page index.
 * GetDesignerItem turns these into an item by checking the id, then the page's LayoutCanvas, then
 * the range of the canvas children. Selection queries go through CurrentPage. Removal tells the
 * Controller about each frame and drops its activation subscriptions. It groups undoable deletions
 * into one undo action and removes items from the highest index down. The brush and pen getters
 * all use one pattern: look up the item, return false when it is missing, and otherwise ask the
 * item itself or its shape content.
 */
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;
using TeltaTro.MelsaNex.UndoRedo;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Color = System.Windows.Media.Color;
using FontWeights = System.Windows.FontWeights;
using Image = System.Windows.Controls.Image;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl : UserControl, ILayoutView, IFrameMovement, INotifyPropertyChanged, ILegendDesignerView, ILayoutCommand, IDisposable, IDesignerControl
    {
        #region Fields
        /// <summary>
        /// -1 is also the default itemIndex of AddItem, where it means append at the end.
        /// </summary>
        public const int ItemIdNotExist = -1;
        public const int DefaultZindex = int.MaxValue;
        /// <summary>
        /// The minimum level to which the view can be automatically zoomed out to fit content being thrown in front of it.
        /// </summary>
        public const double MinimumScale = 0.05;

        /// <summary>
        /// The maximum level to which the view can be automatically zoomed to fit content being thrown in front of it.
        /// </summary>
        public const double MaximumScale = 4;

        //Commands        
        private RelayCommand _addLegendsCommand;
        private RelayCommand _refreshLegendsCommand;
        private RelayCommand _legendFrameProperties;
        private RelayCommand _modifyThematicCommand;
        private RelayCommand _quickRefreshCommand;

        //UI

        private bool _bDisableGui;
        private bool _bSubscribed;

        /// <summary>
        /// The tool these "previous" fields start from is the Select tool, not an unset value.
        /// </summary>
        private DesignerCanvas.Tool _previousTool = DesignerCanvas.Tool.Select;
        private Cursor _previousCursor;
        private bool _previousDrawModeOn;
        private bool _previousSymbolMode;
        private ShapeDrawOptions _previousShapeDrawOptions;
        private bool _previousAddingNewEmptyFrame;

        /// <summary>
        /// Readonly, so it can be assigned only where it is declared or in a constructor.
        /// </summary>
        private readonly PrioritizedVisibilityController _visCtrl;

        private bool _disposed;
        private LineSpacing? _textLineSpacing;
        private TextAlignment? _textAlignment;
        private DesignerCanvas.Tool _selectedTool;
        private ILayoutController _controller;
        private DesignerItem _contextMenuTarget;
        private bool _contextMenuTargetIsActive;
        private RelayCommand _toggleActiveStateCommand;
        private bool _contextMenuTargetIsMap;
        private RelayCommand _addShapeCommand;
        private const int LayoutDesignerNewMapMenuId = 2901;
        private RelayCommand _addMapFrameCommand;
        private const int LayoutDesignerNewBrowserMenuId = 2902;
        private RelayCommand _addBrowserFrameCommand;
        private DesignerItem _designerItemInEditMode;
        private const string MiWindowWorkspace = "TeltaTro Window Workspace";
        private const string MiWindowWorkspaceU = "TeltaTro Window Workspace Unicode";
        private const int FileSaveWindowAsMenuId = 609;
        private const int FilePrintToPdfMenuId = 127;
        private bool _contextMenuTargetIsSupportSendToBack;
        private RelayCommand _sendToBackCommand;
        private RelayCommand _bringToFrontCommand;
        private bool _contextMenuTargetIsSupportBringToFront;
        private bool _contextMenuTargetIsText;
        private RelayCommand _textStyleCommand;
        private RelayCommand _framePropertiesCommand;
        private RelayCommand _lineSpacingCommand;
        private RelayCommand _textJustifyCommand;
        private RelayCommand _snapToTopCommand;
        private RelayCommand _snapToBottomCommand;
        private RelayCommand _layoutClipboardCommand;
        private bool _enableCutCopy;
        private bool _enablePaste;
        private bool _isAnyFrameSelected;
        private bool _isFrameFrameSelected;
        private bool _isLineFrameSelected;
        private bool _isShapeFrameSelected;
        private bool _isTextFrameSelected;
        private bool _isMapFrameSelected;
        private bool _isOnlyRotatableFramesSelected;
        private bool _isSymbolFrameSelected;
        private bool _hasCustomGridSize;
        private double _customGridSize;
        private string _customGridMenuItem;
        private GridSizeHelper.GridUnit _customGridUnit;
        private string _customGridUnitDisplayName;
        private string _customGridUnitMapBasicName;
        private double _customGridUnitSize;
        private string _gridUnitDisplayName;
        private string _gridUnitMapBasicName;
        private const int _initialGridSize = 25;
        private bool _canSnapToHorizGuideline;
        private bool _canSnapToVertGuideline;
        private RelayCommand _fitLayoutInWindowCommand;
        private ICommand _polylineKeyOperationsCommand;
        private RelayCommand _insertImageCommand;
        private RelayCommand _removeSelectedItemsCommand;
        private RelayCommand _newEmptyFrameCommand;
        private RelayCommand _removeSelectedFramesContentCommand;
        private RelayCommand _toggleGridLinesCommand;
        private RelayCommand _addVerticalGuidelineCommand;
        private RelayCommand _addHorizontalGuidelineCommand;
        private RelayCommand _disableGuidelinesCommand;
        private RelayCommand _removeGuidelinesCommand;
        private RelayCommand _snapToGridCommand;
        private RelayCommand _snapToLeftCommand;
        private RelayCommand _snapToRightCommand;
        private RelayCommand _alignHorizontalCenterCommand;
        private RelayCommand _alignVerticalCenterCommand;
        private ICommand _rotateFrameCommand;
        private RelayCommand _undoCommand;
        private RelayCommand _redoCommand;
        private bool _focusPending;
        #endregion

        #region public instance methods

        /// <summary>
        /// Gets the DesignerItem associated with itemNum
        /// </summary>
        /// <param name="itemNum">Item number of the LayoutControl's internal list to retrieve</param>
        /// <param name="layoutPageIndex">Layout page index.</param>
        /// <returns>DesignerItem</returns>
        public DesignerItem GetDesignerItem(int itemNum, int layoutPageIndex)
        {
            // The id check comes first, so an invalid frame id never reaches the canvas lookup.
            if (!ValidFrameId(itemNum, layoutPageIndex))
            {
                return null;
            }
            
            LayoutCanvas layoutCanvas = GetLayoutCanvasForPage(layoutPageIndex);

            if (layoutCanvas != null)
            {
                // This range check is a second guard against the live child count. For example,
                // with 3 children an itemNum of 3 returns null. The "as" cast also gives null when
                // the child at that index is not a DesignerItem.
                if (itemNum >= 0 && itemNum < layoutCanvas.Children.Count)
                {
                    return layoutCanvas.Children[itemNum] as DesignerItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the selected items i.e. selected DesignerItem objects in the current layout page.
        /// </summary>        
        /// <returns>An empty list if none are selected.</returns>
        public List<DesignerItem> GetSelectedFrameItems()
        {
            // to avoid crash when get called before activation, eg. open MapBasic from layout window.
            if (CurrentPage == null)
            {
                // A new empty list is built on each call, so callers can iterate without a null
                // check even before a page exists.
                return new List<DesignerItem>();
            }

            return CurrentPage.SelectedFrameItems;
        }

        /// <summary>
        /// Gets all of the selected items.
        /// </summary>
        /// <returns>A list of all designer items; possibly empty.</returns>
        public List<DesignerItem> GetAllSelectedItems()
        {
            // to avoid crash when get called before activation, eg. open MapBasic from layout window.
            if (CurrentPage == null)
            {
                return new List<DesignerItem>();
            }

            return CurrentPage.GetAllSelectedItems();
        }

        /// <summary>
        ///  Gets the selected shape items i.e. DesignerItems in the current page.
        /// </summary>
        /// <returns>The selected shape items or null.</returns>
        public List<DesignerItem> GetSelectedShapeNoLineItems()
        {
            // Unlike GetSelectedFrameItems, this returns null, not an empty list, when there is no
            // current page, so callers must check for null.
            return CurrentPage?.SelectedShapeItemsNoLines;
        }

        /// <summary>
        ///  Gets the selected line items i.e. DesignerItems in the current page.
        /// </summary>
        /// <returns>The selected line items or null.</returns>
        public List<DesignerItem> GetSelectedLineItems()
        {
            // Also null when there is no current page.
            return CurrentPage?.SelectedLineItems;
        }

        /// <summary>
        /// Gets the selected items in z-order.
        /// </summary>
        /// <returns>The items or null.</returns>
        public List<DesignerItem> GetZOrderSortedSelectedItems()
        {
            List<DesignerItem> result = null;

            if (CurrentPage != null)
            {
                // The z-order sorting is left to the page; without a page the result stays null.
                result = CurrentPage.GetZOrderSortedSelectedItems();
            }
            return result;
        }

        /// <summary>
        /// Sets current selection status of the designerItem on layoutPage/> 
        /// </summary>
        /// <param name="itemNum">Item number of the LayoutControl's internal list to set</param>
        /// <param name="layoutPageIndex">Specified LayoutPage index</param>
        /// <param name="bSelected">Selected status to set</param>
        /// <returns>bool</returns>
        public bool SetItemIsSelected(int itemNum, int layoutPageIndex, bool bSelected)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            // The && short-circuits, so a missing page gives false without calling the page.
            return page != null && page.SetItemIsSelected(itemNum, bSelected);
        }

        /// <summary>
        /// This overload replaces the current selection rather than adding to it.
        /// </summary>
        public void SelectLastNItems(int numItemsToSelect, int layoutPageIndex)
        {
            SelectLastNItems(numItemsToSelect, layoutPageIndex, false);
        }

        public void SelectLastNItems(int numItemsToSelect, int layoutPageIndex, bool bAddToSelection)
        {
            if (!bAddToSelection)
            {
                // Clearing happens before the loop, so the chosen items end up as the only
                // selection.
                DeselectAll();
            }

            for (int i = 0; i < numItemsToSelect; i++)
            {
                // The index counts back from the end. On a page of 5 items with numItemsToSelect =
                // 2, this selects index 4 and then index 3. The count is fetched again on each
                // pass, and the bool from SetItemIsSelected is not checked.
                SetItemIsSelected(GetNumItemsOnPage(layoutPageIndex) - 1 - i, layoutPageIndex, true);
            }
        }

        /// <summary>
        /// Adds a designer item.
        /// </summary>
        /// <param name="item">DesignerItem to add.</param>        
        /// <param name="layoutPageIndex">Layout page index.</param>        
        /// <param name="itemIndex">Location to add. If not specified (that is, -1), the new item is appended at the end.</param>
        /// <param name="trySnapToGrid">Whether to snap position to grid.</param>
        /// <returns>True if successful.</returns>
        public bool AddItem(DesignerItem item, int layoutPageIndex, int itemIndex = -1, bool trySnapToGrid = true)
        {
            bool bAdded = false;

            // The insertion index is validated before the item is checked for null; either failure
            // leaves bAdded false.
            if (ValidInsertionIndex(itemIndex, layoutPageIndex) && item != null)
            {
                LayoutCanvas layoutCanvas = GetLayoutCanvasForPage(layoutPageIndex);
                if (layoutCanvas != null)
                {
                    // The item's current position is read from the canvas and passed straight
                    // back. The item is placed where it already stands, and AddDesignerItem may
                    // then snap it to the grid when trySnapToGrid is set.
                    layoutCanvas.GetItemPosition(item, out double x, out double y);
                    Point pt = new Point(x, y);

                    layoutCanvas.AddDesignerItem(item, pt, itemIndex, trySnapToGrid);                    
                    // Success means only that a canvas was found and AddDesignerItem was called;
                    // that call gives no result to check.
                    bAdded = true;
                }
            }

            return bAdded;
        }

        /// <summary>
        /// Removes a frame from the specified page. A frame is associated with an Designer item,
        /// which comprises the Designer item and the frame itself.
        /// </summary>
        /// <param name="id">Id of frame</param>
        /// <param name="layoutPageIndex">Layout page index.</param>        
        /// <param name="dispose">If frame should also be disposed of</param>
        public void RemoveItem(int id, int layoutPageIndex, bool dispose)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                // GetDesignerItem returns null for an invalid id, so the pattern match fails and
                // only page.RemoveItem runs. Unsubscribing and notifying the controller happen
                // first, while the id still points at this frame. The controller receives both the
                // index and the frame's UniqueFrameId.
                if (GetDesignerItem(id, layoutPageIndex)?.Content is IFrame iframe)
                {
                    UnSubscribeFromActivatableEvents(iframe);
                    Controller?.NotifyFrameRemoved(id, layoutPageIndex, iframe.UniqueFrameId);
                }
                page.RemoveItem(id, dispose);
            }            
        }

        /// <summary>
        /// Removes frames from the specified page. A frame is associated with an Designer item,
        /// which comprises the Designer item and the frame itself.
        /// </summary>
        /// <param name="indices">Ids of frames</param>
        /// <param name="layoutPageIndex">Specified LayoutPage index</param>
        public void RemoveItems(List<int> indices, int layoutPageIndex)
        {
            // A null or empty list returns at once, with no page lookup.
            if (indices == null || indices.Count < 1)
            {
                return;
            }

            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                // Distinct matters because removal goes by index from the highest down. A repeated
                // index would remove whichever item had shifted into that slot. For example, [5,
                // 2, 5] becomes [5, 2]; indices with no item are then dropped by
                // IndicesToItemsIndices.
                var items = IndicesToItemsIndices(indices.Distinct().ToList(), layoutPageIndex);

                RemoveItems(items, layoutPageIndex);
            }
        }

        private List<Tuple<int, DesignerItem>> IndicesToItemsIndices(IEnumerable<int> indices, int layoutPageIndex)
        {
            var items = new List<Tuple<int, DesignerItem>>();

            if (indices != null)
            {
                // Each index is paired with its item, and pairs whose lookup returned null are
                // filtered out. The result is never null, which the private RemoveItems relies on.
                items.AddRange(indices.Select(index => new { index, item = GetDesignerItem(index, layoutPageIndex) })
                    .Where(e => e.item != null).Select(e => new Tuple<int, DesignerItem>(e.index, e.item)));
            }

            return items;
        }

        private List<Tuple<int, DesignerItem>> ItemsToItemsIndices(IEnumerable<DesignerItem> items, int layoutPageIndex)
        {
            var indices = new List<Tuple<int, DesignerItem>>();

            if (items != null)
            {
                // Null items are skipped. The index is whatever GetItemNum reports for the content
                // cast to IFrame and is not validated here.
                indices.AddRange(items.Where(item => item != null)
                    .Select(item => new { item, index = GetItemNum(item.Content as IFrame, layoutPageIndex) })
                    .Select(e => new Tuple<int, DesignerItem>(e.index, e.item)));
            }

            return indices;
        }

        private bool CanUndoFrameRemoval(IFrame frame)
        {
            // The page index comes from the frame itself through GetItemNumAndPageIndex, not from
            // the caller. Without a Controller the answer is false.
            var id = GetItemNumAndPageIndex(frame, out var pageIndex);
            return Controller?.CanUndoFrameRemoval(id, pageIndex) ?? false;
        }

        private void RemoveItems(List<Tuple<int, DesignerItem>> items, int layoutPageIndex)
        {
            // items must not be null, since Count is read directly; both helper methods that build
            // these lists always return a list.
            if (items.Count == 0)
            {
                return;
            }

            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                bool canUndoAny = false;
                // Recording needs a stack that is present and enabled; otherwise frames are still
                // removed, just not recorded.
                bool canUndo = UndoRedoStack != null && UndoRedoStack.IsEnabled;
                // One group collects the delete action of every frame, so a single undo restores
                // all frames removed in this call.
                var undoRedoAction = new UndoRedoActionGroup(Resource.Layout_Action_RemoveFrames);

                // Sorting by index from high to low keeps the lower indices valid. For example,
                // with items at 1 and 4, removing 1 first would move the item at 4 to 3. Removing
                // 4 first leaves index 1 unchanged.
                items = items.OrderByDescending(x => x.Item1).ToList();
                
                // remove the items in reverse order as removing clears the index
                foreach (var item in items.Where(item => item?.Item2 != null))
                {                    
                    // frame is null when the content is not an IFrame; it is still passed to
                    // CanUndoFrameRemoval and UnSubscribeFromActivatableEvents.
                    var frame = item.Item2.Content as IFrame;
                    var canUndoFrame = CanUndoFrameRemoval(frame);

                    // canUndoAny records whether at least one frame allowed undo, which decides
                    // later whether the group is pushed.
                    canUndoAny |= canUndoFrame;
                    UnSubscribeFromActivatableEvents(frame);

                    // Both the stack and the frame must allow undo; a frame that can't be undone
                    // is still removed, just left out of the group.
                    if (canUndo && canUndoFrame)
                    {
                        // The delete action is recorded before the frame leaves the page. It is
                        // built with the layoutPageIndex argument, the page the frame is removed
                        // from.
                        undoRedoAction.Add(new DesignerItemUndoRedoAction(this, item.Item1, layoutPageIndex, DesignerItemUndoRedoAction.UndoAction.Delete, Resource.Layout_Action_RemoveFrames));
                    }

                    // Legend frames are removed through the controller, given the index and page,
                    // instead of through the page directly.
                    if (frame is LegendControl)
                    {
                        Controller?.RemoveLegendFrame(item.Item1, layoutPageIndex);
                    }
                    else
                    {
                        // true disposes the frame as it leaves the page.
                        page.RemoveItem(item.Item1, true);                        
                    }
                }

                // if any were successful, 
                // save an undo-redo action
                if (canUndo && canUndoAny)
                {
                    // The group is pushed only when it holds at least one action; otherwise it is
                    // discarded.
                    AddActionToUndoStack(undoRedoAction);
                }
            }
        }

        /// <summary>
        ///  Removes the designer items for all the selected frames in current layout page.
        /// </summary>
        public void RemoveSelectedItems()
        {
            if (CurrentPage != null)
            {
                List<DesignerItem> items = GetAllSelectedItems();
                // The index mapping and the removal both use PageIndex. The list comes from
                // GetAllSelectedItems, so every selected item on the current page is removed, not
                // only frame items.
                RemoveItems(ItemsToItemsIndices(items, PageIndex), PageIndex);
            }
        }        

        /// <summary>
        /// Refreshes item. Currently used for legend/map frame
        /// </summary>
        /// <param name="id">Id of frame</param>
        /// <param name="layoutPageIndex">Specified LayoutPage index</param>
        public bool RefreshItem(int id, int layoutPageIndex)
        {
            bool bRefreshed = false;
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                // A missing page gives false; otherwise the page's own result is returned.
                bRefreshed = page.RefreshItem(id);
            }
            return bRefreshed;
        }

        public bool ItemUpdateLayout(int itemNum, int layoutPageIndex)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            if (designerItem != null)
            {
                // UpdateLayout makes WPF run any pending measure and arrange for the item
                // synchronously.
                designerItem.UpdateLayout();
                return true;
            }
            return false;
        }

        public bool GetBorderBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetBorderBrush(designerItem, out brush);
        }

        public bool GetBorderBrush(DesignerItem designerItem, out SolidColorBrush brush)
        {
            // brush is set to null first so the out parameter is assigned on every path. A true
            // return means the item was found, not that a brush was set.
            brush = null;
            if (designerItem != null)
            {
                designerItem.GetBorderBrush(out brush);
                return true;
            }
            return false;
        }

        public bool GetBorderPenWidth(int itemNum, int layoutPageIndex, out short penWidth)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetBorderPenWidth(designerItem, out penWidth);
        }

        public bool GetBorderPenWidth(DesignerItem designerItem, out short penWidth)
        {
            bool bRtn = false;
            penWidth = 0;
            if (designerItem != null)
            {
                // Only the left border thickness is converted to a pen width. The conversion uses
                // the controller's SystemDpi and whether the item's thickness is in native pixels.
                penWidth = Controller.WpfPixelsToPenWidth(designerItem.BorderThickness.Left, Controller.SystemDpi, designerItem.IsBorderThicknessNativePixels);
                bRtn = true;
            }
            return bRtn;
        }

        public bool GetForegroundBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetForegroundBrush(designerItem, out brush);
        }

        public bool GetForegroundBrush(DesignerItem designerItem, out SolidColorBrush brush)
        {
            brush = null;
            if (designerItem != null)
            {
                // As with the border brush, true means only that the item was found.
                designerItem.GetForegroundBrush(out brush);
                return true;
            }
            return false;
        }

        public bool GetBackgroundBrush(int itemNum, int layoutPageIndex, out SolidColorBrush brush)
        {
            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return GetBackgroundBrush(designerItem, out brush);
        }

        public bool GetBackgroundBrush(DesignerItem designerItem, out SolidColorBrush brush)
        {
            brush = null;
            if (designerItem != null)
            {
                // Same pattern again: true means only that the item exists.
                designerItem.GetBackgroundBrush(out brush);
                return true;
            }
            return false;
        }

        public bool GetItemPen(DesignerItem designerItem, out Brush penBrush, out short penWidth)
        {
            if (designerItem != null)
            {
                // Shape content reports its own line style. Other items fall back to the border
                // brush and the border pen width.
                if (designerItem.Content is IShapeFrameControl shape)
                {
                    shape.GetShapeLineStyle(out penBrush, out penWidth);
                }
                else
                {
                    // The bool from GetBorderPenWidth is not used; the item is known to be
                    // non-null here, so it always succeeds.
                    GetBorderPenWidth(designerItem, out penWidth);                    
                    penBrush = designerItem.BorderBrush;
                }
                return true;
            }
            // A missing item gives a pen width of 1 and no brush, together with false.
            penWidth = 1;
            penBrush = null;
            return false;
        }

        public bool GetItemPen(int itemNum, int layoutPageIndex, out Brush penBrush, out short penWidth)
        {
            return GetItemPen(GetDesignerItem(itemNum, layoutPageIndex), out penBrush, out penWidth);
        }

        public bool GetItemFillBrush(DesignerItem designerItem, out Brush fillBrush)
        {
            if (designerItem != null)
            {
                bool rtn = false;
                // Unlike GetItemPen, success here depends on a brush being found. A shape answers
                // through GetShapeFillStyle, and any other item succeeds only when its Foreground
                // is non-null.
                if (designerItem.Content is IShapeFrameControl shape)
                {
                    rtn = shape.GetShapeFillStyle(out fillBrush);
                }
                else
                {
                    fillBrush = designerItem.Foreground;
                    rtn = fillBrush != null;
                }
                return rtn;
            }
            fillBrush = null;
            return false;
        }

        public bool GetItemFillBrush(int itemNum, int layoutPageIndex, out Brush fillBrush)
        {
            return GetItemFillBrush(GetDesignerItem(itemNum, layoutPageIndex), out fillBrush);
        }

        public bool SetItemBorderThickness(DesignerItem designerItem, short penWidth)
        {
            // This acts on the current page only, whatever page the item belongs to, and gives
            // false when there is no current page.
            return CurrentPage != null && CurrentPage.SetItemBorderThickness(designerItem, penWidth);
        }

        private bool GetDesignerItemCenterPosition(DesignerItem designerItem, out double centerX, out double centerY)
        {
            double x = 0;
            double y = 0;
            centerX = 0f;
            centerY = 0f;

            // The position is read only if the size lookup succeeds; on any failure both centres
            // stay 0.
            bool bRtn = GetDesignerItemSize(designerItem, out var w, out var h);
            if (bRtn)
            {                
                bRtn = GetDesignerItemPosition(designerItem, out x, out y);
            }

            if (bRtn)
            {
                // The centre is the position plus half the size. For example, x = 10, y = 20, w =
                // 100, h = 50 gives (60, 45).
                centerX = x + w / 2;
                centerY = y + h / 2;
            }
            return bRtn;
        }
        #endregion        
    }
}
