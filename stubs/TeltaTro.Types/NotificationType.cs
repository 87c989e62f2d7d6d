// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The kind of a notification, which sets how the host shows it.</summary>
    public enum NotificationType
    {
        Success
    }
}
