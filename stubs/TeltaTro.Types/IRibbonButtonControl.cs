// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon button; clicking it executes its Command with its CommandParameter.</summary>
    public interface IRibbonButtonControl : ICommandControl, IImageControl
    {
        object CommandParameter { get; set; }

        /// <summary>The shortcut, e.g. "Ctrl+P".</summary>
        string KeyGesture { get; set; }

        string Caption { get; set; }

        double Width { get; set; }

        /// <summary>The add-in's own value kept with the button.</summary>
        object Tag { get; set; }

        /// <summary>Whether the button shows as the chosen one of its menu.</summary>
        bool IsSelected { get; set; }
    }
}
