// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A group of gallery items.</summary>
    public interface IRibbonGalleryGroup : IRibbonItem, IControlGroup
    {
        /// <summary>The gallery filters (by their index) that show the group.</summary>
        int[] FilterIndex { get; set; }
    }
}
