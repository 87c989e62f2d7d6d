namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A table of the table list, as the list hands its selection on (here: to the library
    /// upload): its alias and the path of its .TAB file.
    /// </summary>
    public class TlvTableDefinition
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
