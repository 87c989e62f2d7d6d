/*
 * Connects the layout control's menus, toolbar and commands to the current page and the
 * controller, covering grid and guideline settings, alignment, adding and rotating frames, and
 * undo. Commands are RelayCommands created on first access and cached in fields; most forward to
 * CurrentPage, Controller or both. A grid size choice flows from a menu item's Tag into
 * GridSizeIndex, which either sets the page's canvas grid size directly or sends a MapBasic
 * command, depending on _echoGridSizeMapBasic; UpdateGridSizeMenu turns that echo off while it
 * reshapes the menu. Frame-adding methods push undo entries only when the page reports success,
 * and selection flags raise PropertyChanged and enable the matching style buttons.
 */
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;
using TeltaTro.MelsaNex.UndoRedo;
using mibase;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using L = TeltaTro.MelsaNex.Controls.Layout.Properties.Resource;

namespace TeltaTro.MelsaNex.Controls.Layout
{
	/// <summary>
	/// Interaction logic for LayoutControl.xaml
	/// </summary>
	public partial class LayoutControl : ILayoutView, IFrameMovement, INotifyPropertyChanged
	{
		private void MenuItemShowGridClick(object sender, RoutedEventArgs e)
		{
			GridLinesVisible = !GridLinesVisible;
		}

		private void MenuItemSnapToGridClick(object sender, RoutedEventArgs e)
		{
			SnapToGrid = !SnapToGrid;
		}

		private void MenuItemEnableGuidelinesClick(object sender, RoutedEventArgs e)
		{
			// Without a page there are no guidelines to toggle, so the click does nothing. After
			// the visibility flips, both snap flags are re-read from the page, because whether
			// snapping to a guideline is possible depends on that visibility.
			if (CurrentPage != null)
			{
				CurrentPage.ShowHideGuideLines(!CurrentPage.GuidelinesAreVisible);
				CanSnapToVertGuideline = CurrentPage.CanSnapToVertGuideline(null);
				CanSnapToHorizGuideline = CurrentPage.CanSnapToHorizGuideline(null);
			}
		}

		private void UpdateGridMenuItems()
		{
			MenuItemShowGrid.IsChecked = GridLinesVisible;
			MenuItemSnapToGrid.IsChecked = SnapToGrid;
			// The header is built from _gridSizeIndex before FindGridSizeIndex runs, so it shows
			// the index as it stood when this method was called.
			GridSizeSubMenu.Header = string.Format(L.Layout_Menus_GridsAndGuidelines_GridSize, GridSizeHelper.GetGridSizeString(GridUnit, _gridSizeIndex, GridUnitDisplayName));

			FindGridSizeIndex();

			MenuItemEnableGuidelines.Header = CurrentPage.GuidelinesAreVisible ? L.Layout_Menus_DisableGuidelines : L.Layout_Menus_EnableGuidelines;
		}

		private void GridSizeSubmenuClick(object sender, RoutedEventArgs e)
		{
			// An item with a bad Tag yields -1, which the GridSizeIndex setter ignores, so such a
			// click changes nothing.
			GridSizeIndex = GetGridSizeIndex(sender as MenuItem);
		}

