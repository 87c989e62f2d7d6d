/*
 * Base event data naming a table by its alias; subclasses add property-change and external-event
 * details.
 */
using System;


namespace TeltaTro.MelsaNex
{
    public class TableEventArgs : EventArgs
    {
        private string _TableAlias;

        public TableEventArgs(string TableAlias)
        {
            _TableAlias = TableAlias;
        }

        public string GetTableAlias()
        {
            return _TableAlias;
        }
    } // class

} // namespace
