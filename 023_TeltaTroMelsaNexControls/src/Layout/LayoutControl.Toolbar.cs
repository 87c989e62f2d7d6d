#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using mibase;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using Action = System.Action;
using UserControl = System.Windows.Controls.UserControl;

#endregion

#pragma warning disable 0067
namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl : UserControl,
        ILayoutView,
        IFrameMovement,
        INotifyPropertyChanged,
        ILegendDesignerView,
        ILayoutCommand,
        IDisposable,
        IDesignerControl

    {
        private void ShowSymbolStyleDialog(DesignerItem designerItem)
        {
            if (designerItem?.Content is ISymbolFrameControl frameCtrl)
            {
                object properties = frameCtrl.Properties;
                if (Controller.ShowSymbolDialog(ref properties))
                {
                    // A result of another type is ignored, leaving the symbol unchanged and the
                    // current symbol as it was.
                    SymbolProperties newSymbolProperties = properties as SymbolProperties;
                    if (newSymbolProperties != null)
                    {
                        List<DesignerItem> designerItems = new List<DesignerItem> { designerItem };
                        UpdateSymbolItems(designerItems, newSymbolProperties);
                        // The chosen symbol also becomes the controller's current symbol, so the
                        // next symbol drawn uses it.
                        Controller.SetCurrentSymbol(newSymbolProperties);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // While the GUI is disabled the double-click is marked handled so no child reacts to
            // it.
            if (_bDisableGui)
            {
                e.Handled = true;
                return;
            }

            System.Windows.Media.Visual visual = e.OriginalSource as Visual;

            DesignerItem designerItem = TeltaTro.MelsaNex.Controls.MiVisualTreeHelper.FindParent<DesignerItem>(visual);

            HandleMouseDoubleClick(designerItem);
        }

        private void HandleMouseDoubleClick(DesignerItem designerItem)
        {
            if (designerItem != null && CurrentPage != null)
            {
                if (designerItem.Content is ITextFrameControl)
                {
                    CurrentPage.HandleTextFrameDoubleClick(designerItem);
                }
                else if (designerItem.Content is IShapeFrameControl)
                {
                    CurrentPage.HandleShapeFrameDoubleClick(designerItem);
                }
                else if (designerItem.Content is ISymbolFrameControl)
                {
                    // The symbol dialog opens only for a double-click on the single selected
                    // frame.
                    if (CurrentPage.HasSingleSelection && designerItem.IsSelected)
                    {
                        ShowSymbolStyleDialog(designerItem);
                    }
                }
                else if (designerItem.Content is LegendControl)
                {
                    OnLegendMouseDoubleClick(designerItem);
                }
                else if (designerItem.Content is ImageFrameControl)
                {
                    OnImageMouseDoubleClick(designerItem);
                }

                // Under the new UX the controller is told of every frame double-click, besides the
                // content-specific handling above.
                if (RunTimeConditionalCodeInfo.NewUx)
                {
                    var frame = designerItem.Content as IFrame;
                    if (frame != null)
                    {
                        Controller?.NotifyFrameMouseDoubleClicked(frame);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an empty frame to the page at the specified coordinates
        /// </summary>
        public IFrame AddEmptyFrame(double x, double y, double width, double height, int zIndex = Int32.MaxValue)
        {
            // The public Add*Frame overloads take page coordinates in inches measured from the
            // page minimum; index -1 is passed to the inner overloads. Those with try/catch return
            // null or false on any exception.
            LayoutFrameProperties lfprops = new LayoutFrameProperties(this.CurrentPage.MinCoordInches) { X1 = x, Y1 = y, Width = width, Height = height, ZIndex = zIndex };
            return AddEmptyFrame(lfprops, null, -1);
        }

        /// <summary>
        /// Adds a map frame to the page at the specified coordinates
        /// </summary>
        public IActivatableFrame AddMapFrame(IntPtr srcWinId, double x, double y, double width, double height, int zIndex = Int32.MaxValue)
        {
            IActivatableFrame mapFrame = null;

            try
            {
                LayoutFrameProperties lfprops = new LayoutFrameProperties(this.CurrentPage.MinCoordInches) { X1 = x, Y1 = y, Width = width, Height = height, ZIndex = zIndex };
                mapFrame = AddMapFrame(srcWinId, lfprops, -1);
            }
            catch (Exception) { }

            return mapFrame;
        }

        /// <summary>
        /// Adds an instance of IActivatableFrame to the page at the specified coordinates
        /// </summary>
        public IActivatableFrame AddFrame(UserControl userControl, double x, double y, double width, double height, int zIndex = Int32.MaxValue)
        {
            IActivatableFrame actfram = null;

            try
            {
                LayoutFrameProperties lfprops = new LayoutFrameProperties(this.CurrentPage.MinCoordInches) { X1 = x, Y1 = y, Width = width, Height = height, ZIndex = zIndex };
                actfram = AddFrame(userControl, lfprops, -1);
            }
            catch (Exception) { }

            return actfram;
        }

        public bool AddTextFrame(ITextFrameControl textFrame, double x, double y, double width, double height, bool isUiCreated, int zIndex = int.MaxValue)
        {
            bool added = false;

            try
            {
                LayoutFrameProperties lfprops = new LayoutFrameProperties(this.CurrentPage.MinCoordInches) { X1 = x, Y1 = y, Width = width, Height = height, ZIndex = zIndex };
                added = AddTextFrame(textFrame, lfprops, isUiCreated, false, -1);
            }
            catch (Exception) { }

            return added;
        }

        public bool AddImageFrame(ImageFrameControl imageFrameControl, double x, double y, double width, double height, int zIndex = int.MaxValue)
        {
            bool added = false;

            try
            {
                LayoutFrameProperties lfprops = new LayoutFrameProperties(this.CurrentPage.MinCoordInches) { X1 = x, Y1 = y, Width = width, Height = height, ZIndex = zIndex };
                added = AddImageFrame(imageFrameControl, lfprops, -1);
            }
            catch (Exception) { }

            return added;
        }

        private void OnFrameActivating(object sender, FrameActivatingEventArgs e)
        {
            IActivatableFrame actframe = sender as IActivatableFrame;
            if (actframe == null)
                return;

            // When a frame is activated, the layout first switches to the page holding it, then
            // records its z-order so it can be restored on deactivation, then lifts it to the top.
            if (e.Activating)   // coming from inactive to active
            {
                if (!actframe.Active)
                {
                    // Find host layout owner and make it active
                    int? pageNum = Controller?.GetPageNumberForWindow(actframe.FrameWin);

                    if (pageNum != null && PageNumber != pageNum.Value)
                        PageNumber = pageNum.Value;

                    // NormalZIndex must be stored before MoveFrameToZTop, because after the move
                    // GetFrameZIndex would return the top index.
                    actframe.NormalZIndex = GetFrameZIndex(actframe);
                    MoveFrameToZTop(actframe);
                }
            }
            else // coming from active to inactive. Make it back to the normal plane
            {
                if (actframe.Active == true)
                {
                    // Deactivation puts the frame back at the z-index saved when it was activated.
                    MoveFrameToZIndex(actframe, actframe.NormalZIndex);
                }
            }
        }

        private void OnFrameActivated(object sender, EventArgs e)
        {
            IActivatableFrame actframe = sender as IActivatableFrame;

            if (actframe != null)
            {
                if (actframe.Active)
                {
                    ResetToolDefaults();
                    // Turn off all other frames. ActiveFrame was coming across
                    // true even with out deactivating the other frames.
                    MakeAllInactive(actframe);
                }

                DesignerItem di = TeltaTro.MelsaNex.Controls.MiVisualTreeHelper.FindParent<DesignerItem>(actframe as System.Windows.Media.Visual);
                if (di != null)
                {
                    // An active frame takes mouse input for its own content, so dragging and the
                    // border are turned off while it is active, and frame styling is only offered
                    // for a selected inactive frame.
                    di.IsDragDisabled = actframe.Active; // if active, dragging is disabled

                    di.ShowBorder(!actframe.Active);
                    EnableToolBarButton(FrameChangeStyleButton, !actframe.Active && di.IsSelected);
                }

                Controller.SetFrontWindow(actframe, actframe.Active, true);

                SetDefaultLayoutContextMenu();
            }
        }

        public IActivatableFrame ReplaceWithMap(int frameId, int layoutPageIndex, IntPtr srcWinId, double width, double height)
        {
            MapFrameControl mapFrame;
            IActivatableFrame actframe;

            // Null comes back for an unknown frame, a failed replace, or a SystemException; a
            // control that was built but not placed is disposed in each of those cases.
            if (Controller != null && ValidFrameId(frameId, layoutPageIndex))
            {
                mapFrame = null;

                try
                {
                    mapFrame = new MapFrameControl(Controller, srcWinId, width, height);
                    if (ReplaceFrameContent(frameId, layoutPageIndex, mapFrame))
                    {
                        // Event handlers are hooked only after the new map is in the tree, and the
                        // frame starts inactive.
                        UpdateLayout();
                        mapFrame.Active = false;
                        mapFrame.Activating += OnFrameActivating;
                        mapFrame.Activated += OnFrameActivated;
                    }
                    else
                    {
                        DisposeContent(mapFrame);
                        mapFrame = null;
                    }
                    actframe = mapFrame;
                }
                catch (SystemException)
                {
                    DisposeContent(mapFrame);
                    actframe = null;
                }
            }
            else
            {
                return null;
            }

            return actframe;
        }

        /// <summary>
        /// Replaces the item at the given index with an empty frame control
        /// </summary>
        public bool ClearFrame(int itemNum, int layoutPageIndex)
        {
            bool cleared = false;

            try
            {
                DesignerItem di = GetDesignerItem(itemNum, layoutPageIndex);
                if(di != null)
                {
                    EmptyFrameControl emptyFrm = new EmptyFrameControl(Controller);

                    // If the frame is clipped to window, it may cause the frame length to be 0 when
                    // EmptyFrameControl is added in place of the map. This causes the prompting dialog
                    // even if ReplaceFrameContent will go successfully.
                    bool doNotAlterUndoRedo = !CanUndoFrameRemoval(di.Content as IFrame);

                    cleared = ReplaceFrameContent(itemNum, layoutPageIndex, emptyFrm);

                    if (cleared)
                    {
                        di.Reset();
                        Controller.NotifyFrameContentsRemoved(itemNum, layoutPageIndex, emptyFrm.UniqueFrameId);
                    }

                    // If original frame is clipped to window, fool the OnSelectionChanged into
                    // thinking there has been no event so no need to turn off undo/redo
                    if (doNotAlterUndoRedo)
                    {
                        UndoRedoStack?.Clear();
                        Controller?.UpdateUndoRedoEnabledState();
                    }
                }
            }
            catch (Exception)
            {
                cleared = false;
            }

            return cleared;
        }

        /// <summary>
        /// Replaces the frame object with the UserControl provided. Works for both Map as well as EmptyFrame objects in LayoutCanvas.
        /// The argument UserControl must inherit from the IFrame interface to have the contents copied. Otherwise, the contents of 
        /// of the UserControl provided will be ignored.
        /// </summary>
        public bool ReplaceFrame(int itemNum, int layoutPageIndex, UserControl userControl)
        {
            // userControl must implement IFrame; otherwise the cast gives null,
            // ReplaceFrameContent refuses it and false is returned.
            if (ValidFrameId(itemNum, layoutPageIndex) && ReplaceFrameContent(itemNum, layoutPageIndex, (userControl as IFrame)))
            {
                IActivatableFrame actFrame = userControl as IActivatableFrame;
                if (actFrame != null)
                {
                    actFrame.Activating += OnFrameActivating;
                    actFrame.Activated += OnFrameActivated;
                    actFrame.Active = false;
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Most typical function to call when replacing content. It could either be an instance of MapFrameControl, EmptyFrameControl
        /// or a user defined one. If the new content needs any special customization, a more specialized version of this function 
        /// will be needed. Check for instance ReplaceWithMap() or ClearFrame()
        /// </summary>
        private bool ReplaceFrameContent(int index, int layoutPageIndex, IFrame newContent)
        {
            bool result = false;

            try
            {
                if (Controller != null && newContent != null)
                {
                    DesignerItem rectToReplace = GetDesignerItem(index, layoutPageIndex);
                    if (rectToReplace != null)
                    {
                        var content = rectToReplace.Content as IFrame;
                        if (content != null)
                        {
                            // Content that refuses removal blocks the replace; the item keeps its
                            // old content and false is returned.
                            if (!content.CanRemoveContent)
                                return false;

                            // Need to save the Width and Height and set those 
                            // back to the DesignerItem from the current content so that the item 
                            // remains at the same places after the content is copied from the 
                            // given frame, if any.
                            if (Double.IsNaN(rectToReplace.Width))
                                rectToReplace.Width = rectToReplace.ActualWidth;
                            if (Double.IsNaN(rectToReplace.Height))
                                rectToReplace.Height = rectToReplace.ActualHeight;

                            // The old content is disposed before the notification, and after that
                            // it must not be reused.
                            DisposeContent(content);
                            content.NotifyContentRemoved();
                        }
                        rectToReplace.Content = newContent;
                        rectToReplace.IsDragDisabled = false;
                        // Empty frames can never have dragging disabled; any other content may
                        // turn drag off once it becomes active.
                        rectToReplace.CanDisableDrag = !(newContent is EmptyFrameControl);
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private int GetFrameZIndex(IFrame iFrame)
        {
            // Int32.MinValue is returned when the frame's page cannot be resolved.
            int zIndex = Int32.MinValue; // sentinel
            int layoutPageIdx;

            int itemNum = GetItemNumAndPageIndex(iFrame, out layoutPageIdx);
            LayoutPage layoutPage = GetPage(layoutPageIdx);

            if (layoutPage != null)
            {
                zIndex = layoutPage.GetFrameZIndex(itemNum);
            }

            return zIndex;
        }

        public LayoutCanvas GetLayoutCanvasForPage(int layoutPageIndex)
        {
            if (!IsValidPageNum(layoutPageIndex))
                return null;

            return LayoutPages[layoutPageIndex].LayoutCanvas;
        }

        public bool IsValidPageNum(int layoutPageIndex)
        {
            return (LayoutPages != null && layoutPageIndex >= 0 && layoutPageIndex < LayoutPages.Count);
        }

        /// <summary>
        /// Checks if the index provided is between zero and the last index of the list of elements contained in the LayoutCanvas
        /// </summary>
        private bool ValidFrameId(int itemNum, int layoutPageIndex)
        {
            LayoutCanvas to = GetLayoutCanvasForPage(layoutPageIndex);
            // A frame id is a child index on the page canvas, valid from 0 to Count - 1; an
            // insertion index may also equal Count.
            return (to != null && (itemNum >= 0 && itemNum < to.Children.Count));
        }

        /// <summary>
        /// Determines if an instance of DesignerItem can be added at the index provided. The index would be valid if it is lesser than
        /// or equal to the number of elements contained in the LayoutCanvas.
        /// </summary>
        private bool ValidInsertionIndex(int index, int layoutPageIndex)
        {
            LayoutCanvas to = GetLayoutCanvasForPage(layoutPageIndex);
            return (to != null && to.ValidItemInsertionIndex(index));
        }

        /// <summary>
        /// Calls the MapWindow to notify the Window interop for any modifications to the LayoutControl.
        /// An item by item computation of the Bounds cannot be obtained in WPF, hence the Window interop would need 
        /// to call described functions in order to compute the extents and other properties of the LayoutControl.
        /// </summary>
        private void NotifyLayoutCanvasChanged()
        {
            Controller?.NotifyWinContentsChanged();
        }

        public void NotifyFrameContentChanged()
        {
            CurrentPage?.NotifyFrameContentChanged();
        }

        /// <summary>
        /// Event Handler for the Tray size changed. This will cause the popping of the Toolbar buttons, when the size is increased and places them 
        /// in the overflow dropdown, for the otherwise.
        /// </summary>
        private void ToolbarTraySizeChanged(object sender, SizeChangedEventArgs e)
        {
            _visCtrl?.Apply(ActualWidth);
            // The overflow pass runs twice over all toolbars; the intent appears to be to let a
            // toolbar react after others have moved buttons into or out of their overflow.
            for (int i = 0; i < 2; i++)
            {
                ToolbarSizechanged(ToolBarPageSetup);
                ToolbarSizechanged(ToolBarClipboard);
                ToolbarSizechanged(ToolBarFrames);
                ToolbarSizechanged(ToolBarAlign);
                ToolbarSizechanged(ToolBarStyle);
                ToolbarSizechanged(ToolBarTools);
            }
        }

        /// <summary>
        /// This will handle the Title in the OverFlow button for the toolbars. When empty, the header should not be seen.
        /// </summary>
        private static void ToolbarSizechanged(object sender)
        {
            //fb68126 - opacity and visibility
            ToolBar toolBar = sender as ToolBar;
            // The overflow button only exists once the toolbar template is applied; before that
            // the lookup yields null and nothing changes.
            var overFlowButton = toolBar?.Template.FindName("OverflowButton", toolBar) as ToggleButton;
            if (overFlowButton != null)
            {
                if (overFlowButton.IsEnabled)
                {
                    overFlowButton.Opacity = 1;
                    if (toolBar.Header is UIElement header)
                    {
                        header.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    overFlowButton.Opacity = 0.3;
                    if (toolBar.Header is UIElement header)
                    {
                        header.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);

            if (Controller == null)
                return;

            // ContextMenuTarget is cleared first so a right-click that hits no frame never acts on
            // the previous target.
            ContextMenuTarget = null;

            // Avoid the shade being brought up when the layout window is inactive
            if (e.OriginalSource is Visual)
            {
                if (e.OriginalSource is LayoutCanvas)
                {
                    // fb68477 - Right-click menu items not available when layout window is inactive (2014)
                    Controller.MakeLayoutFront();

                    ContextMenu contMenu;
                    contMenu = RunTimeConditionalCodeInfo.NewUx ? LayoutContextMenus.CanvasContextMenu : Resources["CanvasContextMenuKey"] as ContextMenu;

                    if (contMenu != null && (!_bDisableGui))
                    {
                        UIElement element = e.OriginalSource as UIElement;

                        contMenu.PlacementTarget = element;
                        contMenu.Placement = PlacementMode.MousePoint;
                        // The service placement is set as well as the menu's own, so the menu
                        // opens at the mouse when WPF opens it itself.
                        ContextMenuService.SetPlacement(element, PlacementMode.MousePoint);
                        
                        contMenu.IsOpen = true;
                    }
                }
                else
                {
                    DesignerItem di = null;

                    if (e.OriginalSource is Rectangle)
                    {
                        di = (e.OriginalSource as Rectangle).DataContext as DesignerItem;
                    }
                    else if (e.OriginalSource is Border)
                    {
                        di = (e.OriginalSource as Border).DataContext as DesignerItem;
                    }
                    else if (e.Source is ITextFrameControl) // fb68299
                    {
                        TextFrameControl tfc = e.Source as TextFrameControl;
                        if (tfc != null && tfc.IsInEditMode)
                        {
                            di = tfc.HostingDesignerItem;
                        }
                    }

                    if (di != null)
                    {
                        ContextMenuTarget = di;

                        // fb68477 - Right-click menu items not available when layout window is inactive
                        var activeFrame = ((ContentControl)di).Content as IActivatableFrame;
                        // The layout is brought to the front unless the clicked frame is itself
                        // active, so the menu items are available.
                        if (activeFrame == null || !activeFrame.Active)
                            Controller.MakeLayoutFront();
                        
                        ContextMenu contMenu;
                        contMenu = RunTimeConditionalCodeInfo.NewUx ? LayoutContextMenus.FrameContextMenu : Resources["FrameContextMenuKey"] as ContextMenu;

                        if (contMenu != null && (!_bDisableGui))
                        {
                            contMenu.PlacementTarget = di;
                            contMenu.Placement = PlacementMode.MousePoint;
                            ContextMenuService.SetPlacement(di, PlacementMode.MousePoint);

                            contMenu.IsOpen = true;
                        }
                    }
                }
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            IActivatableFrame actFrm = GetActiveFrame();
            if (actFrm != null)
            {
                Controller.SetFrontWindow(actFrm, actFrm.Active, false);
                actFrm.OnFrameControlPreviewMouseWheel(e);
                // When the active frame leaves the wheel unhandled and the mouse is outside that
                // frame, the event is swallowed so the page does not scroll behind an active map.
                if (!e.Handled)
                {
                    UIElement frm = actFrm as UIElement;
                    if (frm != null && !frm.IsMouseOver)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) 
            {
                e.Handled = true;
                Scale = GetNearestMajorScale(Scale, e.Delta < 0);
            }
        }

        private void PageThumbnailsPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true; // prevent from going to the scroll viewer we're dragging over
                // A fresh wheel event with the same delta is raised on the thumbnail scroll
                // viewer, so the thumbnails scroll no matter which element lies under the mouse.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, 0, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent
                };
                ThumbnailScrollViewer.RaiseEvent(eventArg);
            }
        }

        public static double GetNearestMajorScale(double currentScale, bool zoomOut)
        {
            // With no major scales defined, 1.0 is returned in both directions.
            if (MajorScales.Length < 1)
            {
                return 1.0;
            }
            IEnumerable<double> majorScalesToUse;
            if (!zoomOut)
            {
                majorScalesToUse = MajorScales;
            }
            else
            {
                majorScalesToUse = MajorScales.Reverse();
            }

            // MajorScales is walked ascending to zoom in and descending to zoom out, so the first
            // value past currentScale is the nearest step in that direction.
            foreach (double majorScale in majorScalesToUse)
            {
                if (((zoomOut) && (majorScale < currentScale)) ||
                   ((!zoomOut) && (majorScale > currentScale)))
                {
                    return majorScale;
                }
            }

            // When no step lies beyond currentScale, the scale is held at the extreme: the last
            // entry when zooming in, the first when zooming out. With steps 0.5, 1, 2 and
            // currentScale 2, zooming in returns 2.
            if (!zoomOut)
            {
                return MajorScales.Last();
            }
            else
            {
                return MajorScales.First();
            }
        }

        public void Invalidate()
        {
            CurrentPage?.Invalidate();
        }

        private bool CanExecuteSnapToDirection(object o)
        {
            return CurrentPage != null && CurrentPage.HasSelection;
        }

        /// <summary>
        /// Called when Esc key is pressed. Equivalent of pressing the "Select" button
        /// </summary>
        private void ResetToolDefaults()
        {
            CurrentPage?.ResetToolDefaults();
            // The tool popups are collapsed as well, since a visible clip or grid popup would
            // block moving through the GUI in read-only mode.
            CloseAllToolPopups();            // Collapse the clip & grid dialog in case it was visible. Otherwise is not possible to traverse the guis in read only mode
            SelectedTool = DesignerCanvas.Tool.Pointer; // Display the pointer as the selected tool
        }

        /// <summary>
        /// Hooked to the Mouse Down event of the ToolBarTray. This will reset the selected tool to the default tool, regardless
        /// of user clicking within/outside the ToolBarTray.
        /// </summary>
        #region ToolBarTrayOnPreviewMouseDown
        public void ToolBarTrayOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ResetToolDefaults();
        }
        #endregion

        #region ToolBar button commands

        private void AddImageFrame()
        {
            string[] fileNames = LayoutImages.ImageFileDialog(true);
            if (fileNames != null)
            {
                // Selection is cleared first so that only the images added here end up selected.
                DeselectAll();      // unselect all the frames

                // Because Application.DoEvents() is used in the AddImageFrameFromFile code,
                // we end up with 2 or more images selected in the lines below.
                // The refactoring of the code for fb68090 fixed this problem.
                foreach (string fileName in fileNames.Where(fileName => Controller.RunMapBasicCommand(string.Format("Add Image Frame From File \"{0}\"", fileName))))
                {
                    // The last child on the page is selected after each successful add, on the
                    // assumption that the new image frame was appended there.
                    SetItemIsSelected(GetNumItemsOnPage(PageIndex) - 1, PageIndex, true);
                }
            }

        }

        private static void OnImageMouseDoubleClick(object sender)
        {
            DesignerItem designerItem = sender as DesignerItem;

            LayoutImages.HandleImageDoubleClick(designerItem);
        }

        public LayoutDragSource IsDropSourceSupported(DragEventArgs e)
        {
            // First check for an internal drop of a map
            if (e.Data.GetDataPresent(MiWindowWorkspaceU))
            {
                return LayoutDragSource.InternalMap;
            }

            // Next check for a drop of a special tool item from the MapInOne Workspace.
            // This will be a chart.  This is always typed.
            if (e.Data.GetDataPresent(MiWindowWorkspace))
            {
                return LayoutDragSource.DockableWindow;
            }
            return LayoutDragSource.Unsupported;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            bool handled = false;
            base.OnDrop(e);

            // Check to see if this is a drop type we can handle.
            LayoutDragSource dragSupport = IsDropSourceSupported(e);
            if (dragSupport != LayoutDragSource.Unsupported)
            {
                // Get the drop point.
                Point dropPoint;
                string winIdStr = null;

                dropPoint = e.GetPosition(CurrentPage.LayoutCanvas);

                if (dragSupport == LayoutDragSource.InternalMap)
                {
                    // Get the layout window id.
                    var pStream = e.Data.GetData(MiWindowWorkspaceU) as MemoryStream;
                    if (pStream != null)
                    {
                        // The first six bytes of the internal-map stream are skipped; the window
                        // id text starts after them and is read as UTF-8 to the end.
                        pStream.Position = 6;
                        using (StreamReader reader = new StreamReader(pStream, Encoding.UTF8))
                        {
                            winIdStr = reader.ReadToEnd();
                        }
                    }
                }
                else if (dragSupport == LayoutDragSource.DockableWindow)
                {
                    // This is a typed stream for a chart item.
                    var pStrAbc = e.Data.GetData(MiWindowWorkspace) as MemoryStream;
                    if (pStrAbc != null)
                    {
                        pStrAbc.Position = 0;

                        // Get the first two characters, this is the tool Id.
                        var type = new byte[2];
                        int bytesRead = pStrAbc.Read(type, 0, 2);

                        // The position is set from the bytes actually read, so a stream shorter
                        // than two bytes still leaves the reader at its end.
                        pStrAbc.Position = bytesRead;
                        using (StreamReader reader = new StreamReader(pStrAbc))
                        {
                            winIdStr = reader.ReadToEnd();
                        }
                    }
                }
                // The drop point is in WPF pixels on the current page canvas and is converted to
                // inches before it goes to the controller.
                handled = Controller.AddFrameByDragDrop(WpfHelper.WpfPixelsToInches(dropPoint.X), WpfHelper.WpfPixelsToInches(dropPoint.Y), dragSupport, winIdStr);
            }

            // Let the drop go through to the map if we did not handle it.
            e.Handled = handled;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Filter out invalid drops
            e.Effects = DragDropEffects.None;
            if (IsDropSourceSupported(e) != LayoutDragSource.Unsupported)
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        #region Shapes Ribbon Handlers
        // Draw dropdown button clicked
        private void DrawShapesMenuButtonClick(object sender, RoutedEventArgs e)
        {
            MenuButtonClick(sender);
        }

        public void ShapesDrawEllipseClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawEllipseClick(sender, e);

            CloseAllToolPopups();
        }

        public void ShapesDrawRectangleClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawRectangleClick(sender, e);

            CloseAllToolPopups();
        }

        public void ShapesDrawRoundedRectClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawRoundedRectClick(sender, e);

            CloseAllToolPopups();
        }

        public void ShapesDrawLineClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawLineClick(sender, e);

            CloseAllToolPopups();
        }

        public void DrawSymbolClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.DrawSymbolClick(sender, e);

            CloseAllToolPopups();
        }

        public void ShapesDrawPolylineClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawPolylineClick(sender, e);

            CloseAllToolPopups();
        }

        public void ShapesDrawPolygonClick(object sender, RoutedEventArgs e)
        {
            if (CurrentPage == null)
                return;

            CurrentPage.ShapesDrawPolygonClick(sender, e);

            CloseAllToolPopups();
        }

        #endregion

        private void TurnDrawModeOff()
        {
            CurrentPage?.TurnDrawModeOff();
        }

        private ICommand _saveWindowAsCommand;
        public ICommand SaveWindowAsCommand
        {
            get { return _saveWindowAsCommand ?? (_saveWindowAsCommand = new RelayCommand(ExecuteSaveWindowAs)); }
        }

        private void ExecuteSaveWindowAs(object o)
        {  
            // Draw mode is turned off before save, print and page setup so an unfinished drawing
            // tool does not stay active behind the dialog.
            TurnDrawModeOff();
            Controller.RunMenuCommand(FileSaveWindowAsMenuId, true);
        }

        private ICommand _printCommand;
        public ICommand PrintCommand
        {
            get
            {
                if (_printCommand == null)
                    _printCommand = new RelayCommand(ExecutePrint);
               
                return _printCommand;
            }
        }

        private void ExecutePrint(object o)
        {
            if (Controller != null)
            {
                TurnDrawModeOff();
                Controller.ShowPrintDialog();
            }
        }

        private ICommand _printToPdfCommand;
        public ICommand PrintToPdfCommand
        {
            get
            {
                if (_printToPdfCommand == null)
                    _printToPdfCommand = new RelayCommand(ExecutePrintToPdf);
              
                return _printToPdfCommand;
            }
        }

        private void ExecutePrintToPdf(object o)
        {
            Controller.RunMenuCommand(FilePrintToPdfMenuId, true);
        }

        private ICommand _pageSetupCommand;
        public ICommand PageSetupCommand
        {
            get
            {
                if (_pageSetupCommand == null)
                    _pageSetupCommand = new RelayCommand(ExecutePageSetupCommand);
                
                return _pageSetupCommand;
            }
        }

        private void ExecutePageSetupCommand(object o)
        {
            if (Controller != null)
            {
                TurnDrawModeOff();
                Controller.ShowPageSetupDialog();
            } 
        }

        private ICommand _insertTextCommand;
        public ICommand InsertTextCommand
        {
            get
            {
                if (_insertTextCommand == null)
                    _insertTextCommand = new RelayCommand(InsertText);

                return _insertTextCommand;
            }
        }

        public void InsertText(object o)
        {
            CurrentPage?.SetInsertTextTool();
        }

        private ICommand _selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                    _selectCommand = new RelayCommand(Select);

                return _selectCommand;
            }
        }

        public void Select(object o)
        {
            ResetToolDefaults();
        }

        private ICommand _zoomOutCommand;
        public ICommand ZoomOutCommand
        {
            get
            {
                if (_zoomOutCommand == null)
                    _zoomOutCommand = new RelayCommand(ZoomOut);
               
                return _zoomOutCommand;
            }
        }

        public void ZoomOut(object o)
        {
            if (CurrentPage == null || Controller == null)
                return;

            // The tool button changes only when the page accepts the new tool.
            if (CurrentPage.SetZoomOutTool())
                SelectedTool = DesignerCanvas.Tool.ZoomOut;
        }

        private ICommand _zoomInCommand;
        public ICommand ZoomInCommand
        {
            get
            {
                if (_zoomInCommand == null)
                    _zoomInCommand = new RelayCommand(ZoomIn);

                return _zoomInCommand;
            }
        }

        public void ZoomIn(object o)
        {
            if (CurrentPage == null || Controller == null)
                return;

            if (CurrentPage.SetZoomInTool())
                SelectedTool = DesignerCanvas.Tool.ZoomIn;
        }

        private ICommand _panCommand;
        public ICommand PanCommand
        {
            get
            {
                if (_panCommand == null)
                    _panCommand = new RelayCommand(Pan);

                return _panCommand;
            }
        }

        private void Pan(object obj)
        {
            if (CurrentPage == null || Controller == null)
                return;

            if (CurrentPage.SetPanTool())
                SelectedTool = DesignerCanvas.Tool.Pan;
        }

        private ICommand _changeFrameStyleCommand;
        public ICommand ChangeFrameStyleCommand
        {
            get
            {
                if (_changeFrameStyleCommand == null)
                    _changeFrameStyleCommand = new RelayCommand(ChangeFrameStyle, CanExecuteChangeFrameStyle);

                return _changeFrameStyleCommand;
            }
        }

        public void ChangeFrameStyle(object o)
        {
            Controller?.ShowFrameStyleDialog(GetSelectedFrameItems(), false);
        }

        private bool CanExecuteChangeFrameStyle(object o)
        {
            return IsFrameFrameSelected;
        }

        private ICommand _changeShapeStyleCommand;
        public ICommand ChangeShapeStyleCommand
        {
            get
            {
                if (_changeShapeStyleCommand == null)
                    _changeShapeStyleCommand = new RelayCommand(ChangeShapeStyle, CanExecuteChangeShapeStyle);

                return _changeShapeStyleCommand;
            }
        }

        public void ChangeShapeStyle(object o)
        {
            Controller?.ShowFrameStyleDialog(GetSelectedShapeNoLineItems(), false);
        }

        private bool CanExecuteChangeShapeStyle(object o)
        {
            // Line and shape style are enabled whenever a controller exists; the item list that is
            // passed may be empty.
            return Controller != null;
        }

        private ICommand _changeLineStyleCommand;
        public ICommand ChangeLineStyleCommand
        {
            get
            {
                if (_changeLineStyleCommand == null)
                    _changeLineStyleCommand = new RelayCommand(ChangeLineStyle, CanExecuteChangeLineStyle);

                return _changeLineStyleCommand;
            }
        }

        public void ChangeLineStyle(object o)
        {
            Controller?.ShowFrameStyleDialog(GetSelectedLineItems(), true);
        }

        private bool CanExecuteChangeLineStyle(object o)
        {
            return Controller != null;
        }

        private ICommand _changeSymbolStyleCommand;
        public ICommand ChangeSymbolStyleCommand
        {
            get
            {
                if (_changeSymbolStyleCommand == null)
                    _changeSymbolStyleCommand = new RelayCommand(ChangeSymbolStyle);

                return _changeSymbolStyleCommand;
            }
        }

        #endregion ToolBar button commands
    }
}
