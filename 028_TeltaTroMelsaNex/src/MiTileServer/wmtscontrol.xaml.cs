/*
 * Code-behind for a WPF dialog in which the user picks a WMTS server, a layer and that layer's
 * tile matrix set, image format, style and dimension values. It works in two modes: opening a new
 * table, or showing the properties of a saved table, where server, path and preferred view are
 * locked and values come from TsServerInfo. A server choice runs LoadCapabilities, which fills
 * LayerList and selects a Layer. UpdateLayerInfo then rebuilds the per-layer lists, and setting
 * TileMatrixSet calls UpdateProjection, which builds CoordSysString and lets UpdateProjectionInfo
 * produce the projection text. The flag _isPopulatingSavedTableProperties is true from the
 * properties constructor until WindowLoaded clears it, and while it is set the saved values are
 * chosen instead of first items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiTileServer
{
    /// <summary>
    /// Code-behind for the WMTS UI.
    /// </summary>
    public partial class WMTSControl : WpfModalDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Default width of the dialog
        /// </summary>
        private const double _defaultWindowWidth = 700.0;

        /// <summary>
        /// Default height of the dialog
        /// </summary>
        private const double _defaultWindowHeight = 600.0;

        /// <summary>
        /// Default width of the buttons
        /// </summary>
        private const double _defaultButtonWidth = 80.0;

        /// <summary>
        /// Lazily filled cache for ButtonWidth; it is null until the first read, then shared by
        /// every instance for the life of the process.
        /// </summary>
        private static double? _buttonWidth;

        /// <summary>
        /// Get the width of the buttons.
        /// </summary>
        public static double ButtonWidth
        {
            get
            {
                // The resource string is parsed once with the current culture; a later change to
                // the resource is never seen because the cached value wins.
                if (!_buttonWidth.HasValue)
                {
                    double initWidth;
                    // Parsing falls back to the 80 default when the resource text isn't a number,
                    // e.g. "90" gives 90.0 and "abc" gives 80.0.
                    _buttonWidth = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_ButtonWidth, out initWidth)
                        ? initWidth
                        : _defaultButtonWidth;
                }

                return _buttonWidth.Value;
            }
        }

        private static double? _windowWidth;

        /// <summary>
        /// Get the width of the dialog box.
        /// </summary>
        public static double WindowWidth
        {
            get
            {
                if (!_windowWidth.HasValue)
                {
                    double initWidth;
                    // Falls back to the 700 default width when WMTS_Width can't be parsed.
                    _windowWidth = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_Width, out initWidth)
                        ? initWidth
                        : _defaultWindowWidth;
                }

                return _windowWidth.Value;
            }
        }

        private static double? _windowMaxWidth;

        /// <summary>
        /// Get the maximum width of the dialog box.
        /// </summary>
        public static double WindowMaxWidth
        {
            get
            {
                if (!_windowMaxWidth.HasValue)
                {
                    double initWidth;
                    // An unparsable maximum width falls back to the ordinary default width of 700,
                    // not to a separate maximum, so the dialog then can't grow wider than its
                    // default.
                    _windowMaxWidth = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_MaxWidth, out initWidth)
                        ? initWidth
                        : _defaultWindowWidth;
                }

                return _windowMaxWidth.Value;
            }
        }

        private static double? _windowHeight;

        /// <summary>
        /// Get the height of the dialog box.
        /// </summary>
        public static double WindowHeight
        {
            get
            {
                if (!_windowHeight.HasValue)
                {
                    double initHeight;
                    // Falls back to the 600 default height when WMTS_Height can't be parsed.
                    _windowHeight = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_Height, out initHeight)
                        ? initHeight
                        : _defaultWindowHeight;
                }

                return _windowHeight.Value;
            }
        }

        private static double? _windowMaxHeight;

        /// <summary>
        /// Get the maximum height of the dialog box.
        /// </summary>
        public static double WindowMaxHeight
        {
            get
            {
                if (!_windowMaxHeight.HasValue)
                {
                    double initHeight;
                    // An unparsable maximum height also falls back to 600, the same value as the
                    // default height.
                    _windowMaxHeight = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_MaxHeight, out initHeight)
                        ? initHeight
                        : _defaultWindowHeight;
                }

                return _windowMaxHeight.Value;
            }
        }

        #region Properties

        /// <summary>
        /// Path to table file (*.TAB)
        /// </summary>
        private string _tabFilePath;

        /// <summary>
        /// Capabilities of the currently selected WMTS server.
        /// </summary>
        internal WmtsCapabilities _currentServerCapabilities;

        /// <summary>
        /// Dimensions of the currently selected layer.
        /// </summary>
        private ObservableCollection<Dimension> _dimensionsData = new ObservableCollection<Dimension>();

        /// <summary>
        /// The "no view" preferred view option.
        /// </summary>
        private readonly PreferredViewDisplay _noView = new PreferredViewDisplay
        {
            Display = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_PreferredViewOption_NoView,
            Option = WMTSControl.PreferredViewOption.NoView
        };

        /// <summary>
        /// url of the WMTS server to connect to and get its capabilities.
        /// </summary>
        private string _serverUrl = String.Empty;

        /// <summary>
        /// TileMatrixSet(Scale or Resolution) of the layer selected currently.
        /// </summary>
        private string _tileMatrixSet = String.Empty;

        /// <summary>
        /// List of supported image formats(PNG, JPEG etc) for the selected layer.
        /// </summary>
        private ObservableCollection<string> _imageFormatList = new ObservableCollection<string>();

        /// <summary>
        /// Image format (PNG, JPEG etc) of the selected layer.
        /// </summary>
        private string _imageFormat = String.Empty;

        /// <summary>
        /// Layer style of the layer selected currently.
        /// </summary>
        private string _layerStyle = String.Empty;

        /// <summary>
        /// Styles supported by the selected layer.
        /// </summary>
        private ObservableCollection<string> _styleList = new ObservableCollection<string>();

        /// <summary>
        /// List of available layers in the selected WMTS server.
        /// </summary>
        private ObservableCollection<LayerInfo> _layerList = new ObservableCollection<LayerInfo>();

        /// <summary>
        /// Setting this replaces the whole collection and notifies only on a reference change;
        /// InitializeDimensionsData assigns null here first, which also raises the notification.
        /// </summary>
        public ObservableCollection<Dimension> DimensionsData
        {
            get { return _dimensionsData; }
            set
            {
                if (value != _dimensionsData)
                {
                    _dimensionsData = value;
                    OnPropertyChanged(nameof(DimensionsData));
                }
            }
        }

        /// <summary>
        /// One row of the layer list; the two Visibility values go straight to bindings, and Hidden
        /// rather than Collapsed keeps the row layout the same whether or not the marker shows.
        /// </summary>
        public class LayerInfo
        {
            public string LayerName { get; set; }
            public string LayerToolTip { get; set; }
            public Visibility SupportsInfoFormat { get; set; }
            public Visibility HasDimensions { get; set; }

        }

        /// <summary>
        /// List of available tile matrix sets supported by the selected layer.
        /// </summary>
        private ObservableCollection<string> _tileMatrixSetList = new ObservableCollection<string>();

        /// <summary>
        /// CRS supported by the selected tile matrix.
        /// </summary>
        private string _projection = String.Empty;

        /// <summary>
        /// Tool tip associated with the projection.
        /// </summary>
        private string _projectionToolTip = String.Empty;

        /// <summary>
        /// Pre-defined list of Preferred views.
        /// </summary>
        private PreferredViewDisplay _preferredView = new PreferredViewDisplay();

        /// <summary>
        /// Pairs a view option with its display text. It does not override Equals, so list lookups
        /// such as IndexOf(_noView) match only the very same instance.
        /// </summary>
        public class PreferredViewDisplay
        {
            public WMTSControl.PreferredViewOption Option { get; set; }
            public string Display { get; set; }
        }


        /// <summary>
        /// The four view choices; the order of PreferredViewOptionList built in
        /// InitializationEventAttribute follows this order, so a combo index maps to the same
        /// option.
        /// </summary>
        public enum PreferredViewOption
        {
            Automatic,
            CurrentMapper,
            NewMapper,
            NoView
        }

        /// <summary>
        /// List of Pre-defined Preferred view options for Add Layer.
        /// </summary>
        private ObservableCollection<PreferredViewDisplay> _preferredViewOptionList =
            new ObservableCollection<PreferredViewDisplay>();

        /// <summary>
        /// Name of the previously selected layer.
        /// </summary>
        private string _prevLayerName = string.Empty;

        // List of all WMTS servers that we know about
        private List<ServerInfo> _wmtsServerList = new List<ServerInfo>();

        #endregion

        #region Constructor

        /// <summary>
        /// Table-properties constructor. InitializeComponent must run before any control is
        /// touched. The populating flag and TsServerInfo must be set before LoadCapabilities, so
        /// that UpdateLayerInfo picks the saved layer, matrix set, format, style and dimension
        /// values.
        /// </summary>
        public WMTSControl(IWmtsUtilityController tsUtilityController, IntPtr windowhwnd,
            IWmtsTileServerInfo tsServerInfo, string tabFilePath, string alias)
            : base(tsUtilityController)
        {
            _windowhwnd = windowhwnd;
            InitializeComponent();
            DataContext = this;
            _isTablePropertyDialog = true;
            _isPopulatingSavedTableProperties = true;
            Title = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TablePropertiesTitle;
            SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "WMTS Table Properties");
            _utilityController = tsUtilityController;
            TableAlias = alias;

            if (tsServerInfo != null)
            {
                // CacheName must contain a backslash; everything before the last one becomes
                // CacheDirectory, e.g. "C:\cache\srv\tiles" gives "C:\cache\srv".
                CacheDirectory = tsServerInfo.CacheName.Substring(0, tsServerInfo.CacheName.LastIndexOf("\\", StringComparison.Ordinal));
                string serverUrl = tsServerInfo.CapabilitiesUrl;
                if (serverUrl != null)
                {
                    ServerUrl = serverUrl.Split('?')[0];
                }
                TsServerInfo = tsServerInfo;
            }

            InitializationEventAttribute();

            if (tsUtilityController != null)
            {
                // A null server list becomes an empty one so that the Any check here and the Count
                // loop below can run.
                WmtsServerList = tsUtilityController.GetWmtsServerList() ?? new List<ServerInfo>();
                // When the saved server is not among the known servers, its capabilities are
                // loaded to get a title and an entry is appended in memory, so the combo box below
                // can find and select it.
                if (!WmtsServerList.Any(p => p != null && p.ServerUri.AbsoluteUri.Split('?')[0].Equals(ServerUrl)))
                {
                    LoadCapabilities(ServerUrl);
                    // Uses the raw URL as the description when no capabilities were loaded, since
                    // a failed load leaves _currentServerCapabilities null in a freshly built
                    // dialog.
                    var serverDescription =
                        _currentServerCapabilities == null ? ServerUrl : _currentServerCapabilities.ServiceTitle;
                    // The new entry takes the controller's default request and read timeouts.
                    var childServerInfo = new ServerInfo(ServerUrl, serverDescription, string.Empty, string.Empty,
                        tsUtilityController.DefaultTileServerRequestTimeout,
                        tsUtilityController.DefaultTileServerReadTimeout, false);
                    WmtsServerList.Add(childServerInfo);
                }
            }

            // Selects the first server whose URL, with its query removed, equals ServerUrl, then
            // loads capabilities from the full URL including its query; when no controller was
            // given the list is empty and nothing is selected.
            var wmtsServerCount = WmtsServerList.Count;
            for (var index = 0; index < wmtsServerCount; index++)
            {
                string url = WmtsServerList[index].ServerUri.AbsoluteUri;
                if (url.Split('?')[0].Equals(ServerUrl))
                {
                    ServerComboBox.SelectedIndex = index;
                    LoadCapabilities(url);
                    break;
                }
            }
            // The locks come after LoadCapabilities, because a successful load calls
            // EnableControls(true), which would turn the path and preferred-view controls back on.
            TabFilePath = tabFilePath;
            ServerComboBox.IsEnabled = false;
            ServersButton.IsEnabled = false;
            TabFilePathTextBox.IsEnabled = false;
            TabFilePathButton.IsEnabled = false;
            // Shows the no-view option; this works only because InitializationEventAttribute put
            // the shared _noView instance, not a copy, into the list.
            PreferredViewComboBox.SelectedIndex = PreferredViewOptionList.IndexOf(_noView);
            PreferredViewComboBox.IsEnabled = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WMTSControl()
        {

        }

        /// <summary>
        /// Returns its argument as it is; every message box text built from an exception message
        /// passes through here.
        /// </summary>
        private static string validateMessage(string s)
        {
            return s;
        }

        /// <summary>
        /// Resets the override to Off, selects the first server entry and builds a fresh list of
        /// four preferred-view options with _noView last.
        /// </summary>
        private void InitializationEventAttribute()
        {
            OverrideCoordinateOrder = WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off;
            if (ServerComboBox != null)
            {
                ServerComboBox.SelectedIndex = 0;
            }

            // The first three options are new objects on each call, but _noView is the one
            // readonly instance, so reference lookups for it keep working after a rebuild.
            PreferredViewOptionList = new ObservableCollection<PreferredViewDisplay>
            {
                new PreferredViewDisplay
                {
                    Display = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_PreferredViewOption_Automatic,
                    Option = WMTSControl.PreferredViewOption.Automatic
                },
                new PreferredViewDisplay
                {
                    Display = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_PreferredViewOption_CurrentMapper,
                    Option = WMTSControl.PreferredViewOption.CurrentMapper
                },
                new PreferredViewDisplay
                {
                    Display = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_PreferredViewOption_NewMapper,
                    Option = WMTSControl.PreferredViewOption.NewMapper
                },
                _noView
            };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WMTSControl(IWmtsUtilityController tsUtilityController, string cacheDirectory, IntPtr windowhwnd)
            : base(tsUtilityController)
        {
            // Open-table constructor. tsUtilityController must be non-null here because it is
            // called directly below; the saved-values flag is false, so every selection defaults
            // to the first item in its list.
            _windowhwnd = windowhwnd;
            Title = TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_OpenTableTitle;
            SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty,
                "Open WMTS Table");
            InitializeComponent();
            _isTablePropertyDialog = false;
            _isPopulatingSavedTableProperties = false;
            _utilityController = tsUtilityController;
            DataContext = this;
            CacheDirectory = cacheDirectory;
            // _fileSaveDir is a get-only property and can be set only in a constructor; at the end
            // of this constructor it is joined to the default file name by plain string
            // concatenation, so any separator has to come from the returned directory.
            _fileSaveDir = tsUtilityController.GetWmtsFileSavePath();
            ServerComboBox.IsEnabled = true;
            ServersButton.IsEnabled = true;
            TabFilePathTextBox.IsEnabled = true;
            TabFilePathButton.IsEnabled = true;
            PreferredViewComboBox.IsEnabled = true;
            InitializationEventAttribute();
            // PopulateServerList picks the remembered or default server and loads its
            // capabilities; InitializeDimensionsData then builds the dimension rows for whatever
            // layer that load selected, or clears them when none was selected.
            PopulateServerList(tsUtilityController);
            InitializeDimensionsData();
            TabFilePath = _fileSaveDir + TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_DefaultFileName;
        }

        /// <summary>
        /// Reloads the known servers sorted by description and selects the remembered one.
        /// Capabilities are reloaded only when ServerUrl actually changes, so reopening the server
        /// list with the same server keeps the current layer choices.
        /// </summary>
        private void PopulateServerList(IWmtsUtilityController tsUtilityController)
        {
            var oldServerUrl = ServerUrl;
            WmtsServerList = tsUtilityController.GetWmtsServerList();

            // A null list from the controller stays null and takes the else branch below.
            WmtsServerList = WmtsServerList?.OrderBy(o => o.ServerDescription).ToList();
            OnPropertyChanged(nameof(WmtsServerList));
            if (WmtsServerList != null && WmtsServerList.Count > 0)
            {
                var index = 0;
                // The target URL is the selected server, or the default one when no selection was
                // stored; it is compared exactly against AbsoluteUri, query string included.
                var selectedServer = _utilityController.GetWmtsSelectedServer();
                var defaultServer = _utilityController.GetWmtsDefaultServer();
                foreach (var childServerInfo in WmtsServerList)
                {
                    if (childServerInfo != null)
                    {
                        if (childServerInfo.ServerUri.AbsoluteUri ==
                            (string.IsNullOrEmpty(selectedServer) ? defaultServer : selectedServer))
                        {
                            ServerUrl = childServerInfo.ServerUri.AbsoluteUri;
                            // Stores the match as the selected server even when it came from the
                            // default, so the next call finds it as the selection.
                            _utilityController.SetWmtsSelectedServer(ServerUrl);
                            ServerComboBox.SelectedIndex = index;
                            // The checkbox mirrors the override flag saved with that server entry.
                            CboxOverrideCoordinateOrder.IsChecked = childServerInfo.OverrideCoordinateOrder;
                            break;
                        }
                    }
                    // The index is advanced for null entries too, so it stays in step with the
                    // combo box positions.
                    ++index;
                }
                if (oldServerUrl != ServerUrl)
                {
                    LoadCapabilities(ServerUrl);
                }
            }
            else
            {
                // With no servers, the dialog disables its inputs and empties all lists and
                // projection text.
                EnableControls(false);
                Reset();
            }
        }

        #endregion

        #region  Properties

        /// <summary>
        /// Only used stored prefs from table properties dialog
        /// </summary>
        public string TableAlias { get; set; }

        /// <summary>
        /// Saved settings of the table; UpdateLayerInfo reads them only while
        /// _isPopulatingSavedTableProperties is true.
        /// </summary>
        public IWmtsTileServerInfo TsServerInfo { get; set; }


        /// <summary>
        /// Folder for new table files, fixed when the open-table constructor runs.
        /// </summary>
        private string _fileSaveDir { get; }

        /// <summary>
        /// Controller providing the application services.
        /// </summary>
        private IWmtsUtilityController _utilityController { get; }

        /// <summary>
        /// Configuration path for user file preferences
        /// </summary>
        public string CacheDirectory { get; set; }

        /// <summary>
        /// url of the WMTS server to connect to and get its capabilities.
        /// </summary>
        public string ServerUrl
        {
            // Raises a change only when the URL text differs, so setting the same URL again
            // doesn't refresh bindings.
            get { return _serverUrl; }
            set
            {
                if (value != _serverUrl)
                {
                    _serverUrl = value;
                    OnPropertyChanged("ServerUrl");
                }
            }
        }

        /// <summary>
        /// TileMatrixSet(Scale or Resolution) of the layer selected currently.
        /// </summary>
        public string TileMatrixSet
        {
            get { return _tileMatrixSet; }
            set
            {
                if (value != _tileMatrixSet)
                {
                    _tileMatrixSet = value;
                    OnPropertyChanged("TileMatrixSet");
                    // Every real change recomputes the projection. UpdateLayerInfo first sets an
                    // empty value, which UpdateProjection ignores, and then the chosen one, so the
                    // recompute runs even if the new set has the same name as the old.
                    UpdateProjection(_tileMatrixSet);
                }
            }
        }

        /// <summary>
        /// List of supported image formats(PNG, JPEG etc) for the selected layer.
        /// </summary>
        public ObservableCollection<string> ImageFormatList
        {
            get { return _imageFormatList; }
            set
            {
                // The collections are compared by reference, so refilling the same collection
                // through Clear and Add never raises this; the callers raise the notification by
                // hand.
                if (value != ImageFormatList)
                {
                    _imageFormatList = value;
                    OnPropertyChanged("ImageFormatList");
                }
            }
        }

        /// <summary>
        /// Image format (PNG, JPEG etc) of the selected layer.
        /// </summary>
        public string ImageFormat
        {
            get { return _imageFormat; }
            set
            {
                if (value != _imageFormat)
                {
                    _imageFormat = value;
                    OnPropertyChanged("ImageFormat");
                }
            }
        }

        /// <summary>
        /// Layer style of the layer selected currently.
        /// </summary>
        public string LayerStyle
        {
            get { return _layerStyle; }
            set
            {
                if (value != _layerStyle)
                {
                    _layerStyle = value;
                    OnPropertyChanged("LayerStyle");
                }
            }
        }

        /// <summary>
        /// Styles supported by the selected layer.
        /// </summary>
        public ObservableCollection<string> StyleList
        {
            get { return _styleList; }
            set
            {
                if (value != StyleList)
                {
                    _styleList = value;
                    OnPropertyChanged("StyleList");
                }
            }
        }

        /// <summary>
        /// List of available layers in the selected WMTS server.
        /// </summary>
        public ObservableCollection<LayerInfo> LayerList
        {
            get { return _layerList; }
            set
            {
                if (value != LayerList)
                {
                    _layerList = value;
                    OnPropertyChanged("LayerList");
                }
            }
        }

        /// <summary>
        /// List of available tile matrix sets(or projections) supported by the selected layer.
        /// </summary>
        public ObservableCollection<string> TileMatrixSetList
        {
            get { return _tileMatrixSetList; }
            set
            {
                if (value != TileMatrixSetList)
                {
                    _tileMatrixSetList = value;
                    OnPropertyChanged("TileMatrixSetList");
                }
            }
        }

        /// <summary>
        /// CRS supported by the selected tile matrix.
        /// </summary>
        public string Projection
        {
            get { return _projection; }
            set
            {
                if (value != _projection)
                {
                    _projection = value;
                    OnPropertyChanged("Projection");
                }
            }
        }

        /// <summary>
        /// Tool tip associated with the projection.
        /// </summary>
        public string ProjectionTooltip
        {
            get { return _projectionToolTip; }
            set
            {
                if (value != _projectionToolTip)
                {
                    _projectionToolTip = value;
                    OnPropertyChanged("ProjectionTooltip");
                }
            }
        }

        /// <summary>
        /// Path to Table file to be saved
        /// </summary>
        public string TabFilePath
        {
            get { return _tabFilePath; }
            set
            {
                if (value != _tabFilePath)
                {
                    _tabFilePath = value;
                    OnPropertyChanged("TabFilePath");
                }
            }
        }

        /// <summary>
        /// Preferred view to be used after adding the layer.
        /// </summary>
        public PreferredViewDisplay PreferredView
        {
            // The selection is compared by reference; in properties mode OK_BtnOnClick replaces it
            // with the NewMapper option.
            get { return _preferredView; }
            set
            {
                if (value != _preferredView)
                {
                    _preferredView = value;
                    OnPropertyChanged("PreferredView");
                }
            }
        }

        #region CRS
        /// <summary>
        /// The currently selected crs
        /// </summary>
        private string _currentCrs { get; set; }

        /// <summary>
        /// Use this to override coordinate order.
        /// </summary>
        public WmtsCapabilities.WmtsOverrideCoordinateOrderSetting OverrideCoordinateOrder { get; set; }

        #endregion


        /// <summary>
        /// Pre-defined list of preferred views.
        /// </summary>
        public ObservableCollection<PreferredViewDisplay> PreferredViewOptionList
        {
            get { return _preferredViewOptionList; }
            set
            {
                if (value != _preferredViewOptionList)
                {
                    _preferredViewOptionList = value;
                    OnPropertyChanged("PreferredViewOptionList");
                }
            }
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Raised by OnPropertyChanged for every bindable property of the dialog.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string name)
        {
            // Does nothing when no binding has subscribed yet, which is the case during
            // InitializeComponent.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        /// <summary>
        /// Identifier of the selected layer.
        /// </summary>
        public string LayerIdentifier { get; private set; }

        /// <summary>
        /// The currently selected layer.
        /// </summary>
        private LayerInfo _layer;

        /// <summary>
        /// LayerInfo doesn't override Equals, so this compares references; LoadCapabilities always
        /// creates new LayerInfo objects, so each reload raises a change.
        /// </summary>
        public LayerInfo Layer
        {
            get { return _layer; }
            set
            {
                if (!Object.Equals(value, _layer))
                {
                    _layer = value;
                    OnPropertyChanged("Layer");
                }
            }
        }

        /// <summary>
        /// Information whether the currently selected map units is supported.
        /// </summary>
        private bool _isUnSupportedProjection;

        /// <summary>
        /// True when CrsText gave no name for the current coordinate system; UpdateProjectionInfo
        /// sets it.
        /// </summary>
        public bool IsUnSupportedProjection
        {
            get { return _isUnSupportedProjection; }
            set
            {
                if (value != _isUnSupportedProjection)
                {
                    _isUnSupportedProjection = value;
                    OnPropertyChanged("IsUnSupportedProjection");
                }
            }
        }

        /// <summary>
        /// Information whether the currently selected layer has dimensions.
        /// </summary>
        private bool _hasDimensions;

        /// <summary>
        /// Becomes true when a layer's dimension rows are built, and false when
        /// InitializeDimensionsData finds no dimensions.
        /// </summary>
        public bool HasDimensions
        {
            get { return _hasDimensions; }
            set
            {
                if (value != _hasDimensions)
                {
                    _hasDimensions = value;
                    OnPropertyChanged("HasDimensions");
                }
            }
        }

        #region Methods

        /// <summary>
        /// Loads the selected server.
        /// </summary>
        private void LoadCapabilities(string url)
        {
            // Both arguments of GetWmtsServerInfo are the same URL. The inputs are enabled before
            // the fetch, and every failure path below disables them again and empties the lists.
            // Capabilities are requested for version "1.0.0" under a wait cursor, using
            // CacheDirectory and the current override setting.
            try
            {
                // load capabilities of selected server.
                var serverInfo = WmtsUtilities.GetWmtsServerInfo(_utilityController, url, url);
                EnableControls(true);
                using (new WaitCursor())
                {
                    // When this throws, _currentServerCapabilities keeps the previous server's
                    // value, although Reset in the catch empties the visible lists.
                    _currentServerCapabilities = WmtsCapabilities.GetCapabilities(serverInfo, "1.0.0",
                        CacheDirectory, OverrideCoordinateOrder);
                }

                // clear all the data related to the previously selected server.
                LayerList.Clear();

                // update layer sets from current server capabilities.
                if (_currentServerCapabilities.LayerInfos != null)
                {
                    // The name shown is Title, or Identifier when Title is blank; the tooltip is
                    // Abstract, or Identifier when Abstract is empty. InfoFormats is used without
                    // a null check, while DimensionInfos may be null.
                    foreach (var layer in _currentServerCapabilities.LayerInfos)
                    {
                        LayerList.Add(new LayerInfo
                        {
                            LayerName = string.IsNullOrWhiteSpace(layer.Title) ? layer.Identifier : layer.Title,
                            LayerToolTip = string.IsNullOrEmpty(layer.Abstract) ? layer.Identifier : layer.Abstract,
                            SupportsInfoFormat = layer.InfoFormats.Any() ? Visibility.Visible : Visibility.Hidden,
                            HasDimensions = layer.DimensionInfos != null && layer.DimensionInfos.Any()
                                ? Visibility.Visible
                                : Visibility.Hidden
                        });
                    }
                    if (LayerList != null && LayerList.Any())
                    {
                        // In open mode the first layer is chosen; in properties mode the layer
                        // saved in TsServerInfo.Layer is chosen by its identifier.
                        if (!_isPopulatingSavedTableProperties)
                        {
                            Layer = LayerList?.FirstOrDefault();
                        }
                        else
                        {
                            // If the saved identifier is no longer offered, layerToBeSelected is
                            // null, the lookup below compares each name with null, Layer becomes
                            // null, and UpdateLayerInfo(null) then returns at once, leaving the
                            // lists empty.
                            WmtsCapabilities.WmtsLayerInfo layerToBeSelected =
                                _currentServerCapabilities.LayerInfos.FirstOrDefault(p => p.Identifier == TsServerInfo.Layer);
                            // The saved layer is found by identifier, and the list entry is
                            // matched on title, or on identifier when the title is blank, the
                            // same way LayerName was built.
                            Layer = LayerList.FirstOrDefault(p => p.LayerName == (string.IsNullOrWhiteSpace(layerToBeSelected?.Title)
                                ? layerToBeSelected?.Identifier
                                : layerToBeSelected.Title));
                        }
                    }

                    // This is false only when the server reported an empty layer set; OK is
                    // enabled in both cases.
                    if (LayerList.Any())
                    {
                        UpdateLayerInfo(Layer?.LayerName);
                    }
                    else
                    {
                        Reset();
                    }
                    OkButton.IsEnabled = true;
                }
                else
                {
                    Reset();
                }
            }
            catch (WmtsException wmtsEx)
            {
                // Each known failure type shows its own message prefix before the inputs are
                // disabled; only communication and request failures append the URL that was tried.
                MessageBox.Show(validateMessage(wmtsEx.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                EnableControls(false);
                Reset();
            }
            catch (TeltaTro.MelsaNex.MiWFS.WfsCommunicate.WfsExceptionReportException e)
            {
                MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_ServerException + validateMessage(e.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                EnableControls(false);
                Reset();
            }
            catch (TeltaTro.MelsaNex.MiWFS.WfsCommunicate.WfsCommunicateException e)
            {
                // The message is built as prefix, exception text, new line, second resource text,
                // then the capabilities URL.
                MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_InternetException + validateMessage(e.Message) + Environment.NewLine + TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_ErrorRetrievingWmtsCapabilities + url, TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                EnableControls(false);
                Reset();
            }
            catch (TeltaTro.MelsaNex.MiWFS.WfsCapabilitiesReader.WfsCapabilitiesReadException e)
            {
                MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_BadData + validateMessage(e.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                EnableControls(false);
                Reset();
            }
            catch (TeltaTro.MelsaNex.MiWFS.WfsRequest.WfsRequestException e)
            {
                MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_InternetException + validateMessage(e.Message) + Environment.NewLine + TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_ErrorRetrievingWmtsCapabilities + url,
                    TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                EnableControls(false);
                Reset();
            }
            catch (Exception)
            {
                // Any other failure disables and clears the dialog without a message.
                EnableControls(false);
                Reset();
            }
        }

        /// <summary>
        /// Get proper text corresponding to a supported coordinate system.
        /// </summary>
        /// <param name="coordSys">The coordinate system in string format.</param>
        /// <returns>Human readable string for corresponding coordinate system.</returns>
        private string CrsText(string coordSys)
        {
            // Returns null for blank input. Embedded double quotes are doubled so that the text
            // fits inside the quoted argument of the command, e.g. ab"c is sent as
            // CoordSysName$("ab""c"); a null or empty result is later treated as unsupported.
            string coordSysName = null;
            if (!string.IsNullOrWhiteSpace(coordSys))
            {
                coordSys = coordSys.Replace("\"", "\"\"");
                coordSysName =
                    _utilityController.EvalMapBasicCommand("CoordSysName$(\"" + coordSys + "\")", true, true);
            }

            return coordSysName;
        }

        /// <summary>
        /// Logic to override coordinate order on load for each selection
        /// </summary>
        private void CrsOverrideCoordinateOrder(object sender, RoutedEventArgs e)
        {
            // A null checkbox and an indeterminate or unchecked state all give Off.
            OverrideCoordinateOrder = CboxOverrideCoordinateOrder?.IsChecked == true
                ? WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On
                : WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.Off;
            if (_currentServerCapabilities?.TileMatrixSets != null)
            {
                // Reapplies the order to the already loaded capabilities and then calls
                // UpdateProjection directly, because TileMatrixSet keeps its value and its setter
                // would not trigger a recompute.
                _currentServerCapabilities.OverrideCoordinateOrder(OverrideCoordinateOrder);
                _currentServerCapabilities.TileMatrixSets.FirstOrDefault(p => (p.Title != null && p.Title == TileMatrixSet)
                || p.Identifier == TileMatrixSet);
                UpdateProjection(TileMatrixSet);
            }
        }

        /// <summary>
        /// Checks whether two given IEnumerables have identical elements.
        /// </summary>
        private bool HasSameElements<T>(IEnumerable<T> source, IEnumerable<T> target)
        {
            // A null on either side counts as different, which makes UpdateLayerInfo rebuild every
            // list when there is no previous layer.
            if (source == null || target == null)
            {
                return false;
            }

            // Arrays are used as they are; other sequences are copied once so that each is
            // enumerated only one time.
            T[] sourceArray = source as T[] ?? source.ToArray();
            T[] targetArray = target as T[] ?? target.ToArray();
            // Compares length plus membership, not counts: {a,a,b} and {a,b,b} are equal here,
            // while {a,b} and {a,b,c} are not. Contains uses the type's default equality.
            return sourceArray.Length == targetArray.Length && sourceArray.All(a => targetArray.Contains(a));
        }

        /// <summary>
        /// Updates styles and tile matrix sets for accordingly for the selected layer.
        /// </summary>
        private void UpdateLayerInfo(string layerName)
        {
            // A null name means no layer is selected, and nothing changes.
            if (layerName == null)
            {
                return;
            }
            // Assumes capabilities are loaded and LayerInfos is non-null; both callers reach here
            // only after LoadCapabilities has filled LayerList.
            var layerInfos = _currentServerCapabilities.LayerInfos;
            var wmtsLayerInfos = layerInfos as WmtsCapabilities.WmtsLayerInfo[] ?? layerInfos.ToArray();
            // update tilematrixset and styles of the currently selected layer.
            var newCurrentLayerInfos = wmtsLayerInfos.FirstOrDefault(p => p.Title == layerName || p.Identifier == layerName);
            // update tilematrixset and styles of the previously selected layer.
            var prevLayerInfos = wmtsLayerInfos.FirstOrDefault(p => p.Title == _prevLayerName || p.Identifier == _prevLayerName);
            // The layer is matched on Title or Identifier because LayerName holds either one. A
            // missing layer or matrix-set list leaves every list and LayerIdentifier as they were.
            if (newCurrentLayerInfos?.TileMatrixSets == null)
            {
                return;
            }
            // Later lookups in UpdateProjection, InitializeDimensionsData and
            // ProjectionButton_OnClick find the layer again by this identifier.
            LayerIdentifier = newCurrentLayerInfos.Identifier;

            // Check for unique set of TileMatrixSets
            if (!HasSameElements(newCurrentLayerInfos.TileMatrixSets, prevLayerInfos?.TileMatrixSets)
                || prevLayerInfos == null)
            {
                // Each of the three lists is rebuilt only when the new layer offers a different
                // set than the previous one, so switching between layers that share sets keeps the
                // user's choice, e.g. previous {A,B} and new {B,A} keeps the current
                // TileMatrixSet.
                TileMatrixSetList.Clear();
                foreach (var tileMatrixSet in newCurrentLayerInfos.TileMatrixSets)
                {
                    // The layer lists set identifiers, but the list shows each set's Title, or
                    // Identifier when the title is blank; identifiers with no matching set are
                    // skipped. So TileMatrixSet may hold either form, and the lookups elsewhere
                    // match both.
                    var tileMatrixSetInfo = _currentServerCapabilities.TileMatrixSets.FirstOrDefault(p => p.Identifier == tileMatrixSet);
                    if (tileMatrixSetInfo != null)
                    {
                        TileMatrixSetList?
                            .Add(string.IsNullOrWhiteSpace(tileMatrixSetInfo.Title)
                                ? tileMatrixSetInfo.Identifier
                                : tileMatrixSetInfo.Title);
                    }
                }

                OnPropertyChanged(nameof(TileMatrixSetList));
                // The reset to empty forces a real change and a projection update even when the
                // first entry of the new list has the same text as the old selection.
                TileMatrixSet = string.Empty;
                if (TileMatrixSetList != null && TileMatrixSetList.Any())
                {
                    // In properties mode the saved value is used as stored, even if it is not
                    // among the entries just listed.
                    TileMatrixSet = _isPopulatingSavedTableProperties
                        ? TsServerInfo.TileMatrixSet
                        : TileMatrixSetList.FirstOrDefault();
                }
            }
            // Check for unique set of Formats
            if (!HasSameElements(newCurrentLayerInfos.Formats, prevLayerInfos?.Formats)
                || prevLayerInfos == null)
            {
                ImageFormatList.Clear();
                // Formats is enumerated without a null check, and so is Styles below.
                foreach (var format in newCurrentLayerInfos.Formats)
                {
                    ImageFormatList.Add(format);
                }

                OnPropertyChanged(nameof(ImageFormatList));
                // As with TileMatrixSet, the empty value forces a change notification before the
                // real choice is set.
                ImageFormat = string.Empty;
                if (ImageFormatList != null && ImageFormatList.Any())
                {
                    ImageFormat = _isPopulatingSavedTableProperties ? TsServerInfo.ImageFormat : ImageFormatList.FirstOrDefault();
                }
            }
            // Check for unique set of Styles
            if (!HasSameElements(newCurrentLayerInfos.Styles, prevLayerInfos?.Styles)
                || prevLayerInfos == null)
            {
                StyleList.Clear();
                foreach (var style in newCurrentLayerInfos.Styles)
                {
                    StyleList.Add(style);
                }

                OnPropertyChanged(nameof(StyleList));
                // The same reset pattern for the style: in properties mode the saved style comes
                // back, otherwise the first one listed.
                LayerStyle = string.Empty;
                if (StyleList != null && StyleList.Any())
                {
                    LayerStyle = _isPopulatingSavedTableProperties ? TsServerInfo.Style : StyleList.FirstOrDefault();
                }
            }

            // In properties mode, dimensions come from the capabilities with saved values
            // preloaded; when the layer has no dimensions, DimensionsData and HasDimensions are
            // left as they were. Otherwise the default rows are built.
            if (_isPopulatingSavedTableProperties)
            {
                if (newCurrentLayerInfos.DimensionInfos != null && newCurrentLayerInfos.DimensionInfos.Any())
                {
                    DimensionsData = new ObservableCollection<Dimension>();
                    var hasPassThroughParams = TsServerInfo.PassThroughParams != null && TsServerInfo.PassThroughParams.Any();
                    foreach (var dimensionInfo in newCurrentLayerInfos.DimensionInfos)
                    {
                        var dimension = new Dimension(dimensionInfo);
                        if (hasPassThroughParams && TsServerInfo.PassThroughParams.ContainsKey(dimensionInfo.Identifier))
                        {
                            // A saved value is matched on the dimension identifier, e.g.
                            // PassThroughParams {"Elevation":"100"} gives the dimension
                            // "Elevation" the value "100", while the other dimensions keep their
                            // defaults.
                            dimension.UserSelectedValue = TsServerInfo.PassThroughParams[dimensionInfo.Identifier];
                        }
                        DimensionsData.Add(dimension);
                    }
                    if (DimensionsData.Any()) HasDimensions = true;
                }

            }
            else
            {
                InitializeDimensionsData();
            }

            // In properties mode the coordinate system string is read from the open table through
            // the controller, using TableAlias, rather than rebuilt from the tile matrix set.
            if (_isPopulatingSavedTableProperties)
            {
                // populate info from saved tab file
                CoordSysString = _utilityController.EvalMapBasicCommand(
                    "TableInfo(" + TableAlias + ", 29)", true, true);
                UpdateProjectionInfo();
            }
            else
            {
                UpdateProjection(TileMatrixSet);
            }

            if (_isPopulatingSavedTableProperties)
            {
                // Restores the checkbox from the saved setting after all lists are filled.
                CboxOverrideCoordinateOrder.IsChecked = TsServerInfo.OverrideCoordinateOrder == WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On;
            }
        }

        /// <summary>
        /// Updates CRS from URL information contained in tile matrix set.
        /// </summary>
        /// <param name="tileMatrixSet">A string representing tile matrix sets.</param>
        private void UpdateProjection(string tileMatrixSet)
        {
            // Does nothing without a chosen set or loaded capabilities. The lookup below reads the
            // TileMatrixSet property; every caller passes that same value.
            if (string.IsNullOrEmpty(tileMatrixSet) || _currentServerCapabilities == null)
            {
                return;
            }

            if (_currentServerCapabilities.TileMatrixSets != null &&
                _currentServerCapabilities.TileMatrixSets.Any())
            {
                // update tilematrixset and styles of the currently selected layer.
                var newCurrentLayerInfos =
                    _currentServerCapabilities.LayerInfos.FirstOrDefault(p =>
                    p.Identifier != null && p.Identifier == LayerIdentifier);

                // Matches on Identifier or Title, because the list shows whichever of the two
                // UpdateLayerInfo picked.
                var currTileMatrixSetInfo =
                    _currentServerCapabilities.TileMatrixSets.FirstOrDefault(p =>
                        (p.Identifier != null && p.Identifier == TileMatrixSet) || (p.Title != null && p.Title == TileMatrixSet));

                // update coordinate system string from current tile matrix set
                if (newCurrentLayerInfos != null && _utilityController != null)
                {
                    // Only a set with at least one matrix updates CoordSysString; otherwise the
                    // earlier string and projection text stay.
                    if (currTileMatrixSetInfo?.Matrices != null && currTileMatrixSetInfo.Matrices.Any())
                    {
                        // The string is built from the set's EPSG code and bounds computed from
                        // the set and the layer, and honours the coordinate order override.
                        CoordSysString = _utilityController.GetCoordSysStr(currTileMatrixSetInfo.EpsgCode,
                            WmtsInfo.GetCoordSysBoundsInfo(_utilityController, currTileMatrixSetInfo,
                                newCurrentLayerInfos, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On == OverrideCoordinateOrder,
                                true, null));
                        UpdateProjectionInfo();
                    }
                }
            }
        }

        /// <summary>
        /// To prevent update of metadata when the dialog is getting loaded.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires after the constructor's population, so from here on layer changes pick
            // first-item defaults and fresh dimension rows instead of the saved values.
            _isPopulatingSavedTableProperties = false;
        }

        /// <summary>
        /// Updates map units and projection information.
        /// </summary>
        private void UpdateProjectionInfo()
        {
            // Any exception is swallowed, which can leave Projection updated but the tooltip
            // unchanged.
            try
            {
                // extract the map units from the tile matrix set.
                Projection = CrsText(CoordSysString);
                // update information whether currently selected projection is unsupported.
                IsUnSupportedProjection = string.IsNullOrEmpty(Projection);
                // When no set matches the current name, the tooltip and _currentCrs keep their old
                // values.
                var wmtsTileMatrixSetInfo =
                    _currentServerCapabilities?.TileMatrixSets.FirstOrDefault(p =>
                        (p.Identifier != null && p.Identifier == TileMatrixSet) || (p.Title != null && p.Title == TileMatrixSet));

                if (wmtsTileMatrixSetInfo != null)
                {
                    // Example: EpsgCode 3857 gives "EPSG:3857". When the projection is
                    // unsupported, the resource text formatted with this code replaces the empty
                    // name and is also used as the tooltip.
                    _currentCrs = _epsgCrs + wmtsTileMatrixSetInfo.EpsgCode;
                    if (IsUnSupportedProjection)
                    {
                        Projection = string.Format(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_UnSupportedProjection, _currentCrs);
                        ProjectionTooltip = Projection;
                    }
                    else
                    {
                        ProjectionTooltip = _currentCrs;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private const string _epsgCrs = "EPSG:";
        #endregion

        #region Control event handlers

        /// <summary>
        /// A new selection is made in the list box.
        /// </summary>
        private void OnListBoxLayersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler acts only when the sender is a ListBox; all errors are swallowed so a
            // bad layer entry can't close the dialog.
            if (sender is ListBox)
            {
                try
                {
                    // update layer name description
                    LayerInfo newCurrentLayer = (LayerInfo)ListBoxLayers.SelectedItem;
                    // Lists are recomputed only for a different name. Reselecting the same name or
                    // clearing the selection rebuilds the dimension rows with their defaults, so
                    // values picked in the dimensions dialog are replaced.
                    if (newCurrentLayer != null && newCurrentLayer.LayerName != _prevLayerName)
                    {
                        UpdateLayerInfo(newCurrentLayer.LayerName);
                    }
                    else
                    {
                        InitializeDimensionsData();
                    }

                    // Must come after UpdateLayerInfo, which compares the new layer's sets against
                    // the layer named here.
                    _prevLayerName = newCurrentLayer?.LayerName;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs a command through the controller and repopulates only if the controller reports
        /// that the server list changed, so an unchanged list keeps the current server and layer.
        /// </summary>
        private void ServerList_BtnOnClick(object sender, RoutedEventArgs e)
        {
            //Displays Server List Dialog
            _utilityController.RunMapBasicCommand("run menu command 236", true, false);

            if (_utilityController.HasWmtsServerListUpdated())
            {
                PopulateServerList(_utilityController);
            }
        }

        /// <summary>
        /// Clears DimensionsData, then rebuilds default rows for the layer with LayerIdentifier;
        /// when that layer isn't found or has no dimensions, HasDimensions becomes false and
        /// DimensionsData stays null. A found layer must have a non-null DimensionInfos.
        /// </summary>
        private void InitializeDimensionsData()
        {
            DimensionsData = null;
            var newCurrentLayerInfos =
                _currentServerCapabilities?.LayerInfos?.FirstOrDefault(p => p.Identifier != null && p.Identifier == LayerIdentifier);
            if (newCurrentLayerInfos != null && newCurrentLayerInfos.DimensionInfos.Any())
            {
                DimensionsData = new ObservableCollection<Dimension>();
                foreach (var dimensionInfo in newCurrentLayerInfos.DimensionInfos)
                {
                    DimensionsData.Add(new Dimension(dimensionInfo));
                }
                if (DimensionsData.Any()) HasDimensions = true;
            }
            else
            {
                HasDimensions = false;
            }
        }

        /// <summary>
        /// The editor gets the current collection and the dialog handle as owner. On OK its
        /// collection replaces DimensionsData and HasDimensionsChanged is set; on cancel neither
        /// changes.
        /// </summary>
        private void DimensionsButton_OnClick(object sender, RoutedEventArgs e)
        {
            WmtsDimensionsControl wmtsDimensionsControl = new WmtsDimensionsControl(_dimensionsData, _utilityController);
            if (wmtsDimensionsControl.ShowModalDialog(_windowhwnd, true) == true)
            {
                DimensionsData = wmtsDimensionsControl.DimensionsData;
                HasDimensionsChanged = true;
            }
        }

        /// <summary>
        /// Set only by DimensionsButton_OnClick; this class never resets it.
        /// </summary>
        public bool HasDimensionsChanged { get; set; }

        /// <summary>
        /// Asks the controller for a user-chosen coordinate system for the current set and layer
        /// and shows it. A later change of TileMatrixSet rebuilds CoordSysString through
        /// UpdateProjection and replaces this choice.
        /// </summary>
        private void ProjectionButton_OnClick(object sender, RoutedEventArgs e)
        {
            // update tile matrix set of the currently selected layer.
            var tileMatrixSetInfo = _currentServerCapabilities?.TileMatrixSets.FirstOrDefault(p => p.Title == TileMatrixSet
                || p.Identifier == TileMatrixSet);


            // update tilematrixset and styles of the currently selected layer.
            var layerInfo = _currentServerCapabilities?.LayerInfos.FirstOrDefault(p => p.Identifier != null && p.Identifier == LayerIdentifier);
            // update coordinate system string from current tile matrix set
            if (layerInfo != null && _utilityController != null && tileMatrixSetInfo != null)
            {
                // This needs loaded capabilities, a set matching TileMatrixSet by Title or
                // Identifier, and the layer found by LayerIdentifier; without any of them the
                // click does nothing.
                CoordSysString = WmtsInfo.GetUserSpecifiedCoordSysStr(_utilityController, tileMatrixSetInfo,
                    layerInfo, WmtsCapabilities.WmtsOverrideCoordinateOrderSetting.On == OverrideCoordinateOrder);
                UpdateProjectionInfo();
            }
        }
        /// <summary>
        /// Accepts the dialog. It needs a selected layer; in open mode the table path must also
        /// pass the controller's checks. Failures leave the dialog open, and OnKeyDownHandler
        /// repeats the same steps for Enter, so changes must be made in both.
        /// </summary>
        private void OK_BtnOnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // No layer selected: shows an error and keeps the dialog open.
                if (string.IsNullOrEmpty(Layer?.LayerName))
                {
                    MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_NoLayerSelectedError, TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // Example path clean-up: " C:\maps\ my table .tab " is trimmed, its file name
                // without extension is trimmed to "my table", and the result is "C:\maps\my table"
                // with the extension gone. A relative "abc.tab" has an empty directory and becomes
                // "abc". A null directory leaves the trimmed path unchanged.
                if (_utilityController != null && !_isTablePropertyDialog)
                {
                    // Trim any white space from both ends of the user's input
                    TabFilePath = TabFilePath.Trim();

                    // Disallow leading/trailing space in the filename part of the user's input
                    string fName = Path.GetFileNameWithoutExtension(TabFilePath).Trim();
                    string dir = Path.GetDirectoryName(TabFilePath);
                    // Directory not part of the trimming
                    if (dir != null) TabFilePath = Path.Combine(dir, fName);

                    // The controller may rewrite the path; if VerifyTableName refuses it, the
                    // dialog stays open with the rewritten path shown.
                    TabFilePath = _utilityController.CheckFilePath(TabFilePath);
                    if (!_utilityController.VerifyTableName(TabFilePath))
                    {
                        return;
                    }
                }

                // Set the server identifier that will be put in the cache table info
                _utilityController?.SetWmtsSelectedServer(ServerUrl);
                // The properties dialog always reports NewMapper, whatever the locked combo box
                // shows; GetPreferredViewIndex still reads the combo box index.
                if (_isTablePropertyDialog)
                {
                    PreferredView = PreferredViewOptionList.FirstOrDefault(p => p.Option == WMTSControl.PreferredViewOption.NewMapper);
                }
                DialogResult = true;
                Close();
            }
            catch (ArgumentException argEx)
            {
                // Path errors from the file name handling are shown and the dialog stays open; any
                // other exception keeps the dialog open silently.
                MessageBox.Show(validateMessage(argEx.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (PathTooLongException pathEx)
            {
                MessageBox.Show(validateMessage(pathEx.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empties the four lists and the projection text, raising a notification after each Clear.
        /// Layer, the selected values, DimensionsData and the loaded capabilities are left as they
        /// are.
        /// </summary>
        private void Reset()
        {
            LayerList.Clear();
            OnPropertyChanged(nameof(LayerList));
            StyleList.Clear();
            OnPropertyChanged(nameof(StyleList));
            ImageFormatList.Clear();
            OnPropertyChanged(nameof(ImageFormatList));
            TileMatrixSetList.Clear();
            OnPropertyChanged(nameof(TileMatrixSetList));
            ProjectionTooltip = string.Empty;
            Projection = string.Empty;
        }

        /// <summary>
        /// The server combo box and the servers button are not toggled here, so after a failed load
        /// the user can still pick another server.
        /// </summary>
        private void EnableControls(bool val)
        {
            BtnDetails.IsEnabled = val;
            CboxOverrideCoordinateOrder.IsEnabled = val;
            TabFilePathTextBox.IsEnabled = val;
            TabFilePathButton.IsEnabled = val;
            PreferredViewComboBox.IsEnabled = val;
            OkButton.IsEnabled = val;
        }

        /// <summary>
        /// Closing the drop-down reloads the selected server even when the selection did not
        /// change.
        /// </summary>
        private void OnServerComboBoxDropDownClosed(object sender, EventArgs e)
        {
            LoadSelectedServer();
        }

        private void ServerComboBox_OnPreviewKey(object sender, KeyEventArgs e)
        {
            // Only arrow keys trigger a load; typing in the box does not.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
            {
                LoadSelectedServer();
            }
        }

        /// <summary>
        /// Stores the chosen server as selected, loads its capabilities and copies the server's
        /// override flag to the checkbox. Errors are swallowed and leave the earlier state.
        /// </summary>
        private void LoadSelectedServer()
        {

            try
            {
                //get current selection
                ServerInfo serverInfo = (ServerInfo)ServerComboBox.SelectedItem;

                //if selection is valid then load the server
                if (serverInfo != null)
                {
                    ServerUrl = serverInfo.ServerUri.AbsoluteUri;
                    _utilityController.SetWmtsSelectedServer(ServerUrl);
                    LoadCapabilities(ServerUrl);
                    CboxOverrideCoordinateOrder.IsChecked = serverInfo.OverrideCoordinateOrder;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Whatever the controller's save dialog returns replaces the path text.
        /// </summary>
        private void TabFilePath_BtnOnClick(object sender, RoutedEventArgs e)
        {
            TabFilePath = _utilityController?.SaveFileDlg(TabFilePath);
        }

        /// <summary>
        /// Enter accepts the dialog with the same checks as OK_BtnOnClick; marking the key handled
        /// stops it from being processed further. Other keys are ignored.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    // No layer selected: shows an error and keeps the dialog open, as in
                    // OK_BtnOnClick.
                    if (string.IsNullOrEmpty(Layer?.LayerName))
                    {
                        MessageBox.Show(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_NoLayerSelectedError, TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    // Same trimming and path checks as the OK button; see the example there.
                    if (_utilityController != null && !_isTablePropertyDialog)
                    {
                        // Trim any white space from both ends of the user's input
                        TabFilePath = TabFilePath.Trim();

                        // Disallow leading/trailing space in the filename part of the user's input
                        string fName = Path.GetFileNameWithoutExtension(TabFilePath).Trim();
                        string dir = Path.GetDirectoryName(TabFilePath);
                        // Directory not part of the trimming
                        if (dir != null) TabFilePath = Path.Combine(dir, fName);
                        TabFilePath = _utilityController.CheckFilePath(TabFilePath);
                        if (!_utilityController.VerifyTableName(TabFilePath))
                        {
                            return;
                        }
                    }
                    // Set the server identifier that will be put in the cache table info
                    _utilityController?.SetWmtsSelectedServer(ServerUrl);
                    // As with OK, the properties dialog always reports the NewMapper option.
                    if (_isTablePropertyDialog)
                    {
                        PreferredView = PreferredViewOptionList.FirstOrDefault(p => p.Option == WMTSControl.PreferredViewOption.NewMapper);
                    }
                    DialogResult = true;
                    Close();
                }
            }
            catch (ArgumentException argEx)
            {
                // Path errors are reported and the dialog stays open; other exceptions are
                // swallowed.
                MessageBox.Show(validateMessage(argEx.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (PathTooLongException pathEx)
            {
                MessageBox.Show(validateMessage(pathEx.Message), TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_TeltaTroStr, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (Exception)
            {
            }
        }

        // List of all WMTS servers that we know about
        public List<ServerInfo> WmtsServerList
        {
            // The combo box's item source; PopulateServerList replaces it with a newly sorted
            // list.
            get { return _wmtsServerList; }
            set
            {
                if (value != _wmtsServerList)
                {
                    _wmtsServerList = value;
                    OnPropertyChanged(nameof(WmtsServerList));
                }
            }
        }

        /// <summary>
        /// Written by UpdateLayerInfo in properties mode, by UpdateProjection and by
        /// ProjectionButton_OnClick, and read by UpdateProjectionInfo; it raises no change
        /// notification.
        /// </summary>
        public string CoordSysString { get; set; }

        /// <summary>
        /// The details dialog opens only when a server URL is set.
        /// </summary>
        private void DetailsButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (ServerUrl != string.Empty)
            {
                _utilityController.DisplayServerDetailsDialog(ServerUrl);
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so the caller gets no positive result.
        /// </summary>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The help topic shown depends on the dialog mode.
        /// </summary>
        private void HelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_isTablePropertyDialog)
            {
                _utilityController.ShowWmtsTablePropertiesHelp();
            }
            else
            {
                _utilityController.ShowWmtsOpenTableHelp();
            }
        }

        /// <summary>
        /// F1 is handled on key up and shows the same mode-specific help as the help button.
        /// </summary>
        private void WMTSControl_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                e.Handled = true;

                if (_isTablePropertyDialog)
                {
                    _utilityController.ShowWmtsTablePropertiesHelp();
                }
                else
                {
                    _utilityController.ShowWmtsOpenTableHelp();
                }
            }
        }
        #endregion
    }

    public partial class WMTSControl
    {
        /// <summary>
        /// Returns the combo box index, or 0 when the combo box doesn't exist; it is -1 if nothing
        /// is selected, and 3 for the no-view option selected by the properties constructor.
        /// </summary>
        public int GetPreferredViewIndex()
        {
            return PreferredViewComboBox?.SelectedIndex ?? 0;
        }

        /// <summary>
        /// Dialog window handle
        /// </summary>
        private readonly IntPtr _windowhwnd;

        /// <summary>
        /// Boolean variable which tells whether it is a regular dialog box
        /// used either to display the wmts table properties data or open a new table.
        /// </summary>
        private readonly bool _isTablePropertyDialog;

        /// <summary>
        /// To avoid data updates when the dialog is getting loaded for the first time.
        /// </summary>
        private bool _isPopulatingSavedTableProperties;

    }
}
