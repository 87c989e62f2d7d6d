// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The kinds of host window.</summary>
    public enum WindowType
    {
        Layout,
        Mapper,
        RasterTaskProgressWindow,
    }
}
