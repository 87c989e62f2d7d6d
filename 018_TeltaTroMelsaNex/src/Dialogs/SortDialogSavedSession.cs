using System.Collections.ObjectModel;
using System.Linq;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Used to save and restore the state of the SortDialog and force it to show the last
    /// sort settings when reopened.
    /// </summary>
    public class SortDialogSavedSession
    {
        /// <summary>
        /// A collection of columns any of which have been sorted in a session.
        /// </summary>
        public ObservableCollection<SavedSortItem> SavedSortItems { get; set; }

        /// <summary>
        /// Initializes a new instance of the SortDialogSavedSession class.
        /// </summary>
        public SortDialogSavedSession()
        {
            // Starts empty. Restoring an empty session leaves every row at its default.
            SavedSortItems = new ObservableCollection<SavedSortItem>();
        }

        /// <summary>
        /// Adds a new SavedSortItem for the specified columnName and sortOrderType to the SavedSortItems collection. 
        /// </summary>
        /// <param name="columnName">The columnName to create a SaveSortItem for.</param>
        /// <param name="sortOrderType">The sortOrderType to create a SaveSortItem for.</param>
        public void AddSavedSortItem(string columnName, SortItem.SortOrderType sortOrderType)
        {
            // The order of calls is the restore order: the nth saved item goes to the nth row.
            SavedSortItems.Add(new SavedSortItem(columnName, sortOrderType));
        }


        /// <summary>
        /// Returns the ColumnSortOrder with the specified sortOrderType from the specified collection of columnSortOrders;
        /// returns a ColumnSortOrder(SortItem.ColumnType.NoColumn, SortItem.SortOrderType.Ascending) if not found.
        /// </summary>
        /// <param name="columnSortOrders"></param>
        /// <param name="sortOrderType"></param>
        /// <returns>ColumnSortOrder</returns>
        public static ColumnSortOrder FindSortOrder(ObservableCollection<ColumnSortOrder> columnSortOrders, SortItem.SortOrderType sortOrderType)
        {
            // The fallback is a new object, not one of columnSortOrders, so it matches no entry of
            // that list.
            ColumnSortOrder foundColumnSortOrder = new ColumnSortOrder(SortItem.ColumnType.NoColumn, SortItem.SortOrderType.Ascending);
            foreach (ColumnSortOrder columnSortOrder in columnSortOrders)
            {
                if (columnSortOrder.SortOrderType == sortOrderType)
                {
                    foundColumnSortOrder = columnSortOrder;
                    // The first match wins.
                    break;
                }
            }
            return foundColumnSortOrder;
        }
    }
}
