namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>KeyType</summary>
    public enum KeyType
    {
        /// <summary>
        /// The specified column or columns is a key, but the system chooses whether to actually use the
        /// explicit key or its own implicit key.
        /// </summary>
        Implicit = 0,

        /// <summary>
        /// The column definition specified in Keys is used as a joining key.
        /// </summary>
        Explicit = 1,

        /// <summary>
        /// The column is not enforced to be unique (it's not a key)
        /// </summary>
        None = 2
    }
}
