// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    /// <summary>A ribbon control that shows an add-in's own WPF content.</summary>
    public interface IRibbonCustomControl : IRibbonItem
    {
        double Width { get; set; }

        /// <summary>Shows the add-in's content, handed over as a native handle contract.</summary>
        void SetContent(NativeHandleContractInsulator content);
    }
}
