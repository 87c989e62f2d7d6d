// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The groups of a ribbon gallery.</summary>
    public interface IRibbonGalleryGroupCollection
    {
        /// <summary>Adds a group at the end.</summary>
        IRibbonGalleryGroup Add(string name, string caption);

        int Count { get; }
    }
}
