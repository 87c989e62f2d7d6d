using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a collection of columns.
    /// </summary>
    public sealed class Columns : MarshalByRefObject, IColumns
    {
        /// <summary>
        /// Columns are kept in insertion order, and that order gives each column its ordinal.
        /// </summary>
        readonly ArrayList _list;
        
        /// <summary>
        /// Creates a new, empty instance of the <c>Columns</c> class.
        /// </summary>
        public Columns()
        {
            _list = new ArrayList();
        }

        #region Modifying

        /// <summary>
        /// Adds a single generic column.
        /// </summary>
        /// <param name="column">Column to add.</param>
        public void Add(Column column)
        {
            if (column == null) { throw new ArgumentNullException("column"); }
            _list.Add(column);
        }

        /// <summary>
        /// Adds a list of generic column.
        /// </summary>
        /// <param name="columns">Array of <c>Column</c>s to add.</param>
        public void Add(Column[] columns)
        {
            if (columns == null) { throw new ArgumentNullException("columns"); }

            // Unlike the single Add, null entries in the array are not rejected and are stored as
            // they are.
            foreach (Column col in columns)
            {
                _list.Add(col);
            }
        }

        /// <summary>
        /// Inserts a generic column into a specified position within the columns collection.
        /// </summary>
        /// <param name="index">Position to insert into.</param>
        /// <param name="column"><c>Column</c> to insert.</param>
        public void Insert(int index, Column column)
        {
            if (column == null) { throw new ArgumentNullException("column"); }
            _list.Insert(index, column);
        }

        /// <summary>
        /// Removes the indicated column from the collection.
        /// </summary>
        /// <param name="column">Column to remove from the collection.</param>
        public void Remove(Column column)
        {
            // Removing null does nothing instead of throwing.
            if (column == null) { return; }
            _list.Remove(column);
        }

        /// <summary>
        /// Removes the column at the indicated index from the underlying list.
        /// </summary>
        /// <param name="index">Index from which to remove the column.</param>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        /// <summary>
        /// Removes range from the underlying list.
        /// </summary>
        /// <param name="index">Index from which to remove the columns.</param>
        /// <param name="count">Number of columns to be removed.</param>
        public void RemoveRange(int index, int count)
        {
            _list.RemoveRange(index, count);
        }

        /// <summary>
        /// Clears all columns from the collection of columns.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Determines whether a specified <c>Column</c> is in the collection.
        /// </summary>
        /// <param name="column">Column to check.</param>
        /// <returns>
        /// <c>true</c> if the <c>column</c> was in the collection; <c>false</c> otherwise.
        /// </returns>
        public bool Contains(Column column)
        {
            // Comparison is by reference, so a separate column with the same alias does not count
            // as contained.
            return _list.Cast<Column>().Any(c => c == column);
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Gets the number of elements contained in the <c>Columns</c>.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is thread safe.
        /// </summary>
        public bool IsSynchronized
        {
            get { return _list.IsSynchronized; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <c>ICollection</c>.
        /// </summary>
        public object SyncRoot
        {
            get { return _list.SyncRoot; }
        }

        /// <summary>
        /// Returns an enumerator of <c>Columns</c>.
        /// </summary>
        /// <returns><c>IEnumerator</c> to iterate through <c>Columns</c>.</returns>
        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IColumns Members

        #region Column indexer

        /// <summary>
        /// Gets the <c>Column</c> contained in the collection at the indicated index.
        /// </summary>
        /// <param name="index">Index to return the <c>Column</c> at.</param>
        /// <returns>The <c>Column</c> contained in the collection at the indicated index.</returns>
        IColumn IColumns.this[int index]
        {
            get { return this[index]; }
        }

        #endregion

        #region Column indexer

        /// <summary>
        /// Gets the <c>Column</c> contained in the collection with the specific alias.
        /// </summary>
        /// <param name="columnAlias">Name from which to retrieve the <c>Column</c>.</param>
        /// <returns>The <c>Column</c> contained in the collection with the specified alias.</returns>
        IColumn IColumns.this[string columnAlias]
        {
            get { return this[columnAlias]; }
        }

        #endregion

        /// <summary>
        /// Gets or sets the element at the indicated index.
        /// </summary>
        public Column this[int index]
        {
            get { return (Column)_list[index]; }
            set { _list[index] = value; }
        }

        /// <summary>
        /// Gets or sets the element with the specified name.
        /// </summary>
        public Column this[string columnAlias]
        {
            get
            {
                foreach (Column column in _list)
                {
                    // Alias matching ignores case, and the first match wins when aliases repeat.
                    if (String.Compare(column.Alias, columnAlias, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return column;
                    }
                }

                // "obj" and "MI_GEOMETRY" fall back to the first geometry column, but only when no
                // column has that literal alias.
                if (String.Compare(columnAlias, "obj", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(columnAlias, "MI_GEOMETRY", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    foreach (Column column in _list)
                    {
                        if (column.DataType == MiDbType.FeatureGeometry)
                        {
                            return column;
                        }
                    }
                }

                // The lookup throws when nothing matches, while GetOrdinal returns -1 instead.
                throw new ArgumentException("TeltaTro.Data.MissingColumn");
            }
            set
            {
                // The match here is exact and case-sensitive, unlike the getter. When nothing
                // matches, the count equals Count and the assignment throws
                // ArgumentOutOfRangeException.
                int ret = _list.Cast<Column>().TakeWhile(col => col.Alias != columnAlias).Count();
                _list[ret] = value;
            }
        }

        #region GetOrdinal

        /// <summary>
        /// Gets the zero-based index of the element within the collection with the specified name.
        /// </summary>
        /// <param name="columnAlias">The name of the element to retrieve the index for.</param>
        /// <returns>The zero-based index of the specified <c>Column</c>.</returns>
        public int GetOrdinal(string columnAlias)
        {
            int geom = -1;
            for (int column = 0; column < Count; column++)
            {
                Column col = (Column)_list[column];
                if (String.Compare(col.Alias, columnAlias, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return column;
                }

                // Only the first geometry column is remembered, for the "obj" and "MI_GEOMETRY"
                // fallback below.
                if (geom == -1 && col.DataType == MiDbType.FeatureGeometry)
                {
                    geom = column;
                }
            }

            if (String.Compare(columnAlias, "obj", StringComparison.OrdinalIgnoreCase) == 0
                || String.Compare(columnAlias, "MI_GEOMETRY", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // This can still be -1 when there is no geometry column at all.
                return geom;
            }

            return -1;
        }

        #endregion

        #endregion
    }
}
