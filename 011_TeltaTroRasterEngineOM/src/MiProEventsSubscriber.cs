namespace TeltaTro.RasterEngine.OM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using TeltaTro.RasterEngine.UI.Preferences;
    using TeltaTro.RasterEngine.UI.Resources;
    using TeltaTro.Types;

    /// <summary>
    /// The class is almost similar to M2k class TeltaTro.RasterUI.EventsSubscriber
    /// </summary>
    public class MiProEventsSubscriber
    {
        /// <summary>
        /// Based on this flag Layer removed handling will be done in Window Changed event regensitus
        /// Layer removed event generated for previous window before FrontWindow Changed.
        /// </summary>
        private bool _isPrevEventLayerSelection;

        #region Public Method

        /// <summary>
        /// Subscribes all the miapp events
        /// </summary>
        public void Subscribe()
        {
            // Each handler added here has a matching removal in UnSubscribe, so a handler added
            // here must also be removed there or it stays attached to the application events.
            MiApplication.MiAppEvents.FrontWindowChanged += this.MiAppEvents_FrontWindowChanged;
            MiApplication.MiAppEvents.WindowActivated += this.MiAppEvents_WindowActivated;
            MiApplication.MiAppEvents.WindowClosed += this.MiAppEvents_WindowClosed;
            MiApplication.MiAppEvents.WindowChanged += this.MiAppEvents_WindowChanged;
            MiApplication.MiAppEvents.TableOpened += this.MiAppEvents_TableOpened;
            MiApplication.MiAppEvents.TableClosed += this.MiAppEvents_TableClosed;
            MiApplication.MiAppEvents.CloseAllExecuted += this.MiAppEvents_CloseAllExecuted;
            MiApplication.MiAppEvents.TableRenamed += this.MiAppEvents_TableRenamed;
            MiApplication.MiAppEvents.LayerSelectionChanged += this.MiAppEvents_LayerSelectionChanged;
            MiApplication.MiAppEvents.LayerUpdated += this.MiAppEvents_LayerUpdated;
            MiApplication.MiAppEvents.SelectionChanged += this.MiAppEvents_SelectionChanged;
            MiApplication.MiAppEvents.WorkspacesOpened += this.MiAppEvents_WorkspacesOpened;
            MiApplication.MiAppEvents.HelpExecuted += this.MiAppEvents_HelpExecuted;
            MiApplication.MiAppEvents.KeyPressed += this.MiAppEvents_KeyPressed;
        }

        /// <summary>
        /// Unsubscribes all the miapp events
        /// </summary>
        public void UnSubscribe()
        {
            // The removal order differs from Subscribe for the table events, which is harmless
            // because each delegate is removed by identity, not by position.
            MiApplication.MiAppEvents.FrontWindowChanged -= this.MiAppEvents_FrontWindowChanged;
            MiApplication.MiAppEvents.WindowActivated -= this.MiAppEvents_WindowActivated;
            MiApplication.MiAppEvents.WindowClosed -= this.MiAppEvents_WindowClosed;
            MiApplication.MiAppEvents.WindowChanged -= this.MiAppEvents_WindowChanged;
            MiApplication.MiAppEvents.TableClosed -= this.MiAppEvents_TableClosed;
            MiApplication.MiAppEvents.TableOpened -= this.MiAppEvents_TableOpened;
            MiApplication.MiAppEvents.CloseAllExecuted -= this.MiAppEvents_CloseAllExecuted;
            MiApplication.MiAppEvents.TableRenamed -= this.MiAppEvents_TableRenamed;
            MiApplication.MiAppEvents.LayerSelectionChanged -= this.MiAppEvents_LayerSelectionChanged;
            MiApplication.MiAppEvents.LayerUpdated -= this.MiAppEvents_LayerUpdated;
            MiApplication.MiAppEvents.SelectionChanged -= this.MiAppEvents_SelectionChanged;
            MiApplication.MiAppEvents.WorkspacesOpened -= this.MiAppEvents_WorkspacesOpened;
            MiApplication.MiAppEvents.HelpExecuted -= this.MiAppEvents_HelpExecuted;
            MiApplication.MiAppEvents.KeyPressed -= this.MiAppEvents_KeyPressed;
        }

        #endregion Public Method

        #region Window and Layer Event

        /// <summary>
        /// Handles Front mapper window change in M2K
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">IWindowInfo</param>
        private void MiAppEvents_FrontWindowChanged(object sender, IWindowInfo e)
        {
            // A null front window means nothing is in front, so neither the window list nor the
            // active window is touched.
            if (e == null)
            {
                return;
            }

            this.PrintWindowInfo(e);

            MapperUtility mapperUtility = new MapperUtility();

            // Only mapper document windows that are not yet tracked are added, so a repeat event
            // for the same window does not create a duplicate entry.
            if (e.IsDocumentWindow && (e.WindowType == WindowType.Mapper)
                && mapperUtility.IsMiWindowExist(e.WindowId) == false)
            {
                mapperUtility.AddMapperWindow(e);
            }

            // This runs for every front window, not only mappers, so the active window always
            // follows whatever window the application reports in front.
            mapperUtility.SetActiveMapperWindow(e.WindowId);

            // A front window change ends any pending layer selection sequence, so a later
            // WindowChanged will not treat it as a layer addition.
            this._isPrevEventLayerSelection = false;
        }

        /// <summary>
        /// Handles Window Chagned Event in M2K
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">IWindowInfo</param>
        private void MiAppEvents_WindowChanged(object sender, IWindowInfo e)
        {
            this.PrintWindowInfo(e);

            MapperUtility mapperUtility = new MapperUtility();
            // The layer list is refreshed only when a layer selection event came just before this
            // one, because the application sends no front window change in that case.
            if (e.IsDocumentWindow && e.WindowType == WindowType.Mapper && this._isPrevEventLayerSelection)
            {
                mapperUtility.UpdateMapperWindowForLayerAdd(e.WindowId);
            }

            // The flag is cleared after every window change, so one layer selection triggers at
            // most one refresh.
            this._isPrevEventLayerSelection = false;
        }

        /// <summary>
        /// Window active and passive event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">WindowActivatedEventArgs</param>
        private void MiAppEvents_WindowActivated(object sender, WindowActivatedEventArgs e)
        {
            this.PrintWindowInfo(e.ActivatedWinInfo);

            // Any activation breaks the selection-then-change sequence, so the pending flag is
            // dropped.
            this._isPrevEventLayerSelection = false;

            // Only the window that lost focus is marked inactive here, and windows this add-in
            // does not track are ignored.
            if (e.DeactivatedWinInfo != null)
            {
                var interestedMiWindow = MiProAddInBase.AddInWindowInfoList.FirstOrDefault(v => v.WindowId == e.DeactivatedWinInfo.WindowId);
                if (interestedMiWindow != null)
                {
                    interestedMiWindow.IsActive = false;
                }
            }
        }

        /// <summary>
        /// Handles Map Window Closed Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">IWindowInfo</param>
        private void MiAppEvents_WindowClosed(object sender, IWindowInfo e)
        {
            MapperUtility mapperUtility = new MapperUtility();
            // Removal is limited to tracked mapper document windows, so closing other windows
            // leaves the list unchanged.
            if (e.IsDocumentWindow && (e.WindowType == WindowType.Mapper)
                && mapperUtility.IsMiWindowExist(e.WindowId))
            {
                mapperUtility.RemoveMapperWindow(e.WindowId);
            }
        }

        #endregion Window and Layer Event

        #region Table Event

        /// <summary>
        /// Handler of Table Opened Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TableEventArgs</param>
        private void MiAppEvents_TableOpened(object sender, TableEventArgs e)
        {
            TableUtility tableUtility = new TableUtility();
            tableUtility.AddNewTable(e.TableAlias);
        }

        /// <summary>
        /// Handler of Table Closed Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TableEventArgs</param>
        private void MiAppEvents_TableClosed(object sender, TableEventArgs e)
        {
            TableUtility tableUtility = new TableUtility();
            tableUtility.RemoveTable(e.TableAlias);
        }

        /// <summary>
        /// Handler of CloseAllExecuted Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void MiAppEvents_CloseAllExecuted(object sender, EventArgs e)
        {
            // Close All is handled as one event that empties the whole table list instead of a
            // close event per table.
            MiUtility.Instance.ClearTableList();
        }

        /// <summary>
        /// Handler of Table Name renamed Event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TableRenameEventArgs</param>
        private void MiAppEvents_TableRenamed(object sender, TableRenameEventArgs e)
        {
            TableUtility tableUtility = new TableUtility();
            tableUtility.ReNameTable(e);
        }

        #endregion Table Event

        /// <summary>
        /// Layer to be updated
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">LayerEventArgs</param>
        private void MiAppEvents_LayerUpdated(object sender, LayerEventArgs e)
        {
            // Update only when the window is already added to UI
            // New window opened, add it to the list
            MapperUtility mapperUtility = new MapperUtility();

            // Added and Changed layer events both rebuild the window's layer list the same way.
            if (e.EventType == LayerEventTypes.Added)
            {
                mapperUtility.UpdateMapperWindowForLayerAdd(e.WindowInfo.WindowId);
            }

            if (e.EventType == LayerEventTypes.Changed)
            {
                mapperUtility.UpdateMapperWindowForLayerAdd(e.WindowInfo.WindowId);
            }

            // The removed layer number is passed with one added, so the remove call gets a number
            // one higher than the event reports, for example 3 for event layer 2.
            if (e.EventType == LayerEventTypes.Removed)
            {
                // Remove from the list
                mapperUtility.UpdateMapperWindowForLayerRemove(e.WindowInfo.WindowId, e.LayerNumber + 1);
            }
        }

        /// <summary>
        /// Window Layers associated to M2k mapper window changed
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">LayerSelectionEventArgs</param>
        private void MiAppEvents_LayerSelectionChanged(object sender, LayerSelectionEventArgs e)
        {
            // From event, front window change has not been received and hence this event would cause the layer addition
            // to the list. Hence this flag is being set to true. In window change event, if this event occurred,
            // layer will be added. M2k limitation.
            this._isPrevEventLayerSelection = true;

            // Selected items arrive as window and layer pairs and are grouped by window, so pairs
            // (5,1), (5,2), (7,1) become 5 with [1,2] and 7 with [1].
            IList<Tuple<int, List<int>>> layers = new List<Tuple<int, List<int>>>();
            if (e != null && e.Items != null)
            {
                foreach (var item in e.Items)
                {
                    Tuple<int, List<int>> interestedEntry = layers.FirstOrDefault(v => v.Item1 == item.Key);
                    if (interestedEntry != null)
                    {
                        interestedEntry.Item2.Add(item.Value);
                    }
                    else
                    {
                        List<int> addedLayers = new List<int>() { item.Value };
                        layers.Add(new Tuple<int, List<int>>(item.Key, addedLayers));
                    }
                }

                // The stored selection is replaced as a whole, so layers from an earlier selection
                // do not remain.
                MiUtility.Instance.SelectedLayers = layers;

                this.PrintLayers(e);
            }
        }

        /// <summary>
        /// Window Contents (Selection) changed event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void MiAppEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler currently does nothing beyond the check, whatever the flag's value.
            if (MiProAddInBase.PassiveSelectionEventHandlingEnabled == false)
            {
                return;
            }
        }

        /// <summary>
        /// Handler of Key Press event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Key Event Args</param>
        private void MiAppEvents_KeyPressed(object sender, KeyBoardEventArgs e)
        {
            try
            {
                if (e.Window == null)
                {
                    return;
                }

                // Keys are only taken over for windows this add-in tracks, so shortcuts in other
                // windows keep their default behaviour.
                if (!MiProAddInBase.AddInWindowInfoList.Any(miWindow => e.Window.WindowId == miWindow.WindowId))
                {
                    return;
                }

                // NOTE: e.Handled = true due to undefined some keys such as Tab, Shift, Shift-Tab, cut, copy paste etc. inside of some WindowEx
                // (EcwUiDataView's DataGrid). Need to handle them outside, 

                // Get the element with keyboard focus.
                IInputElement focusedControl = Keyboard.FocusedElement;
                // With no focused element there is nothing to send the key to, so the event stays
                // unhandled and goes to the application.
                if (focusedControl == null)
                {
                    // Some keys has undefined behavior.
                    var key = e.Key;

                    return;
                }

                // Note: need to mark as handled since keys raised an event is same as keys on keyboard.
                e.Handled = true;
                #region On Demand Basis
                // For the rest of the M2k Shortcuts handling is not done. Need to turn back default M2k when this window active
                if (e.Key == Key.X && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    ApplicationCommands.Cut.Execute(null, focusedControl);
                }
                else if (e.Key == Key.C && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    ApplicationCommands.Copy.Execute(null, focusedControl);
                }
                else if (e.Key == Key.V && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    ApplicationCommands.Paste.Execute(null, focusedControl);
                }
                else if (e.Key == Key.U && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    ApplicationCommands.Undo.Execute(null, focusedControl);
                }
                else if (e.Key == Key.R && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    ApplicationCommands.Redo.Execute(null, focusedControl);
                }
                else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down ||
                        e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Home)
                {
                    // Do not pass the keys to M2k. Need to handle all keys on UI control. However for now only above listed keys.
                    Visual v = focusedControl as Visual;
                    if (v != null)
                    {
                        // A focused element that is not attached to a presentation source cannot
                        // receive a routed key event, so nothing is raised.
                        var source = PresentationSource.FromVisual(v);
                        if (source != null)
                        {
                            var preview = new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, e.Key)
                            {
                                RoutedEvent = Keyboard.PreviewKeyDownEvent
                            };

                            focusedControl.RaiseEvent(preview);

                            if (!preview.Handled)
                            {
                                var down = new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, e.Key)
                                {
                                    RoutedEvent = Keyboard.KeyDownEvent
                                };

                                focusedControl.RaiseEvent(down);
                            }
                        }
                    }
                }
                else if (e.Key == Key.Tab)
                {
                    // Only the left Shift key is checked, so Shift+Tab with the right Shift key
                    // moves focus forward.
                    TraversalRequest request = new TraversalRequest(Keyboard.IsKeyDown(Key.LeftShift) ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next);

                    // FocusNavigationDirection.Next raise an event to move next control.
                    UIElement c = Keyboard.FocusedElement as UIElement;
                    if (c != null)
                    {
                        c.MoveFocus(request);
                    }
                }
                else
                {
                    e.Handled = false;
                }
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handler of Help Event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">String Event Args</param>
        private void MiAppEvents_HelpExecuted(object sender, ITeltaTroControl e)
        {
            if (e == null)
            {
                return;
            }

            // Only help identifiers given as a string and topic number pair are handled, and any
            // other kind is ignored.
            Tuple<string, int> helpContext = e.ContextHelpIdentifier as Tuple<string, int>;

            if (helpContext == null)
            {
                return;
            }

            // Only the "RasterHelp" context is forwarded, and its number becomes the help topic
            // id.
            if (helpContext.Item1.Equals("RasterHelp"))
            {
                MiUtility.OnHelpExecuted(new HelpEventArgs { HelpTopicId = helpContext.Item2 });
            }
        }

        /// <summary>
        /// Handler workspace open Event.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">WorkSpaceEventArgs</param>
        private void MiAppEvents_WorkspacesOpened(object sender, WorkSpaceEventArgs e)
        {
            // Opening a workspace raises no table or window events, so tables, mapper windows and
            // their layers are all rescanned here.
            TableUtility tableUtility = new TableUtility();
            tableUtility.FindAndAddAllTables();

            MapperUtility mapperUtility = new MapperUtility();
            mapperUtility.FindAlreadyOpenedWindows();

            // Window layers are filled after the windows are found, because the loop reads the
            // refreshed window list.
            foreach (MiWindow window in MiUtility.Instance.WindowList)
            {
                window.AssociatedLayers = mapperUtility.GetAllLayersInMapperWindow(window.WindowId);
            }
        }

        /// <summary>
        /// Prints the window name and type.
        /// </summary>
        /// <param name="windowInfo">IWindowInfo</param>
        private void PrintWindowInfo(IWindowInfo windowInfo)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        private void PrintLayers(LayerSelectionEventArgs e)
        {
            try
            {
                if (e == null || e.Items == null)
                {
                    return;
                }

                foreach (var item in e.Items)
                {
                }

                if (MiUtility.Instance.SelectedLayers != null)
                {
                    foreach (var item in MiUtility.Instance.SelectedLayers)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
