// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;
    using System.Windows.Input;

    /// <summary>A key pressed in a host window.</summary>
    public class KeyBoardEventArgs : EventArgs
    {
        public IWindowInfo Window { get; set; }

        public Key Key { get; set; }

        /// <summary>Set by a handler that took the key; the host then does not handle it.</summary>
        public bool Handled { get; set; }
    }
}
