// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon split button: a button with a menu of commands.</summary>
    public interface IRibbonSplitControl : IRibbonItem
    {
        bool IsLarge { get; set; }

        /// <summary>Whether the button half repeats the menu command chosen last.</summary>
        bool RememberLastCommand { get; set; }
    }
}
