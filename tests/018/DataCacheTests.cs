/*
 * Tests DataCache and LiveDataCache with an Observer that keeps the binding state on each Row and
 * counts the rows it re-reads. Fill adds rows keyed by their index. The tests cover a size-limited
 * cache purging on Add, an unlimited cache, RefreshAll, collection-change events, a null observer,
 * and a live cache's Refresh over a visible window.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.BrowserData
{
    public class Row
    {
        /// <summary>
        /// Reads counts UpdateItem calls, so the tests can tell which rows were re-read.
        /// </summary>
        public int Index, Reads;
        public bool Bound, Stale, InEdit;
    }

    /// <summary>Binding state kept on the rows themselves; UpdateItem counts the re-reads.</summary>
    public class Observer : IBindingStateObserver<Row>
    {
        public bool IsBound(Row r) => r.Bound;
        public bool IsInEdit(Row r) => r.InEdit;
        public bool IsStale(Row r) => r.Stale;
        public void UpdateItem(int index, ref Row r) => r.Reads++;
        public void SetStale(ref Row r, bool stale) => r.Stale = stale;
    }

    public class DataCacheTests
    {
        static List<Row> Fill(DataCache<Row> cache, int count)
        {
            var rows = Enumerable.Range(0, count).Select(i => new Row { Index = i }).ToList();
            rows.ForEach(r => cache.Add(r.Index, r));
            return rows;
        }

        [Fact]
        public void FullCachePurgesLeastRecentlyUsedUnboundRowsAndKeepsBoundOnes()
        {
            var cache = new DataCache<Row>(new Observer());
            // Fill adds 250 rows without any purge, and the 251st row added below triggers one.
            var rows = Fill(cache, 250);
            rows[0].Bound = rows[1].Bound = true;   // the two oldest are on screen
            // Reading row 2 makes it the most recently used, which is why it survives the purge.
            cache.GetValue(2);                      // row 2 read again: now the most recently used
            cache.Add(250, new Row { Index = 250 });

            // 251 rows minus the twelve purged rows (3 to 14) leaves 239. Rows 0 and 1 stay
            // because they are bound, row 2 because it was just read, and row 15 is the first row
            // that was never at risk.
            Assert.Equal(239, cache.Count);
            Assert.Same(rows[0], cache.GetValue(0));
            Assert.Same(rows[1], cache.GetValue(1));
            Assert.Same(rows[2], cache.GetValue(2));
            Assert.All(Enumerable.Range(3, 12), i => Assert.Null(cache.GetValue(i)));
            Assert.Same(rows[15], cache.GetValue(15));
        }

        [Fact]
        public void UnlimitedCacheGrowsAndRefreshAllKeepsOnlyBoundRowsReread()
        {
            var cache = new DataCache<Row>(new Observer()) { IsCacheSizeLimited = false };
            var rows = Fill(cache, 300);
            Assert.Equal(300, cache.Count);
            rows[10].Bound = true;

            cache.RefreshAll();

            // RefreshAll keeps only the bound row 10 and reads it once; the 299 unbound rows are
            // dropped.
            Assert.Equal(1, cache.Count);
            Assert.Equal(1, rows[10].Reads);
        }

        [Fact]
        public void ReplaceSwapsOneRowAndResetEmptiesTheCache()
        {
            var cache = new DataCache<Row>(new Observer());
            Fill(cache, 3);
            var fresh = new Row { Index = 1 };
            // A Replace event at index 1 puts the new row in the slot of the old one.
            cache.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, fresh, new Row(), 1));
            Assert.Same(fresh, cache.GetValue(1));

            cache.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            Assert.Equal(0, cache.Count);
        }

        [Fact]
        public void InsertBeforeCachedRowsDropsThemAndAppendKeepsThem()
        {
            var cache = new DataCache<Row>(new Observer());
            Fill(cache, 3);
            // An Add with no index has a starting index of -1, and the three cached rows stay.
            cache.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new Row()));
            Assert.Equal(3, cache.Count);

            // Inserting at index 1 moves the later positions, and row 2 is no longer found.
            cache.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new Row(), 1));
            Assert.Null(cache.GetValue(2));
        }

        [Fact]
        public async Task RefreshWithoutObserverEnds()
        {
            var cache = new DataCache<Row>(null);
            var live = new LiveDataCache<Row>(null);
            Fill(cache, 3);
            Fill(live, 3);
            // With a null observer both refreshes must return; racing a five-second delay catches
            // a hang.
            var refresh = Task.Run(() => { cache.RefreshAll(); live.Refresh(0, 2, false); });
            Assert.Same(refresh, await Task.WhenAny(refresh, Task.Delay(5000)));
            // With no observer, RefreshAll leaves all three rows in place.
            Assert.Equal(3, cache.Count);
        }

        [Fact]
        public void LiveCacheMarksOffScreenRowsStaleAndRereadsStaleVisibleRows()
        {
            var cache = new LiveDataCache<Row>(new Observer());
            var rows = Fill(cache, 260);            // a live cache never purges on Add
            Assert.Equal(260, cache.Count);
            rows.ForEach(r => r.Bound = true);
            rows[11].Stale = rows[12].Stale = rows[13].Stale = true;
            rows[13].InEdit = true;

            // Rows outside 10..14 are marked stale. Inside the window, only rows 11 and 12 are
            // read again: they are stale and not in edit. Rows 10 and 14 are not stale and are not
            // read.
            cache.Refresh(10, 5, false);            // rows 10..14 visible

            Assert.True(rows[9].Stale && rows[15].Stale);
            Assert.Equal(new[] { 0, 1, 1, 0, 0 }, rows.Skip(10).Take(5).Select(r => r.Reads));
            Assert.False(rows[11].Stale);
            Assert.True(rows[13].Stale);            // in edit: left alone

            cache.Refresh(10, 5, true);             // columns changed: every visible row not in edit is read
            // The forced pass reads rows 10, 11, 12 and 14 once more, while row 13 stays at zero.
            Assert.Equal(new[] { 1, 2, 2, 0, 1 }, rows.Skip(10).Take(5).Select(r => r.Reads));
        }
    }
}
