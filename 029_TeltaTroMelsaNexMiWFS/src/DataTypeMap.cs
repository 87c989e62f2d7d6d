/*
 * Two static tables translate between schema type names and MiDbType values. They are filled once
 * in the static constructor, and every read takes the table's SyncRoot lock. Several names share
 * one type: "byte", "short" and "char" all give SmallInt, and "float" and "double" both give
 * Double.
 */
using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    internal class DataTypeMap
    {
        private static readonly Hashtable _schemaToMiDbTypeMap;
        private static readonly Hashtable _miDbTypeToSchemaMap;

        internal const int _defaultStringColWidth = 10;
        internal const int _defaultDecimalColWidth = 10;		// max width for a decimal column
        internal const int _defaultDecimalColDecimals = 0;

        //
        // Class constructor
        //
        static DataTypeMap()
        {
            _schemaToMiDbTypeMap = new Hashtable(20);
            lock (_schemaToMiDbTypeMap.SyncRoot)
            {
                _schemaToMiDbTypeMap.Add("int", MiDbType.Int);
                _schemaToMiDbTypeMap.Add("byte", MiDbType.SmallInt);
                _schemaToMiDbTypeMap.Add("date", MiDbType.Date);
                _schemaToMiDbTypeMap.Add("datetime", MiDbType.DateTime);
                _schemaToMiDbTypeMap.Add("time", MiDbType.Time);
                _schemaToMiDbTypeMap.Add("decimal", MiDbType.DbaseDecimal);
                _schemaToMiDbTypeMap.Add("double", MiDbType.Double);
                _schemaToMiDbTypeMap.Add("boolean", MiDbType.Boolean);
                _schemaToMiDbTypeMap.Add("float", MiDbType.Double);
                _schemaToMiDbTypeMap.Add("short", MiDbType.SmallInt);
                _schemaToMiDbTypeMap.Add("string", MiDbType.String);
                _schemaToMiDbTypeMap.Add("char", MiDbType.SmallInt);
            }

            // The reverse table holds one name per type, so a round trip of "float" comes back as
            // "double" and "char" as "short".
            _miDbTypeToSchemaMap = new Hashtable(20);
            lock (_miDbTypeToSchemaMap.SyncRoot)
            {
                _miDbTypeToSchemaMap.Add(MiDbType.Int, "int");
                _miDbTypeToSchemaMap.Add(MiDbType.Date, "date");
                _miDbTypeToSchemaMap.Add(MiDbType.DateTime, "datetime");
                _miDbTypeToSchemaMap.Add(MiDbType.Time, "time");
                _miDbTypeToSchemaMap.Add(MiDbType.DbaseDecimal, "decimal");
                _miDbTypeToSchemaMap.Add(MiDbType.Double, "double");
                _miDbTypeToSchemaMap.Add(MiDbType.Boolean, "boolean");
                _miDbTypeToSchemaMap.Add(MiDbType.SmallInt, "short");
                _miDbTypeToSchemaMap.Add(MiDbType.String, "string");
            }
        }

        //
        // Helper functions to perform schema type <-> MiDbType mappings
        //
        internal static MiDbType GetMiDbType(string dataType)
        {
            // Names are matched case-sensitively. An unmapped name such as "Int" yields a null
            // entry, and unboxing null into MiDbType throws NullReferenceException.
            lock (_schemaToMiDbTypeMap.SyncRoot)
            {
                return (MiDbType)_schemaToMiDbTypeMap[dataType];
            }
        }
        internal static string GetSchemaType(MiDbType dataType)
        {
            // A type with no entry returns null rather than throwing.
            lock (_miDbTypeToSchemaMap.SyncRoot)
            {
                return (string)_miDbTypeToSchemaMap[dataType];
            }
        }
    }
}
