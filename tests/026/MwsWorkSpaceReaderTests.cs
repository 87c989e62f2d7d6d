/*
 * Tests MwsWorkSpaceReader, which parses an MXP workspace XML file and turns it into MapBasic
 * command strings. ReadMwsFileName must succeed before GenerateMapbasic yields anything. On
 * failure it returns false, sets ErrorMessage and leaves the command list empty. For a full map
 * the commands come in this order: one Open Table per data source, the Map From line, the Set Map
 * zoom and center, and the window title. A single string with the themes, legends and per-layer
 * display and label settings comes last. The Controller converts pixel sizes at 96 per inch.
 */
using System;
using System.IO;
using System.Linq;
using TeltaTro.MelsaNex.Mws;
using Xunit;

namespace Tests.Mws
{
    public class MwsWorkSpaceReaderTests
    {
        // Converts as a 96 dpi screen does, as 006's MwsController would.
        class Controller : IMwsController
        {
            /// <summary>
            /// At this rate 960 by 480 pixels become 10 by 5 inches, the Width and Height of the
            /// Map From command.
            /// </summary>
            public MwsPoint ConvertPixelsToInches(MwsPoint x) { return new MwsPoint(x.X / 96, x.Y / 96); }
        }

        /// <summary>
        /// Root element with namespaces and version, shared by every workspace in these tests.
        /// </summary>
        const string Head = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<WorkSpace xmlns=\"http://www.teltatro.com/mxp\" xmlns:gml=\"http://www.opengis.net/gml\" version=\"MXP_WorkSpace_1_5\">";

        /// <summary>
        /// Holds two TAB tables and one map. The map has a Cities layer with a red font-symbol
        /// override and a zoom range, a States layer with a two-bin population range theme, a
        /// States label layer, and a legend for that theme.
        /// </summary>
        const string Workspace = Head + @"
  <DataSourceDefinitionSet>
    <TABFileDataSourceDefinition id=""ds1"" readOnly=""true"">
      <DataSourceName>Cities</DataSourceName>
      <FileName>Cities.tab</FileName>
    </TABFileDataSourceDefinition>
    <TABFileDataSourceDefinition id=""ds2"">
      <FileName>States.tab</FileName>
    </TABFileDataSourceDefinition>
  </DataSourceDefinitionSet>
  <MapDefinitionSet>
    <MapDefinition id=""m1"" name=""US Map"">
      <DisplayConditions>
        <MapSize uom=""teltatro:imagesize pixel""><ImageWidth>960</ImageWidth><ImageHeight>480</ImageHeight></MapSize>
        <ZoomAndCenter>
          <MapZoom uom=""teltatro:length mi"">1500</MapZoom>
          <gml:Point><gml:coordinates>-96.5,38.25</gml:coordinates></gml:Point>
        </ZoomAndCenter>
        <ResizeMethod>preserveScale</ResizeMethod>
      </DisplayConditions>
      <LayerList>
        <FeatureLayer id=""fl1"" name=""Cities"">
          <Visibility visible=""true""><VisibleRange enabled=""true""><ZoomRange uom=""teltatro:length mi"">0 500</ZoomRange></VisibleRange></Visibility>
          <DataSourceRef ref=""ds1""/>
          <FeatureStyleModifierThemeList>
            <FeatureStyleOverrideTheme name=""o1"">
              <PointStyle color=""red"" size=""14""><FontSymbol family=""TeltaTro 3.0 Compatible"" value=""34""/></PointStyle>
            </FeatureStyleOverrideTheme>
          </FeatureStyleModifierThemeList>
        </FeatureLayer>
        <FeatureLayer id=""fl2"" name=""US States"">
          <DataSourceRef ref=""ds2""/>
          <FeatureStyleModifierThemeList>
            <FeatureStyleRangeTheme id=""t1"" name=""Population"">
              <RangeValueExpression><NumericValueExpression><AttributeName>Pop</AttributeName></NumericValueExpression></RangeValueExpression>
              <RangeThemeBaseStyle applyStylePart=""all""><AreaStyle fill=""white""/></RangeThemeBaseStyle>
              <RangeThemeBinSet>
                <RangeThemeBin><NumericRange>0 1000000</NumericRange><AreaStyle fill=""rgb(255,255,0)""/></RangeThemeBin>
                <RangeThemeBin><NumericRange>1000000 5000000</NumericRange><AreaStyle fill=""rgb(255,0,0)""><LineStyle stroke=""black""/></AreaStyle><LegendRowOverride visible=""false""/></RangeThemeBin>
              </RangeThemeBinSet>
              <RangeThemeBinValueConstraints><RangeSpreadMethod>EqualCount</RangeSpreadMethod><RoundTo>1000</RoundTo></RangeThemeBinValueConstraints>
            </FeatureStyleRangeTheme>
          </FeatureStyleModifierThemeList>
        </FeatureLayer>
        <LabelLayer id=""ll1"" name=""Labels"">
          <LabelSourceList>
            <LabelSource id=""ls1"" maxLabels=""50"">
              <DataSourceRef ref=""ds2""/>
              <BaseLabelProperties>
                <LabelProperties>
                  <LabelVisibility visible=""true"" allowOverlap=""false""/>
                  <LabelText>
                    <BaseLabelStyle><FontStyle family=""Arial"" size=""9"" stroke=""blue"" font-weight=""bold""/></BaseLabelStyle>
                    <StringTokenList><StringToken><StringValueExpression><TeltatroStringExpression>State_Name</TeltatroStringExpression></StringValueExpression></StringToken></StringTokenList>
                  </LabelText>
                </LabelProperties>
              </BaseLabelProperties>
            </LabelSource>
          </LabelSourceList>
        </LabelLayer>
      </LayerList>
      <MapLegendSet>
        <MapLegend id=""lg1"">
          <LegendList>
            <ModifierThemeLegend ref=""t1"" visible=""true"" rowOrder=""ascending"">
              <LegendTitle><Text>Population</Text></LegendTitle>
              <LegendSubTitle><Text>by state</Text></LegendSubTitle>
            </ModifierThemeLegend>
          </LegendList>
        </MapLegend>
      </MapLegendSet>
    </MapDefinition>
  </MapDefinitionSet>
</WorkSpace>";

