// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The kind of control that IRibbonControlCollection.Add creates.</summary>
    public enum ControlType
    {
        Button,
        ToolButton,
        SplitButton,
        DropDownButton,
        GalleryControl,
        GalleryItem,
        StackPanel,
        Control,
    }
}
