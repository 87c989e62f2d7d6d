/*
 * Tests the MapBasic traffic of MIFeatureTable against FakeMapBasic, which records each Do
 * statement and answers Eval expressions from fixed answers or from the current row of a table
 * walked with fetch. The write-back tests turn a DataRow, whose geometry GSFot.GML2Geo builds from
 * WKT, into a statement that creates object b followed by an update or insert using b. The read
 * test scripts five rows and checks which become DataTable rows, how their geometry is rebuilt,
 * and the messages and progress reported.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using global::GIS4Mobile;
using MIGIS4Mobile;
using Xunit;

namespace Tests.GIS4Mobile
{
    public class MIFeatureTableTests
    {
        readonly FakeMapBasic _host = new FakeMapBasic();
        readonly MIFeatureTable _table;

        public MIFeatureTableTests()
        {
            // Every host call the table makes goes through _teltaTroApp to the fake; NAME and
            // PLANTED are the host's column names, while name and planted are the DataRow's.
            _table = new MIFeatureTable { Name = "trees", _teltaTroApp = _host };
            _table.fields.Add(new myField("NAME", DbType.String, 10) { G4MName = "name" });
            _table.fields.Add(new myField("PLANTED", DbType.Date, 0) { G4MName = "planted" });
        }

        static myGeo Geo(string wkt)
        {
            myGeo geo = null;
            new GSFot().GML2Geo(wkt, ref geo);
            return geo;
        }

        DataRow Row(string wkt, string name, object planted)
        {
            var dt = new DataTable();
            dt.Columns.Add("ROWID");
            dt.Columns.Add("Geom", typeof(myGeo));
            dt.Columns.Add("name");
            dt.Columns.Add("planted", typeof(object));
            // The ROWID column holds 7, which DeleteObj uses; the write-back calls pass their own
            // row id instead.
            return dt.Rows.Add("7", Geo(wkt), name, planted);
        }

        /// <summary>
        /// A point is built with CreatePoint. A linestring becomes a pline with its node count, and
        /// a multilinestring adds Multiple, its part count and each part's node count. A polygon
        /// becomes a region with its ring count and each ring's node count.
        /// </summary>
        [Theory]
        [InlineData("POINT(10.5 59.9)", "b=CreatePoint (10.5,59.9)")]
        [InlineData("LINESTRING(1 2,3 4,5 6)", "create pline Into variable b 3  (1,2) (3,4) (5,6)")]
        [InlineData("MULTILINESTRING((1 2,3 4),(5 6,7 8,9 10))", "create pline Into variable b Multiple 2  2  (1,2) (3,4) 3  (5,6) (7,8) (9,10)")]
        [InlineData("POLYGON((0 0,10 0,10 10,0 0),(2 2,3 2,3 3,2 2))", "create region Into variable b 2 4  (0,0) (10,0) (10,10) (0,0)4  (2,2) (3,2) (3,3) (2,2)")]
        public void WriteBackBuildsTheObjectFromTheWkt(string wkt, string create)
        {
            // Row id 5 makes an update, and a null planted value leaves PLANTED out of the SET
            // list; one row written returns 1.
            Assert.Equal(1, _table.UpdateByDatarowHandler(Row(wkt, "Oak", null), false, false, 5, m => { }));

            Assert.Equal(new[] { create, "update trees set obj=b,NAME=\"Oak\" where rowid=5" }, _host.Done);
        }

        [Fact]
        public void WriteBackUpdatesOrInsertsTheAttributesInMapBasicForm()
        {
            var row = Row("POINT(1 2)", "Oak \"big\" tree", new System.DateTime(2020, 5, 1));

            _table.UpdateByDatarowHandler(row, false, false, 5, m => { });
            // A row id of −1 makes an insert instead of an update.
            _table.UpdateByDatarowHandler(row, false, false, -1, m => { });

            // Each write-back sends two statements, so the update is Done[1] and the insert
            // Done[3]. The text 'Oak "big" tree' is cut to the field width of 10, giving 'Oak
            // "big" ', before its quotes are doubled, and the date is written as yyyymmdd.
            Assert.Equal("update trees set obj=b,NAME=\"Oak \"\"big\"\" \",PLANTED=20200501 where rowid=5", _host.Done[1]);
            Assert.Equal("insert into trees (obj,NAME,PLANTED) values (b,\"Oak \"\"big\"\" \",20200501)", _host.Done[3]);
        }

        [Fact]
        public void WriteBackAndDeleteReportTheHostError()
        {
            _host.Fails = "b=CreatePoint";

            // When building b fails, the update is never sent, 0 is returned, and the host's error
            // code is kept on the table.
            Assert.Equal(0, _table.UpdateByDatarowHandler(Row("POINT(1 2)", "Oak", null), false, false, 5, m => { }));
            Assert.Equal(new[] { "b=CreatePoint (1,2)" }, _host.Done);
            Assert.Equal(1, _table.ErrorCode);

            _host.Fails = "delete";
            // Delete uses the row's own ROWID, 7, and on failure returns 0 with the host's message
            // in ErrorMsg.
            Assert.Equal(0, _table.DeleteObj(Row("POINT(1 2)", "Oak", null)));
            Assert.Equal("delete from trees where rowid=7", _host.Done.Last());
            Assert.Equal("failed", _table.ErrorMsg);
        }

        static string Node(int section, int node)
        {
            // Each node expression formats X and Y with seven decimals joined by "|".
            return "format$(ObjectNodeX(trees.obj," + section + "," + node + "),\"0.0000000\") & \"|\" & format$(ObjectNodeY(trees.obj," + section + "," + node + "),\"0.0000000\")";
        }

        [Fact]
        public void ReadGivesARowForEachObjectWithAGeometry()
        {
            const string attributes = "trees.NAME & \"||\" & trees.PLANTED";
            // Five rows are announced, so progress rises by 20 percent for each row walked,
            // including rows that give no data row.
            _host.Answers["TableInfo(trees,8)"] = "5";
            _host.Answers["TableInfo(trees,4)"] = "3";
            // The row whose object type answer is 5 comes back as a POINT built from its two
            // geography values.
            _host.Rows.Add(new Dictionary<string, string>
            {
                { "trees.ROWID", "1" }, { "ObjectInfo(trees.obj, 1)", "5" }, { attributes, "Oak||20200501" },
                { "format$(ObjectGeography(trees.obj,1),\"00.000000\") & \"||\" & format$(ObjectGeography(trees.obj,2),\"00.000000\")", "10.500000||59.900000" },
            });
            // Object type 4 with two sections of two nodes each becomes a MULTILINESTRING.
            _host.Rows.Add(new Dictionary<string, string>
            {
                { "trees.ROWID", "2" }, { "ObjectInfo(trees.obj, 1)", "4" }, { attributes, "Hedge||" },
                { "ObjectInfo(trees.obj,21)", "2" }, { "ObjectInfo(trees.obj,21+1)", "2" }, { "ObjectInfo(trees.obj,21+2)", "2" },
                { Node(1, 1), "1|2" }, { Node(1, 2), "3|4" }, { Node(2, 1), "5|6" }, { Node(2, 2), "7|8" },
            });
            // Object type 7 with one ring of four nodes becomes a POLYGON.
            _host.Rows.Add(new Dictionary<string, string>
            {
                { "trees.ROWID", "3" }, { "ObjectInfo(trees.obj, 1)", "7" }, { attributes, "Wood||" },
                { "ObjectInfo(trees.obj,21)", "1" }, { "ObjectInfo(trees.obj,21+1)", "4" },
                { Node(1, 1), "0|0" }, { Node(1, 2), "10|0" }, { Node(1, 3), "10|10" }, { Node(1, 4), "0|0" },
            });
            // A polyline with no sections gives the malformed WKT "LINESTRING": no row.
            _host.Rows.Add(new Dictionary<string, string>
            {
                { "trees.ROWID", "4" }, { "ObjectInfo(trees.obj, 1)", "4" }, { "ObjectInfo(trees.obj,21)", "0" },
            });
            // An empty object type gives no geometry, so the row is skipped and a message names
            // its ROWID.
            _host.Rows.Add(new Dictionary<string, string> { { "trees.ROWID", "5" }, { "ObjectInfo(trees.obj, 1)", "" } });
            var dt = new DataTable();
            var messages = new List<string>();
            var percent = new List<int>();

            // Only three of the five scripted rows give data rows.
            Assert.Equal(3, _table.GetDataset(dt, percent.Add, messages.Add));

            Assert.Equal(new[] { "1", "2", "3" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["ROWID"]));
            Assert.Equal(new[] { "POINT(10.5 59.9)", "MULTILINESTRING((1 2,3 4),(5 6,7 8))", "POLYGON((0 0,10 0,10 10,0 0))" },
                dt.Rows.Cast<DataRow>().Select(r => ((myGeo)r["Geom"]).wkt(2)));
            // PLANTED, read as 20200501, is stored as the text 2020-05-01.
            Assert.Equal(new object[] { "Oak", "2020-05-01" }, new[] { dt.Rows[0]["NAME"], dt.Rows[0]["PLANTED"] });
            Assert.Equal(new[] { "Obj with no geometry 5" }, messages);
            Assert.Equal(new[] { 20, 40, 60, 80, 100 }, percent);
        }
    }
}
