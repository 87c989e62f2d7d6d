// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A window activated, and the window that lost the activation.</summary>
    public class WindowActivatedEventArgs : EventArgs
    {
        public IWindowInfo ActivatedWinInfo { get; set; }

        public IWindowInfo DeactivatedWinInfo { get; set; }
    }
}
