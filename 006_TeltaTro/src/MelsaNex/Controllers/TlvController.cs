/*
 * Connects a table-list view (ITlvView) to the host application. The constructor fills the view's
 * table-type labels, restores its sort and grouping preferences and loads its table collection. It
 * also hooks WM_SIZE on the HwndSource, subscribes to EventBroker events and applies the current
 * library-service mode. Broker handlers then refresh m_TlvViewInfo.TableCollection or patch single
 * entries in it. A command id, whether from the context menu or a broadcast CommandExecuted, is
 * first checked against the selection by TlvModelOps.CanExecuteTableListCommand. It is then
 * dispatched in Execute to Tlv_* handlers, most of which build MapBasic commands for the selected
 * tables and run them. Suspend and Unsuspend detach and reattach the event subscriptions.
 */
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Preferences;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class TlvController : ITlvController
    {
        /// <summary>
        /// Pack URIs of the icons used for each table type and dominant object type. The 2D set
        /// comes from the miui assembly and the 3D set from TeltaTro.StyleResources.
        /// </summary>
        private static string areaObject = "pack://application:,,,/miui;component/Images/style_region-16.png";
        private static string lineObject = "pack://application:,,,/miui;component/Images/style_line-16.png";
        private static string pointObject = "pack://application:,,,/miui;component/Images/style_point-16.png";
        private static string miscObject = "pack://application:,,,/miui;component/Images/style_mixed-16.png";
        private static string rasterObject = "pack://application:,,,/miui;component/images/layer_raster-16.PNG";
        private static string gridObject = "pack://application:,,,/miui;component/Images/style_grid-16.png";
        private static string tableObject = "pack://application:,,,/miui;component/images/table-grey.png";
        private static string areaObject3D = "pack://application:,,,/TeltaTro.StyleResources;component/Images/3D/region-16-3d.png";
        private static string lineObject3D = "pack://application:,,,/TeltaTro.StyleResources;component/Images/3D/line-16-3d.png";
        private static string pointObject3D = "pack://application:,,,/TeltaTro.StyleResources;component/Images/3D/point-16-3d.png";
        private static string miscObject3D = "pack://application:,,,/TeltaTro.StyleResources;component/Images/3D/mixed-16-3d.png";
        private static string rasterObject3D = "pack://application:,,,/TeltaTro.StyleResources;component/Images/3D/raster-16-3d.png";
        /// <summary>
        /// Host window id for this controller. EventBroker_CommandExecuted compares it with the
        /// active WPF window, and DialogControllers.TlvController uses it to check whether the
        /// window is shown.
        /// </summary>
        private long _win;
        /// <summary>
        /// Localized name of the Selection table, read once in the constructor. Browse, close,
        /// create-points and update-column compare item names against it to detect the Selection
        /// table.
        /// </summary>
        private string m_strSelection;
        private HwndSource _hwndSource = null;
        private ITlvView _TlvView = null;
        private TlvViewInfo m_TlvViewInfo = null;
        /// <summary>
        /// Selection-tracking state, cleared by ResetSelectionVariables. The cleared values are
        /// false, handle 0 and index -1.
        /// </summary>
        private bool m_SelectionSet = false;
        private ulong ul_SelTableHandle = 0;
        private int m_SelTableIndex;
        private EventBroker _eventBroker = null;

        /// <summary>
        /// The view is fully configured before the first UpdateTlvViewInfo: type labels,
        /// back-reference to this controller, sort type and grouping. Subscriptions are added
        /// afterwards, and the library state is applied last.
        /// </summary>
        public TlvController(EventBroker eventBroker, HwndSource hwndSource, ITlvView tlvView)
        {
            _eventBroker = eventBroker;
            _hwndSource = hwndSource;
            m_strSelection = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(TeltaTro.MelsaNex.AboutWrapper.CTRLR_SELECTION);
            _TlvView = tlvView;
            m_TlvViewInfo = tlvView.ViewInfo;

            FillTlvWithTableTypes();
            _TlvView.TlvController = this;

            _TlvView.SortingType = (enSortingType)ProPrefs.TableControl.SortingType;
            _TlvView.IsGroupByTypeChecked = ProPrefs.TableControl.IsGrouped;

            // Get the initial tables that might be open and populate the TreeView
            UpdateTlvViewInfo();
            // A null HwndSource is accepted. In that case no hook is added, so
            // HwndSourceHookHandler, which reads _hwndSource.Handle, is never called.
            if (null != _hwndSource)
            {
                _hwndSource.AddHook(new HwndSourceHook(HwndSourceHookHandler));
            }

            //subscribe to events so that we can update the treeview when appropriate
            SubscribeEvents();

            // Pushes the current mode through the same handler that later LibraryServiceChanged
            // events use, so the view's IsLibraryServiceEnabled starts in step with the service.
            eLibServiceMode mode = Module1.GetLibraryServiceInteractionMode();
            LibraryServiceChanged(this, new LibraryServiceEventArgs(mode));
        }

        public HwndSource TlvHwndSource
        {
            get
            {
                return _hwndSource;
            }
        }

        public virtual ITlvView TlvView
        {
            get
            {
                return _TlvView;
            }
        }

        #region Right Click menu handlers
        /// <summary>
        /// Does nothing on an empty selection. Otherwise it first sets the menu item states from
        /// the selection and its type, then shows the context menu with id 37.
        /// </summary>
        public virtual void ShowContextMenus(Point clickPoint)
        {
            List<TlvTableDefinition> items = _TlvView.SelectionCollection;

            if (items.Count > 0)
            {
                TlvModelOps.SetContextMenuState(items, _TlvView.SelectionType);
                InteropUtility.DisplayContextMenu(37);
            }
        }

        /// <summary>
        /// Refreshes menu item states without showing the menu. It is skipped when no view is
        /// attached.
        /// </summary>
        public virtual void EnableMenuItems()
        {
            ITlvView view = _TlvView;
            if (view != null)
            {
                TlvModelOps.SetContextMenuState(_TlvView.SelectionCollection, view.SelectionType);
            }
        }

        public virtual void ShowHelp()
        {
            TeltaTro.MelsaNex.Interop.InteropUtility.OpenHelpContext(10023);
        }
        #endregion

        public virtual void GetDpiScaleFactors(System.Windows.Media.Visual visual, ref double horizontalFactor, ref double verticalFactor)
        {
            TeltaTro.MelsaNex.Interop.InteropUtility.GetDPIScaleFactors(visual, ref horizontalFactor, ref verticalFactor);
        }

        /// <summary>
        /// Returns false when the command is not allowed for the current selection or when Execute
        /// has no case for the id. The U1 marshalling hands native callers a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ExecuteTableListCommand(TableListCommandId id)
        {
            bool bHandled = false;
            if (TeltaTro.MelsaNex.Interop.TlvModelOps.CanExecuteTableListCommand(_TlvView.SelectionCollection, _TlvView.SelectionType, (int)id))
            {
                bHandled = Execute((int)id);
            }
            return bHandled;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool DraggedFromTlvControl()
        {
            return _TlvView.DraggedFromTlvControl();
        }

        public virtual void SaveSortPreference()
        {
            ProPrefs.TableControl.SortingType = (int)(_TlvView.SortingType);
        }

        public virtual void SaveGroupPreference()
        {
            ProPrefs.TableControl.IsGrouped = _TlvView.IsGroupByTypeChecked;
        }

        /// <summary>
        /// Counts only when the selection type is Table. Any other type, or any exception while
        /// reading the view, yields 0.
        /// </summary>
        public virtual int SelectionCount
        {
            get
            {
                int count = 0;

                try
                {
                    if (_TlvView.SelectionType == enSelectionType.Table)
                    {
                        count = _TlvView.SelectionCollection.Count;
                    }
                }
                catch (Exception)
                {
                }
                return count;
            }
        }

        /// <summary>
        /// Takes a 1-based index: index 1 returns the first selected item's name. Index 0, an index
        /// past the end, a non-table selection or an exception all return null.
        /// </summary>
        public string SelectionName(int index)
        {
            index = index - 1;  //modify index since Tlv is not consistent with other a zero based selection

            try
            {
                if (_TlvView.SelectionType == enSelectionType.Table && index >= 0 && index < (_TlvView.SelectionCollection).Count)
                {
                    return _TlvView.SelectionCollection[index].Name;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Always detaches from broker events. The table collection is cleared only when neither
        /// DialogControllers slot holds a table-list controller.
        /// </summary>
        public void Suspend()
        {
            UnSubscribeEvents();
            if (DialogControllers.TableListController == null && DialogControllers.WorkspaceExploreTlvController == null)
                Reset();

            System.GC.Collect();
            System.GC.Collect();
        }


        /// <summary>
        /// Reattaches events and rebuilds the collection. The library flag is then cleared and set
        /// true only when the service is enabled and the mode is ConnectAndBrowse, the same rule
        /// LibraryServiceChanged applies.
        /// </summary>
        public void Unsuspend()
        {
            SubscribeEvents();
            UpdateTlvViewInfo();
            if (_TlvView != null)
            {
                _TlvView.IsLibraryServiceEnabled = false;
                if (Module1.IsLibraryServiceEnabled() != 0 && Module1.GetLibraryServiceInteractionMode() == eLibServiceMode.eLibServiceConnectAndBrowse)
                {
                    _TlvView.IsLibraryServiceEnabled = true;
                }
            }
        }

        private void Tlv_AddToLibrary()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;

            Tlv_AddToLibrary(selectedTableDefinitions);
        }

        /// <summary>
        /// Set by the code that owns the hosting window. It is read only for comparisons with
        /// window ids, never for drawing.
        /// </summary>
        public long Win
        {
            get
            {
                return _win;
            }
            set
            {
                _win = value;
            }
        }


        /// <summary>
        /// Does nothing for a null or empty list, or when no LibraryServiceController is
        /// registered. If the service is disabled, the user gets a message instead of an add.
        /// </summary>
        public void Tlv_AddToLibrary(List<TlvTableDefinition> _TlvTableDefinitionList)
        {
            if (_TlvTableDefinitionList != null && _TlvTableDefinitionList.Count >= 1 && DialogControllers.LibraryServiceController != null)
            {
                if (Module1.IsLibraryServiceEnabled() != 0)
                {
                    DialogControllers.LibraryServiceController.AddToLibrary(_TlvTableDefinitionList);
                }
                else
                {
                    TeltaTro.MelsaNex.Interop.InteropUtility.ShowMessage(TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(TeltaTro.MelsaNex.AboutWrapper.UTIL_LIBSERVICE_DISABLED_MSG_NOTABLE));
                }
            }
        }

        /// <summary>
        /// hList is a native list handle converted into table definitions. If the conversion
        /// reports failure, nothing is added and no message is shown.
        /// </summary>
        public void Tlv_AddToLibrary(ulong hList)
        {
            List<TlvTableDefinition> _TlvTableDefinitionList = new List<TlvTableDefinition>();
            if (TlvModelOps.ConvertToTlvTableDefinitionList(_TlvTableDefinitionList, hList))
            {
                Tlv_AddToLibrary(_TlvTableDefinitionList);
            }
        }

        /// <summary>
        /// The managed TableHandle is cast to a raw pointer for the native modify-structure call.
        /// It must therefore hold a live native table handle.
        /// </summary>
        public virtual unsafe void TableStructure(TlvTableDefinition tableDef)
        {
            TlvModelOps.ModifyTableStructure((void*)tableDef.TableHandle);
        }

        /// <summary>
        /// Returns the number of open map windows, or 0 when the interop layer returns no list.
        /// </summary>
        public virtual int GetNumberOfMappers()
        {
            List<long> mapWindowList = TeltaTro.MelsaNex.Interop.InteropUtility.GetMapWindowList();

            if (mapWindowList != null)
            {
                return mapWindowList.Count;
            }

            return 0;
        }

        #region Private methods

        /// <summary>
        /// Must be balanced by UnSubscribeEvents. Each call adds another copy of every handler, and
        /// Unsuspend calls this again after Suspend removed them.
        /// </summary>
        private void SubscribeEvents()
        {
            // Get notified when there is a Table/Tab File Open or Closed or Changed or Renamed
            _eventBroker.TableOpened += new TableEventHandler(EventBroker_TableOpened);
            _eventBroker.TableClosed += new TableEventHandler(EventBroker_TableClosed);
            _eventBroker.TableChanged += new TableChangedEventHandler(EventBroker_TableChanged);
            _eventBroker.TableRenamed += new TableRenameEventHandler(EventBroker_TableRenamed);
            _eventBroker.MultipleTablesOpened += new MultipleTablesEventHandler(EventBroker_MultipleTablesOpened);

            _eventBroker.TableTypeChanged += new TableEventHandler(EventBroker_TableTypeChanged);
            _eventBroker.TableInUseChanged += new TableEventHandler(EventBroker_TableInUseChanged);
            _eventBroker.CloseAllExecuted += new MultipleWindowEventHandler(EventBroker_CloseAllExecuted);

            _eventBroker.SelectionChanged += new EventHandler(EventBroker_SelectionChanged);
            _eventBroker.CommandExecuted += new CommandEventHandler(EventBroker_CommandExecuted);

            // The library-service subscription exists only if the controller was registered at the
            // time of this call. A controller registered later is not picked up until the next
            // SubscribeEvents.
            if (DialogControllers.LibraryServiceController != null)
            {
                DialogControllers.LibraryServiceController.LibraryServiceChanged += new LibraryServiceEventHandler(LibraryServiceChanged);
            }
        }

        private void UnSubscribeEvents()
        {
            // Remove Table/Tab File Open/Close/Change Event Handlers
            _eventBroker.TableOpened -= new TableEventHandler(EventBroker_TableOpened);
            _eventBroker.TableClosed -= new TableEventHandler(EventBroker_TableClosed);
            _eventBroker.TableChanged -= new TableChangedEventHandler(EventBroker_TableChanged);
            _eventBroker.TableRenamed -= new TableRenameEventHandler(EventBroker_TableRenamed);
            _eventBroker.MultipleTablesOpened -= new MultipleTablesEventHandler(EventBroker_MultipleTablesOpened);
            _eventBroker.TableTypeChanged -= new TableEventHandler(EventBroker_TableTypeChanged);
            _eventBroker.TableInUseChanged -= new TableEventHandler(EventBroker_TableInUseChanged);
            _eventBroker.CloseAllExecuted -= new MultipleWindowEventHandler(EventBroker_CloseAllExecuted);

            _eventBroker.SelectionChanged -= new EventHandler(EventBroker_SelectionChanged);
            _eventBroker.CommandExecuted -= new CommandEventHandler(EventBroker_CommandExecuted);

            if (DialogControllers.LibraryServiceController != null)
            {
                DialogControllers.LibraryServiceController.LibraryServiceChanged -= new LibraryServiceEventHandler(LibraryServiceChanged);
            }
        }

        /// <summary>
        /// Reacts only to WM_SIZE addressed to this source's own window. Handled is always left
        /// false and zero returned, so every message continues to normal processing.
        /// </summary>
        IntPtr HwndSourceHookHandler(System.IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (hwnd == _hwndSource.Handle)
            {
                switch (msg)
                {
                    case InteropConstants.WM_SIZE:
                        OnHwndSourceSize();
                        break;
                }
            }

            handled = false;
            return IntPtr.Zero;
        }

        private void EventBroker_MultipleTablesOpened(object sender, MultipleTableEventArgs e)
        {
            // Batched opens that set SuspendEvents skip the rebuild.
            if (!e.SuspendEvents)
            {
                UpdateTlvViewInfo();
            }
        }

        private void EventBroker_TableTypeChanged(object sender, TableEventArgs e)
        {
            UpdateTlvViewInfo();
        }

        /// <summary>
        /// Finds the first entry whose Name equals the event's table alias and refreshes only its
        /// IsInUse flag from the native handle. Null event args and unknown aliases change nothing.
        /// </summary>
        private unsafe void EventBroker_TableInUseChanged(object sender, TableEventArgs e)
        {
            if (e != null)
            {
                int i = 0;

                for (i = 0; i < m_TlvViewInfo.TableCollection.Count; i++)
                {
                    if (m_TlvViewInfo.TableCollection[i].Name == e.GetTableAlias())
                    {
                        ulong ulHandle = (ulong)m_TlvViewInfo.TableCollection[i].TableHandle;
                        m_TlvViewInfo.TableCollection[i].IsInUse = TeltaTro.MelsaNex.Interop.InteropUtility.IsInUse(ulHandle);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the changed-property mask contains at least one of the STYLE, TABLE, PATH
        /// or TIMESTAMP bits. For a mask with only other bits set, no entry is touched.
        /// </summary>
        private unsafe void EventBroker_TableChanged(object sender, TablePropertyChangeEventArgs e)
        {
            if ((e != null) && ((e.GetTableProperties() & InteropConstants.S_CHG_STYLE) !=0  || (e.GetTableProperties() & InteropConstants.S_CHG_TABLE) != 0
                || (e.GetTableProperties() & InteropConstants.S_CHG_PATH) !=0 || (e.GetTableProperties() & InteropConstants.S_CHG_TIMESTAMP) != 0))
            {
                int i;

                for (i = 0; i < m_TlvViewInfo.TableCollection.Count; i++)
                {
                    if (m_TlvViewInfo.TableCollection[i].Name == e.GetTableAlias())
                    {
                        ulong ulHandle = (ulong)m_TlvViewInfo.TableCollection[i].TableHandle;
                        // Entries with a zero handle are left as they are. For valid handles the
                        // icon is recomputed for every table type, but the tooltip only for query
                        // tables.
                        if (ulHandle != 0)
                        {
                            enTableType tableType = TeltaTro.MelsaNex.Interop.InteropUtility.GetTableType(ulHandle);
                            if (tableType == enTableType.QUERIES)
                            {
                                string strQueryPath = GetQueryTooltip(ulHandle);
                                m_TlvViewInfo.TableCollection[i].ToolTip = strQueryPath;
                            }
                            m_TlvViewInfo.TableCollection[i].ImageSource = GetImageSource(tableType, TeltaTro.MelsaNex.Interop.InteropUtility.GetTableDominantObjectType(ulHandle), ulHandle);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the collection and selection state before rebuilding, so entries for closed
        /// tables cannot survive. Batches flagged SuspendEvents are ignored.
        /// </summary>
        private void EventBroker_CloseAllExecuted(object sender, MultipleWindowEventArgs e)
        {
            if (!e.SuspendEvents)
            {
                Reset();
                UpdateTlvViewInfo();
            }
        }

        /// <summary>
        /// Both table-list controllers receive each broadcast command. When the active window is
        /// not this one's but is the other controller's, this one returns so only the focused pane
        /// acts. For example, with the explorer window active, the main controller returns here and
        /// the explorer controller, whose Win matches, executes. If neither window is active,
        /// whichever runs first may set Handled, and the other then skips the command.
        /// </summary>
        private void EventBroker_CommandExecuted(object sender, CommandEventArgs e)
        {
            if (!e.Handled)
            {
                long active = Module1.GetWpfActiveWindow();
                if (active != Win)
                {
                    if (this == DialogControllers.TableListController && DialogControllers.WorkspaceExploreTlvController != null)
                    {
                        if (DialogControllers.WorkspaceExploreTlvController.Win == active)
                            return;
                    }
                    else if (this == DialogControllers.WorkspaceExploreTlvController && DialogControllers.TableListController != null)
                    {
                        if (DialogControllers.TableListController.Win == active)
                            return;
                    }
                }
                e.Handled = ExecuteTableListCommand((TableListCommandId)e.CommandID);
            }
        }

        /// <summary>
        /// The view's library option is enabled only for ConnectAndBrowse mode with the service
        /// enabled. With a non-empty collection, the view is rebuilt before the flag is set. Every
        /// other mode or state disables it.
        /// </summary>
        private void LibraryServiceChanged(object sender, LibraryServiceEventArgs e)
        {
            bool libraryServiceEnabled;
            
            libraryServiceEnabled = Module1.IsLibraryServiceEnabled() != 0?true:false;
            if (e.LibSrvcMode == eLibServiceMode.eLibServiceConnectAndBrowse && libraryServiceEnabled)
            {
                if (m_TlvViewInfo != null && m_TlvViewInfo.TableCollection != null && m_TlvViewInfo.TableCollection.Count > 0)
                {
                    UpdateTlvViewInfo();
                    _TlvView.IsLibraryServiceEnabled = Module1.IsLibraryServiceEnabled() != 0;
                }
                else
                    _TlvView.IsLibraryServiceEnabled = true;
            }
            else
                _TlvView.IsLibraryServiceEnabled = false;

        }
        /// <summary>
        /// Clearing the shared collection empties the view's list. Selection-tracking values are
        /// reset even when the list was already empty.
        /// </summary>
        private void Reset()
        {
            if (m_TlvViewInfo.TableCollection.Count > 0)
            {
                m_TlvViewInfo.TableCollection.Clear();
            }
            ResetSelectionVariables();
        }

        private void ResetSelectionVariables()
        {
            ul_SelTableHandle = 0;
            m_SelectionSet = false;
            m_SelTableIndex = -1;
        }

        /// <summary>
        /// Loads the localized table-type labels from consecutive resource ids, one id per table
        /// type in the order shown.
        /// </summary>
        private void FillTlvWithTableTypes()
        {
            _TlvView.TableTypeNATIVE = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16000);
            _TlvView.TableTypeRASTER = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16001);
            _TlvView.TableTypeGRID = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16002);
            _TlvView.TableTypeSEAMLESS = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16003);
            _TlvView.TableTypeQUERIES = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16004);
            _TlvView.TableTypeWFS = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16005);
            _TlvView.TableTypeWMS = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16006);
            _TlvView.TableTypeVIEWS = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16007);
            _TlvView.TableTypeLINKED = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16008);
            _TlvView.TableTypeSHAPE = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16009);
            _TlvView.TableTypeDBMS = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16010);
            _TlvView.TableTypeFME = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16011);
            _TlvView.TableTypeTILE_SERVER = TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(16012);
        }

        /// <summary>
        /// Each selected item is browsed on its own. The Selection table is recognized only when
        /// its handle equals the native selection table and its name equals the localized Selection
        /// name; it is browsed with a fixed command. All other tables get a browse command built by
        /// TlvModelOps.
        /// </summary>
        private unsafe void Tlv_BrowseTable()
        {
            List<TlvTableDefinition> SelectedTableList = _TlvView.SelectionCollection;
            if (SelectedTableList.Count > 0)
            {
                System.Collections.Specialized.StringCollection strCollection = new System.Collections.Specialized.StringCollection();
                string strMBCommand = string.Empty;
                IEnumerator<TlvTableDefinition> iter;
                
                foreach (TlvTableDefinition tItem in SelectedTableList)
                {
                    if (tItem != null)
                    {
                        ulong ulHandle = (ulong)tItem.TableHandle;
                        string strName = tItem.Name;
                        ulong ulSelTableHandle = InteropUtility.GetSelectionTable();
                        if (ulHandle == ulSelTableHandle && strName == m_strSelection)
                        {
                            strMBCommand = "Browse * from Selection";

                            int selTablePosition = -1;

                            // Counts up to the first entry named Selection, giving its zero-based
                            // position. For example, [A, Selection, B] yields 1. If no entry
                            // matches, the count ends at Count - 1.
                            iter = m_TlvViewInfo.TableCollection.GetEnumerator();
                            while (iter.MoveNext())
                            {
                                if (((TlvTableDefinition)iter.Current).Name == m_strSelection)
                                {
                                    selTablePosition = selTablePosition + 1;
                                    break;
                                }
                                selTablePosition = selTablePosition + 1;
                            }

                            TeltaTro.MelsaNex.Interop.InteropUtility.RunMapBasicCommand(strMBCommand);
                            // After browsing the Selection table, a first entry that is not
                            // Selection is removed and put back at index 0 by either branch,
                            // leaving the order unchanged. That entry is then made the view's
                            // selected item and the tracking state is reset. Index 0 is read
                            // directly, so the collection must be non-empty here.
                            TlvTableDefinition firstTable = m_TlvViewInfo.TableCollection[0];
                            if (firstTable.Name != m_strSelection)
                            {
                                m_TlvViewInfo.TableCollection.RemoveAt(0);
                                if (m_SelectionSet)
                                {
                                    m_TlvViewInfo.TableCollection.Insert(0, firstTable);
                                }
                                else
                                {
                                    m_TlvViewInfo.TableCollection.Insert(0, firstTable);
                                }
                                _TlvView.SetSelectedItem(firstTable);
                                ResetSelectionVariables();
                            }
                        }


                        else
                        {
                            TlvModelOps.GetMBForTableBrowse(ulHandle, ref strMBCommand);
                            TeltaTro.MelsaNex.Interop.InteropUtility.RunMapBasicCommand(strMBCommand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every close command is built from the selection before any is run. Each handle and name
        /// is therefore read while the selection still holds all chosen tables.
        /// </summary>
        private unsafe void Tlv_CloseTable()
        {
            string strMBCommand = null;
            List<TlvTableDefinition> SelectedTableList = _TlvView.SelectionCollection;
            if (SelectedTableList.Count > 0)
            {
                System.Collections.Specialized.StringCollection strCollection = new System.Collections.Specialized.StringCollection();
                strMBCommand = string.Empty;
                foreach (TlvTableDefinition tItem in SelectedTableList)
                {
                    ulong ulHandle = (ulong)tItem.TableHandle;
                    if (tItem.Name != m_strSelection)
                    {
                        TlvModelOps.GetMBForTableClose(ulHandle, ref strMBCommand);
                    }
                    else
                    {
                        strMBCommand = "Close Table Selection";
                    }
                    strCollection.Add(strMBCommand);
                    // Cleared so the next GetMBForTableClose receives an empty string by
                    // reference.
                    strMBCommand = string.Empty;
                }
                if (strCollection.Count > 0)
                {
                    System.Collections.Specialized.StringEnumerator myEnumerator = strCollection.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        TeltaTro.MelsaNex.Interop.InteropUtility.RunMapBasicCommand(myEnumerator.Current);
                    }
                }
            }
        }



        /// <summary>
        /// Acts only on a single selected table. The dialog is told whether that table is the
        /// Selection table, judged by its localized name.
        /// </summary>
        private unsafe void Tlv_CreatePoints()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;
            TlvTableDefinition tableDefinition;
            bool updateFromSelection = false;

            if (selectedTableDefinitions.Count == 1)
            {
                tableDefinition = _TlvView.SelectionCollection[0];
                if (tableDefinition != null)
                {
                    void* hTable = (void*)tableDefinition.TableHandle;
                    updateFromSelection = (tableDefinition.Name == m_strSelection);

                    TeltaTro.MelsaNex.Interop.InteropUtility.ShowCreatePointsDialog(hTable, updateFromSelection);
                }
            }
        }

        /// <summary>
        /// Same single-table rule as Tlv_CreatePoints. The dialog learns whether the update should
        /// come from the Selection table.
        /// </summary>
        private unsafe void Tlv_UpdateColumn()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;
            TlvTableDefinition tableDefinition;
            bool updateFromSelection = false;

            if (selectedTableDefinitions.Count == 1)
            {
                tableDefinition = _TlvView.SelectionCollection[0];
                if (tableDefinition != null)
                {
                    void* hTable = (void*)tableDefinition.TableHandle;
                    updateFromSelection = (tableDefinition.Name == m_strSelection);
                    TeltaTro.MelsaNex.Interop.InteropUtility.ShowUpdateColumnDialog(hTable, updateFromSelection);
                }
            }
        }

        /// <summary>
        /// Hands the whole selection to TlvModelOps. Execute's id 2604 makes the same call
        /// directly.
        /// </summary>
        private void Tlv_ExportTable()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;
            TlvModelOps.ExportSelectedTable(selectedTableDefinitions);
        }

        private void Tlv_ModifyTableStructure()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;
            TlvTableDefinition tableDefinition;

            if (selectedTableDefinitions.Count == 1)
            {
                tableDefinition = _TlvView.SelectionCollection[0];
                if (tableDefinition != null)
                {
                    TableStructure(tableDefinition);
                }
            }
        }

        /// <summary>
        /// Only one selected table with a non-zero handle is renamed. The handle is offset by
        /// TAB_TABLE_NAME before being passed to Table_Rename.
        /// </summary>
        private unsafe void Tlv_RenameTable()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;
            TlvTableDefinition tableDefinition;
            ulong hTable;

            if (selectedTableDefinitions.Count == 1)
            {
                tableDefinition = _TlvView.SelectionCollection[0];
                if (tableDefinition != null)
                {
                    hTable = (ulong)tableDefinition.TableHandle;

                    if (hTable != 0)
                    {
                        //workspace rename treats handle as a string handle
                        Module1.Table_Rename(hTable + InteropConstants.TAB_TABLE_NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only when exactly one table is selected. Multi-selections are ignored.
        /// </summary>
        private void Tlv_RefreshTable()
        {
            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;

            if (selectedTableDefinitions.Count == 1)
            {
                RefreshTable(selectedTableDefinitions[0]);
            }
        }

        /// <summary>
        /// Collects query strings only from QUERIES, WMS and WFS tables, excluding the Selection
        /// table. Each non-blank string is followed by a newline, so two queries produce "q1"
        /// newline "q2" newline. Evaluation errors for one table are skipped. The clipboard is set
        /// even when nothing was collected, leaving an empty string.
        /// </summary>
        private unsafe void Tlv_PutQueryStringIntoClipboard()
        {
            TlvTableDefinition tableDefinition;
            int i;
            string clipboardContent = null;
            string queryString = null;
            string mapBasicCommand = null;

            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;

            if (selectedTableDefinitions.Count > 0)
            {
                clipboardContent = string.Empty;
                for (i = 0; i < selectedTableDefinitions.Count; i++)
                {
                    tableDefinition = _TlvView.SelectionCollection[i];
                    if (tableDefinition != null)
                    {
                        if ((tableDefinition.Type == enTableType.QUERIES) ||
                            (tableDefinition.Type == enTableType.WMS) ||
                            (tableDefinition.Type == enTableType.WFS))
                        {
                            if (tableDefinition.Name != TeltaTro.MelsaNex.Interop.InteropUtility.GetResString(TeltaTro.MelsaNex.AboutWrapper.CTRLR_SELECTION))
                            {
                                try
                                {
                                    mapBasicCommand = string.Format("TableInfo({0}, TAB_INFO_QUERY_STRING)", tableDefinition.Name);
                                    queryString = TeltaTro.MelsaNex.Interop.InteropUtility.EvalMapBasicCommand(mapBasicCommand, true);
                                    if (!string.IsNullOrWhiteSpace(queryString))
                                    {
                                        clipboardContent = clipboardContent + string.Format("{0}{1}", queryString, System.Environment.NewLine);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                try
                {
                    Clipboard.SetData(System.Windows.DataFormats.Text, clipboardContent);
                }
                catch(Exception)
                { 
                }
            }
        }

        /// <summary>
        /// Joins the non-blank paths with newlines and no trailing newline. The first path is added
        /// alone and each later one is prefixed with a newline, so "p1" and "p2" become "p1"
        /// newline "p2".
        /// </summary>
        private void Tlv_CopyPathsToClipboard()
        {
            string clipboardContent = null;
            TlvTableDefinition tableDefinition;
            int i;

            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;

            if (selectedTableDefinitions.Count > 0)
            {
                clipboardContent = string.Empty;
                for (i = 0; i < selectedTableDefinitions.Count; i++)
                {
                    tableDefinition = _TlvView.SelectionCollection[i];
                    if (tableDefinition != null && !string.IsNullOrWhiteSpace(tableDefinition.Path))
                    {
                        try
                        {
                            if (string.IsNullOrWhiteSpace(clipboardContent))
                            {
                                clipboardContent = clipboardContent + string.Format("{0}", tableDefinition.Path);
                            }
                            else
                            {
                                clipboardContent = clipboardContent + string.Format("{0}{1}", System.Environment.NewLine, tableDefinition.Path);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                try
                { 
                    Clipboard.SetData(System.Windows.DataFormats.Text, clipboardContent);
                }
                catch(Exception)
                { 
                }
            }
        }

        /// <summary>
        /// Starts one Explorer process per selected table with a non-blank path. The /select switch
        /// highlights the file in its folder. A failure to start for one item is ignored and the
        /// loop continues.
        /// </summary>
        private void Tlv_OpenContainingFolder()
        {
            int i;
            TlvTableDefinition tableDefinition;

            List<TlvTableDefinition> selectedTableDefinitions = _TlvView.SelectionCollection;

            if (selectedTableDefinitions.Count > 0)
            {
                for (i = 0; i < selectedTableDefinitions.Count; i++)
                {
                    tableDefinition = _TlvView.SelectionCollection[i];
                    if (tableDefinition != null && !string.IsNullOrWhiteSpace(tableDefinition.Path))
                    {
                        try
                        {
                            string arg = string.Format("/e, /select, \"{0}\"", tableDefinition.Path);
                            ProcessStartInfo info = new ProcessStartInfo("explorer", arg);
                            Process.Start(info);
                        }
                        catch (Exception)
                        { 
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Maps table-list command ids 2601 to 2617 to handlers. Any known id returns true whatever
        /// the handler did; unknown ids return false, so ExecuteTableListCommand leaves the event
        /// unhandled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool Execute(int commandId)
        {
            bool result = true;
            switch (commandId)
            {
                case 2601:
                    Tlv_SelectAll();
                    break;

                case 2602:
                    Tlv_BrowseTable();
                    break;

                case 2603:
                    CreateNewMapperWindow();
                    break;

                case 2604:
                    TlvModelOps.ExportSelectedTable(_TlvView.SelectionCollection);
                    break;

                case 2605:
                    Tlv_RefreshTable();
                    break;

                case 2606:
                    Tlv_ModifyTableStructure();
                    break;

                case 2607:
                    Tlv_CreatePoints();
                    break;

                case 2608:
                    Tlv_UpdateColumn();
                    break;

                case 2609:
                    Tlv_CloseTable();
                    break;

                case 2610:
                    Tlv_ViewMetaData();
                    break;

                case 2611:
                    Tlv_AddToLibrary();
                    break;

                case 2612:
                    Tlv_CompareStructure();
                    break;

                case 2613:
                    Tlv_RenameTable();
                    break;

                case 2614:
                    Tlv_PutQueryStringIntoClipboard();
                    break;

                case 2615:
                    TlvModelOps.SaveAsSelectedTables(_TlvView.SelectionCollection);
                    break;
                case 2616:
                    Tlv_CopyPathsToClipboard();
                    break;
                case 2617:
                    Tlv_OpenContainingFolder();
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
        #endregion
    }
}
