namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Used to save and restore the state of the SortDialog and force it to show the last
    /// sort settings when reopened. It holds the columnName and the sortOrderType.
    /// </summary>
    public class SavedSortItem
    {
        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>The name of the column.</value>
        public string ColumnName
        {
            // Stored as a name rather than a SortColumn, so restoring looks it up again in the
            // newly built column list. A name no longer present restores as an empty row.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the sort order.
        /// </summary>
        /// <value>The type of the sort order.</value>
        public SortItem.SortOrderType SortOrderType
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavedSortItem"/> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="sortOrderType">Type of the sort order.</param>
        public SavedSortItem(string columnName, SortItem.SortOrderType sortOrderType)
        {
            ColumnName = columnName;
            SortOrderType = sortOrderType;
        }
    }
}
