/*
 * Static helpers that build command strings and expressions, send them through a shared
 * TeltatroWrap, and turn the replies into .NET values: dates, doubles, a DataSet, combo-box
 * entries and file paths. Most helpers read the static miWrap field, so it has to be set first,
 * and OpenTable sets it from its argument. MakeWorkTable keeps the work-table path in a static
 * field so a later call reopens that file instead of creating it again. Failures are mostly
 * caught: some helpers return false, 0 or "", others show a message box.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ObveTia
{
    public class MITools
    {
        /// <summary>
        /// Empty at start, so File.Exists fails on the first MakeWorkTable call and the create
        /// branch runs; after that it holds the full .tab path.
        /// </summary>
        static string m_workTable = "";

        /// <summary>
        /// Null until assigned directly or by OpenTable; every helper except DateFromMIValue and
        /// MyDouble dereferences it.
        /// </summary>
        public static TeltatroWrap miWrap = null;


        /// <summary>
        ///  converts a teltatro date value to a DateTime
        /// </summary>
		public static DateTime DateFromMIValue(string teltatroDate)
		{
			DateTime datVal;

			int year = 0;
			int month = 0;
			int day = 0;
			int hour = 0;
			int min = 0;
			int sec = 0;
			int msec = 0;
			// Values without a dash are read as fixed-width digits: year at 0-3, month at 4-5, day
			// at 6-7, then optionally hour at 8-9, minute at 10-11, second at 12-13 and
			// milliseconds at 14-16. A value longer than 8 but shorter than 17 characters makes
			// Substring throw, and nothing here catches it.
			if (!teltatroDate.Contains("-"))
			{
				// Shorter values fall back to TryParse, which leaves DateTime.MinValue when
				// parsing fails.
				if ((teltatroDate.Length < 8) || (teltatroDate == null))
				{
					DateTime.TryParse(teltatroDate, out datVal);
					return datVal;
				}
				year = int.Parse(teltatroDate.Substring(0, 4));
				month = int.Parse(teltatroDate.Substring(4, 2));
				day = int.Parse(teltatroDate.Substring(6, 2));
				if (teltatroDate.Length > 8)
				{
					hour = int.Parse(teltatroDate.Substring(8, 2));
					min = int.Parse(teltatroDate.Substring(10, 2));
					sec = int.Parse(teltatroDate.Substring(12, 2));
					msec = int.Parse(teltatroDate.Substring(14, 3));
				}

				datVal = new DateTime(year, month, day, hour, min, sec, msec, DateTimeKind.Local);
			}
			else
			{
				// Dashed values are parsed with the current culture; an unparsable value yields
				// DateTime.MinValue.
				DateTime.TryParse(teltatroDate, out datVal);
			}

			return datVal;
		}


		/// <summary>
		/// converts a teltatro string to a double
		/// </summary>
		public static double MyDouble(string s)
		{
			if (s.Length > 0)
			{
				// Formatting 0.111 as "0.00" shows the culture's decimal separator; with a comma,
				// dots in s become commas, otherwise commas become dots, so "3.5" and "3,5" both
				// give 3.5. An empty string returns 0.
				if (0.111.ToString("0.00").IndexOf(",") > 0)
					return Double.Parse(s.Replace(".", ","));
				else
					return Double.Parse(s.Replace(",", "."));
            }
            return 0;
        }

        /// <summary>
        /// creates a table with a map window if the table file does not exist
        /// </summary>
        public static bool MakeTable(string tabFile, string name)
		{
			try
			{
				string cmd = "";
				// If the file already exists nothing is sent and the result is still true; an
				// exception from Do gives false.
				if (!System.IO.File.Exists(tabFile))
				{
					cmd = "create table " + name + " (num Integer) FILE \"" + tabFile + "\" Version 100";
					miWrap.Do(cmd);						// create new table
					cmd = "create map for " + name;
					miWrap.Do(cmd);						// and make a map window
				}

				return true;
			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// ermittle das zuletzt geöffnete Teltatro-Fenster
		/// </summary>
		public static string MapWindowID()
		{
			// Walks window indexes from cnt-1 down to 0 and returns the first ID whose WindowInfo
			// attribute 3 is "1", so the highest matching index wins, or "" if none matches. There
			// is no try, so errors reach the caller.
			int cnt = int.Parse( miWrap.Eval( "NumWindows()"));
			for ( int i = cnt-1; i >= 0; i--)
			{
				string wid = miWrap.Eval( "WindowID(" + i.ToString() + ")");
				if ( miWrap.Eval( "WindowInfo(" + wid + ",3)") == "1")
					return wid;
			}
			return "";
		}

		/// <summary>
		/// a work table is needed to add temporary objects
		/// </summary>
		public static bool MakeWorkTable( string strName)
		{
			try
			{
				string cmd = "";
				// On the first call, or when the file is gone, the folder comes from evaluating
				// GetFolderPath$(28), falling back to the user's Personal folder when that reply
				// is empty, and strName + ".tab" is appended. Otherwise the existing file is
				// opened under the alias strName.
				if ( !System.IO.File.Exists( m_workTable) )
				{
					// generate table name
					cmd = "GetFolderPath$(28)";
					m_workTable = miWrap.Eval( cmd);
					if ( m_workTable == "")
						m_workTable = System.Environment.GetFolderPath( System.Environment.SpecialFolder.Personal);

					m_workTable = m_workTable + "\\" + strName + ".tab";

					cmd = "create table " + strName + " (num Integer) FILE \"" + m_workTable + "\" Version 100";
					miWrap.Do(cmd);						// create new table

					// teltatro specific ... a map window may be created ... otherwis adding objects would cause to read the map first ...
					cmd = "create map for " + strName;
					miWrap.Do(cmd);						// and make a map window
				}
				else
				{
					cmd = "Open table \"" + m_workTable + "\" As " + strName;
					miWrap.Do(cmd);		
				}

				return true;

			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// runs a query, fills the result rows into a dataset and returns the number of rows
		/// </summary>
		public static int GetDataSet(out DataSet ds, string sqlQuery)
        {
            string cmd = "";
            string val = "";
            try
            {
                long col = 0;
                long row = 0;
                int resultrows = 0;

                // An into clause is appended here, so sqlQuery should not carry its own.
                cmd = sqlQuery + " into qres noselect";
                miWrap.Do(cmd);

                val = miWrap.Eval("TableInfo(qres,8)");
                // The "0" prefix lets an empty reply parse as 0; "12" becomes "012", which is 12.
                row = long.Parse("0" + val);

                val = miWrap.Eval("TableInfo(qres,4)"); //number of columns in qresults
                col = long.Parse("0" + val);

                ds = new DataSet();
                DataRow dr = null;

                DataTable dt = ds.Tables.Add("adr");
                // Column names are read with 1-based colN; the loop below uses the 0-based
                // DataTable index and reads each field as qres.<name>.
                for (int i = 1; i <= col; i++)
                {
                    val = miWrap.Eval("ColumnInfo(qres,col" + i.ToString() + ",1)");
                    dt.Columns.Add(new DataColumn(val));
                }

                if (row > 0)
                {
                    // Reads while EOT is "F". Each pass copies every column as a string, then
                    // fetches the next row, so the result counts the rows actually read rather
                    // than the TableInfo count.
                    while (miWrap.Eval("EOT(qres)") == "F")
                    {
                        dr = ds.Tables[0].NewRow();
                        for (int i = 0; i < col; i++)
                        {
                            cmd = "qres." + dt.Columns[i];
                            val = miWrap.Eval(cmd);
                            dr[i] = val;
                        }
                        ds.Tables[0].Rows.Add(dr);
                        resultrows++;
                        miWrap.Do("fetch next from qres");
                    }
                }

                return resultrows;
            }
            catch (Exception)
            {
                // Any failure gives a null ds and 0, while an empty query still returns a DataSet
                // with columns.
                ds = null;
                return 0;
            }
        }

		/// <summary>
		/// Fills cmbBox with a blank entry and then the column names of strFeature, selecting
		/// strDefault if present. The count includes the blank, so 3 columns give 4, and a
		/// non-numeric reply leaves 1.
		/// </summary>
		public static int GetFields(ref System.Windows.Forms.ComboBox cmbBox, string strFeature, string strDefault)
		{
			try
			{
				string val = "";
				long cnt = 0;
				cmbBox.Items.Clear();
				cmbBox.Items.Add("");

				val = miWrap.Eval("TableInfo(" + strFeature + ",4)");
				if (long.TryParse(val, out cnt))
				{
					for (int i = 1; i <= cnt; i++)
					{
						val = miWrap.Eval("ColumnInfo(" + strFeature + ",col" + i.ToString() + ",1)");
						int idx = cmbBox.Items.Add(val);
						if (val == strDefault)
						{
							cmbBox.SelectedIndex = idx;
						}
					}
				}
				return cmbBox.Items.Count;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return 0;
			}
		}


		public static int OpenTable(TeltatroWrap miWrap, string strFileName, string strName, bool bforce)
		{
			string cmd = "";
			try
			{
				MITools.miWrap = miWrap;

				int i = 0;
				int iTableCount = 0;
				string val = "";
				iTableCount = int.Parse(miWrap.Eval("NumTables()"));

				// ".tab" is added only when the name has no extension.
				if (System.IO.Path.GetExtension(strFileName) == "")
					strFileName = strFileName + ".tab";

				for (i = 1; i <= iTableCount; i++)
				{
					val = miWrap.Eval("TableInfo(" + i.ToString() + ",1)");
					// The alias comparison ignores case. Without bforce an open table is left as
					// it is and 1 is returned; with bforce it is closed and reopened from
					// strFileName below.
					if (strName.ToLower() == val.ToLower())
					{
						if (!bforce)
							return 1;

                        cmd = "Close Table " + val;
                        miWrap.Do(cmd);
                        break;
                    }
				}

                    cmd = "Open table \"" + strFileName + "\" As " + strName;
                    miWrap.Do(cmd);
                    return 1;
				

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return 0;
			}
		}

		/// <summary>
		/// Retrieve the Filename of a Teltatro table by its table name
		/// </summary>
		public static string GetTabFile(string strName)
		{
			try
			{
				int iTableCount = int.Parse(miWrap.Eval("NumTables()"));
				for (int i = 1; i <= iTableCount; i++)
				{
					// Unlike OpenTable, this comparison is case-sensitive; it returns TableInfo
					// attribute 19 of the first match, or "" on no match or error.
					if (miWrap.Eval("TableInfo(" + i.ToString() + ",1)") == strName)
					{
						return miWrap.Eval("TableInfo(" + i.ToString() + ",19)");
					}
				}
				return "";
			}
			catch
			{
				return "";
			}
		}
		

		/// <summary>
		/// With a non-empty path, lists the .tab files of that folder without their extension;
		/// otherwise lists the open table names. It returns 0 in every case.
		/// </summary>
		public static int GetFeatures(string path, ref ComboBox cmbBox, string strDefault)
		{
			try
			{
				cmbBox.Items.Clear();
				cmbBox.Items.Add("");

				int i = 0;
				int idx = -1;
				int idxDefault = 0;

				if (path.Length > 0)
				{
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);
                    foreach (var fi in di.GetFiles("*.tab"))
                    {
                        // Only the last dot is cut, so "roads.v2.tab" becomes "roads.v2".
                        int pos = fi.Name.LastIndexOf('.');
                        var mytabname = fi.Name.Substring(0, pos);
                        idx = cmbBox.Items.Add(mytabname);
                        if (mytabname == strDefault)
                        {
                            idxDefault = idx;
                        }
                    }
                }
				else
				{
					// opened table names
					int iTableCount = int.Parse(miWrap.Eval("NumTables()"));
					for (i = 1; i <= iTableCount; i++)
					{
						string val = miWrap.Eval("TableInfo(" + i.ToString() + ",1)");
						idx = cmbBox.Items.Add(val);
						if (val == strDefault)
						{
							idxDefault = idx;
						}
					}
				}

				// The blank item sits at index 0, so a match is always at least 1; with no match
				// idxDefault stays 0 and the selection is not set.
				if (idxDefault > 0)
					cmbBox.SelectedIndex = idxDefault;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return 0;
		}

        

    }
}
