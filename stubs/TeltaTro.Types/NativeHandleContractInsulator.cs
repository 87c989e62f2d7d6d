// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.AddIn.Contract;

    /// <summary>An add-in's WPF content, as a native handle contract that the host shows (docked, on the ribbon).</summary>
    public class NativeHandleContractInsulator
    {
        public NativeHandleContractInsulator(INativeHandleContract contract)
        {
            Contract = contract;
        }

        public INativeHandleContract Contract { get; private set; }

        /// <summary>The name the host knows the content by.</summary>
        public string Name { get; set; }
    }
}
