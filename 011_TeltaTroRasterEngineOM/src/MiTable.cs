/*
 * Wraps one open MapBasic table, found by alias or by window layer, and reads its properties on
 * demand by building `TableInfo`, `RasterTableInfo`, `ColumnInfo` and similar expressions and
 * evaluating them through `MiMapBasicUtility.EvalMapBasicCommand`. Most getters cache their first
 * answer in a private field, so each value is queried at most once unless the cached value is the
 * "unset" marker (null, empty, enum default or a null `bool?`). Query failures are rethrown as a
 * plain `Exception` whose message is a localized resource text formatted with the alias, plus the
 * original message. The extent methods briefly switch the session coordinate system to the table's
 * own and then restore it. `ColumnDetail` turns each column's numeric type code into a
 * `ColumnType`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.OM
{
    public class MiTable : IMiTable
    {
        /// <summary>
        /// Format for `TableInfo` queries; `{0}` is the alias, wrapped in quotes, and `{1}` is the
        /// numeric info code, e.g. alias Roads with code 19 gives TableInfo("Roads", 19).
        /// </summary>
        private const string TableInfocmd = "TableInfo(\"{0}\", {1})";
        /// <summary>
        /// Empty rather than null, so the getter treats it as not yet loaded; an empty query result
        /// is never cached and is asked for again on every call.
        /// </summary>
        private string _coOrdinateName = string.Empty;
        private string _coordsysClause = string.Empty;
        private string _tableName;
        private string _fileName;
        private string _imageFileName;
        private string _tableId;
        private string _parentTableId;
        private TableDataFormat _tableDataFormat;
        private TableType _tableType;
        private bool? _isMappable;
        private bool? _isReadOnly;
        private bool? _isTemporary;
        private bool? _isTableSeamless;
        private string _unitName;
        private IList<ColumnDetail> _columns;
        private IEnumerable<string> _numericColumns;
        private double _tableWidth;
        private double _tableHeight;

        /// <summary>
        /// Wraps a table already known by its alias; no query runs until a property is read.
        /// </summary>
        public MiTable(string tableAlias)
        {
            TableAlias = tableAlias;
        }

        /// <summary>
        /// Resolves the alias from the map window and layer position by evaluating `LayerInfo` with
        /// the table-name info code, so this constructor queries MapBasic immediately.
        /// </summary>
        public MiTable(int windowId, int layerNumber)
        {
            string cmd = string.Format("LayerInfo({0},{1},{2})", windowId, layerNumber, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_TABLENAME);

            TableAlias = MiMapBasicUtility.EvalMapBasicCommand(cmd);
        }

        public string TableAlias { get; set; }

        /// <summary>
        /// The getter ignores any value stored by the setter and re-derives the name from
        /// `TableFileName` on every call, e.g. a file name of Roads.TAB gives "Roads".
        /// </summary>
        public string TableName
        {
            get
            {
                _tableName = Path.GetFileNameWithoutExtension(TableFileName);
                return _tableName;
            }
            set { _tableName = value; }
        }

        public string TableFileName
        {
            get
            {
                // Cached only when non-null, so an assigned value through the setter stops the
                // query from ever running.
                if (_fileName == null)
                {
                    try
                    {
                        string cmd = string.Format(TableInfocmd, TableAlias, 19);
                        _fileName = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                    }
                    catch (Exception ex)
                    {
                        // The resource text is formatted with the alias, and a non-empty inner
                        // message is added after a colon and newline before rethrowing.
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_FileNameError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _fileName;
            }
            set { _fileName = value; }
        }

        public string ImageFileName
        {
            get
            {
                if (_imageFileName == null)
                {
                    // Non-raster tables get an empty string cached, so `TableType` is read (and
                    // possibly queried) only on the first call.
                    if (!IsRasterImage)
                    {
                        _imageFileName = string.Empty;
                    }
                    else
                    {
                        // The alias is placed unquoted in this expression, unlike the
                        // `TableInfocmd` queries.
                        string cmd = string.Format("RasterTableInfo({0},{1})", TableAlias, (int)MapBasicEnums.RasterTableInfoTypes.MIRASTERTABLE_RASTER_PATHNAME);
                        _imageFileName = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                    }
                }
                return _imageFileName;
            }
            set { _imageFileName = value; }
        }

        public string TableId
        {
            get
            {
                // Same lazy query-and-wrap pattern as `TableFileName`, using info code 39; there
                // is no setter, so the value comes only from MapBasic.
                if (_tableId == null)
                {
                    try
                    {
                        string cmd = string.Format(TableInfocmd, TableAlias, 39);
                        _tableId = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_TableIdError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _tableId;
            }
        }

        public string ParentTableId
        {
            get
            {
                if (_parentTableId == null)
                {
                    try
                    {
                        // Info code 40; failures reuse the same resource message as `TableId`.
                        string cmd = string.Format(TableInfocmd, TableAlias, 40);
                        _parentTableId = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_TableIdError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _parentTableId;
            }
        }

        public bool IsVectorTable
        {
            // Only `Table` and `Linked` count as vector tables; query results, views, raster and
            // service tables do not.
            get { return TableType == TableType.Table || TableType == TableType.Linked; }
        }

        public bool IsRasterImage
        {
            get { return TableType == TableType.RasterImage; }
        }

        public TableDataFormat TableDataFormat
        {
            get
            {
                // The enum default marks "not loaded"; if MapBasic returns the value that maps to
                // the default, the query runs again on every call.
                if (_tableDataFormat == default(TableDataFormat))
                {
                    try
                    {
                        var cmd = string.Format(TableInfocmd, TableAlias, 47);
                        int dataFormat;
                        bool isDataFormatValid = int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(cmd), out dataFormat);
                        // An unparsable answer returns `None` without caching, so the next call
                        // queries again.
                        if (!isDataFormatValid)
                            return TableDataFormat.None;

                        _tableDataFormat = (TableDataFormat)dataFormat;
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_DataFormatError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _tableDataFormat;
            }
        }

        public TableType TableType
        {
            get
            {
                // As with `TableDataFormat`, the enum default marks "not loaded", so the query
                // runs until one of the mapped codes arrives.
                if (_tableType == default(TableType))
                {
                    try
                    {
                        var cmd = string.Format(TableInfocmd, TableAlias, 3);
                        int tableType;
                        int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(cmd), out tableType);
                        // Codes 1 to 9 map to table kinds and are cached; any other code,
                        // including 0 from a failed parse, returns `Unknown` uncached, so later
                        // calls query again.
                        switch (tableType)
                        {
                            case 1:
                                _tableType = TableType.Table;
                                return _tableType;
                            case 2:
                                _tableType = TableType.QueryResult;
                                return _tableType;
                            case 3:
                                _tableType = TableType.View;
                                return _tableType;
                            case 4:
                                _tableType = TableType.RasterImage;
                                return _tableType;
                            case 5:
                                _tableType = TableType.Linked;
                                return _tableType;
                            case 6:
                                _tableType = TableType.WMSTable;
                                return _tableType;
                            case 7:
                                _tableType = TableType.WFSTable;
                                return _tableType;
                            case 8:
                                _tableType = TableType.FMETable;
                                return _tableType;
                            case 9:
                                _tableType = TableType.TileServerRasterImage;
                                return _tableType;
                            default:
                                return TableType.Unknown;
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_TableTypeError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _tableType;
            }
        }

        public bool IsMappable
        {
            get
            {
                // The `bool?` is null until first read; false is stored before querying, so any
                // answer not starting with "T" (case-insensitive) stays false.
                if (!_isMappable.HasValue)
                {
                    // Default to false.
                    _isMappable = false;
                    try
                    {
                        string cmd = string.Format(TableInfocmd, TableAlias, 5);
                        // Treats the answer as true when it starts with T or t, e.g. "T" or
                        // "True"; anything else, including an empty string, is false.
                        if (MiMapBasicUtility.EvalMapBasicCommand(cmd).ToUpper().StartsWith("T"))
                        {
                            _isMappable = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_MappableInfoError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        // Because false was already stored, a later call after this exception
                        // returns false without querying again.
                        throw new Exception(message);
                    }
                }
                return _isMappable.GetValueOrDefault();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Same pattern as `IsMappable` with info code 6; the default is set inside the
                // try, but still before the query, so a failure also leaves false cached.
                if (!_isReadOnly.HasValue)
                {
                    try
                    {
                        // Default to false.
                        _isReadOnly = false;

                        string cmd = string.Format(TableInfocmd, TableAlias, 6);
                        if (MiMapBasicUtility.EvalMapBasicCommand(cmd).ToUpper().StartsWith("T"))
                        {
                            _isReadOnly = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_ReadOnlyInfoError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _isReadOnly.GetValueOrDefault();
            }
        }

        public bool IsTemporary
        {
            get
            {
                // Same pattern with info code 7.
                if (!_isTemporary.HasValue)
                {
                    try
                    {
                        // Default to false.
                        _isTemporary = false;

                        var cmd = string.Format(TableInfocmd, TableAlias, 7);
                        if (MiMapBasicUtility.EvalMapBasicCommand(cmd).ToUpper().StartsWith("T"))
                        {
                            _isTemporary = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_TempraryInfoError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _isTemporary.GetValueOrDefault();
            }
        }

        public bool IsSeamlessTable
        {
            get
            {
                // Same pattern with info code 24; `MiUtility.AddMiTable` reads this to reject
                // seamless tables.
                if (!_isTableSeamless.HasValue)
                {
                    // Default to false.
                    _isTableSeamless = false;
                    try
                    {
                        string cmd = string.Format(TableInfocmd, TableAlias, 24);
                        if (MiMapBasicUtility.EvalMapBasicCommand(cmd).ToUpper().StartsWith("T"))
                        {
                            _isTableSeamless = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_SeamlessInfoError"), TableAlias);
                        if (!string.IsNullOrEmpty(ex.Message))
                        {
                            message = message + ":" + "\n" + ex.Message;
                        }
                        throw new Exception(message);
                    }
                }
                return _isTableSeamless.GetValueOrDefault();
            }
        }

        public string CoOrdinateName
        {
            get
            {
                // Only a non-empty answer is cached, so a table with no coordinate name is queried
                // again on every read.
                if (string.IsNullOrEmpty(_coOrdinateName))
                {
                    // Uses info code 30, with the alias unquoted, unlike `TableInfocmd`.
                    string cmd = string.Format("TableInfo({0},{1})", TableAlias, 30);
                    _coOrdinateName = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                }
                return _coOrdinateName;
            }
        }

        public string CoordsysClause
        {
            get
            {
                if (string.IsNullOrEmpty(_coordsysClause))
                {
                    // Info code 29, the same code `UnitName` splits to find the units field.
                    string cmd = string.Format("TableInfo({0},{1})", TableAlias, 29);
                    _coordsysClause = MiMapBasicUtility.EvalMapBasicCommand(cmd);
                }
                return _coordsysClause;
            }
        }

        public string UnitName
        {
            get
            {
                // Whitespace counts as unset, so a blank unit name from MapBasic causes a fresh
                // pair of queries on the next read.
                if (string.IsNullOrWhiteSpace(_unitName))
                {
                    string cmd = string.Format("TableInfo({0},{1})", TableAlias, 29);
                    // The clause is split on commas and the third field (index 2) is passed to
                    // `UnitName$`, e.g. "A, B, 7, C" evaluates UnitName$( 7) with the leading
                    // space kept.
                    var coordsysFields = MiMapBasicUtility.EvalMapBasicCommand(cmd).Split(',');
                    if (coordsysFields.Length >= 3)
                    {
                        var value = coordsysFields[2];
                        _unitName = MiMapBasicUtility.EvalMapBasicCommand("UnitName$(" + value + ")");
                    }
                    else
                    {
                        // With fewer than three comma-separated fields there is no units field, so
                        // "Degree" is used; a two-field clause such as "X, Y" takes this branch.
                        _unitName = "Degree";
                    }
                }
                return _unitName;
            }
        }

        public IList<ColumnDetail> Columns
        {
            get
            {
                if (_columns == null)
                {
                    // The list is assigned before it is filled, so later reads return this same
                    // instance.
                    _columns = new List<ColumnDetail>();
                    int cols = 0;
                    // An unparsable count leaves `cols` at 0, giving an empty cached list.
                    int.TryParse(MiMapBasicUtility.EvalMapBasicCommand("Numcols(\"" + TableAlias + "\")"), out cols);

                    // Columns are addressed as "col1" to "colN" (1-based). For each one, attribute
                    // 1 is the name, attribute 2 must parse as an int, and attribute 3 is the type
                    // text.
                    for (int i = 1; i <= cols; i++)
                    {
                        string colName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ColumnInfo({0},\"col{1}\",{2})", TableAlias, i, 1));
                        int colType = int.Parse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ColumnInfo({0},\"col{1}\",{2})", TableAlias, i, 2)));
                        string colTypeValue = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ColumnInfo({0},\"col{1}\",{2})", TableAlias, i, 3));

                        // Arguments follow the `ColumnDetail` constructor order: the attribute 3
                        // text is parsed into `ColumnType`, the attribute 2 number becomes
                        // `ColumnNum`, and the loop position becomes `Id`.
                        _columns.Add(new ColumnDetail(colName, colTypeValue, colType, i));
                    }
                }
                return _columns;
            }
        }

        public IEnumerable<string> NumericColumns
        {
            get
            {
                // Stores a deferred LINQ query over the cached `Columns` list, not a snapshot;
                // each enumeration re-filters that list for INTEGER, DECIMAL, FLOAT and SMALLINT
                // and yields their names.
                return _numericColumns ?? (_numericColumns = Columns.Where(x => x.ColumnType == ColumnType.INTEGER
                                                                                || x.ColumnType == ColumnType.DECIMAL
                                                                                || x.ColumnType == ColumnType.FLOAT
                                                                                || x.ColumnType == ColumnType.SMALLINT)
                                                                      .Select(x => x.Name));
            }
        }

        /// <summary>
        /// Recomputes only when the argument is non-empty and a table with the same alias is
        /// registered in `MiUtility.Instance.TableList`; otherwise it returns the last stored
        /// width, which is 0 before any successful call.
        /// </summary>
        public double GetTableWidth(string cordinateSystem)
        {
            if (!string.IsNullOrEmpty(cordinateSystem) && MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == TableAlias) != null)
            {
                // Saves the current session coordinate system clause so that it can be reapplied
                // after the bounds are read in the table's own system.
                string oldCoordSysCommand = MiMapBasicUtility.EvalMapBasicCommand(@"SessionInfo(1)");
                // Setting cordinate system for the given table
                MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set CoordSys Table {0}", TableAlias));

                // Info codes 20 to 23 give min X, min Y, max X and max Y.
                string tableMinXCommand = MiMapBasicUtility.EvalMapBasicCommand(string.Format("TableInfo( {0}, {1} )", TableAlias,
                    20));
                string tableMinYCommand = MiMapBasicUtility.EvalMapBasicCommand(string.Format("TableInfo( {0}, {1} )", TableAlias,
                    21));
                string tableMaxXCommand = MiMapBasicUtility.EvalMapBasicCommand(string.Format("TableInfo( {0}, {1} )", TableAlias,
                    22));
                string tableMaxYCommand = MiMapBasicUtility.EvalMapBasicCommand(string.Format("TableInfo( {0}, {1} )", TableAlias,
                    23));

                // Restore the co-ordinate system
                MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", oldCoordSysCommand));

                // Parsing with en-US fixes "." as the decimal separator whatever the thread
                // culture is, e.g. "12.5" reads as 12.5 even under a comma-decimal culture.
                double tableMinX = double.Parse(tableMinXCommand, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

                double tableMaxX = double.Parse(tableMaxXCommand, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

                double tableMinY = double.Parse(tableMinYCommand, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

                double tableMaxY = double.Parse(tableMaxYCommand, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

                // Both extents are stored, so this call also refreshes the value `GetTableHeight`
                // returns when it skips recomputing; e.g. X bounds 10.5 to 30.5 give a width of
                // 20.
                _tableWidth = tableMaxX - tableMinX;
                _tableHeight = tableMaxY - tableMinY;
            }
            return _tableWidth;
        }

        /// <summary>
        /// Uses the same gating and coordinate-system save/restore as `GetTableWidth`, but here the
        /// alias is quoted in `Set CoordSys Table`, failures are wrapped with the table-height
        /// resource message, and the last stored height is returned when the gating fails.
        /// </summary>
        public double GetTableHeight(string cordinateSystem)
        {

            if (!string.IsNullOrEmpty(cordinateSystem))
            {
                try
                {
                    if (MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == TableAlias) != null)
                    {
                        string oldCoordSysCommand = MiMapBasicUtility.EvalMapBasicCommand(@"SessionInfo(1)");
                        // Setting cordinate system for the given table
                        MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set CoordSys Table \"{0}\"", TableAlias));

                        String tableMinXCommand = MiMapBasicUtility.EvalMapBasicCommand(String.Format("TableInfo( {0}, {1} )", TableAlias,
                            20));
                        String tableMinYCommand = MiMapBasicUtility.EvalMapBasicCommand(String.Format("TableInfo( {0}, {1} )", TableAlias,
                            21));
                        String tableMaxXCommand = MiMapBasicUtility.EvalMapBasicCommand(String.Format("TableInfo( {0}, {1} )", TableAlias,
                            22));
                        String tableMaxYCommand = MiMapBasicUtility.EvalMapBasicCommand(String.Format("TableInfo( {0}, {1} )", TableAlias,
                            23));

                        // Restore the co-ordinate system
                        MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", oldCoordSysCommand));

                        // The local names are swapped relative to what they hold:
                        // `tableMinX`/`tableMaxX` hold the Y bounds and `tableMinY`/`tableMaxY`
                        // hold the X bounds. So `_tableHeight` still comes out as max Y minus min
                        // Y, and `_tableWidth` as max X minus min X.
                        double tableMinX = Double.Parse(tableMinYCommand,
                            CultureInfo.GetCultureInfo("en-US"));
                        double tableMaxX = Double.Parse(tableMaxYCommand,
                            CultureInfo.GetCultureInfo("en-US"));

                        double tableMinY = Double.Parse(tableMinXCommand,
                            CultureInfo.GetCultureInfo("en-US"));
                        double tableMaxY = Double.Parse(tableMaxXCommand,
                            CultureInfo.GetCultureInfo("en-US"));
                        _tableWidth = tableMaxY - tableMinY;
                        _tableHeight = tableMaxX - tableMinX;
                    }
                }
                catch (Exception ex)
                {
                    var message = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_TableHeightError"), TableAlias);
                    if (!string.IsNullOrEmpty(ex.Message))
                    {
                        message = message + ":" + "\n" + ex.Message;
                    }
                    throw new Exception(message);
                }
            }
            return _tableHeight;
        }
    }


    /// <summary>
    /// Holds one column's name, its decoded type and two numbers supplied by the caller; all are
    /// fixed at construction.
    /// </summary>
    public class ColumnDetail
    {
        public string Name { get; private set; }
        public ColumnType ColumnType { get; private set; }
        public int ColumnNum { get; private set; }
        public int Id { get; private set; }

        /// <summary>
        /// `type` is numeric text; `columnNum` and `id` are stored as given without checks.
        /// </summary>
        public ColumnDetail(string name, string type, int columnNum, int id)
        {
            Name = name;
            ColumnType = GetColumnType(type);
            Id = id;
            ColumnNum = columnNum;
        }

        /// <summary>
        /// An unparsable string becomes 0 and falls to `UNKNOWN`, as does any code other than 1 to
        /// 8, 37 and 38; e.g. "8" gives FLOAT and "37" gives TIME.
        /// </summary>
        private ColumnType GetColumnType(string columnType)
        {
            int type;
            int.TryParse(columnType, out type);
            switch (type)
            {
                case 1:
                    return ColumnType.CHAR;
                case 2:
                    return ColumnType.DECIMAL;
                case 3:
                    return ColumnType.INTEGER;
                case 4:
                    return ColumnType.SMALLINT;
                case 5:
                    return ColumnType.DATE;
                case 6:
                    return ColumnType.LOGICAL;
                case 7:
                    return ColumnType.GRAPHIC;
                case 8:
                    return ColumnType.FLOAT;
                case 37:
                    return ColumnType.TIME;
                case 38:
                    return ColumnType.DATETIME;
                default:
                    return ColumnType.UNKNOWN;
            }
        }
    }
}
