/*
 * Carries both the old and the new alias of a renamed table, set once at construction. It derives
 * from EventArgs directly, not from TableEventArgs, so it cannot be used where a TableEventArgs is
 * expected.
 */
using System;

namespace TeltaTro.MelsaNex
{
    ///
    /// Event class to describe a table rename
    ///
    public class TableRenameEventArgs : EventArgs 
    {
        private string _OldTableAlias;
        private string _NewTableAlias;

        public TableRenameEventArgs( string OldTableAlias, string NewTableAlias )
        {
            _OldTableAlias = OldTableAlias;
            _NewTableAlias = NewTableAlias ;
        }

        public string GetOldTableAlias()
        {
            return _OldTableAlias;
        }

        public string GetNewTableAlias()
        {
            return _NewTableAlias;
        }
    } // class

} // namespace
