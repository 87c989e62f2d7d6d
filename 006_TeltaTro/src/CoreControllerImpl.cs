using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using TeltaTro.MelsaNex.MiBingGeocode;
using System.Threading;
using System.Windows.Controls;
using System.Windows;
using ThemeType = TeltaTro.MelsaNex.Dialogs.ThemeType;

public partial class CoreControllerImpl : TeltaTroPro.ICoreController
{
    const uint SRCCOPY = 0x00CC0020;
    const int IDS_MI_IV_NULL_TABLEALIAS = 1135;
    const int IDS_MI_IV_NULL_TOKEN = 1136;
    const int IDS_TOK_SET = 1087;
    const int IDS_TOK_TABLEINFO = 1089;
    const int IDS_TOK_TBLINFO_UNLOCK = 1108;
    const int IDS_TOK_TBLINFO_LOCK = 2593;
    const int IDS_TOK_TBLINFO_READONLY = 2594;
    const int IDS_TOK_TBLINFO_READWRITE = 2595;
    const int TABLE_INFO_LOCK = 46;
    const int CURRWINDIFF = 150;

    long _lastMapWin;

    TeltaTroPro.IThematicController _thematicController;

    public CoreControllerImpl()
    {
        _lastMapWin = 0;
    }

    public void UpdateLicenseOverrideList(bool bRemove) { Module1.UpdateLicenseOverrideList(bRemove); }
    public List<KeyValuePair<string, string>> GetTableMetadata(string tableAlias) {return InteropUtility.GetTableMetadata(tableAlias);}

    #region Bitmapmanipulation
    public unsafe HBITMAP__* CropBitmap(HBITMAP__* hSrcBitmap, int x1,int y1,int width,int height)
    {
        HBITMAP__* hDisBitmap;
        HDC__* hdcDesktop; 
        HDC__* hdcSrcDC;
        HDC__* hdcDstDC;


        hdcDesktop = Module1.GetDC((HWND__*)null);
        hdcSrcDC = Module1.CreateCompatibleDC(hdcDesktop);
        Module1.SelectObject(hdcSrcDC, (void*)hSrcBitmap);

        // The destination bitmap is made compatible with the DC holding the source so both share a
        // pixel format for the BitBlt.
        hDisBitmap = Module1.CreateCompatibleBitmap(hdcSrcDC, width, height);

        hdcDstDC = Module1.CreateCompatibleDC(hdcSrcDC);//CreateCompatibleDC
        Module1.SelectObject(hdcDstDC, (void*)hDisBitmap);

        // Copies the requested rectangle starting at (x1, y1) in the source into the new bitmap's
        // origin, so the result is exactly width by height. For example, x1=10, y1=20, width=100
        // and height=50 takes source pixels 10..109 across and 20..69 down.
        Module1.BitBlt(hdcDstDC, 0, 0, width, height, hdcSrcDC, x1, y1, SRCCOPY);

        // The DCs are deleted and the desktop DC released before returning, but the new bitmap is
        // returned to the caller and is not freed here, so the caller owns hDisBitmap.
        Module1.DeleteDC(hdcDstDC);
        Module1.DeleteDC(hdcSrcDC);
        Module1.ReleaseDC((HWND__*)null, hdcDesktop);

        return hDisBitmap;
    }
#endregion Bitmapmanipulation

    /**
     * Call SetCommandInfo
     */
    public void SetCmdInfo(int cmdInfoFlag, int id)
    {
        Module1.SetCommandInfo((short)cmdInfoFlag, ALLTYPE_TYPE.TYPE_LAYER, id); 
    }

    public void SetToolButtonInfo(int toolId, int drawMode, short cursorId, bool bmodifierKey, UIntPtr cursorLib)
    {
        unsafe
        {
            // These core globals must be set before SetCurrentTool runs, because that call follows
            // the tool id, draw mode, cursor and modifier flag stored here.
            Module1.ayf = toolId;
            Module1.baa = drawMode;
            Module1.bao = cursorId;
            Module1.azo = (short)(bmodifierKey ? 1 : 0);
            // The cursor library is reset to null first so a zero handle clears any library left
            // from a previously chosen tool.
            Module1.azc = null;
            if (cursorLib != UIntPtr.Zero)
                Module1.azc = (void*)cursorLib;

            // When the tool's draw mode is 12, the current tool is set to 1721 instead of toolId;
            // the checked state below still uses the requested toolId.
            Module1.SetCurrentTool((Module1.CommandToDrawMode(toolId) == 12 ? 1721 : toolId), false);
        
            Module1.SetToolChecked(toolId, 1);
        }
    }

    public unsafe void UnregisterPublicMapBasicFunction(UIntPtr handle, int fcnid)
    {
        void* h = (void*)handle;
        // A null program handle is ignored, so no unregister call is made for it.
        if (h != null)
        {
            Module1.UnregisterPublicMapBasicFunctionInternal(h, fcnid);
        }
    }


    public UIntPtr GetCurrentMbProgramHandle() 
    {
        return (UIntPtr)Module1.GetCurrentMbProgHandle(); 
    }

