using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of TlvController that fills the table list from the core's open tables (the
    /// Selection first while the core has one) and runs the commands that act on the core.
    /// </summary>
    public partial class TlvController
    {
        /// <summary>Lists the core's open tables again.</summary>
        public unsafe void UpdateTlvViewInfo()
        {
            var tables = new List<TlvTableDefinition>();
            ulong selection = InteropUtility.GetSelectionTable();
            m_SelectionSet = selection != 0 && !TlvModelOps.IsSelectionEmpty();
            if (m_SelectionSet)
                tables.Add(NewTable(m_strSelection, selection));
            foreach (TableDefinition table in InteropUtility.GetOpenTableList(null, true))
                tables.Add(NewTable(table.Name, InteropUtility.TableAliasToHandle(table.Name)));

            m_TlvViewInfo.TableCollection.Clear();
            foreach (TlvTableDefinition table in tables)
                m_TlvViewInfo.TableCollection.Add(table);
        }

        private unsafe TlvTableDefinition NewTable(string name, ulong hTable)
        {
            enTableType type = hTable != 0 ? InteropUtility.GetTableType(hTable) : enTableType.NATIVE;
            char* path = stackalloc char[260];
            InteropUtility.GetBaseTablePath(hTable, path, 260);
            return new TlvTableDefinition
            {
                Name = name,
                TableHandle = hTable,
                Type = type,
                Path = new string(path),
                IsInUse = InteropUtility.IsInUse(hTable),
                ToolTip = type == enTableType.QUERIES && hTable != 0 ? GetQueryTooltip(hTable) : name,
                ImageSource = GetImageSource(type, InteropUtility.GetTableDominantObjectType(hTable), hTable),
            };
        }

        /// <summary>A query's tooltip: the query it was made by.</summary>
        private unsafe string GetQueryTooltip(ulong hTable)
        {
            string name = new string((char*)(hTable + InteropConstants.TAB_TABLE_NAME));
            return InteropUtility.EvalMapBasicCommand(string.Format("TableInfo({0}, TAB_INFO_QUERY_STRING)", name), true);
        }

        /// <summary>
        /// The icon of a table: raster, grid or web images; regions (the core's object type 7) or
        /// points (5); a table without objects; other objects.
        /// </summary>
        private string GetImageSource(enTableType tableType, short dominantObjectType, ulong hTable)
        {
            if (tableType == enTableType.RASTER || tableType == enTableType.WMS || tableType == enTableType.TILE_SERVER)
                return rasterObject;
            if (tableType == enTableType.GRID)
                return gridObject;
            switch (dominantObjectType)
            {
                case 0:
                    return tableObject;
                case 5:
                    return pointObject;
                case 7:
                    return areaObject;
                default:
                    return miscObject;
            }
        }

        private void EventBroker_TableOpened(object sender, TableEventArgs e)
        {
            UpdateTlvViewInfo();
        }

        private void EventBroker_TableClosed(object sender, TableEventArgs e)
        {
            UpdateTlvViewInfo();
        }

        private void EventBroker_TableRenamed(object sender, TableRenameEventArgs e)
        {
            UpdateTlvViewInfo();
        }

        /// <summary>The Selection comes and goes with the core's selection.</summary>
        private void EventBroker_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateTlvViewInfo();
        }

        /// <summary>The WPF view lays itself out when its window changes size.</summary>
        private void OnHwndSourceSize()
        {
        }

        /// <summary>Selects all rows of each table chosen.</summary>
        private void Tlv_SelectAll()
        {
            foreach (TlvTableDefinition table in _TlvView.SelectionCollection.Where(t => t.Name != m_strSelection))
                InteropUtility.RunMapBasicCommand("Select * From " + table.Name);
        }

        /// <summary>A map of the tables chosen.</summary>
        private void CreateNewMapperWindow()
        {
            List<TlvTableDefinition> tables = _TlvView.SelectionCollection;
            if (tables.Count > 0)
                InteropUtility.RunMapBasicCommand("Map From " + string.Join(", ", tables.Select(t => t.Name)));
        }

        /// <summary>Reads a linked, DBMS, FME or query table again from its source.</summary>
        private void RefreshTable(TlvTableDefinition table)
        {
            string command = null;
            switch (table.Type)
            {
                case enTableType.FME:
                    TlvModelOps.GetMBForFMETableRefresh(table.TableHandle, ref command);
                    break;
                case enTableType.LINKED:
                case enTableType.DBMS:
                    TlvModelOps.GetMBForLinkOrDBMSTableRefresh(table.TableHandle, ref command);
                    break;
                case enTableType.QUERIES:
                    TlvModelOps.GetMBForQueryTableRefresh(table.TableHandle, ref command);
                    break;
            }
            if (!string.IsNullOrEmpty(command))
                InteropUtility.RunMapBasicCommand(command);
        }

        /// <summary>The library record of the table chosen (its table's GUID).</summary>
        private void Tlv_ViewMetaData()
        {
            List<TlvTableDefinition> tables = _TlvView.SelectionCollection;
            if (tables.Count == 1 && DialogControllers.LibraryServiceController != null)
                DialogControllers.LibraryServiceController.ViewEditMetaData(TlvModelOps.GetTableGUID(Module1.GraphicBaseTable(tables[0].TableHandle)), tables[0].Name);
        }

        /// <summary>The core's comparison of the structures of the tables chosen.</summary>
        private void Tlv_CompareStructure()
        {
            Module1.ShowCompareTableStructureDialog(_TlvView.SelectionCollection.Select(t => t.TableHandle).ToArray());
        }
    }
}
