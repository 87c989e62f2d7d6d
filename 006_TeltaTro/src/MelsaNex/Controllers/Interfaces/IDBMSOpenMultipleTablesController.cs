using System.Collections.Generic;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>What the dialog that opens several tables of a DBMS connection asks of its controller.</summary>
    public interface IDBMSOpenMultipleTablesController : IModalDialogController
    {
        IEnumerable<string> GetOwners();
        IEnumerable<DBMSOpenMultipleTablesDialog.ListItem> GetTables(string owner);
        bool isLastActiveWindowisMapper();
        void ShowHelp();
    }
}
