// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The kind of a host window.</summary>
    public enum WindowType
    {
        Mapper,
        RasterTaskProgressWindow,
    }
}
