// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A running MapBasic application, as returned by ITeltaTroPro.GetMapBasicApplication.</summary>
    public interface IMapBasicApplication
    {
    }
}
