using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>IColumns</summary>
    public interface IColumns : IEnumerable
    {
        /// <summary>
        /// Gets the number of columns contained in this collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the specified column by ordinal.
        /// </summary>
        /// <param name="index">The ordinal.</param>
        IColumn this[int index] { get; }

        /// <summary>
        /// Gets the specified column by alias.
        /// </summary>
        /// <param name="columnAlias">Column alias.</param>
        IColumn this[string columnAlias] { get; }

        /// <summary>
        /// Gets the ordinal of the specified column alias or -1 if the column alias does not exist.
        /// </summary>
        /// <param name="columnAlias">Column alias.</param>
        int GetOrdinal(string columnAlias);
    }
}