    public unsafe void SetDialogCenteredParent(IntPtr handle)
    {
        // IntPtr.Zero maps to a null parent rather than being cast.
        if (handle == IntPtr.Zero)
            Module1.hDialogCenteredParent = null;
        else
            Module1.hDialogCenteredParent = (HWND__*)handle;
    }

    /**
     * Enable/Disable Command
     */
    public void EnableCommand(int CommandId, bool enable)
    {
        Module1.EnableNewUXMenu(CommandId, (short)(enable == true ? 1 : 0));
    }

    public bool IsCommandLicensed(int cmdId)
    {
        return Module1.IsMenuItemLicensed(cmdId);
    }

    public bool IsCommandEnabled(int cmdId)
    {
        // The enabled state is asked for the redirected command id, so a remapped 201 reports the
        // state of 2916.
        bool enabled = Module1.IsMenuItemEnabled(GetCommandIdToExecute(cmdId)) == 0 ? false : true;
        return enabled;
    }

    public int GetCommandIdToExecute(int cmdId)
    {
        // Command 201 is redirected to 2916 only when the front window and its active layout
        // window are both of type 36. Every other id, or 201 in any other window state, is
        // returned unchanged.
        if (cmdId == 201) 
        {
            long win = Module1.get_front_window2();
            if (Module1.GetWindowType(win) == 36 && Module1.GetWindowType(Module1.LayoutActiveWindow(win)) == 36)
            {
                return 2916;
            }
        }

        return cmdId;
    }

    public bool ShowContextHelp(int cmdId, bool bCustom)
    {
        // Built-in commands are offset by 0x10000 before the help lookup, while custom commands
        // pass through as is. For example, built-in command 201 becomes 65737.
        int id = bCustom ? cmdId : cmdId + 0x10000;
        return Module1.HelpContext(1, (uint)id) == 0 ? false : true;
    }

    public List<TeltaTro.MelsaNex.ContextMenuStruct> GetInternalContextMenuCollection(int menuId)
    {
        unsafe
        {
            ContextMenuStruct* menuArray = Module1.GetContextMenuStruct(menuId);

            return GetManagedContextMenuArrayfromUnmaged(menuArray);
        }
    }

    public bool OkToSaveWorkspace()
    { 
        // Toggling of saving workspace on/off is controlled by normal commandline menu item
        bool retval = true;
        // Do not want to save the workspace if we are in the midst of exporting a printout as it has to redisplay itself as the thing being exported.
        if (0 != Module1.bGlobalPrintExportFlag || 0 != Module1.bHoldWindowUpdates)
        {
            retval = false;
        }
        return retval;
    }

    public void ResetBrowserControllerVariables()
    {
        long win = Module1.get_front_doc_window();

        // Only a browser front window has a clicked column index to reset; any other window is
        // left alone.
        if (win != 0)
        {
            if (Module1.WindowIsType(win, (int)WindowType.BROWSER) != 0)
            {
                DataGridController dgController = Module1.GetDataGridController(win);
                if (dgController != null)
                {
                    dgController.ResetClickedColumnDisplayIndex();
                }
            }

        }

    }

    /// <summary>
    /// Raises "LayoutDesignerTextStyleChanged" event
    /// </summary>
    /// <param name="winId">The window Id that has changed text style attributes</param>
    public void RaiseLayoutDesignerTextStyleChanged(int winId)
    {
        // Events are raised with the core window id, converted from the MapBasic id the caller
        // passes.
        long lWinId = Module1.WindowIDFromMapBasicWindowID(winId);
        EventBroker.GetEventBroker().OnLayoutDesignerTextStyleChanged(lWinId);
    }

    /// <summary>
    /// Raise WindowCloneCompleted event
    /// </summary>
    public void RaiseWindowCloneCompleted()
    {
        long winId = Module1.get_front_doc_window();
        EventBroker.GetEventBroker().OnWindowCloneComplete(winId);
    }

    /// <summary>
    /// This method returns if the window contains selected text frames.  If there are no selected text frames, the text toolbar controls are disabled.
    /// </summary>
    /// <param name="winId">The window id of the frame text selections</param>
    /// <returns>bool value indicating whether or not the window contains selected text frames</returns>
    public bool HasSelectedTextStyleFrames(int winId)
    {
        long lWinId = Module1.WindowIDFromMapBasicWindowID(winId);
        // A MapBasic id that maps to no core window gives false without querying the core.
        if (lWinId == 0)
        {
            return false;
        }
        return Module1.HasSelectedTextFrames(lWinId) == 0 ? false : true;
    }

    /// <summary>
    /// Work out if all the layers specified, given in sets of mapIds and layerIds where each LabelFontDefinition is 
    /// using the same font information. Return that information.
    /// </summary>
    /// <param name="mapIds"></param>
    /// <param name="layerIds"></param>
    /// <returns></returns>
    public LabelFontDefinition LabelFontDefinitionFromLayers(IList<int> mapIds, IList<int> layerIds)
    {
        LabelFontDefinition returnFont = null;

        // If the two lists differ in length, null is returned instead of pairing ids out of step.
        if (mapIds.Count == layerIds.Count)
        {
            for (int i = 0; i < layerIds.Count; ++i)
            {
                // The first non-null definition becomes the base that later layers merge into. If
                // the first layers return null, the base is taken from the next non-null one, and
                // null is returned when every layer returns null.
                if (returnFont == null)
                {
                    returnFont = LabelFontDefinitionFromLayer(mapIds[i], layerIds[i]);
                }
                else
                {
                    LabelFontDefinition layerFontDef = LabelFontDefinitionFromLayer(mapIds[i], layerIds[i]);
                    if (layerFontDef != null)
                    {
                        returnFont.Merge(layerFontDef);
                    }
                }
            }
        }

        return returnFont;
    }

