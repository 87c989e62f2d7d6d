/*
 * Collects the host application's notifications about windows, map layers, tables, layout frames,
 * the application lifecycle and managed preferences, and republishes them as .NET events on one
 * shared broker object. Subscribers reach that object through GetEventBroker and attach handlers,
 * while the host side calls the public On… methods. Each On… method builds the matching event-args
 * object and invokes whatever handlers are attached at that moment. Several On… methods share one
 * event and are told apart only by a type value inside the args. A suspension counter is kept
 * through SuspendEvents, ResumeEvents and EventsSuspended, but none of the On… methods reads it.
 */
namespace TeltaTro.MelsaNex
{
    using TeltaTro.MelsaNex.Interop;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The constructor is private, so GetEventBroker is the only way to obtain an instance. Every
    /// subscriber and every raiser therefore works against the same handler lists.
    /// </summary>
    public class EventBroker
    {
        /// <summary>
        /// Holds the one shared instance. It stays null until the first GetEventBroker call creates
        /// it, and it is never cleared afterwards.
        /// </summary>
        private static EventBroker _eventBroker = null;

        /// <summary>
        /// Nesting depth of SuspendEvents calls. It is unsigned, which is why ResumeEvents guards
        /// against decrementing at zero. Suspending twice and resuming once leaves it at 1, so
        /// EventsSuspended still reports true.
        /// </summary>
        private uint _iEventsSuspendedCnt;

        /// <summary>
        /// Uses the layer handler type even though OnActiveMdiWindowChanged fills it with
        /// window-only LayerEventArgs built from just the window ID.
        /// </summary>
        public event LayerEventHandler ActiveMdiWindowChanged;

        /// <summary>
        /// Raised by OnMapOpened with LayerEventArgs carrying only the map window ID.
        /// </summary>
        public event LayerEventHandler MapOpened;

        public event WindowEventHandler MdiWindowClosed;

        public event WindowEventHandler WindowTitleChanged;

        public event WindowEventHandler ZoomChanged;

        public event WindowEventHandler DistanceUnitsChanged;

        /// <summary>
        /// OnMultipleWindowsAdded raises this with MultipleWindowEventArgs that carry only the
        /// bSuspendEvents flag from the caller.
        /// </summary>
        public event MultipleWindowEventHandler MultipleWindowsAdded;

        public event MultipleWindowEventHandler CloseAllExecuted;

        public event WindowEventHandler SelectableLabelsChanged;

        public event WindowEventHandler WindowVisibilityChanged;

        public event MapTimeSettingsChangedEventHandler MapTimeSettingsChanged;

        /// <summary>
        /// Backing delegate for MapDraw. The event uses explicit add/remove accessors, so
        /// raise_MapDraw can invoke this field directly from outside the event's own declaration.
        /// </summary>
        private MapDrawEventHandler _mapDrawEvent;

        public event MapDrawEventHandler MapDraw
        {
            add
            {
                // Delegate.Combine returns the other argument when one side is null. The first
                // subscription therefore just stores the handler.
                this._mapDrawEvent = (MapDrawEventHandler) Delegate.Combine(this._mapDrawEvent, value);
            }
            remove
            {
                // Removing the last handler makes Delegate.Remove return null. That null is what
                // the check in raise_MapDraw relies on.
                this._mapDrawEvent = (MapDrawEventHandler) Delegate.Remove(this._mapDrawEvent, value);
            }
        }

        /// <summary>
        /// Public entry point for MapDraw, because an event cannot be invoked from outside its
        /// class. It passes the caller's sender and args straight through and does nothing when no
        /// handler is attached.
        /// </summary>
        public void raise_MapDraw(object sender, MapDrawEventArgs e)
        {
            if (this._mapDrawEvent != null)
            {
                this._mapDrawEvent(sender, e);
            }
        }

        /// <summary>
        /// Raised by both OnLayerChanged, with LA_CHANGE, and OnThemeLayerBinsChanged, with
        /// LA_THEME. Handlers must check the type in the args to tell the two apart.
        /// </summary>
        public event LayerEventHandler LayerChanged;

        public event LayerEventHandler LayerFilterChanged;

        public event LayerEventHandler ThemeLayerBinsChanged;

        public event LayerEventHandler LegendLayerChanged;

        public event LayerEventHandler GroupLayerChanged;

        /// <summary>
        /// Raised by OnLayerAdded, with LA_ADD, and by OnAnimationLayerAdded, with LA_ANIMATION and
        /// a layer argument of -1.
        /// </summary>
        public event LayerEventHandler LayerAdded;

