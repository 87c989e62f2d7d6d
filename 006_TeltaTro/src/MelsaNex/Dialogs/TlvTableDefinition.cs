namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A table of the table list: its alias, the core's table, its kind, the path of its file,
    /// whether a window or another table uses it, and its tooltip and icon (a pack URI).
    /// </summary>
    public class TlvTableDefinition
    {
        public string Name { get; set; }
        public ulong TableHandle { get; set; }
        public enTableType Type { get; set; }
        public string Path { get; set; }
        public bool IsInUse { get; set; }
        public string ToolTip { get; set; }
        public string ImageSource { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
