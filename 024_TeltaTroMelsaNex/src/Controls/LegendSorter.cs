using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Sorts a view of legend rows.
    /// </summary>
    public static class LegendSorter
    {
        /// <summary>
        /// With applyLabelSorting the view shows the rows in order (see LegendRowComparer);
        /// without it, in their custom order (DisplayIndex), which is the order that row
        /// positions of the legend refer to.
        /// </summary>
        public static void SortLegendRows(CollectionViewSource view, Order order, bool hasAllOthers, bool applyLabelSorting)
        {
            var culture = view.Culture ?? CultureInfo.CurrentCulture;
            var comparer = new LegendRowComparer(applyLabelSorting ? order : Order.Custom, hasAllOthers, culture);
            if (view.View is ListCollectionView listView)
            {
                listView.CustomSort = comparer;
            }
            else if (view.View != null)
            {
                view.View.SortDescriptions.Clear();
                view.View.SortDescriptions.Add(new SortDescription(nameof(LabelRow.DisplayIndex), ListSortDirection.Ascending));
            }
        }
    }

    /// <summary>
    /// The order of legend rows: Custom by DisplayIndex; Ascending by the legend's own order
    /// (OriginalIndex) and Descending the other way round; LabelAscending and LabelDescending by
    /// label text, ties in the legend's own order; any other order (Default ...) in the legend's
    /// own order. A legend with an "all others" row (its first row, OriginalIndex 0) keeps it
    /// first in every order but Custom.
    /// </summary>
    public class LegendRowComparer : IComparer
    {
        private readonly Order _order;
        private readonly bool _hasAllOthers;
        private readonly CultureInfo _culture;

        public LegendRowComparer(Order order, bool hasAllOthers, CultureInfo culture)
        {
            _order = order;
            _hasAllOthers = hasAllOthers;
            _culture = culture;
        }

        public int Compare(object x, object y)
        {
            var a = x as LabelRow;
            var b = y as LabelRow;
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (_hasAllOthers && _order != Order.Custom && a.OriginalIndex != b.OriginalIndex && (a.OriginalIndex == 0 || b.OriginalIndex == 0))
            {
                return a.OriginalIndex == 0 ? -1 : 1;
            }
            int byOriginal = a.OriginalIndex.CompareTo(b.OriginalIndex);
            switch (_order)
            {
                case Order.Custom:
                    int byDisplay = a.DisplayIndex.CompareTo(b.DisplayIndex);
                    return byDisplay != 0 ? byDisplay : byOriginal;
                case Order.Descending:
                    return -byOriginal;
                case Order.LabelAscending:
                case Order.LabelDescending:
                    int byLabel = string.Compare(a.Label, b.Label, _culture, CompareOptions.None);
                    if (_order == Order.LabelDescending)
                    {
                        byLabel = -byLabel;
                    }
                    return byLabel != 0 ? byLabel : byOriginal;
                default:
                    return byOriginal;
            }
        }
    }
}
