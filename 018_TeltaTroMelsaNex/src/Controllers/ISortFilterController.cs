using System.Collections.Generic;
using TeltaTro.MelsaNex.DataAccess;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// What the sort, filter and create-query dialogs ask of the browser that opened them.
    /// </summary>
    public interface ISortFilterController : IModalDialogController
    {
        string TableAlias { get; }
        List<SortColumn> Columns { get; }
        void ShowSortHelp();
        void ShowFilterHelp();
        void ShowCreateQueryHelp();
        bool IsValidDateTime(string str, ColumnFormatting colFormatting);
        string FormatEditString(string str, int columnIndex, bool formatToUI);
        string GetUnquotedString(string str);
        string GetValidTableIdentifier(string proposedName);
        bool IsTableNameInUse(string tableName);
        bool GenerateAndRunCommand(SortItemRowCollection sortItems, FilterItems filterItems, QueryType queryType, bool bRun);
        bool GenerateAndRunCreateQuery(string queryName, bool newBrowse, string newMapName, string existingMapId);
    }
}
