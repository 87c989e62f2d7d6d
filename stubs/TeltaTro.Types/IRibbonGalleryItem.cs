// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>An item of a ribbon gallery; clicking it executes its Command.</summary>
    public interface IRibbonGalleryItem : ICommandControl, IImageControl
    {
        /// <summary>Whether a click toggles the item's checked state.</summary>
        bool CheckOnClick { get; set; }

        /// <summary>Whether the item is on the quick access toolbar.</summary>
        bool IsQatItem { get; set; }
    }
}
