/*
 * Drives a TeltaTro session through the shared _teltaTroApp wrapper, sending command strings with
 * Do and reading values back with Eval. CreateFeature asks the user for a .tab path and issues
 * create table and create map commands. VerifyFeature compares an open table's columns with a
 * field list and, after a confirmation per column, adds or alters columns. GetFields opens a table
 * and reads its columns and the geometry kind of its first matching row. OpenTable and GetTabFile
 * find open tables by alias with hyphens turned into underscores, and the other methods use that
 * same alias form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using System.Globalization;

using GIS4Mobile;
using ObveTia;
using Setup;

namespace MIGIS4Mobile
{
    class MIcode
    {
        static CultureInfo us = new CultureInfo("en-US");

        static string sWinID = "";
        static string sComsetic = "";

        /// <summary>
        /// Shared by every method here. Set it before calling anything: only OpenTable tests it for
        /// null, and the rest would throw NullReferenceException. Its LastErrorCode and
        /// LastErrorMessage are what CheckResult reads after a command.
        /// </summary>
        public static TeltatroWrap _teltaTroApp = null;

        /// <summary>
        /// Shows a save dialog and builds a TeltaTro "create table" command from the field list.
        /// Returns the chosen file path, "?" when the dialog is cancelled, or the exception message
        /// on failure, so callers cannot tell an error message from a path by type.
        /// </summary>
        public static string CreateFeature(string strName, string defaultFolder, int type, object objFlds)
        {
            try
            {
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.Filter = "tab files (*.tab)|*.tab";
                dlgSave.FilterIndex = 0;
                dlgSave.RestoreDirectory = true;
                dlgSave.AddExtension = true;
                dlgSave.DefaultExt = "tab";
                dlgSave.FileName = strName + ".tab";
                // Falls back to the user's documents folder when the given folder is missing, so
                // the dialog opens in a folder that exists.
                if (System.IO.Directory.Exists(defaultFolder))
                {
                    dlgSave.InitialDirectory = defaultFolder;
                }
                else
                {
                    dlgSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                dlgSave.Title = "Select location for TAB-file";

                string sName = "";
                string sType = "";
                string sFields = "";

                if (objFlds != null)
                {
                    // The column list is built before the dialog is shown. A non-null objFlds that
                    // is not a List<myField> makes the as-cast yield null and the foreach throw,
                    // and the catch turns that into the returned message.
                    foreach (GIS4Mobile.myField f in (objFlds as List<myField>))
                    {

                        sType = "";
                        // Each column is named by GisName, or by G4MName when GisName is empty.
                        sName = f.GisName;
                        if (sName == "")
                            sName = f.G4MName;
                        // A string field takes G4MSize as its width, or 50 when the size is zero
                        // or less. Boolean is stored as Integer, and any unrecognised type becomes
                        // char(50). VerifyFeature repeats this same mapping.
                        if (f.g4mType == "integer")
                            sType = "Integer";
                        else if (f.g4mType == "string")
                        {
                            if (f.G4MSize > 0)
                                sType = "char(" + f.G4MSize.ToString() + ")";
                            else
                                sType = "char(50)";
                        }
                        else if (f.g4mType == "boolean")
                            sType = "Integer";
                        else if (f.g4mType == "dateTime")
                            sType = "DateTime";
                        else if (f.g4mType == "double")
                            sType = "Float";
                        else
                            sType = "char(50)";

                        // Each entry starts with a comma so it can follow the fixed columns
                        // directly. Fields a (integer) and b (string, size 10) give ",a Integer,b
                        // char(10)".
                        sFields = sFields + "," + sName + " " + sType;
                    }
                }

                if (dlgSave.ShowDialog() == DialogResult.OK)
                {

                    // The file name without its extension becomes the table name used in both
                    // commands, so roads.tab creates table roads.
                    string tab = System.IO.Path.GetFileNameWithoutExtension(dlgSave.FileName);

                    // Four fixed columns come first, then sFields, and the FILE clause quotes the
                    // full chosen path. The map command refers to the new table, so it has to run
                    // after the create table command.
                    sName = @"create table " + tab + @" (G4MID char(40),LastEdited DateTime,Created DateTime,ImageFile char(100)" + sFields + @") FILE """ + dlgSave.FileName + @"""";
                    _teltaTroApp.Do(sName);
                    sName = "create map for " + tab;
                    _teltaTroApp.Do(sName);

                    return dlgSave.FileName;
                }

                return "?";

            }
            catch (System.Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Checks an existing TeltaTro table against the field list and adds missing columns one by
        /// one, asking the user before each addition. Type clashes only produce a warning. The
        /// image, LastEdited, Created and G4MID columns are checked afterwards. Any exception,
        /// including one thrown by CheckResult, ends the remaining checks and is shown in a message
        /// box.
        /// </summary>
        public static void VerifyFeature(string strFeatureInput, object objFields,int imgCount)
        {
            string sCmd = "";
            string sType = "";
            long i = 0;
            int ObjType = 0;

            // The table alias comes from the file name. GetTabFile reads the file path of the open
            // table under that alias before anything is closed, so the path is still known when
            // the table is reopened below. The path is empty when no open table matches.
            string tab = System.IO.Path.GetFileNameWithoutExtension(strFeatureInput);

            List<GIS4Mobile.myField> fld = objFields as List<GIS4Mobile.myField>;
            string tabFile = GetTabFile(tab);

            try
            {
                ObjType = 0;
                sCmd = _teltaTroApp.Eval("ObjectInfo(" + tab + ".Obj,1)");
                int.TryParse(sCmd, out ObjType);
            }
            catch (System.Exception)
            {

            }
            try
            {
                // Column names are read as col1..colN and stored upper-cased with their type code,
                // so later lookups ignore case. If TableInfo does not return a number, the
                // dictionary stays empty and every field counts as missing.
                sCmd = _teltaTroApp.Eval("TableInfo(" + tab + ",4)");
                Dictionary<string, string> flds = new Dictionary<string, string>();
                if (long.TryParse(sCmd, out i))
                {
                    for (int n = 1; n <= i; n++)
                    {
                        sCmd = _teltaTroApp.Eval("ColumnInfo(" + tab + ",col" + n.ToString() + ",1)");
                        string sMiType = _teltaTroApp.Eval("ColumnInfo(" + tab + ",col" + n.ToString() + ",3)");

                        flds.Add(sCmd.ToUpper(), sMiType);
                    }
                }

                foreach (myField fldi in fld)
                {
                    string sName = fldi.GisName;
                    if (sName == "")
                        sName = fldi.G4MName;
                    // A prompt appears only for fields whose names are absent. Declining leaves
                    // the table unchanged for that field.
                    if (!flds.ContainsKey(sName.ToUpper()))
                    {
                        if (MessageBox.Show("Accept to add [" + fldi.G4MName + "] to " + tab + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            if (fldi.g4mType == "integer")
                                sType = "Integer";
                            else if (fldi.g4mType == "string")
                            {
                                if (fldi.G4MSize > 0)
                                    sType = "char(" + fldi.G4MSize.ToString() + ")";
                                else
                                    sType = "char(50)";
                            }
                            else if (fldi.g4mType == "boolean")
                                sType = "Integer";
                            else if (fldi.g4mType == "dateTime")
                                sType = "DateTime";
                            else if (fldi.g4mType == "double")
                                sType = "Float";
                            else
                                sType = "char(50)";

                            // Before the alter, the table is closed and reopened with force from
                            // the path found earlier. OpenTable then no longer finds the alias
                            // among the open tables, so it opens the file again under the same
                            // name.
                            sCmd = "close table " + tab;
                            _teltaTroApp.Do(sCmd);

                            OpenTable(tabFile, tab, true);

                            // The column is added under the same name that was used for the
                            // lookup above.
                            sCmd = "alter table " + tab + " (add " + sName + " " + sType + ")";
                            _teltaTroApp.Do(sCmd);
                        }
                    }
                    else
                    {
                        // A type clash only warns. GetDBType maps code "1" to String, so an
                        // integer field on such a column warns. It maps codes 2, 3, 4 and 8 to
                        // numeric types, so a string field on one of those warns.
                        string sMiType = flds[sName.ToUpper()];
                        if (sMiType == "1" && fldi.g4mType == "integer")
                        {
                            MessageBox.Show("Columns have different types i TeltaTro and GeoDropBox " + sName);
                        }
                        else if (sMiType == "2" || sMiType == "3" || sMiType == "4" || sMiType == "8")
                        {
                            if (fldi.g4mType == "string")
                                MessageBox.Show("Columns have different types i TeltaTro and GeoDropBox " + sName);
                        }
                    }
                }

                // Image columns are named IMAGEFILE, IMAGEFILE1, IMAGEFILE2 and so on. An imgCount
                // of 3 checks those three names, and 0 checks none. Each name is looked up in the
                // dictionary read at the start.
                for (int n = 0; n < imgCount; n++)
                {
                    string sImgCol = "IMAGEFILE";
                    if (n > 0)
                        sImgCol += n.ToString();
                    if (!flds.ContainsKey(sImgCol))
                    {
                        if (MessageBox.Show("OK to add column [" + sImgCol + "] to " + tab + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            sCmd = "alter table " + tab + " (add " + sImgCol + " char(200))";
                            _teltaTroApp.Do(sCmd);
                            // CheckResult throws on a TeltaTro error. Control then jumps to the
                            // catch below and every later check is skipped.
                            CheckResult(sCmd);
                        }
                    }
                }

                // Either spelling counts as present, so a table that already has LAST_EDITED gets
                // no new LastEdited column.
                if (!flds.ContainsKey("LASTEDITED") && !flds.ContainsKey("LAST_EDITED"))
                {
                    if (MessageBox.Show("Accept to add [LastEdited] to " + tab + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + tab + " (add LastEdited DateTime)";
                        _teltaTroApp.Do(sCmd);
                        CheckResult(sCmd);
                    }
                }

                if (!flds.ContainsKey("CREATED"))
                {
                    if (MessageBox.Show("Accept to add [Created] to " + tab + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + tab + " (add Created DateTime)";
                        _teltaTroApp.Do(sCmd);
                        CheckResult(sCmd);
                    }
                }

                if (!flds.ContainsKey("G4MID"))
                {
                    if (MessageBox.Show("Accept to add [G4MID] to " + tab + "?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        sCmd = "alter table " + tab + " (add G4MID char(40))";
                        _teltaTroApp.Do(sCmd);
                        CheckResult(sCmd);
                    }
                    else
                    {
                        // Declining only shows this warning, and the method still goes on to
                        // report completion.
                        MessageBox.Show("Table MUST have G4MID column");
                    }
                }
                else
                {
                    // An existing G4MID needs a width of at least 36 and type code "1". A width of
                    // 32, or any other type code, leads to a Modify to char(40) without asking. A
                    // non-numeric width makes int.Parse throw into the catch.
                    string sLenCmd = _teltaTroApp.Eval("ColumnInfo(" + tab + ",G4MID,4)");
                    string sMiTypeCmd = _teltaTroApp.Eval("ColumnInfo(" + tab + ",G4MID,3)");
                    if (int.Parse(sLenCmd) < 36 || sMiTypeCmd != "1")
                    {
                        sCmd = "alter table " + tab + " (Modify G4MID char(40))";
                        _teltaTroApp.Do(sCmd);
                        CheckResult(sCmd);
                    }
                }


                MessageBox.Show("Verify complete");
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Err in VerifyFeature" + e.Message);
            }
        }

        /// <summary>
        /// Projects P onto the line through A and B, writes the foot of that projection to outX and
        /// outY, and returns its distance from P. With segmentClamp set, the point is kept on the
        /// segment itself.
        /// </summary>
        private static double GetClosestPoint(ref double outX, ref double outY, double Ax,
        double Ay, double Bx, double By, double Px, double Py, bool segmentClamp)
        {
            // Points to line segment
            double APx = Px - Ax;
            double APy = Py - Ay;
            double ABx = Bx - Ax;
            double ABy = By - Ay;

            // magnitudeAB is the squared length of AB, so dividing the dot product by it gives the
            // fraction t along AB. A(0,0), B(10,0) and P(4,3) give t = 40/100 = 0.4, the point
            // (4,0) and a distance of 3. When A equals B the divisor is zero and the results are
            // NaN.
            double magnitudeAB = ABx * ABx + ABy * ABy;
            double ABdotAP = ABx * APx + ABy * APy;

            // Position of the projection along AB
            double distance = ABdotAP / magnitudeAB;

            // Clamp the closest point to 0 through 1 range
            if (segmentClamp)
            {
                // On the same segment, P(-2,1) gives t = -0.2. Clamping turns that into 0, so the
                // point is A and the distance is √5.
                if (distance < 0)
                {
                    distance = 0;
                }
                else if (distance > 1)
                {
                    distance = 1;
                }
            }

            // Return closest point as a vector.
            outX = Ax + ABx * distance;
            outY = Ay + ABy * distance;

            return dist2d(outX, outY, Px, Py);
        }



        public static void StopCommand()
        {
            // cancel ongoing asynchronous command
            _teltaTroApp.Do("Run Menu Command 1701");
        }


        /// <summary>
        /// Euclidean distance. The order of each subtraction does not matter because both
        /// differences are squared.
        /// </summary>
        private static double dist2d(double x, double y, double x1, double y1)
        {

            x -= x1;
            y1 -= y;
            x *= x;
            y1 *= y1;

            return Math.Sqrt(x + y1);
        }


        /// <summary>
        /// Throws when the last TeltaTro command set an error code, so the caller's catch shows it.
        /// It always returns true otherwise.
        /// </summary>
        private static bool CheckResult(string msg)
        {
            if (_teltaTroApp.LastErrorCode != 0)
            {
                throw (new Exception("TeltaTro error (checkResult): " + _teltaTroApp.LastErrorMessage + " " + msg));
            }
            return true;
        }


        /// <summary>
        /// The feature text is split at '@' and its last part is used as a file path. When that
        /// file is missing, the first part plus ".tab" is tried in the tabFolder setting. For
        /// "roads@D:\gis\roads.tab", a missing file leads to tabFolder\roads.tab.
        /// </summary>
        public static string GetFields(ref List<GIS4Mobile.myField> lstFields, ref List<string> lstGeo, string feature)
        {
            string sCmd = "";
            long i = 0;
            string[] spl = feature.Split('@');
            string sFile = spl[spl.Length - 1];

            if (!System.IO.File.Exists(sFile))
            {
                // test i settings path
                string sFilePath = Setup.Settings.GetValue("tabFolder");
                if (System.IO.File.Exists(sFilePath + "\\" + spl[0] + ".tab"))
                    sFile = sFilePath + "\\" + spl[0] + ".tab";
            }

            string tab = System.IO.Path.GetFileNameWithoutExtension(sFile);

            // Opens without force, so an already open table is reused. An empty return value means
            // the table could not be opened.
            if (OpenTable(sFile, tab, false) == 0)
                return "";

            // From here on the alias matches the one OpenTable gives the table, with hyphens
            // turned into underscores.
            tab=tab.Replace("-", "_");

            sCmd = _teltaTroApp.Eval("TableInfo(\"" + tab + "\",4)");
            if (long.TryParse(sCmd, out i))
            {
                // Each column yields its name, type code and width. GetDBType turns the code into
                // a DbType, and an empty width becomes 0. Columns are appended to lstFields, which
                // is not cleared first.
                for (int n = 1; n <= i; n++)
                {
                    sCmd = _teltaTroApp.Eval("ColumnInfo(" + tab + ",col" + n.ToString() + ",1)");
                    string sMiType = _teltaTroApp.Eval("ColumnInfo(" + tab + ",col" + n.ToString() + ",3)");
                    string sLen = _teltaTroApp.Eval("ColumnInfo(" + tab + ",col" + n.ToString() + ",4)");

                    DbType t = GetDBType(sMiType);
                    myField fld = new myField(sCmd, t, sLen == "" ? 0 : int.Parse(sLen));
                    lstFields.Add(fld);

                }
            }

            //Test for geometri
            sCmd = "fetch first from " + tab;
            // Looks for the first row with a recognised object code: 3 and 4 give "line", 5 and 10
            // give "point", and 7 gives "polygon". The loop runs the fetch held in sCmd, which
            // fetches the first row on the first pass and the next row after that. It stops on a
            // match or at the end of the table, and leaves lstGeo empty when no row matches.
            _teltaTroApp.Do(sCmd);

            while (_teltaTroApp.Eval("EOT(" + tab + ")") == "F")
            {
                _teltaTroApp.Do(sCmd);
                sCmd = @"ObjectInfo(" + tab + ".Obj,1)";
                sCmd = _teltaTroApp.Eval(sCmd);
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

                // This stop test checks the whole list, so a list that already holds entries ends
                // the loop after one row.
                if (lstGeo.Count > 0)
                    break;

                sCmd = "fetch next from " + tab;
            }

            return tab;
        }

        /// <summary>
        /// Maps a TeltaTro type code string to a DbType. Every test runs and each match overwrites
        /// myType. Codes not listed, including an empty string, stay String.
        /// </summary>
        public static DbType GetDBType(string sType)
        {
            DbType myType = DbType.String;
            if (sType == "1")
                myType = DbType.String;
            if (sType == "2")
                myType = DbType.Double;
            if (sType == "3")
                myType = DbType.Int32;
            if (sType == "4")
                myType = DbType.Int32;
            if (sType == "5")
                myType = DbType.Date;
            if (sType == "6")
                myType = DbType.Boolean;
            if (sType == "8")
                myType = DbType.Double;
            if (sType == "38")
                myType = DbType.DateTime;

            return myType;
        }

        /// <summary>
        /// Searches the open tables 1..NumTables() for one whose name matches. Names are compared
        /// in lower case, with the argument's hyphens turned into underscores. On a match it
        /// returns TableInfo item 19, which VerifyFeature uses as the file to reopen. An unmatched
        /// name gives an empty string, and a non-numeric NumTables() result makes int.Parse throw.
        /// </summary>
        public static string GetTabFile(string table)
        {
            int i = int.Parse(_teltaTroApp.Eval("NumTables()"));
            for (int j = 1; j <= i; j++)
            {
                string tab = _teltaTroApp.Eval("TableInfo(" + j.ToString() + ",1)");
                if (table.ToLower().Replace("-", "_") == tab.ToLower())
                    return _teltaTroApp.Eval("TableInfo(" + j.ToString() + ",19)");
            }
            return "";
        }

        /// <summary>
        /// Returns 1 if the table is already open and force is false, or after opening it. Returns
        /// 0 when there is no TeltaTro wrapper or the file does not exist. With force, the open
        /// table is closed and reopened.
        /// </summary>
        public static int OpenTable(string strFileName, string strName, bool bforce)
        {
            string sCmd = "";
            if (_teltaTroApp == null)
                return 0;
            int i = 0;
            int Ntabs = int.Parse(_teltaTroApp.Eval("NumTables()"));
            for (i = 1; i <= Ntabs; i++)
            {
                string sTab = _teltaTroApp.Eval("TableInfo(" + i.ToString() + ",1)");
                // This alias comparison works the same way as in GetTabFile: lower case, with the
                // requested name's hyphens turned into underscores.
                if (strName.ToLower().Replace("-", "_") == sTab.ToLower())
                {
                    if (!bforce)
                        return 1;
                    // With force, the open table is closed first. If the file then does not exist,
                    // the method returns 0 and the table stays closed.
                    sCmd = "Close Table " + sTab;
                    _teltaTroApp.Do(sCmd);
                    break;
                }
            }

            if (System.IO.File.Exists(strFileName))
            {
                // The file path is quoted, and the alias gets the same hyphen-to-underscore change
                // used for lookups, so "my-roads" opens as my_roads.
                sCmd = "Open table \"" + strFileName + "\" As " + strName.Replace("-","_");
                _teltaTroApp.Do(sCmd);
                return 1;
            }

            return 0;
        } // end open tab file
    }
}
