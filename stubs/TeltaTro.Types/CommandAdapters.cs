// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Windows.Input;

    /// <summary>Turns an add-in's command into the form the host's ribbon holds.</summary>
    public static class CommandAdapters
    {
        /// <summary>
        /// The host adapts the command so it can be called across the add-in's domain; the add-ins
        /// of the stand-in host share its domain, so the command is handed on as it is.
        /// </summary>
        public static ICommand ViewToContractAdapter(ICommand view)
        {
            return view;
        }
    }
}
