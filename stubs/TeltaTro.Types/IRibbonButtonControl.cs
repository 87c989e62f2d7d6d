// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;
    using System.Windows.Input;

    /// <summary>A ribbon button; clicking it executes its Command with its CommandParameter.</summary>
    public interface IRibbonButtonControl : IRibbonItem
    {
        bool IsLarge { get; set; }

        /// <summary>The command, as CommandAdapters.ViewToContractAdapter hands it to the host.</summary>
        ICommand Command { get; set; }

        object CommandParameter { get; set; }

        /// <summary>The shortcut, e.g. "Ctrl+P".</summary>
        string KeyGesture { get; set; }

        Uri LargeIcon { get; set; }

        Uri SmallIcon { get; set; }
    }
}
