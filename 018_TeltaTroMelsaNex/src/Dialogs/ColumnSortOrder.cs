/*
 * Pairs a sort column type with a sort order and turns the pair into localized text for display in
 * a combo box, through DisplayName and ToString. Setting either property raises PropertyChanged so
 * bound views can refresh. The static GetString overloads do the text mapping and need no
 * instance, so callers can build the same label directly, optionally wrapped in the context-menu
 * prefix format.
 */
using System.ComponentModel;
using System.Windows;
using teldalin.Properties;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Class that represents one sort column and sort order combination for use when displaying a column in a combo box.
    /// </summary>
    public class ColumnSortOrder : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults are no column and ascending order; with NoColumn the label is an empty string.
        /// </summary>
        private SortItem.ColumnType _columnType = SortItem.ColumnType.NoColumn;
        private SortItem.SortOrderType _sortOrderType = SortItem.SortOrderType.AscendingOrder;

        public SortItem.ColumnType ColumnType
        {
            get { return _columnType; }
            set
            {
                _columnType = value;
                NotifyPropertyChanged("ColumnType");
            }
        }

        public SortItem.SortOrderType SortOrderType
        {
            get { return _sortOrderType; }
            set
            {
                _sortOrderType = value;
                NotifyPropertyChanged("SortOrderType");
            }
        }

        public ColumnSortOrder(SortItem.ColumnType columnType, SortItem.SortOrderType sortOrderType)
        {
            ColumnType = columnType;
            SortOrderType = sortOrderType;
            NotifyPropertyChanged("ColumnSortOrder");
        }
        
        public void UpdateColumnType(SortItem.ColumnType columnType)
        {
            ColumnType = columnType;
        }

        #region "Properties"
        /// <summary>
        /// Computed on each read from the current ColumnType and SortOrderType, so it always
        /// matches ToString.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return ToString();
            }
        }

        #endregion "Properties"


        public override string ToString()
        {
            return GetString(ColumnType, SortOrderType);
        }

        public static string GetString(SortItem.ColumnType columnType, SortItem.SortOrderType sortOrderType)
        {
            return GetString(columnType, sortOrderType, false);
        }

        /// <summary>
        /// Any order other than AscendingOrder takes the second text, so NumericColumn with a
        /// descending order yields Sort_Order_Largest_To_Smallest. NoColumn, or a column type the
        /// switch does not list, leaves the label empty.
        /// </summary>
        public static string GetString(SortItem.ColumnType columnType, SortItem.SortOrderType sortOrderType, bool addSortMenuPrefix)
        {
            string str = "";

            if (columnType != SortItem.ColumnType.NoColumn)
            {
                switch (columnType)
                {
                    case SortItem.ColumnType.StringColumn:
                        str = sortOrderType == SortItem.SortOrderType.AscendingOrder ? Resources.Sort_Order_AtoZ : Resources.Sort_Order_ZtoA;
                        break;

                    case SortItem.ColumnType.NumericColumn:
                        str = sortOrderType == SortItem.SortOrderType.AscendingOrder ? Resources.Sort_Order_Smallest_To_Largest : Resources.Sort_Order_Largest_To_Smallest;
                        break;

                    case SortItem.ColumnType.DateTimeColumn:
                        str = sortOrderType == SortItem.SortOrderType.AscendingOrder ? Resources.Sort_Order_Oldest_To_Newest : Resources.Sort_Order_Newest_To_Oldest;
                        break;

                    case SortItem.ColumnType.LogicalColumn:
                        str = sortOrderType == SortItem.SortOrderType.AscendingOrder ? Resources.Sort_Order_False_Then_True : Resources.Sort_Order_True_Then_False;
                        break;
                }
            }

            // The prefix is applied even when the label is empty, giving the prefix format with an
            // empty argument.
            if (addSortMenuPrefix)
            {
                // Sort_Context_Menu_Prefix is used as a format string whose first placeholder
                // receives the label.
                return string.Format(Resources.Sort_Context_Menu_Prefix, str);
            }

            return str;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Internal so other types in the same assembly can raise the notification; the null check
        /// skips raising when nothing has subscribed.
        /// </summary>
        internal void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged
    }
}
