/*
 * Exposes a native database connection handle and application state to a modal dialog that opens
 * several tables. Each question about the connection, the last active window or the selection is
 * forwarded to a native Module1 call. The owner, the table list and the two filter settings are
 * static, so every instance shares them and they outlast any one dialog. The preferred view is
 * kept per instance.
 */
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class DBMSOpenMultipleTablesController : ModalDialogController, IDBMSOpenMultipleTablesController
    {
        private DBMSOpenMultipleTablesDialog _dialog;
        public static string last_owner;
        public static List<DBMSOpenMultipleTablesDialog.ListItem> last_tables;
        /// <summary>
        /// Native connection handle passed to the Module1 connection tests and returned as a
        /// UIntPtr by Handle.
        /// </summary>
        private ulong _hConnection;
        private static int _tableFilter;
        private static int _tableTypes;
        private int _preferredView;

        /// <summary>
        /// Sets the starting filter values. ResetFilterToDefaults writes the same two numbers, so
        /// the two places must change together.
        /// </summary>
        static DBMSOpenMultipleTablesController()
        {
            last_owner = null;
            last_tables = null;
            _tableTypes = 3;
            _tableFilter = 49;
        }

        public virtual void ClearLastOwner()
        {
            last_owner = null;
        }

        public DBMSOpenMultipleTablesDialog Dialog() => 
            this._dialog;

        /// <summary>
        /// Returns null for any owner and table.
        /// </summary>
        public virtual DBMSOpenMultipleTablesDialog.DBMSTableDef GetTableDef(string owner, string table) => 
            null;

        public int GetPreferredView() => 
            this._preferredView;

        /// <summary>
        /// get_last_active_window(1L) returns a nonzero value when a window is found and zero when
        /// there is none.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool isLastActiveWindowisMapper() => 
            Module1.get_last_active_window(1L) != 0;

        /// <summary>
        /// sel_isempty returns zero when something is selected, so the test is inverted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool isSelection() => 
            (Module1.sel_isempty() == 0);

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsOracleConnection()
        {
            return Module1.IsOracle(this._hConnection) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSnowflakeConnection()
        {
            return Module1.srv_IsSnowflakeConnection(this._hConnection) != 0;
        }

        /// <summary>
        /// Returns 0 when no window is found; otherwise returns the MapBasic ID that InteropUtility
        /// maps from the native window value.
        /// </summary>
        public virtual int GetLastActiveWindowMapper()
        {
            long window = Module1.get_last_active_window(1L);
            if (window != 0L)
            {
                return InteropUtility.MapBasicWindowIDFromWindow(window);
            }
            return 0;
        }

        public virtual UIntPtr Handle() => 
            ((UIntPtr) this._hConnection);

        public virtual void ResetFilterToDefaults()
        {
            _tableTypes = 3;
            _tableFilter = 49;
        }

        public virtual void RunMapBasicCommand(string command)
        {
            InteropUtility.RunMapBasicCommandNoPost(command);
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(0x272C);
        }

        public void SetPreferredView(int view)
        {
            this._preferredView = view;
        }
    }
}
