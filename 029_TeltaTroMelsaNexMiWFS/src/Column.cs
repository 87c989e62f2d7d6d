using System;


namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents the base class for all columns with various data types.
    /// </summary>
    public class Column : MarshalByRefObject, IColumn
    {
        /// <summary>
        /// The default is the enum's zero value until a constructor or setter assigns a type.
        /// </summary>
        MiDbType _dataType;

        /// <summary>
        /// Initialises a new instance of the <c>Column</c> class.
        /// </summary>
        public Column()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <c>Column</c> class with the specified name and type.
        /// </summary>
        /// <param name="columnAlias">The name for the column.</param>
        /// <param name="dataType">The data type for the column.</param>
        public Column(string columnAlias, MiDbType dataType)
        {
            Alias = columnAlias;
            DataType = dataType;
        }

        /// <summary>
        /// Initialises a new instance of the <c>Column</c> class with the specified name, 
        /// type, width, and number of decimal
        /// places.
        /// </summary>
        /// <param name="columnAlias">The name for the base column.</param>
        /// <param name="dataType">The <c>Type</c> for the base column.</param>
        /// <param name="width">The width for the base column.</param>
        /// <param name="decimals">The number of decimal places for the base column.</param>
        public Column(string columnAlias, MiDbType dataType, int width, int decimals)
        {
            Alias = columnAlias;
            DataType = dataType;
            Width = width;
            Decimals = decimals;
        }

        /// <summary>
        /// Initialises a new column with a column expression.
        /// </summary>
        /// <param name="columnAlias">The name to use for the column.</param>
        /// <param name="dataType">The data type to it.</param>
        /// <param name="columnExpression">The expression used to retrieve the column.</param>
        public Column(string columnAlias, MiDbType dataType, string columnExpression)
        {
            Alias = columnAlias;
            DataType = dataType;
            ColumnExpression = columnExpression;
        }

        /// <summary>
        /// Initialises a new column with a column expression.
        /// </summary>
        /// <param name="columnAlias">The name to use for the column.</param>
        /// <param name="columnExpression">The expression used to retrieve the column.</param>
        public Column(string columnAlias, string columnExpression)
        {
            // This constructor leaves the data type at its default.
            Alias = columnAlias;
            ColumnExpression = columnExpression;
        }

        /// <summary>
        /// Initialises a new column with a column expression.
        /// </summary>
        /// <param name="columnAlias">The name to use for the column.</param>
        /// <param name="dataType">The data type to it.</param>
        /// <param name="width">The column width.</param>
        /// <param name="decimals">The number of decimal places.</param>
        /// <param name="columnExpression">The expression used to retrieve the column.</param>
        public Column(string columnAlias, MiDbType dataType, int width, int decimals, string columnExpression)
        {
            Alias = columnAlias;
            DataType = dataType;
            Width = width;
            Decimals = decimals;
            ColumnExpression = columnExpression;
        }

        #region Member Data

        /// <summary>
        /// Returns a string representation of the current item.
        /// </summary>
        /// <returns>A string representation of <c>Alias</c>.</returns>
        public override string ToString()
        {
            return Alias;
        }

        /// <summary>
        /// The <c>string</c> that identifies the column.
        /// </summary>
        public string Alias
        {
            get; set;
        }

        /// <summary>
        /// The CLR type to use for this column.
        /// </summary>
        public MiDbType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                // Geometry and the GeometryColumn subclass go together: only a GeometryColumn may
                // hold FeatureGeometry, and a GeometryColumn may hold nothing else.
                if (value == MiDbType.FeatureGeometry)
                {
                    if (!(this is GeometryColumn))
                    {
                        throw new ArgumentException("TeltaTro.Data.ColumnNotGeometry");
                    }
                }
                else
                {
                    if (this is GeometryColumn)
                    {
                        throw new ArgumentException("TeltaTro.Data.ColumnTypeMustBeGeometry");
                    }
                }
                _dataType = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum serialized length of the column.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the number of digits to the right of the decimal for a
        /// numeric column.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets a value indicating whether the column is read-only.
        /// </summary>
        /// <returns>
        /// Always true because WFS Response columns are generated at run-time read-only.
        /// </returns>
        public bool ReadOnly
        {
            // A constant; nothing in this type checks it before a value is written.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the column accepts <c>null</c> values.
        /// </summary>
        /// <returns>
        /// Always false because WFS Response columns are generated at run-time as not accepting <c>null</c> values.
        /// </returns>
        public bool Nullable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns or sets the column expression.
        /// </summary>
        /// <value>
        /// The column expression.
        /// </value>
        public string ColumnExpression
        {
            get; set;
        }

        #endregion
    }
}
