/*
 * Loads tile server configs from XML files through the factory. Checks the subclass chosen, the
 * URLs and cache file names it builds, default values and schema checks. Also checks that edited
 * or newly created configs survive WriteXml and a reload.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;
using TeltaTro.MelsaNex.MiTileServer;
using Xunit;

namespace Tests.TileServer
{
    public class TileServerInfoTests
    {
        /// <summary>
        /// Writes the XML to ts.xml in dir, then uses the factory overload that takes a file path.
        /// </summary>
        static ITileServerInfo Load(string xml, string dir)
        {
            File.WriteAllText(dir + "ts.xml", xml);
            return TileServerInfo.TileServerInfoFactory(System.IntPtr.Zero, dir + "ts.xml", "cache", dir, new TsHost());
        }

        [Fact]
        public void LevelRowColumnConfigIsValidatedReadEditedAndSaved()
        {
            var dir = TsHost.TempDir();
            var ts = Load("<TileServerInfo Type=\"LevelRowColumn\"><Url>http://h/{LEVEL}/{ROW}/{COL}.png</Url>" +
                          "<MaxLevel>3</MaxLevel><StartTileNum>1</StartTileNum><Origin>sw</Origin><TileSize Height=\"256\"/></TileServerInfo>", dir);
            // Type matching ignores case: LevelRowColumn picks LevelRowColumnTileServerInfo.
            Assert.IsType<LevelRowColumnTileServerInfo>(ts);
            // level 2 has 4 rows: row 0 from the south is row 3 from the north, plus StartTileNum
            Assert.Equal("http://h/3/6/4.png", ts.GetUrl(2, 5, 0));
            // The URL above adds StartTileNum to each value after flipping the third argument for
            // sw (0 becomes 3, then 4). The cache name instead uses the arguments as given: 2, 5,
            // 0.
            Assert.Equal(dir + "cache\\2\\5\\0.", ts.GetBaseFilename());
            // Neither MinLevel nor RequestTimeout is in the XML, so 1 and 10 are defaults.
            Assert.Equal(1, ts.MinLevel);
            Assert.Equal(10, ts.RequestTimeout);

            ts.Origin = "nw";
            ts.RequestTimeout = 30;
            ts.IgnoreExceptions = true;
            ts.WriteXml(dir + "saved.xml");
            var saved = TileServerInfo.TileServerInfoFactory(System.IntPtr.Zero, dir + "saved.xml", "cache", dir, new TsHost());
            // With nw the third argument is no longer flipped: 0 plus StartTileNum gives 1.
            Assert.Equal("http://h/3/6/1.png", saved.GetUrl(2, 5, 0));
            Assert.Equal(30, saved.RequestTimeout);
            Assert.True(saved.IgnoreExceptions);
            // nw is not written out, and reloading without Origin still gives the nw result.
            Assert.DoesNotContain("Origin", File.ReadAllText(dir + "saved.xml"));

            // A MaxLevel that is not a number fails schema validation at load.
            Assert.Throws<XmlSchemaException>(() => Load("<TileServerInfo Type=\"quadkey\"><MaxLevel>many</MaxLevel></TileServerInfo>", dir));
        }

        [Fact]
        public void QuadKeyAndJapaneseUrls()
        {
            var dir = TsHost.TempDir();
            var qk = Load("<TileServerInfo Type=\"QuadKey\"><Url>http://h/t{QUADKEY}.png</Url><MaxLevel>5</MaxLevel></TileServerInfo>", dir);
            Assert.Equal("http://h/t121.png", qk.GetUrl(3, 5, 2));
            Assert.Equal(dir + "cache\\121.", qk.GetBaseFilename());

            var jp = Load("<TileServerInfo Type=\"cyberjapan\"><Url>http://h/{DATAID}/{LEVEL}/{TILE}.png</Url><MinLevel>2</MinLevel><MaxLevel>3</MaxLevel>" +
                          "<Levels><Level DataId=\"JAIS\">2</Level><Level DataId=\"BAFD\">3</Level></Levels></TileServerInfo>", dir);
            // Level 3 selects DataId BAFD. 12 and 345 are padded to seven digits, 0000012 and
            // 0000345. Their first six digits, paired position by position, give the folders
            // 00/00/00/00/03/14, and the two padded values joined give the file name.
            Assert.Equal("http://h/BAFD/3/00/00/00/00/03/14/00000120000345.png", jp.GetUrl(3, 12, 345));
        }

        [Fact]
        public void NewConfigByTypeIsWrittenAndReadBack()
        {
            var dir = TsHost.TempDir();
            // Starts without type, Url, levels or size; the test sets them before WriteXml.
            var ts = TileServerInfo.TileServerInfoFactoryByType("levelrowcolumn", "http://h/", dir, new TsHost());
            ts.TileServerType = "levelrowcolumn";
            ts.TileServerUrl = "http://h/{LEVEL}/{COL}/{ROW}";
            ts.MaxLevel = 18;
            ts.TileSize = new Size(256, 256);
            ts.WriteXml(dir + "new.xml");
            var back = TileServerInfo.TileServerInfoFactory(System.IntPtr.Zero, dir + "new.xml", "c", dir, new TsHost());
            Assert.Equal(18, back.MaxLevel);
            // {ROW} takes the second argument and {COL} the third, so GetUrl(4,7,2) gives 4/2/7.
            Assert.Equal("http://h/4/2/7", back.GetUrl(4, 7, 2));
        }
    }
}
