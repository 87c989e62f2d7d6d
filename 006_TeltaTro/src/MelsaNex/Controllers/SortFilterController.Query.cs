using System;
using System.Collections.Generic;
using System.Text;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of SortFilterController that turns the sort and filter choices into MapBasic: the
    /// order-by and where text, and the statement (for the core) or the query (for the browser)
    /// that applies them.
    /// </summary>
    public partial class SortFilterController
    {
        /// <summary>The browser's column expressions: the select list of the sorted and filtered view.</summary>
        private string _fieldList;

        /// <summary>
        /// tableAlias is the browser's own table (what is sorted and filtered); displayTableAlias is
        /// the table it shows now.
        /// </summary>
        public SortFilterController(long dataGridWin, ulong hDataGridDoc, string tableAlias, string displayTableAlias)
        {
            _dataGridWin = dataGridWin;
            _hDataGridDoc = hDataGridDoc;
            _tableAlias = tableAlias;
            _displayTableAlias = displayTableAlias;
            _windowTitle = InteropUtility.GetCaption(dataGridWin);
            _columns = new List<SortColumn>();

            List<string> fields = new List<string>();
            DataGridController dataGridController = Module1.GetDataGridController(dataGridWin);
            if (dataGridController != null)
            {
                IList<TeltaTroColumn> columns = dataGridController.GetDataProvider().Columns;
                for (int i = 0; i < columns.Count; i++)
                {
                    string originalColumnName = null;
                    string objectExpression = null;
                    bool hasObjectWidth = false;
                    string expression = dataGridController.GetColumnExpression(columns[i].Name, ref originalColumnName, ref objectExpression, ref hasObjectWidth) ?? columns[i].Name;
                    fields.Add(expression);
                    // An object column sorts by its object expression.
                    _columns.Add(new SortColumn(columns[i].Name, i, hasObjectWidth ? objectExpression : expression, GetColumnType(columns[i])));
                }
            }
            _fieldList = (fields.Count > 0) ? string.Join(", ", fields) : "*";
        }

        /// <summary>
        /// With bRun the statement that states the new sort and filter goes to the core, which
        /// hands it back to the browser's controller; without, the query that makes the sorted and
        /// filtered view runs, and the browser shows it.
        /// </summary>
        public virtual bool GenerateAndRunCommand(SortItemRowCollection sortItems, FilterItems filterItems, QueryType queryType, bool bRun)
        {
            DataGridController dataGridController = Module1.GetDataGridController(_dataGridWin);
            if (bRun)
            {
                string command = GeneratePublicCommand(sortItems, filterItems, queryType);
                // Nothing left to sort or filter: the statement shows the table itself again.
                if (command == null && dataGridController != null)
                {
                    command = dataGridController.GeneratePublicUnsortCommand();
                }
                return command != null && InteropUtility.RunMapBasicCommand(command, true, false);
            }

            if (dataGridController == null)
            {
                return false;
            }
            string resultTable = GetValidTableIdentifier(null);
            string internalCommand = GenerateInternalCommand(sortItems, filterItems, resultTable);
            if (internalCommand == null)
            {
                dataGridController.ResetToOriginalTable(true);
                return true;
            }
            if (!InteropUtility.RunMapBasicCommand(internalCommand, true, false))
            {
                return false;
            }
            dataGridController.ShowSortFilterResult(queryType, sortItems, filterItems, resultTable);
            return true;
        }

        /// <summary>Text between double quotes, with doubled quotes made single.</summary>
        public virtual string GetUnquotedString(string str)
        {
            if (str == null || str.Length < 2 || !str.StartsWith("\"") || !str.EndsWith("\""))
            {
                return str;
            }
            return str.Substring(1, str.Length - 2).Replace("\"\"", "\"");
        }

        /// <summary>
        /// The proposed name as a MapBasic identifier: characters other than letters, digits and _
        /// become _, and a leading digit gets a _ before it. With no name, the first "QueryN" no
        /// open table has.
        /// </summary>
        public virtual string GetValidTableIdentifier(string proposedName)
        {
            if (string.IsNullOrEmpty(proposedName))
            {
                string name;
                int n = 0;
                do
                {
                    name = "Query" + (++n);
                }
                while (IsTableNameInUse(name));
                return name;
            }
            StringBuilder identifier = new StringBuilder(proposedName.Length + 1);
            if (char.IsDigit(proposedName[0]))
            {
                identifier.Append('_');
            }
            foreach (char c in proposedName)
            {
                identifier.Append((char.IsLetterOrDigit(c) || c == '_') ? c : '_');
            }
            return identifier.ToString();
        }

        public virtual bool IsTableNameInUse(string tableName)
        {
            return InteropUtility.TableAliasToHandle(tableName) != 0;
        }

        /// <summary>
        /// The filters' conditions joined with And: the public ones (as the statement names the
        /// columns) or the internal ones (over the table's own expressions). Null with no filter.
        /// </summary>
        private string GenerateWhereClause(FilterItems filterItems, bool bPublic)
        {
            List<string> conditions = new List<string>();
            foreach (FilterItem filter in filterItems.Filters)
            {
                string condition = bPublic ? filter.PublicCondition : filter.InternalCondition;
                if (!string.IsNullOrWhiteSpace(condition))
                {
                    conditions.Add(condition.Trim());
                }
            }
            return (conditions.Count > 0) ? string.Join(" And ", conditions) : null;
        }

        /// <summary>
        /// The rows' chosen columns in order, each followed by Desc when sorted descending; rows
        /// with no column chosen are left out. Internally a column goes by its expression, in the
        /// statement by its name, or as colN (N counted from 1) where its name is not its
        /// expression. Null with no column chosen.
        /// </summary>
        private string GenerateInternalOrderBy(SortItemRowCollection sortItems, bool bInternal)
        {
            List<string> terms = new List<string>();
            foreach (SortItem item in sortItems.SortItems)
            {
                if (!item.HasValidSortColumn)
                {
                    continue;
                }
                SortColumn column = item.SortColumn;
                string term;
                if (bInternal)
                {
                    term = column.Expression;
                }
                else
                {
                    term = string.Equals(column.Name, column.Expression, StringComparison.OrdinalIgnoreCase) ? column.Name : string.Format("col{0}", column.Index + 1);
                }
                if (item.ColumnSortOrder != null && item.ColumnSortOrder.SortOrderType == SortItem.SortOrderType.Descending)
                {
                    term += " Desc";
                }
                terms.Add(term);
            }
            return (terms.Count > 0) ? string.Join(", ", terms) : null;
        }

        private static SortItem.ColumnType GetColumnType(TeltaTroColumn column)
        {
            if (column.IsString)
            {
                return SortItem.ColumnType.StringColumn;
            }
            if (column.IsLogical)
            {
                return SortItem.ColumnType.LogicalColumn;
            }
            return column.IsDate ? SortItem.ColumnType.DateTimeColumn : SortItem.ColumnType.NumericColumn;
        }
    }
}
