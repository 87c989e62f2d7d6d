using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a column that holds a feature geometry.
    /// </summary>
    public class GeometryColumn : Column, IGeometryColumn
    {
        /// <summary>
        /// Creates a new <c>GeometryColumn</c> with the default name
        /// "Obj" and null <c>CoordSys</c>.
        /// </summary>
        public GeometryColumn()
            : base("Obj", MiDbType.FeatureGeometry)
        {
        }

        /// <summary>
        /// Creates a new <c>GeometryColumn</c> with the specified
        /// name and a null <c>CoordSys</c>.
        /// </summary>
        /// <param name="columnAlias">Name for the new <c>GeometryColumn</c>.</param>
        public GeometryColumn(string columnAlias)
            : base(columnAlias, MiDbType.FeatureGeometry)
        {
        }

        /// <summary>
        /// Creates a new <c>GeometryColumn</c> with the default name
        /// "Obj" and the specified <c>CoordSys</c>.
        /// </summary>
        /// <param name="coordSys">Associated <c>CoordSys</c> for the new
        /// <c>GeometryColumn</c>.</param>
        public GeometryColumn(CoordSys coordSys)
            : base("Obj", MiDbType.FeatureGeometry)
        {
            // The type is already set by the base constructor; setting it again changes nothing.
            CoordSys = coordSys;
            DataType = MiDbType.FeatureGeometry;
        }

        /// <summary>
        /// Creates a new <c>GeometryColumn</c> with the specified
        /// name and <c>CoordSys</c>.
        /// </summary>
        /// <param name="columnAlias">Name for the new <c>GeometryColumn</c>.</param>
        /// <param name="coordSys">Associated <c>CoordSys</c> for the new
        /// <c>GeometryColumn</c>.</param>
        public GeometryColumn(string columnAlias, CoordSys coordSys)
            : base(columnAlias, MiDbType.FeatureGeometry)
        {
            CoordSys = coordSys;
        }

        /// <summary>
        /// Initialises a new column with a column expression.
        /// </summary>
        /// <param name="columnAlias">The name to use for the column.</param>
        /// <param name="columnExpression">The expression used to retrieve the column.</param>
        public GeometryColumn(string columnAlias, string columnExpression)
            : base(columnAlias, MiDbType.FeatureGeometry, columnExpression)
        {
        }

        #region Member Data

        /// <summary>
        /// Associated <c>CoordSys</c> for this <c>GeometryColumn</c>.
        /// </summary>
        public CoordSys CoordSys
        {
            // The coordinate system may be null; nothing here checks it against the geometries
            // stored in the column.
            get; set;
        }

        #endregion
    }
}
