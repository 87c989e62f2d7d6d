/*
 * Drives a modal layer-control dialog: it builds the dialog and its layer view, shows it against a
 * native parent window, and pushes the edited model back to the maps only when the user confirms
 * with OK. The model is an LcViewInfo loaded on first access. Move, drop, add, remove and rename
 * actions edit its MapDefinition and LayerDefinition objects and append command text to each map's
 * PendingMBStatements. Drag reordering pulls the selected rows out, renumbers what remains,
 * reinserts the moved rows next to the target and renumbers the rest, with layer ids and group ids
 * counted separately. Most virtual members are empty or return fixed values so a derived
 * controller can supply behavior.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Collections;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using TeltaTro.MelsaNex.Controls.MbWindow;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class LcModalController : ModalDialogController, ILcModalController
    {
        #region Fields

        public long XvtWindow = 0;
        /// <summary>
        /// Filled only by the ViewInfo getter; the methods below read this field directly, so they
        /// see the model only after ViewInfo has been read at least once.
        /// </summary>
        private LcViewInfo _viewInfo = null;
        private HwndSource _hwndSource;
        private ILcView _lcView = null;
        private LcModalDialog _lcModalControl = null;
        /// <summary>
        /// Set only by OnOK; ShowDialog reads it after the modal dialog returns to decide whether
        /// the edits are applied to the maps.
        /// </summary>
        private bool _bOK;
        /// <summary>
        /// Set by OnDrop, InvokeAddLayerView and RemoveSelectedLayers and never cleared here, so
        /// after any of those edits a double click on a theme layer no longer opens theme options.
        /// </summary>
        private bool _bProhibitModifyTheme;
        /// <summary>
        /// Stays null unless ProcessDialogOverrides finds overrides; InvokeDisplayPropsView copies
        /// its Display and Label flags into the display dialog.
        /// </summary>
        private LcAlterTeltatroDialogInfo _alterTeltatroDialogInfo = null;
        /// <summary>
        /// Only ever decremented, and it lives as long as the controller, so new layers keep
        /// getting fresh negative ids across repeated adds in one session.
        /// </summary>
        private int _nextNewLayerId = 0;
        /// <summary>
        /// Set after any drop, add, remove or collection move; once true, InvokeDisplayPropsView
        /// refuses to open when the selection holds a cosmetic, annotation or grid layer.
        /// </summary>
        private bool m_bReordered = false;
        private bool _bIsViewEditing;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the view information
        /// </summary>
        public virtual LcViewInfo ViewInfo
        {
            get
            {
                // Built once: filled from the active map, then reset, and the same instance is
                // returned on every later read.
                if (_viewInfo == null)
                {
                    _viewInfo = new LcViewInfo();
                    LcModelOps.GetLcViewInfoForActiveMap(_viewInfo);
                    _viewInfo.Reset();
                }
                    
                return _viewInfo;
            }
        }

        /// <summary>
        /// Gets the selection table name
        /// </summary>
        public virtual string SelectionTableName
        {
            get
            {
                // Not cached; each read asks the interop layer again.
                return InteropUtility.GetSelectionTableName();
            } 
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the dialog with this controller as its handler, titles it from a string resource
        /// and binds its view to the active map window; swatch clicks in the view are set not to
        /// launch dialogs.
        /// </summary>
        unsafe public void CreateLcView(HWND__* hParent)
        {
            _lcModalControl = new LcModalDialog(this);

            _lcModalControl.Title = new string(Module1.strres(18025));
            _lcView = _lcModalControl.LcView;
            _lcView.LaunchDialogsFromSwatch = false;

            // The window id comes back as a long and is reinterpreted through ulong into a
            // UIntPtr, keeping its bits.
            _lcView.ActiveWindowID = (System.UIntPtr)(ulong)InteropUtility.GetActiveMapWindow(1);
            _lcView.IsAddLayerDialogEnabled = true;
        }

        /// <summary>
        /// Order matters: the view must exist before ProcessDialogOverrides writes hide flags into
        /// it, and both steps go through LcModalGlobals.LcModalController while the dialog shown is
        /// this instance's field, so the global must refer to this same controller.
        /// </summary>
        unsafe public void ShowDialog(HWND__* hParent)
        {
            LcModalGlobals.LcModalController.CreateLcView(hParent);
            LcModalGlobals.LcModalController.ProcessDialogOverrides();
            IntPtr hwnd = new IntPtr(hParent);
            // The _bOK check below relies on this call returning only after OnOK or OnCancel has
            // closed the dialog.
            _lcModalControl.ShowModalDialog(hwnd, false);

            // On cancel nothing is applied, so the pending statements and edits collected in the
            // view model never reach the maps.
            if(_bOK)
            {
                LcModelOps.UpdateMaps(_viewInfo);
            }
        }

        /// <summary>
        /// Lets every selection be extended; a derived controller can restrict this per item.
        /// </summary>
        public virtual bool AllowSelectionExtension(ItemId itemId)
        {
            return true;
        }

        /// <summary>
        /// Event handler for double click in the treeview.
        /// </summary>
        public virtual void OnDoubleClick()
        {
            // Get the item IDs for the selected rows
            List<ItemId> selRows = _lcView.SelectionCollection;
            LayerDefinition layerDef;

            // Only a single selected row reacts; an empty or multiple selection is ignored.
            if(selRows.Count == 1)
            {
                ItemId itemId = selRows[0];

                // Rows with a negative layer id are skipped, which includes layers just added in
                // this session, since InvokeAddLayerView numbers them -1, -2 and so on.
                if (itemId.LayerId >= 0) 
                {
                    layerDef = LcModelOps.GetLayerDefinition(_viewInfo, itemId);

                    // These layer types open the display properties dialog; -1 is passed on as the
                    // active tab argument.
                    if (layerDef.Type == LayerType.Raster || layerDef.Type == LayerType.WMS || layerDef.Type == LayerType.NonSelectable || layerDef.Type == LayerType.BingMaps || layerDef.Type == LayerType.HERE || layerDef.Type == LayerType.DistanceGrid || layerDef.Type == LayerType.TileServer || layerDef.Type == LayerType.MiSenseGrid)
                    {
                        // launch Display Props when double clicking on Raster layers
                        InvokeDisplayPropsView(-1);
                    }
                    else if (layerDef.Type == LayerType.Theme)
                    {
                        // launch Theme Props when double clicking on Theme layers
                            if (!_bProhibitModifyTheme)
                            {
                                InvokeThemeOptionsView();
                            }
                    }
                }
            }
        }

        /// <summary>
        /// The style-click hooks below do nothing in this class; they are virtual so a derived
        /// controller can handle them.
        /// </summary>
        public virtual void OnSymbolStyleClicked()
        {
        }

        public virtual void OnLineStyleClicked()
        {
        }

        public virtual void OnRegionStyleClicked()
        {
        }

        public virtual void OnTextStyleClicked()
        {
        }

        public virtual void OnImageStyleClicked(LayerDefinition layerDef)
        {
        }

        public virtual void OnGridStyleClicked(LayerDefinition layerDef)
        {
        }

        /// <summary>
        /// Pulls tied theme layers into the selection, asks the model for the layer the selection
        /// should go above, and reuses OnDrop with -1, meaning above that layer; when the model
        /// returns no layer nothing moves.
        /// </summary>
        public virtual void OnMoveUpClicked()
        {
            // extend the selection to include themes that are tied to these layers being moved
            LcModelOps.ExtendSelectionToIncludeThemes(_lcView, _viewInfo);

            // Get the item IDs for the selected rows
            List<ItemId> selRows = _lcView.SelectionCollection;
            LayerDefinition layerDef;
            if (null != selRows && selRows.Count >= 1) 
            {
                layerDef = LcModelOps.GetLayerDefForMoveUp(_viewInfo, selRows);
                if (null != layerDef)
                {
                    OnDrop(layerDef, -1);
                }
            }
        }

        /// <summary>
        /// Same as OnMoveUpClicked but asks for the layer below and drops with +1, meaning below
        /// it.
        /// </summary>
        public virtual void OnMoveDownClicked()
        {
            // extend the selection to include themes that are tied to these layers being moved
            LcModelOps.ExtendSelectionToIncludeThemes(_lcView, _viewInfo);

            // Get the item IDs for the selected rows
            List<ItemId> selRows = _lcView.SelectionCollection;
            LayerDefinition layerDef;

            if (null != selRows && selRows.Count >= 1) 
            {
                layerDef = LcModelOps.GetLayerDefForMoveDown(_viewInfo, selRows);
                if (null != layerDef)
                {
                    OnDrop(layerDef, 1);
                }
            }
        }

        /// <summary>
        /// Moves the whole selection relative to layerDef: a negative relativePosition places it
        /// above the target, 0 drops it onto the target, positive places it below. The map's
        /// command text is built from the old numbering, then BuildNewLayerList reorders and
        /// renumbers the in-memory layer list.
        /// </summary>
        unsafe public virtual void OnDrop(LayerDefinition layerDef, int relativePosition)
        {
            System.UIntPtr mapID = System.UIntPtr.Zero;
            int groupMemberCount = 0;
            int position = 0;

            // extend the selection to include themes that are tied to these layers being moved
            LcModelOps.ExtendSelectionToIncludeThemes(_lcView, _viewInfo);

            // Get the item IDs for the selected rows
            List<ItemId> selRows = _lcView.SelectionCollection;
            int count = selRows.Count;
            
            if (selRows.Count >= 1) 
            {
                int index = 0;
                for (index = 0; index < selRows.Count; index++) 
                {
                    ItemId itemId = selRows[index];
                    if (null == LcModelOps.GetLayerDefinition(_viewInfo, itemId))
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                // From here on theme options can no longer be opened by double click for the rest
                // of the session.
                _bProhibitModifyTheme = true;
                // If the item being dragged into is a layer view, get the MapId
                // and pass on the drop position as is. If the item being dragged
                // into is a Group Layer view, get the group and pass the position
                // firstly check its a MapDef or LayerDef
                ItemId Id = selRows[0];
                LayerDefinition lyrDef = layerDef;

                // Label and style rows hang under a real layer; an ItemId of (map, parent layer,
                // -1) resolves that layer so the move is positioned relative to it instead of the
                // sub-row.
                if (layerDef.Type == LayerType.Label || layerDef.Type == LayerType.Style)
                {
                    ItemId itemId = new ItemId(layerDef.MapId, layerDef.ParentLayer, -1);
                    lyrDef = LcModelOps.GetLayerDefinition(_viewInfo, itemId);
                }

                mapID = lyrDef.MapId;
                System.UIntPtr mapId = lyrDef.MapId;
                MapDefinition mapDef = LcModelOps.GetMapDefinition(_viewInfo, mapId.ToPointer());

                if (lyrDef.Id > 0)
                {
                    GetTrueLayerIndex(mapDef, lyrDef);
                }

                // Dropping onto a group (0) or below an expanded group (1) puts the selection
                // inside that group: the destination becomes the group's id and the group is
                // expanded so the moved rows stay visible.
                if ((lyrDef.Type == LayerType.Group) && ((relativePosition == 0) || (relativePosition == 1 && lyrDef.IsExpanded)))
                {
                    position = lyrDef.Id;
                    lyrDef.IsExpanded = true;
                }
                else
                {
                    // Otherwise the destination is the target's own parent group, and
                    // groupMemberCount is where in that group the rows go, as computed by the
                    // model from the target and the selection.
                    position = lyrDef.ParentGroup;
                    groupMemberCount = LcModelOps.GetPositionInGroup(mapDef, lyrDef, selRows);
                    // Above the target the slot index is lowered by one. At the root (position 0)
                    // it never drops below 1: 3 becomes 2 but 1 stays 1. Inside a group it may
                    // reach 0: 1 becomes 0.
                    if (relativePosition < 0)
                    {
                        if (position == 0)
                        {
                            if (groupMemberCount > 1)
                                groupMemberCount--;
                        }
                        else
                        {
                            if (groupMemberCount >= 1)
                                groupMemberCount--;
                        }
                    }
                }
                // Checks whether every selected row shares one parent group; any unresolved row or
                // a second parent clears bMoveUpDown. bGroupDetected is only checked while
                // currParentGroup is still -1, that is for the first row unless its ParentGroup is
                // itself -1.
                int currParentGroup = -1;
                bool bMoveUpDown = true;
                bool bGroupDetected = false;
                for (int i = 0; i < selRows.Count; i++)
                {
                    ItemId seItemId = selRows[i];
                    LayerDefinition layer = LcModelOps.GetLayerDefinition(_viewInfo, seItemId);
                    if (null == layer)
                    {
                        bMoveUpDown = false;
                        break;
                    }
                    if (currParentGroup == -1)
                    {
                        currParentGroup = layer.ParentGroup;
                        if (layer.Type == LayerType.Group)
                        {
                            bGroupDetected = true;
                        }
                    }
                    else if (currParentGroup != layer.ParentGroup)
                    {
                        bMoveUpDown = false;
                        break;
                    }
                }
                ItemId itemId1 = selRows[0];
                string sStatements = null;
                // Only a selection from the target's own map is reordered; otherwise sStatements
                // stays null and the list is untouched, though m_bReordered is still set below.
                if (itemId1.MapId == mapID)
                {
                    // The commands are built before BuildNewLayerList reassigns layer ids, so they
                    // are derived from the numbering the selected item ids were taken from.
                    sStatements = LcModelOps.GetMBForDragReorder(selRows, mapID.ToPointer(), position, groupMemberCount);
                    this.BuildNewLayerList(mapDef, lyrDef, relativePosition);
                }
                if (sStatements != null)
                {
                    lyrDef.State.Dirty = true;
                    // Appended rather than replaced, so commands from earlier moves, adds and
                    // removals in this session are kept in order.
                    mapDef.PendingMBStatements += sStatements;
                    _lcView.UpdateList();
                    // Reselects the moved rows only when no group was detected, or when all rows
                    // share one parent that equals the destination group.
                    if (false == bGroupDetected || (false != bMoveUpDown && currParentGroup == position))
                    {
                        int size = selRows.Count;
                        // The reselection is also skipped when the rows were dropped below a
                        // collapsed group.
                        if ((relativePosition <= 0) || 
                            (lyrDef.Type != LayerType.Group) || 
                            (lyrDef.IsExpanded == true))
                        {
                            _lcView.LcLayerContainer.SelectGroupMembers(mapDef,
                                                                        position,
                                                                        groupMemberCount,
                                                                        size);
                        }
                    }
                }
                m_bReordered = true;
            }
        }
        
        public virtual void InvokeMapOptionsView()
        {
        }

        public virtual void InvokeOptionsView()
        {
        }

        /// <summary>
        /// Collects every selected row that resolves to a layer and opens the display properties
        /// dialog for them, with nActiveTab passed through (OnDoubleClick passes -1). Any hide
        /// flags from dialog overrides are copied into the new dialog controller.
        /// </summary>
        unsafe public virtual void InvokeDisplayPropsView(int nActiveTab)
        {
            LayerDefinition layerDef;
            int index;
            ILcDisplayPropsController LcDisplayPropsController;
            List<ItemId> selRows = _lcView.SelectionCollection;
            bool bSelectedLayerTypeAnnotation = false;
            LayerDefinitionList layerDefList = new LayerDefinitionList();

            // add the selected layers to a collection, to be sent to the dialog as input
            for (index = 0; index < selRows.Count; index++)
            {
                ItemId selItemId = selRows[index];
                layerDef = LcModelOps.GetLayerDefinition(_viewInfo, selItemId);
                if (null != layerDef)
                {
                    if (layerDef.Type == LayerType.Cosmetic || layerDef.Type == LayerType.Annotation || layerDef.Type == LayerType.Grid)
                    {
                        bSelectedLayerTypeAnnotation = true;
                    }
                    layerDefList.Add(layerDef);
                }
            }

            // After a reorder, add or remove in this session, a selection that includes a
            // cosmetic, annotation or grid layer does not open the dialog; without a reorder, or
            // without such a layer, it opens.
            if(!m_bReordered || !bSelectedLayerTypeAnnotation)
            {
                LcDisplayPropsController = new LcDisplayPropsController(layerDefList,true, this);
                if(_alterTeltatroDialogInfo != null)
                {
                    LcDisplayPropsController.DlgOverHideDisplay = _alterTeltatroDialogInfo.Display;
                    LcDisplayPropsController.DlgOverHideLabel = _alterTeltatroDialogInfo.Label;

                }

                // The dialog is owned by the window the native module returns for the map window
                // type.
                IntPtr hwndOwner = new IntPtr(Module1.obtain_dialog_owner(e_win_type.window_map));
                LcDisplayPropsController.InvokeView(hwndOwner, nActiveTab);
            }
        }

        /// <summary>
        /// Works only for a single selected layer; seamless layers also pass their seamless table
        /// name to the hotlink dialog controller.
        /// </summary>
        unsafe public virtual void InvokeHotlinkPropsView()
        {
            List<ItemId> selRows = _lcView.SelectionCollection;
            LayerDefinition layerDef;
            if(selRows.Count == 1)
            {
                ItemId selItemId = selRows[0];
                layerDef = LcModelOps.GetLayerDefinition(_viewInfo, selItemId);
                if (null != layerDef)
                {
                    ILcHotlinkPropsController LcHotlinkPropsController;
                    if(layerDef.IsSeamless)
                    {
                        LcHotlinkPropsController = new LcHotlinkPropsController(layerDef.HotlinkProps,layerDef.TableName.Value, layerDef.SeamlessTableName);
                    }
                    else
                    {
                        LcHotlinkPropsController = new LcHotlinkPropsController(layerDef.HotlinkProps,layerDef.TableName.Value);
                    }
                    //If the table name is invalid for the seamless table (][mirender] from FO data) then DO NOT LAUNCH dialog
                    if(null != LcHotlinkPropsController) 
                    {
                        IntPtr hwndOwner = new IntPtr(Module1.obtain_dialog_owner(e_win_type.window_map));
                        LcHotlinkPropsController.InvokeView(hwndOwner);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick among the open tables that pass the mappable filter, then creates a
        /// layer for each picked table in the active map. Add commands, and optional default-theme
        /// commands, are appended to the map's pending statements before the list is refreshed and
        /// the selection cleared.
        /// </summary>
        unsafe public virtual void InvokeAddLayerView(bool bAddToGroup)
        {
            List<TableDefinition> selectedTableDefs;
            MapDefinition mapDef;
            LayerDefinition layerDef;
            int autoDefaultThemeLyrCount = 0;
            String autoApplyDefaultThemeCmds = "";
            //Get list of all open tables
            ILcAddLayerController LcAddLayerController = new LcAddLayerController(InteropUtility.GetOpenTableList(new filterproc(Module1.filter_mappabletables), true));

            IntPtr hwnd = new IntPtr(Module1.obtain_dialog_owner(e_win_type.window_map));
            
            if (LcAddLayerController.InvokeView(hwnd))
            {
                selectedTableDefs = LcAddLayerController.GetSelectedTables();
                if (selectedTableDefs.Count > 0)
                {
                    //Get default map
                    long winID = InteropUtility.GetActiveMapWindow(1);

                    // No active map window gives 0; the user is warned and nothing is added.
                    if (winID == 0)
                    {
                        InteropUtility.LcMessageBox((int)gMessages.sidWARNING_ACTIVE_MAP_WINDOW_NOT_A_MAP, LcMessageBoxMode.MessageBoxOk, LcMessageBoxIcon.Warning);
                    }
                    else
                    {
                        mapDef = LcModelOps.GetMapDefinition(_viewInfo, winID);

                        // Marked as reordered before the loop, so this holds even when no layer
                        // definition could be created.
                        m_bReordered = true;
                        for (int i = 0; i < selectedTableDefs.Count; i++)
                        {
                            _bProhibitModifyTheme = true;
                            layerDef = LcModelOps.CreateLayerDefinition(selectedTableDefs[i].Name, mapDef.Id.ToPointer());

                            if (null != layerDef)
                            {
                                // New layers get ids -1, -2, … so they cannot collide with the
                                // positive ids of existing layers.
                                layerDef.Id = --_nextNewLayerId;
                                layerDef.MapId = mapDef.Id;
                                layerDef.Reset();

                                // Each new layer goes in at index 1, leaving row 0 in place, and
                                // the list-walking loops in this class start at 1. With tables A
                                // then B picked, B ends at index 1 and A at index 2.
                                mapDef.Layers.Insert(1, layerDef);
                                // A default theme is queued only when the table has one and the
                                // user preference for applying default themes is on.
                                if ((selectedTableDefs[i].HasDefaultTheme) && (InteropUtility.GetAutoDefaultThemePreference()))
                                {
                                    // One command per table, each starting with a space so they
                                    // can be concatenated; for window 7 and tables T1 and T2 the
                                    // text reads " Shade Window 7 T1 With Metadata Shade Window 7
                                    // T2 With Metadata".
                                    autoApplyDefaultThemeCmds += string.Format(" Shade Window {0} {1} With Metadata", InteropUtility.MapBasicWindowIDFromWindow(mapDef.Id.ToPointer()), layerDef.TableName.Value);
                                    autoDefaultThemeLyrCount++;
                                }
                            }
                        }

                        // Update the pending statements rather than clear them
                        mapDef.PendingMBStatements += LcModelOps.GetMBForAdd(mapDef, 0, false);

                        // Placed after the add commands so that, run in order, the layers are
                        // added before they are shaded.
                        if(autoDefaultThemeLyrCount > 0)
                        {
                            mapDef.PendingMBStatements += autoApplyDefaultThemeCmds;
                        }
                        _lcView.UpdateList();
                    
                        _lcView.LcLayerContainer.ClearSelection();
                    }
                }
            }
        }

        public virtual void InvokeThemeOptionsView(LayerDefinition ld)
        {
        }

        /// <summary>
        /// Opens the label priority dialog for whatever map window is active at the time of the
        /// call.
        /// </summary>
        public virtual void InvokeLabelPriorityView()
        {
            long winID = InteropUtility.GetActiveMapWindow(1);
            Module1.ShowLabelPriorityDialog(winID);
        }

        /// <summary>
        /// Removes the selected groups, overrides and layers from their map definitions, first
        /// pulling tied theme layers into the selection; the view is updated only if something was
        /// actually removed.
        /// </summary>
        unsafe public virtual void RemoveSelectedLayers()
        {
			ItemId itemId;
            List<ItemId> selRows;
            MapDefinition mapDef;
            int currLayers;
            int index;
            bool bMapChanged = false;
            
            // Get the item IDs for the selected rows
            _bProhibitModifyTheme = true;
            LcModelOps.ExtendSelectionToIncludeThemes(_lcView, _viewInfo);
            selRows = _lcView.SelectionCollection;

            // Walks the selection from last to first; the loop ends at the first row, counting
            // from the end, whose layer id is 0 and which is not a group, so rows before that one
            // are left alone.
            for (index = selRows.Count - 1; index >= 0; index--) 
            {
                itemId = selRows[index];
                if (itemId.LayerId == 0 && !itemId.IsGroup)
                {
                    break;
                }

                System.UIntPtr mapId = itemId.MapId;
                mapDef = LcModelOps.GetMapDefinition(_viewInfo, mapId.ToPointer());
                currLayers = mapDef.Layers.Count;
                if (itemId.IsGroup)
                {
                    // Groups are removed by their group id, with the first flag set to true,
                    // unlike plain layers.
                    LcModelOps.RemoveLayerDefinition(mapDef, itemId.GroupId, true, false);
                } 
                else if (itemId.IsOverride)
                {
                    // A label override id goes in the last id slot and a style override id in the
                    // one before it, with -1 in the slot not used.
                    if (itemId.IsLabelOverride)
                    {
                        LcModelOps.RemoveLayerOrOverrideDefinition(mapDef, itemId.LayerId, -1, itemId.OverrideId, false, false);
                    }
                    else
                    {
                        LcModelOps.RemoveLayerOrOverrideDefinition(mapDef, itemId.LayerId, itemId.OverrideId, -1, false, false);
                    }

                    // Removing an override leaves the layer count unchanged, so it is counted as a
                    // change explicitly.
                    bMapChanged = true;
                }
                else
                {
                    LcModelOps.RemoveLayerDefinition(mapDef, itemId.LayerId, false, false);
                }

                // A change is detected by comparing layer counts before and after: 5 layers before
                // and 4 after sets the flag, while a removal that left 5 keeps any earlier value.
                bMapChanged = currLayers != mapDef.Layers.Count || bMapChanged;
            }

            if (bMapChanged == true)
            {
                m_bReordered = true;
                LcModelOps.LayerRemoveUpdate(_lcView, _viewInfo, selRows, true, false);                
            }
        }

        /// <summary>
        /// The flag must be set before Close so ShowDialog sees it when the modal call returns.
        /// </summary>
        public virtual void OnOK()
        {      
            _bOK = true;
            _lcModalControl.Close();         
        }

        /// <summary>
        /// Leaves _bOK false, so ShowDialog does not apply anything.
        /// </summary>
        public virtual void OnCancel()
        {            
            _lcModalControl.Close();
        }

        public virtual void FreezeMap(bool bFreeze)
        {
        }

        /// <summary>
        /// Marks the map dirty and sets its title; the map definition is used without a null check.
        /// </summary>
        unsafe public virtual void RenameMap(UIntPtr winID, String s)
        {
            MapDefinition mapDef;

            mapDef = LcModelOps.GetMapDefinition(_viewInfo, winID.ToPointer());
            mapDef.State.Dirty = true;
            mapDef.Title.Value = s;
        }

        /// <summary>
        /// The group id goes in the third ItemId slot with 0 as the layer, unlike RenameLayer,
        /// which passes the layer id and -1.
        /// </summary>
        public virtual void RenameGroup(UIntPtr winID, Int32 grpID, String s)
        {
            LayerDefinition layerDef;

            layerDef = LcModelOps.GetLayerDefinition(_viewInfo, new ItemId(winID, 0, grpID));

            if (null != layerDef)
            {
                layerDef.State.Dirty = true;
                layerDef.Title.Value = s;
            }
        }

        public virtual void RenameLayer(UIntPtr winID, Int32 lyrID, String s)
        {
            LayerDefinition layerDef;

            // The layer id goes in the layer field; -1 in the group field means no group.
            layerDef = LcModelOps.GetLayerDefinition(_viewInfo, new ItemId(winID, lyrID, -1));

            if (null != layerDef)
            {
                layerDef.State.Dirty = true;
                layerDef.FriendlyName.Value = s;
            }
        }

        /// <summary>
        /// Marks the deletion with its own flag as well as emptying the friendly name, and dirties
        /// the layer so the change is picked up.
        /// </summary>
        public virtual void DeleteFriendlyName(UIntPtr winID, Int32 lyrID)
        {
            LayerDefinition layerDef;

            layerDef = LcModelOps.GetLayerDefinition(_viewInfo, new ItemId(winID, lyrID, -1));

            if (null != layerDef)
            {
                layerDef.State.Dirty = true;
                layerDef.DeleteFriendlyName = true;
                layerDef.FriendlyName.Value = "";
            }
        }
        /// <summary>
        /// Reads the application setting on every call.
        /// </summary>
        public virtual bool AreFriendlyNamesOn()
        {
            return Module1.IsShowFriendlyNamesForLayers();
        }

        public virtual void RefreshLayoutInfo(MapDefinition mapDef)
        {
        }

        /// <summary>
        /// Returns null for a missing map or one with a zero layout id, otherwise the caption of
        /// the layout window whose id is stored on the map.
        /// </summary>
        unsafe public virtual string GetParentLayoutName(MapDefinition mapDef)
        {
            if (null == mapDef)
            {
                return null;
            }

            long layoutWindow;
            System.UIntPtr layoutId = mapDef.LayoutId;
            layoutWindow = (long)layoutId.ToPointer(); 
            if (0 == layoutWindow)
            {
                return null;
            }
            else
            {
                return InteropUtility.GetCaption(layoutWindow);
            }
        }

        /// <summary>
        /// Adds an empty group through the model only when exactly one row is selected and it is a
        /// map row; any other selection does nothing.
        /// </summary>
        unsafe public virtual void AddGroup()
        {
            List<ItemId> selRows = _lcView.SelectionCollection;
            if (selRows.Count == 1)
            {
                ItemId itemId = selRows[0];
                if (itemId.IsMap)
                {
                    UIntPtr mapId = itemId.MapId;
                    LcModelOps.AddEmptyGroup(mapId.ToPointer(), 0);
                }
            }
        }

        public virtual void LcViewEntireLayer()
        {
        }

        public virtual void LcZoomToNearestTileServerLevel()
        {
        }

        public virtual void ShowLabelFont()
        {
        }

        public virtual void PreviewLabelFont()
        { }

        public virtual void MakeOtherLayersNonSelectable()
        { }

        public virtual void ShowContextMenus(Point clickPoint)
        {
        }

        /// <summary>
        /// Every layer counts as editable unless a derived controller says otherwise.
        /// </summary>
        public virtual bool IsLayerEditable(ItemId selItemId)
        {
            return true;
        }

        /// <summary>
        /// Delegates to the model's check of whether editing is forced off for the layer.
        /// </summary>
        public virtual bool IsUserEditForcedOff(LayerDefinition layerDef)
        {
            bool bEditForcedOff = false;
            bEditForcedOff = TeltaTro.MelsaNex.Interop.LcModelOps.IsUserEditForcedOff(layerDef) ? true : false;
            return bEditForcedOff;
        }

        /// <summary>
        /// Copying overrides is disabled in this class.
        /// </summary>
        public virtual bool AllowCopyingOverrides()
        {
            return false;
        }
        public virtual void ShowHelp()
        {
            // Opens the help system at a fixed context id.
            TeltaTro.MelsaNex.Interop.InteropUtility.OpenHelpContext(1800);
        }

        public virtual void Ungroup(UIntPtr mapId, Int32 groupId, bool bUngroupAll)
        {
        }

        unsafe public virtual void ShowSelectionCount(int i)
        {
        }

        /// <summary>
        /// Must run after CreateLcView, since it writes into _lcView. Overrides are fetched only
        /// when the interop layer reports at least one, and each true flag hides the matching view
        /// control; false flags leave the view as it is.
        /// </summary>
        public void ProcessDialogOverrides()
        {
            if(InteropUtility.GetLcOverridesCount() > 0)
            {
                _alterTeltatroDialogInfo = new LcAlterTeltatroDialogInfo();
                InteropUtility.GetLcOverrides(_alterTeltatroDialogInfo);

                if (_alterTeltatroDialogInfo.Add)
                    this._lcView.DlgOverHideAdd = true;

                if (_alterTeltatroDialogInfo.Remove)
                    this._lcView.DlgOverHideRemove = true;

                if (_alterTeltatroDialogInfo.Up)
                    this._lcView.DlgOverHideUp = true;

                if (_alterTeltatroDialogInfo.Down)
                    this._lcView.DlgOverHideDown = true;

                if (_alterTeltatroDialogInfo.Display)
                    this._lcView.DlgOverHideDisplay = true;

                if (_alterTeltatroDialogInfo.Label)
                    this._lcView.DlgOverHideLabel = true;

                if (_alterTeltatroDialogInfo.Theme)
                    this._lcView.DlgOverHideTheme = true;
                
                if (_alterTeltatroDialogInfo.Hotlinks)
                    this._lcView.DlgOverHideHotlink = true;

                if (_alterTeltatroDialogInfo.Help)
                    this._lcView.DlgOverHideHelp = true;
            }
        }

        public virtual void LcAddStyleOverride()
        {
        }

        public virtual void LcAddLabelOverride()
        {
        }

        public virtual void LcSplitOverride()
        {
        }

        public virtual void LcRemoveOverride()
        {
        }

        /// <summary>
        /// Uses the map of the first item only. Returns true when that map is found and the model
        /// reports no unselected major layer among the given items; an empty list, no view or an
        /// unknown map gives false.
        /// </summary>
        unsafe public virtual bool DoesMapHaveAllLyrsSelected(List<ItemId> itemIdList)
        {
            bool status = false;

            if ((null != _lcView) && (itemIdList.Count > 0))
            {
                MapDefinition mapDef;
                System.UIntPtr mapId = itemIdList[0].MapId;
                
                mapDef = LcModelOps.GetMapDefinition(_viewInfo, mapId.ToPointer());
                if (null != mapDef)
                {
                    // When an unselected major layer exists the result stays false, otherwise it
                    // becomes true.
                    status = LcModelOps.MapHasUnselectedMajorLayer(_viewInfo, mapDef, itemIdList) ? status : true;                            
                }
            }
            return status;
        }
       
        public virtual void GetDpiScaleFactors(System.Windows.Media.Visual visual, ref double horizontalFactor, ref double verticalFactor)
        {
            InteropUtility.GetDPIScaleFactors(visual, ref horizontalFactor, ref verticalFactor);
        }
 
        public virtual void LcAddToLibrary()
        {
        }

        public virtual void LcViewMetadataFromLibrary()
        {
        }

        public virtual LayerDefinition GetLayerDefinition(ItemId selItemId)
        {
            return LcModelOps.GetLayerDefinition(_viewInfo, selItemId);
        }

        /// <summary>
        /// A null or empty command is not sent and yields false; otherwise the interop result is
        /// returned.
        /// </summary>
        public virtual bool RunMapBasicCommand(string mbCommand, bool bReportErrors, bool bNoPost)
        {    
            bool CommandExecuted = false;
            if (null != mbCommand && mbCommand.Length > 0)
            {
                CommandExecuted = InteropUtility.RunMapBasicCommand(mbCommand, bReportErrors, bNoPost);
            }
            return CommandExecuted;
        }

        public virtual void SetIsViewEditing(bool edit)
        {
            _bIsViewEditing = edit;
        }

        /// <summary>
        /// This class never synchronizes layer selections.
        /// </summary>
        public virtual bool SynchronizingLayerSelections()
        {
            return false;
        }

        /// <summary>
        /// Returns true if the window is a map window that the view should show
        /// </summary>
        /// <param name="mapId"></param>
        /// <returns></returns>
        unsafe public virtual bool ShouldViewShowMap(UIntPtr mapId)
        {
            long mapID = (long)mapId.ToPointer();
            if (mapID != 0)
            {
                return (InteropUtility.GetWindowType(mapID) == 1) ? true: false;
            }
            return false;
        }

        unsafe public virtual UIntPtr GetFrontDocWindow()
        {
            return (UIntPtr)InteropUtility.GetFrontDocWindow();
        }

        /// <summary>
        /// This class supplies no swatch bitmap and no legend, theme or gradient data; derived
        /// controllers can override these methods.
        /// </summary>
        public virtual System.Drawing.Bitmap GetBinSwatch(LayerDefinition layerDef, int binRowIndex)
        {
            return null;
        }

        public virtual bool GetThemeLegendRowList(LayerDefinition layerDef, ObservableCollection<TeltaTro.MelsaNex.Controls.LegendRowVm> rowList)
        {
            return false;
        }

        public virtual bool GetLegendRowList(LayerDefinition layerDef, ObservableCollection<TeltaTro.MelsaNex.Controls.LegendRowVm> rowList)
        {            
            return false;
        }

        public virtual bool GetColorsFromInflections(LayerDefinition layerDef, GradientStopCollection stops)
        {
            return false;
        }

        /// <summary>
        /// Theme rows default to value-descending order.
        /// </summary>
        public virtual Order GetThemeRowOrder(LayerDefinition layerDef)
        {
            return Order.OrderByValueDescending;
        }

        public virtual bool ThemeHasSymbols(LayerDefinition layerDef)
        {
            return false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Moves selected rows to destinationIdx in the map's layer list, then marks the map dirty,
        /// appends reorder commands, renumbers the ids, refreshes the view and clears the
        /// selection. Downward, each matching layer is reinserted at the same index; upward, only
        /// group rows move, at increasing indexes.
        /// </summary>
        unsafe private void MoveSelectionCollection(int destinationIdx, bool bDownward)
        {
            int position = destinationIdx;
            bool bSetExpanded = false;

            // Get the item IDs for the selected rows
            List<ItemId> selRows = _lcView.SelectionCollection;

            if (selRows.Count > 0)
            {
                ItemId itemId = selRows[0];
                System.UIntPtr mapId = itemId.MapId;
                MapDefinition mapDef = LcModelOps.GetMapDefinition(_viewInfo, mapId.ToPointer());

                int nLayer, nGroup;
                for (int index = 0; index < selRows.Count; index++)
                {
                    itemId = selRows[index];
                    // The loop stops at the first selected row with layer id 0, so later rows are
                    // not moved.
                    if (itemId.LayerId == 0)
                        break;

                    if (bDownward)
                    {
                        LayerDefinition layerDef = null;
                        for (nLayer = 1; nLayer < mapDef.Layers.Count; nLayer++)
                        {
                            layerDef = mapDef.Layers[nLayer];
                            // A match is a layer whose id equals the selected row's layer id and
                            // whose own parent group is not that id.
                            if ((layerDef.ParentGroup != itemId.LayerId) &&  // need to make sure that we are not moving a member into the group that it came from
                                (layerDef.Id == itemId.LayerId))
                            {
                                bSetExpanded = true;
                                break;
                            }
                        }

                        // nLayer below Count means the search found a match; otherwise nothing
                        // moves for this row.
                        if (nLayer < mapDef.Layers.Count)
                        {
                            mapDef.Layers.Remove(layerDef);
                            // Removing first shifts every later row up by one, so a layer taken
                            // from above position ends one row lower than position in the original
                            // list.
                            mapDef.Layers.Insert(position, layerDef);
                        }

                        // Once set, bSetExpanded stays true for the remaining rows of the loop.
                        if ((layerDef != null) && (bSetExpanded == true))
                        {
                            layerDef.IsExpanded = true;
                        }
                    }
                    else
                    {
                        LayerDefinition layerDef = null;
                        for (nGroup = 1; nGroup < mapDef.Layers.Count; nGroup++)
                        {
                            layerDef = mapDef.Layers[nGroup];
                            if ((layerDef.Id == itemId.LayerId) &&
                                (itemId.IsGroup == true))
                                break;
                        }

                        if (nGroup < mapDef.Layers.Count)
                        {
                            mapDef.Layers.Remove(layerDef);
                            mapDef.Layers.Insert(position, layerDef);
                            // Moving position forward keeps the moved groups in their selection
                            // order.
                            position++;
                        }
                    }
                }

                
                mapDef.State.Dirty = true;

                // Reset Ids of all layers to maintain data integrity
                string sStatements = LcModelOps.GetMBForReorder(mapDef);
                LcModelOps.RefreshLayerIds(mapDef);
                if (sStatements != null)
                {
                    mapDef.PendingMBStatements += sStatements;
                    LcModelOps.RefreshLayerIds(mapDef);
                }

                _lcView.UpdateList();

                _lcView.LcLayerContainer.ClearSelection();
                
                m_bReordered = true;
            }
        }

        /// <summary>
        /// Finds a layer's list index by matching both id and type, because BuildNewLayerList
        /// counts layer ids and group ids separately, so a group and a layer can share an id;
        /// returns -1 when there is no match.
        /// </summary>
        unsafe private int GetTrueLayerIndex(MapDefinition mapDef, LayerDefinition layerDef)
        {
            int index;
            LayerDefinition currLayerDef;
            int nLayerIndex = -1;
            for (index = 0; index < mapDef.Layers.Count; index++)
            {
                currLayerDef = mapDef.Layers[index];
                if (currLayerDef.Id == layerDef.Id && currLayerDef.Type == layerDef.Type)
                {
                    nLayerIndex = index;
                    break;
                }
            }
            return nLayerIndex;
        }

        /// <summary>
        /// Counts the rows that follow a group until one whose ParentGroup is at or below the
        /// group's own ParentGroup, and reports through the refs the last member layer id and group
        /// id seen. For layers [1] group id 1 parent 0, [2] layer parent 1, [3] layer parent 1, [4]
        /// layer parent 0, the count is 2. Any input that is not a group returns 0 and leaves the
        /// refs alone.
        /// </summary>
        unsafe private int GetGroupMemberCount(MapDefinition mapDef, LayerDefinition groupLayerDef, ref int layerId, ref int groupLayerId)
        {
            int count = 0;
            int index;
            LayerDefinition layerDef;
            if (mapDef != null && groupLayerDef != null && ((LayerType.Group & groupLayerDef.Type) == LayerType.Group))
            { 
                bool bFound = false;
                for (index = 1; index < mapDef.Layers.Count; index++) 
                {
                    layerDef = mapDef.Layers[index];
                    if (!bFound)
                    {
                        // The root group is special: its scan starts at the first row whose
                        // ParentGroup is 0, not at a row with the group's own id.
                        if (((int)_viewInfo.RootGroupId == groupLayerDef.Id && layerDef.ParentGroup == 0) ||
                            ((LayerType.Group & layerDef.Type) == LayerType.Group) && layerDef.Id == groupLayerDef.Id)
                            bFound = true;
                    }
                    else
                    {
                        if(layerDef.ParentGroup <= groupLayerDef.ParentGroup)
                            break;
                    
                        count ++;
                        if ((LayerType.Group & layerDef.Type) == LayerType.Group)
                            groupLayerId = layerDef.Id;
                        else
                            layerId = layerDef.Id;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Builds the new Layer IDs after dranging/dropping layers on the TreeView.
        /// This is necessary to maintain the Id/index data integrity.
        /// </summary>
        /// <param name="mapDef">MapDefinition instance containing the LayerDefinitionList.</param>
        unsafe private void BuildNewLayerList(MapDefinition mapDef, LayerDefinition targetLayer, int relativePosition)
        {
            int layerId = 0;
            int groupLayerId = 0;
            PropertyCollection<LayerDefinition> tempLdList = new PropertyCollection<LayerDefinition>();
            List<ItemId> selItems = _lcView.SelectionCollection;
            int selCount = selItems.Count;

            // Now go through the layers and re-populate the map layers with
            // correct parent assignment first
            for(int i=1;i<mapDef.Layers.Count;)
            {
                if (selCount <= 0)
                    break;

                LayerDefinition layerDef = mapDef.Layers[i];
                if (IsLayerSelected(selItems,layerDef))
                {
                    LayerType set = LayerType.Group & layerDef.Type;
                    if (set == LayerType.Group)
                        this.AddGroupToList(tempLdList, layerDef, mapDef, 0, ref layerId, ref groupLayerId);
                    else
                    {
                        mapDef.Layers.Remove(layerDef);
                        layerDef.ParentGroup = 0;
                        layerId++;
                        layerDef.Id = layerId;
                        tempLdList.Add(layerDef);
                    }
                    selCount--;
                }
                else
                {
                    i++;
                }
                if (i >= mapDef.Layers.Count)
                    break;
            }

            // Second pass: renumbers the rows left in the map, with plain layers getting 1, 2, …
            // and parent 0. Groups go through UpdateGroup, which renumbers their members and
            // returns the index of the last member so the loop continues past it.
            layerId = 0;
            groupLayerId = 0;

            for (int i = 1; i < mapDef.Layers.Count; i++)
            {
                LayerDefinition layerDef = mapDef.Layers[i];
                LayerType set = LayerType.Group & layerDef.Type;
                if (set == LayerType.Group)
                {
                    i = this.UpdateGroup(layerDef, mapDef, 0, ref layerId, ref groupLayerId);
                }
                else
                {
                    layerId++;
                    layerDef.Id = layerId;
                    layerDef.ParentGroup = 0;
                }
            }

            // Now insert it back where the target was
            layerId = 0;
            groupLayerId = 0;
            int insertIdx = 1;
            for(int i=0;i<mapDef.Layers.Count;i++)
            {
                LayerDefinition layerDef = mapDef.Layers[i];
                if ((LayerType.Group & layerDef.Type) == LayerType.Group)
                    groupLayerId = layerDef.Id;
                else
                    layerId= layerDef.Id;

                if (layerDef.Type == targetLayer.Type && layerDef.Id == targetLayer.Id)
                {
                    insertIdx = i+1;
                    break;
                }
            }

            //-----------------------------------------------------------------------
            // Layer ID and Group ID count have to be decreased.
            // When inserting below group or per_group layer layer ID count, above -layer ID count
            //-----------------------------------------------------------------------
            if (relativePosition < 0)
            {
                if ((targetLayer.Id > 0) && ((targetLayer.Type == LayerType.Group && groupLayerId > 0) ||
                    (targetLayer.Type != LayerType.Group && layerId > 0)))
                {
                    if ((LayerType.Group & targetLayer.Type) == LayerType.Group)
                    {
                        groupLayerId--;
                    }
                    else
                    {
                        layerId--;
                    }

                    insertIdx--;
                }
            }

            // Below a collapsed group, the insert point skips the group's hidden members, and
            // GetGroupMemberCount advances the id counters to its last member; with 2 members
            // insertIdx grows by 2.
            if (relativePosition > 0)
            {
                if ((targetLayer.Type == LayerType.Group) &&
                    (!targetLayer.IsExpanded))
                {
                    int count = this.GetGroupMemberCount(mapDef, targetLayer, ref layerId, ref groupLayerId);
                    insertIdx += count;
                }
            }
            // Same destination rule as OnDrop: into the target group when dropped onto it or below
            // it while it is expanded, otherwise into the target's parent group.
            int groupId;
            if ((LayerType.Group & targetLayer.Type) == LayerType.Group)
            {
                if ((relativePosition == 0) || (relativePosition == 1 && targetLayer.IsExpanded))
                {
                    groupId = targetLayer.Id;
                    targetLayer.IsExpanded = true;
                }
                else
                {
                    groupId = targetLayer.ParentGroup;
                }
            }
            else
               groupId = targetLayer.ParentGroup;

            // Fourth pass: reinserts the moved rows at insertIdx, continuing the id counters.
            // Groups are placed by AddGroupToMap together with their members, and the returned
            // index makes this loop skip the members it already placed.
            for (int i = 0; i < tempLdList.Count; i++)
            {
                LayerDefinition layerDef = tempLdList[i];
                LayerType set = LayerType.Group & layerDef.Type;
                if (set == LayerType.Group)
                    i = this.AddGroupToMap(mapDef, layerDef, tempLdList, groupId, ref layerId, ref groupLayerId, ref insertIdx, i);
                else
                {
                    layerDef.ParentGroup = groupId;
                    layerId++;
                    layerDef.Id = layerId;
                    mapDef.Layers.Insert(insertIdx, layerDef);
                    insertIdx++;
                }
            }

            // Last pass: renumbers every row after the inserted block so ids keep increasing down
            // the list.
            int lyrIdx = insertIdx;

            for (int i = lyrIdx; i < mapDef.Layers.Count; i++)
            {
                LayerDefinition layerDef = mapDef.Layers[i];
                LayerType set = LayerType.Group & layerDef.Type;
                if (set == LayerType.Group)
                {
                    i = this.UpdateGroupEx(layerDef, mapDef, layerDef.ParentGroup, ref layerId, ref groupLayerId, i);
                }
                else
                {
                    layerId++;
                    layerDef.Id = layerId;
                    //Dont change ParentGroup for any layer other than group
                }
            }
        }

        /// <summary>
        /// Group rows match group definitions by GroupId and other rows match non-group definitions
        /// by LayerId, because the two id series overlap.
        /// </summary>
        private bool IsLayerSelected(List<ItemId> itemIdList, LayerDefinition layerDef)
        {
            ItemId item;
            for(int i=0;i<itemIdList.Count;i++)
            {
                item = itemIdList[i];
                if (item.IsGroup && ((LayerType.Group & layerDef.Type) == LayerType.Group) && layerDef.Id == item.GroupId)
                    return true;

                if (!item.IsGroup && ((LayerType.Group & layerDef.Type) != LayerType.Group) && layerDef.Id == item.LayerId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves a group and, recursively, its members from the map into layerList, giving the
        /// group the next group id and its plain layers the next layer ids. Members are found by
        /// the group's old id, and the scan continues to the end of the list.
        /// </summary>
        private void AddGroupToList(PropertyCollection<LayerDefinition> layerList, LayerDefinition layerDef, MapDefinition mapDef, int parentGroup, ref int layerId, ref int groupLayerId)
        {
            LayerType set = LayerType.Group & layerDef.Type;
            if (set != LayerType.Group)
                return;
            // Taken before the removal, this index then points at the row that followed the group,
            // which is where the member scan starts.
            int trueIndex = GetTrueLayerIndex(mapDef, layerDef);
            mapDef.Layers.Remove(layerDef);
            int groupId = layerDef.Id;
            groupLayerId++;
            layerDef.Id = groupLayerId;
            layerDef.ParentGroup = parentGroup;
            layerList.Add(layerDef);

            for(int i=trueIndex;i<mapDef.Layers.Count;i++)
            {
                LayerDefinition layerDefinition = mapDef.Layers[i];
                if (layerDefinition.ParentGroup == groupId)
                {
                    LayerType repos = LayerType.Group & layerDefinition.Type;
                    if (repos == LayerType.Group)
                        this.AddGroupToList(layerList, layerDefinition, mapDef, layerDef.Id, ref layerId, ref groupLayerId);
                    else
                    {
                        mapDef.Layers.Remove(layerDefinition);
                        layerDefinition.ParentGroup = layerDef.Id;
                        layerId++;
                        layerDefinition.Id = layerId;
                        layerList.Add(layerDefinition);
                    }
                    // Each member removal, including one done by a nested recursive call, shifts
                    // the next row into the current slot, so the index is stepped back to read
                    // that slot again.
                    i--;
                }
            }
        }

        /// <summary>
        /// Inserts a group from layerList at insertionIndex with a new group id, then inserts its
        /// members right after it, recursing for subgroups. Members are matched by the id
        /// AddGroupToList gave the group, which is what their ParentGroup holds. It returns the
        /// list index of the last member consumed, or lyrIndex when there are none.
        /// </summary>
        private int AddGroupToMap(MapDefinition mapDef, LayerDefinition layerDef, PropertyCollection<LayerDefinition> layerList, int parentGroup, ref int layerId, ref int groupLayerId, ref int insertionIndex, int lyrIndex)
        {
            LayerType set = LayerType.Group & layerDef.Type;
            if  (set != LayerType.Group)
                return 0;

            int returnIndex = lyrIndex;
            int groupId = layerDef.Id;
            layerDef.ParentGroup = parentGroup;
            groupLayerId++;
            layerDef.Id = groupLayerId;
            mapDef.Layers.Insert(insertionIndex,layerDef);
            insertionIndex++;

            for(int i=lyrIndex+1;i<layerList.Count;i++)
            {
                LayerDefinition layerDefinition = layerList[i];
                if (layerDefinition.ParentGroup == groupId)
                {
                    LayerType insert = LayerType.Group & layerDefinition.Type;
                    if (insert == LayerType.Group)
                        i = this.AddGroupToMap(mapDef, layerDefinition, layerList, layerDef.Id, ref layerId, ref groupLayerId, ref insertionIndex, i);
                    else
                    {
                        layerDefinition.ParentGroup = layerDef.Id;
                        layerId++;
                        layerDefinition.Id = layerId;
                        mapDef.Layers.Insert(insertionIndex, layerDefinition);
                        insertionIndex++;
                    }
                    returnIndex = i;
                }
            }
            
            return returnIndex;
        }

        /// <summary>
        /// Renumbers a group in place and, recursively, the members that follow it: the group gets
        /// the next group id and the given parent, and plain members get the next layer ids. It
        /// returns the index of the last member so the caller can continue past it; a non-group
        /// input returns 0.
        /// </summary>
        private int UpdateGroup(LayerDefinition layerDef, MapDefinition mapDef, int parentGroup, ref int layerId, ref int groupLayerId)
        {
            LayerType set = LayerType.Group & layerDef.Type;
            if (set != LayerType.Group)
                return 0;
            int trueIndex = GetTrueLayerIndex(mapDef, layerDef);
            int groupId = layerDef.Id;
            layerDef.ParentGroup = parentGroup;
            groupLayerId++;
            layerDef.Id = groupLayerId;
            int returnIndex = trueIndex;
            int gid = 0;

            for (int i = trueIndex + 1; i < mapDef.Layers.Count; i++)
            {
                LayerDefinition layerDefinition = mapDef.Layers[i];
                if (layerDefinition.ParentGroup == groupId)
                {
                    LayerType repos = LayerType.Group & layerDefinition.Type;
                    if (repos == LayerType.Group)
                        i = this.UpdateGroup(layerDefinition, mapDef, layerDef.Id, ref layerId, ref groupLayerId);
                    else
                    {
                        layerDefinition.ParentGroup = layerDef.Id;
                        layerId++;
                        layerDefinition.Id = layerId;
                    }
                    returnIndex = i;
                    gid = layerDefinition.ParentGroup;
                }

                // The scan ends at the first row whose ParentGroup is lower than the parent
                // recorded for the last member.
                if (gid > layerDefinition.ParentGroup)
                    break;
            }
            return returnIndex;
        }

        /// <summary>
        /// Like UpdateGroup, but starts at a known index instead of searching by id and type, and
        /// scans to the end of the list without an early stop; used for the rows after the inserted
        /// block.
        /// </summary>
        private int UpdateGroupEx(LayerDefinition layerDef, MapDefinition mapDef, int parentGroup, ref int layerId, ref int groupLayerId, int lyrIndex)
        {
            LayerType set = LayerType.Group & layerDef.Type;
            if (set != LayerType.Group)
                return 0;
            int returnIndex = lyrIndex;
            int groupId = layerDef.Id;
            groupLayerId++;
            layerDef.Id = groupLayerId;
            layerDef.ParentGroup = parentGroup;
            
            for(int i=lyrIndex+1;i<mapDef.Layers.Count;i++)
            {
                LayerDefinition layerDefinition = mapDef.Layers[i];
                if (layerDefinition.ParentGroup == groupId)
                {
                    LayerType repos = LayerType.Group & layerDefinition.Type;
                    if (repos == LayerType.Group)
                        i = this.UpdateGroupEx(layerDefinition, mapDef, layerDef.Id, ref layerId, ref groupLayerId, i);
                    else
                    {
                        layerDefinition.ParentGroup = layerDef.Id;
                        layerId++;
                        layerDefinition.Id = layerId;
                    }
                    returnIndex = i;
                }
            }
            return returnIndex;
        }

        #endregion
    }
}
