namespace TeltaTro.MelsaNex.DataAccess
{
    /// <summary>
    /// How a browser column's values are formatted. TIME is the name 006 uses for Time.
    /// </summary>
    public enum ColumnFormatting
    {
        Generic,
        AUTO,
        DateTime,
        Date,
        Time,
        TIME = Time,
        FLOAT,
        BYTE_BOOL_TRUTH
    }
}
