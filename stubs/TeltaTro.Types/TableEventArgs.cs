// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>The table of a table opened or closed event.</summary>
    public class TableEventArgs : EventArgs
    {
        public string TableAlias { get; set; }
    }
}
