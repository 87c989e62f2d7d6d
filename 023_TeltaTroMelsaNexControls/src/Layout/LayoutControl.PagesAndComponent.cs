using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.UndoRedo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ListBox = System.Windows.Controls.ListBox;
using ToolBar = System.Windows.Controls.ToolBar;
using System.Windows.Threading;
using System.Drawing;
using Rectangle = System.Windows.Shapes.Rectangle;
using Point = System.Windows.Point;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Provides a UI for designing a print layout.
    /// </summary>
    /// <remarks>
    /// Typically the standard layout UI defined by Layout will be used. However, Layout also exposes
    /// this class which can be used to create and customize a new print layout UI.
    ///
    /// A LayoutControl is added to a DockManager and typically occupies a DockPanel that is
    /// designated the 'document' panel like a map window.
    ///
    /// Clients using the standard Layout UI can retrieve the instance of LayoutControl being used
    /// from the LayoutController via the LayoutInstance property. Clients may also at that
    /// point register themselves to listen to events via the LayoutEventsBroker class.
    ///
    /// Clients should be aware that the LayoutControl class (and its supporting classes) make
    /// use of DynamicResources.xaml to control such characteristics as the color of selection
    /// outlines and various iconography. Anyone using this LayoutControl should also use
    /// this resource file or define a version of their own.
    ///
    /// Although it should be unlikely, it is possible that some portions of the UI in LayoutControl
    /// may for some reason not display as expected. It is possible that there may be some
    /// controls defined in these files that are merely being hidden (using Visibility=Hidden) for
    /// purposes not clear to us at this time.
    ///
    /// </remarks>
    public partial class LayoutControl : UserControl, ILayoutView, IFrameMovement, INotifyPropertyChanged, ILegendDesignerView, ILayoutCommand, IDisposable, IDesignerControl
    {
        /// <summary>
        /// Fixed zoom steps, in ascending order, running from 5% to 400%.
        /// </summary>
        private static readonly double[] MajorScales = { 0.05, 0.1, 0.15, 0.25, 0.33, 0.4, 0.5, 0.66, 0.75, 0.84, 1.0, 1.25, 1.5, 2.0, 3.0, 4.0 };

        private static readonly ObservableCollection<string> PaperGridSizeCollection = new ObservableCollection<string>();

        /// <summary>
        /// The kinds of frames that can be created from the frame menus.
        /// </summary>
        public enum FrameType
        {
            Map = 1,
            Browser = 33
        }

        #region Redo command
        private void ExecuteRedo(object o)
        {
            if (Controller == null)
            {
                return;
            }

            // A frame that holds undo focus handles redo itself, before any focused text box or
            // the layout stack gets it.
            var frame = GetFrameWithUndoFocus();
            if (frame != null)
            {
                frame.PerformRedo();
                return;
            }


            // A focused text box redoes its own text edit, and the layout stack is left untouched.
            var focusedTextBox = Keyboard.FocusedElement as TextBox;
            if (focusedTextBox != null)
            {
                focusedTextBox.Redo();
                return;
            }
            UndoRedoStack?.Redo();
            // The enabled state is refreshed only after a stack redo; the two earlier returns skip
            // it.
            Controller.UpdateUndoRedoEnabledState();
        }

        private bool CanExecuteRedo(object o)
        {
            // Mirrors the order in ExecuteRedo: a frame with undo focus keeps redo enabled even
            // when the layout stack cannot redo.
            if (GetFrameWithUndoFocus() != null)
            {
                return true;
            }
            return Controller != null && UndoRedoStack != null && UndoRedoStack.CanRedo;
        }

        #endregion

        #region Menu Button Click Events
        private void LayoutFrameRotateMenuButtonOnClick(object sender, RoutedEventArgs e)
        {
            MenuButtonClick(sender);
        }

        #endregion

        /// <summary>
        /// The current page number
        /// </summary>
        public int PageNumber
        {
            get
            {
                var view = LayoutPagesView;
                // A missing view reads as page 1; CurrentPosition is 0-based, so a position of 2
                // reads as page 3.
                return view == null ? 1 : view.CurrentPosition + 1;

            }
            set
            {
                if (value == PageNumber)
                {
                    return;
                }
                if (LayoutPages != null && LayoutPagesView != null)
                {
                    // Clamps into 1..Count; with 5 pages, a value of 0 gives page 1 and 9 gives
                    // page 5.
                    int page = Math.Max(1, value);
                    page = Math.Min(page, LayoutPages.Count);
                    // Clears the selection before the view moves, so no frame of the page being
                    // left stays selected.
                    DeselectAll();
                    LayoutPagesView.MoveCurrentToPosition(page - 1);
                }
                // Raised even when no page list exists yet, so bindings still re-read PageNumber.
                OnPropertyChanged("PageNumber");
            }
        }

        private void LayoutPagesViewCurrentChanged(object sender, EventArgs e)
        {
            if (LayoutPages != null && LayoutPagesView != null && LayoutPages.Count > 0)
            {
                int index = Math.Max(0, LayoutPagesView.CurrentPosition);
                // Clamps to Count - 1, so a position past the last page selects the last page; a
                // position of -1 (no current item) is raised to 0, the first page.
                index = Math.Min(index, LayoutPages.Count - 1);
                // Returns early when the page's scroll viewer is already shown, so a repeated
                // CurrentChanged does not re-parent the viewer or redo the layout and adorner work
                // below.
                if (LayoutCanvasBorder.Child == LayoutPages[index].LayoutScrollViewer)
                {
                    return;
                }

                LayoutCanvasBorder.Child = LayoutPages[index].LayoutScrollViewer;
            }

            // Runs after the page's scroll viewer is placed in the border, so the layout update
            // and adorner reapply act on the page that is now visible.
            if (CurrentPage != null)
            {
                CurrentPage.UpdatePageLayout();

                LayoutPagesVM.ReapplyAdornerLayer();
                // Takes the zoom from the page, so each page keeps its own scale and switching
                // pages restores it.
                Scale = CurrentPage.Scale;

            }

            OnPropertyChanged("PageNumber");
        }

        /// <summary>
        /// Set the current page (based on 1-based numbering).
        /// </summary>
        /// <param name="pageNum">The initial page number</param>
        public void SetCurrentPage(int pageNum)
        {
            if (LayoutPagesVM == null)
            {
                return;
            }
            PageNumber = pageNum;
        }

        /// <summary>
        /// Returns the number of items on a page.
        /// </summary>
        /// <param name="layoutPageIndex">The page number (0 based index).</param>
        /// <returns>The number of items on a page, or 0 if there is no such page.</returns>
        public int GetNumItemsOnPage(int layoutPageIndex)
        {
            int count = 0;
            var page = GetPage(layoutPageIndex);
            if (page != null)
            {
                count = page.GetNumItemsOnPage();
            }
            return count;
        }

        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        /// <value>
        /// The page. (Index is 0 based.)
        /// </value>
        /// <remarks>
        /// If you want to go to the first page and you don't know the total number of pages
        /// use -1 as the PageIndex. Values below -1 are ignored.
        /// </remarks>
        public int PageIndex
        {
            get
            {
                return PageNumber - 1;
            }

            set
            {
                // -1 maps to PageNumber 0, which the PageNumber setter clamps up to page 1;
                // anything lower is dropped here.
                if (value < -1)
                    return;

                if (value == PageIndex)
                {
                    return;
                }

                PageNumber = value + 1;
                OnPropertyChanged("PageIndex");
            }
        }

        /// <summary>
        /// The total number of pages in the print layout.
        /// </summary>
        public int NumberOfPages => LayoutPagesVM?.PageCount ?? 0;

        /// <summary>
        /// Handle new page event
        /// </summary>
        public void PageAdded()
        {
            // Find the last view created and init it with our new page size.
            if (LayoutPages.Count < 1)
            {
                return;
            }
            LayoutPage newPage = LayoutPages[LayoutPages.Count - 1];
            if (newPage == null)
            {
                return;
            }

            // Set the page count to the end.
            PageNumber = LayoutPages.Count;

           // Only the first page of a layout takes the initial grid size; later pages pass null to
           // Init.
           var defGridSize = (LayoutPagesVM == null || LayoutPagesVM.PageCount == 1)
                             ? _initialGridSize
                             : (int?) null;
            newPage.Init(Resources, defGridSize);

            SetDefaultLayoutContextMenu();
            Invalidate();
        }

        /// <summary>
        /// Allows an addin to create a custom frame on Layout. The addin must supply an object that
        /// implements IInternalAddInCustomFrame.
        /// You can get the object by calling: ApplicationServices.Current.CustomComponentManager.CreateFrontEndInstanceByFrontEndFullyQualifiedClassName.
        /// The name must be the fully qualified class name which is the namespace plus class name. To create that, our API on CustomComponentManager, please
        /// use Type.FullName to get the fully qualified class name which is the namespace plus class name.
        /// </summary>
        /// <param name="customFrame"></param>
        /// <returns></returns>
        public ICustomFrameControl AddCustomFrameControl(IInternalAddInCustomFrame customFrame)
        {
            return CurrentPage?.AddCustomFrameControl(customFrame);
        }

        public IActivatableCustomFrameControl AddActivatableCustomFrameControl(IInternalAddInCustomFrame customFrame)
        {
            return CurrentPage?.AddActivatableCustomFrameControl(customFrame);
        }

        public bool AddNoAddinCustomFrame(string addinMbxFileName, string seriliazedFileName, string xpsFileName, LayoutFrameProperties layoutFrameProperties)
        {
            return CurrentPage != null && CurrentPage.AddNoAddinCustomFrame(addinMbxFileName, seriliazedFileName, xpsFileName, layoutFrameProperties);
        }

        /// <summary>
        /// Broadcast the Frame Angle Changed event
        /// </summary>
        public event EventHandler<DesignerItem> FrameAngleChanged;

        /// <summary>
        /// Raise the FrameAngleChanged event
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnFrameAngleChanged(DesignerItem item)
        {
            FrameAngleChanged?.Invoke(this, item);
        }

        /// <summary>
        /// Get the canvas rectangle for this layout
        /// </summary>
        /// <param name="canvasRect">Rectangle defining the device coordinates of the current canvas.</param>
        public void GetCanvasRect(out System.Windows.Rect canvasRect)
        {
            canvasRect = new System.Windows.Rect();
            if (CurrentPage != null)
            {
                CurrentPage.GetCanvasRect(out canvasRect);
            }
        }

        /// <summary>
        /// Called when keys are pressed that need to be routed to the polyline control, which properly handles them.
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecutePolylineKeyOperations(object parameter)
        {
            CurrentPage?.ExecutePolylineKeyOperations(parameter);
        }

        private void ThumbnailsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the last item in the list is deleted,
            // the selectedItem is first cleared to null by the deletion.  Then, when the
            // selected item is set to the new last item in the list by LayoutPagesViewOnRemove in
            // SafeCollectionView, the selectionChanged fires again.  If the selectedItem is null
            // but the RemovedItems list isn't empty, set the selectedItem to be the first item in
            // the RemovedItems list.  This is the item that was previously selected and the one that
            // LayoutPagesViewOnRemove is about to set as the selected item in the case of the delete.  But
            // this code fires while the item is still in the list, minimizing the delete
            // delay caused by the extra screen update.  Also, setting the selection in the marked
            // code in LayoutPagesViewOnRemove would make the window flicker.
            if ((PageThumbnails.SelectedItem == null) && e.RemovedItems != null && e.RemovedItems.Count > 0)
            {
                object firstItem = e.RemovedItems[0];
                // Reselects only if the removed item is still in the list.
                if (PageThumbnails.Items.Contains(firstItem))
                {
                    PageThumbnails.SelectedItem = firstItem;
                }
            }
        }
        /// <summary>
        /// Handle page navigation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageNavigationClick(object sender, RoutedEventArgs e)
        {
            StartFocusTimer();
        }

        private void StartFocusTimer()
        {
            // Repeated clicks while a tick is pending restart the wait and do not attach the
            // handler again, so focus is set once after the last click.
            if (_focusPending)
            {
                // The timer is still awaiting to call UpdateFocusTimerOnTick.
                // Stop and re-start the timer to extend the click to another wait cycle.
                _focusTimer.Stop();
                _focusTimer.Start();
                return;
            }
            _focusPending = true;
            // The handler is attached for one tick only; UpdateFocusTimerOnTick detaches it and
            // clears the pending flag.
            _focusTimer.Tick += UpdateFocusTimerOnTick;
            _focusTimer.Start();
        }

        private void UpdateFocusTimerOnTick(object sender, EventArgs eventArgs)
        {
            // Stops first so the tick fires once per StartFocusTimer cycle.
            _focusTimer.Stop();

            _focusTimer.Tick -= UpdateFocusTimerOnTick;
            _focusPending = false;
            SetFocusToContent();
        }

        /// <summary>
        /// Enable/Disable the thumbnail view
        /// </summary>
        /// <param name="bEnable">true to Enable, false to Disable</param>
        /// <returns>previous state</returns>
        public bool EnableThumbnails(bool bEnable)
        {
            // Returns the earlier state so callers can put it back; the property is written only
            // when the state changes.
            bool previous = LayoutPages.EnableThumbnails;
            if (previous != bEnable)
            {
                LayoutPages.EnableThumbnails = bEnable;
            }

            return previous;
        }


        private void AddActionToUndoStack(IUndoRedoAction action)
        {
            UndoRedoStack?.Push(action);
            Controller?.UpdateUndoRedoEnabledState();
        }

        /// <summary>
        /// Clear the undo stack
        /// </summary>
        public void ClearUndoStack()
        {
            UndoRedoStack?.Clear();
            Controller?.UpdateUndoRedoEnabledState();
        }

        /// <summary>
        /// Set this to true to suppress the removal confirmations.
        /// </summary>
        public static bool SuppressRemovalConfirmations { get; set; }

        /// <summary>
        /// This is used in determining the options in a confirmation message
        ///that pops up for non undo-able deletions.
        /// </summary>
        public bool IsPageRemovalInteractive { get; set; }

        private void DeletePageButtonPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set on mouse press, before Click, so a removal started by the button is marked as
            // interactive.
            IsPageRemovalInteractive = true;
        }

        /// <summary>
        /// As part of the determination whether or not to pop up a confirm dialog at deletion of page or frames,
        ///MelsaNex will try to determine whether the deletion invalidates the Undo. If it does not, there
        ///will be no pop up dialog.
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public bool PageRemovalInvalidatesUndoStack(int pageNumber)
        {
            return true;
        }

        /// <summary>
        /// As part of the determination whether or not to pop up a confirm dialog at deletion of page or frames,
        ///MelsaNex will try to determine whether the deletion invalidates the Undo. If it does not, there
        ///will be no pop up dialog.
        ///This uses some public methods to determine if the deleted item cannot be undo-ed.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool FrameRemovalInvalidatesUndoStack(List<int> list)
        {

            // An explicit id list is looked up on the current page; custom frame controls never
            // count as blocking undo here, and ids with no matching item are skipped.
            if (list != null)
            {
                foreach (int id in list)
                {
                    DesignerItem item = GetDesignerItem(id, PageIndex);
                    if (item != null && !CanUndoFrameRemoval(item.Content as IFrame) && !(item.Content is ICustomFrameControl))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // With no list, the selected items are checked; a null selection means nothing is
                // removed, so undo is kept.
                var itemList = GetAllSelectedItems();
                if (itemList == null)
                {
                    return false;
                }
                foreach (var item in itemList)
                {
                    // The selected-items path has no custom-frame exception, unlike the id-list
                    // path above.
                    if (!CanUndoFrameRemoval(item.Content as IFrame))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool ConfirmNonUndoableAction(string title, string message, string checkbox, string confirm, string cancel)
        {
            var dialog = new MessageCheckBoxDialog(title,
                message,
                checkbox,
                confirm,
                cancel);
            var result = dialog.ShowModalDialog(_controller.GetDialogOwner(), true);

            // The "don't show again" box is honoured even when the user cancels, and it suppresses
            // confirmations for every LayoutControl, because the flag is static.
            if (dialog.IsCheckBoxChecked)
            {
                SuppressRemovalConfirmations = true;
            }

            // A dialog closed without a choice (null result) counts as a refusal.
            return result != null && result.Value;
        }

        /// <summary>
        /// Pops up a dialog to ask for confirmation for page deletion
        /// </summary>
        /// <returns></returns>
        public bool ConfirmPageRemoval()
        {
            // Checks run cheapest first: global suppression, then no active undo stack, then
            // whether removal breaks undo. Each one skips the dialog.
            if (SuppressRemovalConfirmations)
            {
                return true;
            }
            //UI action only. This is based on hard-coded or internal calls
            if (UndoRedoStack == null || !UndoRedoStack.IsEnabled)
            {
                return true;
            }
            if (!PageRemovalInvalidatesUndoStack(PageNumber))
            {
                return true;
            }

            var message = Resource.Layout_Confirm_Remove_Page_Message +
                                 Environment.NewLine +
                                 Environment.NewLine +
                                 Resource.Layout_Confirm_Are_You_Sure;
            return ConfirmNonUndoableAction(Resource.Layout_Confirm_Remove_Page_Title,
                message,
                Resource.Layout_Confirm_Dont_Show_Again,
                Resource.Layout_Confirm_Yes_Button,
                Resource.Layout_Confirm_No_Button);
        }

        /// <summary>
        /// Pops up a dialog to ask confirmation for deletion.
        /// </summary>
        /// <returns></returns>
        public bool ConfirmFrameRemoval()
        {
            if (SuppressRemovalConfirmations)
            {
                return true;
            }
            // With no undo stack, or one that is disabled, nothing can be lost, so removal goes
            // ahead without asking.
            if (UndoRedoStack != null && UndoRedoStack.IsEnabled)
            {
                if (!FrameRemovalInvalidatesUndoStack(null))
                {
                    return true;
                }
                string message = (UndoRedoStack != null && UndoRedoStack.IsEnabled) ?
                                  Resource.Layout_Confirm_Remove_Frame_History_Cleared :
                                  Resource.Layout_Confirm_Remove_Frame;
                message += Environment.NewLine +
                           Environment.NewLine +
                           Resource.Layout_Confirm_Are_You_Sure;
                return ConfirmNonUndoableAction(Resource.Layout_Confirm_Remove_Frame_Title,
                    message,
                    Resource.Layout_Confirm_Dont_Show_Again,
                    Resource.Layout_Confirm_Yes_Button,
                    Resource.Layout_Confirm_No_Button);
            }
            return true;
        }


        private bool HasTextFrameInEditMode()
        {
            bool active = false;
            var textFrames = GetSelectedTextFrames();
            // Returns true as soon as one selected text frame is being edited; null entries are
            // skipped.
            foreach (var frame in textFrames)
            {
                if (frame == null)
                {
                    continue;
                }

                active = frame.IsInEditMode;
                if (active)
                {
                    break;
                }
            }
            return active;
        }

        //Need to disable editing on a valid label before Layout.xpsConverter to
        //convert to xps for printing.
        //When Paste is done, this editing will have to be hit twice to become enabled.
        //This happens if the edit cursor is blinking while pasting.
        private DesignerItem DisableTextEditing()
        {
            DesignerItem editedItem = null;
            //Do handle multiselect.
            var textFrames = GetSelectedTextFrames();
            // Turns off editing only on the first editing frame found, and returns its item so
            // RestoreTextEditing can turn it back on.
            foreach (var frame in textFrames)
            {
                if (frame == null)
                {
                    continue;
                }
                if (frame.IsInEditMode)
                {
                    if (Controller != null)
                    {
                        //If we receive another text object while editing the first this flag ensures
                        //when we are in edit mode there is no control invalidation causing the user to escape
                        //out of text editing.
                        Controller.UpdateUndoButtons = false;
                    }
                    editedItem = frame.HostingDesignerItem;
                    frame.IsInEditMode = false;
                    break;
                }
            }

            return editedItem;
        }

        private void RestoreTextEditing(DesignerItem designerItem)
        {
            // A null item, or one whose content is not a text frame, is ignored, and
            // UpdateUndoButtons stays as it was.
            var textframe = designerItem?.Content as ITextFrameControl;
            if (textframe != null)
            {
                textframe.IsInEditMode = true;
                if (Controller != null)
                {
                    Controller.UpdateUndoButtons = true;
                }
            }
        }

        #region Layout

        internal LayoutControl Layout;
        internal System.Windows.Controls.DockPanel DockPanel;
        internal Border StatusBarBorder;
        internal StackPanel StatusBarMessagePanel;
        internal TextBlock StatusBarMessageText;
        internal StackPanel PagingStackPanel;
        internal PagingControl PageControl;
        internal Button AddPageButton;
        internal Button DeletePageButton;
        internal StackPanel ZoomingStackPanel;
        internal TeltaTro.MelsaNex.Controls.ZoomControl ZoomControl;
        internal Button FitInWindowButton;
        internal Border ToolBarBorder;
        internal System.Windows.Controls.ToolBarTray ToolBarTray;
        internal ToolBar ToolBarPageSetup;
        internal ToolBarPanel PageSetupPanel;
        internal Button PageSetupButton;
        internal Button PrintLayoutButton;
        internal Button PrintLayoutToPdfButton;
        internal Button SaveWindowAsButton;
        internal ToolBar ToolBarClipboard;
        internal ToolBarPanel ClipboardPanel;
        internal Button CutButton;
        internal Button CopyButton;
        internal Button PasteButton;
        internal ToolBar ToolBarFrames;
        internal Button FrameMenuButton;
        internal ContextMenu FrameMenu;
        internal MenuItem MenuItemNewMapFrame;
        internal Button BrowserFrameMenuButton;
        internal ContextMenu BrowserFrameMenu;
        internal MenuItem MenuItemNewBrowserFrame;
        internal Button AddShapesButton;
        internal ContextMenu ShapesMenu;
        internal MenuItem AddEllipse;
        internal MenuItem AddRectangle;
        internal MenuItem AddRoundedRectangle;
        internal MenuItem AddLine;
        internal Button ImageFrameButton;
        internal Button TextButton;
        internal ToolBar ToolBarTools;
        internal ToolBarPanel ArrowPanel;
        internal Button SelectButton;
        internal Button ZoomInButton;
        internal Button ZoomOutButton;
        internal Button PanButton;
        internal ToolBar ToolBarStyle;
        internal ToolBarPanel StylePanel;
        internal Button FrameChangeStyleButton;
        internal Button LineChangeStyleButton;
        internal Button ShapeChangeStyleButton;
        internal Button TextChangeStyleButton;
        internal Button TextJustifyMenuButton;
        internal ContextMenu TextJustifyMenu;
        internal MenuItem MenuItemTextLeft;
        internal MenuItem MenuItemTextCenter;
        internal MenuItem MenuItemTextRight;
        internal Button LineSpacingMenuButton;
        internal ContextMenu LineSpacingMenu;
        internal MenuItem MenuItemLineSpacingOne;
        internal MenuItem MenuItemLineSpacingOnePointFive;
        internal MenuItem MenuItemLineSpacingTwo;
        internal Button LayoutFrameRotateMenuButton;
        internal ContextMenu RotateFrameMenu;
        internal MenuItem FrameMenuItemHorizontal;
        internal MenuItem FrameMenuItemRotateNinety;
        internal MenuItem FrameMenuItemRotateTwoSeventy;
        internal ToolBar ToolBarAlign;
        internal ToolBarPanel GridsGuidesPanel;
        internal Button GuidelinesMenuButton;
        internal ContextMenu GuidelinesMenu;
        internal MenuItem MenuItemShowGrid;
        internal MenuItem MenuItemSnapToGrid;
        internal MenuItem GridSizeSubMenu;
        internal MenuItem GridSize0;
        internal MenuItem GridSize1;
        internal MenuItem GridSize2;
        internal MenuItem GridSize3;
        internal MenuItem GridSize4;
        internal MenuItem GridSize5;
        internal MenuItem GridSize6;
        internal MenuItem GridSize7;
        internal MenuItem GridSize8;
        internal MenuItem GridSize9;
        internal MenuItem GridSize10;
        internal MenuItem MenuItemAddVerticalGuideline;
        internal MenuItem MenuItemAddHorizontalGuideline;
        internal MenuItem MenuItemSnapLeftGuideline;
        internal MenuItem MenuItemSnapRightGuideline;
        internal MenuItem MenuItemSnapTopGuideline;
        internal MenuItem MenuItemSnapBottomGuideline;
        internal MenuItem MenuItemAlignHorizontalCenter;
        internal MenuItem MenuItemAlignVerticalCenter;
        internal MenuItem MenuItemEnableGuidelines;
        internal MenuItem MenuItemClearAllGuidelines;
        internal Grid DockPanelPage;
        internal ScrollViewer ThumbnailScrollViewer;
        internal ListBox PageThumbnails;
        internal Border LayoutCanvasBorder;

        /// <summary>
        /// Builds the controls of the layout window.
        /// </summary>
        public void InitializeComponent()
        {
            Layout = this;

            // Status bar: messages, paging and zooming
            StatusBarMessageText = new TextBlock();
            StatusBarMessagePanel = new StackPanel { Orientation = Orientation.Horizontal };
            StatusBarMessagePanel.Children.Add(StatusBarMessageText);

            PageControl = new PagingControl();
            AddPageButton = new Button();
            AddPageButton.Click += PageNavigationClick;
            DeletePageButton = new Button();
            DeletePageButton.IsEnabledChanged += button_IsEnabledChanged;
            DeletePageButton.Click += PageNavigationClick;
            DeletePageButton.PreviewMouseDown += DeletePageButtonPreviewMouseDown;
            PagingStackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            PagingStackPanel.Children.Add(PageControl);
            PagingStackPanel.Children.Add(AddPageButton);
            PagingStackPanel.Children.Add(DeletePageButton);

            ZoomControl = new TeltaTro.MelsaNex.Controls.ZoomControl();
            FitInWindowButton = new Button();
            ZoomingStackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            ZoomingStackPanel.Children.Add(ZoomControl);
            ZoomingStackPanel.Children.Add(FitInWindowButton);

            var statusBarPanel = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(ZoomingStackPanel, Dock.Right);
            System.Windows.Controls.DockPanel.SetDock(PagingStackPanel, Dock.Right);
            statusBarPanel.Children.Add(ZoomingStackPanel);
            statusBarPanel.Children.Add(PagingStackPanel);
            statusBarPanel.Children.Add(StatusBarMessagePanel);
            StatusBarBorder = new Border { Child = statusBarPanel };

            // Page setup tool bar
            PageSetupButton = new Button();
            PrintLayoutButton = new Button();
            PrintLayoutToPdfButton = new Button();
            SaveWindowAsButton = new Button();
            PageSetupPanel = new ToolBarPanel { Orientation = Orientation.Horizontal };
            PageSetupPanel.Children.Add(PageSetupButton);
            PageSetupPanel.Children.Add(PrintLayoutButton);
            PageSetupPanel.Children.Add(PrintLayoutToPdfButton);
            PageSetupPanel.Children.Add(SaveWindowAsButton);
            ToolBarPageSetup = new ToolBar();
            ToolBarPageSetup.Items.Add(PageSetupPanel);

            // Clipboard tool bar
            CutButton = new Button();
            CopyButton = new Button();
            PasteButton = new Button();
            ClipboardPanel = new ToolBarPanel { Orientation = Orientation.Horizontal };
            ClipboardPanel.Children.Add(CutButton);
            ClipboardPanel.Children.Add(CopyButton);
            ClipboardPanel.Children.Add(PasteButton);
            ToolBarClipboard = new ToolBar();
            ToolBarClipboard.Items.Add(ClipboardPanel);

            // Frames tool bar
            MenuItemNewMapFrame = new MenuItem();
            FrameMenu = new ContextMenu();
            FrameMenu.Items.Add(MenuItemNewMapFrame);
            FrameMenuButton = new Button();
            AttachMenuButton(FrameMenuButton, FrameMenu, MapFrameMenuButtonClick);

            MenuItemNewBrowserFrame = new MenuItem();
            BrowserFrameMenu = new ContextMenu();
            BrowserFrameMenu.Items.Add(MenuItemNewBrowserFrame);
            BrowserFrameMenuButton = new Button();
            AttachMenuButton(BrowserFrameMenuButton, BrowserFrameMenu, BrowserFrameMenuButtonClick);

            AddEllipse = new MenuItem();
            AddEllipse.Click += ShapesDrawEllipseClick;
            AddRectangle = new MenuItem();
            AddRectangle.Click += ShapesDrawRectangleClick;
            AddRoundedRectangle = new MenuItem();
            AddRoundedRectangle.Click += ShapesDrawRoundedRectClick;
            AddLine = new MenuItem();
            AddLine.Click += ShapesDrawLineClick;
            ShapesMenu = new ContextMenu();
            ShapesMenu.Items.Add(AddEllipse);
            ShapesMenu.Items.Add(AddRectangle);
            ShapesMenu.Items.Add(AddRoundedRectangle);
            ShapesMenu.Items.Add(AddLine);
            AddShapesButton = new Button();
            AttachMenuButton(AddShapesButton, ShapesMenu, DrawShapesMenuButtonClick);

            ImageFrameButton = new Button();
            TextButton = new Button();

            ToolBarFrames = new ToolBar();
            ToolBarFrames.Items.Add(FrameMenuButton);
            ToolBarFrames.Items.Add(BrowserFrameMenuButton);
            ToolBarFrames.Items.Add(AddShapesButton);
            ToolBarFrames.Items.Add(ImageFrameButton);
            ToolBarFrames.Items.Add(TextButton);

            // Tools tool bar
            SelectButton = new Button();
            ZoomInButton = new Button();
            ZoomOutButton = new Button();
            PanButton = new Button();
            ArrowPanel = new ToolBarPanel { Orientation = Orientation.Horizontal };
            ArrowPanel.Children.Add(SelectButton);
            ArrowPanel.Children.Add(ZoomInButton);
            ArrowPanel.Children.Add(ZoomOutButton);
            ArrowPanel.Children.Add(PanButton);
            ToolBarTools = new ToolBar();
            ToolBarTools.Items.Add(ArrowPanel);

            // Style tool bar
            FrameChangeStyleButton = new Button();
            LineChangeStyleButton = new Button();
            ShapeChangeStyleButton = new Button();
            TextChangeStyleButton = new Button();
            StylePanel = new ToolBarPanel { Orientation = Orientation.Horizontal };
            StylePanel.Children.Add(FrameChangeStyleButton);
            StylePanel.Children.Add(LineChangeStyleButton);
            StylePanel.Children.Add(ShapeChangeStyleButton);
            StylePanel.Children.Add(TextChangeStyleButton);

            MenuItemTextLeft = new MenuItem();
            MenuItemTextCenter = new MenuItem();
            MenuItemTextRight = new MenuItem();
            TextJustifyMenu = new ContextMenu();
            TextJustifyMenu.Items.Add(MenuItemTextLeft);
            TextJustifyMenu.Items.Add(MenuItemTextCenter);
            TextJustifyMenu.Items.Add(MenuItemTextRight);
            TextJustifyMenuButton = new Button();
            AttachMenuButton(TextJustifyMenuButton, TextJustifyMenu, TextJustifyMenuButtonClick);

            MenuItemLineSpacingOne = new MenuItem();
            MenuItemLineSpacingOnePointFive = new MenuItem();
            MenuItemLineSpacingTwo = new MenuItem();
            LineSpacingMenu = new ContextMenu();
            LineSpacingMenu.Items.Add(MenuItemLineSpacingOne);
            LineSpacingMenu.Items.Add(MenuItemLineSpacingOnePointFive);
            LineSpacingMenu.Items.Add(MenuItemLineSpacingTwo);
            LineSpacingMenuButton = new Button();
            AttachMenuButton(LineSpacingMenuButton, LineSpacingMenu, LineSpacingMenuButtonClick);

            FrameMenuItemHorizontal = new MenuItem();
            FrameMenuItemRotateNinety = new MenuItem();
            FrameMenuItemRotateTwoSeventy = new MenuItem();
            RotateFrameMenu = new ContextMenu();
            RotateFrameMenu.Items.Add(FrameMenuItemHorizontal);
            RotateFrameMenu.Items.Add(FrameMenuItemRotateNinety);
            RotateFrameMenu.Items.Add(FrameMenuItemRotateTwoSeventy);
            LayoutFrameRotateMenuButton = new Button { ContextMenu = RotateFrameMenu };
            LayoutFrameRotateMenuButton.Click += LayoutFrameRotateMenuButtonOnClick;

            ToolBarStyle = new ToolBar();
            ToolBarStyle.Items.Add(StylePanel);
            ToolBarStyle.Items.Add(TextJustifyMenuButton);
            ToolBarStyle.Items.Add(LineSpacingMenuButton);
            ToolBarStyle.Items.Add(LayoutFrameRotateMenuButton);

            // Grids and guidelines tool bar
            MenuItemShowGrid = new MenuItem();
            MenuItemShowGrid.Click += MenuItemShowGridClick;
            MenuItemSnapToGrid = new MenuItem();
            MenuItemSnapToGrid.Click += MenuItemSnapToGridClick;
            GridSizeSubMenu = new MenuItem();
            GridSize0 = AddGridSizeMenuItem();
            GridSize1 = AddGridSizeMenuItem();
            GridSize2 = AddGridSizeMenuItem();
            GridSize3 = AddGridSizeMenuItem();
            GridSize4 = AddGridSizeMenuItem();
            GridSize5 = AddGridSizeMenuItem();
            GridSize6 = AddGridSizeMenuItem();
            GridSize7 = AddGridSizeMenuItem();
            GridSize8 = AddGridSizeMenuItem();
            GridSize9 = AddGridSizeMenuItem();
            GridSize10 = AddGridSizeMenuItem();
            MenuItemAddVerticalGuideline = new MenuItem();
            MenuItemAddHorizontalGuideline = new MenuItem();
            MenuItemSnapLeftGuideline = new MenuItem();
            MenuItemSnapRightGuideline = new MenuItem();
            MenuItemSnapTopGuideline = new MenuItem();
            MenuItemSnapBottomGuideline = new MenuItem();
            MenuItemAlignHorizontalCenter = new MenuItem();
            MenuItemAlignVerticalCenter = new MenuItem();
            MenuItemEnableGuidelines = new MenuItem();
            MenuItemEnableGuidelines.Click += MenuItemEnableGuidelinesClick;
            MenuItemClearAllGuidelines = new MenuItem();

            GuidelinesMenu = new ContextMenu();
            GuidelinesMenu.Items.Add(MenuItemShowGrid);
            GuidelinesMenu.Items.Add(MenuItemSnapToGrid);
            GuidelinesMenu.Items.Add(GridSizeSubMenu);
            GuidelinesMenu.Items.Add(MenuItemAddVerticalGuideline);
            GuidelinesMenu.Items.Add(MenuItemAddHorizontalGuideline);
            GuidelinesMenu.Items.Add(MenuItemSnapLeftGuideline);
            GuidelinesMenu.Items.Add(MenuItemSnapRightGuideline);
            GuidelinesMenu.Items.Add(MenuItemSnapTopGuideline);
            GuidelinesMenu.Items.Add(MenuItemSnapBottomGuideline);
            GuidelinesMenu.Items.Add(MenuItemAlignHorizontalCenter);
            GuidelinesMenu.Items.Add(MenuItemAlignVerticalCenter);
            GuidelinesMenu.Items.Add(MenuItemEnableGuidelines);
            GuidelinesMenu.Items.Add(MenuItemClearAllGuidelines);
            GuidelinesMenuButton = new Button();
            AttachMenuButton(GuidelinesMenuButton, GuidelinesMenu, GridsGuidelinesMenuButtonClick);

            GridsGuidesPanel = new ToolBarPanel { Orientation = Orientation.Horizontal };
            GridsGuidesPanel.Children.Add(GuidelinesMenuButton);
            ToolBarAlign = new ToolBar();
            ToolBarAlign.Items.Add(GridsGuidesPanel);

            ToolBarTray = new System.Windows.Controls.ToolBarTray();
            ToolBarTray.SizeChanged += ToolbarTraySizeChanged;
            ToolBarTray.PreviewMouseDown += ToolBarTrayOnPreviewMouseDown;
            ToolBarTray.ToolBars.Add(ToolBarPageSetup);
            ToolBarTray.ToolBars.Add(ToolBarClipboard);
            ToolBarTray.ToolBars.Add(ToolBarFrames);
            ToolBarTray.ToolBars.Add(ToolBarTools);
            ToolBarTray.ToolBars.Add(ToolBarStyle);
            ToolBarTray.ToolBars.Add(ToolBarAlign);
            ToolBarBorder = new Border { Child = ToolBarTray };

            // Page area: thumbnails and the page canvas
            PageThumbnails = new ListBox();
            PageThumbnails.SelectionChanged += ThumbnailsSelectionChanged;
            PageThumbnails.PreviewMouseRightButtonUp += RightClickOnThumbnailList;
            PageThumbnails.PreviewMouseWheel += PageThumbnailsPreviewMouseWheel;
            PageThumbnails.PreviewKeyDown += PageThumbnailPreviewKeyDown;
            ThumbnailScrollViewer = new ScrollViewer { Content = PageThumbnails };
            LayoutCanvasBorder = new Border();

            DockPanelPage = new Grid();
            DockPanelPage.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            DockPanelPage.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(ThumbnailScrollViewer, 0);
            Grid.SetColumn(LayoutCanvasBorder, 1);
            DockPanelPage.Children.Add(ThumbnailScrollViewer);
            DockPanelPage.Children.Add(LayoutCanvasBorder);

            DockPanel = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(StatusBarBorder, Dock.Bottom);
            System.Windows.Controls.DockPanel.SetDock(ToolBarBorder, Dock.Top);
            DockPanel.Children.Add(StatusBarBorder);
            DockPanel.Children.Add(ToolBarBorder);
            DockPanel.Children.Add(DockPanelPage);

            Content = DockPanel;
            InitializeResources();
        }

        /// <summary>
        /// Every menu button gets the same preview handlers for opening its context menu, plus its
        /// own Click handler.
        /// </summary>
        private void AttachMenuButton(Button button, ContextMenu menu, RoutedEventHandler click)
        {
            button.ContextMenu = menu;
            button.PreviewMouseLeftButtonDown += MenuButtonPreviewMouseLeftButtonDown;
            button.PreviewMouseRightButtonUp += MenuButtonPreviewMouseRightButtonUp;
            button.Click += click;
        }

        /// <summary>
        /// GridSizeSubMenu must exist before this runs, because each item is added to it in order;
        /// GridSize0 becomes the first entry.
        /// </summary>
        private MenuItem AddGridSizeMenuItem()
        {
            var item = new MenuItem { Tag = GridSizeSubMenu.Items.Count.ToString() };
            item.Click += GridSizeSubmenuClick;
            GridSizeSubMenu.Items.Add(item);
            return item;
        }

        #endregion

    }
}
