using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The half of TlvModelOps for the table list's commands: which of them the tables chosen
    /// allow (the menu's items are enabled to match), the MapBasic that browses or closes a
    /// table, and the core's dialogs for the others.
    /// </summary>
    public partial class TlvModelOps
    {
        /// <summary>The commands that act on one table only.</summary>
        private static readonly int[] SingleTableCommands = { 2605, 2606, 2607, 2608, 2610, 2613 };

        /// <summary>
        /// Whether the command can run on the tables chosen: every command needs tables (not
        /// kinds of table) chosen; some need just one, Refresh one that can be refreshed
        /// (linked, DBMS, FME or query), copying query strings a query, WMS or WFS table,
        /// copying paths and opening the folder a table with a file, the metadata and Add
        /// to Library the library service.
        /// </summary>
        public static bool CanExecuteTableListCommand(List<TlvTableDefinition> tables, enSelectionType selectionType, int commandId)
        {
            if (selectionType != enSelectionType.Table || tables == null || tables.Count == 0)
                return false;
            if (SingleTableCommands.Contains(commandId) && tables.Count != 1)
                return false;
            switch (commandId)
            {
                case 2605:
                    return IsOfType(tables[0], enTableType.LINKED, enTableType.DBMS, enTableType.FME, enTableType.QUERIES);
                case 2614:
                    return tables.Any(table => IsOfType(table, enTableType.QUERIES, enTableType.WMS, enTableType.WFS));
                case 2616:
                case 2617:
                    return tables.Any(table => !string.IsNullOrWhiteSpace(table.Path));
                case 2610:
                case 2611:
                    return Module1.IsLibraryServiceEnabled() != 0;
                default:
                    return commandId >= 2601 && commandId <= 2617;
            }
        }

        /// <summary>Enables each of the table list's menu items as the tables chosen allow.</summary>
        public static void SetContextMenuState(List<TlvTableDefinition> tables, enSelectionType selectionType)
        {
            for (int commandId = 2601; commandId <= 2617; commandId++)
                InteropUtility.EnableMenu(commandId, (short)(CanExecuteTableListCommand(tables, selectionType, commandId) ? 1 : 0));
        }

        public static unsafe bool GetMBForTableBrowse(ulong ulTableHandle, ref string MBCommandString)
        {
            if (ulTableHandle != 0)
                MBCommandString = "Browse * From " + new string((char*)(ulTableHandle + InteropConstants.TAB_TABLE_NAME));
            return true;
        }

        public static unsafe bool GetMBForTableClose(ulong ulTableHandle, ref string MBCommandString)
        {
            if (ulTableHandle != 0)
                MBCommandString = "Close Table " + new string((char*)(ulTableHandle + InteropConstants.TAB_TABLE_NAME));
            return true;
        }

        /// <summary>The tables of one of the core's table lists; false when it has none.</summary>
        public static bool ConvertToTlvTableDefinitionList(List<TlvTableDefinition> tables, ulong hList)
        {
            foreach (string alias in Module1.TableListAliases(hList))
                tables.Add(new TlvTableDefinition { Name = alias, TableHandle = InteropUtility.TableAliasToHandle(alias) });
            return tables.Count > 0;
        }

        // ---- the core's dialogs for a table ----
        public static unsafe void ModifyTableStructure(void* hTable)
        {
            Module1.ShowModifyTableStructureDialog((ulong)hTable);
        }

        public static void ExportSelectedTable(List<TlvTableDefinition> tables)
        {
            if (tables.Count == 1)
                Module1.ShowExportTableDialog(tables[0].TableHandle);
        }

        public static void SaveAsSelectedTables(List<TlvTableDefinition> tables)
        {
            foreach (TlvTableDefinition table in tables)
                Module1.ShowSaveCopyAsDialog(table.TableHandle);
        }

        private static bool IsOfType(TlvTableDefinition table, params enTableType[] types)
        {
            return types.Contains(table.Type);
        }
    }
}
