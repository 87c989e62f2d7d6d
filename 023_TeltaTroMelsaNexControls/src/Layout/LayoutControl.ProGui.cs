/*
 * Handles the layout designer's toolbar and context-menu actions: editing symbol style, z-order,
 * text style, line spacing and alignment, clipboard button state, drop-down menu buttons, frame
 * menus built from framable windows, and grid size and units. Commands are created lazily as
 * RelayCommand instances and cached in fields, and most handlers pass the work to Controller and
 * CurrentPage, returning early when either is null. Each drop-down button handler leaves draw
 * mode, brings its menu's contents or check marks up to date, and only then toggles the menu open.
 * Grid sizes live in GridSizeSubMenu by index, and the slot just after the standard sizes for the
 * current unit holds a custom size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl
    {
        #region Symbol Style

        /// <summary>
        /// With no symbols selected, the controller's current symbol properties are edited through
        /// the dialog and, if accepted, become the current symbol. With a selection, the dialog
        /// gets the selected items instead.
        /// </summary>
        public void ChangeSymbolStyle(object o)
        {
            if (null == Controller)
            {
                return;
            }

            var items = GetSelectedSymbols();
            if (items.Count == 0)
            {
                var sp = Controller.GetCurrentSymbolProperties();
                if (null != sp)
                {
                    // ShowSymbolDialog takes a ref object, so the properties are held in an object
                    // variable that the dialog may replace with its result.
                    object param = sp;
                    if (Controller.ShowSymbolDialog(ref param))
                    {
                        // If the dialog hands back something other than SymbolProperties, the cast
                        // yields null and nothing is applied.
                        var newSp = param as SymbolProperties;
                        if (null != newSp)
                        {
                            UpdateSymbolItems(items, newSp);
                            // The accepted properties replace the controller's current symbol.
                            Controller.SetCurrentSymbol(newSp);
                        }
                    }
                }
            }
            else
            {
                // The dialog's return value is not checked on this path.
                Controller.ShowSymbolDialog(items);
            }
        }

        #endregion Symbol Style

        #region SendToBack / BringToFront

        #region Context Menu Handler

        public bool ContextMenuTargetIsSupportSendToBack => _contextMenuTargetIsSupportSendToBack;

        /// <summary>
        /// The ?? assignment creates the command on first read and returns the same instance
        /// afterwards, so bindings always see one command. Send-to-back and bring-to-front share
        /// CanChangeZOrder.
        /// </summary>
        public ICommand SendToBackCommand => _sendToBackCommand ?? (_sendToBackCommand = new RelayCommand(SendToBack, CanChangeZOrder));

        /// <summary>
        /// Returns false without a page, controller, argument or selected frame, and for a frame
        /// that is in-place active. Otherwise it needs at least two children on the canvas, because
        /// a single child has nothing to reorder.
        /// </summary>
        private bool CanChangeZOrder(object o)
        {
            if (null == CurrentPage || null == Controller || null == o || !IsAnyFrameSelected) return false;

            var item = o as DesignerItem;

            // If the argument is not a DesignerItem, or its content is not activatable, this is
            // null and only the child count decides.
            var activatedFrame = item?.Content as IActivatableFrame;

            if (null != activatedFrame && activatedFrame.Active)
            {
                //don't allow zorder change on in-place activated frame
                return false;
            }
            // For example, a canvas with one child gives 1 > 1, which is false, so both z-order
            // items are disabled.
            return CurrentPage.LayoutCanvas.Children.Count > 1;
        }

        private void SendToBack(object o)
        {
            if (null == Controller) return;
            MoveToFrontBack(false);
        }

        #endregion Context Menu Handler

        public bool ContextMenuTargetIsSupportBringToFront => _contextMenuTargetIsSupportBringToFront;

        public ICommand BringToFrontCommand => _bringToFrontCommand ?? (_bringToFrontCommand = new RelayCommand(BringToFront, CanChangeZOrder));

        private void BringToFront(object o)
        {
            if (null == Controller) return;
            MoveToFrontBack(true);
        }

        /// <summary>
        /// true brings the selection to the front and false sends it to the back. Without a current
        /// page the call does nothing.
        /// </summary>
        public void MoveToFrontBack(bool isToFront)
        {
            CurrentPage?.MoveToFrontOrBack(isToFront);
        }

        #endregion SendToBack / BringToFront

        #region Text Cut/Copy/Paste

        public bool ContextMenuTargetIsText => _contextMenuTargetIsText;

        /// <summary>
        /// Enabled only while a text frame is selected.
        /// </summary>
        public ICommand TextStyleCommand => _textStyleCommand ?? (_textStyleCommand = new RelayCommand(ModifyTextStyle, CanExecuteModifyTextStyle));

        public void ModifyTextStyle(object o)
        {
            Controller?.ShowTextStyleDialog();
        }

        private bool CanExecuteModifyTextStyle(object o)
        {
            return IsTextFrameSelected;
        }

        public bool ContextMenuShowFramePropertiesItem => _contextMenuShowFramePropertiesItem;

        /// <summary>
        /// No CanExecute is supplied, so the command is always enabled and the handler does its own
        /// checks.
        /// </summary>
        public ICommand FramePropertiesCommand => _framePropertiesCommand ?? (_framePropertiesCommand = new RelayCommand(ShowFramePropertiesDialog));

        /// <summary>
        /// Acts only when there is a controller, the argument is a DesignerItem whose content is an
        /// IFrame, and a context menu target is set. After the dialog, the controller refreshes the
        /// undo and redo enabled state.
        /// </summary>
        public void ShowFramePropertiesDialog(object o)
        {
            if (null == Controller || null == o)
            {
                return;
            }
            var item = o as DesignerItem;
            var frame = item?.Content as IFrame;
            if (null != frame && null != ContextMenuTarget)
            {
                Controller.ShowFramePropertiesDialog(frame);
                Controller.UpdateUndoRedoEnabledState();
            }
        }

        //line spacing
        public ICommand LineSpacingCommand => _lineSpacingCommand ?? (_lineSpacingCommand = new RelayCommand(SetLineSpacing));

        /// <summary>
        /// Arguments that are not a LineSpacing value are ignored. After the controller applies the
        /// spacing, the menu check marks are refreshed from TextLineSpacing, and TextLineSpacing is
        /// then recomputed from the page's selected text frames.
        /// </summary>
        public void SetLineSpacing(object o)
        {
            if (null == Controller) return;
            if (o is LineSpacing)
            {
                Controller.SetSelectedTextFramesLineSpacing((LineSpacing)o);
                UpdateLineSpacingMenuItems();
                UpdateTextLineSpacing();
            }
        }

        public ICommand TextJustifyCommand => _textJustifyCommand ?? (_textJustifyCommand = new RelayCommand(SetTextJustification, CanExecuteTextJustify));

        /// <summary>
        /// Non-TextAlignment arguments are ignored. The chosen alignment is stored before the menu
        /// icons are refreshed, so the icons show it at once.
        /// </summary>
        public void SetTextJustification(object o)
        {
            if (null == Controller) return;
            if (o is TextAlignment)
            {
                Controller.SetSelectedTextFramesAlignment((TextAlignment)o);
                // Wrapped as a nullable value, because elsewhere null stands for a selection with
                // mixed alignments.
                TextFrameAlignment = new TextAlignment?((TextAlignment)o);
                UpdateTextJustifyMenuItems();
            }
        }

        private bool CanExecuteTextJustify(object o)
        {
            // None of the buttons are disabled if at least one text frame is selected.
            return IsTextFrameSelected;
        }

        #endregion Text Cut/Copy/Paste

        /// <summary>
        /// Hides the frame, style and align toolbars and the PDF and save-window buttons, and
        /// records the state in _bDisableGui.
        /// </summary>
        public void DisableLayoutDesignerWindowForProViewer()
        {
            ToolBarFrames.Visibility = Visibility.Collapsed;
            ToolBarStyle.Visibility = Visibility.Collapsed;
            ToolBarAlign.Visibility = Visibility.Collapsed;
            PrintLayoutToPdfButton.Visibility = Visibility.Collapsed;
            SaveWindowAsButton.Visibility = Visibility.Collapsed;
            _bDisableGui = true;
        }

        #region other commands exported to java script

        /// <summary>
        /// These public wrappers run the matching command handlers with a null parameter, so
        /// callers can trigger them without a command.
        /// </summary>
        public void ToggleGrid()
        {
            ExecuteToggleGridLines(null);
        }

        public void ToggleSnapToGrid()
        {
            ExecuteSnapToGrid(null);
        }

        public void AddHorizontalGuideline()
        {
            ExecuteAddHorizontalGuidelineGuideline(null);
        }

        public void AddVerticalGuideline()
        {
            ExecuteAddVerticalGuideline(null);
        }

        public bool GetGuidelineVisibility()
        {
            // Reports false when there is no current page.
            return null != CurrentPage && CurrentPage.GuidelinesAreVisible;
        }

        public bool CanSnapToGuideline(bool bHorizontal)
        {
            // true asks about horizontal guidelines, false about vertical ones.
            return bHorizontal ? CanSnapToHorizGuideline : CanSnapToVertGuideline;
        }

        public void SnapToLeftGuideline()
        {
            CurrentPage?.SnapToLeftGuideline();
        }

        public void SnapToRightGuideline()
        {
            CurrentPage?.SnapToRightGuideline();
        }

        public void SnapToTopGuideline()
        {
            CurrentPage?.SnapToTopGuideline();
        }

        public void SnapToBottomGuideline()
        {
            CurrentPage?.SnapToBottomGuideline();
        }

        #endregion

        #region Snap to Top/Bottom Command

        /// <summary>
        /// Snap-to-top and snap-to-bottom share one CanExecute predicate.
        /// </summary>
        public ICommand SnapToTopCommand => _snapToTopCommand ?? (_snapToTopCommand = new RelayCommand(ExecuteSnapToTop, CanExecuteSnapToDirection));

        /// <summary>
        /// The page moves the selection, and then the controller refreshes the context menu item
        /// states.
        /// </summary>
        private void ExecuteSnapToTop(object o)
        {
            CurrentPage.SnapToTop();
            Controller.UpdateContextMenuItemState();
        }

        public ICommand SnapToBottomCommand => _snapToBottomCommand ?? (_snapToBottomCommand = new RelayCommand(ExecuteSnapToBottom, CanExecuteSnapToDirection));

        private void ExecuteSnapToBottom(object o)
        {
            CurrentPage.SnapToBottom();
            Controller.UpdateContextMenuItemState();
        }

        #endregion Snap to Top/Bottom Command

        #region Cut/Copy/Paste Command

        /// <summary>
        /// One command serves cut, copy and paste, and its parameter names the operation.
        /// </summary>
        public ICommand LayoutClipboardCommand => _layoutClipboardCommand ?? (_layoutClipboardCommand = new RelayCommand(ExecuteClipboardCommand, CanExecuteClipboardCommand));

        /// <summary>
        /// The parameter's text is parsed as a ClipboardOperation with the default case-sensitive
        /// Enum.TryParse. For example, "PASTE" maps to EnableClipboardPaste, while "paste" or
        /// unrelated text gives false.
        /// </summary>
        private bool CanExecuteClipboardCommand(object obj)
        {
            if (!Enum.TryParse(obj.ToString(), out ClipboardOperation op))
                return false;

            switch (op)
            {
                case ClipboardOperation.CUT:
                case ClipboardOperation.COPY:
                    return EnableClipboardCutCopy;

                case ClipboardOperation.PASTE:
                    return EnableClipboardPaste;
            }

            // Any parsed value other than CUT, COPY or PASTE leaves the command disabled.
            return false;
        }

        private void ExecuteClipboardCommand(object obj)
        {
            if (!Enum.TryParse(obj.ToString(), out ClipboardOperation op))
                return;

            // Parses the parameter the same way as CanExecute. An unparsable parameter or a
            // missing controller does nothing.
            Controller?.ExecuteClipboardOperation(op);
        }

        /// <summary>
        /// Recomputes the cut/copy state and returns it: false without a page or selection,
        /// otherwise whatever the page reports. The setter reacts only when the value changes.
        /// </summary>
        public bool CanExecuteClipboardCutCopy()
        {
            if (null == CurrentPage || !CurrentPage.HasSelection)
                EnableClipboardCutCopy = false;
            else
                EnableClipboardCutCopy = CurrentPage.EnableClipboardCutCopy();
            return EnableClipboardCutCopy;
        }

        /// <summary>
        /// The private setter updates the Cut and Copy buttons and raises PropertyChanged only on a
        /// real change, so repeated equal assignments do nothing.
        /// </summary>
        public bool EnableClipboardCutCopy
        {
            get => _enableCutCopy;
            private set
            {
                if (value == _enableCutCopy) return;
                _enableCutCopy = value;
                EnableToolBarButton(CutButton, _enableCutCopy);
                EnableToolBarButton(CopyButton, _enableCutCopy);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Works like the cut/copy flag, but for the Paste button. From outside it is set only
        /// through EnablePasteCommand.
        /// </summary>
        public bool EnableClipboardPaste
        {
            get => _enablePaste;
            private set
            {
                if (value == _enablePaste) return;
                _enablePaste = value;
                EnableToolBarButton(PasteButton, _enablePaste);
                OnPropertyChanged();
            }
        }

        public void EnablePasteCommand(bool bEnable)
        {
            EnableClipboardPaste = bEnable;
        }

        #endregion Cut/Copy/Paste Command

        #region Drop down buttons

        /// <summary>
        /// Opens or closes the sender's attached context menu below the button. A missing or empty
        /// menu is ignored.
        /// </summary>
        private static void MenuButtonClick(object sender)
        {
            var bb = sender as ButtonBase;

            var cm = bb?.ContextMenu;
            if (null == cm || null == cm.Items || 0 == cm.Items.Count) return;

            // Placement is set on both the menu and the button through ContextMenuService, so the
            // menu opens under the button.
            cm.PlacementTarget = bb;
            cm.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(bb, PlacementMode.Bottom);
            // Toggling means a second click closes a menu that is already open.
            bb.ContextMenu.IsOpen = !bb.ContextMenu.IsOpen;
        }

        /// <summary>
        /// If the menu is already showing when the mouse goes down, it is closed and the event
        /// marked handled, so the button does not go on to process the press and reopen it.
        /// </summary>
        private void MenuButtonPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var b = sender as ButtonBase;
            if (null != b?.ContextMenu && b.ContextMenu.IsVisible)
            {
                b.ContextMenu.IsOpen = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Swallowing the right-button release keeps a right-click from opening the drop-down menu.
        /// </summary>
        private void MenuButtonPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Closes the overflow areas of the frames and tools toolbars, but only when the NewUx flag
        /// is off.
        /// </summary>
        private void CloseAllToolPopups()
        {
            if (!mibase.RunTimeConditionalCodeInfo.NewUx)
            {
                ToolBarFrames.IsOverflowOpen = false;
                ToolBarTools.IsOverflowOpen = false;
            }
        }

        /// <summary>
        /// Each drop-down handler leaves draw mode first, brings the menu's contents up to date,
        /// then toggles it, so the menu opens with current data.
        /// </summary>
        private void MapFrameMenuButtonClick(object sender, RoutedEventArgs e)
        {
            TurnDrawModeOff();

            RefreshFrameMenu(FrameMenu, FrameType.Map, "MapMenuItem");

            MenuButtonClick(sender);
        }


        private void BrowserFrameMenuButtonClick(object sender, RoutedEventArgs e)
        {
            TurnDrawModeOff();

            RefreshFrameMenu(BrowserFrameMenu, FrameType.Browser, "BrowserMenuItem");

            MenuButtonClick(sender);
        }


        private void LineSpacingMenuButtonClick(object sender, RoutedEventArgs e)
        {
            TurnDrawModeOff();

            UpdateLineSpacingMenuItems();

            MenuButtonClick(sender);
        }

        /// <summary>
        /// Uses the counts of selected text frames at each spacing. For example, (0,1,0) sums to 1
        /// and gives OnePointFive, (1,1,0) sums to 2 and gives null, and (0,0,0) also gives null.
        /// </summary>
        private void UpdateTextLineSpacing()
        {
            CurrentPage.GetSelectedTextFramesLineSpacing(out var isSingleOneCount, out var isSingleOnePointFiveCount, out var isSingleTwoCount);

            if (1 == isSingleOneCount + isSingleOnePointFiveCount + isSingleTwoCount)
            {
                // only 1 text frame is selected, or all selections are the same line spacing setting
                if (1 == isSingleOneCount)
                {
                    TextLineSpacing = LineSpacing.Single;
                }
                else if (1 == isSingleOnePointFiveCount)
                {
                    TextLineSpacing = LineSpacing.OnePointFive;
                }
                else
                {
                    // Reached when the sum is 1 and the first two counts are 0, so the single
                    // count belongs to double spacing.
                    TextLineSpacing = LineSpacing.Two;
                }
            }
            else
            {
                // the selected text frames have multiple line spacing settings.
                TextLineSpacing = null;
            }
        }


        /// <summary>
        /// All three items are cleared and then at most one is checked. A null TextLineSpacing
        /// leaves all three unchecked.
        /// </summary>
        private void UpdateLineSpacingMenuItems()
        {
            // uncheck all the check boxes first.
            MenuItemLineSpacingOne.IsChecked = MenuItemLineSpacingOnePointFive.IsChecked = MenuItemLineSpacingTwo.IsChecked = false;

            switch (TextLineSpacing)
            {
                case LineSpacing.Single:
                    MenuItemLineSpacingOne.IsChecked = true;
                    break;

                case LineSpacing.OnePointFive:
                    MenuItemLineSpacingOnePointFive.IsChecked = true;
                    break;

                case LineSpacing.Two:
                    MenuItemLineSpacingTwo.IsChecked = true;
                    break;
            }
        }

        private void TextJustifyMenuButtonClick(object sender, RoutedEventArgs e)
        {
            TurnDrawModeOff();

            UpdateTextJustifyMenuItems();

            //set icon for text justification drop down button
            UpdateTextAlignment();
            MenuButtonClick(sender);
        }

        private void UpdateTextAlignment()
        {
            // Follows the same counting rule as line spacing. For example, (0,0,1) gives Right,
            // and (1,0,1) gives null.
            CurrentPage.GetSelectedTextFramesAlignment(out var lAlignLeftCount, out var lAlignCenterCount, out var lAlignRightCount);

            if (1 == lAlignLeftCount + lAlignCenterCount + lAlignRightCount)
            {
                // only 1 text frame is selected, or all selections are the same alignment setting.
                if (1 == lAlignLeftCount)
                {
                    TextFrameAlignment = TextAlignment.Left;
                }
                else if (1 == lAlignCenterCount)
                {
                    TextFrameAlignment = TextAlignment.Center;
                }
                else
                {
                    TextFrameAlignment = TextAlignment.Right;
                }
            }
            else
            {
                // the selected text frames have multiple alignment settings.
                TextFrameAlignment = null;
            }
        }

        /// <summary>
        /// All three icons start unchecked, and only the one matching TextFrameAlignment is swapped
        /// for its checked version. With null, none shows as checked. Assigning all three each time
        /// replaces any icon that was checked before.
        /// </summary>
        private void UpdateTextJustifyMenuItems()
        {
            Image leftImage = _iconLeftJustifyUnchecked;
            Image centerImage = _iconCenterJustifyUnchecked;
            Image rightImage = _iconRightJustifyUnchecked;


            switch (TextFrameAlignment)
            {
                case TextAlignment.Left:
                    leftImage = _iconLeftJustifyChecked;
                    break;

                case TextAlignment.Center:
                    centerImage = _iconCenterJustifyChecked;
                    break;

                case TextAlignment.Right:
                    rightImage = _iconRightJustifyChecked;
                    break;
            }

            MenuItemTextLeft.Icon = leftImage;
            MenuItemTextCenter.Icon = centerImage;
            MenuItemTextRight.Icon = rightImage;
        }

        private void GridsGuidelinesMenuButtonClick(object sender, RoutedEventArgs e)
        {
            TurnDrawModeOff();

            UpdateGridMenuItems();

            MenuButtonClick(sender);
        }

        #endregion Drop down buttons

        #region New Frame (Map/Browser)

        /// <summary>
        /// Appends to the caller's list the windows without frames first, then those with frames.
        /// Each tuple holds name, caption, window id and hasFrames.
        /// </summary>
        public void GetLayoutItems(List<Tuple<string, string, string, bool>> items, FrameType frameType, string menuItemNamePrefix)
        {
            items.AddRange(GetFramableWindows(false, (int)frameType, menuItemNamePrefix));
            items.AddRange(GetFramableWindows(true, (int)frameType, menuItemNamePrefix));
        }


        /// <summary>
        /// The controller fills two parallel lists, captions and ids, that are paired by index. The
        /// result is empty when there is no controller.
        /// </summary>
        private IEnumerable<Tuple<string, string, string, bool>> GetFramableWindows(bool hasFrames, int winType, string menuItemNamePrefix)
        {
            var queryItems = new List<Tuple<string, string, string, bool>>();

            if (null != Controller)
            {
                var items = new List<string>();
                var winIds = new List<string>();

                Controller.GetFramableWindows(items, winIds, hasFrames, winType);

                // Reads winIds[i] for each caption, so the controller must return at least as many
                // ids as captions.
                queryItems.AddRange(items.Select((t, i) => ConstructItem(t, winIds[i], menuItemNamePrefix + "Window" + i, hasFrames)));
            }

            return queryItems;
        }

        /// <summary>
        /// Rebuilds the dynamic part of a frame menu. It enables the matching 'New' item by table
        /// count, removes every item after the string-tagged separator, then appends windows
        /// without frames, a divider, and windows that already have frames.
        /// </summary>
        public void RefreshFrameMenu(ContextMenu frameMenu, FrameType frameType, string menuItemNamePrefix)
        {
            if (frameMenu?.Items == null) return;

            // Enable/Disable 'New' menu items
            if (frameType == FrameType.Map)
            {
                // With no controller attached, the 'New' item is disabled.
                MenuItemNewMapFrame.IsEnabled = Controller?.GetMappableTableCount() > 0;
            }
            else if (frameType == FrameType.Browser)
            {
                // With a null controller the comparison is null > 0, which is false, so the item
                // is disabled.
                MenuItemNewBrowserFrame.IsEnabled = Controller?.GetBrowseableTableCount() > 0;
            }

            Separator separator = null;

            // Scans from the end down to index 1, so index 0 is never treated as the marker
            // separator.
            for (var n = frameMenu.Items.Count - 1; n > 0; n--)
            {
                separator = frameMenu.Items[n] as Separator;

                if (null == separator || !(separator.Tag is string)) continue;

                // Removes from the end so the indexes still to visit don't shift, and unhooks the
                // click handler from each removed item first.
                for (var j = frameMenu.Items.Count - 1; j > n; j--)
                {
                    var item = frameMenu.Items[j] as MenuItem;
                    if (item != null)
                    {
                        item.Click -= NewDocumentFrameClick;
                    }

                    frameMenu.Items.RemoveAt(j);
                }

                break;
            }


            //Enable and add window option only if there is at least one ModelessWindow or PrintableXaml window available
            if (null != Controller)
            {
                var bMenuItemAdded = false;

                var items = new List<string>();

                var winIds = new List<string>();

                Controller.GetFramableWindows(items, winIds, false, (int)frameType);

                // The two groups get different icons: one for windows without frames and one for
                // windows that already have frames.
                var imageUrl = null as string;

                if (frameType == FrameType.Map)
                {
                    imageUrl = "Resources/MI_ICON_OPEN_MAP_24.png";
                }
                else if (frameType == FrameType.Browser)
                {
                    imageUrl = "Resources/MI_ICON_OPEN_BROWSER_24.png";
                }

                for (var n = 0; n < items.Count; n++)
                {
                    // Names use "Window" plus the index here and "Frame" plus the index below,
                    // which keeps item names distinct between the two groups.
                    frameMenu.Items.Add(ConstructWindowMenuItem(items[n], winIds[n], menuItemNamePrefix + "Window" + n, imageUrl));
                    bMenuItemAdded = true;
                }

                items.Clear();
                winIds.Clear();

                Controller.GetFramableWindows(items, winIds, true, (int)frameType);

                if (frameType == FrameType.Map)
                {
                    imageUrl = "Resources/Active_MapFrame_selected_24x24.png";
                }
                else if (frameType == FrameType.Browser)
                {
                    imageUrl = "Resources/Active_Browserframe_selected_24x24.png";
                }
                else
                {
                    // Frame types other than Map and Browser get no icon.
                    imageUrl = null;
                }

                // The divider is added only when both groups have entries.
                if (bMenuItemAdded && items.Count > 0)
                {
                    frameMenu.Items.Add(new Separator());
                }

                for (var n = 0; n < items.Count; n++)
                {
                    frameMenu.Items.Add(ConstructWindowMenuItem(items[n], winIds[n], menuItemNamePrefix + "Frame" + n, imageUrl));
                    bMenuItemAdded = true;
                }

                if (null != separator)
                {
                    // The tagged separator is collapsed when no window item was added, so it
                    // doesn't stand alone at the end of the menu.
                    separator.Visibility = bMenuItemAdded ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private MenuItem ConstructWindowMenuItem(string caption, string windowId, string name, string sIconUrl)
        {
            // In a WPF header the leading underscore makes the caption's first character the
            // access key. Tag keeps the window id for NewDocumentFrameClick.
            var menuItem = new MenuItem { Header = "_" + caption, Tag = windowId, Name = name, Icon = null == sIconUrl ? null : new Image { Source = new BitmapImage(new Uri(sIconUrl, UriKind.Relative)) } };
            menuItem.Click += NewDocumentFrameClick;
            return menuItem;
        }

        /// <summary>
        /// The tuple order is name, caption, window id, hasFrames, which differs from the parameter
        /// order.
        /// </summary>
        private Tuple<string, string, string, bool> ConstructItem(string caption, string windowId, string name, bool hasFrames)
        {
            return new Tuple<string, string, string, bool>(name, caption, windowId, hasFrames);
        }


        /// <summary>
        /// Public entry that takes a window id directly. A null id or a missing controller does
        /// nothing.
        /// </summary>
        public void ExceuteCommand(object windowId)
        {
            if (windowId == null || null == Controller)
            {
                return;
            }

            AddDocumentWindow(windowId);
        }

        private void NewDocumentFrameClick(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;

            if (item?.Tag == null || null == Controller)
            {
                return;
            }

            AddDocumentWindow(item.Tag);
        }

        /// <summary>
        /// Resets tool defaults, then converts the id to a pointer-sized integer. A 4-byte IntPtr
        /// uses Int32 and an 8-byte one uses Int64; for example, "123456" becomes 123456.
        /// </summary>
        private void AddDocumentWindow(object windowId)
        {
            try
            {
                ResetToolDefaults();

                var dWindowId = IntPtr.Zero;
                if (IntPtr.Size == 4)
                {
                    dWindowId = (IntPtr)Convert.ToInt32(windowId);
                }
                else if (IntPtr.Size == 8)
                {
                    dWindowId = (IntPtr)Convert.ToInt64(windowId);
                }

                // If the page can add the window as a document itself, no new frame is created.
                if (CurrentPage.AddDocumentFromWindow(dWindowId))
                {
                    return;
                }

                // Otherwise the page supplies the next free frame position, and the controller
                // creates a frame for the window there.
                CurrentPage.UpdateNextNewFrameCoordinates(out var x, out var y);
                Controller.CreateFrameForWindow(dWindowId, x, y, false);
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
        }

        #endregion New Frame (Map/Browser)

        #region Grid size & units

        public static ObservableCollection<string> PaperGridSizes => PaperGridSizeCollection;

        /// <summary>
        /// The custom name is returned only when a custom size exists and GridSizeIndex equals the
        /// standard count for the unit. For example, with 5 standard sizes, index 5 is the custom
        /// slot. The setter changes only the standard name.
        /// </summary>
        public string GridUnitDisplayName
        {
            get
            {
                if (_hasCustomGridSize && (GridSizeIndex == GridSizeHelper.GetGridSizeCount(_gridUnit)))
                {
                    return _customGridUnitDisplayName;
                }
                else
                {
                    return _gridUnitDisplayName;
                }
            }
            set { _gridUnitDisplayName = value; }
        }

        public string GridUnitMapBasicName
        {
            get
            {
                if (_hasCustomGridSize && (GridSizeIndex == GridSizeHelper.GetGridSizeCount(_gridUnit)))
                {
                    return _customGridUnitMapBasicName;
                }
                else
                {
                    return _gridUnitMapBasicName;
                }
            }
            set { _gridUnitMapBasicName = value; }
        }

        /// <summary>
        /// The setter refreshes the size menu when the unit changes or the first time it is set. It
        /// shows items below the unit's standard count, hides the others, and rewrites their
        /// headers for the new unit. _gridUnit is updated only after the loop.
        /// </summary>
        public GridSizeHelper.GridUnit GridUnit
        {
            get { return _gridUnit; }
            set
            {
                if (_gridUnit != value || _bNeedToInitializeGridMenu)
                {
                    _bNeedToInitializeGridMenu = false;
                    ItemCollection menuItems = GridSizeSubMenu.Items;
                    int gridIndex = 0;
                    int gridSizeCount = GridSizeHelper.GetGridSizeCount(value);

                    foreach (MenuItem menuItem in menuItems)
                    {
                        // Items for which GetGridSizeIndex returns a negative index are left
                        // unchanged.
                        gridIndex = GetGridSizeIndex(menuItem);
                        if (gridIndex >= 0)
                        {
                            // For example, a count of 4 shows indexes 0 to 3 and hides index 4 and
                            // above, including the custom slot.
                            menuItem.Visibility = (gridIndex < gridSizeCount) ? Visibility.Visible : Visibility.Collapsed;
                            menuItem.Header = GridSizeHelper.GetGridSizeString(value, gridIndex, GridUnitDisplayName);
                        }
                    }
                    _gridUnit = value;
                }
            }
        }

        public GridSizeHelper.GridUnit DisplayedGridUnit
        {
            get
            {
                // Uses the same custom-slot test as the name properties.
                if ((GridSizeIndex == GridSizeHelper.GetGridSizeCount(_gridUnit)) && _hasCustomGridSize)
                {
                    return _customGridUnit;
                }
                else
                {
                    return _gridUnit;
                }
            }
        }

        public double DefaultGridSize
        {
            get
            {
                // The initial grid size is snapped to the nearest standard size for the current
                // unit, then converted from WPF pixels to inches.
                int closestGridIndex = GridSizeHelper.GetClosestGridSizeIndex(_initialGridSize, GridUnit);
                return WpfHelper.WpfPixelsToInches(GridSizeHelper.GetGridSize(GridUnit, closestGridIndex));
            }
        }

        public double GridSize
        {
            get
            {
                double size = 0;
                if (null != CurrentPage)
                {
                    // Reports the size in inches, or 0 when there is no page.
                    size = WpfHelper.WpfPixelsToInches(CurrentPage.CanvasGridSize);
                }
                return size;
            }
        }

        /// <summary>
        /// Converts value from the given unit to inches and then to WPF pixels. It acts only with a
        /// current page, a positive value and a size that differs from the canvas by more than 0.01
        /// pixel.
        /// </summary>
        public void SetGridSize(double value, GridSizeHelper.GridUnit gridUnit, string unitDisplayName, string unitMapBasicName)
        {
            PaperUnits paperUnit = OnScreenUnit.FindUnitTypeByCoreEnumValue((short)gridUnit);

            double newWpfPixelSize = WpfHelper.InchesToWpfPixels(UnitConversion.ConvertUnits(value, paperUnit, PaperUnits.Inches));

            if (null != CurrentPage && value > 0 && !WpfHelper.DoublesEqual(CurrentPage.CanvasGridSize, newWpfPixelSize, 0.01))
            {
                CurrentPage.CanvasGridSize = newWpfPixelSize;
                // The value is read back from the page so that every later step uses what the page
                // actually stored.
                newWpfPixelSize = CurrentPage.CanvasGridSize;
                double newValue = UnitConversion.ConvertUnits(WpfHelper.WpfPixelsToInches(newWpfPixelSize), PaperUnits.Inches, paperUnit);

                // Determine if standard size selected)
                _gridSizeIndex = FindGridSizeIndex();

                // A negative index means no menu item matched the new size, so the custom slot is
                // filled.
                if (_gridSizeIndex < 0)
                {
                    //user chose a custom grid size. create new custom grid size entry.
                    int currentGridSizeCount = GridSizeHelper.GetGridSizeCount(GridUnit);
                    // The custom item is expected right after the standard items, at the index
                    // equal to the standard count.
                    MenuItem customMenuItem = (MenuItem)GridSizeSubMenu.Items.GetItemAt(currentGridSizeCount);

                    // create custom grid menu item ("x.xxxx unit")
                    StringBuilder sb = new StringBuilder(newValue.ToString());
                    sb.Append(" ");
                    sb.Append(unitDisplayName);

                    _customGridMenuItem = sb.ToString();

                    // When the chosen unit differs from the current one and the size equals one of
                    // that unit's standard sizes within 0.01 pixel, the standard label is used
                    // instead.
                    if (gridUnit != GridUnit)
                    {
                        //only match if the chosen grid equals the predefined size.
                        int closestIndex = GridSizeHelper.GetClosestGridSizeIndex(newWpfPixelSize, gridUnit);
                        if (WpfHelper.DoublesEqual(GridSizeHelper.GetGridSize(gridUnit, closestIndex), newWpfPixelSize, 0.01))
                        {
                            _customGridMenuItem = GridSizeHelper.GetGridSizeString(gridUnit, closestIndex, unitDisplayName);
                        }
                    }

                    customMenuItem.Header = _customGridMenuItem;
                    customMenuItem.Visibility = Visibility.Visible;
                    customMenuItem.IsChecked = true;

                    _hasCustomGridSize = true;
                    _customGridSize = newWpfPixelSize;
                    _customGridUnit = gridUnit;
                    _customGridUnitDisplayName = unitDisplayName;
                    _customGridUnitMapBasicName = unitMapBasicName;
                    _customGridUnitSize = newValue;
                    // Pointing the index at the custom slot makes the name, unit and display
                    // properties report the custom values.
                    _gridSizeIndex = currentGridSizeCount;
                    UpdateGridSizeMenu();
                }

                //redisplay the grid
                bool bPrevEchoMapBasic = _echoGridSizeMapBasic;
                _echoGridSizeMapBasic = false; // don't echo more than once if required
                Invalidate();
                OnPropertyChanged("GridSizeIndex");
                _echoGridSizeMapBasic = bPrevEchoMapBasic;
            }
        }

        /// <summary>
        /// Checks each menu item whose size equals the canvas grid size within 0.01 pixel and
        /// unchecks all others. It returns the last matching index, or -1 if none matches. The
        /// caller must make sure CurrentPage is not null.
        /// </summary>
        private int FindGridSizeIndex()
        {
            int gridSizeIndex = -1;
            foreach (MenuItem menuItem in GridSizeSubMenu.Items)
            {
                bool isChecked = false;

                int gridIndex = GetGridSizeIndex(menuItem);
                if (gridIndex >= 0)
                {
                    double gridSize = -1;
                    // The custom slot is compared only when a custom size exists. Indexes beyond
                    // the standard count otherwise keep -1, which cannot match a positive canvas
                    // size.
                    if ((gridIndex == GridSizeHelper.GetGridSizeCount(GridUnit)) && _hasCustomGridSize) // if custom grid size
                    {
                        gridSize = _customGridSize;
                    }
                    else if (gridIndex < GridSizeHelper.GetGridSizeCount(GridUnit))
                    {
                        gridSize = GridSizeHelper.GetGridSize(GridUnit, gridIndex);
                    }

                    isChecked = WpfHelper.DoublesEqual(gridSize, CurrentPage.CanvasGridSize, 0.01); // might have been changed via draggging
                }

                // The foreach cast can yield null for null entries, so the check guards the
                // IsChecked assignment.
                if (null != menuItem)
                {
                    menuItem.IsChecked = isChecked;
                }

                if (isChecked)
                {
                    gridSizeIndex = gridIndex;
                }
            }

            return gridSizeIndex;
        }

        #endregion Grid size & units
    }
}
