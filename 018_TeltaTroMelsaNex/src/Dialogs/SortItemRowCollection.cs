using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using teldalin.Properties;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Class which models a collection of columns: SortColumnCollection.
    /// </summary>
    public class SortItemRowCollection : DependencyObject, INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<SortItem> _sortItems;
        /// <summary>
        /// Two entries: index 0 for the first row and 1 for every other row.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> Priorities
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<SortColumn> Columns
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<SortItem> SortItems
        {
            get => _sortItems;
            set
            {
                _sortItems = value;
                NotifyPropertyChanged("SortItems");
            }
        }

        /// <summary>
        /// Gets or sets the minimum column count, if available.
        /// </summary>
        public int MinimumColumnCount { get; set; }

        /// <summary>
        /// For a given string look up the SortColumn it belongs to. A string of the form "colN" (or just N)
        /// returns the column at that position; otherwise the column whose name matches, ignoring case.
        /// If no match is found then null is returned.
        /// </summary>
        /// <param name="strToFind">The string to look up.</param>
        /// <returns>the matching SortColumn.</returns>
        public SortColumn FindColumn(string strToFind)
        {
            // Null or empty text means no column, and callers get null.
            if (string.IsNullOrEmpty(strToFind))
            {
                return null;
            }

            var parsedStrToFind = strToFind.ToLower();

            //remove col prefix
            if (parsedStrToFind.StartsWith("col"))
            {
                parsedStrToFind = parsedStrToFind.Substring(3);
            }

            //if a column number is given, use it
            int i;
            // Position 0 is the empty placeholder, so valid positions run from 1 to Columns.Count
            // - 1. A numeric name is therefore read as a position first.
            if (int.TryParse(parsedStrToFind, out i) && i > 0 && i < Columns.Count)
            {
                return Columns[i];
            }

            // Matches against the original text, so a name that itself starts with "col" is still
            // found. ToLower uses the current culture.
            return Columns.FirstOrDefault(column => column.ToString().ToLower() == strToFind.ToLower());
            
        }

        /// <summary>
        /// SortItemRowCollection default constructor the list which is populated with strings only
        /// </summary>
        /// <param name="listColumns">List of columns</param>
        public SortItemRowCollection(IEnumerable<SortColumn> listColumns)
        {
            Priorities = new System.Collections.ObjectModel.ObservableCollection<string> {
               Resources.Sort_Sort_By,
               Resources.Sort_Then_By
            };

            // The placeholder at index 0 gives the combo box a blank entry for clearing a row and
            // makes position 1 the first real column.
            Columns = new System.Collections.ObjectModel.ObservableCollection<SortColumn> {
               new SortColumn("", -1, null, SortItem.ColumnType.NoColumn)
            };

            // Add listColumns parameter to the columns collection.
            foreach (SortColumn c in listColumns)
                Columns.Add(c);

            // Must be assigned before any SortItem is built, because the SortItem constructor
            // reads SortItems.Count to pick its priority.
            SortItems = new System.Collections.ObjectModel.ObservableCollection<SortItem>();
            // Exactly five rows, the most sort levels the dialog offers. Each is added before the
            // next is built, so only the first gets priority 0.
            SortItems.Add(new SortItem(this));
            SortItems.Add(new SortItem(this));
            SortItems.Add(new SortItem(this));
            SortItems.Add(new SortItem(this));
            SortItems.Add(new SortItem(this));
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
