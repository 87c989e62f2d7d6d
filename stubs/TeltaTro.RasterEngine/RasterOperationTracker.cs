// Stand-in for the raster engine's operation tracker (TeltaTro.RasterEngine): the engine
// reports a long raster operation's progress through it; the raster panels hand one to the host's
// task manager. The stand-in runs no operation. Only the members the tree calls.
namespace TeltaTro.RasterEngine
{
    /// <summary>A long raster operation, as the host's task manager shows it.</summary>
    public class RasterOperationTracker
    {
    }
}