        static string Write(string xml)
        {
            // GetTempFileName creates an empty file, which the XML then fills.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            return file;
        }

        static string[] Read(string xml)
        {
            var reader = new MwsWorkSpaceReader(Write(xml), new Controller());
            // The reader's ErrorMessage becomes the assertion message if reading fails.
            Assert.True(reader.ReadMwsFileName(), reader.ErrorMessage);
            return reader.GenerateMapbasic().ToArray();
        }

        [Fact]
        public void WorkspaceIsReadIntoTheMapBasicCommands()
        {
            var commands = Read(Workspace);

            // ds1 opens under its DataSourceName alias and ReadOnly, while ds2 has neither. The
            // map size of 960 by 480 px gives Width 10 and Height 5 in. The zoom and center come
            // from ZoomAndCenter, and preserveScale becomes Preserve Scale.
            Assert.Equal(new[]
            {
                "Open Table \"Cities.tab\" as Cities Interactive ReadOnly\r\n",
                "Open Table \"States.tab\" Interactive\r\n",
                "Map From Cities,States Height 5 Units \"in\" Width 10 Units \"in\" \r\n",
                "Set Map\r\n Zoom 1500 Units \"mi\" Center (-96.5,38.25) Preserve Scale\r\n",
                "Set Window FrontWindow() Title \"US Map\"\r\n",
            }, commands.Take(5).Select(c => c.Replace(Environment.NewLine, "\r\n")));
            // The sixth command, split on NewLine. Colors are packed as red × 65536 + green × 256
            // + blue, so white is 16777215, rgb(255,255,0) is 16776960 and red is 16711680. Cities
            // gets Symbol (34,16711680,14) from the font symbol's value, color and size, and Zoom
            // (0, 500) Units "mi" from its visible range. Only US States, named apart from its
            // table, gets a FriendlyName. The label line takes Overlap Off from allowOverlap,
            // style 1 for bold, 255 for blue, and Max 50 from maxLabels; the trailing NewLines
            // leave two empty entries.
            Assert.Equal(new[]
            {
                // The range theme shades layer 2 (States) and becomes layer 2 itself, States layer 3.
                "shade 2 with Pop ranges apply all use color Brush (2,16777215)",
                "0: 1000000 Brush (2,16776960) ,",
                "1000000: 5000000 Pen (1,2,0) Brush (2,16711680) ",
                "# use 1 round 1000 #",
                "Set Legend Layer 2 Display On  Title \"Population\"  SubTitle \"by state\"  Ascending on  Ranges   auto display off,  auto display on,  auto display off Create Cartographic Legend Frame From Layer 2 ",
                "Set Map",
                "Layer 1 Display Global Global Symbol (34,16711680,14)  Zoom (0, 500) Units \"mi\" ",
                "Layer 3 Display Graphic FriendlyName \"US States\" ",
                "Layer 3 Label  Overlap Off Auto On  Font (\"Arial\",1,9,255)  With State_Name  Max 50 ",
                "",
                "",
            }, commands[5].Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            // Besides the five commands above, all themes, legends and layer settings share this
            // one command.
            Assert.Equal(6, commands.Length);
        }

        [Fact]
        public void MapLegendListingTwoLegendsIsFollowedByTheNextMapLegend()
        {
            // Adds a second legend to lg1 and a whole second MapLegend, lg2, whose legend must
            // still be read after the two-legend list.
            string xml = Workspace.Replace("</ModifierThemeLegend>",
                "</ModifierThemeLegend>\n            <ModifierThemeLegend ref=\"t1\"><LegendTitle><Text>Again</Text></LegendTitle></ModifierThemeLegend>")
                .Replace("</MapLegend>", "</MapLegend>\n        <MapLegend id=\"lg2\"><LegendList><ModifierThemeLegend ref=\"t1\"><LegendTitle><Text>Second</Text></LegendTitle></ModifierThemeLegend></LegendList></MapLegend>");

            string themes = Read(xml)[5];
            Assert.Contains("Set Legend Layer 2 Display On  Title \"Population\" ", themes);
            // Without a visible attribute, the second MapLegend's legend has no Display On clause.
            Assert.Contains("Set Legend Layer 2  Title \"Second\" ", themes);
        }

        [Fact]
        public void LabelSelectionThemeWithoutConditionListIsFollowedByTheNextTheme()
        {
            // Adds two label selection themes to the label source: the first has no condition
            // list, the second has a string filter on 12.
            string xml = Workspace.Replace("</BaseLabelProperties>", "</BaseLabelProperties>\n              <LabelThemeList>" +
                "<LabelSelectionTheme name=\"a\"><Visibility visible=\"true\"/></LabelSelectionTheme>" +
                "<LabelSelectionTheme name=\"b\"><LabelSelectionConditionList><LabelSelectionCondition><StringFilter><StringValue>12</StringValue></StringFilter></LabelSelectionCondition></LabelSelectionConditionList></LabelSelectionTheme>" +
                "</LabelThemeList>");

            // The second theme's filter appears as an Object 12 line of its own, so the first
            // theme's missing list did not stop the reading.
            Assert.Contains(Environment.NewLine + " Object 12 " + Environment.NewLine, Read(xml)[5]);
        }

        [Fact]
        public void EachStyleWritesItsClause()
        {
            // One map whose single layer has an override theme with one style of each kind.
            string xml = Head + @"
  <DataSourceDefinitionSet><TABFileDataSourceDefinition id=""d""><DataSourceName>T</DataSourceName><FileName>T.tab</FileName></TABFileDataSourceDefinition></DataSourceDefinitionSet>
  <MapDefinitionSet><MapDefinition id=""m""><LayerList><FeatureLayer id=""f"" name=""T""><DataSourceRef ref=""d""/>
    <FeatureStyleModifierThemeList><FeatureStyleOverrideTheme name=""o"">
      <PointStyle color=""rgb(0,0,255)"" size=""18"" opacity=""0.5""><FontSymbol family=""Wingdings"" value=""65"" angle=""45"" font-weight=""bold""/></PointStyle>
      <LineStyle stroke=""green"" width=""2"" width-unit=""teltatro:length pt"" pattern=""teltatro:pen 5"" stroke-opacity=""0.25""/>
      <AreaStyle fill=""navy"" pattern=""Cross"" color-2=""yellow"" fill-opacity=""1""><LineStyle stroke=""red"" width=""3""/></AreaStyle>
      <FontStyle family=""Times"" size=""12"" stroke=""maroon"" font-style=""italic"" text-decoration=""underline"" effect-type=""halo"" effect=""white""/>
      <CompositeStyle><AreaStyle fill=""none""/><PointStyle size=""20""><Bitmap uri=""pin.bmp"" style=""ShowWhiteBackground, NativeSize""/></PointStyle></CompositeStyle>
      <TeltatroTextObjectStyle><FontStyle shadow=""true""/><LineStyle/></TeltatroTextObjectStyle>
      <RasterStyle contrast=""60"" brightness=""40"" grayscale=""true"" transparent=""true"" opacity=""0.8""/>
      <GridStyle contrast=""50"" show-hillshade=""true"" transparent=""true""><GridInflectionList><GridInflection color=""blue"" value=""0""/><GridInflection color=""red"" value=""100""/></GridInflectionList></GridStyle>
    </FeatureStyleOverrideTheme></FeatureStyleModifierThemeList>
  </FeatureLayer></LayerList></MapDefinition></MapDefinitionSet>
</WorkSpace>";
            // The third command's third line is the layer's display line.
            string layer = Read(xml)[2].Split(new[] { Environment.NewLine }, StringSplitOptions.None)[2];

            // Opacities scale to 0..255 and round: 0.5 gives 128, 0.25 gives 64 and 0.8 gives 204.
            // Font style 262 is italic 2 plus underline 4 plus halo 256, and the text object's 32
            // is shadow. The bitmap's 5 is show background 1 plus native size 4. Green is 128 ×
            // 256 = 32768, maroon is 128 × 65536 = 8388608, and navy is 128.
            Assert.Equal("Layer 1 Display Global Global " +
                "Symbol (65,255,18,\"Wingdings\",1,45)  Alpha 128  " +      // true type symbol, bold
                "Line (30,5,32768)  Alpha 64  " +                           // 2 pt wide, pattern 5
                "Pen (3,2,16711680) Brush (7,128,16776960)  " +             // border, cross hatch on yellow
                "Font (\"Times\",262,12,8388608,16777215)  " +              // italic, underline, white halo
                "Brush (1,0) Symbol (\"pin.bmp\",0,20,5)  " +                 // hollow, bitmap white/native
                "Font (\"Arial\",32,10,0) Pen (1,2,0)  " +                     // text object: shadow and line
                "Contrast 60 Brightness 40 GrayScale On Transparency Color 16777215  Alpha 204  " +
                "Contrast 50 Relief On Inflect 2 at 255:0, 16711680:100  ", layer);
        }

        [Fact]
        public void UnreadableWorkspaceFailsWithItsMessage()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mws");
            // A file that does not exist gives the cannot-open message with the path in quotes.
            var reader = new MwsWorkSpaceReader(missing, new Controller());
            Assert.False(reader.ReadMwsFileName());
            Assert.Equal("Cannot open the workspace file \"" + missing + "\".", reader.ErrorMessage);
            // A failed read leaves nothing to generate.
            Assert.Empty(reader.GenerateMapbasic());

            // Cutting off the last 20 characters leaves XML the parser rejects, and the parser's
            // own message follows the prefix.
            string broken = Write(Workspace.Substring(0, Workspace.Length - 20));
            reader = new MwsWorkSpaceReader(broken, new Controller());
            Assert.False(reader.ReadMwsFileName());
            Assert.StartsWith("The workspace file \"" + broken + "\" is not a valid XML workspace: ", reader.ErrorMessage);
            Assert.Empty(reader.GenerateMapbasic());

            // A data source without its FileName element is a parse error with the reader's message.
            reader = new MwsWorkSpaceReader(Write(Workspace.Replace("<FileName>Cities.tab</FileName>", "")), new Controller());
            Assert.False(reader.ReadMwsFileName());
            Assert.EndsWith(": The element FileName is missing in the data source \"Cities\".", reader.ErrorMessage);
            Assert.Empty(reader.GenerateMapbasic());
        }
    }
}
