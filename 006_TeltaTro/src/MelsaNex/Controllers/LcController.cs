using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>Which layer control a controller serves.</summary>
    public enum ControllerIdentifier
    {
        Layer,
    }

    /// <summary>How the layer control's tree is made: the view fills it itself (no data binding, LcControllerDataBinding).</summary>
    public static class LcLayerTreeConfig
    {
        public static bool UseDataBinding
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The controller of a layer control pane (the main window's, or the Workspace Explorer's):
    /// while the pane is there it keeps the layer control's model (LayerController's, which also
    /// hands its changes to the maps) in step with the maps the core opens, changes and closes,
    /// shows it in the view, and opens the layer, hotlink, Add Layer and options dialogs for the
    /// rows the user chose, as well as the layer control's menu commands.
    /// </summary>
    public class LcController : ILcController, IDisposable
    {
        private readonly EventBroker _eventBroker;
        private readonly ILcView _view;
        private readonly LcViewInfo _viewInfo;
        private bool _listening;
        private bool _synchronizing;
        private ILcPreview _preview;
        private LayerDefinitionList _previewLayers;
        private LayerDefinitionList _previewSaved;

        public LcController(EventBroker eventBroker, HwndSource hwndSource, ILcView lcView, bool bModal)
            : this(eventBroker, hwndSource, lcView, bModal, ControllerIdentifier.Layer, LayerController.Instance().ViewInfo)
        {
        }

        public LcController(EventBroker eventBroker, HwndSource hwndSource, ILcView lcView, bool bModal, ControllerIdentifier identifier, LcViewInfo viewInfo)
        {
            _eventBroker = eventBroker;
            _view = lcView;
            _viewInfo = viewInfo;
            _view.Controller = this;
            _view.ViewInfo = viewInfo;
            Listen(true);
        }

        /// <summary>The pane's window.</summary>
        public long Win { get; set; }

        public virtual LcViewInfo ViewInfo
        {
            get { return _viewInfo; }
        }

        public MapDefinition MapDefFromMapId(long windowId)
        {
            return LcModelOps.GetMapDefinition(_viewInfo, windowId);
        }

        public virtual LayerDefinition GetLayerDefinition(ItemId selItemId)
        {
            return LcModelOps.GetLayerDefinition(_viewInfo, selItemId);
        }

        /// <summary>Adds the rows the user chose to the list.</summary>
        public void GetSelectedLayers(List<ItemId> selectedList)
        {
            selectedList.AddRange(SelectionCollection);
        }

        protected virtual List<ItemId> SelectionCollection
        {
            get { return _view.SelectionCollection; }
        }

        /// <summary>From now on the layers the core selects are chosen in the pane too.</summary>
        public void SynchronizeLayerSelections()
        {
            if (!_synchronizing)
            {
                _eventBroker.LayerSelectionChanged += EventBroker_LayerSelectionChanged;
                _synchronizing = true;
            }
        }

        /// <summary>Stops following the core until the pane is filled again.</summary>
        public void Suspend()
        {
            Listen(false);
        }

        public void Dispose()
        {
            Listen(false);
            if (_synchronizing)
                _eventBroker.LayerSelectionChanged -= EventBroker_LayerSelectionChanged;
            _synchronizing = false;
        }

        // ---- preview of a ribbon's change on the chosen layers ----
        /// <summary>The chosen layers are kept as they are, for PreviewRevert.</summary>
        public void PreviewStart(ILcPreview lcPreview)
        {
            _preview = lcPreview;
            _previewLayers = new LayerDefinitionList();
            foreach (LayerDefinition layerDef in SelectedLayers())
                _previewLayers.Add(layerDef);
            _previewSaved = (LayerDefinitionList)_previewLayers.Clone();
        }

        /// <summary>The change is made on the chosen layers (and so reaches their maps).</summary>
        public void PreviewExecute()
        {
            if (_preview != null)
                _preview.Preview(_previewLayers);
        }

        /// <summary>The chosen layers get back what they had at PreviewStart.</summary>
        public void PreviewRevert()
        {
            if (_previewLayers != null)
                _previewLayers.Merge(_previewSaved, true);
        }

        public void PreviewEnd()
        {
            _preview = null;
            _previewLayers = null;
            _previewSaved = null;
        }

        // ---- what the view asks ----
        /// <summary>A layer without rows of its own (raster, web and grid layers) opens its properties.</summary>
        public virtual void OnDoubleClick()
        {
            List<LayerDefinition> layers = SelectedLayers();
            if (layers.Count == 1)
            {
                LayerType type = layers[0].Type;
                if (type == LayerType.Raster || type == LayerType.WMS || type == LayerType.NonSelectable || type == LayerType.BingMaps || type == LayerType.HERE
                    || type == LayerType.DistanceGrid || type == LayerType.TileServer || type == LayerType.MiSenseGrid)
                    InvokeDisplayPropsView(-1);
            }
        }

        /// <summary>The properties dialog of the chosen layers; what it changes reaches their maps.</summary>
        public virtual unsafe void InvokeDisplayPropsView(int nActiveTab)
        {
            var layerDefList = new LayerDefinitionList();
            foreach (LayerDefinition layerDef in SelectedLayers())
                layerDefList.Add(layerDef);
            if (layerDefList.Count > 0)
            {
                using (var controller = new LcDisplayPropsController(layerDefList, false, this))
                    controller.InvokeView(new IntPtr(Module1.obtain_dialog_owner(e_win_type.window_map)), nActiveTab);
                _view.UpdateList();
            }
        }

        /// <summary>The hotlink options of the one chosen layer (of a seamless table, read from its base table).</summary>
        public virtual unsafe void InvokeHotlinkPropsView()
        {
            List<LayerDefinition> layers = SelectedLayers();
            if (layers.Count == 1)
            {
                LayerDefinition layerDef = layers[0];
                ILcHotlinkPropsController controller = layerDef.IsSeamless
                    ? new LcHotlinkPropsController(layerDef.HotlinkProps, layerDef.TableName.Value, layerDef.SeamlessTableName)
                    : new LcHotlinkPropsController(layerDef.HotlinkProps, layerDef.TableName.Value);
                controller.InvokeView(new IntPtr(Module1.obtain_dialog_owner(e_win_type.window_map)));
            }
        }

        public virtual void InvokeAddLayerView()
        {
            LayerController.Instance().InvokeAddLayerView();
            _view.UpdateList();
        }

        public virtual void InvokeOptionsView()
        {
            LayerController.Instance().InvokeOptionsView();
        }

        // ---- the core's events ----
        private void Listen(bool listen)
        {
            if (listen == _listening)
                return;
            if (listen)
            {
                _eventBroker.MapOpened += EventBroker_MapOpened;
                _eventBroker.MdiWindowClosed += EventBroker_MdiWindowClosed;
                _eventBroker.LayerAdded += EventBroker_LayersChanged;
                _eventBroker.LayerRemoved += EventBroker_LayersChanged;
                _eventBroker.LayerReordered += EventBroker_LayersChanged;
                _eventBroker.CloseAllExecuted += EventBroker_CloseAllExecuted;
                _eventBroker.MultipleWindowsAdded += EventBroker_MultipleWindowsAdded;
                _eventBroker.CommandExecuted += EventBroker_CommandExecuted;
            }
            else
            {
                _eventBroker.MapOpened -= EventBroker_MapOpened;
                _eventBroker.MdiWindowClosed -= EventBroker_MdiWindowClosed;
                _eventBroker.LayerAdded -= EventBroker_LayersChanged;
                _eventBroker.LayerRemoved -= EventBroker_LayersChanged;
                _eventBroker.LayerReordered -= EventBroker_LayersChanged;
                _eventBroker.CloseAllExecuted -= EventBroker_CloseAllExecuted;
                _eventBroker.MultipleWindowsAdded -= EventBroker_MultipleWindowsAdded;
                _eventBroker.CommandExecuted -= EventBroker_CommandExecuted;
            }
            _listening = listen;
        }

        private void EventBroker_MapOpened(object sender, LayerEventArgs e)
        {
            if (MapDefFromMapId(e.GetMapWindowID()) == null)
                LcModelOps.AddMapDefinition(_viewInfo, e.GetMapWindowID());
            _view.UpdateList();
        }

        private void EventBroker_MdiWindowClosed(object sender, WindowEventArgs e)
        {
            MapDefinition mapDef = MapDefFromMapId(e.WindowID);
            if (mapDef != null)
            {
                _viewInfo.Maps.Remove(mapDef);
                mapDef.Dispose();
                _view.UpdateList();
            }
        }

        private void EventBroker_LayersChanged(object sender, LayerEventArgs e)
        {
            MapDefinition mapDef = MapDefFromMapId(e.GetMapWindowID());
            if (mapDef != null)
            {
                LcModelOps.UpdateMapDefinition(mapDef);
                _view.UpdateList();
            }
        }

        private void EventBroker_CloseAllExecuted(object sender, MultipleWindowEventArgs e)
        {
            if (!e.SuspendEvents)
            {
                _viewInfo.Maps.Clear();
                _view.UpdateList();
            }
        }

        private void EventBroker_MultipleWindowsAdded(object sender, MultipleWindowEventArgs e)
        {
            if (!e.SuspendEvents)
            {
                foreach (long window in InteropUtility.GetMapWindowList())
                {
                    MapDefinition mapDef = MapDefFromMapId(window);
                    if (mapDef != null)
                        LcModelOps.UpdateMapDefinition(mapDef);
                    else
                        LcModelOps.AddMapDefinition(_viewInfo, window);
                }
                _view.UpdateList();
            }
        }

        /// <summary>The layer control's commands, as LayerController takes them while no pane is there.</summary>
        private void EventBroker_CommandExecuted(object sender, CommandEventArgs e)
        {
            switch (e.CommandID)
            {
                case 2510:
                    InvokeAddLayerView();
                    e.Handled = true;
                    break;
                case 2524:
                    InvokeOptionsView();
                    break;
                case 2522:
                    Module1.ShowLabelPriorityDialog(InteropUtility.GetActiveMapWindow(1));
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>Chooses the layers the core selected (MapBasic window and layer ids).</summary>
        private void EventBroker_LayerSelectionChanged(object sender, LayerSelectionChangedEventArgs e)
        {
            if (e.Items != null)
                _view.SelectItems(e.Items.Select(item => new ItemId((UIntPtr)(ulong)Module1.WindowIDFromMapBasicWindowID(item.Key), item.Value, -1)).ToList());
        }

        private List<LayerDefinition> SelectedLayers()
        {
            return SelectionCollection.Select(GetLayerDefinition).Where(layerDef => layerDef != null).ToList();
        }
    }
}
