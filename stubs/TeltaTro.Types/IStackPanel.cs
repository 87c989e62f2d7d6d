// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon stack panel: its controls side by side or one above the other.</summary>
    public interface IStackPanel : IRibbonItem, IControlGroup
    {
        /// <summary>WPF's Orientation (typed object: see IRibbonItem.Visibility).</summary>
        object Orientation { get; set; }

        /// <summary>WPF's HorizontalAlignment (typed object: see IRibbonItem.Visibility).</summary>
        object HorizontalAlignment { get; set; }

        double Width { get; set; }
    }
}
