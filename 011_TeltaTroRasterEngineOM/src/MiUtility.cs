/*
 * Keeps one process-wide registry of open tables and known windows and relays application events
 * to subscribers. Tables are added, removed and looked up by alias or file name, and windows by
 * id, with each table change raised as an event carrying the sender `typeof(MiUtility)`.
 * `TablesInWindow` builds `MiTable` objects for a map window's layers by querying MapBasic, and
 * `MiTable`'s extent methods read `TableList` here to decide whether to recompute. Several counter
 * properties report how many handlers are attached to each event. `CleanUpWindowList` closes the
 * non-tool, non-map windows through the application and then empties the window list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TeltaTro.Types;

namespace TeltaTro.RasterEngine.OM
{
    public class MiUtility
    {
        #region Static Field
        // Singleton
        private static MiUtility _instance;
        #endregion

        #region Local fields
        /// <summary>
        /// Holds registered tables; `AddMiTable` keeps aliases unique and keeps seamless tables
        /// out.
        /// </summary>
        private readonly IList<IMiTable> _tableList = new List<IMiTable>();
        /// <summary>
        /// Each tuple pairs an int with a list of ints, as described on `SelectedLayers`.
        /// </summary>
        private IList<Tuple<int, List<int>>> _selectedLayers;
        private IList<MiWindow> _windowList = new List<MiWindow>();
        #endregion

        #region Constructors
        private MiUtility()
        {
            Init();
        }

        /// <summary>
        /// Recreates the window list only when `WindowList` reads null; the field is assigned at
        /// declaration, so a fresh instance keeps that list.
        /// </summary>
        public void Init()
        {
            if (WindowList == null)
            {
                _windowList = new List<MiWindow>();
            }
        }
        #endregion

        #region Static Properties
        /// <summary>
        ///      Singleton implementaion
        /// </summary>
        public static MiUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MiUtility();
                }

                return _instance;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Returns a list of tuples of selected layers and windowId/layerGroup container
        /// </summary>
        public IList<Tuple<int, List<int>>> SelectedLayers
        {
            get { return _selectedLayers; }
            // Every assignment, including one that sets the same value again, raises
            // `LayerSelectionChangedEvent`.
            set
            {
                _selectedLayers = value;
                Instance.OnLayerSelectionChanged(new EventArgs());
            }
        }

        /// <summary>
        ///     Property for current active window object
        /// </summary>
        public IWindowInfo CurrentActiveWindow { get; set; }

        /// <summary>
        /// Gets the list of vector/raster tables that are there in a window
        /// </summary>
        /// <param name="windowInfo">window from which the table list in it are to be fetched</param>
        /// <returns>Vector/raster tables in a perticular window</returns>
        public IList<IMiTable> TablesInWindow(IWindowInfo windowInfo)
        {
            IList<IMiTable> layersInWindow = new List<IMiTable>();
            int windowId = windowInfo.WindowId;
            // Asks MapBasic how many layers the window's mapper holds.
            string qResult = MiMapBasicUtility.EvalMapBasicCommand("MapperInfo(" + windowId + "," + (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_LAYERS + ")");
            int layerCount = 0;
            try
            {
                // A non-numeric answer is swallowed, leaving the count at 0 and returning an empty
                // list.
                layerCount = int.Parse(qResult);
            }
            catch (Exception)
            {
            }

            for (int i = 1; i <= layerCount; i++)
            {
                var utility = new MiMapBasicUtility();
                string type = utility.FindLayerType(windowId.ToString(), i);
                // Only layers whose type text is "0", "2" or "4" are wrapped; every other type
                // code is skipped.
                if (type == "0" || type == "2" || type == "4")
                {
                    IMiTable table = new MiTable(windowId, i);
                    // Deduplicates by table file name, so a table shown in several layers is
                    // listed once; comparing reads `TableFileName`, which queries MapBasic for
                    // each new table.
                    if (layersInWindow.All(t => t.TableFileName != table.TableFileName))
                    {
                        layersInWindow.Add(table);
                    }
                }
            }

            return layersInWindow;
        }

        /// <summary>
        /// Gets the list of tables available in workspace
        /// This WinowList won't have any window/layer group objects
        /// </summary>
        public IEnumerable<IMiTable> TableList
        {
            get { return _tableList; }
        }

        /// <summary>
        /// Gets the list of windows available in TeltaTro Pro
        /// </summary>
        public IEnumerable<MiWindow> WindowList
        {
            get { return _windowList; }
        }

        public void AddMiTable(IMiTable table)
        {
            // Seamless tables are never registered; reading this property may query MapBasic and
            // throw a wrapped exception.
            if (table.IsSeamlessTable)
                return;

            // Duplicate aliases are ignored silently, with no event raised.
            if (_tableList.Any(t => t.TableAlias == table.TableAlias))
            {
                return;
            }

            _tableList.Add(table);
            OnTableAddRemoveEvent(new TableActionEventAgrs(table, TableActionType.TableAdded));
        }

        /// <summary>
        /// Matches by alias, removes the stored instance, and raises the removal event with the
        /// argument passed in rather than the stored object.
        /// </summary>
        public void RemoveMiTable(IMiTable table)
        {
            IMiTable tableToRemove = _tableList.FirstOrDefault(t => t.TableAlias == table.TableAlias);
            if (tableToRemove != null)
            {
                _tableList.Remove(tableToRemove);
                OnTableAddRemoveEvent(new TableActionEventAgrs(table, TableActionType.TableRemoved));
            }
        }

        /// <summary>
        /// Returns the live window list whether or not the window was added; a window id already
        /// present leaves the list unchanged.
        /// </summary>
        public IEnumerable<MiWindow> AddWindow(MiWindow wnd)
        {
            if (_windowList.Any(w => w.WindowId == wnd.WindowId))
            {
                return _windowList;
            }
            _windowList.Add(wnd);
            return _windowList;
        }

        public void RemoveWindow(int windowId)
        {
            var wndToRemove = WindowList.FirstOrDefault(w => w.WindowId == windowId);
            if (wndToRemove != null)
            {
                _windowList.Remove(wndToRemove);
            }
        }

        public bool IsTableOpen(string tableFilename)
        {
            // Compares file names case-insensitively through `ToLower`. Reading each
            // `TableFileName` may query MapBasic, and a null argument throws.
            return (_tableList.Where(miTable => miTable.TableFileName.ToLower() == tableFilename.ToLower()).ToList().Count > 0);
        }

        /// <summary>
        /// ClosedAllTable Event to notify observers
        /// </summary>
        public event EventHandler ClosedAllTablesEvent;

        /// <summary>
        /// Returns the number of event handler attached to the MiUtility instance.
        /// </summary>
        public int GetClosedAllTablesEventCounter
        {
            get
            {
                // Reads the event on the singleton, which is the same object as `this` because the
                // constructor is private.
                if (Instance.ClosedAllTablesEvent != null)
                {
                    return Instance.ClosedAllTablesEvent.GetInvocationList().Count();
                }
                return 0;
            }
        }

        // Notifies event subscribers.
        protected void OnClosedAllTablesEvent()
        {
            var eventHandler = ClosedAllTablesEvent;
            if (eventHandler != null)
            {
                // Raised with `typeof(MiUtility)` as the sender and null event args, so handlers
                // must not read the args.
                eventHandler(typeof(MiUtility), null);
            }
        }

        /// <summary>
        /// Empties the table list without raising per-table removal events; only the single
        /// `ClosedAllTablesEvent` fires.
        /// </summary>
        public void ClearTableList()
        {
            _tableList.Clear();
            OnClosedAllTablesEvent();
        }

        public event EventHandler<TableActionEventAgrs> TableAddRemoveEvent;

        public int GetTableAddRemoveEventHandlerCount
        {
            get
            {
                if (Instance.TableAddRemoveEvent != null)
                    return Instance.TableAddRemoveEvent.GetInvocationList().Count();

                return 0;
            }
        }

        protected void OnTableAddRemoveEvent(TableActionEventAgrs e)
        {
            var eventHandler = TableAddRemoveEvent;
            if (eventHandler != null)
            {
                eventHandler(typeof(MiUtility), e);
            }
        }

        public event EventHandler<TableRenameEventArgs> RenameTableEvent;

        /// <summary>
        /// Returns the number of event handler attached to the MiUtility instance.
        /// </summary>
        public int GetRenameTableEventCounter
        {
            get
            {
                if (Instance.RenameTableEvent != null)
                {
                    return Instance.RenameTableEvent.GetInvocationList().Count();
                }
                return 0;
            }
        }

        public void OnRenameTableEventEvent(TableRenameEventArgs e)
        {
            var eventHandler = RenameTableEvent;
            if (eventHandler != null)
            {
                eventHandler(typeof(MiUtility), e);
            }
        }

        public void CleanUpWindowList()
        {
            try
            {

                if (_windowList != null)
                {
                    // Picks only windows whose group is neither "Tools" nor "Maps"; their ids are
                    // copied first so closing them does not depend on the list being changed
                    // during the loop.
                    List<MiWindow> windowsToClose = _windowList.Where(v => v.WindowGroup != "Tools" && v.WindowGroup != "Maps").ToList();
                    var list = windowsToClose.Select(v => v.WindowId).ToList();
                    var count = list.Count();
                    for (var i = 0; i < count; ++i)
                    {
                        try
                        {
                            // A window id the application no longer knows gives null or throws;
                            // either way that window is skipped and the loop continues.
                            IWindowInfo lastMapWindow = MiApplication.MiApp.Windows.FromId(list[i]);
                            if (lastMapWindow != null)
                                lastMapWindow.Close(false);
                        }
                        catch (Exception)
                        {
                        }
                        
                    }
                    // The whole list is cleared afterwards, including the "Tools" and "Maps"
                    // entries that were not closed.
                    _windowList.Clear();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Static, unlike the other events here, so handlers attach to the type and not to
        /// `Instance`.
        /// </summary>
        public static event EventHandler<HelpEventArgs> HelpExecutedEvent;
        public static void OnHelpExecuted(HelpEventArgs e)
        {
            var eventHandler = HelpExecutedEvent;
            if (eventHandler != null)
            {
                eventHandler(typeof(MiUtility), e);
            }
        }

        public event EventHandler<IWindowInfo> FrontWindowChangedEvent;

        /// <summary>
        /// Returns the number of event handler attached to the MiUtility instance.
        /// </summary>
        public int GetFrontWindowChangedEventCounter
        {
            get
            {
                if (Instance.FrontWindowChangedEvent != null)
                {
                    return Instance.FrontWindowChangedEvent.GetInvocationList().Count();
                }
                return 0;
            }
        }

        public void OnFrontWindowChanged(IWindowInfo e)
        {
            var eventHandler = FrontWindowChangedEvent;
            if (eventHandler != null)
            {
                eventHandler(typeof(MiUtility), e);
            }
        }

        public event EventHandler<MiObjectSelectionChangeEventArgs> MiObjSelectionChangeEvent;
        /// <summary>
        /// Returns the number of event handler attached to the MiObjSelectionChangeEvent instance.
        /// </summary>
        public int GetMiObjSelectionChangeEventCounter
        {
            get
            {
                if (Instance.MiObjSelectionChangeEvent != null)
                {
                    return Instance.MiObjSelectionChangeEvent.GetInvocationList().Count();
                }
                return 0;
            }
        }

        public void OnObjectSelectionEvent(MiObjectSelectionChangeEventArgs e)
        {
            var eventHandler = MiObjSelectionChangeEvent;
            if (eventHandler != null)
            {
                eventHandler(typeof(MiUtility), e);
            }
        }

        public event EventHandler LayerSelectionChangedEvent;

        public void OnLayerSelectionChanged(EventArgs e)
        {
            EventHandler handler = LayerSelectionChangedEvent;
            if (handler != null) handler(typeof(MiUtility), e);
        }

        public int GetAddInLoadedEventCounter
        {
            get
            {
                if (Instance.AddInLoadedEvent != null)
                    return Instance.AddInLoadedEvent.GetInvocationList().Count();

                return 0;
            }
        }

        public event EventHandler AddInLoadedEvent;

        public void OnAddInLoaded(EventArgs e)
        {
            EventHandler handler = AddInLoadedEvent;
            if (handler != null) handler(typeof(MiUtility), e);
        }

        /// <summary>
        /// Attaches the handler directly to the application's map-window mouse-move event; this
        /// class keeps no record of it, so callers must unsubscribe with the same delegate.
        /// </summary>
        public void SubscribeToMapWindowMouseMove(EventHandler<MouseMoveEventArgs> mapWindowMouseMoveHandler)
        {
            MiApplication.MiAppEvents.MapWindowMouseMove += mapWindowMouseMoveHandler;
        }

        public void UnSubscribeFromMapWindowMouseMove(EventHandler<MouseMoveEventArgs> mapWindowMouseMoveHandler)
        {
            MiApplication.MiAppEvents.MapWindowMouseMove -= mapWindowMouseMoveHandler;
        }
        #endregion
    }
}
