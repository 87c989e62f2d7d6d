/*
 * Implements the frame-related members of the layout control. Most operations are handed to the
 * current page, or to a page looked up by index, and return a neutral value (null, false, zero, -1
 * or an empty list) when no page is available. Adding a frame goes through the page first, and
 * only a successful add is recorded on the undo stack. Property updates to selected symbols can be
 * wrapped in one change group, so a single undo step covers every symbol changed. The rest maps
 * held keys to canvas commands, forwards routed editing commands to a focused TextBox, and reports
 * or sets page size, margins, centre and zoom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl : UserControl,INotifyPropertyChanged, ILayoutView, IFrameMovement, ILegendDesignerView,ILayoutCommand, IDisposable, IDesignerControl
    {
        /// <summary>
        /// Switches the grid to a new unit, rebuilds the grid size list when it needs to, and
        /// reselects the size closest to the page's current grid size. A null display name or a
        /// missing page returns at once, before any state changes.
        /// </summary>
        public void SetGridUnit(GridSizeHelper.GridUnit gridUnit, string unitDisplayName, string unitMapBasicName)
        {
            if (unitDisplayName == null || this.CurrentPage == null)
            {
                return;
            }

            // The echo flag is saved and cleared while GridUnit and GridSizeIndex change, then
            // restored at the end, so setters that read it see it off for the whole update.
            bool echo = _echoGridSizeMapBasic;
            _echoGridSizeMapBasic = false;
            this.GridUnitDisplayName = unitDisplayName;
            this.GridUnitMapBasicName = unitMapBasicName;
            this.GridUnit = gridUnit;

            // Computed before the list is rebuilt, from the page's CanvasGridSize expressed in the
            // new unit.
            int index = GridSizeHelper.GetClosestGridSizeIndex(this.CurrentPage.CanvasGridSize, gridUnit);

            // Only under the new UX does the list get rebuilt. The index is first set to a value
            // that differs from the target (0 when index is above 0, otherwise 1), so the final
            // assignment below is always a change: for index 3 the sequence is 0 then 3, and for
            // index 0 it is 1 then 0.
            if (mibase.RunTimeConditionalCodeInfo.NewUx)
            {
                // Wipe existing grid size list values and requery the CanvasGridSize.
                this.GridSizeIndex = index > 0 ? 0 : 1;
                _hasCustomGridSize = false;
                // Rebuild when the entry count does not match the unit's size count, when the list
                // is empty, or when the first entry's text differs. A new display name with the
                // same count is caught by the text check.
                if (PaperGridSizes.Count != GridSizeHelper.GetGridSizeCount(GridUnit) || PaperGridSizes.Count == 0 || PaperGridSizes[0] != GridSizeHelper.GetGridSizeString(gridUnit, 0, unitDisplayName))
                {
                    PaperGridSizes.Clear();
                    for (int i = 0; i < GridSizeHelper.GetGridSizeCount(GridUnit); i++)
                    {
                        PaperGridSizes.Add(GridSizeHelper.GetGridSizeString(gridUnit, i, unitDisplayName));
                    }
                }
            }

            // This update has to occur only after update to list values done above.
            this.GridSizeIndex = index;
            // Restored only after GridSizeIndex holds its final value.
            _echoGridSizeMapBasic = echo;
        }


        /// <summary>
        /// Update selected symbol so that the provided function defines 
        /// which properties of the symbol should be updated in what way
        /// </summary>
        /// <param name="updateSymbolPropertiesFunc">Func which returns true if operation succeeded</param>
        /// <param name="createGroup">Should create new group in undo redo</param>
        /// <param name="changeType"></param>
        private void UpdateSelectedSymbols(Func<ISymbolFrameControl, bool> updateSymbolPropertiesFunc, bool createGroup, DesignerCanvasPropertyChangingType changeType = DesignerCanvasPropertyChangingType.NoChange)
        {
            // Selected items whose content is not an ISymbolFrameControl are skipped. The update
            // function decides, per symbol, whether it changed anything.
            List<DesignerItem> selectedSymbols = GetSelectedSymbols();
            SymbolProperties newSymbolProperties = null;
            // Returns before opening an undo group, so an empty selection never leaves an empty
            // group behind.
            if (selectedSymbols == null || selectedSymbols.Count < 1)
            {
                return;
            }

            if (createGroup)
            {
                BeginFramePropertiesChangeGroup(changeType);
            }

            foreach (DesignerItem designerItem in selectedSymbols)
            {
                ISymbolFrameControl frameControl = designerItem.Content as ISymbolFrameControl;
                if (frameControl != null)
                {

                    // The clone is taken before the function mutates the live properties. Without
                    // it, UpdateSymbolItem would receive the same object as both old and new
                    // state.
                    SymbolProperties currentSymbolProperties = frameControl.Properties.Clone() as SymbolProperties;

                    if (updateSymbolPropertiesFunc(frameControl))
                    {
                        UpdateSymbolItem(designerItem, currentSymbolProperties, frameControl.Properties);
                        // Only the first symbol that was updated successfully supplies the
                        // properties later reported as the current symbol.
                        if (newSymbolProperties == null)
                        {
                            newSymbolProperties = frameControl.Properties;
                        }
                    }
                }
            }
            // The group is closed only when this call opened it, which keeps Begin and End paired.
            if (createGroup)
            {
                EndFramePropertiesChangeGroup();
            }

            // The controller is told about a new current symbol only if at least one update
            // succeeded.
            if (newSymbolProperties != null)
            {
                Controller?.SetCurrentSymbol(newSymbolProperties);
            }
        }


        /// <summary>
        /// Update selected symbols by setting angle. The angle has to contain no rotation,
        /// in other words angle 0 equals no rotation.
        ///
        /// Symbols support rotation and slant (cross shift) - see diagram linked from
        /// LayoutSymbols.UpdateSymbolPropertiesAngle() method
        /// </summary>
        /// <param name="angle">Angle value in range of 0 - 360</param>
        /// <param name="createGroup"></param>
        public void UpdateSelectedSymbols(double angle, bool createGroup)
        {
            // Forwards the Rotation change type to the change group, so a rotation is grouped
            // under that type rather than the default NoChange.
            UpdateSelectedSymbols((frame) => LayoutSymbols.UpdateSymbolPropertiesAngle(frame, angle), createGroup, DesignerCanvasPropertyChangingType.Rotation);
        }

        /// <summary>
        /// Update selected symbols using pattern info from symbol customization.
        /// This only applies to customized symbols created in SymbolCustomization UI.
        /// It is container for pattern.
        /// </summary>
        /// <param name="symbolPatternInfo"></param>
        /// <param name="createGroup"></param>
        public void UpdateSelectedSymbols(SymbolPatternInfo symbolPatternInfo, bool createGroup)
        {         
            // No change type is given, so the group opens with NoChange.
            UpdateSelectedSymbols((frame) => LayoutSymbols.UpdateSymbolPatternInfo(frame, symbolPatternInfo), createGroup);
        }
       
        /// <summary>
        /// With no current page this returns a new empty list, so callers can iterate the result
        /// without checking for a page.
        /// </summary>
        public List<DesignerItem> GetSelectedSymbols()
        {
            return (CurrentPage != null)
                    ? CurrentPage.SelectedSymbols
                    : new List<DesignerItem>();
        }

        public List<DesignerItem> GetSelectedItems()
        {
            return CurrentPage != null ? CurrentPage.GetSelectedItems() : new List<DesignerItem>();
        }

        /// <summary>
        /// Starts from a fresh list that the page fills. The result is empty when no page exists or
        /// no text frame is selected.
        /// </summary>
        public List<ITextFrameControl> GetSelectedTextFrames()
        {
            List<ITextFrameControl> textFrameControlList = new List<ITextFrameControl>();
            if (HasSelectedTextFrames())
            {
                CurrentPage.GetSelectedTextFrames(textFrameControlList);
            }

            return textFrameControlList;
        }

        public bool HasSelectedTextFrames()
        {
            return CurrentPage != null && CurrentPage.HasSelectedTextFrames();
        }

        /// <summary>
        /// Records an Add action only when an undo stack exists and is enabled. The default
        /// frameIndex of -1 is passed through ValidFrameInsertionIndex, and the action stores that
        /// resolved index together with the current page index.
        /// </summary>
        public void AddFrameToUndoRedoStack(string actionName, int frameIndex = -1)
        {
            if (UndoRedoStack != null && UndoRedoStack.IsEnabled)
            {
                AddActionToUndoStack(new DesignerItemUndoRedoAction(this, ValidFrameInsertionIndex(frameIndex), this.PageIndex, DesignerItemUndoRedoAction.UndoAction.Add, actionName));
            }
        }

        /// <summary>
        /// Looks up the item from its number and page. If no item is found, null reaches the
        /// overload below, which then does nothing.
        /// </summary>
        public void AddFramePropertiesActionToUndoRedoStack(int itemNum, int layoutPageIndex, DesignerCanvasPropertyChangingType propertyChangingType, LayoutFrameProperties currentLayoutFrameProperties, SymbolProperties currentSymbolProperties)
        {
            DesignerItem item = GetDesignerItem(itemNum, layoutPageIndex);
            AddFramePropertiesActionToUndoRedoStack(item, propertyChangingType, currentLayoutFrameProperties, currentSymbolProperties);
        }

        /// <summary>
        /// Any snapshot the caller does not supply is read from the item at call time, and that
        /// state is what the action stores. A caller relying on this must call before changing the
        /// item. Unlike AddFrameToUndoRedoStack, this overload does not check IsEnabled.
        /// </summary>
        public void AddFramePropertiesActionToUndoRedoStack(DesignerItem item, DesignerCanvasPropertyChangingType propertyChangingType, LayoutFrameProperties currentLayoutFrameProperties = null, SymbolProperties currentSymbolProperties = null)
        {
            if (UndoRedoStack != null && item != null)
            {
                if (currentLayoutFrameProperties == null)
                {
                    // if not passed in, set specified frame's properties
                    GetItemProperties(item, out currentLayoutFrameProperties);
                }

                if (currentSymbolProperties == null)
                {
                    // if not passed in, set specified frame's properties
                    GetItemSymbolProperties(item, out currentSymbolProperties);
                }
                int layoutPageIndex;
                // The item number and page index are derived again from the item's content, so the
                // action refers to the frame by its position rather than by the DesignerItem
                // object.
                int itemNum = GetItemNumAndPageIndex(item.Content as IFrame, out layoutPageIndex);

                string actionName = GetPropertyChangingName(propertyChangingType);
                DesignerItemUndoRedoFrameProperties action = new DesignerItemUndoRedoFrameProperties(this, itemNum, layoutPageIndex, currentLayoutFrameProperties,
                                                          currentSymbolProperties, actionName);

                AddActionToUndoStack(action);
            }
        }

        /// <summary>
        /// For TextFrameControl that has not been implemented in XAML yet (and so DesignerCanvas property is always false and wont allow the action to use Undo
        /// </summary>
        /// <param name="textFrameControl"></param>
        /// <param name="propertyChangingType"></param>
        public void AddFrameChangeActionToUndoRedoStack(ITextFrameControl textFrameControl, DesignerCanvasPropertyChangingType propertyChangingType)
        {
            // Builds a Change action for the text frame and pushes it only if one was created.
            if (UndoRedoStack != null && textFrameControl != null)
            {
                DesignerItemUndoRedoAction action = CreateTextFrameUndoAction(textFrameControl, propertyChangingType);
                if (action != null)
                {
                    AddActionToUndoStack(action);
                }
            }
        }

        /// <summary>
        /// Returns null for a null control, so callers can build the action without pushing it and
        /// must check the result.
        /// </summary>
        public DesignerItemUndoRedoAction CreateTextFrameUndoAction(ITextFrameControl textFrameControl, DesignerCanvasPropertyChangingType propertyChangingType)
        {
            DesignerItemUndoRedoAction action = null;
            if (textFrameControl != null)
            {
                int layoutPageIndex;
                int itemNum = GetItemNumAndPageIndex(textFrameControl, out layoutPageIndex);

                string actionName = GetPropertyChangingName(propertyChangingType);

                action = new DesignerItemUndoRedoAction(this, itemNum, layoutPageIndex,
                                    DesignerItemUndoRedoAction.UndoAction.Change, actionName);
            }

            return action;
        }

        /// <summary>
        /// Maps a change type to the localized undo action name. Any type not listed, including
        /// NoChange, keeps the generic modify-frame name.
        /// </summary>
        private static string GetPropertyChangingName(DesignerCanvasPropertyChangingType propertyChangingType)
        {
            string actionName = Resource.Layout_Action_ModifyFrame;
            switch (propertyChangingType)
            {
                case DesignerCanvasPropertyChangingType.Move:
                    actionName = Resource.Layout_Action_MoveFrame;
                    break;
                case DesignerCanvasPropertyChangingType.Resize:
                    actionName = Resource.Layout_Action_ResizeFrame;
                    break;
                case DesignerCanvasPropertyChangingType.Rotation:
                    actionName = Resource.Layout_Action_Rotate;
                    break;
                case DesignerCanvasPropertyChangingType.BringToFront:
                    actionName = Resource.Layout_Action_BringToFront;
                    break;
                case DesignerCanvasPropertyChangingType.SendToBack:
                    actionName = Resource.Layout_Action_SendToBack;
                    break;
                case DesignerCanvasPropertyChangingType.TextStyle:
                    actionName = Resource.Layout_Action_TextStyle;
                    break;
                case DesignerCanvasPropertyChangingType.Typing:
                    actionName = Resource.Layout_Action_Typing;
                    break;
                case DesignerCanvasPropertyChangingType.AddTextFrame:
                    actionName = Resource.Layout_Action_AddTextFrame;
                    break;
            }

            return actionName;
        }


        /// <summary>
        /// An undo entry is recorded only when the page actually created a frame. With no page the
        /// result is null.
        /// </summary>
        public IFrame AddEmptyFrame(LayoutFrameProperties layoutFrameProperties, IFontProperties fontProperties, int frameIndex = -1)
        {
            IFrame emptyFrame = (CurrentPage != null) ? CurrentPage.AddEmptyFrame(layoutFrameProperties, fontProperties, frameIndex) : null;
            if (emptyFrame != null)
            {
                AddFrameToUndoRedoStack(Resource.Layout_Action_AddEmptyFrame, frameIndex);
            }
            return emptyFrame;
        }


        /// <summary>
        /// Adds a map frame bound to the source window handle. On success the frame starts inactive
        /// and this control subscribes to its activation events.
        /// </summary>
        public IActivatableFrame AddMapFrame(IntPtr srcWinId, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            var frame = (CurrentPage != null) 
                ? CurrentPage.AddMapFrame(srcWinId, layoutFrameProperties, frameIndex) 
                : null;

            if (frame != null)
            {
                // updates the control so renderSize or ActualHeight can be used in MapFrame.InitializeProperties() that is called from LayoutPage.AddFrame.
                UpdateLayout();

                // Handlers added here are removed by UnSubscribeFromActivatableEvents, which
                // DisposeContent calls.
                frame.Active = false;
                frame.Activating += this.OnFrameActivating;
                frame.Activated += this.OnFrameActivated;

                // Undo is allowed by default. A controller, when present, may refuse it for a map
                // or browser frame at this insertion index and page.
                bool canUndo = true;
                if( Controller != null )
                {
                    canUndo = Controller.CanUndoMapOrBrowserFrame(ValidFrameInsertionIndex(frameIndex), this.PageIndex);
                }

                if (canUndo)
                {
                    AddFrameToUndoRedoStack(Resource.Layout_Action_AddMapFrame, frameIndex);
                }
            }
            return frame;
        }

        /// <summary>
        /// Follows the same steps as AddMapFrame for an arbitrary UserControl and records them as a
        /// browser frame add. It does not call UpdateLayout, and it sets Active only after
        /// subscribing.
        /// </summary>
        public IActivatableFrame AddFrame(UserControl userControl, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            var frame = (CurrentPage != null) 
                            ? CurrentPage.AddFrame(userControl, layoutFrameProperties, frameIndex) 
                            : null;

            if (frame != null)
            {
                frame.Activating += this.OnFrameActivating;
                frame.Activated += this.OnFrameActivated;
                frame.Active = false;

                bool canUndo = true;
                if( Controller != null )
                {
                    canUndo = Controller.CanUndoMapOrBrowserFrame(ValidFrameInsertionIndex(frameIndex), this.PageIndex);
                }

                if (canUndo)
                {
                    AddFrameToUndoRedoStack(Resource.Layout_Action_AddBrowserFrame, frameIndex);
                }
            }
            return frame;
        }

        /// <summary>
        /// Returns false when there is no page or the page rejects the frame. An undo entry is
        /// recorded only on success.
        /// </summary>
        public bool AddTextFrame(ITextFrameControl textFrame, LayoutFrameProperties layoutFrameProperties, 
                                 bool isUiCreated, bool bDoingWorkspaceOpen, int frameIndex = -1)
        {
            if (CurrentPage == null)
            {
                return false;
            }

            bool bValid = CurrentPage.AddTextFrame(textFrame, layoutFrameProperties, isUiCreated, bDoingWorkspaceOpen, frameIndex);
            if (bValid)
            {
                AddFrameToUndoRedoStack(Resource.Layout_Action_AddTextFrame, frameIndex);
            }
            return bValid;
        }

        /// <summary>
        /// The target page comes from layoutPageIndex, not from the current page. An index with no
        /// page is ignored.
        /// </summary>
        public void PadTextFrameDesignerItem(int itemNum, int layoutPageIndex)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.PadTextFrameDesignerItem(itemNum);
            }
        }

        /// <summary>
        /// Behaves like AddTextFrame: false with no page, and an undo entry only when the page
        /// accepts the image frame.
        /// </summary>
        public bool AddImageFrame(ImageFrameControl imageFrameControl, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
        {
            if (CurrentPage == null)
            {
                return false;
            }

            bool bValid = CurrentPage.AddImageFrame(imageFrameControl, layoutFrameProperties, frameIndex);
            if (bValid)
            {
                AddFrameToUndoRedoStack(Resource.Layout_Action_AddImageFrame, frameIndex);
            }
            return bValid;
        }

        /// <summary>
        /// Walks up the visual tree to the DesignerItem that hosts the frame and focuses that
        /// item's UserControl content, not the frame itself. Nothing is focused when no host is
        /// found or its content is not a UserControl.
        /// </summary>
        public void SetFrameFocus(IFrame frame)
        {
            var descParent = MiVisualTreeHelper.FindParent<DesignerItem>(frame as Visual);

            if (descParent?.Content is System.Windows.Controls.UserControl descUserControl)
            {
                Keyboard.Focus(descUserControl);
            }
        }

        /// <summary>
        /// False when there is no page. Otherwise it reports whether the page moved anything.
        /// </summary>
        public bool MoveSelectedFrames()
        {
            bool bChanged = false;
            if (CurrentPage != null)
            {
                bChanged = CurrentPage.MoveSelectedFrames();
            }
            return bChanged;
        }

        /// <summary>
        /// Commands can be issued from the LayoutCanvas with keyboard shortcuts
        /// </summary>
        /// <returns></returns>
        public bool SelectCommandFromKeyInput()
        {
            // Each check below can overwrite key, so when several keys are held the last match in
            // this order wins. For example, while drawing a polyline with left Shift and left Ctrl
            // held, the parameter ends as LeftCtrl. With both minus and plus held, ZoomIn wins.
            bool bHandled = false;

            // At any one time, only one of the following keys may have been pressed
            ICommand key = null;
            object parameter = null;

            // Back, Shift and Ctrl are treated as polyline keys only while a polyline is being
            // drawn. Otherwise the parameter stays null for the commands chosen later.
            var isPolylineDrawInProgress = (CurrentPage != null) && CurrentPage.IsPolyLineDrawInProgress;

            if (Keyboard.IsKeyDown(Key.Back)&& isPolylineDrawInProgress)
            {
                parameter = Key.Back;
                key = PolylineKeyOperationsCommand;
            }
            if (Keyboard.IsKeyDown(Key.RightShift) & isPolylineDrawInProgress)
            {
                parameter = Key.RightShift;
                key = PolylineKeyOperationsCommand;
            }
            if (Keyboard.IsKeyDown(Key.LeftShift) & isPolylineDrawInProgress)
            {
                parameter = Key.LeftShift;
                key = PolylineKeyOperationsCommand;
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) & isPolylineDrawInProgress)
            {
                parameter = Key.LeftCtrl;
                key = PolylineKeyOperationsCommand;
            }

            if (Keyboard.IsKeyDown(Key.RightCtrl) & isPolylineDrawInProgress)
            {
                parameter = Key.RightCtrl;
                key = PolylineKeyOperationsCommand;
            }

            if (Keyboard.IsKeyDown(Key.S))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    key = SelectCommand;
                }
            }

            if (Keyboard.IsKeyDown(Key.Subtract) || Keyboard.IsKeyDown(Key.OemMinus))
            {
                key = ZoomOutCommand;
            }
            if (Keyboard.IsKeyDown(Key.Add) || Keyboard.IsKeyDown(Key.OemPlus))
            {
                key = ZoomInCommand;
            }
            if (Keyboard.IsKeyDown(Key.P))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    key = PanCommand;
                }
            }
            if (Keyboard.IsKeyDown(Key.F))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    key = FitLayoutInWindowCommand;
                }
            }
            // CanExecute is asked with null, while Execute receives the chosen key parameter. The
            // result is true only when a command actually ran.
            if (key != null)
            {
                if (key.CanExecute(null))
                {
                    key.Execute(parameter);
                    bHandled = true;
                }
            }
            return bHandled;
        }

        public void SetFocusToContent()
        {
            Keyboard.Focus(this);
        }


        /// <summary>
        /// Null when there is no page or no frame on it is active.
        /// </summary>
        public IActivatableFrame GetActiveFrame()
        {
            IActivatableFrame activeFrame = null;
            if (CurrentPage != null)
            {
                activeFrame = CurrentPage.GetActiveFrame();
             }
             return activeFrame;
         }


        /// <summary>
        /// False with no page. Otherwise the page reports whether the frame was moved to that Z
        /// index.
        /// </summary>
        private bool MoveFrameToZIndex(IFrame iFrame, int index)
        {
            bool bMoved = false;
            if (CurrentPage != null)
            {
                bMoved = CurrentPage.MoveFrameToZIndex(iFrame, index);
            }
            return bMoved;
        }

        /// <summary>
        /// Same pattern as MoveFrameToZIndex: false with no page, otherwise the page's result.
        /// </summary>
        public bool MoveFrameToZTop(IFrame iFrame)
        {
            bool bMoved = false;
            if (CurrentPage != null)
            {
                bMoved = CurrentPage.MoveFrameToZTop(iFrame);
            }
            return bMoved;
        }

        public bool MoveFrameToZBottom(IFrame iFrame)
        {
            bool bMoved = false;
            if (CurrentPage != null)
            {
                bMoved = CurrentPage.MoveFrameToZBottom(iFrame);
            }
            return bMoved;
        }

        /// <summary>
        /// The page is located from the frame's own page index, so this works for frames that are
        /// not on the current page. A missing page, or any exception raised during the lookup,
        /// yields -1.
        /// </summary>
        public int GetFrameZPriority(IFrame iFrame)
        {
            try
            {
                int layoutPageIndex;

                int itemNum = GetItemNumAndPageIndex(iFrame, out layoutPageIndex);
                LayoutPage layoutPage = GetPage(layoutPageIndex);
                if (layoutPage != null)
                {
                    return layoutPage.GetFrameZPriority(iFrame);
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when no item exists at that number and page, or when its content is not an
        /// IFrame.
        /// </summary>
        public int GetFrameZPriority(int itemNum, int layoutPageIndex)
        {
            var son = GetDesignerItem(itemNum, layoutPageIndex);
            var iFrame = son?.Content as IFrame;
            return iFrame != null ? GetFrameZPriority(iFrame) : -1;
        }

        /// <summary>
        /// False when the item is missing or is not a shape frame. Otherwise it reports the shape's
        /// PenWidthIsNativePixels flag.
        /// </summary>
        public bool GetShapePenWidthIsNativePixels(int itemNum, int layoutPageIndex)
        {
            var designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            var shapeframe = designerItem?.Content as IShapeFrameControl;
            return shapeframe != null && shapeframe.PenWidthIsNativePixels;
        }

        /// <summary>
        /// Handlers are removed before Dispose, so this control stops responding to activation
        /// events from the frame. A frame that is not IDisposable is only unsubscribed.
        /// </summary>
        public void DisposeContent(IFrame frameContent)
        {
            if (frameContent != null)
            {
                UnSubscribeFromActivatableEvents(frameContent);

                (frameContent as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Only activatable frames carry these handlers. Any other frame is left untouched.
        /// </summary>
        public void UnSubscribeFromActivatableEvents(IFrame frameContent)
        {
            var activateableFrame = frameContent as IActivatableFrame;
            if (activateableFrame != null)
            {
                activateableFrame.Activating -= this.OnFrameActivating;
                activateableFrame.Activated -= this.OnFrameActivated;
            }
        }

        /// <summary>
        /// Does nothing when LayoutPagesVM is null.
        /// </summary>
        public void CleanupFrames() {
            LayoutPagesVM?.CleanupFrames();
        }

        /// <summary>
        /// IsPageRemovalInteractive is cleared even when the removal is refused. A page is removed
        /// only when more than one exists and the index is in range, so the last remaining page is
        /// never removed this way.
        /// </summary>
        public void RemovePage(int layoutPageIndex)
        {
            IsPageRemovalInteractive = false;
            if (this.LayoutPagesVM.PageCount > 1
                && (layoutPageIndex >= 0 && layoutPageIndex < this.LayoutPagesVM.PageCount))
            {
                this.LayoutPagesVM.RemovePageCommand.Execute(layoutPageIndex);

                // The page count has changed, so the navigation and remove commands must
                // re-evaluate whether they can run.
                this.RequeryPageNavigationControls();
            }
        }

        /// <summary>
        /// Raises a change notification for LayoutPages so that bindings re-read the collection.
        /// </summary>
        public void PageRemoved()
        {
            this.OnPropertyChanged("LayoutPages");
        }

        /// <summary>
        /// A command that is not a RelayCommand becomes null through the as-cast and is filtered
        /// out, so only RelayCommands raise CanExecuteChanged.
        /// </summary>
        private void RequeryPageNavigationControls()
        {
            List<RelayCommand> commands = new List<RelayCommand>();

            commands.Add(this.LayoutPagesVM.FirstPageCommand as RelayCommand);
            commands.Add(this.LayoutPagesVM.PreviousPageCommand as RelayCommand);
            commands.Add(this.LayoutPagesVM.NextPageCommand as RelayCommand);
            commands.Add(this.LayoutPagesVM.LastPageCommand as RelayCommand);
            commands.Add(this.LayoutPagesVM.RemovePageCommand as RelayCommand);

            foreach (var rpc in commands.Where(command => command != null))
            {
                rpc.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Fills the caller's fontDefinition from the frame's text style, but only for a text frame
        /// whose properties can be read. If Size is fractional, the int cast drops the fraction, so
        /// 10.7 becomes 10. Exceptions are swallowed, which can leave fontDefinition partly filled.
        /// </summary>
        public void GetFrameProperties(int itemNum,int layoutPageIndex, LabelFontDefinition fontDefinition)
        {
            try
            {
                DesignerItem son = GetDesignerItem(itemNum,  layoutPageIndex);
                ITextFrameControl iFrame = son?.Content as ITextFrameControl;
                LayoutFrameProperties layoutFrameProperties;
                if ((iFrame != null) && (GetItemProperties(son, out layoutFrameProperties)))
                {
                    if (layoutFrameProperties != null)
                    {
                        var textStyle = iFrame.GetTextStyle();

                        fontDefinition.FontSize = (int)textStyle.Size;
                        fontDefinition.FontFamily = new FontFamily(textStyle.FontFamily);
                        fontDefinition.FontColor = textStyle.ForegroundColor;
                        fontDefinition.IsBold = textStyle.Bold;
                        fontDefinition.IsItalics = textStyle.Italic;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns a new, default TextFrameAttributes when the page index has no page.
        /// </summary>
        public TextFrameAttributes GetFrameProperties(int itemNum, int layoutPageIndex)
        {
            var page = GetPage(layoutPageIndex);
            return page == null ? new TextFrameAttributes() : page.GetFrameProperties(itemNum);
        }

        /// <summary>
        /// This and the text-formatting setters below all forward to the page at layoutPageIndex,
        /// which applies the change to item itemNum. A missing page is silently ignored, and none
        /// of them record an undo action here.
        /// </summary>
        public void UpdateFontSize(int itemNum, int layoutPageIndex, int fontSize)
        {
            //update the textFrameControl
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateFontSize(itemNum, fontSize);
            }
        }

        public void UpdateFontFamily(int itemNum, int layoutPageIndex, string fontFamily)
        {
            //update the textFrameControl
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateFontFamily(itemNum, fontFamily);
            }
        }

        public void UpdateTextFrameBoldState(int itemNum, int layoutPageIndex, bool isBold)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextFrameBoldState(itemNum, isBold);
            }
        }

        public void UpdateTextFrameItalicState(int itemNum, int layoutPageIndex, bool isItalic)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextFrameItalicState(itemNum, isItalic);
            }
        }

        public void UpdateTextFrameFontColor(int itemNum, int layoutPageIndex, Color color)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextFrameFontColor(itemNum, color);
            }
        }

        public void UpdateTextFrameBackColor(int itemNum, int layoutPageIndex, Color color)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextFrameBackColor(itemNum, color);
            }
        }

        public void UpdateTextFrameAlignment(int itemNum, int layoutPageIndex, TextAlignment alignment)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextFrameAlignment(itemNum, alignment);
            }
        }

        /// <summary>
        /// Applies a whole TextFrameAttributes set in one call rather than property by property.
        /// </summary>
        public void UpdateTextStyle(int itemNum, int layoutPageIndex, TextFrameAttributes textStyle)
        {
            LayoutPage page = GetPage(layoutPageIndex);
            if (page != null)
            {
                page.UpdateTextStyle(itemNum, textStyle);
            }
        }

        /// <summary>
        /// Both coordinates stay at 0.0 when there is no page.
        /// </summary>
        public void GetCenter(out double x, out double y)
        {
            x = 0.0;
            y = 0.0;
            if (CurrentPage != null)
            {
                CurrentPage.GetCenter(out x, out y);
            }
        }

        /// <summary>
        /// Coordinates stay at 0.0 with no page. Only height is reduced by chrome: the width border
        /// passed is 0.0, and the height border is the status bar height plus the tool bar height.
        /// </summary>
        public void GetCenterUnmaximized(out double x, out double y, double windowWidth, double windowHeight)
        {
            x = 0.0;
            y = 0.0;
            if (CurrentPage != null)
            {
                // The status bar and tool bar take up height inside the layout window,
                // so this needs to be taken into account when calculating where the
                // centre of the layout window is.

                double heightBorders = this.StatusBarBorder.ActualHeight + ToolBarBorder.ActualHeight;

                CurrentPage.GetCenterUnmaximized(out x, out y, windowWidth, windowHeight, 0.0, heightBorders);
            }
        }

        public void SetCenter(double x, double y)
        {
            if (CurrentPage != null)
            {
                CurrentPage.SetCenter(x, y);
            }
        }

        /// <summary>
        /// Returns 0.0 with no page. Otherwise the value is whatever the page reports.
        /// </summary>
        public void GetZoom(out double zoom)
        {
            zoom = 0.0;
            if (CurrentPage != null)
            {
                CurrentPage.GetZoom(out zoom);
            }
        }

        /// <summary>
        /// Takes a percentage and stores a fraction, so a zoom of 150 sets Scale to 1.5 and 100
        /// sets it to 1.0.
        /// </summary>
        public void SetZoom(double zoom)
        {            
            this.Scale = zoom / 100.0;
        }

        /// <summary>
        /// Acts only when keyboard focus is on a TextBox. The routed command is run against that
        /// TextBox, and an InvalidOperationException from Execute is swallowed, leaving the result
        /// false.
        /// </summary>
        public bool OnLayoutCommand(RoutedCommand command)
        {
            bool bConsumed = false;

            var textBox = Keyboard.FocusedElement as TextBox;

            if (textBox != null && command != null)
            {
                if (command.CanExecute(null, textBox))
                {
                    try
                    {
                        command.Execute(textBox, null);
                        bConsumed = true;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                else if (ApplicationCommands.Delete == command)
                {
                    // When Delete cannot run as a command, a Delete KeyDown is synthesized and
                    // raised on the TextBox. That requires the TextBox to have a
                    // PresentationSource, and the event uses timestamp 0.
                    PresentationSource ps = PresentationSource.FromVisual(textBox);
                    if (ps != null)
                    {
                        textBox.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, ps, 0, Key.Delete) { RoutedEvent = Keyboard.KeyDownEvent });
                        bConsumed = true;
                    }
                }
            }

            return bConsumed;
        }

        /// <summary>
        /// Cancelling a drawing resets the tools to their defaults.
        /// </summary>
        public void CancelDrawing()
        {
            ResetToolDefaults();
        }

        /// <summary>
        /// Deactivates every frame on the current page except the given one. This does nothing with
        /// no page.
        /// </summary>
        public void MakeAllInactive(IActivatableFrame except)
        {
            CurrentPage?.MakeAllInactive(@except);
        }

        public void DeselectAll()
        {
            CurrentPage?.DeselectAll();
        }

        public void SelectAll()
        {
            CurrentPage?.SelectAll();
        }

        /// <summary>
        /// Turns dragging back on for the frame's DesignerItem. The item is looked up in the
        /// current PageIndex using the number derived from the frame, and nothing happens if no
        /// item is found.
        /// </summary>
        public void EnableWpfMouseEvents(IActivatableFrame frame)
        {
            int pageIndex;
            var designerItem = GetDesignerItem(GetItemNumAndPageIndex(frame, out pageIndex), this.PageIndex);
            if (designerItem != null)
            {
                designerItem.IsDragDisabled = false;
            }
        }

        /// <summary>
        /// Both values are 0 when LayoutPages is null.
        /// </summary>
        public void GetPageSize(out double width, out double height) 
        {
            if (this.LayoutPages == null)
            {
                width = 0;
                height = 0;
                return;
            }

            this.LayoutPages.GetPageSize(out width, out height);
        }

        /// <summary>
        /// All four margins are 0 when LayoutPages is null.
        /// </summary>
        public void GetPageMargins(out double left, out double top, out double right, out double bottom)
        {
            if (this.LayoutPages == null)
            {
                left = 0;
                top = 0;
                right = 0;
                bottom = 0;
                return;
            }

            this.LayoutPages.GetPageMargins(out left, out top, out right, out bottom);
        }

        /// <summary>
        /// Pushes size and margins to the pages in one call, then invalidates so the control
        /// redraws with them.
        /// </summary>
        public void SetPageSize(double width, double height, double leftMargin, double topMargin, double rightMargin, double bottomMargin)
        {
            this.LayoutPages.SetLayoutPageSize(width, height, leftMargin, topMargin, rightMargin, bottomMargin);
            Invalidate();
        }

        /// <summary>
        /// Read-only view of _contextMenuTargetIsActive.
        /// </summary>
        public bool ContextMenuTargetIsActive
        {
            get
            {
                return _contextMenuTargetIsActive;
            }
        }

        /// <summary>
        /// The command is created on first access and cached in _toggleActiveStateCommand.
        /// CanToggleActiveState decides when it is enabled.
        /// </summary>
        public ICommand ToggleActiveStateCommand
        {
            get
            {
                return _toggleActiveStateCommand ?? (_toggleActiveStateCommand = new RelayCommand(ToggleActiveState, CanToggleActiveState));
            }
        }

        /// <summary>
        /// Read-only view of _contextMenuTargetIsMap.
        /// </summary>
        public bool ContextMenuTargetIsMap
        {
            get
            {
                return _contextMenuTargetIsMap;
            }
        }
    }
}
