/*
 * Hosts a WPF designer canvas on which legend controls and title text frames sit inside designer
 * items, and exposes it to a controller through several view, command and settings interfaces.
 * Items are added at coordinates scaled by WpfHelper factors, found again by matching each item's
 * content, and their positions and sizes are reported back scaled the other way. Auto-arrange
 * waits until every legend's items panel has raised Loaded, which is tracked by a counter checked
 * against the number of non-title children, and then stacks title frames before legends. Canvas,
 * selection and scroll events are passed to the controller, and scroll notices are held until the
 * next mouse up, key up or wheel event. Zoom, grid, guideline and toolbar settings are exposed as
 * lazily created commands and properties that forward to the canvas.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;


namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Interaction logic for LegendDesignerControl.xaml
    /// </summary>
    public partial class LegendDesignerControl : UserControl, ILegendDesignerView, IFrameMovement, ILegendTextView, ILegendDesignerGuiSettings, ILegendCommand, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Grid spacings in pixels that GridSizeIndex selects from. There are nine entries from 10
        /// to 50 in steps of 5, so index 0 gives 10, index 2 gives 20 and index 8 gives 50.
        /// </summary>
        private static readonly double[] _gridSizesPixels = new[] { 10d, 15d, 20d, 25d, 30d, 35d, 40d, 45d, 50d };
        /// <summary>
        /// Set by OnScrollChanged when the viewport really moves and cleared by
        /// HandleScrollDoneChanging, so a whole scroll gesture produces one contents-changed notice
        /// instead of one per ScrollChanged event.
        /// </summary>
        private bool _didScroll;
        /// <summary>
        /// Counts ToolbarSizechanged calls since the toolbar tray last changed size. A toolbar
        /// header is hidden on overflow only while this is below 2.
        /// </summary>
        private int _iToolBarSizeChangedCount = 0;

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public LegendDesignerControl()
        {
            // The load counter starts at zero. AllChildrenFinishedLoading compares it with the
            // number of non-title children, so an empty canvas counts as fully loaded (0 equals
            // 0).
            _numChildrenFinishedLoading = 0;
            NeedToAutoArrange = false;

            // Named parts such as _designerCanvas, _toolBarBorder, _grid and the check boxes exist
            // only after InitializeComponent, so every setup step below has to follow it.
            InitializeComponent();
            // Under the new UX flag the toolbar border is hidden, and otherwise the status bar
            // border is hidden, so at most one of the two shows. Hidden keeps the element's layout
            // space, unlike Collapsed.
            if (mibase.RunTimeConditionalCodeInfo.NewUx)
            {
                if (_toolBarBorder != null)
                {
                    _toolBarBorder.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                if (StatusBarBorder != null)
                {
                    StatusBarBorder.Visibility = Visibility.Hidden;
                }
            }
            // Runs after InitializeComponent because the setter ignores the value while
            // _designerCanvas is null. Index 2 pushes a grid size of 20, invalidates the canvas
            // and raises PropertyChanged.
            GridSizeIndex = 2;

            if (_designerCanvas != null)
            {
                // Canvas content changes go to OnDesignerCanvasChanged, right-button releases to
                // the context menu handler, and selection collection changes straight to the
                // controller.
                _designerCanvas.DesignerCanvasChanged += OnDesignerCanvasChanged;
                _designerCanvas.PreviewMouseRightButtonUp += LegendDesignerPreviewMouseRightButtonUp;
                _designerCanvas.SelectedItems.CollectionChanged += SelectedItemsCollectionChanged;
            }

            // The ScrollViewer is searched for under _grid. If none is found, scroll changes are
            // never tracked and HandleScrollDoneChanging never sends a notice.
            ScrollViewer scrollViewer = MiVisualTreeHelper.FindChild<ScrollViewer>(_grid);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += OnScrollChanged;
            }

            if (_designerCanvas != null)
            {
                // Guidelines start dark blue until SetGuidelineSettings supplies another color.
                _designerCanvas.GuidelineColor = System.Windows.Media.Colors.DarkBlue;
            }

            if (mibase.RunTimeConditionalCodeInfo.NewUx == false)
            {
                // Toolbar headers are filled from resource strings only in the classic UX, where
                // the toolbar border stays visible.
                ToolBarHelper.InitToolBarHeader(miui.Properties.Resources.LG_GUIDELINES, ToolBar_Guidelines);
                ToolBarHelper.InitToolBarHeader(miui.Properties.Resources.LG_GRID, ToolBar_Grid);
            }
            // The snap guideline commands are bound to their buttons on Loaded, not in the
            // constructor.
            this.Loaded += LegendDesignerControl_Loaded;
        }

        private void LegendDesignerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each snap button gets its cached RelayCommand. Top and bottom can run when the
            // canvas reports a horizontal guideline, left and right when it reports a vertical
            // one. Loaded can fire again when the control re-enters the tree, but the same command
            // instances are assigned each time.
            _buttonSnapBottomGuideline.Command = SnapToBottomGuidelineCommand;
            _buttonSnapLeftGuideline.Command = SnapToLeftGuidelineCommand;
            _buttonSnapRightGuideline.Command = SnapToRightGuidelineCommand;
            _buttonSnapTopGuideline.Command = SnapToTopGuidelineCommand;

        }
        #endregion
        /// <summary>
        /// Every add, remove or reset in the canvas selection is forwarded. Controller has to be
        /// set before the selection first changes, because it is called without a null check.
        /// </summary>
        private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Controller.OnFrameSelectionChanged();
        }

        public void NotifyLegendContentChanged()
        {
        }

        /// <summary>
        /// Get the dpiScaleFactors for a visual.
        /// </summary>
        /// <param name="dpiDx">The returned DPI X-scale factor.</param>
        /// <param name="dpiDy">The returned DPI Y-scale factor.</param>
        public void GetDpiScaleFactors(out double dpiDx, out double dpiDy)
        {
            // Delegates to WpfHelper with this control as the visual whose DPI is measured.
            TeltaTro.MelsaNex.Base.WpfHelper.GetDpiScaleFactors(this, out dpiDx, out dpiDy);
        }

        /// <summary>
        /// The slider value goes straight to the canvas GridSize. GridSizeIndex and its
        /// PropertyChanged notice are not touched on this path.
        /// </summary>
        private void GridSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_designerCanvas != null)
            {
                _designerCanvas.GridSize = (double)e.NewValue;
            }
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_designerCanvas != null)
            {
                // Zoom levels are percents while Scale is a factor. The current scale is turned
                // into a percent as the fallback, so a Scale of 1.5 gives 150.
                double value = _designerCanvas.Scale * 100;

                try
                {
                    // If the selection was cleared, AddedItems is empty and indexing it throws
                    // ArgumentOutOfRangeException, a SystemException, so the catch resets the zoom
                    // to 100 percent. An added item that is not a ZoomValue keeps the current
                    // zoom.
                    ZoomValue item = e.AddedItems[0] as ZoomValue;
                    if (item != null)
                    {
                        value = item.ZoomLevel;
                    }
                }
                catch (SystemException ) // if the argument out of range.
                {
                    value = 100;
                }
                finally
                {
                    // Runs on every path, so the canvas always receives value/100. For example, a
                    // chosen ZoomLevel of 75 gives a Scale of 0.75, and the fallback gives 1.0.
                    _designerCanvas.Scale = value / 100;
                }
            }
        }

        /// <summary>
        /// Set canvas scale based on item typed in combobox
        /// </summary>
        private void ComboBoxKeyUp( object sender, KeyEventArgs e )
        {
            // Only the Return key commits typed zoom text. Other keys leave the text as typed
            // until focus is lost.
            if ( e.Key != Key.Return && e.Key != Key.Return )
            {
                return;
            }

            if ( _designerCanvas != null )
            {
                // value holds the current zoom percent, which is restored if the typed text is
                // rejected. scale starts equal to it and is replaced by the parsed number.
                double value = _designerCanvas.Scale * 100;
                double scale = value;
                // je marks rejected input: text outside MinZoom..MaxZoom, or text that
                // double.Parse cannot read (FormatException and OverflowException are both
                // SystemException).
                bool je = false;
                try
                {
                    // Percent signs are removed before parsing, so "125%" becomes 125 and later a
                    // Scale of 1.25. Parsing uses the current culture's number format.
                    scale = double.Parse( _zoomComboBox.Text.Replace( "%", "" ) );
                    if ( scale <= _zoomComboBox.MaxZoom && scale >= _zoomComboBox.MinZoom )
                    {
                        _zoomComboBox.Text = _zoomComboBox.Text;
                    }
                    else
                    {
                        je = true;
                    }
                }
                catch ( SystemException ) // if argument out of range.
                {
                    je = true;
                }
                finally
                {
                    if ( je )
                    {
                        // Rejected text is replaced by the current zoom formatted through
                        // ZoomValue.ZoomLevelText, and scale falls back to the unchanged value, so
                        // the canvas keeps its zoom.
                        ZoomValue cl = new ZoomValue();
                        cl.ZoomLevel = value;

                        _zoomComboBox.Text = cl.ZoomLevelText;
                        scale = value;
                    }

                    // Runs in finally, so both accepted and rejected input leave Scale and the
                    // combo box text in agreement. Focus returns to the combo box so the user can
                    // keep typing.
                    _designerCanvas.Scale = scale / 100;
                    _zoomComboBox.Focus();
                }
            }
        }

        /// <summary>
        ///When combobox lose focus, check its text contents and make sure it valid. If not,
        ///change it to origianl output
        /// </summary>
        private void ComboBoxLostKeyBoardFocus( object sender, KeyboardFocusChangedEventArgs e )
        {
            // when combobox lose focus, check its text contents and make sure its valid. If not,
            // change it to original output
            if ( e.OriginalSource.GetType() != typeof( ComboBoxItem ) && _designerCanvas != null )
            {
                // A focus change that starts at a dropdown item is skipped, so choosing from the
                // list is not overwritten. Any other focus loss discards typed but uncommitted
                // text and shows the current zoom again.
                double value = _designerCanvas.Scale * 100;
                ZoomValue cl = new ZoomValue();
                cl.ZoomLevel = value;

                _zoomComboBox.Text = cl.ZoomLevelText;
            }
        }

        private void ShowGridButtonClicked( object sender, RoutedEventArgs e )
        {
            if ( _designerCanvas == null )
            {
                return;
            }

            // The toggle can be three-state. Null means indeterminate, and then the grid is left
            // as it is.
            bool? bIsChecked = _showGridButton.IsChecked;

            // if button state is not available, just return
            if ( !bIsChecked.HasValue )
            {
                return;
            }

            // if the button is checked, display grid
            if ( bIsChecked == true )
            {
                // set grid size first time because width of "Designer Grid" capton 
                // increases when checkbox checked.
                double dSetGridSize = _designerCanvas.GridSize;

                // Snapping follows the snap check box, so showing or hiding the grid keeps the
                // snapping state the user picked.
                _designerCanvas.ShowGrid( true, _snapToGridCheckBox.IsChecked );

                _designerCanvas.GridSize = dSetGridSize;
            }
            else
            {
                _designerCanvas.ShowGrid( false, _snapToGridCheckBox.IsChecked );
            }

            // Gives the toggle button keyboard focus after the click, as the other toolbar
            // handlers do.
            OnToolbarControlClicked( sender, e );
        }

        #region ILegendDesignerView Members
        public bool AddLegend(LegendControl legend, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex)
        {
            throw new NotImplementedException();
        }

        public bool AddLegend(LegendControl legendControl, double x, double y, Brush background, Brush foreground, Brush border, double borderWidth, int zIndex, string frameName, int frameIndex)
        {
            throw new NotImplementedException();
        }

        public bool AddLegend(LegendControl legendControl, double x, double y)
        {
            Boolean bRetValue = false;

            try
            {
                // Snapping is switched off while the item is placed, so the given position is not
                // moved onto a grid line. The check box's earlier three-state value is put back
                // afterwards.
                bool? tempSnap = _snapToGridCheckBox.IsChecked;
                _snapToGridCheckBox.IsChecked = false;
                if (_designerCanvas != null && legendControl != null)
                {
                    // Caller coordinates are multiplied by GetWpfDeviceIndPixel to get canvas
                    // units. GetLegendPosition converts back with DeviceIndependentPixelValue.
                    var pos = new Point(x * WpfHelper.GetWpfDeviceIndPixel,
                        y * WpfHelper.GetWpfDeviceIndPixel);
                   
                    DesignerItem designerItem = new DesignerItem();

                    designerItem.Content = legendControl;
                    designerItem.MouseDoubleClick += OnMouseDoubleClick;
                    // Only legends hook their items panel's Loaded event. That event feeds the
                    // counter AllChildrenFinishedLoading checks, which is why title frames are
                    // left out of that count.
                    legendControl._itemsPanel.Loaded += LegendControlFinishedLoading;
                    // A height asked for through SetLegendHeight before this item existed is
                    // applied now. Zero or less leaves the container sized by its content.
                    if (legendControl.ContainerHeightRequested > 0)
                    {
                        designerItem.SetContainerHeight(legendControl.ContainerHeightRequested);
                    }
                    // The item is added at the converted position. The -1 and true arguments are
                    // passed to the canvas unchanged.
                    _designerCanvas.AddDesignerItem(designerItem, pos, -1, true);
                    bRetValue = true;
                }
                _snapToGridCheckBox.IsChecked = tempSnap;
            }
            catch (Exception)
            {
                // Any exception during placement makes the method report false instead of
                // throwing.
                bRetValue = false;
            }

            return bRetValue;
        }

        public bool AddTitleFrame(LegendTextFrame titleFrame, double x, double y)
        {
            Boolean bRetValue = false;
            try
            {
                bool? tempSnap = _snapToGridCheckBox.IsChecked;
                // Uses the same snap suspension as AddLegend so the title frame lands exactly at
                // the given point.
                _snapToGridCheckBox.IsChecked = false;

                if (_designerCanvas != null && titleFrame != null)
                {
                    var pos = new Point(x * WpfHelper.GetWpfDeviceIndPixel,
                        y * WpfHelper.GetWpfDeviceIndPixel);
                  
                    DesignerItem designerItem = new DesignerItem();

                    designerItem.Content = titleFrame;
                    _designerCanvas.AddDesignerItem(designerItem, pos, -1, true);

                    bRetValue = true;

                    // Double-clicking a title frame opens its properties through FrameProperties.
                    // Title frames get no Loaded hook, so they never change the load counter.
                    designerItem.MouseDoubleClick += OnMouseDoubleClick;
                }
                _snapToGridCheckBox.IsChecked = tempSnap;
            }
            catch (Exception)
            {
                bRetValue = false;
            }
            return bRetValue;
        }

        /// <summary>
        /// Number of legend items panels that have raised Loaded. LegendControlFinishedLoading
        /// raises it and RemoveLegend lowers it.
        /// </summary>
        int _numChildrenFinishedLoading
        {
            get;
            set;
        }

        /// <summary>
        /// True when the counter equals the number of non-title children. For example, 3 children
        /// of which 1 is a title frame need a count of 2. Every child must be a DesignerItem with
        /// non-null Content, because the loop casts each one and calls GetType on its content.
        /// </summary>
        public bool AllChildrenFinishedLoading
        {
            get
            {
                bool bRet = false;

                int iTitleFrameCount = 0;
                if (_designerCanvas != null)
                {
                    foreach (DesignerItem designerItem in _designerCanvas.Children)
                    {
                        if (designerItem != null)
                        {
                            // Exact type match: only content whose runtime type is LegendTextFrame
                            // counts as a title frame.
                            if (designerItem.Content.GetType() == typeof(LegendTextFrame))
                            {
                                iTitleFrameCount++;
                            }
                        }
                    }
                    bRet = (_numChildrenFinishedLoading == (_designerCanvas.Children.Count - iTitleFrameCount));
                }

                return bRet;
            }
        }

        void LegendControlFinishedLoading(object sender, EventArgs e)
        {
            // The counter stops rising once it matches. A panel that raises Loaded again, as WPF
            // does when an element re-enters the visual tree, cannot push it past the child count.
            if (AllChildrenFinishedLoading == false)
            {
                _numChildrenFinishedLoading++;
            }

            // A deferred AutoArrange request runs once loading completes. The flag is cleared
            // first, so later Loaded events do not arrange again.
            if (NeedToAutoArrange && AllChildrenFinishedLoading)
            {
                NeedToAutoArrange = false;

                // The stored start index is treated as a legend ordinal and mapped to a canvas
                // child index. With children [title, legend, legend], ordinal 1 becomes 2, and an
                // ordinal with no matching legend becomes -1.
                AutoArrangeStartIndex = GetCorrectLegendUIIndex(AutoArrangeStartIndex);

                DoAutoArrange(AutoArrangeVerticalLayout, AutoArrangeStartIndex);
            }

            // Items of the refresh toolbar are pinned so they never move into the overflow menu.
            // This step and the tooltip below run on each legend load.
            foreach (var item in ToolBar_Refresh.Items)
            {
                if (item != null)
                {
                    ToolBar.SetOverflowMode((DependencyObject)item, OverflowMode.Never);
                }
            }

            // The modify-theme button's tooltip is fetched from the controller's string resources,
            // so Controller has to be set before any legend loads.
            _modifyThemeButton.ToolTip = Controller.GetStringResource(3750);

        }

        public bool AddLegend(LegendControl legend)
        {
            // Places the legend at the canvas origin.
            return AddLegend(legend, 0, 0);
        }

        void UpdateDesignerCanvas(int startIndex)
        {
            // Must update the _designerCanvas or it won't have the correct size for the Legend, 
            // because we haven't rendered it yet.
            if (_designerCanvas == null)
            {
                return;
            }
            // A layout pass first gives newly added items real sizes before UpdateControl measures
            // them.
            _designerCanvas.UpdateLayout();

            // Only visible legend items from startIndex onward are updated. UpdateControl receives
            // false, so rows are not refreshed and only the container height is adjusted.
            for (int i = startIndex; i < _designerCanvas.Children.Count; ++i)
            {
                DesignerItem designerItem = _designerCanvas.Children[i] as DesignerItem;

                if (designerItem != null && designerItem.Visibility == Visibility.Visible)
                {
                    LegendControl lc = designerItem.Content as LegendControl;
                    if (lc != null)
                    {
                        UpdateControl(lc, false);
                    }
                }
            }
        }

        void DoAutoArrange(bool bVerticalLayout, int startIndex)
        {
            if (_designerCanvas != null)
            {
                // Sizes are refreshed first because the stacking below reads each item's
                // ActualHeight or ActualWidth.
                UpdateDesignerCanvas(startIndex);

                bool? tempSnap = _snapToGridCheckBox.IsChecked;
                // Snapping is suspended so stacked items sit flush against each other instead of
                // on grid lines. It is restored after both passes.
                _snapToGridCheckBox.IsChecked = false;

                // One running position is shared by both passes, so legends continue where the
                // title frames stopped. Vertical example: a title 30 high goes to (0,0), then
                // legends 100 and 80 high go to (0,30) and (0,130).
                var pos = new Point(0, 0);

                // First do titleframes
                for (int i = startIndex; i < _designerCanvas.Children.Count; ++i)
                {
                    DesignerItem designerItem = _designerCanvas.Children[i] as DesignerItem;

                    // Hidden items are skipped and take no space in the stack. The exact type
                    // check picks out title frames only.
                    if (designerItem != null &&
                        designerItem.Visibility == Visibility.Visible &&
                        designerItem.Content.GetType() == typeof(LegendTextFrame))
                    {
                        LegendTextFrame textFrame = designerItem.Content as LegendTextFrame;
                        if (textFrame != null)
                        {
                            // The text frame is resized to its measured content, and that size
                            // then moves the running position along.
                            UpdateTextControl(textFrame);
                        }
                        _designerCanvas.SetInitialPosition(designerItem, pos);
                        if (bVerticalLayout)
                        {
                            pos.Y += designerItem.ActualHeight;
                        }
                        else
                        {
                            pos.X += designerItem.ActualWidth;
                        }
                    }
                }

                // Then do legends
                for (int i = startIndex; i < _designerCanvas.Children.Count; ++i)
                {
                    DesignerItem designerItem = _designerCanvas.Children[i] as DesignerItem;

                    // The second pass places legends after all title frames, whatever their order
                    // among the children.
                    if (designerItem != null &&
                        designerItem.Visibility == Visibility.Visible &&
                        designerItem.Content.GetType() == typeof(LegendControl))
                    {
                        _designerCanvas.SetInitialPosition(designerItem, pos);
                        if (bVerticalLayout)
                        {
                            pos.Y += designerItem.ActualHeight;
                        }
                        else
                        {
                            pos.X += designerItem.ActualWidth;
                        }
                    }
                }

                // Must update the _designerCanvas or it won't get bigger if the 
                // legend got bigger, because we haven't rendered it yet.
                _designerCanvas.InvalidateMeasure();

                // Puts back the snap setting saved before the passes.
                _snapToGridCheckBox.IsChecked = tempSnap;
            }
        }

        /// <summary>
        /// NeedToAutoArrange, AutoArrangeVerticalLayout and AutoArrangeStartIndex hold a request
        /// made before all legends loaded. LegendControlFinishedLoading consumes it.
        /// </summary>
        bool NeedToAutoArrange
        {
            get;
            set;
        }

        bool AutoArrangeVerticalLayout
        {
            get;
            set;
        }

        int AutoArrangeStartIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Arranges at once if every legend has loaded. Otherwise it stores the direction and start
        /// index and sets NeedToAutoArrange, so the last legend's Loaded event does the work. A
        /// second call before loading finishes replaces the stored request.
        /// </summary>
        public void AutoArrange(bool bVerticalLayout, int startIndex)
        {
            if (AllChildrenFinishedLoading)
            {
                NeedToAutoArrange = false;
                DoAutoArrange(bVerticalLayout, startIndex);
            }
            else
            {
                AutoArrangeVerticalLayout = bVerticalLayout;
                AutoArrangeStartIndex = startIndex;
                NeedToAutoArrange = true;
            }
        }

        public void AutoArrange(bool bVerticalLayout, double x, double y)
        {
            // Delegates to the single-argument overload, which arranges from child index 0.
            AutoArrange(bVerticalLayout);
        }

        public void AutoArrange(bool bVerticalLayout, IEnumerable<LegendControl> legends, double x, double y)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Starts arranging from the first child.
        /// </summary>
        public void AutoArrange(bool bVerticalLayout)
        {
            AutoArrange(bVerticalLayout, 0);
        }

        /// <summary>
        /// Set by the owning controller. Several handlers call it without a null check, so it must
        /// be assigned before user input or selection reaches the control.
        /// </summary>
        public ILegendDesignerController Controller
        {
            get;
            set;
        }

        /// <summary>
        /// Null-safe forwarder called after any change to frames, visibility or scrolling that
        /// alters the window's contents.
        /// </summary>
        void NotifyWinContentsChanged()
        {
            if (Controller != null)
            {
                // Notify the controller of the state change.
                Controller.NotifyWinContentsChanged();
            }
        }


        private void OnDesignerCanvasChanged(object sender, DesignerCanvasEventArgs e)
        {
            // Every canvas event notifies the controller except SelectionChanged and
            // DragOverCanvas, which clear this flag.
            bool bNotifyControllerContentsChanged = true;

            if (e.EventType == DesignerCanvasEventType.DragDelta)
            {
                // Dragging a frame marks the layout as custom in the controller.
                Controller.SetCustomLayout();
            }
            else if (e.EventType == DesignerCanvasEventType.ResizeDelta)
            {
                // Get the changed legendControl and arrange the column based on its new size
                DesignerItem designerItem = e.OriginalSource as DesignerItem;
                if (designerItem != null)
                {
                    LegendControl legendControl = designerItem.Content as LegendControl;
                    if (legendControl != null)
                    {
                        // After a resize, the legend inside recomputes its columns for the new
                        // size.
                        legendControl.AutoArrangeColumns();
                    }
                }
            }
            else if (e.EventType == DesignerCanvasEventType.ColumnCountChanged)
            {
                DesignerItem designerItem = e.OriginalSource as DesignerItem;
                if (designerItem != null)
                {
                    LegendControl legendControl = designerItem.Content as LegendControl;
                    if ((legendControl != null) && (Controller != null))
                    {
                        // A column count change is passed to the controller so the theme's column
                        // setting follows the legend.
                        Controller.UpdateThemeColumnsNumber(legendControl);
                    }
                }
            }
            else if (e.EventType == DesignerCanvasEventType.SelectionChanged)
            {
                if (Controller != null)
                {
                    // Update title frame toolbar
                    Controller.UpdateMenuItemState();
                }
                bNotifyControllerContentsChanged = false;

            }
            else if (e.EventType == DesignerCanvasEventType.DragOverCanvas)
            {
                bNotifyControllerContentsChanged = false;
            }

            if (bNotifyControllerContentsChanged)
            {
                NotifyWinContentsChanged();
            }
        }

        void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A change that WpfHelper.PixelsEqual treats as equal to zero on both axes is ignored,
            // so only real movement marks a scroll.
            if (WpfHelper.PixelsEqual(0, e.HorizontalChange) == false ||
                WpfHelper.PixelsEqual(0, e.VerticalChange) == false)
            {
                _didScroll = true;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // The base runs first, then any scroll still pending is reported when the mouse button
            // is released.
            base.OnPreviewMouseUp(e);

            HandleScrollDoneChanging();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Arrow-key and page-key scrolling is reported when the key is released.
            HandleScrollDoneChanging();
        }

        protected override void OnPreviewKeyDown( KeyEventArgs e )
        {
            // The controller sees the key before base processing and before the children do,
            // because this preview event tunnels down from this control.
            Controller.NotifyKeyDown( e );
            base.OnPreviewKeyDown( e );
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            // Wheel input reports a scroll that is already pending.
            HandleScrollDoneChanging();
        }

        /// <summary>
        /// Sends one contents-changed notice per scroll gesture and clears _didScroll. Does nothing
        /// if there has been no scroll since the last call.
        /// </summary>
        void HandleScrollDoneChanging()
        {
            if (_didScroll == false)
            {
                return;
            }

            NotifyWinContentsChanged();

            _didScroll = false;
        }

        public void RemoveLegend(LegendControl legendControl)
        {
            // A legend that is not on the canvas is ignored. Only ApplicationException is
            // swallowed, and other exceptions reach the caller.
            try
            {
                if (_designerCanvas != null)
                {
                    foreach (DesignerItem child in _designerCanvas.Children)
                    {
                        // Unhooks both handlers, removes the item, lowers the load counter and
                        // disposes the legend. The break has to follow straight away because
                        // Children was changed while being enumerated.
                        if ((child != null) && (child.Content == legendControl))
                        {
                            legendControl._itemsPanel.Loaded -= LegendControlFinishedLoading;
                            child.MouseDoubleClick -= OnMouseDoubleClick;
                            _designerCanvas.RemoveDesignerItem(child);
                            _numChildrenFinishedLoading--;
                            legendControl.Dispose();
                            NotifyWinContentsChanged();
                            break;
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
                // ignored
            }
        }

        public void RemoveTitleFrame(LegendTextFrame legendTextFrame)
        {
            try
            {
                if (_designerCanvas != null)
                {
                    foreach (DesignerItem child in _designerCanvas.Children)
                    {
                        // Title frames have no Loaded hook, so only the double-click handler is
                        // removed and the counter stays as it is. The break protects the changed
                        // enumeration, as in RemoveLegend.
                        if ((child != null) && (child.Content == legendTextFrame))
                        {
                            child.MouseDoubleClick -= OnMouseDoubleClick;
                            _designerCanvas.RemoveDesignerItem(child);
                            NotifyWinContentsChanged();
                            break;
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
                // ignored
            }
        }

        public void SetGuidelineSettings(Color color)
        {
            if (_designerCanvas != null)
            {
                _designerCanvas.GuidelineColor = color;
            }
        }

        public void SetGridSettings(Color color, bool showGrid, bool snapToGrid)
        {
            if (_designerCanvas != null)
            {
                // The grid is shown or hidden with snapping off first. Then the toggle button,
                // GridLinesVisible and SnapToGrid take the given values, and the last two raise
                // PropertyChanged.
                _designerCanvas.ShowGrid(showGrid, false);
                _showGridButton.IsChecked = showGrid;
                GridLinesVisible = showGrid;

                _snapToGridCheckBox.IsChecked = snapToGrid;
                SnapToGrid = snapToGrid;

                _designerCanvas.GridlineColor = color;
            }
        }

        /// <summary>
        /// Checks the current selection by content reference. Each selected item is cast directly,
        /// so the selection must hold only DesignerItems.
        /// </summary>
        public bool IsLegendFrameSelected(LegendControl legendControl)
        {
            if (_designerCanvas != null)
            {
                foreach (var item in _designerCanvas.SelectedItems)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (designerItem != null && designerItem.Content == legendControl)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same reference check as IsLegendFrameSelected, applied to a title frame.
        /// </summary>
        public bool IsTitleFrameSelected(LegendTextFrame titleLegend)
        {
            if (_designerCanvas != null)
            {
                foreach (var item in _designerCanvas.SelectedItems)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (designerItem != null && designerItem.Content == titleLegend)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool SelectTitleFrame(LegendTextFrame titleLegend)
        {
            if (_designerCanvas != null)
            {
                foreach (DesignerItem designerItem in _designerCanvas.Children)
                {
                    if (designerItem != null && designerItem.Content == titleLegend)
                    {
                        // Marks the frame through SelectForRemove and does not touch the canvas
                        // selection. Returns false when the frame is not on the canvas.
                        titleLegend.SelectForRemove = true;
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetLegendVisibility(LegendControl legendControl, bool bVisible)
        {
            if (_designerCanvas != null)
            {
                foreach (DesignerItem child in _designerCanvas.Children)
                {
                    if (child != null && child.Content == legendControl)
                    {
                        // Hidden keeps the item's layout slot, and AutoArrange skips it. A hidden
                        // item is also taken out of the selection so it is never left selected. No
                        // notice is sent when visibility does not change.
                        var visibility = bVisible ? Visibility.Visible : Visibility.Hidden;
                        if (visibility != child.Visibility)
                        {
                            child.Visibility = visibility;
                            if (bVisible == false)
                            {
                                _designerCanvas.RemoveDesignerItemFromSelection(child);
                            }
                            NotifyWinContentsChanged();
                        }
                        break;
                    }
                }
            }
        }

        private void LegendDesignerPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Visual originalSource = e.OriginalSource as Visual;
            if (originalSource != null)
            {
                // The parent of the hit element is checked, so releases over thumbs or repeat
                // buttons, such as scroll bar parts, do not open the context menu.
                originalSource = MiVisualTreeHelper.FindParent<Visual>(originalSource);
                if (originalSource != null)
                {
                    if (originalSource.GetType() != typeof(Thumb) && originalSource.GetType() != typeof(RepeatButton))
                    {
                        Controller.OnContextMenuRequested();
                        e.Handled = false;
                    }
                }
            }
            // Error reporting runs only when the event arrives already handled and the branch
            // above did not reset it.
            if (e.Handled)
            {
                Controller.ReportErrors(true);
            }

        }

        public void ShowHideGuidelines(bool show)
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // Guideline visibility changes, and the controller is told, only when the canvas
            // command can run.
            if (_designerCanvas.ShowOrHideGuideLinesCommand.CanExecute(null))
            {
                _designerCanvas.ShowOrHideGuideLinesCommand.Execute(show);

                if (Controller != null)
                {
                    Controller.OnGuidelinesChanged();
                }
            }
        }

        public void RemoveAllGuidelines()
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // Removes every guideline when the canvas command allows it.
            if (_designerCanvas.RemoveAllGuideLinesCommand.CanExecute(null))
            {
                _designerCanvas.RemoveAllGuideLinesCommand.Execute(null);
            }
        }

        public void FrameProperties()
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // The command parameter is the controller, which FrameProperties(object) casts back.
            // Without a controller, no dialog opens.
            if (FramePropertiesCommand.CanExecute(null))
            {
                FramePropertiesCommand.Execute(Controller);
            }
        }

        protected void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking any frame goes through the same command check, so it needs exactly
            // one selected frame.
            FrameProperties();
        }

        public bool SetLegendPosition( LegendControl legend, double x, double y )
        {
            if ( _designerCanvas != null )
            {
                // Coordinates are converted and then clamped at zero, so an x of -5 puts the item
                // at the left edge.
                var pos = new Point( x * WpfHelper.GetWpfDeviceIndPixel,
                    y * WpfHelper.GetWpfDeviceIndPixel );

                DesignerItem designerItem = GetDesignerItemForLegendControl( legend );
                if ( designerItem != null )
                {
                    _designerCanvas.SetItemPosition( designerItem, Math.Max( 0, pos.X ), Math.Max( 0, pos.Y ), true );
                    return true;
                }
            }
            return false;
        }

        public bool GetLegendPosition(LegendControl legend, ref double x, ref double y)
        {
            if (_designerCanvas != null)
            {
                DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
                if (designerItem != null)
                {
                    // The ref values are overwritten from the canvas and converted back with
                    // DeviceIndependentPixelValue. They keep their earlier values when the legend
                    // is not found.
                    _designerCanvas.GetItemPosition(designerItem, out x, out y);
                    x = x * WpfHelper.DeviceIndependentPixelValue;
                    y = y * WpfHelper.DeviceIndependentPixelValue;
                    return true;
                }
            }
            return false;
        }

        public bool GetTextFramePosition(LegendTextFrame textFrame, ref double x, ref double y)
        {
            if (_designerCanvas != null)
            {
                DesignerItem designerItem = GetDesignerItemForTitleFrame(textFrame);
                if (designerItem != null)
                {
                    // Same conversion as GetLegendPosition, for a title frame.
                    _designerCanvas.GetItemPosition(designerItem, out x, out y);
                    x = x * WpfHelper.DeviceIndependentPixelValue;
                    y = y * WpfHelper.DeviceIndependentPixelValue;
                    return true;
                }
            }
            return false;
        }

        public double GetLegendHeight(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                // Height is NaN unless it was set explicitly, as is WPF's default, and then the
                // rendered ActualHeight is used. Unknown legends give 0.
                double height = designerItem.Height;
                if (double.IsNaN(height))
                {
                    height = designerItem.ActualHeight;
                }
                return height * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0;
        }

        public int GetLegendZPriority(LegendControl legend)
        {
            return -1;
        }

        public int GetLegendItemNum(LegendControl legend)
        {
            return -1;
        }

        public string GetLegendFrameName(LegendControl legend)
        {
            return "";
        }

        public SolidColorBrush GetLegendBackgroundBrush(LegendControl legend)
        {
            return null;
        }

        public SolidColorBrush GetLegendForegroundBrush(LegendControl legend)
        {
            return null;
        }

        public SolidColorBrush GetLegendBorderBrush(LegendControl legend)
        {
            return null;
        }

        public short GetLegendBorderPenWidth(LegendControl legend)
        {
            return 0;
        }

        public double GetLegendWidth(LegendControl legend)
        {
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                // Same NaN fallback as GetLegendHeight, using the width.
                double width = designerItem.Width;
                if (double.IsNaN(width))
                {
                    width = designerItem.ActualWidth;
                }
                return width * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0;
        }

        public double GetTextFrameWidth(LegendTextFrame textFrame)
        {
            DesignerItem designerItem = GetDesignerItemForTitleFrame(textFrame);
            if (designerItem != null)
            {
                // Explicit width, or ActualWidth when unset, scaled back for the caller. Unknown
                // frames give 0.
                double width = designerItem.Width;
                if (double.IsNaN(width))
                {
                    width = designerItem.ActualWidth;
                }
                return width * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0;
        }

        public double GetTextFrameHeight(LegendTextFrame textFrame)
        {
            DesignerItem designerItem = GetDesignerItemForTitleFrame(textFrame);
            if (designerItem != null)
            {
                // Explicit height, or ActualHeight when unset, scaled back for the caller.
                double height = designerItem.Height;
                if (double.IsNaN(height))
                {
                    height = designerItem.ActualHeight;
                }
                return height * WpfHelper.DeviceIndependentPixelValue;
            }
            return 0;
        }

        public bool MoveSelectedFrames()
        {
            bool bRet = false;
            if (_designerCanvas != null)
            {
                // Returns the canvas's own result, and false when there is no canvas.
                bRet = _designerCanvas.MoveSelectedDesignerItems();
            }
            return bRet;
        }

        /// <summary>
        /// Finds the item by reference equality of its content and returns the first match, or
        /// null.
        /// </summary>
        DesignerItem GetDesignerItemForLegendControl(LegendControl legend)
        {
            if (_designerCanvas != null)
            {
                foreach (DesignerItem child in _designerCanvas.Children)
                {
                    if ((child != null) && (child.Content == legend))
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        public bool CanRemoveAllGuideLines
        {
            get
            {
                return _designerCanvas != null && _designerCanvas.RemoveAllGuideLinesCommand.CanExecute(null);

            }
        }

        public bool CanRemoveFrames
        {
            get
            {
                // Removal is possible whenever at least one frame is selected.
                return _designerCanvas != null && _designerCanvas.SelectedItems.Count > 0;
            }
        }

        public bool CanEditProperties
        {
            get
            {
                // Shares the single-selection rule of CanFrameProperties.
                return _designerCanvas != null && FramePropertiesCommand.CanExecute(null);
            }
        }

        public bool IsToolBarVisible
        {
            get
            {
                return _toolBarTray.Visibility == Visibility.Visible;
            }
            set
            {
                if (IsToolBarVisible != value)
                {
                    // Tray and border switch together, and Collapsed frees their space. Assigning
                    // only on a real change avoids needless layout passes.
                    _toolBarTray.Visibility = _toolBarBorder.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// This handler updates how the ToolBar displays its header.
        /// </summary>
        private void ToolbarSizechanged( object sender, System.Windows.SizeChangedEventArgs e )
        {
            ToolBar toolBar = sender as ToolBar;
            if ( toolBar != null )
            {
                // The overflow button is found by name in the toolbar template. Its IsEnabled
                // state shows whether items have overflowed.
                ToggleButton overflowToggleButton = toolBar.Template.FindName( "OverflowButton", toolBar ) as ToggleButton;
                if ( overflowToggleButton != null )
                {
                    if ( overflowToggleButton.IsEnabled )
                    {
                        // Make the toolbar header readable again if there's room
                        overflowToggleButton.Opacity = 1.0;

                        if ( toolBar.Header != null )
                        {
                            UIElement header = toolBar.Header as UIElement;
                            if ( header != null )
                            {
                                // Make the toolbar header readable again if there's room
                                header.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        // Visually indicate that the toolbar is in overflow and the header is truncated.
                        overflowToggleButton.Opacity = 0.3;

                        // Hide the toolbar header if it doesn't fit. This lets the arrow glyph appear, 
                        // which the shrinkiing header text was covering up,
                        // Only do this after the toolbar is first displayed because
                        // it will not try to grow back the toolbar header if there is room.
                        if ( _iToolBarSizeChangedCount < 2 )
                        {
                            if ( toolBar.Header != null )
                            {
                                UIElement header = toolBar.Header as UIElement;
                                if ( header != null )
                                {
                                    header.Visibility = System.Windows.Visibility.Hidden;
                                }
                            }
                        }
                    }
                    // Counted after every call that finds an overflow button, so headers can be
                    // hidden only during the first two resizes since the tray last resized.
                    _iToolBarSizeChangedCount++;
                }
            }
        }

        public bool SetLegendHeight(LegendControl legend, double height)
        {
            if (legend != null)
            {
                // The height is scaled into canvas units and also stored on the legend, so
                // AddLegend can apply it if the item is created later.
                double requestedHeight = height * WpfHelper.GetWpfDeviceIndPixel;
                legend.ContainerHeightRequested = requestedHeight;

                DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
                if (designerItem != null)
                {
                    designerItem.SetContainerHeight(requestedHeight);
                }
            }
            // Legends don't get their Width set because they have a default width, but their height is based on their contents.

            return false;
        }

        public bool SetTextFrameWidth(LegendTextFrame textFrame, double width)
        {
            if (textFrame != null)
            {
                // The width is scaled like positions and applied to an existing title frame item.
                // Nothing is stored when no item exists yet.
                double requestedWidth = width * WpfHelper.GetWpfDeviceIndPixel;

                DesignerItem designerItem = GetDesignerItemForTitleFrame(textFrame);
                if (designerItem != null)
                {
                    designerItem.SetContainerWidth(requestedWidth);
                }
            }

            return false;
        }

        public void SetLegendColumns(LegendControl legend, int numColumns)
        {
            // Skipped for a null legend, for counts of zero or less, and for a count equal to the
            // current ColumnsNumber. Otherwise the item gets the measured size as explicit Height
            // and Width.
            if ((legend != null) && numColumns > 0 && numColumns != legend.ColumnsNumber)
            {
                legend.ColumnsRequested = numColumns;
                Size ds = legend.MeasureDesiredSize();
                DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
                if (designerItem != null)
                {
                    designerItem.Height = ds.Height;
                    designerItem.Width = ds.Width;
                }
            }
        }

        public bool SetLegendOrder(LegendControl legend, Order orderType)
        {
            bool bSet;

            // Setting LabelOrder can raise ApplicationException, which becomes false. A null
            // legend also gives false.
            if (legend != null)
            {
                try
                {
                    legend.LabelOrder = orderType;
                    bSet = true;
                }
                catch (ApplicationException)
                {
                    bSet = false;
                }
            }
            else
            {
                return false;
            }
            return bSet;
        }

        public bool SetLegendRowDisplayIndex(LegendControl legend, int rowIndexToChange, int newDisplayIndex)
        {
            // Returns the legend's own result of SetRowDisplayIndex, and false for null.
            if ((legend != null) && (legend.SetRowDisplayIndex(rowIndexToChange, newDisplayIndex) == true))
            {
                return true;
            }
            return false;
        }

        public void UpdateControl(LegendControl legend, bool bUpdateRowDisplay)
        {
            if (legend != null)
            {
                if (bUpdateRowDisplay)
                {
                    // Rows are rebuilt only on request. UpdateDesignerCanvas passes false.
                    legend.RefreshView();
                }

                // The container height is resized only when columns were requested or a reference
                // sample is present. Otherwise the item keeps its current size.
                if ((legend.ColumnsRequested > 0) || (legend.ReferenceSample != null))
                {
                    Size ds = legend.MeasureDesiredSize();
                    DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
                    if (designerItem != null)
                    {
                        designerItem.SetContainerHeight(ds.Height);
                    }
                }
            }
        }

        public void UpdateTextControl(LegendTextFrame textFrame)
        {
            if (textFrame != null)
            {
                // Get the designer item that contains our text frame
                DesignerItem designeritem = GetDesignerItemForTitleFrame(textFrame);

                if (designeritem != null)
                {
                    // Measure the desired size of our text frame
                    Size ds = textFrame.MeasureDesiredSize();

                    //and set the height/width of the designer item to that size 
                    designeritem.Height = ds.Height;
                    designeritem.Width = ds.Width;
                    // Layout is forced so ActualWidth and ActualHeight show the new size at once.
                    // DoAutoArrange reads them right after this call.
                    designeritem.UpdateLayout();
                }
            }
        }

        public void BringIntoView(UserControl userControl)
        {
            throw new NotImplementedException();
        }

        public void SetFocusToContent()
        {
            // Give us focus so that keydown messages for arrowing are sent here.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// This handler resets an ongoing count of how many times
        /// the handler to ToolBarSizeChanged was called
        /// </summary>
        private void ToolbarTraySizeChanged( object sender, System.Windows.SizeChangedEventArgs e )
        {
            // A tray resize starts a new count, so headers may be hidden again on the next toolbar
            // size changes.
            _iToolBarSizeChangedCount = 0;
        }
        #endregion

        /// <summary>
        /// When user press refreshButton, this button handles the event
        /// </summary>
        private void RefreshButtonClicked(object sender, RoutedEventArgs e)
        {
            // Asks the controller to refresh, then gives the button focus.
            if (Controller != null)
            {
                Controller.QuickRefresh();
            }

            OnToolbarControlClicked(sender, e);
        }

        #region IFrameMovement Members

        public bool GetVisibleSize(ref double width, ref double height)
        {
            bool bRet = false;
            if (_designerCanvas != null)
            {
                // Has to be in a ScrollContentPresenter
                ScrollContentPresenter scrollContentPresenter = VisualTreeHelper.GetParent(_designerCanvas) as ScrollContentPresenter;
                if (scrollContentPresenter != null)
                {
                    width = scrollContentPresenter.ScrollOwner.ViewportWidth;
                    height = scrollContentPresenter.ScrollOwner.ViewportHeight;

                    bRet = true;
                }
            }
            return bRet;
        }

        public void DisableLegendDesignerWindow()
        {
            // Disables the canvas and the toolbar tray. Nothing in this control enables them
            // again.
            if (_designerCanvas != null)
            {
                _designerCanvas.IsEnabled = false;
            }

            if (_toolBarTray != null)
            {
                _toolBarTray.IsEnabled = false;
            }
        }

        #endregion

        #region ICommand

        RelayCommand _frameProperties;
        public ICommand FramePropertiesCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return _frameProperties ?? (_frameProperties = new RelayCommand(FrameProperties, CanFrameProperties));
            }
        }

        private bool CanFrameProperties(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }
            // Properties open only when exactly one frame is selected.
            return _designerCanvas.SelectedItems.Count == 1;
        }

        public void FrameProperties(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }

            ILegendDesignerController controller = o as ILegendDesignerController;
            if (controller == null)
            {
                return;
            }

            if (_designerCanvas.SelectedItems.Count == 1)
            {
                UIElement uiElement = _designerCanvas.SelectedItems[0] as UIElement;
                // The raw child index counts every item. GetCorrectIndex turns it into the ordinal
                // among frames of the same kind before the controller gets it.
                int index = _designerCanvas.Children.IndexOf(uiElement);

                DesignerItem designerItem = uiElement as DesignerItem;
                if (designerItem != null)
                {
                    if (designerItem.Content.GetType() == typeof(LegendTextFrame))
                    {
                        // Title frames are counted among title frames only. A result of -1 means
                        // no match, and no dialog opens.
                        index = GetCorrectIndex(index, true);
                        if (index >= 0)
                        {
                            controller.OnTitleFramePropertiesDialog(index);
                            return;
                        }
                    }
                    else if (designerItem.Content.GetType() == typeof(LegendControl))
                    {
                        // Legends are counted among legends only, so with [title, legend] the
                        // legend is ordinal 0.
                        index = GetCorrectIndex(index, false);
                        if (index >= 0)
                        {
                            controller.OnFramePropertiesDialog(index);
                        }
                    }
                }
            }
        }

        // Compute the desired index into the list of framenames and positions. We can't just use
        // the index from the view children because that includes all control, not just legendControls.
        int GetCorrectIndex(int uiElemntIndex, bool checkForTitleFrame)
        {
            if (_designerCanvas != null)
            {
                // Maps child index to ordinal among children of the requested kind. Example with
                // children [legend, title, legend]: for legends 0→0 and 2→1, for titles 1→0. An
                // index of the other kind gives -1. Every child must be a DesignerItem, as each is
                // cast directly.
                Dictionary<int, int> indexDictionary = new Dictionary<int, int>();
                int correctIndex = 0;
                int otherIndex = 0;
                foreach (object item in _designerCanvas.Children)
                {
                    DesignerItem child = (DesignerItem)item;
                    if (child.Content.GetType() == typeof(LegendControl) && checkForTitleFrame == false)
                    {
                        indexDictionary.Add(otherIndex, correctIndex);
                        ++correctIndex;
                    }

                    if (child.Content.GetType() == typeof(LegendTextFrame) && checkForTitleFrame == true)
                    {
                        indexDictionary.Add(otherIndex, correctIndex);
                        ++correctIndex;
                    }

                    ++otherIndex;
                }

                if (indexDictionary.ContainsKey(uiElemntIndex) == true)
                {
                    return indexDictionary[uiElemntIndex];
                }
            }
            return -1;
        }

        int GetCorrectLegendUIIndex(int designerItemIndex)
        {
            if (_designerCanvas != null)
            {
                // The reverse mapping, from legend ordinal to child index. With [title, legend,
                // legend], 0→1 and 1→2. An ordinal beyond the last legend gives -1.
                Dictionary<int, int> indexDictionary = new Dictionary<int, int>();
                int correctIndex = 0;
                int otherIndex = 0;
                foreach (object item in _designerCanvas.Children)
                {
                    DesignerItem child = (DesignerItem)item;
                    if (child.Content.GetType() == typeof(LegendControl))
                    {
                        indexDictionary.Add(correctIndex, otherIndex);
                        ++correctIndex;
                    }

                    ++otherIndex;
                }

                if (indexDictionary.ContainsKey(designerItemIndex) == true)
                {
                    return indexDictionary[designerItemIndex];
                }
            }
            return -1;
        }

        RelayCommand _modifyThematicCommand;
        public ICommand ModifyThematicCommand
        {
            get
            {
                return _modifyThematicCommand ?? (_modifyThematicCommand = new RelayCommand(ModifyThematic, CanModifyThematic));
            }
        }

        private bool CanModifyThematic(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }

            if (Controller == null)
            {
                return false;
            }

            if (_designerCanvas.SelectedItems.Count != 1)
            {
                return false;
            }

            bool bRet = false;
            // Unlike FrameProperties, the controller receives the raw child index, counting title
            // frames too.
            UIElement uiElement = _designerCanvas.SelectedItems[0] as UIElement;
            int index = _designerCanvas.Children.IndexOf(uiElement);
            if (index >= 0)
            {
                bRet = Controller.IsThemeFrame(index);
            }
            return bRet;
        }

        public void ModifyThematic(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }

            if (Controller == null)
            {
                return;
            }

            // Checked again here because ModifyTheme calls this directly, without going through
            // the command's CanExecute.
            if (CanModifyThematic(o) == false)
            {
                return;
            }

            UIElement uiElement = _designerCanvas.SelectedItems[0] as UIElement;
            int index = _designerCanvas.Children.IndexOf(uiElement);
            if (index >= 0)
            {
                Controller.OnModifyThematics(index);
            }
        }

        public void ModifyTheme()
        {
            ModifyThematic(null);
        }

        RelayCommand _quickRefreshCommand;
        public ICommand QuickRefreshCommand
        {
            get
            {
                // Cached like the other commands. It can run whenever both the canvas and the
                // controller exist.
                return _quickRefreshCommand ?? (_quickRefreshCommand = new RelayCommand(OnQuickRefresh, CanQuickRefresh));
            }
        }

        private bool CanQuickRefresh(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }
            if (Controller == null)
            {
                return false;
            }
            return true;
        }

        public void OnQuickRefresh(object o)
        {
            // Checked again because QuickRefresh calls this directly.
            if (CanQuickRefresh(o) == false)
            {
                return;
            }
            Controller.QuickRefresh();
        }

        public void QuickRefresh()
        {
            OnQuickRefresh(null);
        }

        public void ToggleGrid()
        {
            // These plain methods let callers trigger the command actions without a parameter.
            ExecuteToggleGridLines(null);
        }

        public void ToggleSnapToGrid()
        {
            ExecuteSnapToGrid(null);
        }

        public void AddHorizontalGuideline()
        {
            ExecuteAddHorizontalGuideline(null);
        }

        public void AddVerticalGuideline()
        {
            ExecuteAddVerticalGuideline(null);
        }

        public bool GetGuidelineVisibility()
        {
            return _designerCanvas != null && _designerCanvas.GuidelinesAreVisible;
        }

        /// <summary>
        /// Horizontal guidelines serve top and bottom snapping and vertical ones serve left and
        /// right, matching the snap commands below.
        /// </summary>
        public bool CanSnapToGuideline(bool bHorizontal)
        {
            if (_designerCanvas != null)
            {
                if (bHorizontal == true)
                {
                    return _designerCanvas.CanSnapToHorizGuideline(null);
                }
                else
                {
                    return _designerCanvas.CanSnapToVertGuideline(null);
                }
            }
            return false;
        }

        public void SnapToLeftGuideline()
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToLeftGuideline();
        }

        public void SnapToRightGuideline()
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToRightGuideline();
        }

        public void SnapToTopGuideline()
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToTopGuideline();
        }

        public void SnapToBottomGuideline()
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToBottomGuideline();
        }
        /// <summary>
        /// This handler changes the border brush color to make the control
        /// change visually when it has keyboard focus.
        /// </summary>
        Brush _checkBoxBrush;

        /// <summary>
        /// One field holds the brush of whichever check box last gained focus. On focus loss that
        /// brush is put back, and nothing changes before any box has gained focus.
        /// </summary>
        private void CheckBoxKeyboardFocusChanged( object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e )
        {
            CheckBox checkBox = sender as CheckBox;
            if ( checkBox == null )
            {
                return;
            }

            if ( e.NewFocus == checkBox )
            {
                _checkBoxBrush = checkBox.BorderBrush;
                // The system highlight brush marks the focused check box.
                checkBox.BorderBrush = (Brush)System.Windows.SystemColors.HighlightBrush;
            }
            else
            {
                if ( _checkBoxBrush != null )
                {
                    checkBox.BorderBrush = _checkBoxBrush;
                }
            }
        }

        /// <summary>
        /// This handler gives keyboard focus to the clicked toolbar control.
        /// </summary>
        void OnToolbarControlClicked( object sender, System.Windows.RoutedEventArgs e )
        {
            // Only ButtonBase senders are focused, and other senders are ignored.
            ButtonBase control = sender as ButtonBase;
            if ( control != null )
            {
                control.Focus();
            }
        }
        #endregion

        #region ILegendTextView Members
        public bool SetTitleFramePosition(LegendTextFrame legend, double x, double y)
        {
            if (_designerCanvas != null)
            {
                var pos = new Point(x * WpfHelper.GetWpfDeviceIndPixel,
                    y * WpfHelper.GetWpfDeviceIndPixel);

                DesignerItem designerItem = GetDesignerItemForTitleFrame(legend);
                if (designerItem != null)
                {
                    // Same conversion and clamp at zero as SetLegendPosition, applied to a title
                    // frame.
                    _designerCanvas.SetItemPosition(designerItem, Math.Max(0, pos.X), Math.Max(0, pos.Y), true);
                    return true;
                }
            }
            return false;
        }

        DesignerItem GetDesignerItemForTitleFrame(LegendTextFrame legend)
        {
            if (_designerCanvas != null)
            {
                foreach (DesignerItem child in _designerCanvas.Children)
                {
                    if ((child != null) && (child.Content == legend))
                    {
                        return child;
                    }
                }
            }
            return null;
        }
        #endregion

        #region ILegendGuiSettings Members
        public ICommand ModifyThemeCommand
        {
            // These properties expose the commands below under the settings interface's names,
            // returning the same cached instances.
            get { return ModifyThematicCommand; }
        }

        public ICommand ToggleGridLinesCommand
        {
            get { return ToggleGridCommand; }
        }

        public ICommand SnapToGridCommand
        {
            get { return ToggleSnapToGridCommand; }
        }

        public ICommand LegendQuickRefreshCommand
        {
            get { return QuickRefreshCommand; }
        }

        public bool GridLinesVisible
        {
            get
            {
                if (_designerCanvas == null)
                {
                    return false;
                }

                return _designerCanvas.Grid.Display;
            }

            set
            {
                if (_designerCanvas == null)
                {
                    return;
                }

                // The grid size is saved before ShowGrid and put back when showing, keeping the
                // spacing the user chose. Snapping keeps the canvas's current setting.
                double setGridSize = _designerCanvas.GridSize;

                _designerCanvas.ShowGrid(value, _designerCanvas.SnapToGridEnabled);

                if (value == true)
                {
                    _designerCanvas.GridSize = setGridSize;
                }

                OnPropertyChanged("GridLinesVisible");
            }
        }

        RelayCommand _toggleGridLinesCommand;
        public ICommand ToggleGridCommand
        {
            // No CanExecute is given, so the toggle can always run.
            get { return _toggleGridLinesCommand ?? (_toggleGridLinesCommand = new RelayCommand(ExecuteToggleGridLines)); }
        }

        private void ExecuteToggleGridLines(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // Flips the canvas's actual display state, so the toggle stays in step even after
            // SetGridSettings or the toolbar button changed it.
            GridLinesVisible = !_designerCanvas.Grid.Display;
        }

        public bool SnapToGrid
        {
            get
            {
                if (_designerCanvas == null)
                {
                    return false;
                }

                return _designerCanvas.SnapToGridEnabled;
            }
            set
            {
                if (_designerCanvas == null)
                {
                    return;
                }

                // The canvas setting changes first, then bound controls are told through
                // PropertyChanged.
                _designerCanvas.SnapToGridEnabled = value;
                OnPropertyChanged("SnapToGrid");
            }
        }

        RelayCommand _snapToGridCommand;
        public ICommand ToggleSnapToGridCommand
        {
            get { return _snapToGridCommand ?? (_snapToGridCommand = new RelayCommand(ExecuteSnapToGrid)); }
        }

        private void ExecuteSnapToGrid(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // Flips the canvas's current snapping state through the SnapToGrid setter, which
            // raises PropertyChanged.
            SnapToGrid = !_designerCanvas.SnapToGridEnabled;
        }

        public static double[] GridSizePixels
        {
            get { return _gridSizesPixels; }
        }

        int _gridSizeIndex;
        public int GridSizeIndex
        {
            get
            {
                return _gridSizeIndex;
            }

            set
            {
                // Negative indices and a missing canvas are ignored. Indices above 8 are past the
                // nine-entry table and would throw, so callers must keep to 0 through 8.
                if ((_designerCanvas != null) && (value >= 0))
                {
                    _gridSizeIndex = value;
                    _designerCanvas.GridSize = _gridSizesPixels[_gridSizeIndex];
                    Invalidate();

                    OnPropertyChanged("GridSizeIndex");
                }
            }
        }

        RelayCommand _addHorizGuidelineCommand;
        public ICommand AddHorizontalGuidelineCommand
        {
            get { return _addHorizGuidelineCommand ?? (_addHorizGuidelineCommand = new RelayCommand(ExecuteAddHorizontalGuideline, CanExecuteAddHorizontalGuideline)); }
        }

        private void ExecuteAddHorizontalGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.AddHoritontalGuideLineCommand.Execute(o);
        }

        bool CanExecuteAddHorizontalGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }
            // Horizontal guidelines can be added only while guidelines are visible.
            return _designerCanvas.GuidelinesAreVisible;
        }

        RelayCommand _addVertGuidelineCommand;
        public ICommand AddVerticalGuidelineCommand
        {
            get { return _addVertGuidelineCommand ?? (_addVertGuidelineCommand = new RelayCommand(ExecuteAddVerticalGuideline, CanExecuteAddVerticalGuideline)); }
        }

        private void ExecuteAddVerticalGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.AddVerticalGuideLineCommand.Execute(o);
        }

        bool CanExecuteAddVerticalGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }

            // Vertical guidelines have the same visibility rule as horizontal ones.
            return _designerCanvas.GuidelinesAreVisible;
        }

        RelayCommand _snapToTopGuidelineCommand;
        public ICommand SnapToTopGuidelineCommand
        {
            get { return _snapToTopGuidelineCommand ?? (_snapToTopGuidelineCommand = new RelayCommand(ExecuteSnapToTopGuideline, CanExecuteSnapToTopGuideline)); }
        }

        private void ExecuteSnapToTopGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToTopGuideline();
        }

        bool CanExecuteSnapToTopGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }

            // Top and bottom snapping both depend on the canvas finding a usable horizontal
            // guideline for the parameter.
            return _designerCanvas.CanSnapToHorizGuideline(o);
        }

        RelayCommand _snapToBottomGuidelineCommand;
        public ICommand SnapToBottomGuidelineCommand
        {
            get { return _snapToBottomGuidelineCommand ?? (_snapToBottomGuidelineCommand = new RelayCommand(ExecuteSnapToBottomGuideline, CanExecuteSnapToBottomGuideline)); }
        }

        private void ExecuteSnapToBottomGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToBottomGuideline();
        }

        bool CanExecuteSnapToBottomGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }

            return _designerCanvas.CanSnapToHorizGuideline(o);
        }

        RelayCommand _snapToLeftGuidelineCommand;
        public ICommand SnapToLeftGuidelineCommand
        {
            get { return _snapToLeftGuidelineCommand ?? (_snapToLeftGuidelineCommand = new RelayCommand(ExecuteSnapToLeftGuideline, CanExecuteSnapToLeftGuideline)); }
        }

        private void ExecuteSnapToLeftGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToLeftGuideline();
        }

        bool CanExecuteSnapToLeftGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }
            // Left and right snapping both depend on a usable vertical guideline.
            return _designerCanvas.CanSnapToVertGuideline(o);
        }

        RelayCommand _snapToRightGuidelineCommand;
        public ICommand SnapToRightGuidelineCommand
        {
            get { return _snapToRightGuidelineCommand ?? (_snapToRightGuidelineCommand = new RelayCommand(ExecuteSnapToRightGuideline, CanExecuteSnapToRightGuideline)); }
        }

        private void ExecuteSnapToRightGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return;
            }
            _designerCanvas.SnapToRightGuideline();
        }

        bool CanExecuteSnapToRightGuideline(object o)
        {
            if (_designerCanvas == null)
            {
                return false;
            }
            return _designerCanvas.CanSnapToVertGuideline(o);
        }
        #endregion

        #region INotifyPropertyChanged Members

        // Implementation of INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            // Raised only when someone has subscribed, with the property name the caller gives.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public void Invalidate()
        {
            if (_designerCanvas != null)
            {
                // Forces a new measure and a redraw. GridSizeIndex uses this so the new grid
                // spacing appears at once.
                _designerCanvas.InvalidateMeasure();
                _designerCanvas.InvalidateVisual();
            }
        }
    }
}
