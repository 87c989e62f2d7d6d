using System.Windows;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>The table list's commands on the tables chosen (menu ids 2601 to 2617).</summary>
    public enum TableListCommandId
    {
        SelectAll = 2601,
        Browse,
        NewMapper,
        Export,
        Refresh,
        ModifyStructure,
        CreatePoints,
        UpdateColumn,
        Close,
        ViewMetadata,
        AddToLibrary,
        CompareStructure,
        Rename,
        CopyQueryString,
        SaveAs,
        CopyPaths,
        OpenContainingFolder,
    }

    /// <summary>What the table list's view asks of its controller.</summary>
    public interface ITlvController
    {
        void ShowContextMenus(Point clickPoint);
        bool ExecuteTableListCommand(TableListCommandId id);
        void SaveSortPreference();
        void SaveGroupPreference();
    }
}
