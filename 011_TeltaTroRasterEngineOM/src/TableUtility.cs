namespace TeltaTro.RasterEngine.OM
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using TeltaTro.Types;

    /// <summary>
    /// Raster AddIn Table Utility Class
    /// </summary>
    public class TableUtility
    {
        /// <summary>
        /// Adds a new Table List to the Storage .
        /// </summary>
        /// <param name="tablelist">Table List</param>
        public void AddNewTableList(IEnumerable<string> tablelist)
        {
            foreach (var tablealias in tablelist)
            {
                if (!string.IsNullOrEmpty(tablealias))
                {
                    this.AddNewTable(tablealias);
                }
            }
        }

        /// <summary>
        /// Adds a new table to the list.
        /// </summary>
        /// <param name="tablealias">Table Alias</param>
        public void AddNewTable(string tablealias)
        {
            var table = new MiTable(tablealias);
            MiUtility.Instance.AddMiTable(table);
        }

        /// <summary>
        /// Rename of table event event.
        /// </summary>
        /// <param name="e">The <see cref="TableRenameEventArgs"/> instance containing the event data.</param>
        public void ReNameTable(TableRenameEventArgs e)
        {
            MiUtility.Instance.OnRenameTableEventEvent(e);
        }

        /// <summary>
        /// Removes the given table name.
        /// </summary>
        /// <param name="tablealias">Name of the table.</param>
        public void RemoveTable(string tablealias)
        {
            var mapperUtility = new MapperUtility();
            var table =
                MiUtility.Instance.TableList.FirstOrDefault(
                    v => v.TableAlias.Equals(tablealias, StringComparison.InvariantCultureIgnoreCase));
            if (table != null)
            {
                MiUtility.Instance.RemoveMiTable(table);
                mapperUtility.RemoveAllLayersForClosedTable(tablealias);
            }
        }

        /// <summary>
        /// Finds all tables.
        /// </summary>
        public void FindAndAddAllTables()
        {
            var numOfTables = MiMapBasicUtility.EvalMapBasicCommand(string.Format(CultureInfo.InvariantCulture, "NumTables()"));
            int.TryParse(numOfTables, out var numOfTablesInt);
            for (var index = 1; index <= numOfTablesInt; index++)
            {
                // Info code 1 gives the table name and code 3 the table type; both are built with
                // the invariant culture so the command text never depends on locale.
                var tableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format(CultureInfo.InvariantCulture, "TableInfo({0}, {1} )", index, 1));
                if (!string.IsNullOrEmpty(tableName))
                {
                    // Don't connect any result sets
                    var tableType = MiMapBasicUtility.EvalMapBasicCommand(string.Format(CultureInfo.InvariantCulture, "TableInfo({0}, {1} )", index, 3));
                    // A type that fails to parse becomes 0, which is Unknown rather than
                    // QueryResult, so such tables are still added.
                    int.TryParse(tableType, out var tableTypeInt);
                    // Query result tables are skipped; every other type, including views and
                    // raster images, is registered.
                    if (tableTypeInt != (int)TableType.QueryResult)
                    {
                        this.AddNewTable(tableName);
                    }
                }
            }
        }
    }
}
