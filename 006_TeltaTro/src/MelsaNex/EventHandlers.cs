using System;

namespace TeltaTro.MelsaNex
{
    // The handlers of EventBroker's events, each taking the arguments the broker raises it with.
    public delegate void LayerEventHandler(object sender, LayerEventArgs e);

    public delegate void WindowEventHandler(object sender, WindowEventArgs e);

    public delegate void MultipleWindowEventHandler(object sender, MultipleWindowEventArgs e);

    public delegate void MapTimeSettingsChangedEventHandler(object sender, MapTimeSettingsChangedEventArgs e);

    public delegate void MapDrawEventHandler(object sender, MapDrawEventArgs e);

    public delegate void ApplicationQuitEventHandler(object sender, bool interactive);

    public delegate void LayerSelectionChangedEventHandler(object sender, LayerSelectionChangedEventArgs e);

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public delegate void TableEventHandler(object sender, TableEventArgs e);

    public delegate void TableRenameEventHandler(object sender, TableRenameEventArgs e);

    public delegate void TableChangedEventHandler(object sender, TablePropertyChangeEventArgs e);

    public delegate void MultipleTablesEventHandler(object sender, MultipleTableEventArgs e);

    public delegate void MultipleTablesSavedEventHandler(object sender, MultipleTablesSavedEventArgs e);

    public delegate void FrameEventHandler(object sender, FrameEventArgs e);

    public delegate void LayoutEventHandler(object sender, LayoutEventArgs e);

    public delegate void ManagedSessionPreferenceEventHandler(object sender, ManagedSessionPreferencesChangedEventArgs e);

    /// <summary>What happened to the layer a LayerEventArgs names.</summary>
    public enum LayerEventTypes
    {
        Invalid,
        LA_ADD,
        LA_REMOVE,
        LA_CHANGE,
        LA_FILTER,
        LA_THEME,
        LA_ANIMATION,
        Ungroup,
    }

    /// <summary>What happened to the layout frame a FrameEventArgs names.</summary>
    public enum LayoutFrameEventType
    {
        Generic,
        Add,
        Remove,
        Change,
        Activate,
        Deactivate,
        Move,
        Resized,
        FontChanged,
        SymbolProperties,
        MouseDown,
        MouseUp,
        MouseDoubleClick,
        KeyDown,
        KeyUp,
        AfterContentRemove,
    }

    /// <summary>The stage of a map draw that MapDrawEventArgs reports (the core passes it as a number).</summary>
    public enum MapDrawEventType
    {
    }
}