    /// <summary>
    /// Work out if all the layers specified, given in sets of mapIds and layerIds where each LabelFontDefinition is 
    /// using the same font information. Return that information.
    /// </summary>
    /// <param name="mapLayerList"></param>
    /// <returns></returns>
    public LabelFontDefinition LabelFontDefinitionFromLayers(List<Tuple<int, int>> mapLayerList)
    {
        LabelFontDefinition returnFont = null;

        if (mapLayerList.Count > 0)
        {
            foreach (Tuple<int, int> mapLayer in mapLayerList)
            {
                if (returnFont == null)
                {
                    returnFont = LabelFontDefinitionFromLayer(mapLayer.Item1, mapLayer.Item2);
                }
                else
                {
                    LabelFontDefinition layerFontDef = LabelFontDefinitionFromLayer(mapLayer.Item1, mapLayer.Item2);
                    if (layerFontDef != null)
                    {
                        returnFont.Merge(layerFontDef);
                    }
                }
            }
        }
        return returnFont;
    }

    /// <summary>
    /// Get all the ToolSettingsWrappers relevant to layers to return for passing into the Tool editor.
    /// </summary>
    /// <param name="mapIds">Maps referenced in workspace</param>
    /// <param name="layerIds">Layers referenced in workspace</param>
    /// <returns></returns>
    public ToolSettingsWrapperList GetToolListForLayers(IList<int> mapIds, IList<int> layerIds)
    {
        ToolSettingsWrapperList toolList = new ToolSettingsWrapperList();

        // The lists are indexed in step, so mapIds must have at least as many entries as layerIds;
        // otherwise the indexer throws.
        for (int i = 0; i != layerIds.Count; ++i)
        {
            LayerDefinition layerDef = GetLayerDefinition(mapIds[i], layerIds[i]);
            if (layerDef != null)
            {
                toolList.Add(layerDef.LabelProps.ToolSettings);
            }
        }
        return toolList;
    }

    /// <summary>
    /// Create a toolsettings list of the layers referenced in the mapIds and layerIds passed in
    /// </summary>
    /// <param name="mapIds">The ids of the MapDefinitions for the layers being referenced</param>
    /// <param name="layerIds">The ids of the LayerDefinitions being referenced</param>
    /// <returns></returns>
    public ToolSettingsWrapperList GetToolListForLayerDisplayProps(IList<int> mapIds, IList<int> layerIds)
    {
        ToolSettingsWrapperList theDefaultToolList = new ToolSettingsWrapperList();
        for (int i = 0; i != layerIds.Count; ++i)
        {
            LayerDefinition layerDef = GetLayerDefinition(mapIds[i], layerIds[i]);
            if (layerDef != null)
            {
                int layerToolSetCount = layerDef.DisplayProps.ToolSettingsList.Count;
                for (int j = 0; j != layerToolSetCount; ++j)
                {
                    theDefaultToolList.Add(layerDef.DisplayProps.ToolSettingsList[j]);
                }
            }
        }
        return theDefaultToolList;
    }

    public  bool MarkTableInUse(string tableAlias, bool writeAccess, bool inUse, string token)
    {
        if (string.IsNullOrEmpty(tableAlias))
        {
            throw new ExternalException(InteropUtility.GetResString(IDS_MI_IV_NULL_TABLEALIAS), IDS_MI_IV_NULL_TABLEALIAS);
        }
        if (string.IsNullOrEmpty(token))
        {
            throw new ExternalException(InteropUtility.GetResString(IDS_MI_IV_NULL_TOKEN), IDS_MI_IV_NULL_TOKEN);
        }
        // Set TableInfo <Table Name> Lock <ReadWrite | ReadOnly | Unlock> "<token>"
        string lockMode = writeAccess ? InteropUtility.TokenText(IDS_TOK_TBLINFO_READWRITE) : InteropUtility.TokenText(IDS_TOK_TBLINFO_READONLY);
        // Unlocking takes priority, so when inUse is false writeAccess is ignored.
        if (!inUse)
        {
            lockMode = InteropUtility.TokenText(IDS_TOK_TBLINFO_UNLOCK);
        }

        // This builds "Set TableInfo <alias> Lock <mode> "<token>"" from localized tokens. The
        // alias is inserted unquoted, and the token is put in quotes with embedded quotes doubled.
        string lockCommand = string.Format("{0} {1} {2} {3} {4} \"{5}\"",
            InteropUtility.TokenText(IDS_TOK_SET), InteropUtility.TokenText(IDS_TOK_TABLEINFO),
            tableAlias, InteropUtility.TokenText(IDS_TOK_TBLINFO_LOCK),
            lockMode,
            token.Replace("\"", "\"\""));

        RunMapBasicCommand(lockCommand, false, false);

        // This always returns true once the command is issued; the result of the command is not
        // checked.
        return true;
    }