        /// <summary>
        /// Raised by OnLayerRemoved, OnGroupLayerRemoved and OnUnGroupLayer. Handlers see
        /// single-layer removals, group removals and ungroup operations through this one event.
        /// </summary>
        public event LayerEventHandler LayerRemoved;

        public event LayerEventHandler LayerRemovedCompleted;

        public event LayerEventHandler GroupLayerRemoved;

        public event LayerEventHandler LayerReordered;

        /// <summary>
        /// Carries the bool state itself as the event argument instead of an EventArgs object.
        /// </summary>
        public event EventHandler<bool> LcStateChanged;

        public event EventHandler ApplicationStarting;

        public event EventHandler ApplicationClosing;

        /// <summary>
        /// Handlers receive the interactive flag as a plain bool. OnApplicationQuit builds no args
        /// object.
        /// </summary>
        public event ApplicationQuitEventHandler ApplicationQuit;

        public event EventHandler WorkspaceOpenComplete;

        public event WindowEventHandler WindowCloneComplete;

        public event EventHandler SelectionChanged;

        public event EventHandler LibraryServiceEnabled;

        public event EventHandler LibraryServiceDisabled;

        public event LayerSelectionChangedEventHandler LayerSelectionChanged;

        public event CommandEventHandler CommandExecuted;

        /// <summary>
        /// Raised by OnTableOpened only when GetTableExternalEventArgs resolves the name to a
        /// non-zero table handle.
        /// </summary>
        public event TableEventHandler TableOpened;

        /// <summary>
        /// Raised by OnTableClosed under the same handle-resolution condition as TableOpened.
        /// </summary>
        public event TableEventHandler TableClosed;

        public event TableRenameEventHandler TableRenamed;

        public event MultipleTablesEventHandler MultipleTablesOpened;

        public event TableEventHandler TableTypeChanged;

        public event TableEventHandler TableInUseChanged;

        public event TableEventHandler TableSaved;

        public event TableEventHandler TableBeginPack;

        public event TableEventHandler TableEndPack;

        public event MultipleTablesSavedEventHandler MultipleTablesSaved;

        public event TableEventHandler TempColumnAddedToTable;

        public event TableChangedEventHandler TableChanged;

        public event WindowEventHandler LayoutDesignerTextStyleChanged;

        /// <summary>
        /// Shared by OnLayoutFrameAdded, OnLayoutFrameRemoved, OnLayoutFrameChanged,
        /// OnLayoutFrameActivated, OnLayoutFrameDeactivated and OnLayoutFrameContentRemove. Each
        /// one sets a different LayoutFrameEventType in the FrameEventArgs.
        /// </summary>
        public event FrameEventHandler LayoutFrameChanged;

        public event FrameEventHandler LayoutTextFrameFontChanged;

        public event FrameEventHandler LayoutSymbolFramePropertiesChanged;

        public event WindowEventHandler LayoutSelectionChanged;

        public event FrameEventHandler LayoutFrameResized;

        public event FrameEventHandler LayoutFrameMoved;

        public event FrameEventHandler LayoutFrameMouseUp;

        public event FrameEventHandler LayoutFrameMouseDown;

        public event FrameEventHandler LayoutFrameKeyUp;

        public event FrameEventHandler LayoutFrameKeyDown;

        public event FrameEventHandler LayoutFrameMouseDoubleClicked;

        public event FrameEventHandler LayoutFrameActivation;

        public event FrameEventHandler LayoutFrameContentRemoved;

        public event LayoutEventHandler LayoutZoomChanged;

        public event EventHandler PaperUnitChanged;

        public event WindowEventHandler MapperScaleChanged;

        public event ManagedSessionPreferenceEventHandler ManagedSessionPreferenceChanged;

        /// <summary>
        /// Private, so code outside the class cannot create a second broker with its own separate
        /// handler lists.
        /// </summary>
        private EventBroker()
        {
        }

        /// <summary>
        /// Creates the broker on the first call and returns that same object on every later call.
        /// </summary>
        public static EventBroker GetEventBroker()
        {
            if (_eventBroker == null)
            {
                _eventBroker = new EventBroker();
            }
            return _eventBroker;
        }

        /// <summary>
        /// The args are built before the null check, so they are allocated even when nothing is
        /// subscribed. The same holds in most raisers below.
        /// </summary>
        public void OnActiveMdiWindowChanged(long WindowID)
        {
            // Copying the event into a local before testing it means the delegate checked is the
            // one invoked. This holds even if a handler is removed in between.
            LayerEventHandler activeMdiWindowChanged = this.ActiveMdiWindowChanged;
            LayerEventArgs e = new LayerEventArgs(WindowID);
            if (activeMdiWindowChanged != null)
            {
                activeMdiWindowChanged(this, e);
            }
        }

