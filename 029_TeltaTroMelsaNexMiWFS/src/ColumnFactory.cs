using System;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Contains a number of static factory methods to create <c>IColumn</c> instances.
    /// </summary>
    public static class ColumnFactory
    {
        /// <summary>
        /// Creates a new <c>Column</c> as a string with the specified name and width.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <param name="width">Width of the column.</param>
        /// <returns>A new string <c>Column</c> with the specified name and width.</returns>
        public static Column CreateStringColumn(string columnAlias, int width)
        {
            // Decimals is fixed at 0 because it has no meaning for a string column.
            return new Column(columnAlias, MiDbType.String, width, 0);
        }


        /// <summary>
        /// Creates a new <c>Column</c> as a boolean with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new boolean <c>Column</c> with the specified name.</returns>
        public static Column CreateBooleanColumn(string columnAlias)
        {
            // Width and Decimals stay at 0 for fixed-size types such as this one.
            return new Column(columnAlias, MiDbType.Boolean);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a <c>Date</c> with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new date <c>Column</c> with the specified name.</returns>
        public static Column CreateDateColumn(string columnAlias)
        {
            return new Column(columnAlias, MiDbType.Date);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a <c>DateTime</c> with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new date-time <c>Column</c> with the specified name.</returns>
        public static Column CreateDateTimeColumn(string columnAlias)
        {
            return new Column(columnAlias, MiDbType.DateTime);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a <c>Time</c> with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new time <c>Column</c> with the specified name.</returns>
        public static Column CreateTimeColumn(string columnAlias)
        {
            return new Column(columnAlias, MiDbType.Time);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a decimal with the specified name, width and number of decimal places.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <param name="width">The width of the column.</param>
        /// <param name="decimals">The number of decimal places to store.</param>
        /// <returns>A new decimal <c>Column</c> with the specified name, width, and decimal places.</returns>
        public static Column CreateDecimalColumn(string columnAlias, int width, int decimals)
        {
            // Values in this column are held as doubles, so width and decimals only describe the
            // column; they do not round stored values.
            return new Column(columnAlias, MiDbType.DbaseDecimal, width, decimals);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a double with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new double <c>Column</c> with the specified name.</returns>
        public static Column CreateDoubleColumn(string columnAlias)
        {
            return new Column(columnAlias, MiDbType.Double);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as an 16 bit intger with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new small integer <c>Column</c> with the specified name.</returns>
        public static Column CreateSmallIntColumn(string columnAlias)
        {
            return new Column(columnAlias, MiDbType.SmallInt);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as an intger with the specified name.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <returns>A new integer <c>Column</c> with the specified name.</returns>
        public static Column CreateIntColumn(string columnAlias)
        {
            // Only an Int column accepts SetInt; a SmallInt column needs SetShort.
            return new Column(columnAlias, MiDbType.Int);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a <c>FeatureGeometry</c> with the specified name and <c>CoordSys</c>.
        /// </summary>
        /// <param name="columnAlias">Name of the column.</param>
        /// <param name="coordSys">Associated <c>CoordSys</c> for the geometry column.</param>
        /// <returns>A new <c>GeometryColumn</c> with the specified name and <c>CoordSys</c>.</returns>
        /// <seealso cref="TeltaTro.MiPro.MiGeometry.CoordSys"/>
        public static GeometryColumn CreateFeatureGeometryColumn(string columnAlias, CoordSys coordSys)
        {
            // This returns GeometryColumn rather than Column, because Column refuses the
            // FeatureGeometry type.
            return new GeometryColumn(columnAlias, coordSys);
        }

        /// <summary>
        /// Creates a new <c>Column</c> as a <c>FeatureGeometry</c> with the default name "Obj" and the specified <c>CoordSys</c>.
        /// </summary>
        /// <param name="coordSys">Associated <c>CoordSys</c> for the geometry column.</param>
        /// <returns>A new <c>GeometryColumn</c> with the specified <c>CoordSys</c>.</returns>
        /// <seealso cref="TeltaTro.MiPro.MiGeometry.CoordSys"/>
        public static GeometryColumn CreateFeatureGeometryColumn(CoordSys coordSys)
        {
            // Same as the overload above, with the alias fixed to "Obj".
            return new GeometryColumn(coordSys);
        }

    }
}
