// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A change of the selection.</summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }
}
