using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Provides metadata for a feature.
    /// </summary>
    public class FeatureMetadata : IFeatureMetadata
    {
        readonly IColumns _columns;
        bool _determinedColumns;
        /// <summary>
        /// The value -1 means no geometry column; it stays -1 after the scan if no column is a
        /// geometry.
        /// </summary>
        int _geometryColumn = -1;

        /// <summary>
        /// Creates a new <c>FeatureMetadata</c> for the specified columns.
        /// </summary>
        /// <param name="columns">Columns describing the feature.</param>
        public FeatureMetadata(IColumns columns)
        {
            if (columns == null) { throw new ArgumentNullException("columns"); }
            _columns = columns;
        }

        /// <summary>
        /// Creates a copy of an existing <c>FeatureMetadata</c>.
        /// </summary>
        /// <param name="metadata"><c>FeatureMetadata</c> to copy.</param>
        public FeatureMetadata(FeatureMetadata metadata)
        {
            // The copy shares the same columns object instead of cloning it. Reading GeometryIndex
            // also makes the source run its scan.
            _columns = metadata.Columns;
            _geometryColumn = metadata.GeometryIndex;
            _determinedColumns = metadata._determinedColumns;
        }

        /// <summary>
        /// Returns the <c>Columns</c> collection describing this feature.
        /// </summary>
        public IColumns Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// The columns are scanned once, lazily; columns changed after the scan are not seen again.
        /// </summary>
        private void DetermineColumns()
        {
            if (_determinedColumns) { return; }

            for (int column = 0; column < Columns.Count; column++)
            {
                if (Columns[column].DataType == MiDbType.FeatureGeometry)
                {
                    // When several geometry columns exist, the first one is the default.
                    if (_geometryColumn == -1) { _geometryColumn = column; }
                }
            }
            _determinedColumns = true;
        }

        /// <summary>
        /// Gets or sets the index of the value containing the geometry in this feature.
        /// </summary>
        public int GeometryIndex
        {
            get
            {
                DetermineColumns();
                return _geometryColumn;
            }
            set
            {
                if (value < 0 || value >= Columns.Count) { throw new IndexOutOfRangeException(); }
                if (Columns[value].DataType != MiDbType.FeatureGeometry) { throw new InvalidCastException(); }

                // The scan runs before the assignment so that a later first read cannot replace an
                // index that was set explicitly.
                DetermineColumns();
                _geometryColumn = value;
            }
        }

        #region IFeatureMetadata Members

        /// <summary>
        /// Gets the corresponding ordinal index for a given column.
        /// </summary>
        /// <param name="alias">Name of the column to search for.</param>
        /// <returns>The ordinal index of the specified column.</returns>
        public int GetOrdinal(string alias)
        {
            return _columns.GetOrdinal(alias);
        }

        #endregion
    }
}
