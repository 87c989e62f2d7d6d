// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A window docked, floated or hidden.</summary>
    public class WindowStateChangedEventArgs : EventArgs
    {
        public IWindowInfo WinInfo { get; set; }

        public WindowDockState NewWindowState { get; set; }
    }
}
