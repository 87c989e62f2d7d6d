using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>IColumn</summary>
    public interface IColumn
    {
        ///<summary>Alias</summary>
        string Alias { get; }
        ///<summary>DataType</summary>
        MiDbType DataType { get; }

        /// <summary>
        /// Gets a value indicating whether this column allows null.
        /// </summary>
        bool Nullable { get; }

        /// <summary>
        /// Gets a value indicating the number of characters the value of this column can contain.
        /// </summary>
        /// <value>The width of the column.</value>
        int Width { get; }

        /// <summary>
        /// Gets a value indicating number of digits after the decimal point for values stored in this column.
        /// </summary>
        int Decimals { get; }

        /// <summary>
        /// Gets a value indicating whether this column is read-only.
        /// </summary>
        bool ReadOnly { get; }
    }
}
