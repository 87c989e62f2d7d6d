/*
 * A WPF designer control for a multi-page print layout: it owns the page collection, a view model
 * over it, an undo stack and the toolbar visibility logic, and it implements the view and command
 * interfaces a layout controller drives. The constructor wires the pages, view model and
 * collection view together, adds a first page through the view model's add command, and then gives
 * the menus the control's name scope so their element bindings resolve. The current page is always
 * read as LayoutPages[PageIndex], guarded by range checks, and page switches move event
 * subscriptions from the old page to the new one. Legend operations find the DesignerItem that
 * hosts a LegendControl and pass the work to the legend or to its designer controller. Commands
 * are built on first access and cached in fields that Dispose clears. The controller may be
 * assigned only once, and disposal runs at most once.
 */
namespace TeltaTro.MelsaNex.Controls.Layout
{
    using TeltaTro.MelsaNex.Base;
    using TeltaTro.MelsaNex.Controllers;
    using TeltaTro.MelsaNex.Controls.Layout.Properties;
    using TeltaTro.MelsaNex.UndoRedo;
    using mibase;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;

    public partial class LayoutControl : UserControl, ILayoutView, IFrameMovement, INotifyPropertyChanged, ILegendDesignerView, ILayoutCommand, IDisposable, IDesignerControl
    {
        /// <summary>
        /// Each justification alignment has a checked and an unchecked image, loaded from relative
        /// resource paths and built once per control instance.
        /// </summary>
        readonly Image _iconCenterJustifyChecked = new Image { Source = new BitmapImage(new Uri(@"Resources\center_hover_24x24.png", UriKind.Relative)) };
        readonly Image _iconCenterJustifyUnchecked = new Image { Source = new BitmapImage(new Uri(@"Resources\center_selected_24x24.png", UriKind.Relative)) };
        readonly Image _iconLeftJustifyChecked = new Image { Source = new BitmapImage(new Uri(@"Resources\left_hover_24x24.png", UriKind.Relative)) };
        readonly Image _iconLeftJustifyUnchecked = new Image { Source = new BitmapImage(new Uri(@"Resources\left_selected_24x24.png", UriKind.Relative)) };
        readonly Image _iconRightJustifyChecked = new Image { Source = new BitmapImage(new Uri(@"Resources\right_hover_24x24.png", UriKind.Relative)) };
        readonly Image _iconRightJustifyUnchecked = new Image { Source = new BitmapImage(new Uri(@"Resources\right_selected_24x24.png", UriKind.Relative)) };
        /// <summary>
        /// Public field, so it can be swapped without a change notification; it defaults to a
        /// see-through brush.
        /// </summary>
        public Brush DefaultBackgroundColorBrush = Brushes.Transparent;
        private bool _contextMenuShowFramePropertiesItem = true;
        /// <summary>
        /// Grid defaults for a new control: the unit starts in inches and the size index starts at
        /// 3.
        /// </summary>
        private GridSizeHelper.GridUnit _gridUnit = GridSizeHelper.GridUnit.Inches;
        private int _gridSizeIndex = 3;
        private bool _echoGridSizeMapBasic = true;
        private bool _bNeedToInitializeGridMenu = true;
        /// <summary>
        /// The focus timer ticks every quarter second once started; construction only creates it,
        /// it does not start it.
        /// </summary>
        private readonly DispatcherTimer _focusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.25) };

        /// <summary>
        /// A layout view whose pages show thumbnails or not (the mapping server may turn them off).
        /// </summary>
        public LayoutControl(bool enableThumbnails) : this()
        {
            // The default constructor runs first, so pages and bindings already exist when the
            // thumbnail setting is applied.
            EnableThumbnails(enableThumbnails);
        }

        public LayoutControl()
        {
            // This must come first, because the named elements used below (buttons, thumbnails,
            // menus) only exist after the XAML is loaded.
            InitializeComponent();

            // The undo stack is created empty here and released in Dispose.
            UndoRedoStack = new UndoStack(null);
            LayoutPages = new LayoutPages();
            // The view model wraps the same page collection the control exposes, so page changes
            // made through its commands show up directly in LayoutPages.
            LayoutPagesVM = new LayoutPagesViewModel(LayoutPages, this);
            // Both handlers are attached before the first page is added, so adding that page
            // already goes through the page-change and collection-change handling.
            LayoutPagesVM.PageChanged += LayoutPagesVmPageChanged;
            LayoutPages.CollectionChanged += OnCollectionChanged;
            // The back-reference lets the page collection reach this control.
            LayoutPages.LayoutControl = this;

            // The visibility controller must exist before Loaded or SizeChanged fire, because both
            // handlers use it.
            _visCtrl = new PrioritizedVisibilityController();
            SizeChanged += LayoutControl_SizeChanged;
            Loaded += LayoutControl_Loaded;

            // The page buttons, page selector and thumbnail list all bind to the one view model,
            // so their enabled state and selection follow its page index.
            AddPageButton.DataContext = LayoutPagesVM;
            DeletePageButton.DataContext = LayoutPagesVM;
            PageControl.DataContext = LayoutPagesVM;
            PageThumbnails.DataContext = LayoutPagesVM;

            PageThumbnails.ItemsSource = LayoutPages;
            // The default collection view is the one the thumbnail ListBox uses for the same
            // source, so its current-item changes reach LayoutPagesViewCurrentChanged.
            LayoutPagesView = CollectionViewSource.GetDefaultView(LayoutPages);
            LayoutPagesView.CurrentChanged += LayoutPagesViewCurrentChanged;

            // The control never starts empty: one page is added through the same command the Add
            // Page button uses. PageNumber then takes the page count, for example 1 after that
            // single add.
            LayoutPagesVM.AddPageCommand.Execute(null);
            PageNumber = LayoutPages.Count;

            // In the new UX the whole classic toolbar strip is hidden, and the collapsed headers
            // below are skipped as well.
            if (RunTimeConditionalCodeInfo.NewUx)
            {
                ToolBarBorder.Visibility = Visibility.Collapsed;
            }

            // Menu and name-scope setup runs only if the initial page was actually created.
            if (CurrentPage != null)
            {
                // BBCoverity Suppress start
                // Binding "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'ElementName=FrameMenu'"
                if (!RunTimeConditionalCodeInfo.NewUx)
                {
                    // Sets the text each classic toolbar shows when it is collapsed.
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_Insert, ToolBarFrames);
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_Arrange, ToolBarAlign);
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_File, ToolBarPageSetup);
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_Style, ToolBarStyle);
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_Tools, ToolBarTools);
                    ToolBarHelper.InitToolBarHeader(Resource.Layout_Toolbar_Collapsed_Clipboard, ToolBarClipboard); 
                }

                // Each of these menus gets the control's own name scope, so element-name bindings
                // inside it are looked up among the control's named elements.
                NameScope.SetNameScope(FrameMenu, NameScope.GetNameScope(this));
                NameScope.SetNameScope(BrowserFrameMenu, NameScope.GetNameScope(this));
                NameScope.SetNameScope(GuidelinesMenu, NameScope.GetNameScope(this));
                NameScope.SetNameScope(ShapesMenu, NameScope.GetNameScope(this));
                NameScope.SetNameScope(LineSpacingMenu, NameScope.GetNameScope(this));
                NameScope.SetNameScope(TextJustifyMenu, NameScope.GetNameScope(this));

                // The indexer returns null for a missing key, and the 'as' cast yields null for a
                // resource of another type, so the null check covers both cases.
                var cm = Resources["FrameContextMenuKey"] as ContextMenu;
                if (cm != null)
                {
                    // "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'ElementName=FrameMenu'"
                    // when binding called in constructor, affects Frame context menu commands & visibility
                    NameScope.SetNameScope(cm, NameScope.GetNameScope(this));
                }
                cm = Resources["CanvasContextMenuKey"] as ContextMenu;
                if (cm != null)
                {
                    // "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'ElementName=FrameMenu'"
                    // when binding called in constructor, affects Canvas context menu commands & visibility
                    NameScope.SetNameScope(cm, NameScope.GetNameScope(this));
                }
                // BBCoverity Suppress end
            }
        }

        public LayoutPages LayoutPages { get; private set; }

        #region ILayoutView Members

        public event EventHandler LayoutPrintingOrExporting;
        /// <summary>
        /// Raises with null event data and does nothing when no handler is attached.
        /// </summary>
        public void RaiseLayoutPrintingOrExporting()
        {
            LayoutPrintingOrExporting?.Invoke(this, null);
        }

        #endregion

        public LayoutPagesViewModel LayoutPagesVM { get; private set; }
        public ICollectionView LayoutPagesView { get; private set; }

        /// <summary>
        ///     The current layout page if there is one. Can be null.
        /// </summary>
        public LayoutPage CurrentPage
        {
            get
            {
                // Returns null when the pages were released by Dispose or the index is out of
                // range. For example, with 3 pages a PageIndex of -1 or 3 both give null.
                if (LayoutPages == null ||
                    PageIndex < 0 ||
                    PageIndex >= LayoutPages.Count)
                {
                    return null;
                }
                return LayoutPages[PageIndex];
            }
        }

        /// <summary>
        ///     Returns the layout page corresponding to the passed layout page index. Will return null if the layout
        ///     page index is invalid.
        /// </summary>
        /// <param name="layoutPageIndex">layout page index</param>
        /// <returns>LayoutPage if valid layout page index</returns>
        private LayoutPage GetPage(int layoutPageIndex)
        {
            // Uses the same range rule as CurrentPage, through IsValidPageNum.
            if (!IsValidPageNum(layoutPageIndex))
            {
                return null;
            }

            return LayoutPages[layoutPageIndex];
        }

        /// <summary>
        /// Scrolls a frame into view by looking up its item number on the current page and reading
        /// its position and size in inches, then asking its DesignerItem to show that rectangle in
        /// WPF pixels. A control that is not an IFrame is ignored.
        /// </summary>
        public void BringIntoView(UserControl userControl)
        {
            var frame = userControl as IFrame;
            if (frame == null)
            {
                return;
            }

            int itemNum = GetItemNum(frame, PageIndex);
            double itemX;
            double itemY;
            double itemWidth;
            double itemHeight;
            // A negative item number means the frame is not on this page. The short-circuit keeps
            // position and size from being queried in that case, and nothing scrolls unless both
            // lookups succeed.
            if (itemNum >= 0 && GetItemPosition(itemNum, PageIndex, out itemX, out itemY) && GetItemSize(itemNum, PageIndex, out itemWidth, out itemHeight))
            {
                DesignerItem designerItem = GetDesignerItem(itemNum, PageIndex);
                // "InchesToWpfPixels" is being called for using with x,y parameters
                // as well as width, height parameters. Since due to having the
                // dimensions in the same order, this does not cause the
                // value to get calculated with mis-sized constants.
                designerItem.BringIntoView(new Rect(
                                    WpfHelper.InchesToWpfPixels(itemX),
                                    WpfHelper.InchesToWpfPixels(itemY),
                                    WpfHelper.InchesToWpfPixels(itemWidth),
                                    WpfHelper.InchesToWpfPixels(itemHeight)));
            }
        }

        /// <summary>
        /// The canvas that holds the legend is also reported back by the page collection, but only
        /// the DesignerItem is used here.
        /// </summary>
        private DesignerItem GetDesignerItemForLegendControl(LegendControl legend)
        {
            LayoutCanvas layoutCanvas;
            return LayoutPages.GetDesignerItemForLegendControl(legend, out layoutCanvas);
        }

        /// <summary>
        /// Converts an inch height to WPF units by multiplying by the device-independent pixel
        /// factor, so 2 inches becomes twice that factor. It stores the result as the legend's
        /// requested container height and also applies it to the hosting DesignerItem when one is
        /// found. It returns false on every path.
        /// </summary>
        public bool SetLegendHeight(LegendControl legend, double height)
        {
            if (legend == null) return false;

            // The height is specified as a height in inches. We need to convert it to "WPF size" first and then set the value
            // in the WPF control.
            double actualHeight = height * WpfHelper.GetWpfDeviceIndPixel;
            legend.ContainerHeightRequested = actualHeight;
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            designerItem?.SetContainerHeight(actualHeight);

            return false;
        }

        public void SetLegendColumns(LegendControl legend, int numColumns)
        {
            // The call is ignored for a null legend, a count of zero or less, or the current
            // column count. For example, with 2 columns now, asking for 2 does nothing and asking
            // for 3 re-measures the legend.
            if (legend == null || numColumns <= 0 || numColumns == legend.ColumnsNumber) return;
            legend.ColumnsRequested = numColumns;
            // The legend is measured after the new column request, and the frame takes exactly
            // that desired size.
            Size size = legend.MeasureDesiredSize();
            DesignerItem designerItem = GetDesignerItemForLegendControl(legend);
            if (designerItem != null)
            {
                designerItem.Height = size.Height;
                designerItem.Width = size.Width;
            }
        }

        /// <summary>
        /// Returns false for a null legend or when setting the order throws an
        /// ApplicationException. Any other exception is not caught and reaches the caller.
        /// </summary>
        public bool SetLegendOrder(LegendControl legend, Order orderType)
        {
            if (legend == null)
                return false;

            try
            {
                legend.LabelOrder = orderType;
                return true;
            }
            catch (ApplicationException)
            {
                return false;
            }
        }

        /// <summary>
        /// This is called externally to set row display index
        /// </summary>
        public bool SetLegendRowDisplayIndex(LegendControl legend, int rowIndexToChange, int newDisplayIndex)
        {
            // Returns true only when the legend exists and accepts the move of that row to the new
            // display position.
            if (legend != null && legend.SetRowDisplayIndex(rowIndexToChange, newDisplayIndex))
            {
                return true;
            }
            return false;
        }

        public void UpdateControl(LegendControl legend, bool bUpdateRowDisplay)
        {
            legend?.UpdateControl(bUpdateRowDisplay);
        }

        /// <summary>
        /// Always returns false and leaves both values unchanged.
        /// </summary>
        public bool GetVisibleSize(ref double width, ref double height)
        {
            return false;
        }

        public void DisableLegendDesignerWindow()
        {
        }

        /// <summary>
        /// Gives the native legend designer window of the item, or IntPtr.Zero when the item is
        /// missing or does not host a legend.
        /// </summary>
        public IntPtr GetItemLegendDesignerWin(int itemNum, int layoutPageIndex)
        {
            IntPtr hwnd = IntPtr.Zero;

            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            var legend = designerItem?.Content as LegendControl;
            if (legend != null)
            {
                hwnd = legend.LegendDesignerWindow;
            }

            return hwnd;
        }

        /// <summary>
        /// Returns -1 when the item is missing or does not host a legend; otherwise it returns the
        /// legend's frame id.
        /// </summary>
        public int GetItemLegendFrameId(int itemNum, int layoutPageIndex)
        {
            int legendFrameId = -1;

            DesignerItem designerItem = GetDesignerItem(itemNum, layoutPageIndex);
            var legend = designerItem?.Content as LegendControl;
            if (legend != null)
            {
                legendFrameId = legend.LegendFrameId;
            }

            return legendFrameId;
        }

        /// <summary>
        /// This method is called when the height of a legend changes, and does the processing to update the columns.
        /// </summary>
        private bool HandleLegendHeightChanging(DesignerItem item)
        {
            bool result = false;

            var legend = item?.Content as LegendControl;
            if (legend != null)
            {
                legend.AutoArrangeColumns();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The item must not be null, since its Content is read without a check. The method returns
        /// true only when the legend has a designer controller that was told to update its theme
        /// column count.
        /// </summary>
        private bool HandleLegendResized(DesignerItem item)
        {
            bool result = false;
            if (item.Content is LegendControl)
            {
                var legend = item.Content as LegendControl;
                if (legend.LegendDesignerController != null)
                {
                    legend.LegendDesignerController.UpdateThemeColumnsNumber(legend);
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Legend double click event
        /// </summary>
        private void OnLegendMouseDoubleClick(object sender)
        {
            if (sender is DesignerItem designerItem)
            {
                LegendFrameProperties(designerItem);
            }
        }

        #region Commands   <<< Commands >>>

        public ICommand AddLegendsCommand
        {
            get
            {
                // Built on first access and cached; Dispose clears the field.
                return _addLegendsCommand ??
                       (_addLegendsCommand = new RelayCommand(AddLegendFrames, CanAddLegends));
            }
        }

        /// <summary>
        /// Enabled only when there is a current page and a controller, and the argument is a
        /// DesignerItem tied to a map window, either a map frame or a legend whose controller
        /// reports one.
        /// </summary>
        private bool CanAddLegends(object o)
        {
            if (CurrentPage == null || Controller == null || o == null)
            {
                return false;
            }
            
            if (o is DesignerItem designerItem && GetAssociatedMapWindow(designerItem) != IntPtr.Zero)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Add another legend frame, only valid when current selected frame is a legend frame.
        /// </summary>
        public void AddLegendFrames(object o)
        {
            if (Controller == null || o == null)
            {
                return;
            }

            var designerItem = o as DesignerItem;
            if (designerItem == null)
            {
                return;
            }

            IntPtr mapWindow = GetAssociatedMapWindow(designerItem);
            if (mapWindow != IntPtr.Zero)
            {
                ResetToolDefaults();
                Controller.ShowAddLegendsDialog(mapWindow);
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero for null, for content other than a map frame or legend, and for a
        /// legend without a designer controller. Callers treat zero as "no map".
        /// </summary>
        private static IntPtr GetAssociatedMapWindow(DesignerItem designerItem)
        {
            IntPtr mapWindow = IntPtr.Zero;
            if (designerItem != null)
            {
                if (designerItem.Content is MapFrameControl)
                {
                    mapWindow = (designerItem.Content as MapFrameControl).FrameWin;
                }
                else if (designerItem.Content is LegendControl)
                {
                    ILegendDesignerController controller = (designerItem.Content as LegendControl).LegendDesignerController;
                    if (controller != null)
                    {
                        mapWindow = controller.GetLegendMapWindow();
                    }
                }
            }
            return mapWindow;
        }

        public ICommand RefreshLegendsCommand
        {
            get
            {
                return _refreshLegendsCommand ??
                       (_refreshLegendsCommand = new RelayCommand(RefreshLegends, CanRefreshLegends));
            }
        }

        /// <summary>
        ///   Refresh the legend frames, only valid when current selected frame is a legend frame.
        /// </summary>
        public void RefreshLegends(object o)
        {
            if (Controller == null || o == null)
            {
                return;
            }

            var designerItem = o as DesignerItem;
            if (designerItem == null)
            {
                return;
            }

            // if there is a selected Mapper window, we do a full refresh
            if (designerItem.IsSelected && designerItem.Content is MapFrameControl)
            {
                Controller.RefreshLegends((designerItem.Content as MapFrameControl).FrameWin);
            }
            // With the selected legend designer window, we only need to refresh the styles on the legend frame.
            else if (designerItem.Content is LegendControl)
            {
                var controller = (designerItem.Content as LegendControl).LegendDesignerController;
                controller?.RefreshStyles();
            }
        }

        /// <summary>
        /// Besides needing a map window, the controller must report that the map has legends. This
        /// means a legend whose map window has no legends disables the command.
        /// </summary>
        private bool CanRefreshLegends(object o)
        {
            if (Controller == null || o == null)
            {
                return false;
            }

            var designerItem = o as DesignerItem;
            if (designerItem == null)
            {
                return false;
            }

            IntPtr mapWindow = GetAssociatedMapWindow(designerItem);
            return mapWindow != IntPtr.Zero && Controller.HasMapLegends(mapWindow);
        }

        public ICommand LegendFramePropertiesCommand
        {
            get
            {
                return _legendFrameProperties ??
                    (_legendFrameProperties = new RelayCommand(LegendFrameProperties, CanLegendFrameProperties));
            }
        }

        /// <summary>
        /// Goes through the command so the CanExecute rule (content must be a legend) is kept, and
        /// then has the controller update the undo and redo enabled state.
        /// </summary>
        public void LegendFrameProperties(DesignerItem designerItem)
        {
            if (CurrentPage == null)
            {
                return;
            }

            if (LegendFramePropertiesCommand.CanExecute(designerItem))
            {
                LegendFramePropertiesCommand.Execute(designerItem);
                Controller?.UpdateUndoRedoEnabledState();
            }
        }

        /// <summary>
        /// True only for a DesignerItem whose content is a LegendControl; any other argument, null
        /// included, gives false.
        /// </summary>
        private static bool CanLegendFrameProperties(object o)
        {
            bool canExec = false;
            if (o is DesignerItem)
            {
                canExec = (o as DesignerItem).Content is LegendControl;
            }

            return canExec;
        }

        /// <summary>
        /// The cached command is built from this object overload. When _bDisableGui is set, no
        /// dialog opens.
        /// </summary>
        public void LegendFrameProperties(object o)
        {
            var designerItem = o as DesignerItem;
            if (designerItem == null || _bDisableGui)
            {
                return;
            }

            var legend = designerItem.Content as LegendControl;
            ILegendDesignerController controller = legend?.LegendDesignerController;
            controller?.OnFramePropertiesDialog(legend);
        }

        public ICommand ModifyThematicCommand
        {
            get
            {
                return _modifyThematicCommand ??
                    (_modifyThematicCommand = new RelayCommand(ModifyThematic, CanModifyThematic));
            }
        }

        /// <summary>
        /// Enabled only when the legend's controller says its frame id belongs to a thematic frame.
        /// </summary>
        private static bool CanModifyThematic(object o)
        {
            bool canExec = false;
            var designerItem = o as DesignerItem;
            if (designerItem != null)
            {
                var legend = designerItem.Content as LegendControl;
                if (legend != null)
                {
                    ILegendDesignerController controller = legend.LegendDesignerController;
                    if (controller != null)
                    {
                        canExec = controller.IsThemeFrame(legend.LegendFrameId);
                    }
                }
            }
            return canExec;
        }

        public void ModifyThematic(object o)
        {
            var item = o as DesignerItem;
            if (item != null)
            {
                var legend = item.Content as LegendControl;
                if (legend != null)
                {
                    ILegendDesignerController controller = legend.LegendDesignerController;
                    if (controller != null)
                    {
                        controller.OnModifyThematics(legend.LegendFrameId);
                    }
                }
            }
        }

        public ICommand QuickRefreshCommand
        {
            get
            {
                return _quickRefreshCommand ?? (_quickRefreshCommand = new RelayCommand(OnQuickRefresh, CanQuickRefresh));
            }
        }

        /// <summary>
        /// A null argument or one that is not a DesignerItem passes whenever a page exists. A
        /// DesignerItem passes only if it hosts a legend with a designer controller, so a map frame
        /// item is refused.
        /// </summary>
        private bool CanQuickRefresh(object o)
        {
            if (CurrentPage == null)
            {
                return false;
            }

            var designerItem = o as DesignerItem;
            if (designerItem != null)
            {
                var legend = designerItem.Content as LegendControl;
                if (legend == null || legend.LegendDesignerController == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The check is run again because this method is public and can be called without going
        /// through the command.
        /// </summary>
        public void OnQuickRefresh(object o)
        {
            if (Controller == null)
            {
                return;
            }

            if (!CanQuickRefresh(o))
            {
                return;
            }

            // An argument that passed the check but is not a DesignerItem leaves nothing to
            // refresh.
            var designerItem = o as DesignerItem;
            if (designerItem != null)
            {
                var legend = designerItem.Content as LegendControl;
                if (legend != null)
                {
                    ILegendDesignerController controller = legend.LegendDesignerController;
                    controller?.QuickRefresh();
                }
            }
        }

        #endregion

        #region public properties

        /// <summary>
        ///     The active text line spacing. Can be null.
        /// </summary>
        public LineSpacing? TextLineSpacing
        {
            get
            {
                return _textLineSpacing;
            }
            private set
            {
                // Each set raises the notification, even when the value is the same.
                _textLineSpacing = value;
                OnPropertyChanged("TextLineSpacing");
            }
        }

        /// <summary>
        ///     The active text frame alignment. Can be null.
        /// </summary>
        public System.Windows.TextAlignment? TextFrameAlignment
        {
            get
            {
                return _textAlignment;
            }
            private set
            {
                // Each set raises the notification, even when the value is the same.
                _textAlignment = value;
                OnPropertyChanged("TextFrameAlignment");
            }
        }

        /// <summary>
        ///     The active layout tool.
        /// </summary>
        public DesignerCanvas.Tool SelectedTool
        {
            get
            {
                return _selectedTool;
            }
            private set
            {
                // Each set raises the notification, even when the value is the same.
                _selectedTool = value;
                OnPropertyChanged("SelectedTool");
            }
        }

        public double Scale
        {
            get
            {
                // Reads 1.0 while there is no page, and writes are dropped in that case.
                return CurrentPage == null ? 1.0 : CurrentPage.Scale;
            }
            set
            {
                if (CurrentPage == null)
                {
                    return;
                }
                CurrentPage.Scale = value;
            }
        }

        public bool IsUndoActive => UndoActivation.IsActive;

        /// <summary>
        /// A negative index means the last item on the current page: with 5 items, -1 gives 4, and
        /// on an empty page it gives -1. A current page is required.
        /// </summary>
        private int ValidFrameInsertionIndex(int frameIndex)
        {
            if (frameIndex < 0)
            {
                return CurrentPage.GetNumItemsOnPage() - 1;
            }
            return frameIndex;
        }

        #endregion

        public ILayoutController Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                // Assigning the same controller again is a no-op. Once one is set, any other
                // value, null included, throws. The new controller is passed on to the page
                // collection and to the current page.
                if (value == _controller)
                {
                    return;
                }
                if (_controller != null)
                {
                    throw new ArgumentException("Can't change Controller");
                }
                _controller = value;
                if (LayoutPages != null)
                {
                    LayoutPages.Controller = value;
                }
                if (CurrentPage != null)
                {
                    CurrentPage.Controller = value;
                }
            }
        }

        /// <summary>
        /// Another name for Dispose.
        /// </summary>
        public void Deinitialize()
        {
            Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// The finalizer path does no managed cleanup; it only marks the control as disposed.
        /// </summary>
        ~LayoutControl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless.
            if (!_disposed)
            {
                if (disposing)
                {
                    // This must run while LayoutPages is still set, because CurrentPage reads it
                    // and would return null afterwards.
                    ClearSubscriptions(CurrentPage);

                    SetFocusToContent();    // Remove focus so that no more user activity occurs.

                    // Handlers are detached before the objects they point to are released, so no
                    // late event reaches a half-torn-down control.
                    LayoutPagesView.CurrentChanged -= LayoutPagesViewCurrentChanged;
                    LayoutPagesView = null;

                    // Release reference to the page control so we do not take care of these controls anymore...
                    AddPageButton.DataContext = null;
                    AddPageButton = null;
                    DeletePageButton.DataContext = null;
                    DeletePageButton = null;
                    PageControl.DataContext = null;
                    PageControl = null;
                    PageThumbnails.DataContext = null;
                    PageThumbnails.ItemsSource = null;
                    PageThumbnails = null;

                    LayoutPagesVM.PageChanged -= LayoutPagesVmPageChanged;
                    // Both subscriptions are removed before the view model and pages are disposed.
                    LayoutPages.CollectionChanged -= OnCollectionChanged;
                    LayoutPagesVM.Dispose();
                    LayoutPagesVM = null;

                    LayoutPages.Dispose();
                    LayoutPages = null;

                    UndoRedoStack.Dispose();
                    UndoRedoStack = null;

                    _controller = null;
                    ZoomControl = null;

                    PageControl = null;

                    // Dropping the cached commands releases their delegates to this control. A
                    // later property read would build new ones.
                    _toggleActiveStateCommand = null;
                    _addShapeCommand = null;
                    _addMapFrameCommand = null;
                    _addBrowserFrameCommand = null;
                    _addLegendsCommand = null;
                    _refreshLegendsCommand = null;
                    _legendFrameProperties = null;
                    _modifyThematicCommand = null;
                    _quickRefreshCommand = null;
                    _saveWindowAsCommand = null;
                    _printCommand = null;
                    _printToPdfCommand = null;
                    _pageSetupCommand = null;
                    _insertTextCommand = null;
                    _selectCommand = null;
                    _zoomOutCommand = null;
                    _zoomInCommand = null;
                    _panCommand = null;
                    _changeFrameStyleCommand = null;
                    _changeShapeStyleCommand = null;
                    _changeLineStyleCommand = null;
                    _changeSymbolStyleCommand = null;
                    _sendToBackCommand = null;
                    _bringToFrontCommand = null;
                    _textStyleCommand = null;
                    _framePropertiesCommand = null;

                    _lineSpacingCommand = null;
                    _textJustifyCommand = null;
                    _snapToTopCommand = null;
                    _snapToBottomCommand = null;
                    _layoutClipboardCommand = null;
                    _fitLayoutInWindowCommand = null;
                    _insertImageCommand = null;
                    _removeSelectedItemsCommand = null;
                    _newEmptyFrameCommand = null;
                    _removeSelectedFramesContentCommand = null;
                    _toggleGridLinesCommand = null;
                    _addVerticalGuidelineCommand = null;
                    _addHorizontalGuidelineCommand = null;
                    _disableGuidelinesCommand = null;
                    _removeGuidelinesCommand = null;
                    _snapToGridCommand = null;
                    _snapToLeftCommand = null;
                    _snapToRightCommand = null;
                    _alignHorizontalCenterCommand = null;
                    _alignVerticalCenterCommand = null;
                    _undoCommand = null;
                    _redoCommand = null;
                }
                _disposed = true;
            }
        }

        #endregion

        #region Raising Events

        private void LayoutPagesVmPageChanged(object sender, LayoutPagesViewModel.PageChangedEventArgs e)
        {
            // The old page loses its subscriptions and the new page gains them, with the current
            // page updated in between. When the event reports a removed page, neither subscription
            // step runs.
            if (IsValidPageNum(e.OldPageIndex) && !e.PageRemoved)
            {
                ClearSubscriptions(LayoutPages[e.OldPageIndex]);
            }

            // ensure CurrentPage is set for all posible bindings
            LayoutPagesViewCurrentChanged(sender, e);

            // Update Subscriptions
            if (IsValidPageNum(e.NewPageIndex) && !e.PageRemoved)
            {
                SetSubscriptions(LayoutPages[e.NewPageIndex]);
            }

            // current page selection changed -> scroll to selected ListBoxItem in PageThumbnails (Listbox)
            if (null != PageThumbnails && LayoutPagesVM.PageIndex >= 0
                && LayoutPagesVM.PageIndex < PageThumbnails.Items.Count)
            {
                PageThumbnails.ScrollIntoView(PageThumbnails.Items[LayoutPagesVM.PageIndex]);
            }
        }

        #endregion

        /// <summary>
        /// Add 1 page.
        /// </summary>
        public void AddPage()
        {
            // Uses the same view model command as the constructor and the Add Page button.
            LayoutPagesVM.AddPageCommand.Execute(null);
        }

        /// <summary>
        ///     The canvas of the current page. Can be null.
        /// </summary>
        public LayoutCanvas CurrentPageCanvas => CurrentPage?.LayoutCanvas;

        private bool HasLoaded { get; set; }

        /// <summary>
        /// Loaded can fire again when the control is re-attached to the visual tree. HasLoaded
        /// keeps the priority list from being registered twice, while the width is re-applied each
        /// time.
        /// </summary>
        private void LayoutControl_Loaded(object sender, RoutedEventArgs e)
        {
            // do this only once - or layout too granulate
            if (null != _visCtrl)
            {
                if (!HasLoaded)
                {
                    // Define toolbar button visibility priority...
                    // Buttons are added by priority (left -> right)

                    _visCtrl.Add(new PrioritizedVisibilityItem.Element(ZoomControl));
                    _visCtrl.Add(new PrioritizedVisibilityItem.Element(PageControl));

                    // Combine these two buttons(item) in one group
                    var c1 = new PrioritizedVisibilityItem.Element(AddPageButton); // Button1
                    var c2 = new PrioritizedVisibilityItem.Element(DeletePageButton); // Button2
                    // The add and delete page buttons are grouped, so they are shown or hidden
                    // together.
                    var gPage = new PrioritizedVisibilityItem.Group(c1, c2);
                    _visCtrl.Add(gPage);
                    _visCtrl.Add(new PrioritizedVisibilityItem.Element(FitInWindowButton)); // as part of page header
                    HasLoaded = true;
                }
                _visCtrl.Apply(ActualWidth);
            }
        }

        /// <summary>
        /// Each resize re-decides which toolbar items fit in the new width.
        /// </summary>
        private void LayoutControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _visCtrl?.Apply(ActualWidth);
        }

        /// <summary>
        /// Created in the constructor, then disposed and set to null in Dispose.
        /// </summary>
        public UndoStack UndoRedoStack { get; private set; }
    }
}
