using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of DBMSOpenMultipleTablesController that talks to the core's DBMS connection:
    /// its owners (schemas) and their tables, the dialog, and the tables opened from it.
    /// </summary>
    public partial class DBMSOpenMultipleTablesController
    {
        private const uint WM_CLOSE = 0x0010;

        public DBMSOpenMultipleTablesController(ulong hConnection) : base(0x272C)
        {
            _hConnection = hConnection;
        }

        /// <summary>The owners (schemas) of the connection's tables.</summary>
        public virtual IEnumerable<string> GetOwners()
        {
            return Module1.GetConnectionOwners(_hConnection);
        }

        /// <summary>The tables of an owner, as the dialog lists them.</summary>
        public virtual IEnumerable<DBMSOpenMultipleTablesDialog.ListItem> GetTables(string owner)
        {
            return Module1.GetConnectionTables(_hConnection, owner).Select(table => new DBMSOpenMultipleTablesDialog.ListItem(owner, table)).ToList();
        }

        /// <summary>
        /// Shows the dialog; on OK the core's own Open dialog (mainOpenDlgHWND) is closed and the
        /// tables chosen are opened with the view chosen. True for OK.
        /// </summary>
        public unsafe bool ShowDBMSOpenMultipleTablesDialog(IntPtr owner, HWND__* mainOpenDlgHWND)
        {
            _dialog = new DBMSOpenMultipleTablesDialog(this, _preferredView);
            bool? result = _dialog.ShowModalDialog(owner, true);
            if (result != true)
                return false;
            _preferredView = _dialog.PreferredView;
            if (mainOpenDlgHWND != null && Module1.IsWindow((IntPtr)mainOpenDlgHWND) != 0)
            {
                Module1.SendMessageW((IntPtr)mainOpenDlgHWND, WM_CLOSE, 0uL, IntPtr.Zero);
                Module1.process_events();
            }
            List<DBMSOpenMultipleTablesDialog.ListItem> tables = _dialog.SelectedTables;
            last_tables = tables;
            foreach (DBMSOpenMultipleTablesDialog.ListItem table in tables)
            {
                last_owner = table.Owner;
                Module1.OpenConnectionTable(_hConnection, table.Owner, table.Name, _preferredView);
            }
            return true;
        }
    }
}
