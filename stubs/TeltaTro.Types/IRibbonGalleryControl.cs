// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon gallery: items in groups, shown inline and in a drop-down with filters.</summary>
    public interface IRibbonGalleryControl : IRibbonItem
    {
        IRibbonGalleryGroupCollection Groups { get; }

        /// <summary>Adds an entry to the gallery's filter menu.</summary>
        void AddFilter(string filter);

        bool Inline { get; set; }

        bool IsLarge { get; set; }

        bool IsMenuIconBarEnabled { get; set; }

        bool IsManipulationEnabled { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double ItemWidth { get; set; }

        double ItemHeight { get; set; }

        double ExpandHeight { get; set; }
    }
}
