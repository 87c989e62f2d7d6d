/*
 * Extends the table alias event with a long property-change value, stored at construction and
 * returned unchanged by GetTableProperties.
 */
namespace TeltaTro.MelsaNex
{
    public class TablePropertyChangeEventArgs : TableEventArgs 
    {
        private long _nPropChange;

        public TablePropertyChangeEventArgs( string tableAlias, long nPropChanged ):base(tableAlias)
        {
            _nPropChange = nPropChanged;
        }

        public long GetTableProperties()
        {
            return _nPropChange;
        }
    } // class

} // namespace
