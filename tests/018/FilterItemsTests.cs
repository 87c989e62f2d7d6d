/*
 * Checks how a FilterItem turns its operator tokens and values into condition text for a given
 * column name, and how FilterItems copies filters and finds and removes them by expression.
 */
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.BrowserData
{
    public class FilterItemsTests
    {
        /// <summary>
        /// Every item shares the same fixed column names and conditions, and only the expressions,
        /// operators, values and the or flag vary.
        /// </summary>
        static FilterItem Item(string expression, string colExpression, int op1, string c1, int op2, string c2, bool or) =>
            new FilterItem(expression, colExpression, "Pop", "Pop", " (Pop > 1) ", " (Pop > 1) ", op1, c1, op2, c2, or);

        [Fact]
        public void ConditionTextForEachOperatorAndForAndOr()
        {
            // Each token maps to its operator text; -36 gives "not like" and an unknown token (99)
            // gives no operator.
            var ops = new[] { (20, "="), (21, "<>"), (22, "<="), (23, ">="), (24, "<"), (25, ">"), (36, "like"), (-36, "not like"), (99, "") };
            foreach (var (token, text) in ops)
                Assert.Equal(" (Pop " + text + " 7) ", Item("Pop", "Pop", token, "7", 0, null, false).GetConditionWithNewColumnName("Pop"));

            // Two conditions are joined with "and", or with "or" when the flag is set. Values that
            // end in a space give the double spaces in the expected text.
            Assert.Equal(" (Pop > 100 and Pop < 500) ", Item("Pop", "Pop", 25, "100", 24, "500", false).GetConditionWithNewColumnName("Pop"));
            Assert.Equal(" (Name like \"A%\"  or Name = \"B\" ) ",
                Item("Pop", "Pop", 36, "\"A%\" ", 20, "\"B\" ", true).GetConditionWithNewColumnName("Name"));
        }

        [Fact]
        public void RenamedColumnsGetTheirConditionsRebuiltAndFiltersAreFoundByExpression()
        {
            var filters = new FilterItems();
            filters.AddFilter(Item("Table.Pop_1990", "Pop 1990", 23, "5", 0, null, false));
            var copy = new FilterItems(filters);

            // The lookup ignores case: the lower-case expression finds the filter added as
            // "Table.Pop_1990".
            var filter = copy.GetFilter("table.pop_1990");
            // The internal condition is built from the expression and the public one from the
            // column expression.
            Assert.Equal(" (Table.Pop_1990 >= 5) ", filter.InternalCondition);
            Assert.Equal(" (Pop 1990 >= 5) ", filter.PublicCondition);
            Assert.True(copy.RemoveFilter(filter));
            Assert.False(copy.HasFilter("Table.Pop_1990"));
            // Removing from the copy leaves the source's single filter in place, so the copy holds
            // its own list.
            Assert.Equal(1, filters.Count);
        }
    }
}
