// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A table renamed event.</summary>
    public class TableRenameEventArgs : EventArgs
    {
        public string OldTableAlias { get; set; }

        public string NewTableAlias { get; set; }
    }
}
