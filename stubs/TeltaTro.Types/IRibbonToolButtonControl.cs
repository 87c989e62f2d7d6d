// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon tool button: clicking it makes it the map's current tool, executed at the map click.</summary>
    public interface IRibbonToolButtonControl : ICommandControl, IImageControl
    {
        /// <summary>The cursor over the map while the tool is current.</summary>
        MiCursors Cursor { get; set; }

        /// <summary>What the user draws on the map with the tool.</summary>
        DrawingInputModes DrawMode { get; set; }
    }
}
