// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>How a map tool takes its input.</summary>
    public enum DrawingInputModes
    {
        Freehand,
    }
}
