using System;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Converts a column value to a string value and vice versa.
    /// </summary>
    [ValueConversion(typeof(SortColumn), typeof(string))]
    public class SortColumnConverter : IValueConverter
    {
        /// <summary>
        /// This method takes a value which should be a SortColumn and converts 
        /// it to a string. If the sort column is null or not a SortColumn then
        /// the string.Empty will be returned.
        /// </summary>
        /// <param name="value">
        /// A SortColumn object value that is to be converted.
        /// </param>
        /// <param name="targetType">
        /// The target type should be a string. If it is not a string then a
        /// string will be returned.
        /// </param>
        /// <param name="parameter">Object - this isn't used.</param>
        /// <param name="culture">
        /// A CultureInfo object which provides information about the cultural 
        /// context.
        /// </param>
        /// <returns>A string that is the name of the column.</returns>
        public object Convert(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            //If there is no column present then return empty string
            SortColumn newValue = value as SortColumn;
            // Also covers values of other types, so the combo box text is empty rather than a type
            // name.
            if (newValue == null) 
            {
                return string.Empty;
            }
            
            //Return the name of the column
            return newValue.ToString();
        }

        /// <summary>
        /// This method takes a column name (as a string) used to look up a 
        /// column in the SortItemRowCollection columns list, and returns the
        /// corresponding column object from the columns list.
        /// </summary>
        /// <param name="value">
        /// A string which is the name of the column. 
        /// </param>
        /// <param name="targetType">
        /// The target type should be a SortColumn. If it is not a SortColumn
        /// then a SortColumn will be returned.
        /// </param>
        /// <param name="parameter">Object - this isn't used.</param>
        /// <param name="culture">
        /// A CultureInfo object which provides information about the cultural 
        /// context.
        /// </param>
        /// <returns>
        /// A SortColumn object for the original column name or null if the column name
        /// is incorrect.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            // Runs when the combo box loses focus (UpdateSourceTrigger=LostFocus), not on each
            // keystroke.
            string newColumnName = value as string;
            // Null text maps to no column. The SortItem setter then stores an empty column.
            if (newColumnName == null)
            {
                return null;
            }

            // Uses the static collection of the most recently opened dialog. Typed text may be a
            // name in any case or a position such as "col2" or "2". Unmatched text gives null,
            // which clears the row.
            SortColumn foundColumn = SortDialog.SortItemRowCollection.FindColumn(newColumnName);
            return foundColumn;
        }
    }
}
