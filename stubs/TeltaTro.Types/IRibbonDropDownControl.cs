// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon drop-down button: a button that opens the menu of its controls.</summary>
    public interface IRibbonDropDownControl : IRibbonItem, IControlGroup, IImageControl
    {
        string Caption { get; set; }

        bool Enabled { get; set; }

        /// <summary>WPF's HorizontalAlignment (typed object: see IRibbonItem.Visibility).</summary>
        object HorizontalAlignment { get; set; }

        /// <summary>WPF's VerticalAlignment (typed object: see IRibbonItem.Visibility).</summary>
        object VerticalAlignment { get; set; }
    }
}
