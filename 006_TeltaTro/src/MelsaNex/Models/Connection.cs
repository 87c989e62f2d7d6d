namespace TeltaTro.MelsaNex.Models
{
    /// <summary>A DBMS connection of the core (its handle), as the shell's aggregation query dialog is given it.</summary>
    public class Connection
    {
        public Connection(ulong handle)
        {
            Handle = handle;
        }

        public ulong Handle { get; private set; }
    }
}
