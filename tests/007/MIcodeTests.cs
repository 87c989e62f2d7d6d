/*
 * These tests run MIcode's GetFields and VerifyFeature against a FakeMapBasic host and check how
 * they read and change a table. Each test fills the host's Answers, which map an expression's
 * exact text to its reply, and may add Rows. It then calls MIcode and asserts on the commands the
 * host recorded in Done and on the message-box texts that MessageBoxes captured. The constructor
 * installs the host in the static MIcode._teltaTroApp and Dispose clears it, so every MIcode call
 * during a test reaches this instance. Each test also gets its own temporary folder for the .tab
 * files it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using global::GIS4Mobile;
using MIGIS4Mobile;
using Xunit;

namespace Tests.GIS4Mobile
{
    public class MIcodeTests : IDisposable
    {
        readonly FakeMapBasic _host = new FakeMapBasic();
        /// <summary>
        /// A fresh Guid in "N" form gives every test instance a folder of its own under the temp
        /// path, so tables written by different tests never collide.
        /// </summary>
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "g4m-" + Guid.NewGuid().ToString("N"))).FullName;

        public MIcodeTests()
        {
            // The slot is static and shared by every test in the class; xUnit runs one class's
            // tests one after another, so a test's host is not replaced while it runs.
            MIcode._teltaTroApp = _host;
        }

        public void Dispose()
        {
            // Clearing the slot keeps a finished test's host from answering later MIcode calls,
            // and the recursive delete also removes every .tab file Table wrote.
            MIcode._teltaTroApp = null;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Only the file's existence is relied on: a path with no file makes GetFields return ""
        /// without opening anything, as the missing-table test shows.
        /// </summary>
        string Table(string name)
        {
            var file = Path.Combine(_dir, name + ".tab");
            File.WriteAllText(file, "!table");
            return file;
        }

        [Fact]
        public void DescribeOpensTheTableAndGivesItsColumnsAndFirstGeometry()
        {
            var file = Table("old-trees");
            // With no table reported open, the test expects GetFields to open the file itself
            // under an alias built from the file name: "old-trees" becomes "old_trees".
            _host.Answers["NumTables()"] = "0";
            _host.Answers["TableInfo(\"old_trees\",4)"] = "3";
            var columns = new[] { new[] { "NAME", "1", "30" }, new[] { "HEIGHT", "2", "" }, new[] { "PLANTED", "38", "" } };
            // Builds keys such as "ColumnInfo(old_trees,col2,3)": the inner index 0, 1, 2 selects
            // info code 1, 3 or 4, read as name, type and width by the assertion on fields; for
            // example i = 0 and code = 2 gives "ColumnInfo(old_trees,col1,4)" = "30".
            for (int i = 0; i < columns.Length; i++)
                for (int code = 0; code < 3; code++)
                    _host.Answers["ColumnInfo(old_trees,col" + (i + 1) + "," + new[] { 1, 3, 4 }[code] + ")"] = columns[i][code];
            // The first row has no object; the second is a region.
            _host.Rows.Add(new Dictionary<string, string> { { "ObjectInfo(old_trees.Obj,1)", "" } });
            // Each dictionary answers the expressions for one row; the first row's empty object
            // answer is passed over and the second row's "7" is expected to be reported as
            // "polygon".
            _host.Rows.Add(new Dictionary<string, string> { { "ObjectInfo(old_trees.Obj,1)", "7" } });
            var fields = new List<myField>();
            var geo = new List<string>();

            // The text before "@" does not give the alias: the name returned is "old_trees", taken
            // from the path.
            var name = MIcode.GetFields(ref fields, ref geo, "Trees@" + file);

            Assert.Equal("old_trees", name);
            Assert.Contains("Open table \"" + file + "\" As old_trees", _host.Done);
            // An empty width answer, as for HEIGHT and PLANTED, is expected to give a GisSize of
            // 0.
            Assert.Equal(new[] { "NAME String 30", "HEIGHT Double 0", "PLANTED DateTime 0" }, fields.Select(f => f.GisName + " " + f.Typ + " " + f.GisSize));
            Assert.Equal(new[] { "polygon" }, geo);
        }

        [Fact]
        public void DescribeOfAMissingTableGivesNothing()
        {
            var fields = new List<myField>();
            var geo = new List<string>();
            _host.Answers["NumTables()"] = "0";

            Assert.Equal("", MIcode.GetFields(ref fields, ref geo, "Trees@" + Path.Combine(_dir, "none.tab")));
            Assert.Empty(fields);
            Assert.DoesNotContain(_host.Done, c => c.StartsWith("Open table"));
        }

        /// <summary>
        /// Sets up "trees" as already open at index 1, with that file's path and three columns. The
        /// G4MID column is answered both by position (col3) and by name, with a width of 20, so
        /// VerifyFeature can read its size either way.
        /// </summary>
        void TreesWithNameAndShortG4MID(string file)
        {
            _host.Answers["NumTables()"] = "1";
            _host.Answers["TableInfo(1,1)"] = "trees";
            _host.Answers["TableInfo(1,19)"] = file;
            _host.Answers["TableInfo(trees,4)"] = "3";
            _host.Answers["ColumnInfo(trees,col1,1)"] = "Name";
            _host.Answers["ColumnInfo(trees,col1,3)"] = "1";
            _host.Answers["ColumnInfo(trees,col2,1)"] = "Height";
            _host.Answers["ColumnInfo(trees,col2,3)"] = "2";
            _host.Answers["ColumnInfo(trees,col3,1)"] = "G4MID";
            _host.Answers["ColumnInfo(trees,col3,3)"] = "1";
            _host.Answers["ColumnInfo(trees,G4MID,4)"] = "20";
            _host.Answers["ColumnInfo(trees,G4MID,3)"] = "1";
        }

        /// <summary>
        /// NAME matches the table's "Name" column and is not added. AGE has an empty GisName, so it
        /// is expected to be added under its G4MName. HEIGHT is a string here but type 2 in the
        /// table, which gives the type-mismatch message.
        /// </summary>
        static List<myField> MobileFields()
        {
            return new List<myField>
            {
                new myField("NAME", DbType.String, 30) { G4MName = "NAME", g4mType = "string" },
                new myField("", DbType.Int32, 0) { G4MName = "AGE", g4mType = "integer" },
                new myField("HEIGHT", DbType.String, 10) { G4MName = "HEIGHT", g4mType = "string" },
            };
        }

        [Fact]
        public void VerifyAddsTheMissingColumnsAndWidensG4MID()
        {
            var file = Table("trees");
            TreesWithNameAndShortG4MID(file);

            using (var boxes = new MessageBoxes(System.Windows.Forms.DialogResult.OK))
            {
                MIcode.VerifyFeature(file, MobileFields(), 2);

                // The exact order expected: the table is closed twice and reopened, then each
                // missing column is added, then G4MID is widened from 20 to char(40); HEIGHT is
                // only reported and NAME is left alone.
                Assert.Equal(new[]
                {
                    "close table trees",
                    "Close Table trees",
                    "Open table \"" + file + "\" As trees",
                    "alter table trees (add AGE Integer)",
                    "alter table trees (add IMAGEFILE char(200))",
                    "alter table trees (add IMAGEFILE1 char(200))",
                    "alter table trees (add LastEdited DateTime)",
                    "alter table trees (add Created DateTime)",
                    "alter table trees (Modify G4MID char(40))",
                }, _host.Done);
                // The message text has to match character for character, including its spelling.
                Assert.Contains("Columns have different types i TeltaTro and GeoDropBox HEIGHT", boxes.Texts);
                Assert.Equal("Verify complete", boxes.Texts.Last());
            }
        }

        [Fact]
        public void VerifyAddsAMissingNumberColumnUnderItsGisNameAsFloat()
        {
            var file = Table("trees");
            TreesWithNameAndShortG4MID(file);
            // GisName and G4MName differ here, and the test expects the GisName to be used, with
            // DbType.Double written as Float.
            var fields = new List<myField> { new myField("CROWN_WIDTH", DbType.Double, 0) { G4MName = "WIDTH", g4mType = "double" } };

            using (new MessageBoxes(System.Windows.Forms.DialogResult.OK))
                MIcode.VerifyFeature(file, fields, 0);

            Assert.Contains("alter table trees (add CROWN_WIDTH Float)", _host.Done);
        }

        [Fact]
        public void VerifyStopsAtTheFirstHostError()
        {
            var file = Table("trees");
            TreesWithNameAndShortG4MID(file);
            // The failing command is still expected to be recorded as the last one in Done, so
            // VerifyFeature must stop at it and not go on to IMAGEFILE1 or the DateTime columns.
            _host.Fails = "alter table trees (add IMAGEFILE";

            using (var boxes = new MessageBoxes(System.Windows.Forms.DialogResult.OK))
            {
                MIcode.VerifyFeature(file, MobileFields(), 2);

                Assert.Equal("alter table trees (add IMAGEFILE char(200))", _host.Done.Last());
                Assert.StartsWith("Err in VerifyFeatureTeltaTro error (checkResult): failed", boxes.Texts.Last());
            }
        }

        [Fact]
        public void VerifyChangesNothingTheUserDeclinesAndInsistsOnG4MID()
        {
            var file = Table("trees");
            TreesWithNameAndShortG4MID(file);
            // Reporting only two columns hides col3, so the table looks as if it has no G4MID
            // column.
            _host.Answers["TableInfo(trees,4)"] = "2";

            using (var boxes = new MessageBoxes(System.Windows.Forms.DialogResult.Cancel))
            {
                MIcode.VerifyFeature(file, MobileFields(), 1);

                // Because every box is answered Cancel, not even the close and reopen commands may
                // run, yet the G4MID message is still expected.
                Assert.Empty(_host.Done);
                Assert.Contains("Table MUST have G4MID column", boxes.Texts);
            }
        }
    }
}
