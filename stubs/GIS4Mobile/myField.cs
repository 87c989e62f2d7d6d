// Stand-in for the GIS4Mobile library's field definition (not served): a column on the GIS side
// (GisName, Typ, GisSize) and on the mobile side (G4MName, g4mType, G4MSize).
using System.Data;

namespace GIS4Mobile
{
    public class myField
    {
        public string GisName;
        public DbType Typ;
        public int GisSize;
        public string G4MName = "";
        /// <summary>"string", "integer", "double", "boolean" or "dateTime".</summary>
        public string g4mType = "";
        public int G4MSize;
        public bool Nulls = true;

        public myField(string name, DbType typ, int size)
        {
            GisName = name;
            Typ = typ;
            GisSize = size;
        }
    }
}
