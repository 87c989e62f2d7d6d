/*
 * Adapts a TeltaTro table to the G4MFeatureTable contract by sending command strings through a
 * TeltatroWrap and reading every answer back as text. Open dims the object variable b, opens the
 * table unless one of the same name is already open, turns fast edit on and adds one field
 * definition per column; Close undoes this and commits. GetDataset walks the table with fetch
 * commands, turns each object into WKT through the Get*Obj methods and then into a myGeo, and
 * fills a DataTable. UpdateByDatarowHandler goes the other way: the Make*Obj methods turn a row's
 * WKT into a create statement that assigns b, and the attributes are formatted into an update or
 * insert command. _teltaTroApp must be assigned before any call, and Open must come before reads
 * and writes because it sets Name and the field list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TeltaTro;
using System.Data;
using System.IO;
using System.Globalization;
using System.Text;

using GIS4Mobile;
using ObveTia;

namespace MIGIS4Mobile
{
    /// <summary>
    /// Each instance binds one table to the shared command wrapper; a failed command copies the
    /// wrapper's error into ErrorCode and ErrorMsg and is signalled by a 0 or false return rather
    /// than an exception.
    /// </summary>
    public class MIFeatureTable : G4MFeatureTable
    {
        /// <summary>
        /// Path of the table file; Open opens it only when no table with the same base name is
        /// already open, and fails if the file does not exist.
        /// </summary>
        public string m_FileName = "";        
        /// <summary>
        /// Set by Open only when this instance opened the table itself; Close then closes the
        /// table, while a table found already open is left open.
        /// </summary>
        bool openedByMe = false;
        int newAndUpd = 0;
        /// <summary>
        /// Numbers written into TeltaTro commands are formatted with this culture so the decimal
        /// separator is a dot whatever the machine culture is, e.g. 3.14159 becomes 3.14 in a
        /// Double column.
        /// </summary>
        CultureInfo us = new CultureInfo("en-US");
        /// <summary>
        /// Used for the coordinates in the WKT built by the Get*Obj methods, again giving dot
        /// decimals.
        /// </summary>
        CultureInfo invariantCulture = CultureInfo.InvariantCulture;
        
        /// <summary>
        /// Every command goes through this wrapper; it must be assigned before Open, and its
        /// LastErrorCode is read after each Do to detect failure.
        /// </summary>
        public TeltatroWrap _teltaTroApp;

        public MIFeatureTable()
        {
            
        }
      
        /// <summary>
        /// Deletes the TeltaTro row whose rowid is the row's ROWID column, as filled by GetDataset;
        /// returns 1 on success, or 0 with the wrapper's error copied in.
        /// </summary>
        public override int DeleteObj(DataRow dr)
        {
            string cmd = "delete from " + this.Name + " where rowid=" + dr["ROWID"];
            _teltaTroApp.Do(cmd);
            if (_teltaTroApp.LastErrorCode != 0)
            {
                ErrorMsg = _teltaTroApp.LastErrorMessage;
                ErrorCode = _teltaTroApp.LastErrorCode;
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// Fills dt with one row per table object that has a readable geometry, reports progress
        /// through percentage and objects without geometry through msg, and returns the count of
        /// all rows in dt, including any it held before the call.
        /// </summary>
        public override int GetDataset(DataTable dt, Action<int> percentage, Action<string> msg)
        {           
            base.GetDataset(dt, percentage, msg);

            string name = "";
            string val = "";

            DateTime actTime = DateTime.Now;
            GSFot geoTransf = new GSFot();
            string prm = "";
            // Builds one expression that reads all mapped columns of the current row in a single
            // Eval, e.g. T.A & "||" & T.B, taking only fields with a GIS name that also exist as
            // columns in dt; the value loop below applies the same tests in the same order, so the
            // n-th returned value belongs to the n-th field kept here.
            foreach (myField fi in fields)
            {
                if (fi.GisName.Length > 0)
                {
                    if (dt.Columns.IndexOf(fi.GisName) >= 0)
                    {
                        if (prm.Length > 0)
                            prm += " & \"||\" & ";
                        prm += this.Name + "." + fi.GisName;
                    }
                }
            }
            // The leading 0 lets an empty answer parse as 0 and leaves a number unchanged, e.g.
            // "125" becomes "0125" and parses as 125.
            val = "0" + _teltaTroApp.Eval("TableInfo(" + this.Name + ",8)"); //number of objects
            int nrObj = int.Parse(val);
            int counter = 0;
            // Positions the cursor on the first row; EOT is then tested before each row and fetch
            // next advances it.
            _teltaTroApp.Do("fetch first from " + this.Name);
            val = _teltaTroApp.Eval("TableInfo(" + this.Name + ",4)");
            // Rows are read only when this TableInfo query, which Open reads as the column count,
            // parses as a positive number.
            if (long.Parse("0" + val) > 0)
                while (_teltaTroApp.Eval("EOT(" + this.Name + ")") == "F")
                {
                    counter++;
                    // Integer percentage of rows visited, e.g. the 3rd of 200 objects reports
                    // 100*3/200 = 1.
                    percentage(100 * counter / nrObj);

                    name = this.Name + ".G4MID";
                    val = _teltaTroApp.Eval(name);

                    //insert a new row into the target table.
                    DataRow dr = dt.NewRow();
                    //add attributes to the row  
                    string rowID = _teltaTroApp.Eval(this.Name + ".ROWID");
                    // ROWID is kept in the row so DeleteObj can address the same TeltaTro row
                    // later.
                    dr["ROWID"] = rowID;
                    name = "ObjectInfo(" + this.Name + ".obj, 1)";
                    // The object type code chooses the WKT builder; an empty answer means the row
                    // has no object, so it is reported and skipped.
                    string typer = _teltaTroApp.Eval(name);
                    if (typer == "")
                    {
                        msg("Obj with no geometry " + rowID);
                    }
                    else
                    {
                        string geoWKT = "";
                        myGeo geo = null;
                        if (typer == "7") //region
                        {
                            geoWKT = GetPolygonObj(this.Name + ".obj");
                        }
                        else if (typer == "3" || typer == "4") //line og multippoline
                        {
                            geoWKT = GetLineObj(this.Name + ".obj");
                        }
                        else if (typer == "5") //point
                        {
                            geoWKT = GetPointObj(this.Name + ".obj");
                        }
                        // Type codes other than the handled ones, or a builder returning an empty
                        // string, leave geo null so the row is not added.
                        if (geoWKT.Length > 0)
                            geoTransf.GML2Geo(geoWKT, ref geo);

                        if (geo != null)
                        {
                            dr["Geom"] = geo;
                            // The joined answer is split back into one value per mapped field, in
                            // field order.
                            string[] valArr = _teltaTroApp.Eval(prm).Replace("||", "\n").Split('\n');
                            int ii = 0;
                            foreach (myField fi in fields)
                            {
                                if (fi.GisName.Length > 0)
                                {
                                    if (dt.Columns.IndexOf(fi.GisName) >= 0)
                                    {
                                        // If TeltaTro returned fewer values than there are mapped
                                        // columns, the remaining columns are left empty rather
                                        // than throwing.
                                        if (valArr.Length == ii)
                                            continue;
                                        val = valArr[ii++];

                                        // DateTime values go through MITools.DateFromMIValue and
                                        // become yyyy-MM-dd HH.mm.ss, Date values go through this
                                        // class's DateFromMIValue and become yyyy-MM-dd, and all
                                        // other types keep the text TeltaTro returned.
                                        if(fi.Typ == DbType.DateTime)
                                        {
                                            actTime = MITools.DateFromMIValue(val);
                                            val = actTime.ToString("yyyy-MM-dd HH.mm.ss");
                                        }
                                        else if (fi.Typ == DbType.Date)
                                        {
                                            actTime = DateFromMIValue(val);
                                            val = actTime.ToString("yyyy-MM-dd");
                                        }
                                        dr[fi.GisName] = val;
                                    }
                                }
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                    // Runs for every row, including skipped ones, so the EOT test eventually turns
                    // true.
                    _teltaTroApp.Do("fetch next from " + this.Name);
                }
            return dt.Rows.Count;
        }
        /// <summary>
        /// Writes the data row to the TeltaTro table, as an update of the given rowid or as a new row
        /// </summary>
        public override int UpdateByDatarowHandler(object dr, bool updImagefilesOnly, bool updateG4MIdOnly, int id, Action<string> msg)
        {
            // Declared outside the try so the catch can report the last command built; it is still
            // empty if the failure happened before the final command was assembled.
            string cmd = "";
            try
            {
                string gResult = "";
                DataRow drr = (DataRow)dr;

                string lst = "";
                string lstName = "";
                string lstValue = "";

                //Geometry part:
                if (!updateG4MIdOnly)
                {
                    // Geometry is sent only for a full update: the row's WKT becomes a create
                    // statement assigning the object to the variable b dimmed in Open, and once it
                    // runs obj=b becomes the first assignment, or the first name and value for an
                    // insert. Unrecognised WKT writes no geometry but the attributes are still
                    // sent.
                    if (!updImagefilesOnly)
                    {
                        myGeo geo = (myGeo)drr["Geom"];
                        gResult = MakeGeoOBJ(geo.wkt(2), "b");
                        if (gResult != "")
                        {
                            _teltaTroApp.Do(gResult);
                            if(_teltaTroApp.LastErrorCode != 0)
                            {
                                this.ErrorCode = _teltaTroApp.LastErrorCode;
                                this.ErrorMsg = _teltaTroApp.LastErrorMessage;
                                return 0;
                            }
                            lst = "obj=b";
                            lstName = "obj";
                            lstValue = "b";
                        }
                    }
                }
                //Getting the Images
                DataTable dtImgs = null;
                // Image file names come from a nested DataTable in an Images column, when the
                // row's table has one.
                if (drr.Table.Columns.IndexOf("Images") >= 0)
                    dtImgs = drr["Images"] as DataTable;
                //continue with attributes:
                foreach (myField fi in fields)
                {
                    string attrVal = "";
                    object val = null;
                    // With updateG4MIdOnly only fields whose GIS name contains g4mid are written,
                    // and with updImagefilesOnly only those containing imagefile; both tests
                    // ignore case.
                    if ((fi.GisName.ToLower().IndexOf("g4mid") < 0) && updateG4MIdOnly) //if only G4MID is updated and this is not G4MID, continue
                        continue;
                    if ((fi.GisName.ToLower().IndexOf("imagefile") < 0) && updImagefilesOnly)
                        continue;
                    if (fi.GisName.ToLower().IndexOf("imagefile") >= 0)
                    {
                        if (dtImgs != null)
                        {
                            int n = 0;
                            // The image index is the suffix after imagefile: imagefile maps to
                            // image row 0 and imagefile2 to row 2; a suffix that is not a number
                            // makes int.Parse throw, which ends the whole call through the catch
                            // with 0.
                            if (fi.GisName.ToLower() == "imagefile")
                                n = 0;
                            else
                                n = int.Parse(fi.GisName.ToLower().Replace("imagefile", ""));
                            // A field whose image row does not exist keeps val null and is left
                            // out of the command.
                            if (dtImgs.Rows.Count > n)
                                val = dtImgs.Rows[n]["filename"];
                        }
                    }
                    else
                    {
                        // Other fields are read from the DataRow column named by G4MName; fields
                        // missing from the row are left out.
                        int pos = drr.Table.Columns.IndexOf(fi.G4MName);
                        if (pos < 0)
                            continue;
                        val = drr[pos];
                    }
                    if (val != null)
                    {
                        attrVal = val.ToString();
                        if(fi.Typ == DbType.String)
                        {
                            // Strings longer than a positive GisSize are cut to it, then quoted
                            // with inner quotes doubled, e.g. ab"c becomes "ab""c".
                            if (attrVal.Length > fi.GisSize && fi.GisSize > 0)
                                attrVal = attrVal.Substring(0, fi.GisSize);
                            attrVal = '"' + attrVal.Replace("\"", "\"\"") + '"';
                        }
                        else if(fi.Typ == DbType.Double)
                            attrVal = MyParse(attrVal).ToString("0.00", us);
                        else if(fi.Typ == DbType.Int32)
                        {
                            // Int32 fields take the text true as 1; other values are parsed and
                            // written as whole numbers, e.g. 2.6 becomes 3.
                            if (attrVal.ToLower() == "true")
                                attrVal = "1";
                            else
                                attrVal = MyParse(attrVal).ToString("0", us);
                        }   
                        else if(fi.Typ == DbType.Date)
                        {
                            // A value that is neither a DateTime nor parseable text skips the
                            // field, so it is left out of the command; dates are written as
                            // yyyyMMdd.
                            DateTime dd = DateTime.Now;
                            if (val.GetType().Name == "DateTime")
                                dd = (DateTime)val;
                            else
                            {
                                if (!DateTime.TryParse(attrVal, out dd))
                                    continue;
                            }
                            attrVal = dd.ToString("yyyyMMdd");
                        }
                        else if(fi.Typ == DbType.DateTime)
                        {
                            // Same rule as for dates, written as yyyyMMddHHmmss followed by three
                            // zeros.
                            DateTime dd = DateTime.Now;
                            if (val.GetType().Name == "DateTime")
                                dd = (DateTime)val;
                            else
                            {
                                if (!DateTime.TryParse(attrVal, out dd))
                                    continue;
                            }                            
                            attrVal = dd.ToString("yyyyMMddHHmmss000");
                        }

                        // Positive ids collect col=value pairs for an update; other ids collect
                        // separate name and value lists for an insert, which stay aligned because
                        // both grow in the same step.
                        if (id > 0)
                        {
                            if (lst.Length > 0)
                                lst += ",";
                            lst += fi.GisName + "=" + attrVal;
                        }
                        else
                        {
                            if (lstName.Length > 0)
                                lstName += ",";
                            if (lstValue.Length > 0)
                                lstValue += ",";
                            lstName += fi.GisName;
                            lstValue += attrVal;
                        }
                    }
                }
                // An id of 0 takes the update branch here although its values were gathered into
                // the insert lists, so the "set" list holds at most "obj=b"; only negative ids insert.
                if (id >= 0)
                    cmd ="update " + this.Name + " set " + lst + " where rowid=" + id;
                else
                    cmd = "insert into " + this.Name + " (" + lstName + ") values (" + lstValue + ")";
                // Success is judged only by the wrapper's LastErrorCode after the command.
                _teltaTroApp.Do(cmd);
                
                if (_teltaTroApp.LastErrorCode != 0)
                {
                    this.ErrorCode = _teltaTroApp.LastErrorCode;
                    this.ErrorMsg = _teltaTroApp.LastErrorMessage;
                    return 0;
                }
                else
                    return 1;

            }
            catch (Exception ex)
            {
                // Exceptions are reported through msg together with the command text and give 0;
                // ErrorCode keeps its previous value.
                msg("Error in UpdateByDatarow: " + ex.Message + " at " + cmd); 
                ErrorMsg = ex.Message;
                return 0;
            }
        }

        public override string Filename()
        {
            return m_FileName;
        }

         /// <summary>
         /// Every table handled here is reported as geographic.
         /// </summary>
         public override int IsGeographic()
        {
            return 1;
        }

        /// <summary>
        /// Order matters: base.Close runs first, then b is released, edits are committed and fast
        /// edit is turned off, all before the table may be closed.
        /// </summary>
        public override void Close()
        {
            base.Close();

            try
            {
                // A failure to undim b, for instance when Open could not dim it, is ignored so the
                // table is still committed.
                _teltaTroApp.Do("undim b");
            }
            catch { }
            string lst = "";
            lst = "Commit Table " + this.Name + " Automatic ApplyUpdates";
            _teltaTroApp.Do(lst);
            lst = "set Table " + this.Name + " FastEdit Off";
            _teltaTroApp.Do(lst);
            if(openedByMe)
            {
                lst = "Close Table " + this.Name;
                _teltaTroApp.Do(lst);
            }
        }

        /// <summary>
        /// Looks for an already open table whose name matches the file's base name, so Open reuses
        /// it instead of opening the file a second time.
        /// </summary>
        string GetTabFile(string strNameInput)
        {
            try
            {
                // Only the base name is compared, so roads.tab matches an open table named roads.
                string strName = Path.GetFileNameWithoutExtension(strNameInput);
                string num = "0" + _teltaTroApp.Eval("NumTables()");
                int n = int.Parse(num);
                // TeltaTro table numbers are 1-based; the path of the first open table with the
                // same name is returned, or "" when none matches or a call fails.
                for (int t = 1; t <= n; ++t)
                {
                    if (_teltaTroApp.Eval("TableInfo(" + t.ToString() + ",1)") == strName)
                        return _teltaTroApp.Eval("TableInfo(" + t.ToString() + ",19)");
                }
                return "";
            }
            catch
            {
                return "";
            }
        }


        
        /// <summary>
        /// Prepares the table for reading and writing and adds the field definitions; any failure,
        /// including every exception thrown inside, returns false with ErrorMsg set.
        /// </summary>
        public override bool Open(SyncLog sync)
        {
            string cmd = "";
            int pos = -1;
            // Creates the object variable b used by UpdateByDatarowHandler; a failure here is
            // ignored.
            try { _teltaTroApp.Do("dim b as object"); }
            catch { }
            try
            {
                if(!base.Open(sync))
                    return false;

                Reset();

                // From here Name is the bare table name used in every TeltaTro command, e.g.
                // roads.tab becomes roads.
                Name =  Path.GetFileNameWithoutExtension(Name);
                
                //look for identical table
                if (GetTabFile(Name) == "")
                {
                    if (File.Exists(m_FileName))
                    {
                        cmd = _teltaTroApp.Eval("NumTables()");

                        // The table is opened under Name so later commands can refer to it by that
                        // alias.
                        cmd = "Open table \"" + m_FileName + "\" As " + Name + " Interactive ";
                        _teltaTroApp.Do(cmd);
                        if (_teltaTroApp.LastErrorCode != 0)
                            throw new Exception("Error opening table " + m_FileName + " " + _teltaTroApp.LastErrorMessage);
                        cmd = _teltaTroApp.Eval("NumTables()");
                        if(cmd == "0")
                            throw new Exception("Unable to open TeltaTro table: " + m_FileName + " it may be locked by TeltaTro process");
                        // Marks the table for closing in Close; a table already open in TeltaTro is
                        // reused and left open.
                        openedByMe = true;
                    }
                    else
                        throw new Exception("File not found: " + m_FileName);
                }
                // Sets the coordinate system for later geometry commands in this session; it is
                // sent whether or not the table was opened here.
                cmd = "Set CoordSys Earth Projection 1, 0";
                _teltaTroApp.Do(cmd);

                long NumCols = 0;
                // Fast edit must switch on and two TableInfo checks must not answer F before the
                // table is treated as editable; Close turns fast edit off again.
                _teltaTroApp.Do("Set Table " + this.Name + " FastEdit On");
                if (_teltaTroApp.LastErrorCode != 0)
                    throw new Exception("Cannot edit table " + m_FileName + " " + _teltaTroApp.LastErrorMessage);
                cmd = _teltaTroApp.Eval("TableInfo(" + this.Name + ",10)");
                if (cmd == "F")
                    throw new Exception("Cannot edit table " + m_FileName);
                cmd = _teltaTroApp.Eval("TableInfo(" + this.Name + ",16)");
                if (cmd == "F")
                    throw new Exception("Cannot edit table " + m_FileName);
                cmd = _teltaTroApp.Eval("TableInfo(" + Name + ",4)");   //Number of columns
                if (cmd == null)
                    throw new Exception("Table " + Name + " not open");
                // Columns are numbered from 1 and addressed as col1, col2 and so on; if the count
                // does not parse, no fields are added and the missing G4MID makes Open fail.
                if (long.TryParse(cmd, out NumCols))
                {
                    for (int i = 1; i <= NumCols; i++)
                    {
                        string name = _teltaTroApp.Eval("ColumnInfo(" + Name + ",col" + i.ToString() + ",1)");
                        string miTyp = _teltaTroApp.Eval("ColumnInfo(" + Name + ",col" + i.ToString() + ",3)");
                        string Size = _teltaTroApp.Eval("ColumnInfo(" + Name + ",col" + i.ToString() + ",4)");

                        // Counts columns whose name starts with IMAGEFILE in any case, matching
                        // the imagefile fields that UpdateByDatarowHandler fills from the Images
                        // table.
                        if (name.ToUpper().IndexOf("IMAGEFILE") == 0)
                            ImgFieldnameCount++;
                        if (name.ToUpper() == "G4MID")
                        {
                            // A G4MID column narrower than 36 or with a type code other than 1 is
                            // altered to char(40).
                            if (int.Parse(Size) < 36 || miTyp != "1")
                            {
                                cmd = "alter table " + Name + " (Modify G4MID char(40))";
                                _teltaTroApp.Do(cmd);
                            }
                        }
                        // Each field gets its TeltaTro type mapped through GetDBType, a size of 0
                        // when none is reported, its column position, and Nulls set to false.
                        this.AddFieldDef(name, GetDBType(miTyp), Size == "" ? 0 : int.Parse(Size), i).Nulls = false;

                        if (name.ToUpper() == "G4MID")
                            pos = i;
                    }

                }
                if (pos < 0)
                    throw new Exception("Missing G4MID column");

                // Runs only after all fields exist and G4MID has been found.
                SetG4MFields();

                return true;
            }
            catch (Exception ex) 
            {
                ErrorMsg = "Error opening table: " + ex.Message;
                return false; 
            }
        }

        /// <summary>
        /// Text without a dash and at least 8 characters long is read from its first 8 characters
        /// as 4, 2 and 2 digits for year, month and day; anything else goes through
        /// DateTime.TryParse, and unparsable text gives DateTime.MinValue.
        /// </summary>
        DateTime DateFromMIValue(string teltatroDate)
        {
            DateTime tim; 
            if (teltatroDate.IndexOf("-") < 0 && teltatroDate.Length >= 8)// We now that it will be a date in a special format "yyyyMMdd"
            {
                int y = int.Parse(teltatroDate.Substring(0, 4));
                int m = int.Parse(teltatroDate.Substring(4, 2));
                int d = int.Parse(teltatroDate.Substring(6, 2));
                tim = new DateTime(y, m, d);
            }
            else
                DateTime.TryParse(teltatroDate, out tim);
            return tim;
        }

        /// <summary>
        /// Reads both coordinates in one Eval joined by ||, formatted to six decimals, and returns
        /// POINT(x y) with dot decimals; fewer than two parts gives an empty string, which
        /// GetDataset treats as no geometry.
        /// </summary>
        string GetPointObj(string objName)
        {
            string geoWKT = "";

            string geoType = "0.000000";
            string prm = "format$(ObjectGeography(" + objName + ",1),\"00.000000\") & \"||\" & format$(ObjectGeography(" + objName + ",2),\"00.000000\")";
            string[] valArr = _teltaTroApp.Eval(prm).Replace("||", "\n").Split('\n');
            if (valArr.Length > 1)
            {
                double valX = this.MyParse(valArr[0]);
                double valY = this.MyParse(valArr[1]);
                geoWKT = "POINT(" + valX.ToString(geoType, invariantCulture.NumberFormat) + " " + valY.ToString(geoType, invariantCulture.NumberFormat) + ")";
            }
            return geoWKT;
        }

        /// <summary>
        /// Returns a LINESTRING for one section and a MULTILINESTRING for several, built from
        /// ObjectInfo counts and per-node coordinates.
        /// </summary>
        string GetLineObj(string objName)
        {
            int frostCounter = 0;
            string geoWKT = "";
            string geoType = "0.000000";
            StringBuilder sb = new StringBuilder();
            double lastx = 0;
            double lasty = 0;

            double x = 0;
            double y = 0;
            int nodesPrObj = 0;
            int nodesPrFrosen = 0;
            string cmd = "";
            // Number of sections; TryParse leaves 0 when the answer is not a number.
            string val = _teltaTroApp.Eval("ObjectInfo(" + objName + ",21)");//number of frosen objects in obj)
            int.TryParse(val, out nodesPrFrosen);

            cmd = "ObjectInfo(" + objName + ", 1)";
            // Type 3 is read from its four ObjectGeography values, written as two coordinate
            // pairs, giving LINESTRING(a b,c d); frostCounter stays 0 on this path.
            if (_teltaTroApp.Eval(cmd) == "3")
            {
                cmd = "format$(ObjectGeography(" + objName + ",1),\"00.000000\")";
                val = _teltaTroApp.Eval(cmd);
                lasty = this.MyParse(val);
                cmd = "format$(ObjectGeography(" + objName + ",2),\"00.000000\")";
                val = _teltaTroApp.Eval(cmd);
                lastx = this.MyParse(val);
                sb.Append(lasty.ToString(geoType, invariantCulture.NumberFormat) + " " + lastx.ToString(geoType, invariantCulture.NumberFormat) + ",");
                cmd = "format$(ObjectGeography(" + objName + ",3),\"00.000000\")";
                val = _teltaTroApp.Eval(cmd);
                y = this.MyParse(val);
                cmd = "format$(ObjectGeography(" + objName + ",4),\"00.000000\")";
                val = _teltaTroApp.Eval(cmd);
                x = this.MyParse(val);
                sb.Append(y.ToString(geoType, invariantCulture.NumberFormat) + " " + x.ToString(geoType, invariantCulture.NumberFormat) + ",");
                geoWKT += "(" + sb.ToString().TrimEnd(',') + "),";
            }
            else
            {
                // Other lines are read section by section; the node count for section j is asked
                // as the expression 21+j, e.g. 21+2 for the second section.
                for (int j = 0; j < nodesPrFrosen; j++)
                {
                    sb = new StringBuilder();
                    val = _teltaTroApp.Eval("ObjectInfo(" + objName + ",21+" + (j + 1).ToString() + ")");
                    int.TryParse(val, out nodesPrObj);
                    if (nodesPrObj > 0)
                        frostCounter++;
                    for (int k = 1; k <= nodesPrObj; k++)
                    {
                        this.GetXY(ref x, ref y, objName, j + 1, k);
                        // A node equal to the previous one is skipped; lastx and lasty carry
                        // across sections, so a section starting where the last one ended loses
                        // that first node.
                        if ((lastx != x) || (lasty != y))
                        {
                            sb.Append(x.ToString(geoType, invariantCulture.NumberFormat) + " " + y.ToString(geoType, invariantCulture.NumberFormat) + ",");
                            lastx = x;
                            lasty = y;
                        }
                    }
                    geoWKT += "(" + sb.ToString().TrimEnd(',') + "),";
                }
            }
            // Only sections with at least one node are counted, e.g. two such sections give
            // MULTILINESTRING((x y,...),(x y,...)).
            if (frostCounter > 1)
                geoWKT = "MULTILINESTRING(" + geoWKT.TrimEnd(',') + ")";
            else
                geoWKT = "LINESTRING" + geoWKT.TrimEnd(',');
            return geoWKT;
        }

        /// <summary>
        /// Fetches one node as X|Y with seven decimals; x and y are reset to 0 first, so a failed
        /// Eval or an unparsable part leaves 0, and exceptions are swallowed.
        /// </summary>
        void GetXY(ref double x, ref double y, string obj, int objNr, int pntNr)
        {
            x = y = 0;
            try
            {
                string prms = "format$(ObjectNodeX(" + obj + "," + objNr.ToString() + "," + pntNr.ToString() + "),\"0.0000000\") & \"|\" & format$(ObjectNodeY(" + obj + "," + objNr.ToString() + "," + pntNr.ToString() + "),\"0.0000000\")";
                string[] prmArr = _teltaTroApp.Eval(prms).Split('|');
                if (prmArr.Length > 1)
                {
                    double.TryParse(prmArr[0], out x);
                    double.TryParse(prmArr[1], out y);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds POLYGON((ring1),(ring2),...) with one ring per section and every node kept,
        /// repeated ones included; the counts come from ObjectInfo, and int.Parse throws on a
        /// non-numeric answer.
        /// </summary>
        String GetPolygonObj(string objName)
        {
            string geoWKT = "";
            string geoType = "0.000000";
            StringBuilder sb = new StringBuilder();

            double x = 0;
            double y = 0;
            string cmd = "";

            cmd = "ObjectInfo(" + objName + ",21)";//number of frosen objects in obj)
            int frostObj = int.Parse(_teltaTroApp.Eval(cmd));
            for (int i = 1; i <= frostObj; i++)
            {
                sb = new StringBuilder();

                cmd = "ObjectInfo(" + objName + ",21+" + i.ToString() + ")";//number of nodes (points) in frosen obj) 
                int numPoints = int.Parse(_teltaTroApp.Eval(cmd));

                for (int j = 1; j <= numPoints; j++)
                {
                    this.GetXY(ref x, ref y, objName, i, j);
                    sb.Append(x.ToString(geoType, invariantCulture.NumberFormat) + " " + y.ToString(geoType, invariantCulture.NumberFormat) + ",");
                }
                geoWKT += "(" + sb.ToString().TrimEnd(',') + "),";
            }
            if (frostObj > 1)
                geoWKT = "POLYGON(" + geoWKT.TrimEnd(',') + ")";
            else
                geoWKT = "POLYGON(" + geoWKT.TrimEnd(',') + ")";

            return geoWKT;
        }
        /// <summary>
        /// Chooses the create statement by the WKT tag: POINT must start the text, while LINESTRING
        /// and POLYGON may appear anywhere, so MULTILINESTRING and MULTIPOLYGON reach the same
        /// builders; any other text gives an empty string.
        /// </summary>
        string MakeGeoOBJ(string wkt, string varname)
        {
            if (wkt.IndexOf("POINT") == 0)
                return MakePointObj(wkt, varname);
            else if (wkt.IndexOf("LINESTRING") >= 0)
                return MakeLineObj(wkt, varname);
            else if (wkt.IndexOf("POLYGON") >= 0)
                return MakePolyObj(wkt, varname);
            return "";
        }
        /// <summary>
        /// Turns POINT(x y) into varname=CreatePoint (x,y), e.g. POINT(1.5 2.5) with b gives
        /// b=CreatePoint (1.5,2.5); without a parenthesis after the first character, or unless
        /// exactly two space-separated parts remain, it returns an empty string.
        /// </summary>
        string MakePointObj(string wkt, string varname)
        {
            try
            {
                int pos = 0;
                pos = wkt.IndexOf('(');
                if (pos > 0)
                {
                    string[] xy = wkt.Substring(pos + 1).TrimEnd(')').Split(' ');
                    if (xy.Length == 2)
                        return varname + "=CreatePoint (" + xy[0] + "," + xy[1] + ")";

                }
                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// The following needs to be created
        /// dim x
        /// x = create pline Multiple 5
        ///  2 (935.1158146785922,6570.733749789055) (935.9629220195605,6578.396451080494) 
        ///  2 (934.2880847574327,6579.6210007484475) (933.4831821214909,6586.709764541602) 
        ///  2 (932.4182492729465,6585.557673904486) (933.4712343830897,6575.938873395614) 
        ///  2 (930.8949268603106,6598.664683215852) (929.4638444240939,6597.327282059684) 
        ///  2 (931.656812996338,6572.376035566214) (935.1158146785922,6570.733749789055)
        /// frame variable x
        /// 
        /// so wkt should look like this
        /// "LINESTRING (935.115814678 6570.733749789, 935.963 6578.396,934.288 6579.6,933.48 6586.709)"
        /// </summary>
        string MakeLineObj(string wkt, string varname)
        {
            string res = "";
            try
            {
                int pos = 0;

                pos = wkt.IndexOf("LINESTRING");
                if (pos >= 0)
                {
                    List<string> arr = new List<string>(0);
                    pos = wkt.IndexOf('(', pos);
                    // Splits the text after the first parenthesis into parts at each "),", e.g.
                    // MULTILINESTRING((1 2,3 4),(5 6,7 8)) gives (1 2,3 4 and (5 6,7 8, each then
                    // parsed into (x,y) pairs.
                    var tmp = wkt.Substring(pos + 1).TrimEnd(')').Replace("),", "|").Split('|');
                    foreach (string linestr in tmp)
                    {
                        int cnt = 0;
                        StringBuilder sb = new StringBuilder();
                        pos = linestr.IndexOf('(');
                        if (pos < 0)
                            pos = 0;
                        string[] parr = linestr.Substring(pos).Replace("(", "").Replace(")", "").Trim().Split(',');
                        foreach (string pnt in parr)
                        {
                            string[] xy = pnt.Trim().Split(' ');
                            if (xy.Length == 2)
                            {
                                cnt++;
                                sb.Append(" (" + xy[0] + "," + xy[1] + ")");
                            }
                        }
                        // Parts with fewer than two valid points are dropped; each kept part is
                        // written as its point count followed by its pairs.
                        if (cnt > 1)
                            arr.Add(" " + cnt.ToString() + " " + sb.ToString());
                    }
                    res = "create pline Into variable " + varname;
                    // Multiple n is added only for more than one part, so the example gives create
                    // pline Into variable b Multiple 2 followed by 2 (1,2) (3,4) and 2 (5,6)
                    // (7,8).
                    if (arr.Count > 1)
                        res += " Multiple " + arr.Count.ToString() + " ";

                    foreach (string str in arr)
                        res += str;
                    return res;
                }
                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds create region Into variable varname followed by the ring count and, for each
        /// ring, its point count and (x,y) pairs, e.g. POLYGON((1 2,3 4,5 6,1 2)) gives one ring of
        /// 4 points. Rings are split at "),", and every ring is counted even with no valid points.
        /// Text without a parenthesis after the first character, or any exception, gives an empty
        /// string.
        /// </summary>
        string MakePolyObj(string wkt, string varname)
        {
            string res = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                List<string> arr = new List<string>(0);
                int pos = 0;
                int cnt = 0;
                pos = wkt.IndexOf('(');
                if (pos > 0)
                {
                    var tmp = wkt.Substring(pos + 1).TrimStart('(').TrimEnd(')').Replace("),", "|").Split('|');
                    foreach (string linestr in tmp)
                    {
                        string[] parr = linestr.TrimStart('(').TrimEnd(')').Split(',');
                        cnt = 0;
                        sb = new StringBuilder();
                        foreach (string pnt in parr)
                        {
                            string[] xy = pnt.Replace("(", "").Replace(")", "").Trim().Split(' ');
                            if (xy.Length == 2)
                            {
                                cnt++;
                                sb.Append(" (" + xy[0] + "," + xy[1] + ")");
                            }
                        }
                        arr.Add(cnt.ToString() + " " + sb.ToString());
                    }
                    res = "create region Into variable " + varname + " " + arr.Count.ToString() + " ";
                    foreach (string str in arr)
                        res += str;
                    return res;
                }
           }
            catch (Exception ex)
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Parses s with whichever of dot or comma the current culture prints for 0.111 as its
        /// decimal separator, e.g. 1.5 is read as 1,5 under a comma culture; empty text gives 0.
        /// </summary>
        double XXXMyDouble(string s)
        {
            if (s.Length > 0)
            {
                if (0.111.ToString("0.00").IndexOf(",") > 0)
                    return double.Parse(s.Replace(".", ","));
                else
                    return double.Parse(s.Replace(",", "."));
            }
            return 0;
        }

        /// <summary>
        /// Centres the front map window on the middle of the geometry's bounding box from MinMax;
        /// wname starts empty, so FrontWindow is always asked.
        /// </summary>
        public void XXXFitObject(myGeo objGeo)
        {
            string cmd = "";
            string wname = "";
            if (wname == "")
                wname = _teltaTroApp.Eval("FrontWindow()");
            
            myXYZ t1 = new myXYZ(0, 0, 0);
            myXYZ t2 = new myXYZ(0, 0, 0);
            objGeo.MinMax(t1, t2);

            double cenX = (t2.x + t1.x) / 2;
            double cenY = (t2.y + t1.y) / 2;

            cmd = "Set CoordSys Earth Projection 1, 0";
            _teltaTroApp.Do(cmd);
            cmd = "Set Map Window " + wname + " Center (" + cenX.ToString(us) + "," + cenY.ToString(us) + ")";
            _teltaTroApp.Do(cmd);

            double xf = Math.Abs(t2.x - t1.x);
            double yf = Math.Abs(t2.y - t1.y);
            
            // Zoom is 7 plus the box diagonal and never below 20, e.g. a 30 by 40 box gives 7 + 50
            // = 57.
            double zoom = 7 + Math.Sqrt(xf*xf + yf*yf);
            if (zoom < 20)
                zoom = 20;
            // The zoom is written without decimals, any comma turned into a dot, in metres.
            cmd = "Set Map Window " + wname + " Zoom (" + zoom.ToString("0").Replace(",", ".") + ") Units \"m\" ";
        }

        /// <summary>
        /// Open uses this for every column's field type.
        /// </summary>
        DbType GetDBType(string miTyp)
        {
            return MIcode.GetDBType(miTyp);
        }
    }

    /// <summary>
    /// Separates the table code from the TeltaTro connection: Do and Eval only raise the DoCmd and
    /// EvalCmd events, so the host subscribes handlers or overrides the virtual methods; raising an
    /// event with no handler throws NullReferenceException.
    /// </summary>
    public class TeltatroWrap
    {
        public delegate void DoCmdHandler(string sCmd);
        public delegate string EvalCmdHandler(string sCmd);
        /// <summary>
        /// This class never sets it; MIFeatureTable reads it after each Do with 0 meaning success,
        /// so whatever handles the commands must keep it and LastErrorMessage current.
        /// </summary>
        public int LastErrorCode = 0;
        public string LastErrorMessage = "";
        public virtual void Do(string sCmd)
        {
            DoCmd(sCmd);
        }
        public virtual string Eval(string sCmd)
        {
            return EvalCmd(sCmd);
        }
        public event DoCmdHandler DoCmd;
        public event EvalCmdHandler EvalCmd;
    }
}