    public bool IsTableInUse(string tableAlias)
    {
        if (string.IsNullOrEmpty(tableAlias))
            throw new ExternalException(InteropUtility.GetResString(IDS_MI_IV_NULL_TABLEALIAS), IDS_MI_IV_NULL_TABLEALIAS);

        // The alias is passed as a quoted string literal with embedded quotes doubled. 46
        // (TABLE_INFO_LOCK) selects the lock attribute of TableInfo.
        string tableInfoExpression = string.Format("TableInfo(\"{0}\", {1})", tableAlias.Replace("\"", "\"\""), TABLE_INFO_LOCK);

        // Only the result "T", in either case, counts as locked; any other result, including null,
        // counts as not locked.
        return string.Equals(this.EvalMapBasicCommand(tableInfoExpression, false, false, null), "T", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Send a notification to the Core that there has been a change to the data in specified table
    /// </summary>
    /// <param name="tableAlias">Name of the changed table</param>
    /// <returns></returns>
    public bool NotifyTableChanged(string tableAlias)
    {
        if (string.IsNullOrEmpty(tableAlias))
            throw new ExternalException(InteropUtility.GetResString(IDS_MI_IV_NULL_TABLEALIAS), IDS_MI_IV_NULL_TABLEALIAS);

        // Here the alias is inserted without quoting, unlike in IsTableInUse.
        string refreshCommand = string.Format("Refresh Display Table {0}", tableAlias);

        RunMapBasicCommand(refreshCommand, false, false);

        return true;
    }

    /// <summary>
    /// Attach the LC Preview
    /// </summary>
    /// <param name="lcPreview"></param>
    public void LcPreviewStart(ILcPreview lcPreview)
    {
        LcController chc = DialogControllers.LcController;

        if (null != chc)
        {
            chc.PreviewStart(lcPreview);
        }
    }

    /// <summary>
    /// Execute the LC Preview
    /// </summary>
    public void LcPreviewExecute()
    {
        LcController chc = DialogControllers.LcController;

        if (null != chc)
        {
            chc.PreviewExecute();
        }
    }

    /// <summary>
    /// End the LC Preview
    /// </summary>
    public void LcPreviewEnd()
    {
        LcController chc = DialogControllers.LcController;

        if (null != chc)
        {
            chc.PreviewEnd();
        }
    }

    /// <summary>
    /// Revert LC Preview
    /// </summary>
    public void LcPreviewRevert()
    {
        LcController chc = DialogControllers.LcController;

        if (null != chc)
        {
            chc.PreviewRevert();
        }
    }

    /// <summary>
    /// Create The Label Controller
    /// </summary>
    /// <returns></returns>
    public ILabelController CreateLabelController()
    {
        LabelController labelController = new LabelController();
        return labelController;
    }

    /// <summary>
    /// This creates the legend designer UserControl instance. And return the instance.
    /// </summary>
    public UserControl CreateLegendDesignerControl(int windowId)
    {        
        long winId = Module1.WindowIDFromMapBasicWindowID(windowId);
        LegendDesignerControl legendDesignerControl = new LegendDesignerControl();
        MapLegendProvider mapLegendProvider = null;
        try
        {
            // If building the legend provider fails, no controller is registered and null is
            // returned, so a partly built designer is never handed out.
            mapLegendProvider = new MapLegendProvider(winId, Module1.GetCurHorizontalMetrics(), Module1.GetCurVerticalMetrics());
        }
        catch (Exception)
        {
            return null;
        }

        if (mapLegendProvider != null)
        {
            LegendDesignerController controller = new LegendDesignerController(winId, legendDesignerControl, mapLegendProvider);
            if (controller != null)
            {
                // The controller is registered by core window id before the view is initialized,
                // so later LegendCommand lookups by the same id can find it.
                LegendDesignerController.RegisterWindow(winId, controller);
                legendDesignerControl.Controller = controller;
                controller.InitializeView();
                return legendDesignerControl;
            }
        }

        return null;
    }

    /// <summary>
    /// Creates the TableListControl instance. And return the instance.
    /// </summary>
    /// <param name="windowId"></param>
    /// <returns></returns>
    public UserControl CreateTableListControl(int windowId)
    {
        //Note: new UX does not have dockable windows like the old UI. So windowId is not used.
        TlvControl_Ux tlvControl_Ux = new TlvControl_Ux();

        //get window id
        long winId = Module1.WindowIDFromMapBasicWindowID(windowId);
        TlvController tlvController = new TlvController(EventBroker.GetEventBroker(), null, tlvControl_Ux);
        tlvController.UpdateTlvViewInfo();
        DialogControllers.TableListController = tlvController;
        return tlvControl_Ux;
    }

    /// <summary>
    /// Creates the LayerControl instance. And return the instance.
    /// </summary>
    public UserControl CreateLayerControl(int windowId)
    {
        LcControl_Ux lcControlUx = new LcControl_Ux();
        lcControlUx.ShowButtons = true;
        LcController lcController = new LcController(EventBroker.GetEventBroker(), null, lcControlUx, false, ControllerIdentifier.Layer, LayerController.Instance().ViewInfo);
     
        // link LC CONTROLLER and LC VIEW

        if (lcController != null)
        {
            // Link controller and view
            // ***** disable updates during processing to prevent receiving selection or edit state change notifications ********
            DialogControllers.LayerControlController = lcController;
            // Listening is switched off on the singleton LayerController once the pane's own
            // controller is installed.
            SetLayerController(false);
        }
        return lcControlUx;
    }

    /// <summary>
    /// Creates the Create BingGeocode instance. And return the instance.
    /// </summary>
    public UserControl CreateBingGeocodeControl(int windowId)
    {
        //Note: new UX does not have dockable windows like the old UI. So windowId is not used.
        BgControl bgControl = new BgControl();
        DialogControllers.BgController = new BgController(null, bgControl, false);
        return bgControl;
    }

    /// <summary>
    /// Creates the LayoutControl instance. And return the instance.
    /// </summary>
    public UserControl CreateActveLayoutControl(int windowId)
    {
        // Window id 0 gives null, because it means no layout window exists yet.
        if (0 != windowId)// When TeltaTro boots the layout window should not exist, don't handle it if windowId is 0.
        {
            bool enableThumbnailsForLayouts = false;
            // Thumbnails are always on in the desktop app; under the mapping server they follow
            // its own setting.
            if (Module1.bMappingServer != 0)
            {
                enableThumbnailsForLayouts = Module1.GetEnableLayoutThumbnailsInMapServer();
            }
            else
            {
                enableThumbnailsForLayouts = true;
            }
            LayoutControl layoutControl = new LayoutControl(enableThumbnailsForLayouts);
            //get window id
            long winId = Module1.WindowIDFromMapBasicWindowID(windowId);
            LayoutController layoutController = new LayoutController(null, layoutControl, winId);
            if (layoutController != null)
            {
                // Register the layout control so we can look it up when opening layout docs from workspace.
                LayoutController.RegisterWindow(winId, layoutController);
                layoutControl.Controller = layoutController;
                // This is to prevent system from starting the layout command stack and logging thousands of undo/events
                //on start up when the layout view is not visible
                if (!layoutControl.IsUndoActive)
                {
                    // When undo is not active, the stack is turned off and emptied so that the
                    // setup done while loading cannot be undone.
                    layoutControl.UndoRedoStack.IsEnabled = false;
                    layoutControl.UndoRedoStack.Clear();
                }
                return layoutControl;
            }
        }
        return null;
    }

    public void ManageMapBasicView(int windowId, TeltaTro.MelsaNex.Controls.IMapBasicView mapBasicView)
    {
        if (null != mapBasicView)
        {
            MapBasicController mapBasicController = new MapBasicController(mapBasicView);
            MapBasicController.RegisterWindow(InteropUtility.WindowIdFromMapBasicWindowId(windowId), mapBasicController);
            mapBasicView.Controller = mapBasicController;
        }
    }

    public ILayoutCommand LayoutCommand(int winId)
    {
        long lwinId = Module1.WindowIDFromMapBasicWindowID(winId);
        if (lwinId != 0)
        {
            LayoutController lc = LayoutController.GetController(lwinId);
            if (lc != null)
            {
                return lc.LayoutCommands;
            }
        }
        return null;
    }

    public ILegendCommand LegendCommand(int winId)
    {
        long lwinId = Module1.WindowIDFromMapBasicWindowID(winId);
        if (lwinId != 0)
        {
            LegendDesignerController ldc = LegendDesignerController.GetController(lwinId);
            if (ldc != null)
            {
                return ldc.LegendCommands;
            }
        }
        return null;
    }

    /// <summary>
    /// This creates the browser UserControl instance. And return the instance.
    /// </summary>
    public UserControl CreateBrowserControl(int windowId, DockingWindowState state)
    {
        if (0 != windowId) // When TeltaTro boots the browser window should not exist, don't handle it if windowId is 0.
        {
            long winId = Module1.WindowIDFromMapBasicWindowID(windowId);

            int dgState = 0;
            // These are the core's numeric docking codes. A state not listed here keeps 0, the
            // same code as Floating.
            switch (state)
            {
                case DockingWindowState.Document:
                    dgState = 3;
                    break;
                case DockingWindowState.DockableBottom:
                    dgState = 7;
                    break;
                case DockingWindowState.DockableLeft:
                    dgState = 6;
                    break;
                case DockingWindowState.DockableRight:
                    dgState = 5;
                    break;
                case DockingWindowState.DockableTop:
                    dgState = 4;
                    break;
                case DockingWindowState.Floating:
                    dgState = 0;
                    break;
                case DockingWindowState.SearchResultDockableBottom:
                    dgState = 2;
                    break;
                case DockingWindowState.SearchResultFloating:
                    dgState = 1;
                    break;
            }

            // Core is responsible for creating the new DataGridController(),DataGridControl UX Project.
            DataGridControl dataGridControl = (DataGridControl)Module1.NewDataGridControl(winId, dgState);
            return dataGridControl;
        }
        return null;
    }

    /// <summary>
    /// Finish setting up the datagridview if it has a map attached to it
    /// </summary>
    /// <param name="windowId"></param>
    public void FinishSetupDatagridView(int windowId)
    {
        if (0 != windowId) // When TeltaTro boots the browser window should not exist, don't handle it if windowId is 0.
        {
            long winId = Module1.WindowIDFromMapBasicWindowID(windowId);
            if (0 != winId)
            {
                DataGridController dataGridController = DataGridController.GetDataGridController(winId);
                if (dataGridController != null)
                {
                    dataGridController.FinishSetUpView();
                }
            }
        }

    }


    /// <summary>
    /// This Method Sets the LayerController to be the listner to the EventBroker
    /// </summary>
    /// <param name="listen"></param>
    public void SetLayerController(bool listen)
    {
        LayerController layerController = LayerController.Instance();
        if (layerController != null)
        {
            layerController.Listen(listen);
        }
    }

    /// <summary>
    /// Retreives the caption of the MB window with the given window id
    /// </summary>
    /// <param name="windowId">the window id of the map to get the caption from</param>
    /// <returns>The caption of the MB window specified by the given window id</returns>
    public string GetCaption(int windowId)
    {
        return InteropUtility.GetCaption(Module1.WindowIDFromMapBasicWindowID(windowId));
    }

    public bool QueryQuit(bool bInteractive)
    {
        return (Module1.QueryQuit((short)(bInteractive ? 1 : 0)) == 0 ? false : true);
    }

    public void SetShowWorkspaceMessagePrompt(bool value)
    {
        Module1.bShowWorkspaceMessagePrompt = value;
    }

    public bool GetShowWorkspaceMessagePrompt()
    {
        return Module1.bShowWorkspaceMessagePrompt;
    }

    /// <summary>
    /// Initiates TeltaTro termination 
    /// </summary>
    public void Quit()
    {
           // The core active window is cleared with -1 before the exit message is posted.
           this.SetCoreActiveWindow(-1);
          Module1.PostExitMessage();           
    }

    /// <summary>
    /// Ask if the session is in dirty state
    /// </summary>
    /// <param></param>
    public bool IsCurrentSessionDirty()
    {
        return Module1.IsCurrentSessionDirty() == 0 ? false : true;
    }

    public bool ShowProjectionDlg()
    {
        return Module1.ShowProjectionDialog();
    }

    /// <summary>
    /// Handles MRU commands
    /// Performs opening of tables, workspace and other documents
    /// </summary>
    /// <param name="id">Id of the selected document to open</param>
    /// <param name="flag"></param>
    public void HandleMru(int id, short flag)
    {
        // MRU ids from the ribbon are zero-based relative to the core's list, so CURRWINDIFF (150)
        // is added. For example, id 0 becomes 150 and id 3 becomes 153.
        Module1.HandleMRUPick(id + CURRWINDIFF, flag);
    }

    // Implemented methods from the ICoreController for the Open DBC Table->Server Dialog
    public IEnumerable<string> GetConnectionSchemas(UIntPtr hConnectionPtr)
    {
        IEnumerable<string> returnCollection = null;

        ulong hConnection = (ulong)hConnectionPtr;

        unsafe
        {
            // An invalid connection handle gives null rather than an empty collection, so callers
            // must check for null.
            if (Module1.valid_connection_handle(Module1.get_active_env(), hConnection) == 0)
            {
                return returnCollection;
            }
        }

        var controller = new TeltaTro.MelsaNex.Controllers.DBMSOpenMultipleTablesController(hConnection);
        if (controller == null)
        {
            return returnCollection;
        }

        returnCollection = controller.GetOwners();

        //Releases memory from ADO.NET resource if not done so.
        var disposableController = controller as IDisposable;
        if (disposableController != null)
        {
            disposableController.Dispose();          
        }

        return returnCollection;
    }

    public IEnumerable<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.ListItem> GetConnectionTables(UIntPtr hConnectionPtr,
                                                               string owner)
    {
        IEnumerable<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.ListItem> returnCollection = null;
        ulong hConnection = (ulong)hConnectionPtr;

        unsafe
        {
            if (Module1.valid_connection_handle(Module1.get_active_env(), hConnection) == 0)
            {
                return returnCollection;
            }
        }

        var controller = new TeltaTro.MelsaNex.Controllers.DBMSOpenMultipleTablesController(hConnection);
        if (controller == null)
        {
            return returnCollection;
        }

        returnCollection = controller.GetTables(owner);

        //Releases memory from ADO.NET resource if not done so.
        var disposableController = controller as IDisposable;
        if (disposableController != null)
        {
            disposableController.Dispose();
        }

        return returnCollection;
    }

    public IEnumerable<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.DBMSColumn> GetConnectionTableCols(UIntPtr hConnectionPtr,
                                                               string owner, string table, out int rowCount)
    {
        IEnumerable<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.DBMSColumn> returnCollection = new List<TeltaTro.MelsaNex.Dialogs.DBMSOpenMultipleTablesDialog.DBMSColumn>();
        ulong hConnection = (ulong)hConnectionPtr;
        // rowCount is -1 and the collection is empty when the handle is invalid, which tells
        // callers that no query ran.
        rowCount = -1;
        unsafe
        {
            if (Module1.valid_connection_handle(Module1.get_active_env(), hConnection) == 0)
            {
                return returnCollection;
            }
        }

        returnCollection = Module1.GetConnectionTableCols(hConnection, owner, table, out rowCount);
        
        return returnCollection;
    }

    public unsafe UIntPtr AddNewConection()
    {
        return (UIntPtr)Module1.CreateDBMSConnection(false, 0);
    }

    public bool GetSelectedLayers(IList<int> mapIds, IList<int> layerIds)
    {
        unsafe
        {
            // Both lists are cleared before filling, so stale ids never survive. If either list is
            // null, false is returned without changing the other.
            if (null != mapIds && null != layerIds)
            {
                mapIds.Clear();
                layerIds.Clear();

                LcController lc = DialogControllers.LcController;
                if (lc != null)
                {
                    List<ItemId> selectedList = new List<ItemId>();
                    lc.GetSelectedLayers(selectedList);

                    foreach (ItemId id in selectedList)
                    {
                        UIntPtr mapWindow = id.MapId;
                        // Each map id is turned from the core window pointer back into a MapBasic
                        // window id, so both output lists hold MapBasic-side ids.
                        mapIds.Add(Module1.MapBasicWindowIDFromWindowID(mapWindow.ToPointer()));
                        layerIds.Add(id.LayerId);
                    }
                }
                return (layerIds.Count > 0);
            }
            else
                return false;
        }
    }

    public ReadOnlyObservableCollection<LayerDefinition> GetLayersCollection(int mapWindowId)
    {
        return InteropUtility.GetLayersCollection(mapWindowId);
    }

    public TeltaTro.MelsaNex.Controllers.LcController GetLayerController()
    {
        LcController lc = DialogControllers.LcController;
        return lc;
    }

    public PropertyCollection<MapDefinition> GetMapDefinitions()
    {
        LcViewInfo viewInfo;

        // The live layer control's view is preferred. The singleton LayerController's view is used
        // only when the first has no maps.
        LcController lc = DialogControllers.LcController;
        if (lc != null)
        {
            viewInfo = lc.ViewInfo;
            if ((viewInfo != null) && (viewInfo.Maps != null))
                return viewInfo.Maps;
        }
        LayerController layerController = LayerController.Instance();
        if (layerController != null)
        {
            viewInfo = layerController.ViewInfo;
            if ((viewInfo != null) && (viewInfo.Maps != null))
                return viewInfo.Maps;
        }
        return null;
    }

    public LayerDefinition GetLayerDefinition(int mapWindowId, int layerId)
    {
        LayerDefinition layerDef = null;

        LcController lc = DialogControllers.LcController;
        
        if (lc != null)
        {
            MapDefinition mapDef = lc.MapDefFromMapId(Module1.WindowIDFromMapBasicWindowID(mapWindowId));
            if (mapDef != null)
            {
                for (int i = 0; i < mapDef.Layers.Count; ++i)
                {
                    // Get the runtime type
                    LayerDefinition candidate = mapDef.Layers[i];
                    // Group layers are skipped even if their Id matches, so only an ordinary layer
                    // with that id is returned.
                    if ((candidate != null) && (layerId == (int)candidate.Id) && (LayerType.GroupLayer != candidate.Type))
                    {
                        layerDef = candidate;
                        break;
                    }
                }
            }
        }
        return layerDef;
    }

    public LayerDefinition GetLayer(int mapWindowId, int layerId)
    {
        LayerDefinition layerDef = null;
        LcController lc = DialogControllers.LcController;
        // Falls back to the workspace explorer's layer controller when the layer control pane has
        // none, so theme queries still work without that pane.
        if (lc == null)
        {
            lc = DialogControllers.WorkspaceExplorerLcController;
            if (lc == null)
            {
                return layerDef;
            }
        }

        MapDefinition mapDef = lc.MapDefFromMapId(Module1.WindowIDFromMapBasicWindowID(mapWindowId));
        if (mapDef != null)
        {
            for (int i = 0; i < mapDef.Layers.Count; ++i)
            {
                // Get the runtime type
                LayerDefinition layerDefinition = mapDef.Layers[i];
                // Unlike GetLayerDefinition, this does not check for null entries in the list.
                if ((LayerType.GroupLayer != layerDefinition.Type) && (layerId == (int)layerDefinition.Id))
                {
                    layerDef = layerDefinition;
                    break;
                }
            }
        }
        return layerDef;
    }

    public ThemeType? GetThemeType(int mapWindowId, int layerId)
    {
        ThemeType? themeType = null;
        LayerDefinition layerDef = GetLayer(mapWindowId, layerId);
        if (layerDef == null)
            return themeType;

        if (layerDef.ThemeDefinition != null)
            themeType = layerDef.ThemeDefinition.Type;
        return themeType;
    }

    public ThemeDefinition GetThemeDefinition(int mapWindowId, int layerId)
    {
        ThemeDefinition themeDef = null;
        LayerDefinition layerDef = GetLayer(mapWindowId, layerId);
        if (layerDef == null)
            return themeDef;

        return layerDef.ThemeDefinition;
    }



    public bool ClearSubscriptionLicensing()
    {
        // Returns false if unable to clear subscription or internet licereses
        return (Module1.Subscription_License_Checkin() == false ? false : true);
    }

    public bool InitializeSubscriptionLicensing()
    {
        bool retBool = true;

        // Licenses are checked out, and menus and command states refreshed, only when dve() is
        // true. Otherwise this counts as success and returns true.
        if (Module1.dve())
        {
            retBool = Module1.Subscription_License_Checkout();
            Module1.maintain_system_menus();
            Module1.InvalidateRequerySuggested(-1);
        }
        return retBool;
    }

    /// <summary>
    /// Gets an list of all the table columns
    /// </summary>
    /// <param name="tableAlias">Name of the table</param>
    /// <param name="columnNames">desired columnnames</param>
    public void InteropGetAllTableColumns(string tableAlias, List<string> columnNames)
    {
        InteropUtility.GetTableColumns(tableAlias, columnNames, ColumnTypeFilter.Allcolumns);
    }

    public void SetCoreFrontDocumentWindow(int windowId, int winType)
    {
        // MapBasic id 0 clears the front document window and its type rather than being converted.
        if (windowId == 0)
        {
            Module1.set_front_doc_window(0, 0);
        }
        else
        {
            Module1.set_front_doc_window(Module1.WindowIDFromMapBasicWindowID(windowId), winType);
        }
    }

    /// <summary>
    /// Saves the given window's normal size for maintaining dockable state
    /// </summary>
    /// <param name="windowId">Window Id of the Dockable window</param>
    public void SaveCoreWindowSize(int windowId)
    {
        long winId = Module1.WindowIDFromMapBasicWindowID(windowId);
        if (winId != 0)
        {
            Module1.SaveWindowNormalSize(winId);
        }

    }

    public bool WorkspaceLoading()
    {
        return (Module1.bDoingWorkspaceOpen == 0 ? false : true);
    }

    public bool IsProgramRunning()
    {
        return (Module1.hCurProgram == 0 ? false : true);
    }

    public UIntPtr GetRunningProgram()
    {
        return (UIntPtr)Module1.hCurProgram;
    }

    /// <summary>
    /// Shows Expression dialog using MapBasic expression dialog
    /// </summary>
    /// <param name="expName"></param>
    /// <param name="tableName"></param>
    /// <param name="outputType"></param>
    public bool ShowExpressionDialog(ref string expName, string tableName, ref int outputType)
    {
        ALLTYPE_TYPE mbOutputType = ALLTYPE_TYPE.TYPE_NONE;
        if (InteropUtility.ShowExpressionDialog(ref expName, tableName, ref mbOutputType))
        {
            // outputType is written only when the dialog returns true; on cancel the caller's
            // value is left unchanged.
            outputType = (int)mbOutputType;
            return true;
        }
        else
        {
            return false;
        }
    }

    public unsafe string GetVersionDisplayString() { return new string(Module1.BuildVerString()); }

    public void SetDBMSInsertBatchSize(int size)
    {
        Module1.setBatchSizeFromAppConfig(size);
    }

    public unsafe String GetTitleStringWithVersion() { return new String(Module1.BuildApplicationTitleStringWithVersion()); }

    public int GetDraggedMapperWindowId()
    {
        long windowId = Module1.GetDragSourceMapWindowId();
        return Module1.MapBasicWindowIDFromWindowID(windowId);
    }

    public bool IsDraggedFromTlvControl()
    {
        return (Module1.DraggedFromTlvControl() == 0) ? false : true;
    }

    public bool HaveWorkspaceErrors() { return (Module1.HaveWorkspaceErrors() != 0 ? true : false); }

    /// <summary>
    /// Only a positive count counts as having errors; zero or a negative value gives false.
    /// </summary>
    public bool HaveErrors(bool ignoreErrorHandler) { return (Module1.HaveErrors(ignoreErrorHandler) > 0 ? true : false); }

    public void ClearErrors() { Module1.ClearErrors(); }

    public void SetError(Int16 level, Int16 id, string msg0, string msg1) { InteropUtility.SetMIMBError(level, id, msg0, msg1); }

    public  TeltaTroPro.IThematicController ThematicRibbonController
    {
        get
        {
            // The thematic controller is created on first use and then reused for the life of this
            // object.
            if (null == _thematicController)
            {
                _thematicController = new ThematicController();
            }
            return _thematicController;
        }
    }

    public IGridlineController GridlineController
    {
        get
        {
            return TeltaTro.MelsaNex.Controllers.GridlineController.Instance;
        }
    }

    public unsafe void CreateSmartTextAdornment(string smartText, int windowID, int relativePos, bool border, string fontClause)
    {
        // relativePos, border, fontClause and windowID are passed through, while the other
        // arguments are fixed for every call.
        Module1.CreateEditSmartTextAdornment(smartText, relativePos, true, fontClause, windowID, false, 0, border, false);
    }

}
