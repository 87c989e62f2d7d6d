using System.Collections.Generic;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.App006
{
    // Which of the table list's commands (2601 to 2617) the tables chosen allow; TlvController
    // runs only those, and its menu items are enabled to match (the library's commands ask the
    // library service's controller, which Mono cannot load: WPF).
    public class TableListTests
    {
        static TlvTableDefinition Table(string name, enTableType type, string path = null)
        {
            return new TlvTableDefinition { Name = name, Type = type, Path = path };
        }

        [Fact]
        public void CommandsNeedTablesChosenAndSomeOneTableOfTheRightKind()
        {
            var states = Table("States", enTableType.NATIVE, "/data/states.tab");
            var query = Table("Query1", enTableType.QUERIES);
            var one = new List<TlvTableDefinition> { states };
            var two = new List<TlvTableDefinition> { states, query };

            Assert.False(TlvModelOps.CanExecuteTableListCommand(new List<TlvTableDefinition>(), enSelectionType.Table, 2602));
            Assert.False(TlvModelOps.CanExecuteTableListCommand(one, enSelectionType.TableType, 2602));
            Assert.True(TlvModelOps.CanExecuteTableListCommand(two, enSelectionType.Table, 2602));
            // Modify structure and rename act on one table.
            Assert.True(TlvModelOps.CanExecuteTableListCommand(one, enSelectionType.Table, 2606));
            Assert.False(TlvModelOps.CanExecuteTableListCommand(two, enSelectionType.Table, 2613));
            // Refresh: a query, not a native table.
            Assert.False(TlvModelOps.CanExecuteTableListCommand(one, enSelectionType.Table, 2605));
            Assert.True(TlvModelOps.CanExecuteTableListCommand(new List<TlvTableDefinition> { query }, enSelectionType.Table, 2605));
            // Query strings from a query; paths and the folder from a table with a file.
            Assert.False(TlvModelOps.CanExecuteTableListCommand(one, enSelectionType.Table, 2614));
            Assert.True(TlvModelOps.CanExecuteTableListCommand(two, enSelectionType.Table, 2614));
            Assert.True(TlvModelOps.CanExecuteTableListCommand(two, enSelectionType.Table, 2617));
            Assert.False(TlvModelOps.CanExecuteTableListCommand(new List<TlvTableDefinition> { query }, enSelectionType.Table, 2616));
            Assert.False(TlvModelOps.CanExecuteTableListCommand(one, enSelectionType.Table, 2618));
        }
    }
}
