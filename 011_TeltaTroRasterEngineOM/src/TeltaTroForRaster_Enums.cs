namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Defines the format of the table's data.
    /// The file extension is referenced when used with TableDataFormat.Ascii.
    /// </summary>
    public enum TableDataFormat
    {
        /// <summary>IQueryTable
        /// Data format is not pertinent, for example a QueryTable.</summary>
        None = 0,

        /// <summary>
        /// TeltaTro/Clipper DBF file
        /// </summary>
        Dbase = 1,

        /// <summary>Lotus 1-2-3®    </summary>
        Lotus = 2,

        /// <summary>Comma Separated value file (.csv) or ASCII file with extension specified </summary>
        Ascii = 3,

        /// <summary>Microsoft® Excel®    </summary>
        Excel = 4,

        /// <summary>TeltaTro Professional's internal open binary format    </summary>
        Native = 5,

        /// <summary>
        /// Microsoft® Access™, Jet™, or other ODBC data access format
        /// when a Microsoft® ODBC driver has been installed.
        /// To switch, select an activated table in TeltaTro Professional then
        /// OPen Table and set Files of Type to "MS Access, Excel"    
        /// </summary>
        Dao = 8,

        /// <summary>Remote Database through Open Database Connectivity    </summary>
        Odbc = 10,

        /// <summary>TeltaTro native extended format, see OpenEx. 
        /// Supports updates to line and text styles,
        /// highly-detailed region attributes, and complex symbols </summary>
        NativeX = 14,

        /// <summary>GeoPackage format </summary>
        Gpkg = 15,
    }

    /// <summary>Defines the table type as specified in TeltaTro Professional's native table definition format.</summary>
    public enum TableType
    {
        /// <summary>Unknown table type.</summary>
        Unknown,

        /// <summary>Normal TeltaTro file.</summary>
        Table,

        /// <summary>The results of a calculated column's query. This type of table can never be
        /// updated.</summary>
        QueryResult,

        /// <summary>TeltaTro Professional's View table (in-memory table where the data is
        /// another table's data, renamed columns and a calculated column's expressions).</summary>
        View,

        /// <summary>An image file opened as a raster surface via the Image Open command.</summary>
        RasterImage,

        /// <summary>
        /// A furnished table where the actual data is external. The table type is defined by
        /// how the data is being accessed, for
        /// example via a provider like ODBC or Oracle.
        /// </summary>
        Linked,

        /// <summary>Web Map Service table.</summary>
        WMSTable,

        /// <summary>Web Feature Service table.</summary>
        WFSTable,

        /// <summary>Safe FME Table. </summary>
        FMETable,

        /// <summary>
        /// Tile server raster images. This type is returned only by the miConnection.Type
        /// function, not by TableInfo.
        /// </summary>
        TileServerRasterImage,

        // The names the add-in's commands (008) use.
        Standard = Table,
        Raster = RasterImage
    }
}
