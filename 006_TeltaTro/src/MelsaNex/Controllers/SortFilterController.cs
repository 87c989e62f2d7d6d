/*
 * Opens modal sort, filter and create-query dialogs for one data grid window, and turns sort and
 * filter choices into command strings. The grid's DataGridController is looked up through Module1
 * from _dataGridWin on each call, so each method has its own fallback for when the grid is not
 * found. Commands are built by joining token text, fetched by numeric id, with the grid's window
 * id. GeneratePublicCommand takes its clauses from GeneratePublicShortCommand, and both that
 * method and GenerateInternalCommand call GenerateInternalOrderBy and GenerateWhereClause.
 * GenerateAndRunCreateQuery runs its commands one after another, and each one runs only if the
 * previous one succeeded.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xaml;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using __miretain = System.Collections;
using __mbretain = System.Collections.Generic;
using __mcretain = System.ComponentModel;
namespace TeltaTro.MelsaNex.Controllers
{
    public partial class SortFilterController : ModalDialogController, ISortFilterController
    {
        /// <summary>
        /// Grid window handle stored as a long. It is the key for Module1.GetDataGridController, it
        /// becomes the window id placed in commands, and Window returns it as an IntPtr.
        /// </summary>
        private long _dataGridWin;
        private ulong _hDataGridDoc;
        private SortDialog _sortDialog;
        private FilterDialog _filterDialog;
        private CreateQueryDialog _createQueryDialog;
        private string _windowTitle;
        private string _tableAlias;
        private string _displayTableAlias;
        private List<SortColumn> _columns;
        /// <summary>
        /// Taken from the grid each time the filter dialog opens, before the dialog has a chance to
        /// change the grid.
        /// </summary>
        private int _originalLeftmostColumn;

        public virtual void ShowSortDialog(IntPtr owner)
        {
            // The sort dialog is not created here; if none has been assigned, the call does
            // nothing.
            if (this._sortDialog != null)
            {
                this._sortDialog.ShowModalDialog(owner, true);
            }
        }

        public virtual void ShowFilterDialog(IntPtr owner, int colIndex, string originalColName, string colName, string originalExpression, string colExpression, SortItem.ColumnType colType, ColumnFormatting colFormatting)
        {
            // Stays null when no grid controller is found or the grid is toggled off. The dialog
            // then opens without existing filters, and the limit check below is skipped.
            FilterItems filterItems = null;
            DataGridController dataGridController = Module1.GetDataGridController(this._dataGridWin);
            if (dataGridController != null)
            {
                if (!dataGridController.IsToggledOff())
                {
                    filterItems = dataGridController.FilteredItems;
                }

                this._originalLeftmostColumn = dataGridController.LeftmostColumn;
            }

            // At the limit of 100 filters, adding a new expression shows a message instead of the
            // dialog. An expression that is already a filter can still be edited, because
            // HasFilter lets it through.
            if ((filterItems != null) && (filterItems.Filters != null) && (filterItems.Filters.Count == 100) && !filterItems.HasFilter(originalExpression))
            {
                InteropUtility.ShowMessage(InteropUtility.GetResString(0x41e));
            }
            else
            {
                // A new dialog is created on every call and replaces the one held from earlier
                // calls.
                this._filterDialog = new FilterDialog(this, filterItems, colIndex, originalColName, colName, originalExpression, colExpression, colType, colFormatting);
                this._filterDialog.ShowModalDialog(owner, true);
            }
        }

        public virtual void ShowCreateQueryDialog(IntPtr owner, string browserTitle, string defaultQuery, [MarshalAs(UnmanagedType.U1)] bool isMappable)
        {
            // The two lists are filled in the same order, so index i in both refers to the same
            // map: stringList holds the window ids as text and stringList2 holds the captions.
            List<long> mapWindowList = InteropUtility.GetMapWindowList();
            List<string> stringList2 = new List<string>();
            List<string> stringList = new List<string>();
            long activeMap = InteropUtility.GetActiveMap();
            // Stays 0 when the map list is null or no map is active. For example, maps A, B and C
            // with B active give an index of 1.
            int activeMapIndex = 0;
            int mapIndex = 0;
            if (mapWindowList != null)
            {
                foreach (long mapWindow in mapWindowList)
                {
                    int id = InteropUtility.MapBasicWindowIDFromWindow(mapWindow);
                    stringList.Add(id.ToString());
                    stringList2.Add(InteropUtility.GetCaption(mapWindow));
                    if (mapWindow == activeMap)
                    {
                        activeMapIndex = mapIndex;
                    }
                    mapIndex++;
                }
            }
            this._createQueryDialog = new CreateQueryDialog(this, browserTitle, defaultQuery, isMappable, stringList2, stringList, activeMapIndex);
            this._createQueryDialog.ShowModalDialog(owner, true);
        }

        public virtual string TableAlias
        {
            get
            {
                return this._tableAlias;
            }
        }

        public virtual IntPtr Window
        {
            get
            {
#pragma warning disable 618
                return (IntPtr) this._dataGridWin;
#pragma warning restore 618
            }
        }

        public virtual List<SortColumn> Columns
        {
            get
            {
                return this._columns;
            }
        }

        public virtual void ShowSortHelp()
        {
            InteropUtility.OpenHelpContext(0x271e);
        }

        public virtual void ShowFilterHelp()
        {
            InteropUtility.OpenHelpContext(0x271f);
        }

        public virtual void ShowCreateQueryHelp()
        {
            InteropUtility.OpenHelpContext(0x2720);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValidDateTime(string str, ColumnFormatting colFormatting)
        {
            // At most one flag is set. Any other formatting passes all three flags as false.
            bool isDateTime = false;
            bool isDate = false;
            bool isTime = false;
            if (colFormatting == ColumnFormatting.DateTime)
            {
                isDateTime = true;
            }
            else if (colFormatting == ColumnFormatting.Date)
            {
                isDate = true;
            }
            else if (colFormatting == ColumnFormatting.Time)
            {
                isTime = true;
            }
            return InteropUtility.IsValidDateTime(str, isDateTime, isDate, isTime);
        }

        public virtual string FormatEditString(string str, int columnIndex, [MarshalAs(UnmanagedType.U1)] bool formatToUI)
        {
            DataGridController dataGridController = Module1.GetDataGridController(this._dataGridWin);
            // When no grid controller is found, the input comes back unchanged.
            if (dataGridController != null)
            {
                return dataGridController.FormatEditString(str, columnIndex, formatToUI);
            }
            return str;
        }

        public virtual string GeneratePublicCommand(SortItemRowCollection sortItems, FilterItems filterItems, QueryType queryType)
        {
            // These three query types return a fixed command and ignore sortItems and filterItems.
            // All other types use the shared four-part prefix followed by the sort and filter
            // clauses.
            if (queryType == QueryType.SQLUpdate)
            {
                return string.Format("{0} {1} {2} {3} {4} {5}", new object[] { InteropUtility.TokenText(0x43f), InteropUtility.TokenText(0x41d), InteropUtility.TokenText(0x467), InteropUtility.MapBasicWindowIDFromWindow(this._dataGridWin), InteropUtility.TokenText(0x87a), InteropUtility.TokenText(0x519) });
            }
            if (queryType == QueryType.SQLUpdateInPlace)
            {
                return string.Format("{0} {1} {2} {3} {4} {5} {6} {7}", new object[] { InteropUtility.TokenText(0x43f), InteropUtility.TokenText(0x41d), InteropUtility.TokenText(0x467), InteropUtility.MapBasicWindowIDFromWindow(this._dataGridWin), InteropUtility.TokenText(0x456), InteropUtility.TokenText(0x519), InteropUtility.TokenText(0x87a), InteropUtility.TokenText(0x519) });
            }
            if (queryType == QueryType.SQLInsert)
            {
                return string.Format("{0} {1} {2} {3} {4}", new object[] { InteropUtility.TokenText(0x43f), InteropUtility.TokenText(0x41d), InteropUtility.TokenText(0x467), InteropUtility.MapBasicWindowIDFromWindow(this._dataGridWin), InteropUtility.TokenText(0xa0c) });
            }
            string command = string.Format("{0} {1} {2} {3}", new object[] { InteropUtility.TokenText(0x43f), InteropUtility.TokenText(0x41d), InteropUtility.TokenText(0x467), InteropUtility.MapBasicWindowIDFromWindow(this._dataGridWin) });
            string shortCommand = this.GeneratePublicShortCommand(sortItems, filterItems);
            // Null when neither sorting nor filtering produced a clause, so the caller gets no
            // command at all rather than a bare prefix.
            if (shortCommand != null)
            {
                return (command + " " + shortCommand);
            }
            return null;
        }

        public virtual string GeneratePublicShortCommand(SortItemRowCollection sortItems, FilterItems filterItems)
        {
            // Starts as null. Concatenating null with a string gives just the string, so the first
            // clause appended needs no special case.
            string command = null;
            bool hasOrderBy = false;
            if (sortItems != null)
            {
                // Passes false here, while GenerateInternalCommand passes true for the same
                // collection.
                string orderBy = this.GenerateInternalOrderBy(sortItems, false);
                if ((orderBy != null) && (orderBy.Length > 0))
                {
                    command = command + string.Format("{0} {1} {2}", InteropUtility.TokenText(0x456), InteropUtility.TokenText(0x506), orderBy);
                    hasOrderBy = true;
                }
            }
            if (filterItems != null)
            {
                // The where clause is generated with true here, while GenerateInternalCommand
                // passes false.
                string whereClause = this.GenerateWhereClause(filterItems, true);
                if ((whereClause != null) && (whereClause.Length > 0))
                {
                    if (hasOrderBy)
                    {
                        command = command + " ";
                    }
                    command = command + string.Format(" {0} {1} {2}", InteropUtility.TokenText(0x87a), InteropUtility.TokenText(0x445), whereClause);
                    // Returns as soon as a where clause is added. With sort clause X and where
                    // clause Y, the result is "T1 T2 X" + " " + " T3 T4 Y". With only Y, it starts
                    // with a leading space.
                    return command;
                }
            }
            // Null when no clause was produced; otherwise the result holds only the order clause.
            if (!hasOrderBy)
            {
                return null;
            }
            return command;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GenerateAndRunCreateQuery(string queryName, [MarshalAs(UnmanagedType.U1)] bool newBrowse, string newMapName, string existingMapId)
        {
            // The first command carries the grid's window id and queryName, and queryName is
            // inserted without quotes.
            string command = string.Format("{0} {1} {2} {3} {4} {5} {6}", new object[] { InteropUtility.TokenText(0x420), InteropUtility.TokenText(0xa0d), InteropUtility.TokenText(0x42a), InteropUtility.TokenText(0x467), InteropUtility.MapBasicWindowIDFromWindow(this._dataGridWin), InteropUtility.TokenText(0x432), queryName });
            bool succeeded = InteropUtility.RunMapBasicCommand(command, true, false);
            if (succeeded)
            {
                if (newBrowse)
                {
                    // The asterisk in the format string is the column list of the new browse
                    // command for the query.
                    command = string.Format("{0} * {1} {2}", InteropUtility.TokenText(0x41d), InteropUtility.TokenText(0x42a), queryName);
                    succeeded = InteropUtility.RunMapBasicCommand(command, true, false);
                }
                if (succeeded)
                {
                    // A non-null newMapName takes precedence over existingMapId. An empty
                    // newMapName still runs the map command but skips the rename step.
                    if (newMapName != null)
                    {
                        command = string.Format("{0} {1} {2}", InteropUtility.TokenText(0x51f), InteropUtility.TokenText(0x42a), queryName);
                        succeeded = InteropUtility.RunMapBasicCommand(command, true, false);
                        if (succeeded && (newMapName.Length > 0))
                        {
                            // Embedded quotes are doubled so the name stays one quoted literal;
                            // for example, a name containing "A" is written with ""A"" inside the
                            // outer quotes. FrontWindow() refers to the window the previous
                            // command just opened.
                            command = string.Format("{0} {1} FrontWindow() {2} \"{3}\" ", new object[] { InteropUtility.TokenText(0x43f), InteropUtility.TokenText(0x467), InteropUtility.TokenText(0x540), newMapName.Replace("\"", "\"\"") });
                            succeeded = InteropUtility.RunMapBasicCommand(command, true, false);
                        }
                    }
                    else if (existingMapId != null)
                    {
                        command = string.Format("{0} {1} {2} {3} {4} {5} {6}", new object[] { InteropUtility.TokenText(0x41a), InteropUtility.TokenText(0x51f), InteropUtility.TokenText(0x467), existingMapId, InteropUtility.TokenText(0x619), InteropUtility.TokenText(0x44e), queryName });
                        succeeded = InteropUtility.RunMapBasicCommand(command, true, false);
                    }
                }
            }
            // False as soon as any step fails; the steps after it are not run.
            return succeeded;
        }

        private string GenerateInternalCommand(SortItemRowCollection sortItemRowCollection, FilterItems filterItems, string resultTable)
        {
            // Builds the command from _fieldList and _tableAlias of this controller.
            string command = string.Format("{0} {1} {2} {3}", new object[] { InteropUtility.TokenText(0x43e), this._fieldList, InteropUtility.TokenText(0x42a), this._tableAlias });
            bool hasOrderBy = false;
            bool hasWhere = false;
            if (sortItemRowCollection != null)
            {
                string orderBy = this.GenerateInternalOrderBy(sortItemRowCollection, true);
                if ((orderBy != null) && (orderBy.Length > 0))
                {
                    command = command + string.Format(" {0} {1} {2}", InteropUtility.TokenText(0x456), InteropUtility.TokenText(0x506), orderBy);
                    hasOrderBy = true;
                }
            }
            if (filterItems != null)
            {
                string whereClause = this.GenerateWhereClause(filterItems, false);
                if ((whereClause != null) && (whereClause.Length > 0))
                {
                    command = command + string.Format(" {0} {1}", InteropUtility.TokenText(0x445), whereClause);
                    hasWhere = true;
                }
            }
            // Returns null when there is neither a sort clause nor a where clause, so no result
            // table command is produced.
            if (!hasWhere && !hasOrderBy)
            {
                return null;
            }
            // Appends the result table name and a closing token, then " Hide".
            command = command + string.Format(" {0} {1} {2}", InteropUtility.TokenText(0x432), resultTable, InteropUtility.TokenText(0x73f));
            command = command + " Hide";
            return command;
        }

        /// <summary>
        /// Same order-by text as the public short command, because both pass false.
        /// </summary>
        private string GenerateOrderBy(SortItemRowCollection sortItems)
        {
            return this.GenerateInternalOrderBy(sortItems, false);
        }
    }
}
