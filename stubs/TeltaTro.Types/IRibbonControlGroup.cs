// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A group of controls on a ribbon tab.</summary>
    public interface IRibbonControlGroup : IRibbonItem, IControlGroup
    {
        /// <summary>Whether the group shows its dialog launcher button.</summary>
        bool IsLauncherVisible { get; set; }

        /// <summary>The icon the group shows when the ribbon is too narrow for its controls.</summary>
        System.Uri CollapsedImage { get; set; }
    }
}
