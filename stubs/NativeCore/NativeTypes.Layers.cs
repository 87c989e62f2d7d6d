// Stand-in for the native core of the application (not in the tree): the enums and constants of
// the core that 006's layer control and table list pass around. Their numbers are the stand-in's
// own, but for the table name's offset in a table (8, where TlvModelOps reads the name) and the
// window message WM_SIZE.

/// <summary>How the table list sorts its tables (the TableControl preference; 2 by default).</summary>
public enum enSortingType
{
    NameAscending,
    NameDescending,
    OpenOrder,
}

/// <summary>What the table list's selection holds: tables, or kinds of table.</summary>
public enum enSelectionType
{
    Table,
    TableType,
}

namespace TeltaTro.MelsaNex
{
    /// <summary>The numbers of the core's strings the table list shows (the strings stay hidden).</summary>
    public static class AboutWrapper
    {
        public const int CTRLR_SELECTION = 16100;
        public const int UTIL_LIBSERVICE_DISABLED_MSG_NOTABLE = 16101;
    }
}

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The core's constants the table list uses.</summary>
    public static class InteropConstants
    {
        /// <summary>Windows' message for a window that changed size.</summary>
        public const int WM_SIZE = 0x0005;
        /// <summary>What changed on a table (TablePropertyChangeEventArgs.GetTableProperties).</summary>
        public const int S_CHG_STYLE = 0x1, S_CHG_TABLE = 0x2, S_CHG_PATH = 0x4, S_CHG_TIMESTAMP = 0x8;
        /// <summary>Where a table's name is in the core's table.</summary>
        public const ulong TAB_TABLE_NAME = 8;
    }
}