        public void OnApplicationClosing()
        {
            EventHandler applicationClosing = this.ApplicationClosing;
            EventArgs e = new EventArgs();
            if (applicationClosing != null)
            {
                applicationClosing(this, e);
            }
        }

        /// <summary>
        /// UnmanagedType.U1 marshals the bool as a single byte for a native caller. The flag goes
        /// to handlers unchanged.
        /// </summary>
        public void OnApplicationQuit([MarshalAs(UnmanagedType.U1)] bool interactive)
        {
            ApplicationQuitEventHandler applicationQuit = this.ApplicationQuit;
            if (applicationQuit != null)
            {
                applicationQuit(this, interactive);
            }
        }

        public void OnApplicationStarting()
        {
            EventHandler applicationStarting = this.ApplicationStarting;
            EventArgs e = new EventArgs();
            if (applicationStarting != null)
            {
                applicationStarting(this, e);
            }
        }

        /// <summary>
        /// The bSuspendEvents value is only copied into the args. This method does not change the
        /// broker's own suspension counter.
        /// </summary>
        public void OnCloseAllExecuted([MarshalAs(UnmanagedType.U1)] bool bSuspendEvents)
        {
            MultipleWindowEventHandler closeAllExecuted = this.CloseAllExecuted;
            MultipleWindowEventArgs e = new MultipleWindowEventArgs(bSuspendEvents);
            if (closeAllExecuted != null)
            {
                closeAllExecuted(this, e);
            }
        }

        /// <summary>
        /// After the handlers run, the args' Handled value is written back through pbHandled. This
        /// tells the caller whether a handler claimed the command. The write happens even when no
        /// handler is attached, in which case it stores the value CommandEventArgs starts with. The
        /// pointer must therefore reference writable memory on every call.
        /// </summary>
        public unsafe void OnCommandExecuted(int CommandID, bool* pbHandled)
        {
            CommandEventHandler commandExecuted = this.CommandExecuted;
            CommandEventArgs e = new CommandEventArgs(CommandID);
            if (commandExecuted != null)
            {
                commandExecuted(this, e);
            }
            *pbHandled = e.Handled;
        }

        public void OnDistanceUnitsChanged(long WindowID)
        {
            WindowEventHandler distanceUnitsChanged = this.DistanceUnitsChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (distanceUnitsChanged != null)
            {
                distanceUnitsChanged(this, e);
            }
        }

        /// <summary>
        /// Reports an animation layer through the ordinary LayerAdded event. It uses a fixed layer
        /// argument of -1 and type LA_ANIMATION, so handlers can only separate it from a normal add
        /// by that type.
        /// </summary>
        public void OnAnimationLayerAdded(long MapWindowID)
        {
            LayerEventHandler layerAdded = this.LayerAdded;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, -1, LayerEventTypes.LA_ANIMATION, false);
            if (layerAdded != null)
            {
                layerAdded(this, e);
            }
        }

