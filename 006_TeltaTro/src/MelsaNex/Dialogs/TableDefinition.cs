namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>An open table the Add Layer dialog offers, and whether it has a default theme.</summary>
    public class TableDefinition
    {
        public TableDefinition(string name, bool hasDefaultTheme)
        {
            Name = name;
            HasDefaultTheme = hasDefaultTheme;
        }

        public string Name { get; private set; }
        public bool HasDefaultTheme { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
