// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>The backstage options page, where add-ins add their option buttons in groups.</summary>
    public interface IBackStageOptionTab
    {
        /// <summary>Adds a control of the given kind to the group (made when missing).</summary>
        IRibbonItem AddOption(string groupName, string name, string caption, string description, ControlType controlType);

        void RemoveOption(IRibbonItem control, string groupName);
    }
}