        /// <summary>
        /// Uses the LayerEventArgs overload whose third argument is a bool and passes true,
        /// followed by LA_CHANGE.
        /// </summary>
        public void OnGroupLayerChanged(long MapWindowID, int GroupLayerID)
        {
            LayerEventHandler groupLayerChanged = this.GroupLayerChanged;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, GroupLayerID, true, LayerEventTypes.LA_CHANGE);
            if (groupLayerChanged != null)
            {
                groupLayerChanged(this, e);
            }
        }

        /// <summary>
        /// Raises LayerRemoved, not GroupLayerRemoved, with the group ID in the layer position and
        /// type LA_REMOVE.
        /// </summary>
        public void OnGroupLayerRemoved(long MapWindowID, int GroupLayerID)
        {
            LayerEventHandler layerRemoved = this.LayerRemoved;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, GroupLayerID, true, LayerEventTypes.LA_REMOVE);
            if (layerRemoved != null)
            {
                layerRemoved(this, e);
            }
        }

        public void OnLayerAdded(long MapWindowID, int LayerID)
        {
            LayerEventHandler layerAdded = this.LayerAdded;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_ADD, false);
            if (layerAdded != null)
            {
                layerAdded(this, e);
            }
        }

        /// <summary>
        /// OverridesChanged is passed straight into the args as the final bool alongside LA_CHANGE.
        /// </summary>
        public void OnLayerChanged(long MapWindowID, int LayerID, [MarshalAs(UnmanagedType.U1)] bool OverridesChanged)
        {
            LayerEventHandler layerChanged = this.LayerChanged;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_CHANGE, OverridesChanged);
            if (layerChanged != null)
            {
                layerChanged(this, e);
            }
        }

        public void OnLayerFilterChanged(long MapWindowID, int LayerID)
        {
            LayerEventHandler layerFilterChanged = this.LayerFilterChanged;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_FILTER, false);
            if (layerFilterChanged != null)
            {
                layerFilterChanged(this, e);
            }
        }

        public void OnLayerRemoved(long MapWindowID, int LayerID)
        {
            LayerEventHandler layerRemoved = this.LayerRemoved;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_REMOVE, false);
            if (layerRemoved != null)
            {
                layerRemoved(this, e);
            }
        }

        /// <summary>
        /// Builds exactly the same args as OnLayerRemoved. The two notifications are distinguished
        /// only by which event receives them.
        /// </summary>
        public void OnLayerRemovedCompleted(long MapWindowID, int LayerID)
        {
            LayerEventHandler layerRemovedCompleted = this.LayerRemovedCompleted;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_REMOVE, false);
            if (layerRemovedCompleted != null)
            {
                layerRemovedCompleted(this, e);
            }
        }

        /// <summary>
        /// The args carry only the map window ID, so handlers learn that the order changed but not
        /// which layers moved.
        /// </summary>
        public void OnLayerReordered(long MapWindowID)
        {
            LayerEventHandler layerReordered = this.LayerReordered;
            LayerEventArgs e = new LayerEventArgs(MapWindowID);
            if (layerReordered != null)
            {
                layerReordered(this, e);
            }
        }

        /// <summary>
        /// The pairs are handed to the args as given and are not enumerated here. A lazily
        /// evaluated sequence is therefore only walked by the handlers.
        /// </summary>
        public void OnLayerSelectionChanged(IEnumerable<KeyValuePair<int, int>> showLayers)
        {
            LayerSelectionChangedEventHandler layerSelectionChanged = this.LayerSelectionChanged;
            LayerSelectionChangedEventArgs e = new LayerSelectionChangedEventArgs(showLayers);
            if (layerSelectionChanged != null)
            {
                layerSelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Uses LA_CHANGE just like OnLayerChanged but raises LegendLayerChanged. A LayerChanged
        /// subscriber does not see legend changes.
        /// </summary>
        public void OnLegendLayerChanged(long MapWindowID, int LayerID)
        {
            LayerEventHandler legendLayerChanged = this.LegendLayerChanged;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_CHANGE, false);
            if (legendLayerChanged != null)
            {
                legendLayerChanged(this, e);
            }
        }

        public void OnLibraryServiceDisabled()
        {
            EventHandler libraryServiceDisabled = this.LibraryServiceDisabled;
            EventArgs e = new EventArgs();
            if (libraryServiceDisabled != null)
            {
                libraryServiceDisabled(this, e);
            }
        }

        public void OnLibraryServiceEnabled()
        {
            EventHandler libraryServiceEnabled = this.LibraryServiceEnabled;
            EventArgs e = new EventArgs();
            if (libraryServiceEnabled != null)
            {
                libraryServiceEnabled(this, e);
            }
        }

        /// <summary>
        /// Passes the one-byte marshalled state directly as the EventHandler&lt;bool&gt; argument.
        /// </summary>
        public void OnLcStateChanged([MarshalAs(UnmanagedType.U1)] bool state)
        {
            EventHandler<bool> lcStateChanged = this.LcStateChanged;
            if (lcStateChanged != null)
            {
                lcStateChanged(this, state);
            }
        }

        public void OnMapOpened(long MapWindowID)
        {
            LayerEventHandler mapOpened = this.MapOpened;
            LayerEventArgs e = new LayerEventArgs(MapWindowID);
            if (mapOpened != null)
            {
                mapOpened(this, e);
            }
        }

        public void OnMdiWindowClosed(long WindowID)
        {
            WindowEventHandler mdiWindowClosed = this.MdiWindowClosed;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (mdiWindowClosed != null)
            {
                mdiWindowClosed(this, e);
            }
        }

        public void OnMultipleWindowsAdded([MarshalAs(UnmanagedType.U1)] bool bSuspendEvents)
        {
            MultipleWindowEventHandler multipleWindowsAdded = this.MultipleWindowsAdded;
            MultipleWindowEventArgs e = new MultipleWindowEventArgs(bSuspendEvents);
            if (multipleWindowsAdded != null)
            {
                multipleWindowsAdded(this, e);
            }
        }

        public void OnPaperUnitChanged()
        {
            EventHandler paperUnitChanged = this.PaperUnitChanged;
            EventArgs e = new EventArgs();
            if (paperUnitChanged != null)
            {
                paperUnitChanged(this, e);
            }
        }

        /// <summary>
        /// Raises LayerRemoved using the overload with two bools: true and bUngroupAll. No
        /// LayerEventTypes value is passed, unlike the other removal raisers.
        /// </summary>
        public void OnUnGroupLayer(long MapWindowID, int GroupLayerID, [MarshalAs(UnmanagedType.U1)] bool bUngroupAll)
        {
            LayerEventHandler layerRemoved = this.LayerRemoved;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, GroupLayerID, true, bUngroupAll);
            if (layerRemoved != null)
            {
                layerRemoved(this, e);
            }
        }

        public void OnSelectableLabelsChanged(long WindowID)
        {
            WindowEventHandler selectableLabelsChanged = this.SelectableLabelsChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (selectableLabelsChanged != null)
            {
                selectableLabelsChanged(this, e);
            }
        }

        public void OnSelectionChanged()
        {
            EventHandler selectionChanged = this.SelectionChanged;
            EventArgs e = new EventArgs();
            if (selectionChanged != null)
            {
                selectionChanged(this, e);
            }
        }

        public void OnTableBeginPack(string TableName)
        {
            TableEventHandler tableBeginPack = this.TableBeginPack;
            TableEventArgs e = new TableEventArgs(TableName);
            if (tableBeginPack != null)
            {
                tableBeginPack(this, e);
            }
        }

        /// <summary>
        /// nProperties goes into TablePropertyChangeEventArgs without being read or checked here.
        /// </summary>
        public void OnTableChanged(string tableName, long nProperties)
        {
            TableChangedEventHandler tableChanged = this.TableChanged;
            TablePropertyChangeEventArgs e = new TablePropertyChangeEventArgs(tableName, nProperties);
            if (tableChanged != null)
            {
                tableChanged(this, e);
            }
        }

        /// <summary>
        /// Raises TableClosed only if the name resolves to a live table handle. A null name, or an
        /// alias whose handle lookup returns 0, produces no event at all.
        /// </summary>
        public void OnTableClosed(string tableName)
        {
            TableExternalEventArgs tableExternalEventArgs = this.GetTableExternalEventArgs(tableName);
            if (tableExternalEventArgs != null)
            {
                TableEventHandler tableClosed = this.TableClosed;
                if (tableClosed != null)
                {
                    tableClosed(this, tableExternalEventArgs);
                }
            }
        }

        public void OnTableEndPack(string TableName)
        {
            TableEventHandler tableEndPack = this.TableEndPack;
            TableEventArgs e = new TableEventArgs(TableName);
            if (tableEndPack != null)
            {
                tableEndPack(this, e);
            }
        }

        public void OnTableInUseChanged(string tableName)
        {
            TableEventHandler tableInUseChanged = this.TableInUseChanged;
            TableEventArgs e = new TableEventArgs(tableName);
            if (tableInUseChanged != null)
            {
                tableInUseChanged(this, e);
            }
        }

        /// <summary>
        /// Mirrors OnTableClosed. The table must still resolve to a non-zero handle, otherwise
        /// TableOpened is not raised.
        /// </summary>
        public void OnTableOpened(string tableName)
        {
            TableExternalEventArgs tableExternalEventArgs = this.GetTableExternalEventArgs(tableName);
            if (tableExternalEventArgs != null)
            {
                TableEventHandler tableOpened = this.TableOpened;
                if (tableOpened != null)
                {
                    tableOpened(this, tableExternalEventArgs);
                }
            }
        }

        public void OnMultipleTablesOpened([MarshalAs(UnmanagedType.U1)] bool bSuspendEvents)
        {
            MultipleTablesEventHandler multipleTablesOpened = this.MultipleTablesOpened;
            MultipleTableEventArgs e = new MultipleTableEventArgs(bSuspendEvents);
            if (multipleTablesOpened != null)
            {
                multipleTablesOpened(this, e);
            }
        }

        /// <summary>
        /// The table list handle is passed on as a raw ulong. This method neither reads it nor
        /// checks it against zero.
        /// </summary>
        public void OnMultipleTablesSaved([MarshalAs(UnmanagedType.U1)] bool bSuspendEvents, ulong hTableList)
        {
            MultipleTablesSavedEventHandler multipleTablesSaved = this.MultipleTablesSaved;
            MultipleTablesSavedEventArgs e = new MultipleTablesSavedEventArgs(bSuspendEvents, hTableList);
            if (multipleTablesSaved != null)
            {
                multipleTablesSaved(this, e);
            }
        }

        /// <summary>
        /// Both names go into the args unvalidated; no handle lookup is made here, unlike
        /// OnTableOpened and OnTableClosed.
        /// </summary>
        public void OnTableRenamed(string OldTableName, string NewTableName)
        {
            TableRenameEventHandler tableRenamed = this.TableRenamed;
            TableRenameEventArgs e = new TableRenameEventArgs(OldTableName, NewTableName);
            if (tableRenamed != null)
            {
                tableRenamed(this, e);
            }
        }

        public void OnTableSaved(string TableName)
        {
            TableEventHandler tableSaved = this.TableSaved;
            TableEventArgs e = new TableEventArgs(TableName);
            if (tableSaved != null)
            {
                tableSaved(this, e);
            }
        }

        public void OnTableTypeChanged(string tableName)
        {
            TableEventHandler tableTypeChanged = this.TableTypeChanged;
            TableEventArgs e = new TableEventArgs(tableName);
            if (tableTypeChanged != null)
            {
                tableTypeChanged(this, e);
            }
        }

        /// <summary>
        /// Lowers the suspension depth by one but never below zero.
        /// </summary>
        public void ResumeEvents()
        {
            // Without this guard, resuming at 0 would wrap the uint to 4294967295. EventsSuspended
            // would then report true until billions more resumes.
            if (this._iEventsSuspendedCnt > 0)
            {
                this._iEventsSuspendedCnt--;
            }
        }

        /// <summary>
        /// Raises LayerChanged with type LA_THEME rather than the ThemeLayerBinsChanged event.
        /// LayerChanged handlers must inspect the type to see theme bin changes.
        /// </summary>
        public void OnThemeLayerBinsChanged(long MapWindowID, int LayerID)
        {
            LayerEventHandler layerChanged = this.LayerChanged;
            LayerEventArgs e = new LayerEventArgs(MapWindowID, LayerID, LayerEventTypes.LA_THEME, false);
            if (layerChanged != null)
            {
                layerChanged(this, e);
            }
        }

        /// <summary>
        /// The args carry only the window ID passed in by the caller.
        /// </summary>
        public void OnWindowCloneComplete(long WindowID)
        {
            WindowEventHandler windowCloneComplete = this.WindowCloneComplete;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (windowCloneComplete != null)
            {
                windowCloneComplete(this, e);
            }
        }

        public void OnWindowTitleChanged(long WindowID)
        {
            WindowEventHandler windowTitleChanged = this.WindowTitleChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (windowTitleChanged != null)
            {
                windowTitleChanged(this, e);
            }
        }

        public void OnWindowVisibilityChanged(long WindowID)
        {
            WindowEventHandler windowVisibilityChanged = this.WindowVisibilityChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (windowVisibilityChanged != null)
            {
                windowVisibilityChanged(this, e);
            }
        }

        public void OnWorkspaceOpenComplete()
        {
            EventHandler workspaceOpenComplete = this.WorkspaceOpenComplete;
            EventArgs e = new EventArgs();
            if (workspaceOpenComplete != null)
            {
                workspaceOpenComplete(this, e);
            }
        }

        /// <summary>
        /// Raises TempColumnAddedToTable with plain TableEventArgs. No handle lookup is made, so
        /// the name is passed on even when it does not resolve.
        /// </summary>
        public void OnTemporaryColumnAdded(string tableName)
        {
            TableEventHandler tempColumnAddedToTable = this.TempColumnAddedToTable;
            TableEventArgs e = new TableEventArgs(tableName);
            if (tempColumnAddedToTable != null)
            {
                tempColumnAddedToTable(this, e);
            }
        }

        public void OnZoomChanged(long WindowID)
        {
            WindowEventHandler zoomChanged = this.ZoomChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (zoomChanged != null)
            {
                zoomChanged(this, e);
            }
        }

        /// <summary>
        /// Increments the depth with no upper limit. After three calls EventsSuspended stays true
        /// until ResumeEvents has been called three times.
        /// </summary>
        public void SuspendEvents()
        {
            this._iEventsSuspendedCnt++;
        }

        /// <summary>
        /// The window ID goes into ordinary WindowEventArgs, the same shape used for map window
        /// events.
        /// </summary>
        public void OnLayoutDesignerTextStyleChanged(long windowId)
        {
            WindowEventHandler layoutDesignerTextStyleChanged = this.LayoutDesignerTextStyleChanged;
            WindowEventArgs e = new WindowEventArgs(windowId);
            if (layoutDesignerTextStyleChanged != null)
            {
                layoutDesignerTextStyleChanged(this, e);
            }
        }

        /// <summary>
        /// Reports a new frame through LayoutFrameChanged with type Add, carrying the layout, frame
        /// index, page index and unique frame ID.
        /// </summary>
        public void OnLayoutFrameAdded(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Add);
            if (layoutFrameChanged != null)
            {
                layoutFrameChanged(this, e);
            }
        }

        /// <summary>
        /// Same event and arguments as OnLayoutFrameAdded, but with type Remove.
        /// </summary>
        public void OnLayoutFrameRemoved(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Remove);
            if (layoutFrameChanged != null)
            {
                layoutFrameChanged(this, e);
            }
        }

        /// <summary>
        /// Uses type Generic. OnLayoutFrameContentRemove uses the separate type Change, so handlers
        /// filtering on one will miss the other.
        /// </summary>
        public void OnLayoutFrameChanged(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Generic);
            if (layoutFrameChanged != null)
            {
                layoutFrameChanged(this, e);
            }
        }

        /// <summary>
        /// Activation is reported through LayoutFrameChanged with type Activate, not through the
        /// LayoutFrameActivation event.
        /// </summary>
        public void OnLayoutFrameActivated(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Activate);
            if (layoutFrameChanged != null)
            {
                layoutFrameChanged(this, e);
            }
        }

        /// <summary>
        /// Deactivation also goes through LayoutFrameChanged, with type Deactivate.
        /// </summary>
        public void OnLayoutFrameDeactivated(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Deactivate);
            if (layoutFrameChanged != null)
            {
                layoutFrameChanged(this, e);
            }
        }

        /// <summary>
        /// Raises its own LayoutTextFrameFontChanged event, tagged FontChanged in the args.
        /// </summary>
        public void OnLayoutTextFrameFontChanged(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutTextFrameFontChanged = this.LayoutTextFrameFontChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.FontChanged);
            if (layoutTextFrameFontChanged != null)
            {
                layoutTextFrameFontChanged(this, e);
            }
        }

        /// <summary>
        /// Raises LayoutSymbolFramePropertiesChanged with type SymbolProperties.
        /// </summary>
        public void OnLayoutSymbolFramePropertiesChanged(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutSymbolFramePropertiesChanged = this.LayoutSymbolFramePropertiesChanged;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.SymbolProperties);
            if (layoutSymbolFramePropertiesChanged != null)
            {
                layoutSymbolFramePropertiesChanged(this, e);
            }
        }

        /// <summary>
        /// The layout ID is wrapped in WindowEventArgs, so handlers read it as a window ID.
        /// </summary>
        public void OnLayoutSelectionChanged(long layoutId)
        {
            WindowEventHandler layoutSelectionChanged = this.LayoutSelectionChanged;
            WindowEventArgs e = new WindowEventArgs(layoutId);
            if (layoutSelectionChanged != null)
            {
                layoutSelectionChanged(this, e);
            }
        }

        /// <summary>
        /// This event and the mouse and key raisers below each have a dedicated event. Each still
        /// tags the args with its own LayoutFrameEventType.
        /// </summary>
        public void OnLayoutFrameResized(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameResized = this.LayoutFrameResized;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Resized);
            if (layoutFrameResized != null)
            {
                layoutFrameResized(this, e);
            }
        }

        /// <summary>
        /// The first parameter, layoutIdm, is forwarded as the layout ID of the args.
        /// </summary>
        public void OnLayoutFrameMoved(long layoutIdm, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameMoved = this.LayoutFrameMoved;
            FrameEventArgs e = new FrameEventArgs(layoutIdm, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Move);
            if (layoutFrameMoved != null)
            {
                layoutFrameMoved(this, e);
            }
        }

        public void OnLayoutFrameMouseUp(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameMouseUp = this.LayoutFrameMouseUp;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.MouseUp);
            if (layoutFrameMouseUp != null)
            {
                layoutFrameMouseUp(this, e);
            }
        }

        public void OnLayoutFrameMouseDown(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameMouseDown = this.LayoutFrameMouseDown;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.MouseDown);
            if (layoutFrameMouseDown != null)
            {
                layoutFrameMouseDown(this, e);
            }
        }

        public void OnLayoutFrameKeyUp(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameKeyUp = this.LayoutFrameKeyUp;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.KeyUp);
            if (layoutFrameKeyUp != null)
            {
                layoutFrameKeyUp(this, e);
            }
        }

        public void OnLayoutFrameKeyDown(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameKeyDown = this.LayoutFrameKeyDown;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.KeyDown);
            if (layoutFrameKeyDown != null)
            {
                layoutFrameKeyDown(this, e);
            }
        }

        public void OnLayoutFrameMouseDoubleClicked(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId)
        {
            FrameEventHandler layoutFrameMouseDoubleClicked = this.LayoutFrameMouseDoubleClicked;
            FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.MouseDoubleClick);
            if (layoutFrameMouseDoubleClicked != null)
            {
                layoutFrameMouseDoubleClicked(this, e);
            }
        }

        /// <summary>
        /// bRemoved selects the type. When it is true the event is AfterContentRemove; when it is
        /// false it is Change. Both cases raise LayoutFrameChanged, not LayoutFrameContentRemoved.
        /// </summary>
        public void OnLayoutFrameContentRemove(long layoutId, int frameIndex, int layoutPageIndex, string uniqueFrameId, [MarshalAs(UnmanagedType.U1)] bool bRemoved)
        {
            if (bRemoved)
            {
                FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
                FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.AfterContentRemove);
                if (layoutFrameChanged != null)
                {
                    layoutFrameChanged(this, e);
                }
            }
            else
            {
                FrameEventHandler layoutFrameChanged = this.LayoutFrameChanged;
                FrameEventArgs e = new FrameEventArgs(layoutId, frameIndex, layoutPageIndex, uniqueFrameId, LayoutFrameEventType.Change);
                if (layoutFrameChanged != null)
                {
                    layoutFrameChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Scale is passed through as given, with no range check.
        /// </summary>
        public void OnLayoutZoomChanged(long layoutId, double scale)
        {
            LayoutEventHandler layoutZoomChanged = this.LayoutZoomChanged;
            LayoutEventArgs e = new LayoutEventArgs(layoutId, scale);
            if (layoutZoomChanged != null)
            {
                layoutZoomChanged(this, e);
            }
        }

        /// <summary>
        /// nWhatChanged is copied into the args without interpretation. Handlers decode it
        /// themselves.
        /// </summary>
        public void OnMapTimeSettingsChanged(long WindowID, int nWhatChanged)
        {
            MapTimeSettingsChangedEventHandler mapTimeSettingsChanged = this.MapTimeSettingsChanged;
            MapTimeSettingsChangedEventArgs e = new MapTimeSettingsChangedEventArgs(WindowID, nWhatChanged);
            if (mapTimeSettingsChanged != null)
            {
                mapTimeSettingsChanged(this, e);
            }
        }

        public void OnMapperScaleChanged(long WindowID)
        {
            WindowEventHandler mapperScaleChanged = this.MapperScaleChanged;
            WindowEventArgs e = new WindowEventArgs(WindowID);
            if (mapperScaleChanged != null)
            {
                mapperScaleChanged(this, e);
            }
        }

        /// <summary>
        /// Wraps the preference type value in args without checking it.
        /// </summary>
        public void OnManagedSessionPreferencesChanged(eManagedPreferenceType prefType)
        {
            ManagedSessionPreferenceEventHandler managedSessionPreferenceChanged = this.ManagedSessionPreferenceChanged;
            ManagedSessionPreferencesChangedEventArgs e = new ManagedSessionPreferencesChangedEventArgs(prefType);
            if (managedSessionPreferenceChanged != null)
            {
                managedSessionPreferenceChanged(this, e);
            }
        }

        /// <summary>
        /// Builds the args for TableOpened and TableClosed, or returns null to mean that no event
        /// should be raised. The name "Selection" in any letter case maps to the selection table
        /// handle with a false flag, and the filter check is skipped. Any other name is looked up
        /// as an alias. The flag is then true only when filter_RaiseExternalEvents returns non-zero
        /// for that handle. For example, "selection" gives args with false, while an alias whose
        /// lookup returns 0 gives null.
        /// </summary>
        private TableExternalEventArgs GetTableExternalEventArgs(string tableName)
        {
            // A null name falls straight through to the null return, so the raising methods skip
            // the event.
            if (tableName != null)
            {
                // string.Compare with ignoreCase true compares using the current culture.
                // "SELECTION" and "selection" both match.
                bool isSelection = string.Compare(tableName, "Selection", true) == 0;
                ulong hTable = isSelection ? InteropUtility.GetSelectionTable() : InteropUtility.TableAliasToHandle(tableName);
                // A zero handle means the lookup found nothing, and the method returns null
                // instead of raising with an unresolved table.
                if (hTable != 0L)
                {
                    return new TableExternalEventArgs(tableName, !isSelection ? (global::Module1.filter_RaiseExternalEvents(hTable) != 0) : false);
                }
            }
            // The callers treat null as the signal to raise nothing.
            return null;
        }

        /// <summary>
        /// True while at least one SuspendEvents call has not yet been matched by a ResumeEvents
        /// call.
        /// </summary>
        public bool EventsSuspended
        {
            // Marshals the result as a one-byte bool, matching the U1 bool parameters used by the
            // raisers.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this._iEventsSuspendedCnt > 0);
            }
        }
    }
}
