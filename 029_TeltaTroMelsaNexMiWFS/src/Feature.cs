using System;
using System.Text;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a feature from the data source.
    /// </summary>
    public class Feature : IFeature
    {
        readonly FeatureMetadata _featureMetadata;
        readonly SimpleFeature _simpleFeature;

        /// <summary>
        /// Initialises a new instance of the <c>Feature</c> class with the specified columns.
        /// </summary>
        /// <param name="columns">The columns that the feature will contain.</param>
        public Feature(Columns columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            _featureMetadata = new FeatureMetadata(columns);
            // The metadata and the attribute store both take the same columns, so ordinals line up
            // only while those columns stay unchanged.
            _simpleFeature = new SimpleFeature(columns);
        }

        internal string GetCols(bool ignoreReadOnly)
        {
            StringBuilder sb = new StringBuilder();
            int total = Columns.Count;
            bool first = true;
            for (int i = 0; i < total; i++)
            {
                // When a column is not a Column, this gives null and the next access throws.
                Column col = Columns[i] as Column;

                if (!first)
                {
                    sb.Append(", ");
                }

                if (!String.IsNullOrEmpty(col.ColumnExpression))
                {
                    sb.Append(col.ColumnExpression);
                }
                else
                {

                    // An alias without an expression is wrapped in double quotes, so alias Name
                    // gives "Name"; a list of a, b gives "a", "b".
                    sb.Append("\"" + col.Alias + "\"");
                }

                first = false;
            }

            return sb.ToString();
        }

        /// <summary>
        /// This leaves the fields null, so members that use the metadata throw until they are set.
        /// </summary>
        internal Feature() { }

        #region Member Data

        /// <summary>
        /// Returns the <c>FeatureMetadata</c> object describing this feature.
        /// </summary>
        public FeatureMetadata Metadata
        {
            get { return _featureMetadata; }
        }

        IFeatureMetadata IFeature.Metadata
        {
            get { return Metadata; }
        }

        /// <summary>
        /// Gets the list of <c>Columns</c> for the feature.
        /// </summary>
        public Columns Columns
        {
            get { return (Columns)_featureMetadata.Columns; }
        }

        #region GetOrdinal

        /// <summary>
        /// How the value at each index in this class maps to values in the actual data source.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>Corresponding ordinal index.</returns>
        public int GetOrdinal(string columnAlias)
        {
            return _featureMetadata.GetOrdinal(columnAlias);
        }

        #endregion

        #region GeometryIndex

        /// <summary>
        /// Gets and sets the index of the geometry column.
        /// </summary>
        public int GeometryIndex
        {
            get { return _featureMetadata.GeometryIndex; }
            set { _featureMetadata.GeometryIndex = value; }
        }

        #endregion

        /// <summary>
        /// Returns the current description of the feature.
        /// </summary>
        public string Description
        {
            get { return String.Empty; }
        }

        #region IFeature Members

        /// <summary>
        /// Gets a value that indicates whether this feature can be modified.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the attributes within the current dataset.
        /// </summary>
        public IAttributeValues Attributes
        {
            get
            {
                return _simpleFeature.Attributes;
            }
        }

        IAttributeValues IFeature.Attributes
        {
            get { return Attributes; }
        }

        /// <summary>
        /// Gets the geometry within the feature.
        /// </summary>
        public FeatureGeometry Geometry
        {
            get
            {
                // Without a geometry column the getter returns null, while the setter throws.
                if (GeometryIndex == -1) { return null; }
                else
                    return AttributeAsObject(GeometryIndex) as FeatureGeometry;

            }
            set
            {
                if (GeometryIndex == -1) { throw new Exception("NoGeometryColumn"); }
                AttributeFromObject(GeometryIndex, value);
            }
        }

        /// <summary>
        /// Gets and sets the attribute value of a field in the current dataset.
        /// </summary>
        public object this[int index]
        {
            get { return AttributeAsObject(index); }
            set
            {
                AttributeFromObject(index, value);
            }
        }

        /// <summary>
        /// Gets the attribute value from this <c>Feature</c> as a CLR object.
        /// </summary>
        /// <param name="index">The index from which to get the data.</param>
        /// <returns>The attribute value as a CLR object.</returns>
        public object AttributeAsObject(int index)
        {
            // The bounds are checked against the column count; the attribute array was sized from
            // that count at construction.
            if (index < 0 || index >= Columns.Count) { throw new IndexOutOfRangeException(); }
            return AttributeUtils.AttributeAsObject(_simpleFeature.Attributes[index]);
        }

        /// <summary>
        /// Sets the attribute value for this <c>Feature</c> from a CLR object.
        /// </summary>
        /// <param name="index">The index at which to set the data.</param>
        /// <param name="value">The CLR object to set the value from.</param>
        public void AttributeFromObject(int index, object value)
        {
            if (index < 0 || index >= Columns.Count) { throw new IndexOutOfRangeException(); }
            AttributeUtils.AttributeFromObject(_simpleFeature.Attributes[index], value);
        }

        /// <summary>
        /// Gets the attribute value from this named column in the <c>Feature</c>.
        /// </summary>
        /// <param name="columnAlias">Name of the column to retrieve.</param>
        /// <returns>The CLR object representing this attribute.</returns>
        /// <seealso cref="Attributes"/>
        public object this[string columnAlias]
        {
            // GetOrdinal returns -1 for an unknown alias, which makes the indexer throw
            // IndexOutOfRangeException.
            get { return this[Columns.GetOrdinal(columnAlias)]; }
            set
            {
                this[Columns.GetOrdinal(columnAlias)] = value;

            }
        }

        #endregion

        #endregion
    }
}
