/*
 * Opens the docked cross-section pane and keeps it in step with the map's selection. Execute
 * builds a fresh CrossSectionViewModel on every run. It creates, registers and docks the control
 * the first time, and on later runs only swaps its DataContext. It then subscribes to application
 * window, layer and selection events. Selection events from the add-in go through OnMiObjSelChange
 * to the view model stored in _objSelChangeViewModel, which update, add or remove series. Closing
 * or hiding the matching window calls WindowClosedOrHidden, which removes those subscriptions
 * until the next Execute.
 */
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class CrossSectionCommand<T> : AddInCommandBase<T> where T : IRibbonGalleryItem
    {
        /// <summary>
        /// Width the pane asks for when docked, as a string because the docking properties are
        /// string pairs; it is added only when the control is first created.
        /// </summary>
        private const string TabWidth = "550";

        /// <summary>
        /// Id of the docked cross-section window. It stays -1 until Execute sets it, so until then
        /// WindowClosedOrHidden ignores every window.
        /// </summary>
        private int _windowId = -1;
        private EventHandler<IWindowInfo> _windowChangedHandler;
        private EventHandler<LayerEventArgs> _layerChangedHandler;
        /// <summary>
        /// View model that OnMiObjSelChange forwards selection events to; it is reassigned on each
        /// Execute so selections reach the newest view model.
        /// </summary>
        private CrossSectionViewModel _objSelChangeViewModel;

        public CrossSectionCommand(RasterAddIn addIn, ITeltaTroPro teltaTroApplication, T ribbonButton)
            : base(addIn, teltaTroApplication, ribbonButton, RasterAddInWindowType.CrossSection)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                UserControl crossSectionControl = null;
                InValidateAddInWindowList();

                // The three callbacks let the view model move or restyle the map marker and re-run
                // the MapBasic selection handler through this command.
                var vm = new CrossSectionViewModel(ShowMarkerOnMap, ChangeMarkerStyle, CallSelChangeHandler);
                MiProAddInBase.RasterUserControlList.TryGetValue(RasterAddInWindowType.CrossSection, out crossSectionControl);

                InitializeTaskManager(vm, "Ribbon_CrossSection", "Ribbon_CrossSection_TooltipDescripton", "crossSectionTool_16x16.png");

                // First run: build, register and dock the control. Adding it to
                // RasterUserControlList sends later runs to the else branch, which only swaps
                // DataContext.
                if (crossSectionControl == null)
                {
                    CrossSection crossSection = new CrossSection();
                    crossSection.ControlName = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CROSSSECTION;
                    crossSection.DataContext = vm;
                    crossSectionControl = crossSection;
                    UserControlDataContext = vm;
                    var itemProperties = AddDockingProperties(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CROSSSECTION, 500, RasterAddInConstants.RASTERADDIN_WINDOWICON_CROSSSECTION);
                    itemProperties.Add(new KeyValuePair<string, string>("DesiredWidthInDockedMode", TabWidth));
                    MiProAddInBase.RasterUserControlList.Add(new KeyValuePair<RasterAddInWindowType, UserControl>(RasterAddInWindowType.CrossSection, crossSectionControl));
                    var nativeHandleContractInsulatorSP =
                        new NativeHandleContractInsulator(System.AddIn.Pipeline.FrameworkElementAdapters.ViewToContractAdapter(crossSectionControl))
                        { Name = RasterAddInConstants.RASTERADDIN_WINDOWNAME_CROSSSECTION };
                    var window = new MiWindow(
                        TeltaTroApplication.DockingManager.DockUserControl(nativeHandleContractInsulatorSP, Resources.Strings.ResourceManager.GetString(@"WindowCaption_CrossSection"), itemProperties),
                        null, RasterAddInWindowType.CrossSection, RasterAddInConstants.RASTERADDIN_WINDOWNAME_CROSSSECTION);
                    // Kept so that close and hide events can be matched to this window in
                    // WindowClosedOrHidden.
                    _windowId = window.WindowId;
                    AddIn.AddToAddinWindowList(window);
                }
                else
                {
                    crossSectionControl.DataContext = vm;
                    UserControlDataContext = vm;
                    // On reuse the id comes from the first CrossSection entry in
                    // AddInWindowInfoList; if there is none, _windowId keeps its previous value.
                    foreach (IMiWindow window in MiProAddInBase.AddInWindowInfoList)
                    {
                        if (window.AddInWindowType == RasterAddInWindowType.CrossSection)
                        {
                            _windowId = window.WindowId;
                            break;
                        }
                    }
                }

                // These subscriptions happen on every Execute. The window-changed handler is
                // cached and captures the view model from the first run. The layer handler is
                // replaced on each run so it follows the current view model.
                MiApplication.MiAppEvents.WindowActivated += MiAppEvents_WindowActivated;
                if (_windowChangedHandler == null)
                {
                    _windowChangedHandler = new EventHandler<IWindowInfo>((o, e) => { MiAppEvents_WindowChanged(o, e, vm); });
                }
                if (_layerChangedHandler != null)
                {
                    MiApplication.MiAppEvents.LayerUpdated -= _layerChangedHandler;
                }
                _layerChangedHandler = new EventHandler<LayerEventArgs>((o, e) => { MiAppEvents_LayerChanged(o, e, vm); });
                MiApplication.MiAppEvents.WindowChanged += _windowChangedHandler;
                MiApplication.MiAppEvents.LayerUpdated += _layerChangedHandler;
                // Paired with EnableObjSelChangeHandler(false) in WindowClosedOrHidden.
                AddIn.EnableObjSelChangeHandler(true);
                MiApplication.MiAppEvents.WindowClosed += MiAppEvents_WindowClosed;
                MiApplication.MiAppEvents.WindowStateChanged += MiAppEventsOnWindowStateChanged;

                // The handler follows the current view model, is attached once and is removed in
                // WindowClosedOrHidden.
                _objSelChangeViewModel = vm;
                // Removing before adding leaves a single subscription when Execute runs again
                // while the pane is still open.
                AddIn.MiObjSelChange -= OnMiObjSelChange;
                AddIn.MiObjSelChange += OnMiObjSelChange;
                // Clear first, then ask MapBasic to replay the current selection, so the new view
                // model is filled through OnMiObjSelChange and does not start empty.
                vm.ClearCrossSectionSeries();
                AddIn.ThisApplication.CallMapBasicSubroutine("SelChangedHandler");
                SetActiveTab(RasterAddInConstants.RASTERADDIN_WINDOWNAME_CROSSSECTION);
            }
            catch (System.Exception exc)
            {
                LogUtil.WriteLog(exc);
                MiApplication.ExceptionUtility.DisplayMessage(exc);
            }
        }

        /// <summary>
        /// Enabled only when the active file matches a loaded raster whose first field is R32. For
        /// example, an empty file name, a file with no RasterItem, or a raster of another field
        /// type all give false.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            bool enabled = false;
            string filename = AddInRibbon.GetActiveFileName();
            if (!string.IsNullOrEmpty(filename))
            {
                RasterItem raster = ViewModels.ViewModelBase.RasterItems.FirstOrDefault(x => x.RasterItemFullName == filename);
                RasterFieldType? fieldtype = null;
                if (raster != null)
                {
                    fieldtype = raster.GetRasterItemFieldType(0);
                }
                enabled = fieldtype.HasValue && fieldtype.Value.Equals(RasterFieldType.R32);
            }
            return enabled;
        }

        /// <summary>
        /// Does nothing unless the marker option is on. The selected symbol character becomes its
        /// code point for ChangeSymbolStyle, and size and fill RGB are passed alongside it.
        /// </summary>
        private void ChangeMarkerStyle(CrossSectionViewModel vm)
        {
            if (vm == null)
                return;

            if (!vm.Options.ShowMarkerOnMap.IsShown)
                return;

            AddIn.ChangeSymbolStyle(
                char.ConvertToUtf32(vm.Options.ShowMarkerOnMap.SelectedSymbolCharCode.ToString(), 0),
                vm.Options.ShowMarkerOnMap.Size,
                vm.Options.ShowMarkerOnMap.FillColor.R,
                vm.Options.ShowMarkerOnMap.FillColor.G,
                vm.Options.ShowMarkerOnMap.FillColor.B);
        }

        private void CallSelChangeHandler()
        {
            AddIn.ThisApplication.CallMapBasicSubroutine("SelChangedHandler");
        }

        /// <summary>
        /// With the marker option off, null is passed so the add-in shows no marker. Otherwise a
        /// missing point also passes null, and a present one is converted to an MiPoint.
        /// </summary>
        private void ShowMarkerOnMap(CrossSectionViewModel vm, Point? p)
        {
            if (vm == null)
                return;

            if (!vm.Options.ShowMarkerOnMap.IsShown)
            {
                AddIn.ShowMarkerOnMap(null);
                return;
            }

            MiPoint mp = null;
            if (p.HasValue)
            {
                mp = new MiPoint(p.Value.X, p.Value.Y);
            }
            AddIn.ShowMarkerOnMap(mp);
        }

        /// <summary>
        /// Set when another window is activated: true unless the activated window is a Mapper, so
        /// WindowChanged only triggers an update while a map window is active. It starts false.
        /// </summary>
        private bool _ignoreWindowChangedEvents;
        private void MiAppEvents_WindowActivated(object sender, WindowActivatedEventArgs e)
        {
            if (e.ActivatedWinInfo.WindowType == WindowType.Mapper)
            {
                _ignoreWindowChangedEvents = false;
                return;
            }
            _ignoreWindowChangedEvents = true;
        }

        private void MiAppEvents_WindowChanged(object sender, IWindowInfo e, CrossSectionViewModel vm)
        {
            if (_ignoreWindowChangedEvents)
                return;
            AddIn.ThisApplication.CallMapBasicSubroutine("UpdateSelectedObjs");
        }

        /// <summary>
        /// Clears the series before asking MapBasic to resend the selection, so series are rebuilt
        /// from the new layer state; the series selection is then refreshed.
        /// </summary>
        private void MiAppEvents_LayerChanged(object o, LayerEventArgs e, CrossSectionViewModel vm)
        {
            vm.ClearCrossSectionSeries();
            AddIn.ThisApplication.CallMapBasicSubroutine("UpdateSelectedObjs");
            vm.UpdateSeriesSelection();
        }

        /// <summary>
        /// Only a transition to Hidden counts as a close; other dock states leave the subscriptions
        /// in place.
        /// </summary>
        private void MiAppEventsOnWindowStateChanged(object sender, WindowStateChangedEventArgs windowStateChangedEventArgs)
        {
            var windowId = windowStateChangedEventArgs.WinInfo.WindowId;
            if (windowStateChangedEventArgs.NewWindowState != WindowDockState.Hidden)
                return;

            WindowClosedOrHidden(windowId);
        }

        private void MiAppEvents_WindowClosed(object sender, IWindowInfo e)
        {
            WindowClosedOrHidden(e.WindowId);
        }

        /// <summary>
        /// Ignores windows other than this pane's. For the pane's window it undoes every
        /// subscription made in Execute, and a later Execute subscribes again.
        /// </summary>
        private void WindowClosedOrHidden(int windowId)
        {
            if (_windowId != windowId)
                return;

            AddIn.EnableObjSelChangeHandler(false);
            MiApplication.MiAppEvents.WindowClosed -= MiAppEvents_WindowClosed;
            MiApplication.MiAppEvents.WindowStateChanged -= MiAppEventsOnWindowStateChanged;
            MiApplication.MiAppEvents.WindowChanged -= _windowChangedHandler;
            MiApplication.MiAppEvents.LayerUpdated -= _layerChangedHandler;
            MiApplication.MiAppEvents.WindowActivated -= MiAppEvents_WindowActivated;
            AddIn.MiObjSelChange -= OnMiObjSelChange;
        }

        private void OnMiObjSelChange(object sender, MiObjSelChangeEventArgs e)
        {
            AddIn_MiObjSelChange(sender, e, _objSelChangeViewModel);
        }

        /// <summary>
        /// Select replaces the series for each visible raster, and AppendSelect adds to them; both
        /// ignore objects that are not grid info types. Any other selection type removes the series
        /// for e.Points, whatever the object type.
        /// </summary>
        private void AddIn_MiObjSelChange(object sender, MiObjSelChangeEventArgs e, CrossSectionViewModel vm)
        {
            if (e.SelectionType == TableActionType.Select || e.SelectionType == TableActionType.AppendSelect)
            {
                if (e.ObjectType != MapBasicEnums.OBJ_INFO_TYPE.GRIDINFO && e.ObjectType != MapBasicEnums.OBJ_INFO_TYPE.GRIDIMGINFO)
                    return;
                foreach (var visRaster in e.VisibleRasterLayers)
                {
                    if (e.SelectionType == TableActionType.Select)
                    {
                        vm.UpdateCrossSectionSeries(e.Points, visRaster, e.SelectedObjIndex);
                    }
                    else
                    {
                        vm.AddCrossSectionSeries(e.Points, visRaster, e.SelectedObjIndex, null);
                    }
                }
            }
            else
            {
                vm.RemoveCrossSectionSeries(e.Points);
            }
        }
    }
}
