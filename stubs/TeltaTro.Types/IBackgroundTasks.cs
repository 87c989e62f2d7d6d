// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The host's background tasks, shown in its task manager window.</summary>
    public interface IBackgroundTasks
    {
        /// <summary>Runs the task (an operation tracker of the add-in) in the background; the result is its id.</summary>
        int AddTask(object task, bool flag);
    }
}
