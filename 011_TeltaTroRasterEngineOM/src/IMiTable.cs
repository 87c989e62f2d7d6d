namespace TeltaTro.RasterEngine.OM
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for Table Info
    /// </summary>
    public interface IMiTable
    {
        /// <summary>
        /// Gets or sets the name of the table file.
        /// </summary>
        string TableFileName { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is mappable.
        /// </summary>
        bool IsMappable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is raster image.
        /// </summary>
        bool IsRasterImage { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is temporary.
        /// </summary>
        bool IsTemporary { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is vector table.
        /// </summary>
        bool IsVectorTable { get; }

        /// <summary>
        /// Gets the parent table id.
        /// 'None' or the TableId of TeltaTro's parent table if this is a QueryResult (computed) table.
        /// </summary>
        string ParentTableId { get; }

        /// <summary>
        /// Gets or sets the table alias.
        /// </summary>
        string TableAlias { get; set; }

        /// <summary>
        /// Gets the table id: unique identifier, soon to be named "TableId".
        /// </summary>
        string TableId { get; }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        string TableName { get; set; }

        /// <summary>
        /// Gets the type of the table.
        /// </summary>
        TableType TableType { get; }

        /// <summary>
        /// Gets the format of the table data.
        /// </summary>
        TableDataFormat TableDataFormat { get; }

        /// <summary>
        /// Gets or sets the name of the image file.
        /// </summary>
        string ImageFileName { get; set; }

        /// <summary>
        /// Gets the table columns list.
        /// </summary>
        IList<ColumnDetail> Columns { get; }

        /// <summary>
        /// Gets the height of the table.
        /// </summary>
        /// <param name="cordinateSystem">
        /// The cordinate system.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        double GetTableHeight(string cordinateSystem);

        /// <summary>
        /// Calls GetTableWidth
        /// </summary>
        /// <param name="cordinateSystem">
        /// The cordinate system.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        double GetTableWidth(string cordinateSystem);

        /// <summary>
        /// Gets the Coordinate Name.
        /// </summary>
        string CoOrdinateName { get; }

        /// <summary>
        /// Gets the Coordinate Clause.
        /// </summary>
        string CoordsysClause { get; }

        /// <summary>
        /// Gets the Coordinate Unit.
        /// </summary>
        string UnitName { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is seamless table.
        /// </summary>
        bool IsSeamlessTable { get; }
    }
}
