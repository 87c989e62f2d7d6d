namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Enumeration that indicates the type of a data column.
    /// Note:  these numbers reflect the underlying database type
    /// codes, do not change these values!
    /// </summary>
    public enum ColumnType
    {
        /// <summary>
        /// Unknown column type, this should never are really appear.
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// Character data type
        /// </summary>
        CHAR = 1,
        /// <summary>
        /// Decimal number data type
        /// </summary>
        DECIMAL = 2,
        /// <summary>
        /// Integer data type
        /// </summary>
        INTEGER = 3,
        /// <summary>
        /// Small integer data type
        /// </summary>
        SMALLINT = 4,
        /// <summary>
        /// Date data type
        /// </summary>
        DATE = 5,
        /// <summary>
        /// Logical (Boolean) data type
        /// </summary>
        LOGICAL = 6,
        /// <summary>
        /// Object data type
        /// </summary>
        GRAPHIC = 7,
        /// <summary>
        /// Floating point number data type
        /// </summary>
        FLOAT = 8,
        /// <summary>
        /// Time data type
        /// </summary>
        TIME = 37,
        /// <summary>
        /// Datetime data type
        /// </summary>
        DATETIME = 38,
    }
}
