using System.ComponentModel;
using System.Windows;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Class SortColumn models a column for the Sort By or Then By columns
    /// </summary>
    public class SortColumn : DependencyObject, INotifyPropertyChanged
    {
        ///<summary>Gets or sets the sort column name.</summary>
        ///<value>Sort column name.</value>       
        public string Name { get; set; }

        /// <summary>
        /// Index of this column in the collection.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets the expression for this column (used later to create the SQL).
        /// </summary>
        public string Expression { get; private set; }

        /// <summary>
        /// Starts as StringColumn, the enum's first value, until the constructor assigns a type.
        /// </summary>
        private SortItem.ColumnType _columnType;
        /// <summary>
        /// Notifies only when the value actually differs, so assigning the same type raises no
        /// PropertyChanged event.
        /// </summary>
        public SortItem.ColumnType ColumnType
        {
            get => this._columnType;
            set
            {
                if (this._columnType == value)
                {
                    return;
                }
                this._columnType = value;
                this.NotifyPropertyChanged("ColumnType");
            }
        }

        /// <summary>
        /// Creates a new instance of a <see cref="SortColumn"/> class.
        /// </summary>
        public SortColumn() : this("", -1, "", SortItem.ColumnType.NoColumn)
        {
        }

        /// <summary>
        /// Creates a new instance of a <see cref="SortColumn"/> class.
        /// </summary>
        /// <param name="name">Column name.</param>
        /// <param name="index">Index of this column in the collection.</param>
        /// <param name="expression">Expression for this column (used later to create the SQL).</param>
        /// <param name="columnType">Type of this column.</param>
        public SortColumn(string name, int index, string expression, SortItem.ColumnType columnType)
        {
            this.Name = name;
            this.Index = index;
            this.Expression = expression;
            // Goes through the setter, but no handlers can be attached yet. The parameterless form
            // gives an empty name and NoColumn, which SortItem treats as no column chosen.
            this.ColumnType = columnType;
        }

        /// <summary>
        /// Returns the Column as a string. 
        /// </summary>
        /// <returns>SortColumn as a string.</returns>
        public override string ToString()
        {
            // Name is what the converter shows in the combo box and what FindColumn compares
            // against, so changing this output changes lookups too.
            return this.Name;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// PropertyChanged Event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property that was changed.</param>
        internal void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
