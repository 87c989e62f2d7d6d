// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A running MapBasic application, as returned by ITeltaTroPro.GetMapBasicApplication.</summary>
    public interface IMapBasicApplication
    {
        /// <summary>Calls a subroutine of the .mbx with the given arguments.</summary>
        void CallMapBasicSubroutine(string subroutine, params string[] arguments);
    }
}
