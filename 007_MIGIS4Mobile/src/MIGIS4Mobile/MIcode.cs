/*
 * Builds command strings for TeltaTro and runs them through the static TeltatroWrap held in
 * _teltaTroApp, which the sync form sets when it is constructed, so most methods here need it set
 * before they are called. CreateFeature and VerifyFeature create or extend tab tables and prompt
 * the user before each change. GetFields reads a table's columns and the geometry kind of its
 * first recognised object. OpenTable and GetTabFile both scan the open tables by index and compare
 * names case-insensitively after turning hyphens into underscores, which is the same alias rule
 * used when a table is opened. A command's error is only seen by reading LastErrorCode right after
 * it, which is what CheckResult does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GIS4Mobile;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Globalization;

namespace MIGIS4Mobile
{
    /// <summary>
    /// Static helpers that build MapBasic commands and run them through _teltaTroApp, which must be
    /// set before any call.
    /// </summary>
    class MIcode
    {
        /// <summary>
        /// Shared command channel. The frmWorkMI constructor sets it to its own wrapper, and both
        /// the form's finalizer and G4MObj.Unload clear it. Calls made while it is null throw
        /// NullReferenceException, except OpenTable, which returns 0.
        /// </summary>
        public static TeltatroWrap _teltaTroApp = null;
        static CultureInfo us = new CultureInfo("en-US");
        static string sWinID = "";
        static string sComsetic = "";

        /// <summary>
        /// Asks the user where to save a new tab file, then creates the table with four fixed
        /// columns plus one column per field in objFlds and makes it mappable. Returns the chosen
        /// path on OK and "?" on cancel. If anything throws, it returns the exception message; this
        /// includes an InvalidCastException when objFlds is not a List&lt;myField&gt;.
        /// </summary>
        public static string CreateFeature(string strName, string defaultFolder, int type, object objFlds)
        {
            try
            {
                SaveFileDialog name = new SaveFileDialog();
                name.Filter = "tab files (*.tab)|*.tab";
                name.FilterIndex = 0;
                name.RestoreDirectory = true;
                name.AddExtension = true;
                name.DefaultExt = "tab";
                name.FileName = strName + ".tab";
                // Falls back to the user's documents folder when the suggested folder does not
                // exist.
                if (Directory.Exists(defaultFolder))
                {
                    name.InitialDirectory = defaultFolder;
                }
                else
                {
                    name.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                name.Title = "Select location for TAB-file";
                string sCreate = "";
                if (objFlds != null)
                {
                    // Each field adds ",name type" with its own leading comma, so the list can be
                    // appended straight after the fixed columns. For example, a string field Name
                    // of size 30 followed by an integer Count gives ",Name char(30),Count
                    // Integer".
                    foreach (myField fld in (List<myField>)objFlds)
                    {
                        string sType = "";
                        string strKey = fld.GisName;
                        // The GIS column name wins, and the mobile name is used only when it is
                        // empty; VerifyFeature uses the same rule for its lookups.
                        if (strKey == "") strKey = fld.G4MName;

                        // Booleans are stored as Integer. Strings without a positive size, and any
                        // unknown type, become char(50).
                        if (fld.g4mType == "integer")
                            sType = "Integer";
                        else if (fld.g4mType == "string")
                        {
                            if (fld.G4MSize > 0)
                                sType = "char(" + fld.G4MSize.ToString() + ")";
                            else
                                sType = "char(50)";
                        }
                        else if (fld.g4mType == "boolean")
                            sType = "Integer";
                        else if (fld.g4mType == "dateTime")
                            sType = "DateTime";
                        else if (fld.g4mType == "double")
                            sType = "Float";
                        else
                            sType = "char(50)";

                        sCreate = sCreate + "," + strKey + " " + sType;
                    }
                }


                // The create commands run only after the dialog returns OK, so a cancel creates
                // nothing. The table alias is the file name without its extension.
                if (name.ShowDialog() == DialogResult.OK)
                {
                    string strTableName = Path.GetFileNameWithoutExtension(name.FileName);
                    // G4MID, LastEdited, Created and ImageFile are always created, so
                    // VerifyFeature will find them on tables made here.
                    string sCmd = "create table " + strTableName + " (G4MID char(40),LastEdited DateTime,Created DateTime,ImageFile char(100)" + sCreate + ") FILE \"" + name.FileName + "\"";

                    _teltaTroApp.Do(sCmd);
                    // Must follow create table, because it refers to the new table by its alias.
                    sCmd = "create map for " + strTableName;
                    _teltaTroApp.Do(sCmd);
                    return name.FileName;
                }
                return "?";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Compares the table's columns with the expected fields. After an OK/Cancel prompt for
        /// each, it adds missing fields, image columns, LastEdited, Created and G4MID, and it
        /// widens G4MID when that column is too narrow or not character. Any exception, including a
        /// failed CheckResult, ends the run with an error message, and columns added before the
        /// failure stay added.
        /// </summary>
        public static void VerifyFeature(string strFeatureInput, object objFields, int imgCount)
        {
            string sCmd = "";
            string srs = "";

            long tCount = 0;
            int QID = 0;

            string strFeatureName = Path.GetFileNameWithoutExtension(strFeatureInput);

            List<myField> lstMyFields = objFields as List<myField>;
            // The tab file path is looked up now, while the table is still open, because
            // GetTabFile only searches open tables. The add-column path below closes the table and
            // then reopens it from this path.
            string strTabFileName = GetTabFile(strFeatureName);


            try
            {
                QID = 0;
                sCmd = _teltaTroApp.Eval("ObjectInfo(" + strFeatureName + ".Obj,1)");
                int.TryParse(sCmd, out QID);
            }
            catch (Exception)
            {
            }



            try
            {

                // Attribute 4 is used as the column count. Each column's name (attribute 1) and
                // type code (attribute 3) are stored with the name upper-cased, so lookups ignore
                // case. If the count does not parse, the dictionary stays empty and every field is
                // treated as missing.
                sCmd = _teltaTroApp.Eval("TableInfo(" + strFeatureName + ",4)");
                Dictionary<string, string> lstFields = new Dictionary<string, string>();
                if (long.TryParse(sCmd, out tCount))
                {
                    for (int i = 1; i <= tCount; i++)
                    {
                        sCmd = _teltaTroApp.Eval("ColumnInfo(" + strFeatureName + ",col" + i.ToString() + ",1)");
                        string type = _teltaTroApp.Eval("ColumnInfo(" + strFeatureName + ",col" + i.ToString() + ",3)");
                        // Two column names that differ only in case would make Add throw, and the
                        // outer catch reports that.
                        lstFields.Add(sCmd.ToUpper(), type);
                    }
                }


                // If objFields is not a List<myField>, lstMyFields is null and this loop throws;
                // the outer catch turns that into a message.
                foreach (myField fld in lstMyFields)
                {
                    string strKey = fld.GisName;
                    if (strKey == "") strKey = fld.G4MName;

                    if (!lstFields.ContainsKey(strKey.ToUpper()))
                    {
                        if (MessageBox.Show("Accept to add [" + fld.G4MName + "] to " + strFeatureName + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            if (fld.g4mType == "integer")
                            {
                                srs = "Integer";
                            }
                            else if (fld.g4mType == "string")
                            {
                                if (fld.G4MSize > 0)
                                {
                                    srs = "char(" + fld.G4MSize.ToString() + ")";
                                }
                                else
                                {
                                    srs = "char(50)";
                                }
                            }
                            else if (fld.g4mType == "boolean")
                            {
                                srs = "Integer";
                            }
                            else if (fld.g4mType == "dateTime")
                            {
                                srs = "DateTime";
                            }
                            else if (fld.g4mType == "double")
                            {
                                srs = "Float";
                            }
                            else
                            {
                                srs = "char(50)";
                            }

                            sCmd = "close table " + strFeatureName;
                            _teltaTroApp.Do(sCmd);
                            OpenTable(strTabFileName, strFeatureName, true);
                            // The column is added under the same name that the lookup used.
                            sCmd = "alter table " + strFeatureName + " (add " + strKey + " " + srs + ")";
                            _teltaTroApp.Do(sCmd);
                        }
                    }
                    else
                    {
                        string tp = lstFields[strKey.ToUpper()];
                        // Type codes follow the list in GetDBType: 1 is character, while 2, 3, 4
                        // and 8 are numeric. A mismatch with the expected type only shows a
                        // warning, and the column is left unchanged.
                        if (tp == "1" && fld.g4mType == "integer")
                        {
                            MessageBox.Show("Columns have different types i TeltaTro and GeoDropBox " + strKey);
                        }
                        if ((tp == "2" || tp == "3" || tp == "4" || tp == "8"))
                        {
                            if (fld.g4mType == "string")
                            {
                                MessageBox.Show("Columns have different types i TeltaTro and GeoDropBox " + strKey);
                            }
                        }

                    }
                }
                // Image columns are named IMAGEFILE, IMAGEFILE1, IMAGEFILE2 and so on. With
                // imgCount 3, those three are checked; with imgCount 0 or less, none are.
                for (int i = 0; i < imgCount; i++)
                {
                    string sFld = "IMAGEFILE";
                    if (i > 0) sFld = sFld + i.ToString();
                    if (!lstFields.ContainsKey(sFld))
                    {
                        if (MessageBox.Show("OK to add column [" + sFld + "] to " + strFeatureName + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            sCmd = "alter table " + strFeatureName + " (add " + sFld + " char(200))";
                            // CheckResult throws if this alter failed, which skips every later
                            // check.
                            _teltaTroApp.Do(sCmd); CheckResult(sCmd);
                        }
                    }

                }

                // Either spelling counts as present, so a table that already has LAST_EDITED does
                // not get a second column.
                if (!lstFields.ContainsKey("LASTEDITED") && !lstFields.ContainsKey("LAST_EDITED"))
                {
                    if (MessageBox.Show("Accept to add [LastEdited] to " + strFeatureName + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + strFeatureName + " (add LastEdited DateTime)";
                        _teltaTroApp.Do(sCmd); CheckResult(sCmd);
                    }
                }
                if (!lstFields.ContainsKey("CREATED"))
                {
                    if (MessageBox.Show("Accept to add [Created] to " + strFeatureName + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + strFeatureName + " (add Created DateTime)";
                        _teltaTroApp.Do(sCmd); CheckResult(sCmd);
                    }
                }

                if (!lstFields.ContainsKey("G4MID"))
                {
                    if (MessageBox.Show("Accept to add [G4MID] to " + strFeatureName + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + strFeatureName + " (add G4MID char(40))";
                        _teltaTroApp.Do(sCmd); CheckResult(sCmd);
                    }
                    else
                    {
                        // Declining only shows a warning; the method still goes on to report
                        // completion.
                        MessageBox.Show("Table MUST have G4MID column");
                    }
                }
                else
                {
                    // Attribute 4 is read as the width and attribute 3 as the type code. A width
                    // under 36, or any type code other than 1, triggers a modify to char(40). A
                    // width that does not parse makes int.Parse throw, and the catch reports it.
                    string sWidth = _teltaTroApp.Eval("ColumnInfo(" + strFeatureName + ",G4MID,4)");
                    string sColType = _teltaTroApp.Eval("ColumnInfo(" + strFeatureName + ",G4MID,3)");
                    if (int.Parse(sWidth) < 36 || sColType != "1")
                    {
                        sCmd = "alter table " + strFeatureName + " (Modify G4MID char(40))";
                        _teltaTroApp.Do(sCmd); CheckResult(sCmd);
                    }
                }

                MessageBox.Show("Verify complete");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Err in VerifyFeature" + ex.Message);
            }
        }
        //=================================================================================
        //===findClosest
        //=================================================================================
        static double GetClosestPoint(ref double outX, ref double outY, double Ax, double Ay, double Bx, double By, double Px, double Py, bool segmentClamp)
        {
            // Projects P onto the line through A and B: t = (AB·AP)/|AB|² and the foot is A +
            // t·AB; segmentClamp holds t in [0,1] so the foot stays on the segment. For example,
            // A(0,0), B(10,0), P(3,4) gives t 0.3, foot (3,0) and distance 4. P(15,2) with
            // clamping gives t 1.5, clamped to 1, foot (10,0) and distance √29 ≈ 5.39. If A equals
            // B, magAB2 is 0 and t is NaN, which the clamp comparisons leave as is.
            double APx = Px - Ax;
            double APy = Py - Ay;
            double ABx = Bx - Ax;
            double ABy = By - Ay;

            double magAB2 = ABx * ABx + ABy * ABy;

            double ABdotAP = ABx * APx + ABy * APy;


            double t = ABdotAP / magAB2;

            if (segmentClamp)
            {
                if (t < 0)
                    t = 0;
                else if (t > 1)
                    t = 1;
            }

            outX = Ax + ABx * t;
            outY = Ay + ABy * t;

            return dist2d(outX, outY, Px, Py);

        }
        /// <summary>
        /// Sends the fixed menu command through the shared wrapper and does not check LastErrorCode
        /// afterwards.
        /// </summary>
        public static void StopCommand()
        {
            _teltaTroApp.Do("Run Menu Command 1701");
        }
        /// <summary>
        /// Euclidean distance. The order of subtraction in each term does not matter because both
        /// terms are squared.
        /// </summary>
        static double dist2d(double x, double y, double x1, double y1)
        {
            double dxQ = x - x1;
            double dyQ = y1 - y;
            double dsquareQ = dxQ * dxQ;
            double dsquareQ2 = dyQ * dyQ;
            return Math.Sqrt(dsquareQ + dsquareQ2);
        }
        /// <summary>
        /// Reads the error state left by the most recent Do or Eval, which frmWorkMI resets before
        /// each call, so it must run right after the command it checks. It throws with msg
        /// appended; otherwise it returns true.
        /// </summary>
        static bool CheckResult(string msg)
        {
            if (_teltaTroApp.LastErrorCode != 0)
                throw new Exception("TeltaTro error (checkResult): " + _teltaTroApp.LastErrorMessage + " " + msg);
            return true;
        }
        /// <summary>
        /// Opens the feature's table, appends one myField per column to lstFields and at most one
        /// geometry kind to lstGeo, and returns the table alias, or "" when no tab file could be
        /// opened. The feature string is split on '@' and its last part is taken as the path, so
        /// "Roads@C:\data\Roads.tab" gives C:\data\Roads.tab. If that file does not exist,
        /// tabFolder + "\Roads.tab" is tried instead.
        /// </summary>
        public static string GetFields(ref List<myField> lstFields, ref List<string> lstGeo, string feature)
        {
            string sCmd = "";
            long tCount = 0;
            string[] n = feature.Split('@');
            string strFile = n[n.Length - 1];
            if (!File.Exists(strFile))
            {
                string strFolder = Setup.Settings.GetValue("tabFolder");
                if (File.Exists(strFolder + "\\" + n[0] + ".tab"))
                    strFile = strFolder + "\\" + n[0] + ".tab";
            }


            string sTable = Path.GetFileNameWithoutExtension(strFile);

            // OpenTable returns 0 when the file is missing, and in that case nothing is added to
            // either list.
            if (OpenTable(strFile, sTable, false) == 0) return "";


            // The alias is switched to underscores after opening, because OpenTable registers the
            // table under that form.
            sTable = sTable.Replace("-", "_");

            sCmd = _teltaTroApp.Eval("TableInfo(\"" + sTable + "\",4)");
            if (long.TryParse(sCmd, out tCount))
            {
                for (int i = 1; i <= tCount; i++)
                {
                    sCmd = _teltaTroApp.Eval("ColumnInfo(" + sTable + ",col" + i.ToString() + ",1)");
                    string type = _teltaTroApp.Eval("ColumnInfo(" + sTable + ",col" + i.ToString() + ",3)");
                    string size = _teltaTroApp.Eval("ColumnInfo(" + sTable + ",col" + i.ToString() + ",4)");
                    DbType dbType = GetDBType(type);
                    // An empty width becomes 0; a non-numeric width makes int.Parse throw out of
                    // this method.
                    myField fld = new myField(sCmd, dbType, size == "" ? 0 : int.Parse(size));
                    lstFields.Add(fld);
                }
            }


            // The loop body runs sCmd at its top. The first pass therefore repeats fetch first,
            // and later passes run the fetch next command set at the bottom of the loop.
            sCmd = "fetch first from " + sTable;

            _teltaTroApp.Do(sCmd);

            while (_teltaTroApp.Eval("EOT(" + sTable + ")") == "F")
            {
                _teltaTroApp.Do(sCmd);
                sCmd = "ObjectInfo(" + sTable + ".Obj,1)";
                sCmd = _teltaTroApp.Eval(sCmd);

                // Codes 3 and 4 are recorded as line, 5 and 10 as point, and 7 as polygon. Any
                // other code adds nothing, and the scan moves to the next row.
                if (sCmd == "3")
                    lstGeo.Add("line");
                else if (sCmd == "4")
                    lstGeo.Add("line");
                else if (sCmd == "5")
                    lstGeo.Add("point");
                else if (sCmd == "7")
                    lstGeo.Add("polygon");
                else if (sCmd == "10")
                    lstGeo.Add("point");

                // Stops at the first row whose object kind is recognised, so lstGeo gains at most
                // one entry. An empty table, or one with no recognised objects, leaves it
                // unchanged.
                if (lstGeo.Count > 0) break;
                sCmd = "fetch next from " + sTable;

            }
            return sTable;
        }

        /// <summary>
        /// Maps a TeltaTro column type code to a DbType; any code not listed gives String.
        /// </summary>
        public static DbType GetDBType(string sType)
        {
            //    1 A character string. The display length of this column is the width of the column in the table.
            //2 A floating-point decimal number, the width and number of decimal places are determined automatically by TeltaTro Pro.
            //3 An integer.
            //4 A SmallInt.
            //5 A date (in three 16-bit integers).
            //6 A Logical.
            //7 A LongInt (32-bit integer).
            //8 A decimal number with a user: supplied width and number of decimal places.
            //9 A two-dimensional object.
            //10 A one-dimensional object.
            //11 A StringList.
            //12 A LongDecimal.
            //13 A Money.
            //14 A three-dimensional object.
            //15 A raster.
            //16 A vector.
            //17 A four-dimensional object.
            //18 A guid.
            //19 A field collection.
            //20 A polygon.
            //21 A polyline.
            //22 Google Evel data enum (?).
            //23 A record collection.
            //24 A multiline.
            //25 A multipolygon.
            //26 A geometry collection.
            //27 A Single-precision floating point column.
            //38 A Date/Time column (DATEORTIME).

            DbType type = DbType.String;
            // The checks are independent ifs on distinct codes, so at most one matches. For
            // example, "3" and "4" both give Int32, and "2" and "8" both give Double.
            if (sType == "1") type = DbType.String;
            if (sType == "2") type = DbType.Double;
            if (sType == "3") type = DbType.Int32;
            if (sType == "4") type = DbType.Int32;
            if (sType == "5") type = DbType.Date;
            if (sType == "6") type = DbType.Boolean;
            if (sType == "8") type = DbType.Double;
            if (sType == "38") type = DbType.DateTime;
            return type;
        }

        /// <summary>
        /// Scans open tables 1..NumTables() and returns attribute 19 of the first table whose
        /// attribute-1 name equals table, ignoring case and turning hyphens into underscores; for
        /// example, "my-roads" matches "MY_ROADS". Returns "" if nothing matches.
        /// </summary>
        public static string GetTabFile(string table)
        {
            string sTab = "";
            int nTables = int.Parse(_teltaTroApp.Eval("NumTables()"));
            for (int i = 1; i <= nTables; i++)
            {
                string sname = _teltaTroApp.Eval("TableInfo(" + i.ToString() + ",1)");
                if (table.ToLower().Replace("-", "_") == sname.ToLower())
                {
                    return _teltaTroApp.Eval("TableInfo(" + i.ToString() + ",19)");
                }

            }
            return "";
        }
        /// <summary>
        /// Returns 0 if the wrapper is null or the file is missing, otherwise 1. If a table with
        /// the same alias is already open, bforce false returns 1 at once without looking at the
        /// file. bforce true closes that table first and reopens it, so a forced call on a missing
        /// file leaves the table closed and returns 0.
        /// </summary>
        public static int OpenTable(string strFileName, string strName, bool bforce)
        {
            string sCmd = "";
            if (_teltaTroApp == null) return 0;

            int nTables = 0;
            int nCount = int.Parse(_teltaTroApp.Eval("NumTables()"));
            for (nTables = 1; nTables <= nCount; nTables++)
            {
                string sname = _teltaTroApp.Eval("TableInfo(" + nTables.ToString() + ",1)");
                if (strName.ToLower().Replace("-", "_") == sname.ToLower())
                {
                    if (!bforce)
                    {
                        return 1;
                    }
                    sCmd = "Close Table " + sname;
                    _teltaTroApp.Do(sCmd);
                    break;
                }
            }

            if (File.Exists(strFileName))
            {
                // The path is quoted so it may contain spaces. The alias uses underscores in place
                // of hyphens, matching the comparison above.
                sCmd = "Open table \"" + strFileName + "\" As " + strName.Replace("-", "_");
                _teltaTroApp.Do(sCmd);
                return 1;
            }
            else return 0;
        }
    }
}
