/*
 * Static helpers that drive the host GIS through text commands: TeltaTroApplication.Do runs a
 * statement, and Eval returns an expression's result as a string that is parsed here into dates,
 * numbers, DataTables, WKT geometry or WinForms combo box entries. Both GetDataSet overloads
 * select into the table name qres and walk it with EOT and "fetch next", so each call replaces the
 * previous qres. GetObjAsWKT is called per row with "qres.Obj" and passes the object to the point,
 * line or polygon builder that matches its type code. Most failures are caught and returned as 0,
 * "", false or null, with a message box in some methods unless NoMessageBox is set.
 */
using static TeltaTro.MelsaNex.Interop.InteropServices;
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Collections.Generic;

namespace ObveTia
{
    /// <summary>
    /// Summary description for MITools. Helper methods when using TeltaTro
    /// </summary>
    public class MITools
    {
        /// <summary>
        /// Full path of the work table built by MakeWorkTable. It stays "" until the first call,
        /// and later calls reopen this file rather than create a new one.
        /// </summary>
        private static string m_workTable = "";
        /// <summary>
        /// When true, the catch blocks that show a message box stay silent and only return their
        /// failure value.
        /// </summary>
        public static bool NoMessageBox = false;

        /// <summary>
        /// The type code arrives as text and is compared as a string, so "01" does not match "1".
        /// Example for 5 March 2021: type "1" with len 10 gives "2021-03-05", type "38" at 14:30:15
        /// gives "20210305143015000", and any other type gives "20210305".
        /// </summary>
        public static string GetDateValueForFieldType(string sTyp, int len, DateTime dt)
        {
            // A text column shorter than 10 characters cannot hold the dashed form, so it falls
            // through to the 8-character form.
            if (sTyp == "1" && len >= 10) // Date formatted as string with len 10
            {
                return dt.ToString("yyyy-MM-dd");
            }
            else if (sTyp == "38") // seems to be datetime for access and pgsql
            {
                // The format has no separators, so the result sorts the same way as a string and
                // as a number. "HH" is the 24-hour clock, so 08:00 and 20:00 give different digits.
                return dt.ToString("yyyyMMddHHmmss000");
            }
            // Used for every other type code, including "1" when len is below 10.
            return dt.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Reads a date as TeltaTro returns it. Digit-only text is read by position and everything
        /// else goes to DateTime.TryParse. A value that cannot be parsed comes back as
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime DateFromMIValue(string teltatroDate)
        {
            DateTime dt;

            // Text with no dash and at least 8 characters is read by position, the layout
            // GetDateValueForFieldType writes. Text longer than 8 must have all 17 digits, or a
            // Substring call throws.
            if (teltatroDate != null && teltatroDate.IndexOf("-") < 0 && teltatroDate.Length >= 8)
            {
                // yyyyMMdd - be save and ignore standard date formats.
                int y = int.Parse(teltatroDate.Substring(0, 4));
                int m = int.Parse(teltatroDate.Substring(4, 2));
                int d = int.Parse(teltatroDate.Substring(6, 2));
                // time sample 2009-04-22 08:15:41.000 
                int h = 0, n = 0, s = 0, ms = 0;
                // Example: "20210305143015000" gives 5 March 2021 14:30:15.000, and "20210305"
                // gives midnight of that day.
                if (teltatroDate.Length > 8)
                {
                    h = int.Parse(teltatroDate.Substring(8, 2));
                    n = int.Parse(teltatroDate.Substring(10, 2));
                    s = int.Parse(teltatroDate.Substring(12, 2));
                    ms = int.Parse(teltatroDate.Substring(14, 3));
                }
                // An impossible value such as month 13 makes the DateTime constructor throw, and
                // the exception reaches the caller.
                dt = new DateTime(y, m, d, h, n, s, ms, System.DateTimeKind.Local);
            }
            else
            {
                // Dashed text, null and text under 8 characters are parsed with the current
                // culture. On failure TryParse sets dt to DateTime.MinValue, which is returned.
                DateTime.TryParse(teltatroDate, out dt);
            }
            return dt;
        }

        /// <summary>
        /// Parses a number whichever decimal separator TeltaTro used, by switching it to the current
        /// culture's separator. An empty string gives 0, and a null string throws.
        /// </summary>
        public static double MyDouble(string s)
        {
            if (s.Length > 0)
            {
                // Formats 0.111 with two decimals to find the culture's separator: a comma culture
                // gives "0,11" with the comma at index 1, otherwise "0.11" has no comma. Example:
                // in a comma culture "12.5" becomes "12,5" and parses as 12.5.
                if (0.111.ToString("0.00").IndexOf(",") > 0)
                {
                    return Double.Parse(s.Replace(".", ","));
                }
                else
                {
                    // In a dot culture any comma becomes a dot, so "12,5" also parses as 12.5.
                    return Double.Parse(s.Replace(",", "."));
                }
            }
            return 0;
        }

        /// <summary>
        /// Creates the .tab file with a map if it is missing, or reopens it under name, then adds
        /// one char(100) column for each DataTable column. Any TeltaTro error gives false.
        /// </summary>
        public static bool MakeTable(string tabFile, string name, DataTable dt)
        {
            // Commands run in order, and the first exception skips the rest, so the table can be
            // left with only some of the new columns.
            try
            {
                string teltatroCommand = "";
                // A new file gets one Integer column and is made mappable, so columns from dt are
                // added after it.
                if (!File.Exists(tabFile))
                {
                    // if file doesn't exist, create new one
                    teltatroCommand = "create table " + name + " (nummer Integer) FILE \"" +
                        tabFile + "\" Version 100";
                    TeltaTroApplication.Do(teltatroCommand);
                    teltatroCommand = "create map for " + name;
                    TeltaTroApplication.Do(teltatroCommand);
                }
                else
                {
                    // close table if it allready exists and open it again
                    teltatroCommand = "close table " + name;
                    // The table is closed under name before the open, so the open can use that
                    // alias again.
                    TeltaTroApplication.Do(teltatroCommand);
                    teltatroCommand = "open table \"" + tabFile + "\" as " + name;
                    TeltaTroApplication.Do(teltatroCommand);
                }
                // A null dt leaves the table with its existing columns and still returns true.
                if (dt != null)
                {
                    foreach (DataColumn c in dt.Columns)
                    {
                        // Every column is added as text, whatever its type in dt. A column that
                        // already exists makes TeltaTro throw, so the method returns false.
                        teltatroCommand = "alter table " + name + "( add " + c.ColumnName + " char(100))";
                        TeltaTroApplication.Do(teltatroCommand);
                    }
                }
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Walks the window indexes from NumAllWindows()-1 down to 0, passing each as a negative
        /// number to WindowID. Example: 3 windows give WindowID(-2), WindowID(-1) and WindowID(0)
        /// in that order. The first window whose WindowInfo(id,3) returns "1" wins, and
        /// FrontWindow() is returned when none does.
        /// </summary>
        public static string MapWindowID()
        {
            string num = TeltaTroApplication.Eval("NumAllWindows()");
            for (int i = int.Parse(num) - 1; i >= 0; i--)
            {
                string id = TeltaTroApplication.Eval("WindowID(" + (-1 * i).ToString() + ")");
                // checks if window is a mapper (3), defaults to frontwindow
                if (TeltaTroApplication.Eval("WindowInfo(" + id + ",3)") == "1")
                {
                    return id;
                }
            }
            return TeltaTroApplication.Eval("FrontWindow()");
        }
        /// <summary>
        /// Get the range of the mapper
        /// </summary>
        /// <returns></returns>
        public static bool MapRange(ref double xmin, ref double ymin, ref double xmax, ref double ymax)
        {
            // Always returns true; an empty reply from MapperInfo becomes 0 through MyDouble, and
            // a reply that cannot be parsed throws to the caller.
            var wdw = MapWindowID();
            string teltatrocommand = "";
            string retVal = "";

            // The coordinate system is set before any MapperInfo call, so all four extents are
            // read after it.
            teltatrocommand = "Set CoordSys Earth Projection 2008, 115, 7, 9.0, 0, 0.9996, 500000, 0, 50000.0, 5750000.0, 1050000.0, 6750000.0";
            TeltaTroApplication.Do(teltatrocommand);

            // Items 5 to 8 fill xmin, ymin, xmax and ymax in that order.
            teltatrocommand = "MapperInfo(" + wdw + ",5)";
            retVal = TeltaTroApplication.Eval(teltatrocommand);
            xmin = MyDouble(retVal);

            teltatrocommand = "MapperInfo(" + wdw + ",6)";
            retVal = TeltaTroApplication.Eval(teltatrocommand);
            ymin = MyDouble(retVal);

            teltatrocommand = "MapperInfo(" + wdw + ",7)";
            retVal = TeltaTroApplication.Eval(teltatrocommand);
            xmax = MyDouble(retVal);

            teltatrocommand = "MapperInfo(" + wdw + ",8)";
            retVal = TeltaTroApplication.Eval(teltatrocommand);
            ymax = MyDouble(retVal);

            return true;
        }

        /// <summary>
        /// Returns false when any command throws. A later call with a different strName opens the
        /// file from the first call under the new alias, since the path in m_workTable is kept.
        /// </summary>
        public static bool MakeWorkTable(string strName)
        {
            try
            {
                string teltatroCommand = "";
                // On the first call m_workTable is "", File.Exists is false, and the path is built
                // in the folder TeltaTro returns, or in My Documents if TeltaTro returns "".
                if (!File.Exists(m_workTable))
                {
                    // if file doesn't exist, create new one
                    teltatroCommand = "GetFolderPath$(28)";
                    m_workTable = TeltaTroApplication.Eval(teltatroCommand);
                    if (m_workTable == "")
                    {
                        m_workTable = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    // Example: folder C:\Temp and strName "work" give C:\Temp\work.tab.
                    m_workTable = m_workTable + "\\" + strName + ".tab";
                    teltatroCommand = "create table " + strName + " (nummer Integer) FILE \"" +
                        m_workTable + "\" Version 100";
                    TeltaTroApplication.Do(teltatroCommand);
                    teltatroCommand = "create map for " + strName;
                    TeltaTroApplication.Do(teltatroCommand);
                }
                else
                {
                    teltatroCommand = "Open table \"" + m_workTable + "\" As " + strName;
                    TeltaTroApplication.Do(teltatroCommand);
                }
                return true;
            }
            catch (Exception)
            {

            }
            return false;

        }

        /// <summary>
        /// Billigst möglich mit unmanaged Wrapper, besser wäre es TeltaTroApplication.Eval("AreaToWKT()") zu nehmen, liefert aber alles in eine Zeile, sieht dann doof aus.
        /// </summary>
        /// <param name="objName"></param>
        /// <returns></returns>
        private static string GetPointAsWKT(string objName)
        {
            // Reads x and y from ObjectGeography items 1 and 2 and prints them with six decimals
            // under the invariant culture, so the separator is always a dot. Example: x 3512345.5
            // and y 5712345.25 give "POINT(3512345.500000 5712345.250000)".
            double x = 0;
            double y = 0;
            string cmd = "";
            cmd = "ObjectGeography(" + objName + ",1)";
            x = MyDouble(TeltaTroApplication.Eval(cmd));
            cmd = "ObjectGeography(" + objName + ",2)";
            y = MyDouble(TeltaTroApplication.Eval(cmd));

            return "POINT(" + x.ToString("0.000000", invariantCulture.NumberFormat) + " " + y.ToString("0.000000", invariantCulture.NumberFormat) + ")";
        }

        private static string GetLineAsWKT(string objName)
        {
            // line holds the node count read for the polyline branch.
            int line = 0;
            int point = 0;
            int nodes = 0;
            double x = 0;
            double y = 0;

            StringBuilder line1 = new StringBuilder();
            string cmd = "";
            string form = "0.000000";
            cmd = "ObjectInfo(" + objName + ", 1)";

            // Type "3" is built from two points only, read from ObjectGeography items 1 to 4.
            if (TeltaTroApplication.Eval(cmd) == "3")
            {
                // Line ohne weitere Teilstrecken
                cmd = "ObjectGeography(" + objName + ",1)";
                x = MyDouble(TeltaTroApplication.Eval(cmd));
                cmd = "ObjectGeography(" + objName + ",2)";
                y = MyDouble(TeltaTroApplication.Eval(cmd));
                line1.Append(x.ToString(form, invariantCulture.NumberFormat) + " " + y.ToString(form, invariantCulture.NumberFormat) + ",");
                cmd = "ObjectGeography(" + objName + ",3)";
                x = MyDouble(TeltaTroApplication.Eval(cmd));
                cmd = "ObjectGeography(" + objName + ",4)";
                y = MyDouble(TeltaTroApplication.Eval(cmd));
                line1.Append(x.ToString(form, invariantCulture.NumberFormat) + " " + y.ToString(form, invariantCulture.NumberFormat) + ",");
            }
            else //Polyline
            {
                // If the node count cannot be parsed, line stays 0 and the result is
                // "LINESTRING()".
                int.TryParse(TeltaTroApplication.Eval("ObjectInfo(" + objName + ",20)"), out line);
                for (int i = 1; i <= line; i++)
                {
                    point++;
                    // Only nodes of the first part are read, whatever number of parts the object
                    // has.
                    cmd = "ObjectNodeX(" + objName + ",1," + i.ToString() + ")"; //Bei mehreren multi-line parts muss zusätzlich für jedes an die "1" multilinepart herantestern
                    x = MyDouble(TeltaTroApplication.Eval(cmd));
                    cmd = "ObjectNodeY(" + objName + ",1," + i.ToString() + ")";
                    y = MyDouble(TeltaTroApplication.Eval(cmd));
                    line1.Append(x.ToString(form, invariantCulture.NumberFormat) + " " + y.ToString(form, invariantCulture.NumberFormat) + ",");
                }
            }
            // TrimEnd drops the trailing comma. Example: two nodes give "LINESTRING(1.000000
            // 2.000000,3.000000 4.000000)".
            return "LINESTRING(" + line1.ToString().TrimEnd(',') + ")";
        }

        /// <summary>
        /// Each ring is collected as one coordinate string in multi, and all rings are then wrapped
        /// into one POLYGON. X is printed with six decimals and Y with two.
        /// </summary>
        private static string GetPolygonAsWKT(string objName)
        {
            string forma = "0.000000";

            double x = 0;
            double y = 0;
            double minX = 0;
            double maxX = 0;
            double maxY = 0;

            string cmd = "";
            StringBuilder line1 = new StringBuilder();
            List<string> multi = new List<string>(0);
            //Flächen
            cmd = "ObjectInfo(" + objName + ",1)";

            // Type "8" becomes a closed five-point ring from four bounding values, with y as the
            // lower Y. Example: minX 10, y 20, maxX 30 and maxY 40 give "10.000000 20.00,30.000000
            // 20.00,30.000000 40.00,10.000000 40.00,10.000000 20.00".
            if (TeltaTroApplication.Eval(cmd) == "8")
            {
                // Format$ rounds the value to six decimals inside TeltaTro before MyDouble parses
                // it.
                cmd = "Format$(ObjectGeography(" + objName + ",1),\"0.000000\")";
                minX = MyDouble(TeltaTroApplication.Eval(cmd));

                cmd = "Format$(ObjectGeography(" + objName + ",2),\"0.000000\")";
                y = MyDouble(TeltaTroApplication.Eval(cmd));

                cmd = "Format$(ObjectGeography(" + objName + ",3),\"0.000000\")";
                maxX = MyDouble(TeltaTroApplication.Eval(cmd));

                cmd = "Format$(ObjectGeography(" + objName + ",4),\"0.000000\")";
                maxY = MyDouble(TeltaTroApplication.Eval(cmd));

                line1.Append(minX.ToString(forma, invariantCulture.NumberFormat) + " " + y.ToString("0.00", invariantCulture.NumberFormat) + ",");
                line1.Append(maxX.ToString(forma, invariantCulture.NumberFormat) + " " + y.ToString("0.00", invariantCulture.NumberFormat) + ",");
                line1.Append(maxX.ToString(forma, invariantCulture.NumberFormat) + " " + maxY.ToString("0.00", invariantCulture.NumberFormat) + ",");
                line1.Append(minX.ToString(forma, invariantCulture.NumberFormat) + " " + maxY.ToString("0.00", invariantCulture.NumberFormat) + ",");
                line1.Append(minX.ToString(forma, invariantCulture.NumberFormat) + " " + y.ToString("0.00", invariantCulture.NumberFormat) + ",");
                multi.Add(line1.ToString().TrimEnd(','));
            }
            else
            {
                cmd = "ObjectInfo(" + objName + ",21)";
                // int.Parse throws when the reply is not a number, and the exception is not caught
                // in this method.
                var multiparts = int.Parse(TeltaTroApplication.Eval(cmd));

                for (int j = 1; j <= multiparts; j++)
                {
                    line1.Clear();
                    // "21+j" is sent as an expression, so part 1 asks for ObjectInfo(obj,21+1) and
                    // gets that part's node count.
                    cmd = "ObjectInfo(" + objName + ",21+" + j.ToString() + ")";
                    var pnts = int.Parse(TeltaTroApplication.Eval(cmd));
                    cmd = "";
                    // cmd is cleared after every Eval, successful or not, so each pass sends one
                    // node as "X;Y", and splitting on "|" yields one pair.
                    for (int i = 1; i <= pnts; i++)
                    {
                        if (cmd.Length > 0)
                        {
                            cmd += " + \"|\" + ";
                        }
                        // Format$ rounds each coordinate to three decimals before it reaches here.
                        // Example: 3512345.1234 arrives as "3512345.123" and is printed as
                        // "3512345.123000".
                        cmd = cmd + "Format$(ObjectNodeX(" + objName + ", " + j.ToString() + "," + i.ToString() + "),\"0.000\")";
                        cmd = cmd + " + \";\" + Format$(ObjectNodeY(" + objName + ", " + j.ToString() + "," + i.ToString() + "),\"0.000\")";
                        try
                        {
                            string[] a = TeltaTroApplication.Eval(cmd).Split('|');
                            foreach (string b in a)
                            {
                                string[] pnt = b.Split(';');
                                x = MyDouble(pnt[0]);
                                y = MyDouble(pnt[1]);
                                line1.Append(x.ToString(forma, invariantCulture.NumberFormat) + " " + y.ToString("0.00", invariantCulture.NumberFormat) + ",");
                            }
                            cmd = "";
                        }
                        catch (Exception)
                        {
                            // A node whose Eval or parsing fails is left out of the ring, and the
                            // loop goes on with the next node.
                            cmd = "";
                        }
                    }
                    // One ring string is added for each part, even when every node of that part
                    // failed.
                    multi.Add(line1.ToString().TrimEnd(','));
                }
            }
            //umhüllung um jede polyline case sonst Error beim PostGIS
            string gesPol = "";
            // Example: rings A and B give "POLYGON((A),(B))", and no parts give "POLYGON()".
            foreach (string pol in multi)
            {
                gesPol = gesPol + "(" + pol + "),";
            }

            gesPol = "POLYGON(" +gesPol.TrimEnd(',') + ")";

            return gesPol;
        }

        //Liefert Geometry der akt. ausgewählten Zeile (Obj) als WKT (String)
        public static string GetObjAsWKT(string objName)
        {
            // Type "8" takes the four-value path in GetPolygonAsWKT, while "7" is read node by
            // node. "3" is read as a two-point line and "4" node by node. Every other reply gives
            // "".
            var cmd="ObjectInfo(" + objName + ", 1)";
            string typ = TeltaTroApplication.Eval(cmd);
            if (typ == "7" || typ == "8") //Fläche
            {
                return GetPolygonAsWKT(objName);
            }
            else if (typ == "3" || typ == "4") //Linie
            {
                return GetLineAsWKT(objName);
            }
            else if (typ == "5") //Knoten
            {
                return GetPointAsWKT(objName);
            }
            // sonst leer
            return "";
        }

        /// <summary>
        /// Daten aus Layer holen mittels Query result in ein DataSet
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static int GetDataSet(DataTable dt, string layer)
        {
            // Fills the caller's dt and returns the number of rows added. If an exception occurs,
            // 0 is returned, but rows added before it stay in dt.
            string teltatroCommand = "";
            string tmp = "";
            try
            {
                long cpt = 0;
                int j = 0;
                // The same coordinate system command as in MapRange runs before any geometry of
                // qres is read.
                teltatroCommand = "Set CoordSys Earth Projection 2008, 115, 7, 9.0, 0, 0.9996, 500000, 0, 50000.0, 5750000.0, 1050000.0, 6750000.0";
                TeltaTroApplication.Do(teltatroCommand);
                string sqlQuery = "select * from " + layer + " into qres noselect";
                TeltaTroApplication.Do(sqlQuery);

                tmp = TeltaTroApplication.Eval("TableInfo(qres,8)"); // number of features
                // Prefixing "0" makes an empty reply parse as 0 instead of throwing, and "12"
                // reads as "012", which is 12.
                long n = long.Parse("0" + tmp);

                tmp = TeltaTroApplication.Eval("TableInfo(qres,4)"); // number of columns
                cpt = long.Parse("0" + tmp);

                if (n > 0)
                {
                    // Each pass reads the current row and then fetches the next one. The loop
                    // stops as soon as EOT returns anything other than "F".
                    while (TeltaTroApplication.Eval("EOT(qres)") == "F")
                    {
                        DataRow dr = dt.NewRow();
                        for (int i = 1; i <= cpt; i++)
                        {
                            // Column names are fetched again for every row, so each row costs one
                            // Eval per result column, plus one more Eval per column dt also has.
                            string name = TeltaTroApplication.Eval("ColumnInfo(qres,col" + i.ToString() + ",1)");
                            if (dt.Columns.IndexOf(name) >= 0) //Nur fürjene Spalten abfragen, die auch im Res und DataTable vorhanden sind
                            {
                                teltatroCommand = "qres." + name;
                                tmp = TeltaTroApplication.Eval(teltatroCommand);
                                // The value is stored as the text that Eval returned.
                                dr[name] = tmp;
                            }
                        }
                        if (dt.Columns.IndexOf("wkt") >= 0)
                        {
                            // "qres.Obj" names the geometry of the current row, so the WKT matches
                            // the row being filled.
                            dr["wkt"] = GetObjAsWKT("qres.Obj");
                        }
                        if (dt.Columns.IndexOf("oid") >= 0)
                        {
                            dr["oid"] = TeltaTroApplication.Eval("qres.rowid");
                        }
                        dt.Rows.Add(dr);
                        j++;
                        teltatroCommand = "fetch next from qres";
                        TeltaTroApplication.Do(teltatroCommand);
                    }
                }
                return j;
            }
            catch (Exception)
            {

            }
            return 0;
        }

        /// <summary>
        /// sqlQuery must be a select without its own into clause, because one is appended. Example:
        /// "select * from roads" is run as "select * from roads into qres noselect".
        /// </summary>
        public static int GetDataSet(out DataSet ds, string sqlQuery)
        {
            string teltatroCommand = "";
            string tmp = "";

            try
            {
                long nbOfCols = 0;
                long n = 0;
                int j = 0;

                teltatroCommand = sqlQuery + " into qres noselect";
                TeltaTroApplication.Do(teltatroCommand);
                tmp = TeltaTroApplication.Eval("TableInfo(qres,8)"); // number of features
                n = long.Parse("0" + tmp);

                tmp = TeltaTroApplication.Eval("TableInfo(qres,4)"); // number of columns
                nbOfCols = long.Parse("0" + tmp);

                // The result is a new DataSet holding one table named "adr", with one column per
                // result column, in result order.
                ds = new DataSet();
                DataRow dr = null;

                DataTable tab = ds.Tables.Add("adr");
                for (int i = 1; i <= nbOfCols; i++)
                {
                    tmp = TeltaTroApplication.Eval("ColumnInfo(qres,col" + i.ToString() + ",1)");
                    // A DataColumn built from a name alone holds strings. Two result columns with
                    // the same name make Add throw, and the method returns null and 0.
                    tab.Columns.Add(new DataColumn(tmp));
                }

                if (n > 0)
                {
                    while (TeltaTroApplication.Eval("EOT(qres)") == "F")
                    {
                        dr = ds.Tables[0].NewRow();
                        // DataTable columns are indexed from 0, while TeltaTro columns are numbered
                        // from col1.
                        for (int i = 0; i < nbOfCols; i++)
                        {
                            // Concatenating a DataColumn uses its text form, here its name, giving
                            // for example "qres.Name".
                            teltatroCommand = "qres." + tab.Columns[i];
                            tmp = TeltaTroApplication.Eval(teltatroCommand);
                            dr[i] = tmp;
                        }
                        ds.Tables[0].Rows.Add(dr);
                        j++;
                        teltatroCommand = "fetch next from qres";
                        TeltaTroApplication.Do(teltatroCommand);
                    }
                }
                return j;
            }
            catch (Exception)
            {

            }
            // Reached only after an exception, so ds is null whenever 0 comes from a failure.
            ds = null;
            return 0;
        }


        /// <summary>
        /// The count includes the leading empty entry, so a table with 3 columns returns 4. A reply
        /// that is not a number leaves only the empty entry and returns 1, and an exception returns
        /// 0.
        /// </summary>
        public static int GetFields(ref System.Windows.Forms.ComboBox cmbBox, string strFeature, string strDefault)
        {
            try
            {
                string strRetVal = "";
                long lColumns = 0;

                cmbBox.Items.Clear();
                cmbBox.Items.Add("");

                strRetVal = TeltaTroApplication.Eval("TableInfo(" + strFeature + ",4)");
                if (long.TryParse(strRetVal, out lColumns))
                {
                    for (int i = 1; i <= lColumns; i++)
                    {
                        strRetVal = TeltaTroApplication.Eval("ColumnInfo(" + strFeature + ",col" + i.ToString() + ",1)");
                        cmbBox.Items.Add(strRetVal);
                    }
                }
                for (int i = 0; i < cmbBox.Items.Count; i++)
                {
                    // Items are trimmed before the case-insensitive compare but strDefault is not.
                    // The loop does not stop at a match, so the last matching item is selected,
                    // and an empty strDefault selects the leading empty entry.
                    if (cmbBox.Items[i].ToString().Trim().ToLower() == strDefault.ToLower())
                    {
                        cmbBox.SelectedIndex = i;
                    }
                }
                return cmbBox.Items.Count;
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.GetFields: " + ex.Message);
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns one row per column with its name and a coarse type. The caller owns the table,
        /// and null means an error occurred.
        /// </summary>
        public static DataTable GetFieldsTable(string strFeature)
        {
            DataTable dtCols = new DataTable();
            dtCols.Columns.Add("name");
            dtCols.Columns.Add("typ");
            try
            {
                string strRetVal = "";
                DataRow drCol;
                long lColumns = 0;

                strRetVal = TeltaTroApplication.Eval("TableInfo(" + strFeature + ",4)");
                if (long.TryParse(strRetVal, out lColumns))
                {
                    for (int i = 1; i <= lColumns; i++)
                    {
                        drCol = dtCols.NewRow();
                        strRetVal = TeltaTroApplication.Eval("ColumnInfo(" + strFeature + ",col" + i.ToString() + ",1)");
                        drCol["name"] = strRetVal;
                        strRetVal = TeltaTroApplication.Eval("ColumnInfo(" + strFeature + ",col" + i.ToString() + ",3)");
                        // Type codes not listed here leave typ as DBNull.
                        if (strRetVal == "1")
                        {
                            drCol["typ"] = "string"; // string
                        }
                        else if (strRetVal == "2" || strRetVal == "3" || strRetVal == "4" || strRetVal == "8")
                        {
                            drCol["typ"] = "number"; //real, SmallInt, Integer, Decimal
                        }
                        else if (strRetVal == "5" || strRetVal == "37" || strRetVal == "38")
                        {                           //date, LargeInt, date&Time
                            drCol["typ"] = "number"; //letztere beide Date_Time umgerechnet
                        }
                        dtCols.Rows.Add(drCol);
                    }
                }
                return dtCols;
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.GetFieldsTable: " + ex.Message);
                }
                return null;
            }
        }

        public static int OpenTable(string strFileName, string strName, bool bforce)
        {
            string strRetVal = "";
            try
            {
                // A null application object returns 0 before anything else is tried.
                if (TeltaTroApplication == null)
                {
                    return 0; // you are not in MI60, no callback exists!
                }
                int n = 0;
                n = int.Parse(TeltaTroApplication.Eval("NumTables()"));
                // Table indexes run from NumTables() down to 1. Names are compared without regard
                // to case, and with bforce every matching table is closed and the walk goes on.
                while (n > 0)
                {
                    string sTab = TeltaTroApplication.Eval("TableInfo(" + n.ToString() + ",1)");
                    if (strName.ToLower() == sTab.ToLower())
                    {
                        if (!bforce)
                        {
                            return 1;
                        }
                        else
                        {
                            strRetVal = "Close Table " + sTab;
                            TeltaTroApplication.Do(strRetVal);
                        }
                    }
                    n--;
                }

                // A name with no extension gets ".map". Example: C:\data\roads becomes
                // C:\data\roads.map before the existence check.
                if (Path.GetExtension(strFileName) == String.Empty)
                {
                    strFileName = strFileName + ".map";
                }
                // Returns 1 only after an open command is sent, and 0 when the file is missing.
                if (System.IO.File.Exists(strFileName))
                {
                    strRetVal = "Open table \"" + strFileName + "\" As " + strName;
                    TeltaTroApplication.Do(strRetVal);
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.OpenTable: " + ex.Message);
                }
                return 0;
            }
        }

        /// <summary>
        /// Same steps as the overload above, but every command goes through miWrap. A null miWrap
        /// throws inside the try and gives 0.
        /// </summary>
        public static int OpenTable(TeltatroWrap miWrap, string strFileName, string strName, bool bforce)
        {
            string strRetVal = "";
            try
            {
                int n = 0;
                n = int.Parse(miWrap.Eval("NumTables()"));
                while (n > 0)
                {
                    string sTab = miWrap.Eval("TableInfo(" + n.ToString() + ",1)");
                    if (strName.ToLower() == sTab.ToLower())
                    {
                        if (!bforce)
                        {
                            return 1;
                        }
                        else
                        {
                            strRetVal = "Close Table " + sTab;
                            miWrap.Do(strRetVal);
                        }
                    }
                    n--;
                }

                if (Path.GetExtension(strFileName) == String.Empty)
                {
                    strFileName = strFileName + ".map";
                }
                if (System.IO.File.Exists(strFileName))
                {
                    strRetVal = "Open table \"" + strFileName + "\" As " + strName;
                    miWrap.Do(strRetVal);
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.OpenTable: " + ex.Message);
                }
                return 0;
            }
        }

        /// <summary>
        /// Set all other tables than strName as not selectable and not editable and strName as selectable
        /// </summary>
        public static string SelectableTab(string strName)
        {
            try
            {
                string cmd = TeltaTroApplication.Eval("NumTables()");
                int n = int.Parse(cmd);
                // The compare is exact and case-sensitive. Every table is set not editable,
                // whether or not it is the one made selectable.
                for (int i = 1; i <= n; i++)
                {
                    string tabName = TeltaTroApplication.Eval("TableInfo(" + i.ToString() + ",1)");
                    if (tabName == strName)
                    {
                        cmd = "set map layer " + tabName + " selectable on";
                    }
                    else
                    {
                        cmd = "set map layer " + tabName + " selectable off";
                    }
                    TeltaTroApplication.Do(cmd);
                    cmd = "set map layer " + tabName + " editable off";
                    TeltaTroApplication.Do(cmd);
                }
                // The result is "" both on success and on error, so it carries no status.
                return "";
            }
            catch
            {
                return "";
            }
        }

        public static string GetTabFile(string strName)
        {
            try
            {
                // An existing file path is returned unchanged, without asking the host.
                if (System.IO.File.Exists(strName))
                {
                    return strName;
                }

                string cmd = TeltaTroApplication.Eval("NumTables()");
                int n = int.Parse(cmd);
                for (int i = 1; i <= n; i++)
                {
                    if (TeltaTroApplication.Eval("TableInfo(" + i.ToString() + ",1)") == strName)
                    {
                        // Only the first table whose name matches exactly is used. No match, or
                        // any error, returns "".
                        return TeltaTroApplication.Eval("TableInfo(" + i.ToString() + ",19)");
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        public static void CloseTmpTables()
        {
            try
            {
                int n = int.Parse(TeltaTroApplication.Eval("NumTables()"));
                // Every open table whose name contains "~" is closed, walking from the highest
                // index down.
                while (n > 0)
                {
                    string sTab = TeltaTroApplication.Eval("TableInfo(" + n.ToString() + ",1)");
                    if (sTab.IndexOf("~") >= 0)
                    {
                        TeltaTroApplication.Do("close table " + sTab);
                    }
                    n--;
                }
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.CloseTmpTables: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Always returns 0, whether the list was filled or not. An exception, for example from a
        /// missing folder, leaves at least the leading empty entry.
        /// </summary>
        public static int GetFeatures(string path, ref System.Windows.Forms.ComboBox cmbBox, string strDefault)
        {
            //Path = liefere alle Features (ohne Extension) im angegebenen Path
            //Wenn nicht, dann die geöffneten Features holen
            try
            {
                cmbBox.Items.Clear();
                cmbBox.Items.Add("");
                int numTables = 0;
                if (path.Length > 0)
                {
                    var di = new DirectoryInfo(path);
                    foreach (var tabFile in di.GetFiles("*.tab"))
                    {
                        // The name is cut at the last dot, so "roads.tab" gives "roads" and
                        // "a.b.tab" gives "a.b".
                        var dotpos = tabFile.Name.LastIndexOf('.');
                        var name = tabFile.Name.Substring(0, dotpos);
                        cmbBox.Items.Add(name);
                    }
                }
                else
                {
                    string sNumTables = TeltaTroApplication.Eval("NumTables()");
                    numTables = int.Parse(sNumTables);
                    for (int i = 1; i <= numTables; i++)
                    {
                        string temp = TeltaTroApplication.Eval("TableInfo(" + i.ToString() + ",1)");
                        cmbBox.Items.Add(temp);
                    }
                }
                // As in GetFields, items are trimmed but strDefault is not, and the last match is
                // selected.
                for (int i = 0; i < cmbBox.Items.Count; i++)
                {
                    if (cmbBox.Items[i].ToString().Trim().ToLower() == strDefault.ToLower())
                    {
                        cmbBox.SelectedIndex = i;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.GetFeatures: " + ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Only the name column is filled; Typ and Datasource stay DBNull. The caller owns the
        /// table, and null means an exception occurred.
        /// </summary>
        public static DataTable GetFeaturesTable(string path, string strDefault)
        {
            DataTable dtFiles = new DataTable();
            dtFiles.Columns.Add("Name");
            dtFiles.Columns.Add("Typ");
            dtFiles.Columns.Add("Datasource");
            try
            {
                int numTables = 0;
                if (path.Length > 0)
                {
                    var di = new DirectoryInfo(path);
                    foreach (var tabFile in di.GetFiles("*.tab"))
                    {
                        var dotpos = tabFile.Name.LastIndexOf('.');
                        var name = tabFile.Name.Substring(0, dotpos);
                        DataRow dr = dtFiles.NewRow();
                        // Column lookup by name ignores case here, so "name" fills the column
                        // added as "Name".
                        dr["name"] = name;
                        dtFiles.Rows.Add(dr);
                    }
                }
                else
                {
                    string sNumTables = TeltaTroApplication.Eval("NumTables()");
                    numTables = int.Parse(sNumTables);
                    for (int i = 1; i <= numTables; i++)
                    {
                        string temp = TeltaTroApplication.Eval("TableInfo(" + i.ToString() + ",1)");
                        DataRow dr = dtFiles.NewRow();
                        dr["name"] = temp;
                        dtFiles.Rows.Add(dr);
                    }
                }
                return dtFiles;
            }
            catch (Exception ex)
            {
                if (!NoMessageBox)
                {
                    System.Windows.Forms.MessageBox.Show("Err in MITools.GetFeaturesTable: " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Selects the first item whose trimmed text equals the trimmed v, or, for a data-bound
        /// item, whose row's first column does. If nothing matches, the selection is left as it
        /// was, and a null v throws.
        /// </summary>
        public static void CmbSetValue(System.Windows.Forms.ComboBox c, string v)
        {
            for (int i = 0; i < c.Items.Count; i++)
            {
                if (c.Items[i].ToString().Trim() == v.Trim())
                {
                    c.SelectedIndex = i;
                    break;
                }
                else
                {
                    if (c.Items[i] is DataRowView drv && drv.Row[0].ToString().Trim() == v.Trim())
                    {
                        c.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used by the WKT builders so their numbers always use a dot separator, whatever the
        /// current culture.
        /// </summary>
        static System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
    }


    /// <summary>
    /// A wrapper class to wrap a Win32 handle. This will be used when docking a WPF control in a teltatro docking window.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// The handle is stored as given and never checked or released here.
        /// </summary>
        private IntPtr _hwnd;
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="handle">Win32 handle</param>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        /// <summary>
        /// implement the IWin32Window system
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Returns the stored handle unchanged, so the wrapper can be passed wherever
                // WinForms asks for an owner window as IWin32Window.
                return _hwnd;
            }
        }
    }
}
