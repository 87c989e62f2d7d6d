/*
 * Covers legend-designer helpers. ColumnSpreader splits a row count into column bins and keeps the
 * last valid result in ColumnBins. UiUnitsUtility.GetDouble reads numbers typed with either
 * decimal mark and falls back to a default. LegendRowComparer orders LabelRow items by value, by
 * label or by custom DisplayIndex, optionally keeping the all-others row first, and LabelRow
 * records label and visibility edits.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using Xunit;

namespace Tests.LegendDesigner
{
    public class ColumnSpreaderTests
    {
        [Fact]
        public void SpreadsRowsOverColumnsLargerBinsFirstOrARaggedLastColumn()
        {
            var spreader = new ColumnSpreader();
            // Ten rows over four columns fill three columns of three and leave one row for the
            // last; six rows give 2, 2, 1, 1 rather than 2, 2, 2, 0.
            Assert.Equal(new[] { 3, 3, 3, 1 }, spreader.SpreadItems(10, 4));
            Assert.Equal(new[] { 2, 2, 1, 1 }, spreader.SpreadItems(6, 4));
            Assert.Equal(new[] { 2, 2, 2, 2 }, spreader.SpreadItems(8, 4));
            // More columns than rows gives one bin per row.
            Assert.Equal(new[] { 1, 1, 1 }, spreader.SpreadItems(3, 5));
            // Non-positive counts leave the last bins alone.
            Assert.Null(spreader.SpreadItems(0, 2));
            Assert.Null(spreader.SpreadItems(4, 0));
            // ColumnBins still holds the bins of the last valid call.
            Assert.Equal(new[] { 1, 1, 1 }, spreader.ColumnBins);
        }
    }

    public class UiUnitsUtilityTests
    {
        [Fact]
        public void ReadsCommaOrDotAsTheDecimalMarkAndFallsBackOnBadText()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            // en-US makes the comma the group separator and the dot the decimal mark, which the
            // cases below rely on.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            try
            {
                Assert.Equal(1.5, UiUnitsUtility.GetDouble("1,5", 0));
                Assert.Equal(1.5, UiUnitsUtility.GetDouble(" 1.5 ", 0));
                // With both marks present here, the last one, the comma, is read as the decimal
                // mark.
                Assert.Equal(1234.5, UiUnitsUtility.GetDouble("1.234,5", 0));
                // A group separator followed by three digits is a grouped number of the culture.
                Assert.Equal(1234, UiUnitsUtility.GetDouble("1,234", 0));
                Assert.Equal(7, UiUnitsUtility.GetDouble("abc", 7));
                Assert.Equal(7, UiUnitsUtility.GetDouble(null, 7));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }

    public class LegendRowTests
    {
        /// <summary>
        /// Builds a row from the given index and label; DisplayIndex starts equal to that index.
        /// </summary>
        static LabelRow Row(int index, string label) => new LabelRow(index, null, 20, 10, label, index * 10, true);

        static string Sorted(IEnumerable<LabelRow> rows, Order order, bool hasAllOthers)
        {
            var list = rows.ToList();
            // Compare is passed as a Comparison delegate, so List.Sort calls the comparer's method
            // directly.
            list.Sort(new LegendRowComparer(order, hasAllOthers, CultureInfo.InvariantCulture).Compare);
            return string.Join(",", list.Select(r => r.Label));
        }

        [Fact]
        public void SortsByValueLabelOrCustomIndexKeepingAllOthersFirst()
        {
            var rows = new[] { Row(0, "others"), Row(1, "pine"), Row(2, "Ash"), Row(3, "oak") };
            rows[1].DisplayIndex = 3;
            // The custom order follows DisplayIndex: others 0, oak 1, Ash 2, pine 3.
            rows[3].DisplayIndex = 1;

            // Default keeps the index order and Descending reverses it; with hasAllOthers the
            // all-others row stays first.
            Assert.Equal("others,pine,Ash,oak", Sorted(rows, Order.Default, false));
            Assert.Equal("oak,Ash,pine,others", Sorted(rows, Order.Descending, false));
            Assert.Equal("others,oak,Ash,pine", Sorted(rows, Order.Descending, true));
            Assert.Equal("Ash,oak,others,pine", Sorted(rows, Order.LabelAscending, false));
            Assert.Equal("others,pine,oak,Ash", Sorted(rows, Order.AlphabeticalDescending, true));
            // A custom order is the user's, all-others row included.
            Assert.Equal("others,oak,Ash,pine", Sorted(rows, Order.Custom, true));
        }

        [Fact]
        public void RemembersLabelAndVisibilityEditsOnlyWhenTheyChange()
        {
            var row = Row(2, "oak");
            row.IsVisible = true;
            row.Label = "oak";
            // Assigning values a row already has marks nothing as edited.
            Assert.False(row.VisibilityEdited);
            Assert.False(row.LabelEdited);
            Assert.Equal(2, row.DisplayIndex);

            row.IsVisible = false;
            row.Label = "Oak trees";
            Assert.True(row.VisibilityEdited);
            Assert.True(row.LabelEdited);
        }
    }
}