		private int GetGridSizeIndex(MenuItem item)
		{
			if (item != null && GridSizeSubMenu != null)
			{
				// The Tag must be a string holding an integer inside the submenu's item range. For
				// example, Tag "2" in a five-item submenu gives 2, while "7", "-1" or a non-string
				// Tag falls through to -1.
				if (item.Tag is string tagStr && int.TryParse(tagStr, out int clickedIndex) && clickedIndex >= 0 && clickedIndex < GridSizeSubMenu.Items.Count)
				{
					return clickedIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Updates the grid sizes menu items according to current grid unit.
		/// </summary>
		public void UpdateGridSizeMenu()
		{
			// The echo flag is saved and cleared so that the temporary and restored GridSizeIndex
			// assignments below write the canvas grid size directly instead of sending MapBasic
			// commands. It is put back on both exit paths.
			bool currentEchoValue = _echoGridSizeMapBasic;
			_echoGridSizeMapBasic = false;

			int currentGridSizeIndex = _gridSizeIndex;

			//before we modify the menu, we reset _gridSizeIndex in order
			//not to change the commands linked to child menu items
			GridSizeIndex = _gridSizeIndex > 0 ? 0 : 1;

			int numMenuItems = PaperGridSizes.Count();
			int numGridSizes = GridSizeHelper.GetGridSizeCount(GridUnit);

			// The menu must already contain at least one entry for each standard size of the unit.
			// If it does not, the index and echo flag are restored and the menu is left as it is.
			if (numMenuItems == 0 || numMenuItems < numGridSizes)
			{
				GridSizeIndex = currentGridSizeIndex;
				_echoGridSizeMapBasic = currentEchoValue;
				return;
			}

			// The custom item always sits in the slot after the standard sizes. With 5 standard
			// sizes and 6 items, that slot exists and is overwritten; with 5 and 5 it is appended;
			// with no custom size, a sixth item is removed.
			if (_hasCustomGridSize)
			{
				if (numGridSizes < numMenuItems)
				{
					PaperGridSizes[numMenuItems - 1] = _customGridMenuItem;
				}
				else if (numGridSizes == numMenuItems)
				{
					PaperGridSizes.Add(_customGridMenuItem);
				}
			}
			else if (GridSizeHelper.GetGridSizeCount(GridUnit) < numMenuItems)
			{
				PaperGridSizes.RemoveAt(numMenuItems - 1);
			}

			// Because echo is still off, this restores the caller's selection and sets the canvas
			// grid size locally, provided the size actually differs.
			GridSizeIndex = currentGridSizeIndex;

			_echoGridSizeMapBasic = currentEchoValue;
		}

		public int GridSizeIndex
		{
			get { return _gridSizeIndex; }
			// The index is stored whenever a page exists and the value is non-negative, even if
			// the grid size it maps to turns out not to change.
			set
			{
				if (CurrentPage != null && value >= 0)
				{
					_gridSizeIndex = value;

					double newGridSize;
					// An index one past the last standard size selects the custom size, but only
					// when one is defined. For example, with 4 standard sizes and a custom size,
					// index 4 uses _customGridSize.
					if (value == GridSizeHelper.GetGridSizeCount(GridUnit) && _hasCustomGridSize)
					{
						newGridSize = _customGridSize;
					}
					else
					{
						newGridSize = GridSizeHelper.GetGridSize(GridUnit, value);
					}

					// Sizes of 1 or less, and sizes within the 0.01 tolerance of the page's
					// current grid size, leave the page untouched and raise no notification.
					if (newGridSize > 1 && !WpfHelper.DoublesEqual(CurrentPage.CanvasGridSize, newGridSize, 0.01))
					{
						// In echo mode the new size goes to the controller as a MapBasic command,
						// and the canvas is not set here. InvariantCulture keeps a '.' decimal
						// separator in the command text whatever the user's locale.
						if (_echoGridSizeMapBasic && Controller != null)
						{
							if (value == GridSizeHelper.GetGridSizeCount(GridUnit) && _hasCustomGridSize)
							{
								Controller.RunMapBasicCommand(string.Format(CultureInfo.InvariantCulture, "Set Layout Window {0} Grid Size {1} Units \"{2}\"", Controller.LayoutWindow(), _customGridUnitSize, _customGridUnitMapBasicName));
							}
							else
							{
								// The command is given the size converted to paper units together
								// with the unit's MapBasic name, not the canvas value held in
								// newGridSize.
								double gSize = GridSizeHelper.GetGridSizeInPaperUnit(GridUnit, value);
								Controller.RunMapBasicCommand(string.Format(CultureInfo.InvariantCulture, "Set Layout Window {0} Grid Size {1} Units \"{2}\"", Controller.LayoutWindow(), gSize, GridUnitMapBasicName));
							}
						}
						else
						{
							CurrentPage.CanvasGridSize = newGridSize;
						}

						Invalidate();

						OnPropertyChanged("GridSizeIndex");
					}
				}
			}
		}

		public bool GridLinesVisible
		{
			get
			{
				// Reads false when there is no page.
				return CurrentPage != null && CurrentPage.GridLinesVisible;
			}

			set
			{
				// The setter does nothing without a page or when the value is unchanged, so menu
				// check marks are refreshed and PropertyChanged is raised only on a real change.
				if (CurrentPage != null && value != CurrentPage.GridLinesVisible)
				{
					CurrentPage.GridLinesVisible = value;
					UpdateGridMenuItems();
					OnPropertyChanged("GridLinesVisible");
				}
			}
		}

		public bool SnapToGrid
		{
			get
			{
				// Reads false when there is no page.
				return CurrentPage != null && CurrentPage.SnapToGrid;
			}

			set
			{
				// Like GridLinesVisible, this is a no-op without a page or when the value is
				// unchanged.
				if (CurrentPage != null && value != CurrentPage.SnapToGrid)
				{
					CurrentPage.SnapToGrid = value;
					UpdateGridMenuItems();
					OnPropertyChanged("SnapToGrid");
				}
			}
		}

		public bool CanSnapToHorizGuideline
		{
			get { return _canSnapToHorizGuideline; }
			// Only the control itself sets this, from the page's answer after a guideline change.
			// It notifies even when the value is the same.
			private set
			{
				_canSnapToHorizGuideline = value;
				OnPropertyChanged("CanSnapToHorizGuideline");
			}
		}

		public bool CanSnapToVertGuideline
		{
			get { return _canSnapToVertGuideline; }
			// Set only by this control, from the page's answer after a guideline change.
			private set
			{
				_canSnapToVertGuideline = value;
				OnPropertyChanged("CanSnapToVertGuideline");
			}
		}

		public bool IsSymbolFrameSelected
		{
			get { return _isSymbolFrameSelected; }
			// This and the following selection flags raise PropertyChanged on every assignment,
			// even when the value does not change.
			set
			{
				_isSymbolFrameSelected = value;
				OnPropertyChanged("IsSymbolFrameSelected");
			}
		}

		public bool IsTextFrameSelected
		{
			get { return _isTextFrameSelected; }
			set
			{
				// Line spacing, justification and text style buttons follow the text selection, so
				// all three are enabled or disabled together.
				_isTextFrameSelected = value;
				EnableToolBarButton(LineSpacingMenuButton, _isTextFrameSelected);
				EnableToolBarButton(TextJustifyMenuButton, _isTextFrameSelected);
				EnableToolBarButton(TextChangeStyleButton, _isTextFrameSelected);
				OnPropertyChanged("IsTextFrameSelected");
			}
		}

		public bool IsOnlyRotatableFramesSelected
		{
			get { return _isOnlyRotatableFramesSelected; }
			set
			{
				_isOnlyRotatableFramesSelected = value;
				OnPropertyChanged("IsOnlyRotatableFramesSelected");
			}
		}

		public bool IsMapFrameSelected
		{
			get { return _isMapFrameSelected; }
			private set
			{
				_isMapFrameSelected = value;
				OnPropertyChanged("IsMapFrameSelected");
			}
		}

		public bool IsLineFrameSelected
		{
			get { return _isLineFrameSelected; }
			private set
			{
				_isLineFrameSelected = value;
				// The line style button is usable only while a line frame is selected.
				EnableToolBarButton(LineChangeStyleButton, _isLineFrameSelected);
				OnPropertyChanged("IsLineFrameSelected");
			}
		}

		public bool IsShapeFrameSelected
		{
			get { return _isShapeFrameSelected; }
			private set
			{
				_isShapeFrameSelected = value;
				// The shape style button is usable only while a shape frame is selected.
				EnableToolBarButton(ShapeChangeStyleButton, _isShapeFrameSelected);
				OnPropertyChanged("IsShapeFrameSelected");
			}
		}

		public bool IsFrameFrameSelected
		{
			get { return _isFrameFrameSelected; }
			private set
			{
				_isFrameFrameSelected = value;
				// The frame style button is usable only while a frame-type frame is selected.
				EnableToolBarButton(FrameChangeStyleButton, _isFrameFrameSelected);
				OnPropertyChanged("IsFrameFrameSelected");
			}
		}

		public bool IsAnyFrameSelected
		{
			get { return _isAnyFrameSelected; }
			private set
			{
				_isAnyFrameSelected = value;
				// Under the new UX the controller's context menu state depends on this flag, so it
				// is refreshed before listeners are notified.
				if (RunTimeConditionalCodeInfo.NewUx)
				{
					Controller?.UpdateContextMenuItemState();
				}
				OnPropertyChanged("IsAnyFrameSelected");
			}
		}

		#region INotifyPropertyChanged Implementation

		public event PropertyChangedEventHandler PropertyChanged;


		private void OnPropertyChanged([CallerMemberName] string name = null)
		{
			// With CallerMemberName, a call with no argument reports the name of the calling
			// property.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}


		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e == null) return;

			// Only removals are handled; every other collection change is ignored.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems != null && e.OldItems.Count > 0)
					{
						// Each removed page releases its frames from this control, and PageRemoved
						// runs once per removed page.
						foreach (LayoutPage layoutPage in e.OldItems)
						{
							layoutPage.CleanupFramesOnPage(this);
							PageRemoved();
						}
					}
					break;
			}
		}
		#endregion

		#region PolylineKeyOperations Command

		public ICommand PolylineKeyOperationsCommand
		{
			// Every command property in this file follows this pattern: created on first read,
			// then the same instance is returned on later reads.
			get { return _polylineKeyOperationsCommand ?? (_polylineKeyOperationsCommand = new RelayCommand(ExecutePolylineKeyOperations)); }
		}

		#endregion

		#region FitLayoutInWindow Command

		public ICommand FitLayoutInWindowCommand
		{
			get { return _fitLayoutInWindowCommand ?? (_fitLayoutInWindowCommand = new RelayCommand(ExecuteFitLayoutInWindow)); }
		}

		private void ExecuteFitLayoutInWindow(object o)
		{
			FitLayoutInWindow();
		}

		public void FitLayoutInWindow()
		{
			// Does nothing when there is no current page.
			CurrentPage?.FitLayoutInWindow(MinimumScale);
		}
		#endregion

		#region InsertImage Command

		public ICommand InsertImageCommand
		{
			get
			{
				return _insertImageCommand ?? (_insertImageCommand = new RelayCommand(ExecuteInsertImage));
			}
		}

		private void ExecuteInsertImage(object o)
		{
			// Under the new UX, tool defaults are reset before the image frame is added.
			if (RunTimeConditionalCodeInfo.NewUx)
			{
				ResetToolDefaults();
			}
			AddImageFrame();
		}

		#endregion

		#region RemoveSelectedItems Command

		public ICommand RemoveSelectedItemsCommand
		{
			// Enabled only while IsAnyFrameSelected is true. The remove-content command shares
			// this check.
			get { return _removeSelectedItemsCommand ?? (_removeSelectedItemsCommand = new RelayCommand(ExecuteRemoveSelectedItems, CanExecuteOnSelectedItems)); }
		}

		private void ExecuteRemoveSelectedItems(object o)
		{
			Controller.RemoveSelectedFrames();
		}

		private bool CanExecuteOnSelectedItems(object o)
		{
			return IsAnyFrameSelected;
		}


		#endregion

		#region NewEmptyFrame Command

		public ICommand NewEmptyFrameCommand
		{
			get { return _newEmptyFrameCommand ?? (_newEmptyFrameCommand = new RelayCommand(ExecuteNewEmptyFrame, CanExecuteNewEmptyFrame)); }
		}

		private void ExecuteNewEmptyFrame(object o)
		{
			CurrentPage?.SetEmptyFrameTool();
		}

		private bool CanExecuteNewEmptyFrame(object o)
		{
			// Enabled only when both a controller and a page exist.
			return Controller != null && CurrentPage != null;
		}

		#endregion

		#region RemoveSelectedFramesContent Command

		public ICommand RemoveSelectedFramesContentCommand
		{
			get { return _removeSelectedFramesContentCommand ?? (_removeSelectedFramesContentCommand = new RelayCommand(ExecuteRemoveSelectedFramesContent, CanExecuteOnSelectedItems)); }
		}

		private void ExecuteRemoveSelectedFramesContent(object o)
		{
			if (CurrentPage == null)
			{
				return;
			}

			// Nothing is cleared unless the user confirms.
			if (!ConfirmFrameRemoval())
			{
				return;
			}

			//Clear the frame content
			foreach (DesignerItem item in CurrentPage.GetAllSelectedItems().Where(item => ((ContentControl)item).Content is MapFrameControl))
			{
				ClearFrame(CurrentPage.IndexOfItem(item), PageIndex);
			}

			//Clear balance of controls.
			foreach (DesignerItem item in CurrentPage.GetAllSelectedItems())
			{
				ClearFrame(CurrentPage.IndexOfItem(item), PageIndex);
			}
		}

		#endregion

		#region ToggleGridLines Command

		public ICommand ToggleGridLinesCommand
		{
			get { return _toggleGridLinesCommand ?? (_toggleGridLinesCommand = new RelayCommand(ExecuteToggleGridLines)); }
		}

		private void ExecuteToggleGridLines(object o)
		{
			// Instead of setting GridLinesVisible, this sends the controller a MapBasic command
			// asking for the opposite of the page's current grid visibility.
			string value = CurrentPage.GridLinesVisible ? "Off" : "On";
			Controller.RunMapBasicCommand($"Set Layout Window {Controller.LayoutWindow()} Grid Visibility {value}");
		}

		#endregion

		#region AddVerticalGuideline Command

		public ICommand AddVerticalGuidelineCommand
		{
			get { return _addVerticalGuidelineCommand ?? (_addVerticalGuidelineCommand = new RelayCommand(ExecuteAddVerticalGuideline, CanExecuteAddVerticalGuidelines)); }
		}

		private void ExecuteAddVerticalGuideline(object o)
		{
			if (CurrentPage != null)
			{
				// The page adds the guideline using the command parameter, and the vertical snap
				// flag is then re-read, since a new guideline can make snapping possible.
				CurrentPage.AddVerticalGuideline(o);
				CanSnapToVertGuideline = CurrentPage.CanSnapToVertGuideline(o);
			}
		}

		private bool CanExecuteAddVerticalGuidelines(object o)
		{
			// Guidelines can be added only while they are visible. The horizontal command uses the
			// same check.
			return CurrentPage != null && CurrentPage.GuidelinesAreVisible;
		}
		#endregion

		#region AddHorizontalGuideline Command

		public ICommand AddHorizontalGuidelineCommand
		{
			get { return _addHorizontalGuidelineCommand ?? (_addHorizontalGuidelineCommand = new RelayCommand(ExecuteAddHorizontalGuidelineGuideline, CanExecuteAddHorizontalGuideline)); }
		}

		private void ExecuteAddHorizontalGuidelineGuideline(object o)
		{
			if (CurrentPage != null)
			{
				CurrentPage.AddHorizontalGuideline(o);
				CanSnapToHorizGuideline = CurrentPage.CanSnapToHorizGuideline(o);
			}
		}

		private bool CanExecuteAddHorizontalGuideline(object o)
		{
			return CurrentPage != null && CurrentPage.GuidelinesAreVisible;
		}

		#endregion

		#region DisableGuidelines Command

		public ICommand DisableGuidelinesCommand
		{
			get { return _disableGuidelinesCommand ?? (_disableGuidelinesCommand = new RelayCommand(ExecuteDisableGuidelines)); }
		}

		private void ExecuteDisableGuidelines(object o)
		{
			if (CurrentPage != null)
			{
				// This toggles guideline visibility in the same way as the menu click handler,
				// then recomputes both snap flags with the command parameter.
				CurrentPage.ShowHideGuideLines(!CurrentPage.GuidelinesAreVisible);
				CanSnapToVertGuideline = CurrentPage != null && CurrentPage.CanSnapToVertGuideline(o);
				CanSnapToHorizGuideline = CurrentPage != null && CurrentPage.CanSnapToHorizGuideline(o);
			}
		}

		#endregion

		#region RemoveGuidelines Command

		public ICommand RemoveGuidelinesCommand
		{
			get { return _removeGuidelinesCommand ?? (_removeGuidelinesCommand = new RelayCommand(ExecuteRemoveGuidelines, CanExecuteRemoveGuidelines)); }
		}

		private void ExecuteRemoveGuidelines(object o)
		{
			if (CurrentPage != null)
			{
				// After all guidelines are removed, visibility is forced on, so a later add is not
				// blocked by CanExecuteAddVerticalGuidelines or CanExecuteAddHorizontalGuideline.
				CurrentPage.RemoveAllGuideLines(o);
				CurrentPage.ShowHideGuideLines(true);
				CanSnapToVertGuideline = CurrentPage != null && CurrentPage.CanSnapToVertGuideline(o);
				CanSnapToHorizGuideline = CurrentPage != null && CurrentPage.CanSnapToHorizGuideline(o);
			}
		}

		private bool CanExecuteRemoveGuidelines(object o)
		{
			return CurrentPage != null && CurrentPage.CanRemoveGuidelines();
		}
		#endregion

		#region SnapToGrid Command

		public ICommand SnapToGridCommand
		{
			get { return _snapToGridCommand ?? (_snapToGridCommand = new RelayCommand(ExecuteSnapToGrid)); }
		}

		private void ExecuteSnapToGrid(object o)
		{
			// Like the grid lines command, this asks the controller for the opposite of the page's
			// current snap state through MapBasic instead of setting SnapToGrid.
			string value = CurrentPage.SnapToGrid ? "Off" : "On";
			Controller.RunMapBasicCommand($"Set Layout Window {Controller.LayoutWindow()} Grid Snap {value}");

		}
		#endregion

		#region SnapToLeft Command

		public ICommand SnapToLeftCommand
		{
			// The left, right and both center alignments share CanExecuteSnapToDirection as their
			// enable check.
			get { return _snapToLeftCommand ?? (_snapToLeftCommand = new RelayCommand(ExecuteSnapToLeft, CanExecuteSnapToDirection)); }
		}

		private void ExecuteSnapToLeft(object o)
		{
			CurrentPage.SnapToLeft();

			// After the page moves the frames, the controller refreshes its context menu items.
			// The right and center alignments do the same.
			Controller.UpdateContextMenuItemState();
		}

		#endregion

		#region SnapToRight Command

		public ICommand SnapToRightCommand
		{
			get { return _snapToRightCommand ?? (_snapToRightCommand = new RelayCommand(ExecuteSnapToRight, CanExecuteSnapToDirection)); }
		}

		private void ExecuteSnapToRight(object o)
		{
			CurrentPage.SnapToRight();

			Controller.UpdateContextMenuItemState();
		}
		#endregion

		#region AlignHorizontalCenter Command

		public ICommand AlignHorizontalCenterCommand
		{
			get { return _alignHorizontalCenterCommand ?? (_alignHorizontalCenterCommand = new RelayCommand(ExecuteAlignHorizontalCenter, CanExecuteSnapToDirection)); }
		}

		private void ExecuteAlignHorizontalCenter(object o)
		{
			CurrentPage.AlignHorizontalCenter();

			Controller.UpdateContextMenuItemState();
		}
		#endregion

		#region AlignVerticalCenter Command

		public ICommand AlignVerticalCenterCommand
		{
			get { return _alignVerticalCenterCommand ?? (_alignVerticalCenterCommand = new RelayCommand(ExecuteAlignVerticalCenter, CanExecuteSnapToDirection)); }
		}

		private void ExecuteAlignVerticalCenter(object o)
		{
			CurrentPage.AlignVerticalCenter();

			Controller.UpdateContextMenuItemState();
		}
		#endregion

		/// <summary>
		/// This and the other single-frame add methods share one shape: the page creates the frame
		/// at frameIndex (-1 by default), and an undo entry under that index is recorded only if a
		/// frame comes back. They return null when there is no page.
		/// </summary>
		public IFrame AddEllipseFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddEllipseFrame(foregroundBrush, borderBrush, penWidth, layoutFrameProperties, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public IFrame AddRectangleFrame(Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddRectangleFrame(foregroundBrush, borderBrush, penWidth, layoutFrameProperties, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public IFrame AddPolylineFrame(Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<Point> points, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddPolylineFrame(borderBrush, penWidth, layoutFrameProperties, points, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public List<IFrame> AddPolylineFrames(Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<List<Point>> polylines)
		{
			List<IFrame> newFrames = new List<IFrame>();
			// An empty list, or no page, returns an empty list and records no undo step.
			if (CurrentPage != null && polylines.Count > 0)
			{
				if (polylines.Count == 1)
				{
					// A single polyline goes through AddPolylineFrame and gets its own undo entry.
					// If the page rejects it, the null result is still added to the list.
					newFrames.Add(AddPolylineFrame(borderBrush, penWidth, layoutFrameProperties, polylines[0]));
				}
				else
				{
					// With several polylines, every frame the page accepts is recorded in one
					// group, so a single undo removes them all. Each action takes the insertion
					// index computed just after its frame was added, and rejected polylines are
					// skipped.
					UndoRedoActionGroup actionGroup = new UndoRedoActionGroup(L.Layout_Action_AddShapeFrames);
					foreach (List<Point> points in polylines)
					{
						IFrame shapeFrame = CurrentPage.AddPolylineFrame(borderBrush, penWidth, layoutFrameProperties, points, -1);
						if (shapeFrame != null)
						{
							newFrames.Add(shapeFrame);
							actionGroup.Add(new DesignerItemUndoRedoAction(this, ValidFrameInsertionIndex(-1), PageIndex, DesignerItemUndoRedoAction.UndoAction.Add, L.Layout_Action_AddShapeFrame));
						}
					}
					AddActionToUndoStack(actionGroup);
				}
			}

			return newFrames;
		}

		public IFrame AddPolygonFrame(Brush fillBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<Point> points, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddPolygonFrame(fillBrush, borderBrush, penWidth, layoutFrameProperties, points, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public List<IFrame> AddPolygonFrames(Brush fillBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<List<Point>> polygons)
		{
			List<IFrame> newFrames = new List<IFrame>();
			// Same single-versus-group logic as AddPolylineFrames, applied to polygons with a fill
			// brush.
			if (CurrentPage != null && polygons.Count > 0)
			{
				if (polygons.Count == 1)
				{
					newFrames.Add(AddPolygonFrame(fillBrush, borderBrush, penWidth, layoutFrameProperties, polygons[0]));
				}
				else
				{
					UndoRedoActionGroup actionGroup = new UndoRedoActionGroup(L.Layout_Action_AddShapeFrames);
					foreach (List<Point> points in polygons)
					{
						IFrame shapeFrame = CurrentPage.AddPolygonFrame(fillBrush, borderBrush, penWidth, layoutFrameProperties, points, -1);
						if (shapeFrame != null)
						{
							newFrames.Add(shapeFrame);
							actionGroup.Add(new DesignerItemUndoRedoAction(this, ValidFrameInsertionIndex(-1), PageIndex, DesignerItemUndoRedoAction.UndoAction.Add, L.Layout_Action_AddShapeFrame));
						}
					}
					AddActionToUndoStack(actionGroup);
				}
			}

			return newFrames;
		}


		public IFrame AddRoundedRectangleFrame(double radiusX, double radiusY, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddRoundedRectangleFrame(radiusX, radiusY, foregroundBrush, borderBrush, penWidth, layoutFrameProperties, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public IFrame AddLineFrame(double x1, double y1, double x2, double y2, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
		{
			IFrame shapeFrame = null;
			if (CurrentPage != null)
			{
				shapeFrame = CurrentPage.AddLineFrame(x1, y1, x2, y2, foregroundBrush, borderBrush, penWidth, layoutFrameProperties, frameIndex);

				if (shapeFrame != null)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddShapeFrame, frameIndex);
				}
			}

			return shapeFrame;
		}

		public bool AddSymbolFrame(ISymbolFrameControl symbolFrame, LayoutFrameProperties layoutFrameProperties, int frameIndex = -1)
		{
			bool symbolFrameAdded = false;

			// Unlike the shape methods, this reports success as a bool. A null symbol frame, or no
			// page, returns false and leaves undo untouched.
			if (CurrentPage != null && symbolFrame != null)
			{
				symbolFrameAdded = CurrentPage.AddSymbolFrame(symbolFrame, layoutFrameProperties, frameIndex);

				if (symbolFrameAdded)
				{
					AddFrameToUndoRedoStack(L.Layout_Action_AddSymbolFrame, frameIndex);
				}
			}
			return symbolFrameAdded;
		}

		#region RotateFrame Command

		public ICommand RotateFrameCommand
		{
			get
			{
				return _rotateFrameCommand ??
					   (_rotateFrameCommand = new RelayCommand(ExecuteRotateFrame, CanExecuteRotateFrame));
			}
		}

		public void ExecuteRotateFrame(object param)
		{
			// The parameter's text is parsed with the current culture. A value that does not parse
			// as a number rotates nothing.
			if (double.TryParse(param.ToString(), out double angle))
			{
				CurrentPage.RotateSelectedFrames(angle);
			}
		}

		private bool CanExecuteRotateFrame(object o)
		{
			// Rotation needs a page, a selection, and a selection made only of rotatable frames.
			if (CurrentPage == null)
			{
				return false;
			}

			if (!CurrentPage.HasSelection)
			{
				return false;
			}

			return IsOnlyRotatableFramesSelected;
		}

		#endregion

		#region Undo Command

		public ICommand UndoCommand
		{
			get { return _undoCommand ?? (_undoCommand = new RelayCommand(ExecuteUndo, CanExecuteUndo)); }
		}

		private void ExecuteUndo(object o)
		{
			if (Controller == null)
			{
				return;
			}

			// Undo goes to the narrowest target first: a focused text box inside a frame that can
			// undo, then any other focused TextBox, and only then the layout's own undo stack.
			var textBoxFrame = GetFrameWithUndoFocus();
			if (textBoxFrame != null)
			{
				textBoxFrame.PerformUndo();
			}
			else if (Keyboard.FocusedElement is TextBox textBox)
			{
				textBox.Undo();
			}
			else
			{
				UndoRedoStack?.Undo();
				// Only a stack undo changes the stack, so only that path refreshes the
				// controller's undo/redo enabled state.
				Controller.UpdateUndoRedoEnabledState();
			}
		}

		private bool CanExecuteUndo(object o)
		{
			// Since && binds tighter than ||, this reads as: a frame holding undo focus, or else a
			// controller and a stack that can undo.
			return GetFrameWithUndoFocus() != null || Controller != null && UndoRedoStack != null && UndoRedoStack.CanUndo;
		}

		private static BasicFrameControl GetFrameWithUndoFocus()
		{
			// Returns null unless keyboard focus is in a TextBox.
			if (!(Keyboard.FocusedElement is TextBox textBox))
			{
				return null;
			}

			// Walks up the visual tree from the focused text box and returns the enclosing frame
			// only if that frame reports it can perform undo/redo.
			var frame = MiVisualTreeHelper.FindParent<BasicFrameControl>(textBox);
			return frame != null && frame.CanPerformUndoRedo() ? frame : null;
		}

		#endregion

		#region Redo Command

		public ICommand RedoCommand
		{
			// Cached on first access like the other commands, pairing the redo handler with its
			// enable check.
			get { return _redoCommand ?? (_redoCommand = new RelayCommand(ExecuteRedo, CanExecuteRedo)); }
		}
		#endregion
	}
}
