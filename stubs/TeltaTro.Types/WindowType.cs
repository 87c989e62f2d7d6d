// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The kinds of host window.</summary>
    public enum WindowType
    {
        Layout,
        Mapper,
        RasterTaskProgressWindow,

        /// <summary>A dockable window that shows an add-in's content (IDockingManager.DockUserControl).</summary>
        AddInDockWindow,

        /// <summary>The task manager window that shows the background tasks: the window RasterTaskProgressWindow names.</summary>
        TaskManager = RasterTaskProgressWindow,
        Task = RasterTaskProgressWindow,
        MI_WINDOW_TASK_MANAGER = RasterTaskProgressWindow,
    }
}
