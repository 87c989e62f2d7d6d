/*
 * Supplies the interaction side of the layout control: the context-menu target and the flags
 * cached from it, commands that add shapes, map frames and browser frames, and the handling of
 * events from the page's layout canvas. Canvas notifications are turned into undo/redo action
 * groups and into deferred binding refreshes, and selection changes are turned into per-frame-type
 * flags and a choice of context menu. Mouse and key overrides pass input to the controller and run
 * middle-button panning. Panning saves the current tool state on button down and restores it on
 * button up. Symbol frames can be redrawn around a fixed centre point, either singly or as one
 * undoable batch.
 */
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.UndoRedo;
using mibase;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Resource = TeltaTro.MelsaNex.Controls.Layout.Properties.Resource;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Interaction logic for LayoutControl.xaml
    /// </summary>
    public partial class LayoutControl : ILayoutView
    {
        #region Properties
        /// <summary>
        /// Setting the target caches flags read from the item's content, so the bound flag
        /// properties do not inspect the content again. A change notification is then raised for
        /// each dependent property name. These names must match the property names exactly or the
        /// bindings will not refresh.
        /// </summary>
        public DesignerItem? ContextMenuTarget
        {
            get
            {
                return _contextMenuTarget;
            }

            set
            {
                _contextMenuTarget = value;
                if (value != null)
                {
                    // A target counts as active when its content is an IActivatableFrame whose
                    // Active is true, and as text when its content is an ITextFrameControl. It
                    // counts as a map when GetAssociatedMapWindow returns a non-zero handle.
                    IActivatableFrame? frame = _contextMenuTarget.Content as IActivatableFrame;
                    _contextMenuTargetIsActive = (frame != null && frame.Active);
                    _contextMenuTargetIsText = (_contextMenuTarget.Content as ITextFrameControl) != null;
                    _contextMenuTargetIsMap = (GetAssociatedMapWindow(_contextMenuTarget) != IntPtr.Zero);
                    // Bring-to-front and send-to-back are offered for any non-null target and are
                    // cleared only when the target is cleared.
                    _contextMenuTargetIsSupportBringToFront = true;
                    _contextMenuTargetIsSupportSendToBack = true;
                    // The frame properties item is shown only when exactly one item is selected on
                    // the current page.
                    _contextMenuShowFramePropertiesItem = CurrentPage.HasSingleSelection;
                }
                else
                {
                    _contextMenuTargetIsSupportSendToBack = false;
                    _contextMenuTargetIsSupportBringToFront = false;
                    _contextMenuTargetIsActive = false;
                    _contextMenuTargetIsText = false;
                    _contextMenuTargetIsMap = false;
                    _contextMenuShowFramePropertiesItem = false;
                }

                // Notifications are raised only after every cached field is updated, so a listener
                // reading several flags sees one consistent state.
                OnPropertyChanged("ActivateMenuItemHeader");
                OnPropertyChanged("ContextMenuTargetIsText");
                OnPropertyChanged("ContextMenuTargetIsMap");
                OnPropertyChanged("ContextMenuTarget");
                OnPropertyChanged("ContextMenuTargetIsSupportBringToFront");
                OnPropertyChanged("ContextMenuTargetIsSupportSendToBack");
                OnPropertyChanged("ContextMenuShowFramePropertiesItem");
                // Under the new UX the controller refreshes its own menu item state after the
                // flags above have changed.
                if (RunTimeConditionalCodeInfo.NewUx)
                {
                    Controller?.UpdateContextMenuItemState();
                }
            }
        }

        public string ActivateMenuItemHeader
        {
            get
            {
                // Reads the flag cached by the ContextMenuTarget setter rather than the frame
                // itself, so the header matches the state captured when the target was last set.
                return _contextMenuTargetIsActive ? Resource.Layout_Menus_Frame_Deactivate : Resource.Layout_Menus_Frame_Activate;
            }
        }

        /// <summary>
        /// Returns true only when a page and a controller exist and the argument is a DesignerItem
        /// whose content is an IActivatableFrame. If reading Content throws
        /// ObjectDisposedException, the frame stays null and the result is false.
        /// </summary>
        private bool CanToggleActiveState(object? o)
        {
            if (CurrentPage == null || Controller == null || o == null)
            {
                return false;
            }

            IActivatableFrame? frame = null;

            try
            {
                if (o is DesignerItem item)
                {
                    frame = item.Content as IActivatableFrame;
                }
            }
            catch (ObjectDisposedException)
            {
                // Ignore - it's been deleted from underneath
            }

            return frame != null;
        }

        /// <summary>
        /// Sets the active state of a frame.
        /// </summary>
        /// <param name="o">The frame to update.</param>
        public void ToggleActiveState(object o)
        {
            // With no current page this does nothing.
            CurrentPage?.ToggleActiveState(o);
        }

        public ICommand AddShapeCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards, so bindings and CanExecute checks share one object.
                return _addShapeCommand ?? (_addShapeCommand = new RelayCommand(AddShape, CanAddShape));
            }
        }

        /// <summary>
        /// Adding a shape needs both an open page and a controller.
        /// </summary>
        private bool CanAddShape(object? o)
        {
            if (CurrentPage == null)
            {
                return false;
            }

            return Controller != null;
        }

        /// <summary>
        /// Under the new UX the command parameter is the name of a method on this control. The
        /// toolbar tray's mouse-down handler runs first. The named method is then found by
        /// reflection and invoked with two null arguments, so it must be a public instance method
        /// taking exactly two parameters. Without the new UX the command does nothing.
        /// </summary>
        public void AddShape(object? o)
        {
            if (Controller == null)
            {
                return;
            }

            // Repeats the page check that CanAddShape makes, because the command can be invoked
            // without its CanExecute being consulted.
            if (!CanAddShape(o))
            {
                return;
            }

            if (RunTimeConditionalCodeInfo.NewUx)
            {
                this.ToolBarTrayOnPreviewMouseDown(null, null);
                var methodInfo = this.GetType().GetMethod(o.ToString());
                methodInfo.Invoke(this, new object[] { null, null });
            }
        }

        public ICommand AddMapFrameCommand
        {
            get
            {
                return _addMapFrameCommand ?? (_addMapFrameCommand = new RelayCommand(AddMapFrame, CanExecuteAddMapFrame));
            }
        }

        public void AddMapFrame(object? o)
        {
            if (CurrentPage == null || Controller == null)
            {
                return;
            }

            // Tool defaults are reset before the menu command runs, so any drawing tool that was
            // chosen does not remain active while the frame is added.
            ResetToolDefaults();

            Controller.RunMenuCommand(LayoutDesignerNewMapMenuId, true);
        }

        /// <summary>
        /// Enabled only when the controller reports at least one mappable table. For example, a
        /// count of 0 disables the command and a count of 2 enables it.
        /// </summary>
        public bool CanExecuteAddMapFrame(object? o)
        {
            if (CurrentPage == null || Controller == null)
            {
                return false;
            }

            return Controller.GetMappableTableCount() > 0;
        }

        public ICommand AddBrowserFrameCommand
        {
            get
            {
                return _addBrowserFrameCommand ?? (_addBrowserFrameCommand = new RelayCommand(AddBrowserFrame, CanExecuteAddBrowserFrame));
            }
        }

        /// <summary>
        /// Unlike AddMapFrame, only the controller is checked here; the page check is made by
        /// CanExecuteAddBrowserFrame.
        /// </summary>
        public void AddBrowserFrame(object? o)
        {
            if (Controller == null)
            {
                return;
            }

            ResetToolDefaults();

            Controller.RunMenuCommand(LayoutDesignerNewBrowserMenuId, true);
        }

        public bool CanExecuteAddBrowserFrame(object? o)
        {
            if (CurrentPage == null || Controller == null)
            {
                return false;
            }

            // Like the map frame check, this needs a browseable table count above zero.
            return Controller.GetBrowseableTableCount() > 0;
        }

        /// <summary>
        /// Clears the event handlers to the layout canvas
        /// </summary>
        private void ClearSubscriptions(LayoutPage? layoutPage)
        {
            var layoutCanvas = layoutPage?.LayoutCanvas;
            if (layoutCanvas == null)
            {
                return;
            }

            // The shared _bSubscribed flag pairs this method with SetSubscriptions. Handlers are
            // removed only after they were added, and each handler is attached at most once.
            if (!_bSubscribed)
            {
                return;
            }

            layoutCanvas.SelectedItems.CollectionChanged -= OnSelectedItemsChanged;
            layoutCanvas.DesignerCanvasChanged -= OnLayoutCanvasChanged;
            layoutCanvas.FrameAngleChanged -= OnLayoutCanvasFrameAngleChanged;

            _bSubscribed = false;
        }

        /// <summary>
        /// Sets subscriptions to the layout canvas
        /// </summary>
        private void SetSubscriptions(LayoutPage? layoutPage)
        {
            var layoutCanvas = layoutPage?.LayoutCanvas;
            if (layoutCanvas == null)
            {
                return;
            }

            if (_bSubscribed)
            {
                return;
            }

            layoutCanvas.SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            layoutCanvas.DesignerCanvasChanged += OnLayoutCanvasChanged;
            layoutCanvas.FrameAngleChanged += OnLayoutCanvasFrameAngleChanged;

            // The guideline menu items are bound to the commands of the canvas being subscribed,
            // so they act on that page's canvas. ClearSubscriptions leaves these bindings in
            // place.
            MenuItemAddHorizontalGuideline.Command = layoutCanvas.AddHoritontalGuideLineCommand;
            MenuItemAddVerticalGuideline.Command = layoutCanvas.AddVerticalGuideLineCommand;
            MenuItemClearAllGuidelines.Command = layoutCanvas.RemoveAllGuideLinesCommand;

            _bSubscribed = true;
        }

        /// <summary>
        /// Forwards the canvas's rotation notification for the item to OnFrameAngleChanged.
        /// </summary>
        private void OnLayoutCanvasFrameAngleChanged(object sender, DesignerItem item)
        {
            OnFrameAngleChanged(item);
        }

        /// <summary>
        /// Event handler for layout canvas changes
        /// </summary>
        private void OnLayoutCanvasChanged(object sender, DesignerCanvasEventArgs e)
        {
            // bUpdateBindings decides whether NotifyLayoutCanvasChanged runs after the switch. For
            // example, ItemMoved fires repeatedly during a drag and sets it false, while
            // ItemMovedEnd sets it true, so the bindings refresh once when the drag ends.
            bool bUpdateBindings = true;

            DesignerItem? item = e.OriginalSource as DesignerItem;
            switch (e.EventType)
            {
                case DesignerCanvasEventType.LegendHeightChanging:
                    // Legend height changes are passed on with the original source item, which may
                    // be null if the source is not a DesignerItem.
                    HandleLegendHeightChanging(item);
                    break;

                case DesignerCanvasEventType.ItemResized:

#region Handling of the Legend
                    // A resize is offered to the legend handling first. When HandleLegendResized
                    // returns true the event is consumed; otherwise processing continues and
                    // treats the item as an ordinary frame.
                    DesignerItemResizedEventArgs? itemResized = e as DesignerItemResizedEventArgs;
                    DesignerItem? designerItem = itemResized?.Item;
                    if (designerItem != null && HandleLegendResized(designerItem))
                    {
                        break;
                    }
#endregion
                    // Drop through to track changes to other items that are not Legends
                    IFrame? frame = designerItem?.Content as IFrame;
                    // The frame is given the new size from the event args, and the controller is
                    // told only after the frame has been resized.
                    if (frame != null)
                    {
                        double width = itemResized.NewSize.Width;
                        double height = itemResized.NewSize.Height;
                        frame.Resize(width, height);

                        Controller.NotifyFrameResized(frame);
                    }
                    break;

                // A double-click toggles an activatable frame. While the frame is active, dragging
                // is disabled so mouse input reaches its content. Deactivating moves focus back to
                // the content, and activating re-evaluates the context menu, which is removed
                // while GetActiveFrame reports an active frame.
                case DesignerCanvasEventType.ItemDoubleClick:
                    if (item != null)
                    {
                        IActivatableFrame? oFrame = item.Content as IActivatableFrame;
                        if (oFrame != null)
                        {
                            oFrame.Active = !oFrame.Active;
                            item.IsDragDisabled = oFrame.Active;
                            if (!oFrame.Active)
                            {
                                SetFocusToContent();
                            }
                            else
                            {
                                SetDefaultLayoutContextMenu();
                            }
                        }
                    }

                    // A double-click never triggers a binding refresh, whether or not a frame was
                    // toggled.
                    bUpdateBindings = false;
                    break;

                case DesignerCanvasEventType.ZoomLevelChanged:
                    // Pushes the current zoom level from the binding source into the zoom control
                    // before the control redraws.
                    ZoomControl.GetBindingExpression(ZoomControl.ZoomLevelProperty)?.UpdateTarget();
                    ZoomControl.RefreshControls();
                    break;

                case DesignerCanvasEventType.ItemMoved:
                    bUpdateBindings = false;
                    break;

                case DesignerCanvasEventType.ZoomIn:
                case DesignerCanvasEventType.ZoomOut:
                case DesignerCanvasEventType.ItemMovedEnd:
                    bUpdateBindings = true;
                    break;
                
                // Opens an undo group for a property-change session. The binding refresh is held
                // back until the session ends.
                case DesignerCanvasEventType.FramePropertiesChangedBegin:
                    BeginFramePropertiesChangeGroup(e.PropertyChangingType);
                    bUpdateBindings = false;
                    break;

                // Each change adds an undo action. While a group is pending the refresh is
                // deferred to FramePropertiesChangedEnd; outside a group the bindings refresh at
                // once.
                case DesignerCanvasEventType.FramePropertiesChanged:
                    AddFramePropertiesActionToUndoRedoStack(item, e.PropertyChangingType);
                    if (UndoRedoStack != null && UndoRedoStack.IsActionGroupPending)
                    {
                        bUpdateBindings = false;
                    }
                    break;

                // Closing the group refreshes the bindings once for the whole session.
                case DesignerCanvasEventType.FramePropertiesChangedEnd:
                    EndFramePropertiesChangeGroup(false);
                    bUpdateBindings = true;
                    break;

                // A cancelled session discards the pending group and does not refresh, since no
                // change is kept.
                case DesignerCanvasEventType.FramePropertiesChangedCancel:
                    EndFramePropertiesChangeGroup(true);
                    bUpdateBindings = false;
                    break;

                default:
                    // Any other event type leaves the bindings untouched.
                    bUpdateBindings = false;
                    break;
            }
            if (bUpdateBindings)
            {
                NotifyLayoutCanvasChanged();
            }
        }

        /// <summary>
        /// The returned group is named after the change type and stays detached from the stack
        /// until DestroyUndoGroup is called with it.
        /// </summary>
        public UndoRedoActionGroup CreateUndoGroup(DesignerCanvasPropertyChangingType propertyChangingType)
        {
            return new UndoRedoActionGroup(GetPropertyChangingName(propertyChangingType));
        }

        /// <summary>
        /// Ends a group made by CreateUndoGroup. Cancelling clears its actions; otherwise the group
        /// is pushed onto the stack as one undoable step. The controller's undo/redo enabled state
        /// is updated in both cases.
        /// </summary>
        public void DestroyUndoGroup(UndoRedoActionGroup undoGroup, bool cancel)
        {
            if (cancel)
            {
                undoGroup.Clear();
            }
            else
            {
                UndoRedoStack?.Push(undoGroup);
            }
            Controller?.UpdateUndoRedoEnabledState();
        }

        public void BeginFramePropertiesChangeGroup(DesignerCanvasPropertyChangingType propertyChangingType)
        {
            // Moving an item leaves text editing alone. Any other change first turns off editing
            // on a text frame that is in edit mode and remembers that item, so
            // EndFramePropertiesChangeGroup can restore it.
            if (propertyChangingType != DesignerCanvasPropertyChangingType.DesignerItemMoving)
            {
                // If a Text frame which is in edit mode get changed we need to disable edit mode
                if (HasTextFrameInEditMode())
                {
                    _designerItemInEditMode = DisableTextEditing();
                }
            }
            UndoRedoStack?.BeginActionGroup(GetPropertyChangingName(propertyChangingType));
        }

        /// <summary>
        /// Ends the session opened by BeginFramePropertiesChangeGroup. The text editing remembered
        /// there is restored and cleared whether the group was kept or cancelled.
        /// </summary>
        public void EndFramePropertiesChangeGroup(bool cancel = false)
        {
            if (cancel)
            {
                UndoRedoStack?.CancelActionGroup();
            }
            else
            {
                UndoRedoStack?.EndActionGroup();
            }
            Controller?.UpdateUndoRedoEnabledState();
            if (_designerItemInEditMode != null)
            {
                RestoreTextEditing(_designerItemInEditMode);
                _designerItemInEditMode = null;
            }
        }

        internal void button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Button? item = sender as Button;
            if (item != null)
            {
                // A disabled button is dimmed to 40% opacity and an enabled one is shown fully
                // opaque.
                item.Opacity = item.IsEnabled ? 1.0 : 0.4;
            }
        }

        /// <summary>
        /// Sets the enabled state and the matching opacity together, so the two cannot drift apart.
        /// </summary>
        private static void EnableToolBarButton(Button button, bool enable)
        {
            button.IsEnabled = enable;
            button.Opacity = enable ? 1.0 : 0.5;
        }

        /// <summary>
        /// Recomputes every selection-dependent flag after the canvas selection changes. With no
        /// selection, all frames are made inactive, the target is cleared and the state stays
        /// Empty, so every type flag becomes false. Otherwise the page's bit flags are decoded. For
        /// example, a text frame together with a shape sets IsTextFrameSelected,
        /// IsShapeFrameSelected and IsAnyFrameSelected, and leaves IsMapFrameSelected false.
        /// </summary>
        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CurrentPage == null)
            {
                return;
            }

            var state = LayoutPage.SelectionState.Empty;
            if (!CurrentPage.HasSelection)
            {
                MakeAllInactive(null);
                ContextMenuTarget = null;
                IsOnlyRotatableFramesSelected = false;
            }
            else
            {
                bool onlyRotatableFrames;
                state = CurrentPage.GetSelectionState(out onlyRotatableFrames);
                // The context-menu target is set only for a single selection; a multiple selection
                // clears it.
                ContextMenuTarget = CurrentPage.HasSingleSelection ? CurrentPage.FirstSelectedItem : null;
                IsOnlyRotatableFramesSelected = onlyRotatableFrames;
            }

            IsSymbolFrameSelected = ((state & LayoutPage.SelectionState.HasSymbolFrames) != 0);
            IsTextFrameSelected = ((state & LayoutPage.SelectionState.HasTextFrames) != 0);
            IsMapFrameSelected = ((state & LayoutPage.SelectionState.HasMapFrames) != 0);
            IsShapeFrameSelected = ((state & LayoutPage.SelectionState.HasShapeFrames) != 0);
            IsLineFrameSelected = ((state & LayoutPage.SelectionState.HasLineFrames) != 0);
            // Empty frames count as frame frames for this flag.
            IsFrameFrameSelected = ((state & LayoutPage.SelectionState.HasFrameFrames) != 0) || ((state & LayoutPage.SelectionState.HasEmptyFrames) != 0);
            // Map frames are not part of IsAnyFrameSelected.
            IsAnyFrameSelected = IsTextFrameSelected || IsShapeFrameSelected || IsLineFrameSelected || IsFrameFrameSelected || IsSymbolFrameSelected;
            CanSnapToVertGuideline = CurrentPage.CanSnapToVertGuideline();
            CanSnapToHorizGuideline = CurrentPage.CanSnapToHorizGuideline();
            UpdateTextLineSpacing();
            UpdateTextAlignment();

            // The context menu is chosen after the flags are set, and the controller is notified
            // last, so it sees the final flag values.
            SetDefaultLayoutContextMenu();

            Controller.NotifySelectionChanged();
        }

        public void EvaluateIsTextFrameSelected()
        {
            // Recomputes only the text flag, without re-reading the rest of the selection state.
            IsTextFrameSelected = HasSelectedTextFrames();
        }

        /// <summary>
        /// While any frame is active, the control has no context menu. With a selection, the frame
        /// menu is attached to the first selected item, which also becomes the target, even when
        /// several items are selected. Without a selection the canvas menu is used. When the GUI is
        /// disabled no menu is assigned and the existing one is left as it is.
        /// </summary>
        private void SetDefaultLayoutContextMenu()
        {
            if (CurrentPage == null)
            {
                return;
            }

            bool bToggleContextMenu = true;

            if (GetActiveFrame() != null)
            {
                this.Layout.ContextMenu = null;
                return;
            }

            if (CurrentPage.HasSelection)
            {
                DesignerItem? designerItem = CurrentPage.FirstSelectedItem;
                if (designerItem != null)
                {
                    ContextMenuTarget = designerItem;
                    // Under the new UX the menus come from mibase.LayoutContextMenus; otherwise
                    // they are looked up by key in this control's resources.
                    ContextMenu? contextMenu =  RunTimeConditionalCodeInfo.NewUx ? (ContextMenu)mibase.LayoutContextMenus.FrameContextMenu : Resources["FrameContextMenuKey"] as ContextMenu;

                    if (contextMenu != null && !_bDisableGui)
                    {
                        contextMenu.PlacementTarget = designerItem;
                        contextMenu.Placement = PlacementMode.Mouse;
                        ContextMenuService.SetPlacement(designerItem, PlacementMode.Mouse);

                        this.Layout.ContextMenu = contextMenu;

                        bToggleContextMenu = false;
                    }
                }
            }

            // The canvas menu is the fallback when nothing is selected or the frame menu could not
            // be assigned.
            if (bToggleContextMenu)
            {
                ContextMenu? contextMenu = RunTimeConditionalCodeInfo.NewUx ? (ContextMenu)mibase.LayoutContextMenus.CanvasContextMenu : Resources["CanvasContextMenuKey"] as ContextMenu;

                if (contextMenu != null && !_bDisableGui)
                {
                    contextMenu.Placement = PlacementMode.Mouse;
                    ContextMenuService.SetPlacement(CurrentPage.LayoutCanvas, PlacementMode.Mouse);
                    this.Layout.ContextMenu = contextMenu;
                }
            }
        }

        /// <summary>
        /// Under the new UX the thumbnail menu opens at the pointer on the clicked element, but
        /// only when it has items; otherwise the click is marked handled so no menu appears.
        /// Without the new UX the click is always marked handled. When no menu is found or the GUI
        /// is disabled, the event is left untouched.
        /// </summary>
        public void RightClickOnThumbnailList(object sender, MouseButtonEventArgs e)
        {
            ContextMenu? contextMenu = RunTimeConditionalCodeInfo.NewUx ? (ContextMenu)mibase.LayoutContextMenus.ThumbnailContextMenu : Resources["CanvasContextMenuKey"] as ContextMenu;
            
            if (contextMenu != null && !_bDisableGui)
            {
                if (RunTimeConditionalCodeInfo.NewUx)
                {
                    var target = e.OriginalSource as UIElement;
                    if (target != null && contextMenu.Items.Count > 0)
                    {
                        contextMenu.PlacementTarget = target;
                        contextMenu.Placement = PlacementMode.MousePoint;
                        ContextMenuService.SetPlacement(target, PlacementMode.MousePoint);
                        contextMenu.IsOpen = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // The base handler runs first, then the page receives the press.
            CurrentPage?.HandlePreviewMouseLeftButtonDown(e);
        }

        private bool MapFrameWantsArrowKey(Key key)
        {
            bool rc = false;
            // Arrow keys go to the controller only while a map frame is active, so the map can use
            // them. With no page open, no arrow key is wanted.
            if (CurrentPage != null && CurrentPage.HasActiveMapFrame)
            {
                // Only the four arrow keys qualify; Key.PageUp, for example, returns false even
                // while a map frame is active.
                switch (key)
                {
                    case Key.Left:
                    case Key.Right:
                    case Key.Up:
                    case Key.Down:
                        rc = true;
                        break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Starts middle button panning.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            if (e.ChangedButton == MouseButton.Middle)
            {
                // The tool state must be saved before SetPanTool replaces it, so that
                // EndMiddleButtonPan can restore it on button up.
                SaveCurrentToolState();
                CurrentPage?.SetPanTool();
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // Under the new UX, a mouse up anywhere inside a DesignerItem whose content is an
            // IFrame is reported to the controller. The middle-button pan ends afterwards, and the
            // base handler runs last.
            DesignerItem? item = MiVisualTreeHelper.FindParent<DesignerItem>(e.OriginalSource as Visual);
            if(item!=null && RunTimeConditionalCodeInfo.NewUx)
            {
                IFrame? frame = item.Content as IFrame;
                if(frame!=null)
                {
                    Controller.NotifyFrameMouseUp(frame);
                }
            }
            if (e.ChangedButton == MouseButton.Middle)
            {
                EndMiddleButtonPan();
            }

            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// Acts only when the canvas is in pan mode, so a middle-button release without a pan
        /// changes nothing. When the pointer is outside the canvas, the canvas saves its override
        /// cursor and the global override is cleared. The cursor saved at the start of the pan is
        /// then discarded.
        /// </summary>
        private void EndMiddleButtonPan()
        {
            if (CurrentPage == null)
            {
                return;
            }

            if (CurrentPage.LayoutCanvas == null)
            {
                return;
            }

            if (!CurrentPage.LayoutCanvas.IsPanMode)
            {
                return;
            }

            SetPreviousTool();
            if (!CurrentPage.LayoutCanvas.IsMouseOver)
            {
                CurrentPage.LayoutCanvas.SaveOverrideCursor();
                Mouse.OverrideCursor = null;
            }
            _previousCursor = null;
        }

        /// <summary>
        /// Copies current tool state to local variables used to restore the state after a pan operation.
        /// </summary>
        private void SaveCurrentToolState()
        {
            // The override cursor is saved even when no page is open; the other fields are saved
            // only when a canvas exists.
            _previousCursor = Mouse.OverrideCursor;
            if (CurrentPage != null && CurrentPage.LayoutCanvas != null)
            {
                _previousTool = CurrentPage.LayoutCanvas.CurrentTool;
                _previousDrawModeOn = CurrentPage.LayoutCanvas.DrawModeOn;
                _previousSymbolMode = CurrentPage.LayoutCanvas.SymbolMode;
                _previousAddingNewEmptyFrame = CurrentPage.LayoutCanvas.AddingNewEmptyFrame;

                // The shape option is saved only when the canvas has a shape; otherwise the value
                // from an earlier save remains in place.
                if (CurrentPage.LayoutCanvas.CanvasShape != null)
                {
                    _previousShapeDrawOptions = CurrentPage.LayoutCanvas.CanvasShape.ShapeDrawOption;
                }
            }
        }

        /// <summary>
        /// A saved tool other than None must be ZoomIn, ZoomOut or Pan, and any other value throws
        /// ArgumentOutOfRangeException. For None, the tool, symbol mode and shape option are put
        /// back first, and one mode is then chosen in this order: draw mode, the empty frame tool,
        /// text insertion, then the default select tool.
        /// </summary>
        private void SetPreviousTool()
        {
            if (CurrentPage != null)
            {
                if (_previousTool != DesignerCanvas.Tool.None)
                {
                    switch (_previousTool)
                    {
                        case DesignerCanvas.Tool.ZoomIn:
                            CurrentPage.SetZoomInTool();
                            break;
                        case DesignerCanvas.Tool.ZoomOut:
                            CurrentPage.SetZoomOutTool();
                            break;
                        case DesignerCanvas.Tool.Pan:
                            CurrentPage.SetPanTool();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    if (CurrentPage.LayoutCanvas != null)
                    {
                        CurrentPage.LayoutCanvas.CurrentTool = _previousTool;
                        CurrentPage.LayoutCanvas.SymbolMode = _previousSymbolMode;
                        if (CurrentPage.LayoutCanvas.CanvasShape != null)
                        {
                            CurrentPage.LayoutCanvas.CanvasShape.ShapeDrawOption = _previousShapeDrawOptions;
                        }
                    }

                    if (_previousDrawModeOn && CurrentPage.LayoutCanvas != null && CurrentPage.LayoutCanvas.CanvasShape != null)
                    {
                        // The canvas shape is replaced by the instance its CreateInstance returns
                        // before draw mode is turned back on.
                        CurrentPage.LayoutCanvas.CanvasShape = CurrentPage.LayoutCanvas.CanvasShape.CreateInstance(Controller);
                        CurrentPage.TurnDrawModeOn();
                    }
                    else
                    {
                        if (_previousAddingNewEmptyFrame)
                        {
                            CurrentPage.SetEmptyFrameTool();
                        }
                        else
                        {
                            // An I-beam override cursor saved at the start of the pan is taken to
                            // mean the text insert tool was in use.
                            if (_previousCursor == Cursors.IBeam)
                            {
                                CurrentPage.SetInsertTextTool();
                            }
                            else
                            {
                                CurrentPage?.ResetToolDefaults(); // Select
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts page up/down keys to up/down keys in order to trigger correct events.
        /// </summary>
        /// <param name="e">Key event args</param>
        protected void PageThumbnailPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PageUp and PageDown are re-raised on the focused element as Up and Down key-down
            // events, and the original key is marked handled. Home, End, Up and Down are left to
            // the default handling. Every other key goes to the controller and is not marked
            // handled here.
            switch (e.Key)
            {
                case Key.PageUp:
                    Keyboard.FocusedElement.RaiseEvent(new KeyEventArgs(e.KeyboardDevice, e.InputSource, 0, Key.Up) { RoutedEvent = Keyboard.KeyDownEvent });
                    e.Handled = true;
                    break;
                case Key.PageDown:
                    Keyboard.FocusedElement.RaiseEvent(new KeyEventArgs(e.KeyboardDevice, e.InputSource, 0, Key.Down) { RoutedEvent = Keyboard.KeyDownEvent });
                    e.Handled = true;
                    break;
                case Key.End:
                case Key.Home:
                case Key.Up:
                case Key.Down:
                    break;

                default:
                    Controller.NotifyKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Notifies the layout controller of a key press
        /// </summary>
        /// <param name="e">Key event args</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The controller gets the key when focus is on this control, on a canvas, or on an
            // element that has a canvas as a child. It also gets arrow keys while a map frame is
            // active.
            if ((Keyboard.FocusedElement is LayoutControl)
                || (Keyboard.FocusedElement is LayoutCanvas)
                || MiVisualTreeHelper.FindChild<LayoutCanvas>(Keyboard.FocusedElement as DependencyObject) != null
                || MapFrameWantsArrowKey(e.Key))
                {
                    Controller.NotifyKeyDown(e);
                }
            // Under the new UX, a key pressed inside a frame is reported through
            // NotifyFrameMouseDown. The base handler runs last.
            DesignerItem? item = MiVisualTreeHelper.FindParent<DesignerItem>(e.OriginalSource as Visual);
            if (item != null&&RunTimeConditionalCodeInfo.NewUx)
            {
                IFrame? frame = item.Content as IFrame;
                if (frame != null)
                {
                    Controller.NotifyFrameMouseDown(frame);
                }
            }
            base.OnPreviewKeyDown(e);
        }

        public bool UpdateSymbolItem(int itemNum, int layoutPageIndex, SymbolProperties oldSymbolProperties, SymbolProperties newSymbolProperties, double centerX, double centerY, bool addToUndoRedoStack)
        {
            // Looks up the item by its number and page index, then delegates; a missing item makes
            // the result false.
            DesignerItem? designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            return UpdateSymbolItem(oldSymbolProperties, newSymbolProperties, designerItem, centerX, centerY, addToUndoRedoStack);
        }

        private bool UpdateSymbolItem(SymbolProperties? oldSymbolProperties, SymbolProperties? newSymbolProperties, DesignerItem? designerItem, double centerX, double centerY, bool addToUndoRedoStack)
        {
            // Returns false when there is no page, no item or either set of properties, or when
            // the content is not a symbol frame.
            if (CurrentPage == null || designerItem == null || oldSymbolProperties == null || newSymbolProperties == null)
            {
                return false;
            }

            ISymbolFrameControl? symbolFrame = designerItem.Content as ISymbolFrameControl;         // return if not a symbol frame
            if (symbolFrame == null)
            {
                return false;
            }

            LayoutFrameProperties? oldSymbolFrameProperties;
            // The frame's current properties are read before anything changes, so the undo action
            // records the state from before the update.
            GetItemProperties(designerItem, out oldSymbolFrameProperties);
            if (addToUndoRedoStack)
            {
                AddFramePropertiesActionToUndoRedoStack(designerItem, DesignerCanvasPropertyChangingType.None, oldSymbolFrameProperties, oldSymbolProperties);
            }

            // Whether to notify is decided before the properties are replaced, since the
            // comparison has to be made against the old value.
            bool bNotify = !symbolFrame.Properties.Equals(newSymbolProperties);

            SwatchDrawing? symbolDrawing = null;
            int width = 0;
            int height = 0;
            if (Controller.GetSymbolDrawing(newSymbolProperties, ref symbolDrawing, ref width, ref height))
            {
                if (symbolDrawing != null)
                {
                    double widthInInches = WpfHelper.WpfPixelsToInches(width);       // inches
                    double heightInInches = WpfHelper.WpfPixelsToInches(height);     // inches
                    // The new drawing is centred on the given point, using its size converted to
                    // inches. For example, a width of 1.0 inch with centerX 3.0 gives left = 3.0 -
                    // 0.5 = 2.5.
                    double left = centerX - (widthInInches / 2);
                    double top = centerY - (heightInInches / 2);

                    symbolFrame.Properties = newSymbolProperties;
                    symbolFrame.SymbolWidth = width;
                    symbolFrame.SymbolHeight = height;
                    symbolFrame.SymbolDrawing = symbolDrawing;

                    // Because of the short-circuit, the size is set only when positioning
                    // succeeds.
                    bool rc = CurrentPage.SetItemPosition(designerItem, left, top)
                              && SetDesignerItemSize(designerItem, widthInInches, heightInInches);

                    // The canvas-changed notification is raised only when the symbol properties
                    // actually differ, and the result is returned either way.
                    if (bNotify)
                    {
                        NotifyLayoutCanvasChanged();
                    }

                    return rc;
                }

                // Returns false when the controller reports success but supplies no drawing.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Takes the item's current centre, so a symbol that changes size stays centred where it
        /// was. Returns false for a non-symbol item or when no centre can be found.
        /// </summary>
        public bool UpdateSymbolItem(DesignerItem item, SymbolProperties? oldSymbolProperties, SymbolProperties? newSymbolProperties, bool addToUndoRedoStack = true)
        {
            bool rc = false;
            double centerX;
            double centerY;
            if (item.Content is ISymbolFrameControl)
            {
                if (GetDesignerItemCenterPosition(item, out centerX, out centerY))
                {
                    rc = UpdateSymbolItem(oldSymbolProperties, newSymbolProperties, item, centerX, centerY, addToUndoRedoStack);
                }
            }

            return rc;
        }

        /// <summary>
        /// Updates every symbol frame in the list inside one undo group, so the whole batch undoes
        /// as one step. Each frame's own current properties serve as its old properties, and
        /// non-symbol items are skipped. A null or empty list returns before any group is opened.
        /// </summary>
        private void UpdateSymbolItems(List<DesignerItem>? list, SymbolProperties? newSymbolProperties)
        {
            if (list == null || list.Count < 1)
            {
                return;
            }

            BeginFramePropertiesChangeGroup(DesignerCanvasPropertyChangingType.None);

            foreach (var designerItem in list)
            {
                ISymbolFrameControl? symbolFrame = designerItem.Content as ISymbolFrameControl;         // return if not a symbol frame
                if (symbolFrame != null)
                {
                    var oldProperties = symbolFrame.Properties;
                    UpdateSymbolItem(designerItem, oldProperties, newSymbolProperties, true);
                }
            }

            EndFramePropertiesChangeGroup(false);
        }
        #endregion
    }
}
