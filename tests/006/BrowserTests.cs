using System;
using System.Collections.Generic;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.App006
{
    // The browser's rows as DataGridProvider.Fetch makes them (a TeltaTroRow of AlltypeWrapper
    // values, here over the stand-in core's empty values), edited as the grid edits a cell and
    // refreshed as the row cache refreshes a row it shows.
    public class BrowserTests
    {
        static unsafe TeltaTroRow Row(int rowId, bool isValid, int columns)
        {
            var row = new TeltaTroRow(columns) { RowId = rowId, BrowserRowIndex = rowId - 1, IsValid = isValid };
            var value = default(ALLTYPE);
            for (int i = 0; i < columns; i++)
                row.Add(new AlltypeWrapper(&value, 0));
            return row;
        }

        // Each changed cell reaches the provider as "column<TAB>text"; text equal to the cell's
        // own leaves nothing to hand on; a refused edit (the provider throws) ends quietly.
        [Fact]
        public void AnEditedCellIsHandedOnAsColumnAndTextAndARefusedOneIsDropped()
        {
            var row = Row(7, true, 2);
            var changes = new List<string>();
            row.PropertyChanged += (s, e) =>
            {
                changes.Add(e.PropertyName);
                if (e.PropertyName.EndsWith("refused"))
                    throw new OperationCanceledException();
            };

            row.BeginEdit();
            Assert.True(row.IsInEdit);
            row[1] = "Main St";
            row[0] = "";
            row[0] = "refused";
            row.CancelEdit();
            Assert.False(row.IsInEdit);
            row.BeginEdit();
            row.EndEdit();
            Assert.False(row.IsInEdit);

            Assert.Equal(new[] { "1\tMain St", "0\trefused" }, changes);
        }

        // A fresh read of the record a row shows is copied in (the bindings hear "Item[]" for each
        // column); a read of another record, of a record that could not be read, or of another
        // column count is refused and changes nothing.
        [Fact]
        public void OnlyAFreshReadOfTheSameRecordRefreshesAShownRow()
        {
            var shown = Row(7, true, 2);
            var heard = new List<string>();
            shown.PropertyChanged += (s, e) => heard.Add(e.PropertyName);

            Assert.True(shown.UpdateAttributes(Row(7, true, 2)));
            Assert.Equal(new[] { "Item[]", "Item[]" }, heard);

            heard.Clear();
            Assert.False(shown.UpdateAttributes(Row(8, true, 2)));
            Assert.False(shown.UpdateAttributes(Row(7, false, 2)));
            Assert.False(shown.UpdateAttributes(Row(7, true, 3)));
            Assert.False(shown.UpdateAttributes(null));
            Assert.Empty(heard);
        }

        // The row cache disposes the rows it lets go of: a disposed row is no longer valid, shows
        // no values, takes no edits and tells no one.
        [Fact]
        public void ADisposedRowShowsNothingAndTakesNoEdits()
        {
            var row = Row(3, true, 1);
            var heard = new List<string>();
            row.PropertyChanged += (s, e) => heard.Add(e.PropertyName);

            row.Dispose();
            row[0] = "text";

            Assert.False(row.IsValid);
            Assert.Null(row[0]);
            Assert.Empty(row.Attributes);
            Assert.Empty(heard);
        }
    }
}
