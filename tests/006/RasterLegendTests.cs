/*
 * Checks the raster legend path from XML text to visible rows. Parse loads the schema, feeds the
 * XML to a LegendXMLParser, and returns the parser's items together with the legend type it
 * detected. Each test then passes those items and that type to a FilterLegendXml, which marks
 * which items stay visible under a row limit. Classified, continuous and range legends are
 * covered, along with refused input, a missing schema, and the conversions between the core's
 * legend orders and the designer's row orders. The schema is static state shared by every test, so
 * the schema test unloads it and ends by loading the shipped one again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.App006
{
    /// <summary>
    /// The raster legend XML the core hands the legend designer: parsed against the schema 006
    /// ships (LegendXMLParser), then thinned to the rows a legend shows (FilterLegendXml), as
    /// MapLegendProvider makes a raster legend's rows.
    /// </summary>
    public class RasterLegendTests
    {
        /// <summary>
        /// The schema file is looked up in the folder of the assembly that holds LegendXMLParser,
        /// so it resolves wherever the test run places that assembly.
        /// </summary>
        private static readonly string SchemaPath =
            Path.Combine(Path.GetDirectoryName(typeof(LegendXMLParser).Assembly.Location), LegendXMLParser.SchemaFileName);

        /// <summary>
        /// Returns null when the parser refuses the XML, so refusals can be asserted with
        /// Assert.Null; the detected type is written out in both cases.
        /// </summary>
        private static List<LegendItem> Parse(string xml, out RASTERLEGEND_TYPE type)
        {
            // LoadSchema is called before every parse because the schema is static and another
            // test may have unloaded it; the assert stops the test here if the shipped schema
            // cannot be read.
            Assert.True(LegendXMLParser.LoadSchema(SchemaPath));
            using (var parser = new LegendXMLParser())
            {
                bool parsed = parser.Parse(xml);
                // The type is read before the using block disposes the parser, even when parsing
                // failed.
                type = parser.GetRasterLegendType();
                // ToList copies the result into a new list while the parser is still alive, since
                // the parser is disposed on return.
                return parsed ? parser.GetResult().ToList() : null;
            }
        }

        [Fact]
        public void AClassifiedLegendGivesItsItemsWithColoursAndCountsAndShowsTheFirstOnes()
        {
            RASTERLEGEND_TYPE type;
            List<LegendItem> items = Parse(
                "<?xml version=\"1.0\"?><Legend><Display Type=\"Classified\">" +
                "<Item Value=\"Water\" Color=\"#0000FF\" Count=\"12\"/>" +
                "<Item Value=\"Forest\" Color=\"32768\"/>" +
                "<Item Value=\"\" Color=\"#FFFFFF\" Count=\"0\"/>" +
                "</Display></Legend>", out type);

            Assert.Equal(RASTERLEGEND_TYPE.RG_CLASSIFIED, type);
            // The item with an empty Value is kept rather than dropped, so three items come back.
            Assert.Equal(new[] { "Water", "Forest", "" }, items.Select(i => i.Value));
            // Colours are accepted both as #RRGGBB hex and as a plain decimal number: #0000FF
            // gives 255 (0x0000FF), and 32768 stays 32768.
            Assert.Equal(new uint[] { 0x0000FF, 32768, 0xFFFFFF }, items.Select(i => i.Color));
            // A missing Count gives null, while an explicit Count of 0 gives 0.
            Assert.Equal(new ulong?[] { 12, null, 0 }, items.Select(i => i.Count));

            using (var filter = new FilterLegendXml(type))
            {
                // With a limit of two rows, Water and Forest stay visible and the third item is
                // hidden.
                Assert.True(filter.FilterData(items, 2));
            }
            Assert.Equal(new[] { true, true, false }, items.Select(i => i.Visible));
        }

        [Fact]
        public void AContinuousLegendWithTooManyValuesIsSampledEvenlyKeepingTheLast()
        {
            // Builds eleven Continuous items with values 0, 1.5, …, 15, formatted with the
            // invariant culture so the separator is a dot whatever the machine's locale; the red
            // byte steps by 20, from 00 to C8.
            string xml = "<Legend><Display Type=\"Continuous\">" +
                string.Concat(Enumerable.Range(0, 11).Select(i => "<Item Value=\"" + (i * 1.5).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" Color=\"#" + (i * 20).ToString("X2") + "0000\"/>")) +
                "</Display></Legend>";
            RASTERLEGEND_TYPE type;
            List<LegendItem> items = Parse(xml, out type);

            // A Continuous display is reported as the floating-point raster type.
            Assert.Equal(RASTERLEGEND_TYPE.RG_FLOATING_POINT, type);
            Assert.Equal(11, items.Count);
            using (var filter = new FilterLegendXml(type))
            {
                Assert.True(filter.FilterData(items, 4));
            }
            // With eleven items and room for four, the visible indices are 0, 3, 6 and 10: the
            // first three are three apart, and the last item is kept even though it breaks that
            // spacing.
            Assert.Equal(new[] { 0, 3, 6, 10 }, Enumerable.Range(0, 11).Where(i => items[i].Visible));
        }

        [Fact]
        public void ARangeLegendKeepsBothBoundsAndRoundsToAHundredthOfItsSpan()
        {
            RASTERLEGEND_TYPE type;
            List<LegendItem> items = Parse(
                "<Legend><Display Type=\"Range\">" +
                "<Item From=\"0\" To=\"1250.5\" Color=\"#00FF00\"/>" +
                "<Item From=\"1250.5\" To=\"5000\" Color=\"#FF0000\" Count=\"7\"/>" +
                "</Display></Legend>", out type);

            Assert.Equal(RASTERLEGEND_TYPE.RG_RANGE, type);
            // A range item's From bound becomes Value and its To bound becomes Value2, both kept
            // as the text written in the XML.
            Assert.Equal("1250.5", items[1].Value);
            Assert.Equal("5000", items[1].Value2);
            using (var filter = new FilterLegendXml(type))
            {
                // Two items under a limit of ten all fit, so none is hidden.
                Assert.True(filter.FilterData(items, 10));
                // RoundBy is read on the same filter after FilterData, before the using block
                // disposes it.
                Assert.Equal(10.0, filter.RoundBy());
            }
            Assert.All(items, i => Assert.True(i.Visible));
        }

        [Fact]
        public void MalformedOrInvalidLegendsAreRefused()
        {
            // Each refused parse returns null from Parse; type is overwritten on every call and is
            // not checked here.
            RASTERLEGEND_TYPE type;
            // not well formed
            Assert.Null(Parse("<Legend><Display Type=\"Classified\"><Item Value=\"a\" Color=\"#FF0000\"></Display></Legend>", out type));
            // a count that is no number breaks the schema
            Assert.Null(Parse("<Legend><Display Type=\"Classified\"><Item Value=\"a\" Count=\"-1\"/></Display></Legend>", out type));
            // an unknown display type
            Assert.Null(Parse("<Legend><Display Type=\"Stretched\"><Item Value=\"1\"/></Display></Legend>", out type));
            // a continuous value that is no number
            Assert.Null(Parse("<Legend><Display Type=\"Continuous\"><Item Value=\"high\"/></Display></Legend>", out type));
            // a range item without its upper bound
            Assert.Null(Parse("<Legend><Display Type=\"Range\"><Item From=\"1\"/></Display></Legend>", out type));

            // without the legend type the filter does nothing
            var items = new List<LegendItem> { new LegendItem("1", 0, null, true) };
            using (var filter = new FilterLegendXml())
            {
                // FilterData returns false even though the single item is within the limit of
                // five, so the refusal comes from the missing type, not the item count.
                Assert.False(filter.FilterData(items, 5));
            }
        }

        [Fact]
        public void WithoutItsSchemaNoParserIsMade()
        {
            // The schema is unloaded first so the failed loads below start from no schema,
            // whatever an earlier test left behind.
            LegendXMLParser.UnloadSchema();
            try
            {
                // LoadSchema returns false for a missing file in an existing folder, and with no
                // schema loaded the parser's constructor throws ApplicationException.
                Assert.False(LegendXMLParser.LoadSchema(Path.Combine(Path.GetTempPath(), "no-such-schema.xsd")));
                Assert.Throws<ApplicationException>(() => new LegendXMLParser());
                // A schema whose folder is missing fails as well, and leaves no empty schema behind.
                try
                {
                    // A path under a missing folder may throw IOException instead of returning
                    // false; either outcome is accepted, and only the state afterwards is checked.
                    LegendXMLParser.LoadSchema(Path.Combine("no-such-folder", LegendXMLParser.SchemaFileName));
                }
                catch (IOException)
                {
                }
                Assert.False(LegendXMLParser.SchemaLoaded());
                Assert.Throws<ApplicationException>(() => new LegendXMLParser());
            }
            finally
            {
                // Unloading again in finally leaves a known empty state even if an assert above
                // failed.
                LegendXMLParser.UnloadSchema();
            }
            // The shipped schema is loaded again so later tests find it in place.
            Assert.True(LegendXMLParser.LoadSchema(SchemaPath));
        }

        // SetLegendDesignerFrameOrder turns the core's legend order into the legend's row order
        // and back (LegendDesignerController.SetFrameOrder).
        [Fact]
        public unsafe void LegendOrdersMapToRowOrdersAndBackLosingOnlyTheAlphabeticChoice()
        {
            Order order;
            // The converter writes through a pointer to a local, which is why the test is unsafe;
            // passing true chooses the alphabetical variant, turning ORDER_ASCENDING into
            // AlphabeticalAscending.
            Assert.True(LegendDesignerInterop.ConvertLegendOrderToLDOrder(LegendOrder.ORDER_ASCENDING, &order, true));
            Assert.Equal(Order.AlphabeticalAscending, order);
            // Passing false gives the plain order, so ORDER_DESCENDING maps to Descending.
            Assert.True(LegendDesignerInterop.ConvertLegendOrderToLDOrder(LegendOrder.ORDER_DESCENDING, &order, false));
            Assert.Equal(Order.Descending, order);
            Assert.True(LegendDesignerInterop.ConvertLegendOrderToLDOrder(LegendOrder.ORDER_SHOW_UNASSIGNED_FIRST, &order, false));
            Assert.Equal(Order.UnassignedFirst, order);

            LegendOrder legendOrder;
            // The way back drops the alphabetical choice: AlphabeticalDescending maps to
            // ORDER_DESCENDING.
            Assert.True(LegendDesignerInterop.ConvertLDOrderToLegendOrder(Order.AlphabeticalDescending, &legendOrder));
            Assert.Equal(LegendOrder.ORDER_DESCENDING, legendOrder);
            // Custom has no legend order, so the conversion returns false.
            Assert.False(LegendDesignerInterop.ConvertLDOrderToLegendOrder(Order.Custom, &legendOrder));
            // ORDER_NATURAL with a null pointer also returns false.
            Assert.False(LegendDesignerInterop.ConvertLegendOrderToLDOrder(LegendOrder.ORDER_NATURAL, null, false));
        }
    }
}
