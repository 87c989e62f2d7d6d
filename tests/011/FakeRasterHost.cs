/*
 * A test host for the object model. EvalMapBasicCommand gives "" for any expression that has no
 * answer. RunMapBasicCommand records the command before it calls Ran, so a hook sees Run already
 * holding it. Install makes a new host the object model's static application and events source and
 * empties MiUtility's table list, window list and active window, but leaves SelectedLayers as it
 * was. Events fire only through the Raise methods, and only when something has subscribed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TeltaTro.Events;
using TeltaTro.RasterEngine.OM;
using TeltaTro.Types;

namespace Tests.RasterOM
{
    // A host that answers MapBasic from the answers a test gives it (spaces do not count), records
    // what it is told to run, keeps its windows and raises its events when the test asks.
    class FakeRasterHost : ITeltaTroPro, ITeltaTroEvents
    {
        readonly Dictionary<string, string> _answers = new Dictionary<string, string>();
        public readonly List<string> Run = new List<string>();

        /// <summary>
        /// Removes every whitespace run, so "TableInfo(\"Roads\", 3)" and "TableInfo(\"Roads\",3)"
        /// share one key; quotes are kept, so "TableInfo(Elev,20)" and "TableInfo(\"Elev\",20)"
        /// remain different keys.
        /// </summary>
        static string Key(string command) => Regex.Replace(command, @"\s+", "");

        /// <summary>
        /// Setting a key again replaces its earlier answer, which lets a test change the host's
        /// state partway through.
        /// </summary>
        public string this[string expression] { set { _answers[Key(expression)] = value; } }

        // Makes this the host of the object model, as MiProAddInBase.Initialize does, with no table or window known yet.
        public static FakeRasterHost Install()
        {
            var host = new FakeRasterHost();
            MiApplication.MiApp = host;
            // The host itself supplies the events, since it also implements ITeltaTroEvents.
            MiApplication.MiAppEvents = TeltaTroEvents.InitializeEvents(host, null);
            // These steps empty the MiUtility singleton, which would otherwise carry tables and
            // windows over from an earlier test.
            MiUtility.Instance.ClearTableList();
            MiUtility.Instance.CleanUpWindowList();
            MiUtility.Instance.CurrentActiveWindow = null;
            return host;
        }

        public string EvalMapBasicCommand(string command) => _answers.TryGetValue(Key(command), out var answer) ? answer : "";
        // Called with each command run, after it is recorded: a test can make the host's state follow it.
        public Action<string> Ran;
        /// <summary>
        /// The flag is ignored; only the command's text is kept.
        /// </summary>
        public void RunMapBasicCommand(string command, bool flag) { Run.Add(command); Ran?.Invoke(command); }
        public IMapBasicApplication GetMapBasicApplication(string mbxname) => null;
        public readonly List<IWindowInfo> OpenWindows = new List<IWindowInfo>();
        public IEnumerable<IWindowInfo> Windows => OpenWindows;
        /// <summary>
        /// Members the tests do not use return null or zero.
        /// </summary>
        public IntPtr MainHwnd => IntPtr.Zero;
        public void ShowNotification(NotificationObject notification) { }
        public IDockingManager DockingManager => null;
        public IRibbon Ribbon { get; set; }
        public IBackStage BackStage => null;
        public IBackgroundTasks BackgroundTasks => null;

        public event EventHandler<IWindowInfo> FrontWindowChanged;
        public event EventHandler<WindowActivatedEventArgs> WindowActivated;
        public event EventHandler<IWindowInfo> WindowChanged;
        public event EventHandler<IWindowInfo> WindowClosed;
        public event EventHandler<TableEventArgs> TableOpened;
        public event EventHandler<TableEventArgs> TableClosed;
        public event EventHandler CloseAllExecuted;
        public event EventHandler<TableRenameEventArgs> TableRenamed;
        public event EventHandler<LayerSelectionEventArgs> LayerSelectionChanged;
        public event EventHandler<LayerEventArgs> LayerUpdated;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<WorkSpaceEventArgs> WorkspacesOpened;
        public event EventHandler<ITeltaTroControl> HelpExecuted;
        public event EventHandler<KeyBoardEventArgs> KeyPressed;
        public event EventHandler<MouseMoveEventArgs> MapWindowMouseMove;
        public event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;

        /// <summary>
        /// The alias is passed on exactly as given; with no subscriber, the null-conditional call
        /// does nothing.
        /// </summary>
        public void RaiseTableOpened(string alias) => TableOpened?.Invoke(this, new TableEventArgs { TableAlias = alias });
        public void RaiseTableClosed(string alias) => TableClosed?.Invoke(this, new TableEventArgs { TableAlias = alias });
        public void RaiseFrontWindowChanged(IWindowInfo window) => FrontWindowChanged?.Invoke(this, window);
        /// <summary>
        /// Each pair holds a window id and a layer number; all the pairs go out in one event.
        /// </summary>
        public void RaiseLayerSelectionChanged(params KeyValuePair<int, int>[] items) =>
            LayerSelectionChanged?.Invoke(this, new LayerSelectionEventArgs { Items = items });
    }

    /// <summary>
    /// Only the id, type, name, caption and group can be set; a window counts as a visible document
    /// window unless a test says otherwise.
    /// </summary>
    class FakeWindow : IWindowInfo
    {
        public int WindowId { get; set; }
        public WindowType WindowType { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string WindowGroup { get; set; }
        public bool IsDocumentWindow { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsReparented => false;
        public bool IsEmbedded => false;
        public bool IsEmbeddedActivatable => false;
        public int EmbeddedParentWindowId => 0;
        public bool IsPrismWindow => false;
        public DateTime CreationTime => DateTime.MinValue;
        public DateTime ActivatedTime => DateTime.MinValue;
        public void ActivateEmbeddedWindow() { }
        public void Clone() { }
        public void ToggleHide() { }
        public void Close(bool interactive) { }
        public object GetDocumentControl() => null;
    }
}
