/*
 * Keeps one LcViewInfo model of the open map windows in step with host application events, and
 * reapplies that model whenever it raises DirtyChanged. Instance creates the single controller,
 * which loads the view info and subscribes to its DirtyChanged event; Listen then attaches the
 * handlers to the shared EventBroker and sets the starting menu states. The map-opened,
 * windows-added, layer-added and window-closed handlers each detach DirtyChanged, edit the Maps
 * collection, reattach DirtyChanged and call Reset, so ViewInfo_DirtyChanged does not run
 * ApplyChanges in the middle of their edits. The command handler opens the add-layer, options or
 * label priority dialog. Command 2522 is enabled only while the relevant map holds more than one
 * table or thematic layer, and ApplicationClosing detaches everything and disposes the view info.
 */
namespace TeltaTro.MelsaNex.Controllers
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  using TeltaTro.MelsaNex;
  using TeltaTro.MelsaNex.Collections;
  using TeltaTro.MelsaNex.Dialogs;
  using TeltaTro.MelsaNex.Interop;
  using TeltaTro.MelsaNex.Preferences;

  /// <summary>
  /// The constructor is private, so Instance is the only way to get an object of this class.
  /// </summary>
  public class LayerController
  {
    /// <summary>
    /// Taken from EventBroker.GetEventBroker in the constructor; Listen adds and removes every
    /// handler on this broker.
    /// </summary>
    private EventBroker _eventBroker;
    private static LayerController _layerController = null;
    /// <summary>
    /// Guards Listen so the eight handlers are added at most once and removed only after they were
    /// added.
    /// </summary>
    private bool _listening;
    /// <summary>
    /// Records whether ViewInfo_DirtyChanged is attached, so a repeated subscribe or unsubscribe
    /// call does nothing instead of adding a second handler or removing a missing one.
    /// </summary>
    private bool _subscribedDirtyChanged;
    /// <summary>
    /// Becomes null after ApplicationClosing has disposed it.
    /// </summary>
    private LcViewInfo _viewInfo;

    private LayerController()
    {
      _listening = false;
      _viewInfo = new LcViewInfo();
      // The view info is filled before DirtyChanged is subscribed, so this first load does not
      // trigger ApplyChanges.
      LcModelOps.GetLcViewInfo(_viewInfo, false);
      _viewInfo.Reset();

      this.SubscribeViewInfoDirtyChanged(true);

      // The broker is only stored here; no broker events reach this object until Listen(true) is
      // called.
      _eventBroker = EventBroker.GetEventBroker();
    }

    public static LayerController Instance()
    {
      // Created on the first call; every later call returns the same object.
      if (_layerController == null)
        _layerController = new LayerController();

      return _layerController;
    }

    /// <summary>
    /// Listen(true) attaches the handlers and sets the menu state, and Listen(false) detaches them.
    /// A call that asks for the state already in effect does nothing.
    /// </summary>
    public void Listen([MarshalAs(UnmanagedType.U1)] bool listen)
    {
      if (listen)
      {
        if (!_listening)
        {
          _eventBroker.ApplicationClosing += new EventHandler(this.EventBroker_ApplicationClosing);
          _eventBroker.CommandExecuted += new CommandEventHandler(this.EventBroker_CommandExecuted);
          _eventBroker.MapOpened += new LayerEventHandler(this.EventBroker_MapOpened);
          _eventBroker.CloseAllExecuted += new MultipleWindowEventHandler(this.EventBroker_CloseAllExecuted);
          _eventBroker.MultipleWindowsAdded += new MultipleWindowEventHandler(this.EventBroker_MultipleWindowsAdded);
          _eventBroker.MdiWindowClosed += new WindowEventHandler(this.EventBroker_MdiWindowClosed);
          _eventBroker.ActiveMdiWindowChanged += new LayerEventHandler(this.EventBroker_ActiveMdiWindowChanged);
          _eventBroker.LayerAdded += new LayerEventHandler(this.EventBroker_LayerAdded);

          // Command 2510 is enabled only when the front document window is of window type 1.
          // Command 2522 starts disabled until ActiveMdiWindowChanged or LayerAdded checks
          // priority support.
          if (InteropUtility.GetWindowType(Module1.get_front_doc_window()) != 1L)
            InteropUtility.EnableMenu(2510, 0);
          else
            InteropUtility.EnableMenu(2510, 1);

          InteropUtility.EnableMenu(2522, 0);

          _listening = true;
        }
      }
      else if (_listening) 
      {
        // Removing a freshly created delegate works because delegates compare equal when their
        // target and method match.
        _eventBroker.ApplicationClosing -= new EventHandler(this.EventBroker_ApplicationClosing);
        _eventBroker.CommandExecuted -= new CommandEventHandler(this.EventBroker_CommandExecuted);
        _eventBroker.MapOpened -= new LayerEventHandler(this.EventBroker_MapOpened);
        _eventBroker.CloseAllExecuted -= new MultipleWindowEventHandler(this.EventBroker_CloseAllExecuted);
        _eventBroker.MultipleWindowsAdded -= new MultipleWindowEventHandler(this.EventBroker_MultipleWindowsAdded);
        _eventBroker.MdiWindowClosed -= new WindowEventHandler(this.EventBroker_MdiWindowClosed);
        _eventBroker.ActiveMdiWindowChanged -= new LayerEventHandler(this.EventBroker_ActiveMdiWindowChanged);
        _eventBroker.LayerAdded -= new LayerEventHandler(this.EventBroker_LayerAdded);

        _listening = false;

        // After listening stops, 2510 is re-enabled if there is a nonzero active map window.
        if (InteropUtility.GetActiveMapWindow(1) != 0)
            InteropUtility.EnableMenu(2510, 1);
      }
    }

    public virtual LcViewInfo ViewInfo
    {
      get
      {
        return this._viewInfo;
      }
    }

    /// <summary>
    /// Stops listening before disposing, so no broker handler runs against the disposed view info.
    /// Setting the field to null also turns SubscribeViewInfoDirtyChanged into a no-op.
    /// </summary>
    private void EventBroker_ApplicationClosing(object sender, EventArgs e)
    {
      this.Listen(false);

      if (this._viewInfo != null)
        ((IDisposable)this._viewInfo).Dispose();

      this._viewInfo = null;
    }

    /// <summary>
    /// Only 2510 and 2522 mark the command as handled. 2524 opens the options dialog but leaves
    /// Handled false, and any other ID is ignored.
    /// </summary>
    private void EventBroker_CommandExecuted(object sender, CommandEventArgs e)
    {
      switch (e.CommandID)
      {
        case 2510:
          this.InvokeAddLayerView();
          e.Handled = true;
          break;

        case 2524:
          this.InvokeOptionsView();
          break;

        case 2522:
          Module1.ShowLabelPriorityDialog(InteropUtility.GetActiveMapWindow(1));
          e.Handled = true;
          break;
      }
    }

    private void EventBroker_CloseAllExecuted(object sender, MultipleWindowEventArgs e)
    {
      // When SuspendEvents is set, the model is left untouched.
      if (!e.SuspendEvents)
      {
        this._viewInfo.Maps.Clear();
        this._viewInfo.Reset();
      }
    }

    /// <summary>
    /// Scans Maps for a definition whose Id equals the window ID. If Maps holds IDs 5 and 9 and
    /// winID is 9, the method returns at index 1, so a map already present is never added twice.
    /// </summary>
    private void EventBroker_MapOpened(object sender, LayerEventArgs e)
    {
      int index = 0;

      long winID = e.GetMapWindowID();

      while (index < this._viewInfo.Maps.Count)
      {
        if (this._viewInfo.Maps[index].Id == (UIntPtr)winID)
          return;

        index++;
      }

      this.SubscribeViewInfoDirtyChanged(false);
      LcModelOps.AddMapDefinition(this._viewInfo, winID);
      this.SubscribeViewInfoDirtyChanged(true);
      this._viewInfo.Reset();
    }

    private void EventBroker_MdiWindowClosed(object sender, WindowEventArgs e)
    {
      // Only windows of type 1 are looked up. Closing any other window, or one without a
      // definition, changes nothing.
      if (InteropUtility.GetWindowType(e.WindowID) == 1)
      {
        MapDefinition md = LcModelOps.GetMapDefinition(this._viewInfo, e.WindowID);

        if (md != null)
        {
          this.SubscribeViewInfoDirtyChanged(false);
          this._viewInfo.Maps.Remove(md);
          this.SubscribeViewInfoDirtyChanged(true);
          this._viewInfo.Reset();
          ((IDisposable)md).Dispose();

          // When the last map is gone, no map can support label priority, so 2522 is disabled.
          if (this._viewInfo.Maps.Count == 0)
            InteropUtility.EnableMenu(2522, 0);
        }
      }
    }

    /// <summary>
    /// Reconciles the model with the host's list of map windows: each listed window's definition is
    /// updated if it exists and added if not. Definitions for windows missing from the list are
    /// left in place.
    /// </summary>
    private void EventBroker_MultipleWindowsAdded(object sender, MultipleWindowEventArgs e)
    {
      if (!e.SuspendEvents)
      {
        List<long> mapWindowList = InteropUtility.GetMapWindowList();

        // A null list leaves the model and its subscription untouched and skips Reset.
        if (mapWindowList != null)
        {
          this.SubscribeViewInfoDirtyChanged(false);

          for (int index = 0; index < mapWindowList.Count; index++)
          {
            MapDefinition mapDef = this.MapDefFromMapId(mapWindowList[index]);

            if (mapDef != null)
              LcModelOps.UpdateMapDefinition(mapDef);
            else
              LcModelOps.AddMapDefinition(this._viewInfo, mapWindowList[index]);
          }

          this.SubscribeViewInfoDirtyChanged(true);

          this._viewInfo.Reset();
        }
      }
    }

    private void EventBroker_ActiveMdiWindowChanged(object sender, LayerEventArgs e)
    {
      long winID = e.GetMapWindowID();

      // If the newly active window is not of type 1, the priority check falls back to the active
      // map window and 2510 is disabled.
      if (InteropUtility.GetWindowType(winID) != 1L)
      {
        winID = InteropUtility.GetActiveMapWindow(1);
        InteropUtility.EnableMenu(2510, 0);
      }
      else
        InteropUtility.EnableMenu(2510, 1);

      InteropUtility.EnableMenu(2522, (short)((this.DoesMapSupportPriority(winID) == true) ? 1 : 0));
    }

    private void EventBroker_LayerAdded(object sender, LayerEventArgs e)
    {
      long winID = e.GetMapWindowID();

      // A layer added to a window without a definition only refreshes the 2522 menu state.
      MapDefinition mapDef = LcModelOps.GetMapDefinition(this._viewInfo, winID);

      if (mapDef != null)
      {
        this.SubscribeViewInfoDirtyChanged(false);
        LcModelOps.UpdateMapDefinition(mapDef);
        this.SubscribeViewInfoDirtyChanged(true);
        this._viewInfo.Reset();
      }
      // Checks the active map, which is not necessarily the window that raised the event.
      InteropUtility.EnableMenu(2522, 
        (short)((this.DoesMapSupportPriority(InteropUtility.GetActiveMap()) == true) ? 1 : 0));
    }

    /// <summary>
    /// Does nothing without an active map window. Otherwise it shows the add-layer dialog over the
    /// open tables accepted by filter_mappabletables, and on OK inserts a layer for each selected
    /// table and applies the batched statements.
    /// </summary>
    internal unsafe void InvokeAddLayerView()
    {
      long activeMapWindow = InteropUtility.GetActiveMapWindow(1);

      if (activeMapWindow != 0)
      {
        string strHelp = "";

        // DirtyChanged stays detached for the whole dialog and edit. The explicit ApplyChanges
        // call performs the update, and the subscription is restored whether or not the user
        // confirms.
        this.SubscribeViewInfoDirtyChanged(false);

        LcAddLayerController addLayerController = new LcAddLayerController(
          InteropUtility.GetOpenTableList(new filterproc(Module1.filter_mappabletables), true));

        if (addLayerController.InvokeView(new IntPtr(Module1.obtain_dialog_owner(e_win_type.FRONT_WIN))) == true)
        {
          List<TableDefinition> selectedTables = addLayerController.GetSelectedTables();

          if (selectedTables.Count > 0)
          {
            MapDefinition mapDef = LcModelOps.GetMapDefinition(this._viewInfo, activeMapWindow);

            if (mapDef != null)
            {
              for (int index = 0; index < selectedTables.Count; index++)
              {
                LayerDefinition ld = LcModelOps.CreateLayerDefinition(
                    selectedTables[index].Name, mapDef.Id.ToPointer());
                if (ld != null)
                {
                  // Each new layer goes to index 1, so the selection order is reversed: with
                  // tables A then B, A is placed at 1 and then B takes 1 and pushes A to 2.
                  mapDef.Layers.Insert(1, ld);

                  // A Shade statement is appended for each added table that has a default theme,
                  // and only while the auto default theme preference is on.
                  if ((selectedTables[index].HasDefaultTheme == true) && 
                      (InteropUtility.GetAutoDefaultThemePreference() == true))
                  {
                    strHelp += string.Format(" Shade Window {0} {1} With Metadata",
                        InteropUtility.MapBasicWindowIDFromWindow(mapDef.Id.ToPointer()),
                        ld.TableName.Value);
                  }
                }
              }

              // Add the layer into view but don't apply any processing yet.
              // We need to add the auto-theme statements before applying all other changes. 
              mapDef.PendingMBStatements += LcModelOps.GetMBForAdd(mapDef, 0, true);

              // Need to add the theme after the table add, since tables are enumerated in reverse order
              // this handles the theme being added at the top and the table groups itself at the top if the
              // theme has Brush style linear shading.
              mapDef.PendingMBStatements += strHelp;

              // This is needed because DirtyChanged is detached at this point, so the pending
              // statements would not otherwise be applied.
              LcModelOps.ApplyChanges(this._viewInfo, false);
            }
          }
        }

        this.SubscribeViewInfoDirtyChanged(true);
      }
    }

    private void ViewInfo_DirtyChanged(object sender, EventArgs e)
    {
      LcModelOps.ApplyChanges(this._viewInfo, false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private bool ApplyChanges(LcViewInfo viewInfo)
    {
      return LcModelOps.ApplyChanges(viewInfo, false);
    }

    /// <summary>
    /// Does nothing once _viewInfo is null, which is the case after ApplicationClosing.
    /// </summary>
    private void SubscribeViewInfoDirtyChanged([MarshalAs(UnmanagedType.U1)] bool subscribe)
    {
      if (this._viewInfo != null)
      {
        if (subscribe)
        {
          if (!this._subscribedDirtyChanged)
          {
            this._viewInfo.DirtyChanged += new EventHandler(this.ViewInfo_DirtyChanged);
            this._subscribedDirtyChanged = true;
          }
        }
        else if (this._subscribedDirtyChanged)
        {
          this._viewInfo.DirtyChanged -= new EventHandler(this.ViewInfo_DirtyChanged);
          this._subscribedDirtyChanged = false;
        }
      }
    }

    /// <summary>
    /// Returns the first definition whose Id matches WindowID, or null when none matches.
    /// </summary>
    private MapDefinition MapDefFromMapId(long WindowID)
    {
      int mapIndex = 0;
      MapDefinition ret = null;

      while (mapIndex < ViewInfo.Maps.Count)
      {
        if (ViewInfo.Maps[mapIndex].Id == (UIntPtr)WindowID)
        {
          ret = ViewInfo.Maps[mapIndex];
          break;
        }
        mapIndex++;
      }

      return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private bool DoesMapSupportPriority(long winID)
    {
      int layerCount = 0;

      bool result = false;

      MapDefinition mapDef = this.MapDefFromMapId(winID);

      if (mapDef != null)
      {
        foreach (LayerDefinition def in mapDef.Layers)
        {
          if ((def.Type == LayerType.Table) || (def.Type == LayerType.ThematicLayer))
          {
            layerCount++;

            if (layerCount > 1)
            {
              result = true;
              break;
            }
          }
        }
      }

      return result;
    }

    internal unsafe void InvokeOptionsView()
    {
      // Copies the seven layer control preferences into the dialog model. They are written back
      // only when the dialog returns true, so cancelling leaves the preferences unchanged.
      LcOptionsInfo optionsInfo = new LcOptionsInfo();

      optionsInfo.ShowToolTips.Value = ProPrefs.LayerControl.ShowToolTips;
      optionsInfo.ConfirmLayerRemoval.Value = ProPrefs.LayerControl.ConfirmLayerRemoval;
      optionsInfo.CollapseInactiveMaps.Value = ProPrefs.LayerControl.CollapseInactiveMaps;
      optionsInfo.HideInactiveMaps.Value = ProPrefs.LayerControl.HideInactiveMaps;
      optionsInfo.ShowLayerTypeIcons.Value = ProPrefs.LayerControl.ShowLayerTypeIcons;
      optionsInfo.ShowFriendlyNames.Value = ProPrefs.LayerControl.ShowFriendlyNames;
      optionsInfo.ReadFriendlyNameFromTabFile.Value = ProPrefs.LayerControl.ReadFriendlyNameFromTabFile;

      LcOptionsController optionsController = new LcOptionsController(optionsInfo);
      if (optionsController.InvokeView(new IntPtr(Module1.obtain_dialog_owner(e_win_type.FRONT_WIN))) == true)
      {
        ProPrefs.LayerControl.ShowToolTips = optionsInfo.ShowToolTips.Value;
        ProPrefs.LayerControl.ConfirmLayerRemoval = optionsInfo.ConfirmLayerRemoval.Value;
        ProPrefs.LayerControl.CollapseInactiveMaps = optionsInfo.CollapseInactiveMaps.Value;
        ProPrefs.LayerControl.HideInactiveMaps = optionsInfo.HideInactiveMaps.Value;
        ProPrefs.LayerControl.ShowLayerTypeIcons = optionsInfo.ShowLayerTypeIcons.Value;
        ProPrefs.LayerControl.ShowFriendlyNames = optionsInfo.ShowFriendlyNames.Value;
        ProPrefs.LayerControl.ReadFriendlyNameFromTabFile = optionsInfo.ReadFriendlyNameFromTabFile.Value;
      }
    }
  }
}
