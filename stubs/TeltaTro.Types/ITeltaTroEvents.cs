// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Events
{
    using System;
    using TeltaTro.Types;

    /// <summary>The host's events, as an add-in subscribes to them.</summary>
    public interface ITeltaTroEvents
    {
        event EventHandler<IWindowInfo> FrontWindowChanged;

        event EventHandler<WindowActivatedEventArgs> WindowActivated;

        event EventHandler<IWindowInfo> WindowChanged;

        event EventHandler<IWindowInfo> WindowClosed;

        event EventHandler<TableEventArgs> TableOpened;

        event EventHandler<TableEventArgs> TableClosed;

        event EventHandler CloseAllExecuted;

        event EventHandler<TableRenameEventArgs> TableRenamed;

        event EventHandler<LayerSelectionEventArgs> LayerSelectionChanged;

        event EventHandler<LayerEventArgs> LayerUpdated;

        event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        event EventHandler<WorkSpaceEventArgs> WorkspacesOpened;

        event EventHandler<ITeltaTroControl> HelpExecuted;

        event EventHandler<KeyBoardEventArgs> KeyPressed;

        event EventHandler<MouseMoveEventArgs> MapWindowMouseMove;

        event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;
    }
}
