// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A host control (a ribbon item, for one), as the help event hands it over.</summary>
    public interface ITeltaTroControl
    {
        /// <summary>What the control's help shows; the add-ins put their own value here.</summary>
        object ContextHelpIdentifier { get; set; }
    }
}
