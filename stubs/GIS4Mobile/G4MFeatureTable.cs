// Stand-in for the GIS4Mobile library's feature table (not served): the base a GIS adapter
// derives from to open a table, read it into rows and write rows back. The base keeps the field
// definitions and maps each GIS column to a mobile one; the GIS work is the derived class's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GIS4Mobile
{
    public class G4MFeatureTable
    {
        public string Name = "";
        public string ErrorMsg = "";
        public int ErrorCode;
        public SyncLog sync;
        public int decimalsForGML = 6;
        public List<myField> fields = new List<myField>();
        public int ImgFieldnameCount;

        public virtual bool Open(SyncLog sync)
        {
            this.sync = sync;
            return true;
        }

        public virtual void Close()
        {
        }

        public virtual string Filename()
        {
            return "";
        }

        /// <summary>1 if the coordinates are longitude/latitude, else 0.</summary>
        public virtual int IsGeographic()
        {
            return 0;
        }

        /// <summary>Gives dt the columns the rows are read into: ROWID, Geom and one per field. Returns the rows read.</summary>
        public virtual int GetDataset(DataTable dt, Action<int> percentage, Action<string> msg)
        {
            if (!dt.Columns.Contains("ROWID"))
                dt.Columns.Add("ROWID");
            if (!dt.Columns.Contains("Geom"))
                dt.Columns.Add("Geom", typeof(myGeo));
            foreach (myField fi in fields)
            {
                if (fi.GisName.Length > 0 && !dt.Columns.Contains(fi.GisName))
                    dt.Columns.Add(fi.GisName);
            }
            return 0;
        }

        /// <summary>Writes a row back (id &gt; 0 updates that row, a negative id inserts); 1 on success.</summary>
        public virtual int UpdateByDatarowHandler(object dr, bool updImagefilesOnly, bool updateG4MIdOnly, int id, Action<string> msg)
        {
            return 0;
        }

        /// <summary>Deletes the row; 1 on success.</summary>
        public virtual int DeleteObj(DataRow dr)
        {
            return 0;
        }

        /// <summary>Forgets the fields and the last error, before the table is read anew.</summary>
        public void Reset()
        {
            fields.Clear();
            ImgFieldnameCount = 0;
            ErrorMsg = "";
            ErrorCode = 0;
        }

        /// <summary>Adds the definition of the GIS column at position pos (from 1).</summary>
        public myField AddFieldDef(string name, DbType typ, int size, int pos)
        {
            var field = new myField(name, typ, size);
            fields.Insert(Math.Min(Math.Max(pos - 1, 0), fields.Count), field);
            return field;
        }

        /// <summary>Gives each field without a mobile name the GIS column's name, type and size.</summary>
        public void SetG4MFields()
        {
            foreach (myField fi in fields)
            {
                if (fi.G4MName.Length > 0)
                    continue;
                fi.G4MName = fi.GisName;
                fi.G4MSize = fi.GisSize;
                fi.g4mType = fi.Typ == DbType.Int32 ? "integer" : fi.Typ == DbType.Double ? "double"
                    : fi.Typ == DbType.Boolean ? "boolean" : fi.Typ == DbType.Date || fi.Typ == DbType.DateTime ? "dateTime" : "string";
            }
        }

        /// <summary>Reads a number written with "." or ","; 0 if it is none.</summary>
        public double MyParse(string s)
        {
            double value;
            double.TryParse((s ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
