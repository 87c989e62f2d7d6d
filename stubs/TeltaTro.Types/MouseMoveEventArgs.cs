// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>The mouse moved over a map window.</summary>
    public class MouseMoveEventArgs : EventArgs
    {
    }
}
