// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Windows.Input;

    /// <summary>A ribbon control that runs a command when it is clicked.</summary>
    public interface ICommandControl : IRibbonItem
    {
        /// <summary>The command, as CommandAdapters.ViewToContractAdapter hands it to the host.</summary>
        ICommand Command { get; set; }
    }
}
