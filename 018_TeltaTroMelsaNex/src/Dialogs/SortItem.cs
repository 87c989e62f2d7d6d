using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Collection = System.Collections.ObjectModel.ObservableCollection<TeltaTro.MelsaNex.Dialogs.ColumnSortOrder>;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// SortItem class implements the concept of a single sort. A single sort is one iteration of the sort panel
    /// where the sort order is defined.
    /// </summary>
    public class SortItem : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Column types available
        /// </summary>
        public enum ColumnType
        {
            StringColumn,
            NumericColumn,
            DateTimeColumn,
            LogicalColumn,
            /// <summary>
            /// Marks the empty placeholder column. A row with it counts as having no column, and
            /// its sort order is disabled.
            /// </summary>
            NoColumn,
            // the names 006's browser uses
            CHARACTER = StringColumn,
            NUMERIC = NumericColumn,
            DATE = DateTimeColumn,
            LOGICAL = LogicalColumn,
            // the names 006's Module1.GetSortColumnType uses
            String = StringColumn,
            Number = NumericColumn,
            DateTime = DateTimeColumn,
            Boolean = LogicalColumn
        }

        public enum SortOrderType { Ascending, Descending, AscendingOrder = Ascending }

        /// <summary>
        /// Gets a reference to the SortItemRowCollection instance.
        /// </summary>
        public readonly SortItemRowCollection SortItemRowCollection;

        /// <summary>
        /// Replaced, not edited, when the column type changes. The setter always notifies, so the
        /// order combo box picks up the new list.
        /// </summary>
        private Collection _sortOrders;
        /// <summary>
        /// Gets or sets the row's current iteration of the sort order.
        /// These will always be Ascending or Descending but if the user
        /// changes the sort column, this could change to Before or After.
        /// </summary>
        public Collection SortOrders
        {
            get => _sortOrders;
            set
            {
                _sortOrders = value;
                NotifyPropertyChanged("SortOrders");
            }
        }

        /// <summary>
        /// Gets and sets the current priority of this SortItem. This is possibly the only place
        /// in the code where priority needs to be set.
        /// </summary>
        internal int CurrentPriority;

        /// <summary>
        /// Gets or sets the Priority for this sort item.
        /// </summary>
        public string Priority
        {
            // CurrentPriority indexes Priorities: 0 for the first row and 1 for all later rows.
            get => SortItemRowCollection.Priorities[CurrentPriority];
            set
            {
                // Only strings in Priorities are valid here. FindValue gives the index of the
                // first match, for example 1 for the second entry, and Priorities.Count when
                // nothing matches.
                CurrentPriority = FindValue(SortItemRowCollection.Priorities, value);
                NotifyPropertyChanged("Priority");
            }
        }

        private SortColumn _sortColumn;
        /// <summary>
        /// Gets or sets the sort column.
        /// </summary>
        public SortColumn SortColumn
        {
            get => _sortColumn;
            set
            {
                // Null on either side counts as a type change, so the first assignment always
                // rebuilds SortOrders. Switching between two columns of one type keeps the current
                // SortOrders and selection.
                var columnTypeChanged = _sortColumn == null || value == null || (_sortColumn.ColumnType != value.ColumnType);
                // Null becomes an empty NoColumn column, so SortColumn is never null once set.
                _sortColumn = value ?? new SortColumn();
                // Must come after the field is assigned, since HasValidSortColumn reads it.
                EnableSortOrder = HasValidSortColumn;
                if (columnTypeChanged)
                {
                    ColumnSortOrder.UpdateColumnType(SortColumn.ColumnType);
                    UpdateSortOrders(SortColumn);
                }

                NotifyPropertyChanged("SortColumn");
            }
        }
        private ColumnSortOrder _columnSortOrder;
        /// <summary>
        /// Gets and sets the column sort order.
        /// </summary>
        public ColumnSortOrder ColumnSortOrder
        {
            get => _columnSortOrder;
            set
            {
                _columnSortOrder = value;
                NotifyPropertyChanged("ColumnSortOrder");
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this SortItem has a valid SortColumn.
        /// </summary>
        public bool HasValidSortColumn
        {
            get { return SortColumn != null && !(SortColumn.ColumnType == SortItem.ColumnType.NoColumn); }
        }

        private bool _enableSortOrder;
        /// <summary>
        /// If true, then the sort order is enabled.
        /// </summary>
        public bool EnableSortOrder
        {
            get => _enableSortOrder;
            set
            {
                _enableSortOrder = value;
                NotifyPropertyChanged("EnableSortOrder");
            }
        }

        private static int FindValue<T>(IEnumerable<T> enumerable, T value)
        {
            // Counts the entries before the first one whose text equals value's text.
            // string.CompareTo is culture-sensitive.
            return enumerable.TakeWhile(s => s.ToString().CompareTo(value.ToString()) != 0).Count();
        }

        /// <summary>
        /// Constructor. All columns are by default set to NoColumn and all all sort items 
        /// are disabled. Also add the sort orders and determine the current priority.
        /// </summary>
        public SortItem(SortItemRowCollection sortItemRowCollection)
        {
            SortItemRowCollection = sortItemRowCollection;
            // The first row is built while SortItems is still empty and gets 0. Every later row
            // gets 1. This relies on rows being added one by one after SortItems exists.
            CurrentPriority = (SortItemRowCollection.SortItems != null && SortItemRowCollection.SortItems.Count > 0) ? 1 : 0;

            //Default sort order to ascending and add every possible item.
            SortOrders = new Collection
            {
                new ColumnSortOrder(ColumnType.NoColumn, SortOrderType.Ascending),
                new ColumnSortOrder(ColumnType.NoColumn, SortOrderType.Descending)
            };
            // Set before SortColumn: that first SortColumn assignment rebuilds SortOrders and,
            // finding this non-null order, selects Ascending from the new collection.
            ColumnSortOrder = new ColumnSortOrder(ColumnType.NoColumn, SortOrderType.Ascending);
            SortColumn = new SortColumn();
        }

        /// <summary>
        /// Find the SortOrder which has the same string representation as the given string.
        /// </summary>
        /// <param name="strToFind"></param>
        /// <returns></returns>
        public ColumnSortOrder FindSortOrder(string strToFind)
        {
            // Returns null when no entry's text matches.
            return SortOrders.FirstOrDefault(sortorder => (sortorder.ToString() == strToFind));
        }

        /// <summary>
        /// A change in column will require a change in the corresponding SortOrders collection.
        /// This function makes that change and also tries to keep the ordering of sortOrders
        /// at the current setting (Ascending or Descending).
        /// </summary>
        /// <param name="sortColumn"></param>
        public void UpdateSortOrders(SortColumn sortColumn)
        {
            // Reads the field so the current direction carries over to the new collection, so
            // Descending stays Descending.
            ColumnSortOrder order = _columnSortOrder;
            SortOrderType typeToFind = (order != null) ? order.SortOrderType : SortOrderType.Ascending;

            SortOrders = new Collection
            {
                new ColumnSortOrder(sortColumn.ColumnType, SortOrderType.Ascending),
                new ColumnSortOrder(sortColumn.ColumnType, SortOrderType.Descending)
            };

            // With no current order, nothing is selected after the rebuild.
            if (order != null)
                foreach (ColumnSortOrder columnSortOrder in SortOrders)
                    if (columnSortOrder.SortOrderType == typeToFind)
                    {
                        // Picks the entry from the new collection so that the selected item is one
                        // of SortOrders.
                        ColumnSortOrder = columnSortOrder;
                        break;
                    }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// PropertyChanged Event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a PropertyChanged event.
        /// </summary>
        /// <param name="name">Name of the property that was changed.</param>
        private void NotifyPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
