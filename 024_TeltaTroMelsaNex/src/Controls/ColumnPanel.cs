using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls
{
	/// <summary>
	/// ColumnPanel, based off the WPF WrapPanel, but orients elements vertically, then horizontally.
	/// Basically a wrap panel with orientation = 'Vertical'.
	/// </summary>
	// ReSharper disable once ClassNeverInstantiated.Global
	public class ColumnPanel : WrapPanel
    {
        // This panel is built to be the same as a normal WrapPanel but with orientation vertical. For that reason we're using normal
        // WrapPanel dependency properties because they already exist.

        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register(nameof(ColumnWidth), typeof(double), typeof(ColumnPanel));

        /// <summary>
        /// Padding, in device-independent pixels, added after a visible bin count when working out
        /// the room left for labels.
        /// </summary>
        private const int _binCountColExtraSpace = 8;
        private readonly ColumnSpreader _columnSpreader = new ColumnSpreader();

        /// <summary>
        /// Column count from the last BestFit measure or arrange pass.
        /// </summary>
        private int _colCount;
        /// <summary>
        /// This starts true so that the first managed measure works out the label caps.
        /// </summary>
        private bool _columnWidthNeedsUpdate = true;
        private double _labelMaxWidth;

        /// <summary>
        /// A ColumnPanel is being used to display legend rows.  We have the ability to enforce an actual maximum column
        /// width for the panel.  In order to do this we have a 'LabelMaxWidth' which is calculated such that
        /// it will ensure that our panel column widths don't exceed the maximum specified.
        /// </summary>
        public ColumnPanel()
        {
            LabelMaxWidth = double.PositiveInfinity;
        }

        // For columnarrangement, we want to be able to specify what mode it's in from the outside.
        public ColumnArrangement ColumnArrangement { get; set; }

        public int ColumnCount
        {
            get
            {
                // In FixedColumns mode the count comes from the spreader. In BestFit mode it is
                // the value found by the last measure or arrange pass.
                return ColumnArrangement != ColumnArrangement.BestFit ? _columnSpreader.ColumnBins.Count : _colCount;
            }
        }

        /// <summary>
        /// Set the ColumnArrangement on the ColumnPanel (BestFit or FixedColumns). A value of numColumns that is not positive
        /// in FixedColumns mode means that it won't do anything.
        /// </summary>
        /// <param name="mode">Mode: BestFit or FixedColumns</param>
        /// <param name="numColumns">Number of columns to set, ignored unless positive</param>
        /// <param name="numVisibleItems">number of visible items in panel</param>
        public void SetColumnArrangement(ColumnArrangement mode, int numColumns, int numVisibleItems)
        {
            // Label caps go on before the mode changes, so that the spread and the next measure
            // see the capped row widths.
            ApplyMaxLabelWidth();
            if (mode == ColumnArrangement.FixedColumns)
            {
                // A count of zero or less leaves both the mode and the existing bins unchanged.
                if (numColumns > 0)
                {
                    ColumnArrangement = mode;
                    _columnSpreader.SpreadItems(numVisibleItems, numColumns);
                }
            }
            else
            {
                ColumnArrangement = ColumnArrangement.BestFit;
                // Clearing the bins makes any later column-based measure return an empty size
                // until FixedColumns is set again.
                _columnSpreader.Clear();
            }
            _columnWidthNeedsUpdate = true;
        }

        /// <summary>
        /// Value of 0 indicates auto width
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public double ColumnWidth
        {
            get
            {
                return (double)GetValue(ColumnWidthProperty);
            }
            set
            {
                if (WpfHelper.PixelsEqual(ColumnWidth, value))
                {
                    return;
                }

                SetValue(ColumnWidthProperty, value);
                _columnWidthNeedsUpdate = true;
            }
        }

        /// <summary>
        /// Any standard WPF number is valid.
        /// 'double.Infinity' and 'double.NaN' are both valid.
        /// Values below '0' are invalid.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public double LabelMaxWidth
        {
            get
            {
                return _labelMaxWidth;
            }
            set
            {
                // When the stored value is NaN or infinity, any assignment goes through, including
                // a repeat of the same value.
                if (LabelMaxWidthIsSet() && WpfHelper.PixelsEqual(LabelMaxWidth, value))
                {
                    return;
                }

                _labelMaxWidth = value;
                _columnWidthNeedsUpdate = true;
            }
        }

        /// <summary>
        /// Returns 'true' if the LabelMaxWidth is a finite value that's set, returns 'false' if it's a non-finite number,
        /// that is set.  Returns 'false' if the value has not been set (which is the default).
        /// </summary>
        /// <returns></returns>
        public bool LabelMaxWidthIsSet()
        {
            return !double.IsNaN(LabelMaxWidth) && !double.IsInfinity(LabelMaxWidth) && LabelMaxWidth >= 0;
        }

        /// <summary>
        /// This method should be used before we're desired to be added to our view.
        /// Returns the size that the panel wants to be.  In 'FixedColumns' mode the children are
        /// measured without constraint and the resulting size is returned.  Otherwise both values are NaN,
        /// because the panel doesn't know how big it should be.
        /// </summary>
        /// <returns></returns>
        public Size MeasureDesiredSize()
        {
            // In BestFit mode the size depends on the height the panel is given, so no size is
            // known ahead of that.
            var size = ColumnArrangement == ColumnArrangement.FixedColumns
                ? MeasureOverrideBasedOnColumns(new Size(double.PositiveInfinity, double.PositiveInfinity))
                : new Size(double.NaN, double.NaN);
            return size;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            ApplyMaxLabelWidth();
            var size = ColumnArrangement == ColumnArrangement.BestFit
                ? MeasureOverrideWithColumnCalc(constraint)
                : MeasureOverrideBasedOnColumns(constraint);
            // This runs after measuring because it divides the width by ColumnCount, which the
            // measure pass just updated.
            SetMaxLabelWidth(constraint.Width);
            return size;
        }

        protected Size MeasureOverrideWithColumnCalc(Size availableSize)
        {
            var pos = new Point();
            double colWidth = 0.0;

            double maxWidth = 0.0;
            int count = 0;
            int colCount = 1;
            decimal pixels = 0;
            // decimal.MaxValue stands for no limit, so with an infinite or NaN height every child
            // stays in one column.
            decimal maxHeight = decimal.MaxValue; // initialize to the largest value, this means 'no max height'

            // if maxHeight was infinity, we should find the max without resizing.
            if (!double.IsNaN(availableSize.Height) && !double.IsInfinity(availableSize.Height))
            {
                // Rounding up to four decimals, then comparing in decimal, keeps a column that
                // exactly fills the height from breaking early on double rounding noise. For
                // example, 99.99999 becomes 100.0.
                maxHeight = (decimal)GetValueCeiling(availableSize.Height);
            }

            foreach (UIElement child in Children)
            {
                child.Measure(availableSize);

                if (child.DesiredSize.Width > colWidth)
                {
                    colWidth = child.DesiredSize.Width;
                }

                pixels += (decimal)child.DesiredSize.Height;

                maxWidth = Math.Max(maxWidth, colWidth);
                if (count + 1 < Children.Count)
                {
                    // Look ahead at the next child's height: a break happens before adding a child
                    // that would overflow, so a single child taller than maxHeight still gets a
                    // column of its own and is never split or skipped.
                    if (pixels + (decimal)Children[count + 1].DesiredSize.Height > maxHeight)
                    {
                        pixels = 0;
                        pos.X = pos.X + colWidth;
                        colWidth = 0;
                        ++colCount;
                    }
                }

                pos.Y = (double)pixels;
                count++;
            }
            _colCount = colCount;

            // after being laid out, call the base
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (ColumnArrangement == ColumnArrangement.BestFit)
            {
                var pos = new Point();
                int count = 0;
                double maxWidth = 0;
                decimal pixels = 0;

                // call the base first
                base.ArrangeOverride(finalSize);
                // Unlike the measure pass, finalSize.Height is used here with no NaN or infinity
                // check.
                decimal maxHeight = (decimal)GetValueCeiling(finalSize.Height);
                _colCount = 1;

                foreach (UIElement child in Children)
                {
                    child.Arrange(new Rect(pos, new Point(pos.X + child.DesiredSize.Width, pos.Y + child.DesiredSize.Height)));

                    // calculate the new max width before going to the next column
                    if (child.DesiredSize.Width > maxWidth)
                    {
                        maxWidth = child.DesiredSize.Width;
                    }

                    pixels += (decimal)child.DesiredSize.Height;

                    if (count + 1 < Children.Count)
                    {
                        // Must use the same break rule as the measure pass so that the column
                        // count and positions found here match those from measuring.
                        if (pixels + (decimal)Children[count + 1].DesiredSize.Height > maxHeight)
                        {
                            pixels = 0;
                            // The next column starts at the widest child of the column just
                            // finished, not at a fixed column width, so columns can differ in
                            // width.
                            pos.X = pos.X + maxWidth;
                            maxWidth = 0;
                            ++_colCount;
                        }
                    }

                    pos.Y = (double)pixels;
                    count++;
                }

                return finalSize;
            }

            return ArrangeOverrideBasedOnColumns(finalSize);
        }

        /// <summary>
        /// Arrange and measure based on column calculation provided by the ColumnSpreader,
        /// drawing the items accordingly.
        /// </summary>
        protected Size MeasureOverrideBasedOnColumns(Size availableSize)
        {
            // get column distribution
            var columnBins = _columnSpreader.ColumnBins;

            // FixedColumns with no bins measures as empty and arranges nothing.
            if (columnBins.Count <= 0)
            {
                return new Size(0.0, 0.0);
            }

            var pos = new Point();
            double maxWidth = 0.0;
            double maxColWidth = 0.0;

            int binNum = 0;
            int binCount = columnBins[binNum];

            var desiredSize = new Size();

            // measure everything, find how wide/tall we should be.
            foreach (UIElement child in Children)
            {
                child.Measure(availableSize);

                if (child.DesiredSize.Width > maxWidth)
                {
                    maxWidth = child.DesiredSize.Width;
                }

                pos.Y += child.DesiredSize.Height;
                desiredSize.Width = Math.Max(desiredSize.Width, pos.X + child.DesiredSize.Width);
                desiredSize.Height = Math.Max(desiredSize.Height, pos.Y);

                maxColWidth = Math.Max(maxColWidth, maxWidth);

                // ColumnBins holds the number of items in each column. When this column's count
                // runs out, the next child starts a new column at the top. For example, bins {3,2}
                // put children 0 to 2 in column 0 and children 3 and 4 in column 1.
                if (--binCount == 0)
                {
                    pos.Y = 0.0;
                    pos.X = pos.X + maxWidth;
                    maxWidth = 0.0;

                    // go to the next column
                    if (++binNum < columnBins.Count)
                    {
                        binCount = columnBins[binNum];
                    }
                }
            }

            return desiredSize;
        }

        /// <summary>
        /// Arrange and measure based on column calculation provided by the ColumnSpreader,
        /// drawing the items accordingly.
        /// </summary>
        protected Size ArrangeOverrideBasedOnColumns(Size finalSize)
        {
            base.ArrangeOverride(finalSize);

            // get column distribution
            var columnBins = _columnSpreader.ColumnBins;

            if (columnBins.Count <= 0)
            {
                return finalSize;
            }

            var pos = new Point();
            double maxWidth = 0.0;

            int binNum = 0;
            int binCount = columnBins[binNum];

            var desiredSize = new Size();

            foreach (UIElement child in Children)
            {
                child.Arrange(new Rect(pos, new Point(pos.X + child.DesiredSize.Width, pos.Y + child.DesiredSize.Height)));

                if (child.DesiredSize.Width > maxWidth)
                {
                    maxWidth = child.DesiredSize.Width;
                }

                pos.Y += child.DesiredSize.Height;
                desiredSize.Width = Math.Max(desiredSize.Width, pos.X + child.DesiredSize.Width);
                desiredSize.Height = Math.Max(desiredSize.Height, pos.Y);

                if (--binCount == 0)
                {
                    pos.Y = 0.0;
                    pos.X = pos.X + maxWidth;
                    maxWidth = 0.0;

                    // go to the next column
                    if (++binNum < columnBins.Count)
                    {
                        binCount = columnBins[binNum];
                    }
                }
            }
            // In FixedColumns mode this is set only after arranging, while ColumnCount reads the
            // bin count directly.
            _colCount = columnBins.Count;
            return desiredSize;
        }

        /// <summary>
        /// Should we get the max label with?  We're manging column width if we're the inner 'ColumnPanel' not the outer 'ItemPanel'.
        /// </summary>
        private bool ManageColumnWidth()
        {
            // The panel manages column width only when a template grid with this name is found
            // among its visual children.
            var itemsControl = MiVisualTreeHelper.FindVisualChildByName<Grid>(this, "_legendRowTemplateGrid");

            // No grid means in the 'ItemPanel' not the 'ColumnPanel' - thus we're 'NOT' managing column width.
            return itemsControl != null;
        }

        /// <summary>
        /// Updates the column width after a measurement hapepned
        /// </summary>
        /// <param name="availableSizeWidth"> </param>
        private void SetMaxLabelWidth(double availableSizeWidth)
        {
            if (!ManageColumnWidth())
            {
                return;
            }

            if (!double.IsInfinity(availableSizeWidth) && !double.IsNaN(availableSizeWidth))
            {
                // Each column gets an equal share of the available width. For example, a width of
                // 600 with 3 columns makes ColumnWidth 200. ColumnCount is at least 1 in BestFit
                // mode but can be 0 in FixedColumns mode, which would give infinity.
                ColumnWidth = availableSizeWidth / ColumnCount;
            }
            SetMaxLabelWidth();
        }

        /// <summary>
        /// Updates the column width after its been measured
        /// </summary>
        private void SetMaxLabelWidth()
        {
            if (!ManageColumnWidth())
            {
                return;
            }

            // If the column width is already calculated, nothing needs to be done.
            if (!_columnWidthNeedsUpdate)
            {
                return;
            }
            // The flag is cleared before the early returns below, so a failed computation is not
            // tried again until something marks the width dirty.
            _columnWidthNeedsUpdate = false;

            if (ColumnWidth <= 0)
            {
                return;
            }

            double maxBinCountWidth = 0;
            double maxStyleSwatchWidth = 0;
            double labelMaxWidth = 0;

            if (double.IsPositiveInfinity(ColumnWidth) || double.IsNaN(ColumnWidth))
            {
                // A column width of infinity or NaN means no limit, so it goes straight to the
                // labels as their MaxWidth.
                labelMaxWidth = ColumnWidth;
            }
            else
            {
                var uiElements = Children.Cast<object>().Select(uiElement => uiElement as ContentPresenter);

                // Get the maximum 'BinCount' width and the largest style swatch widths.
                foreach (var contentPresenter in uiElements)
                {
                    // The first child that is not a ContentPresenter stops the whole update, not
                    // just that child.
                    if (contentPresenter == null)
                    {
                        return;
                    }
                    if (!(contentPresenter.DataContext is LegendRowVm))
                    {
                        continue;
                    }

                    var binCount = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_binCount");
                    if (binCount != null)
                    {
                        // Adds extra space when the count is shown
                        double contentWidth = binCount.DesiredSize.Width > 0 ? binCount.DesiredSize.Width + _binCountColExtraSpace : 0;

                        maxBinCountWidth = Math.Max(maxBinCountWidth, contentWidth);
                    }

                    var border = MiVisualTreeHelper.FindVisualChildByName<Border>(contentPresenter, "_BorderStyleSwatch");
                    if (border != null)
                    {
                        maxStyleSwatchWidth = Math.Max(maxStyleSwatchWidth, border.DesiredSize.Width);
                    }
                }

                // Get the remaining spaces
                labelMaxWidth = ColumnWidth - (maxBinCountWidth + maxStyleSwatchWidth);

                // Get max label width to use
                if (labelMaxWidth < 0)
                {
                    // When the bin count and swatch don't fit, the labels keep their current caps.
                    return;
                }
            }

            foreach (var contentPresenter in Children.Cast<object>().Select(uiElement => uiElement as ContentPresenter))
            {
                if (contentPresenter == null)
                {
                    return;
                }
                if (!(contentPresenter.DataContext is LegendRowVm))
                {
                    continue;
                }

                var label = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_labelOne");
                if (label != null)
                {
                    // The cap never goes below a label's MinWidth. Because labelMaxWidth is
                    // carried over, one large MinWidth also raises the cap for every label after
                    // it.
                    labelMaxWidth = Math.Max(labelMaxWidth, label.MinWidth);
                    if (!WpfHelper.PixelsEqual(label.MaxWidth, labelMaxWidth))
                    {
                        label.MaxWidth = labelMaxWidth;
                    }
                }
            }

            // The backing field is written directly so that the setter's change check and dirty
            // flag are skipped.
            _labelMaxWidth = labelMaxWidth;
        }

        /// <summary>
        /// Applies max label width, if specified, the next time an update occurs.
        /// </summary>
        private void ApplyMaxLabelWidth()
        {
            // Zero, negative, NaN and infinity all mean there is no explicit cap to push onto the
            // labels.
            if (double.IsNaN(LabelMaxWidth) || double.IsPositiveInfinity(LabelMaxWidth) || (LabelMaxWidth <= 0))
            {
                return;
            }

            UpdateLabelMaxWidth(LabelMaxWidth);
        }

        private void UpdateLabelMaxWidth(double labelMaxWidth)
        {
            foreach (var contentPresenter in Children.Cast<object>().Select(uiElement => uiElement as ContentPresenter))
            {
                if (contentPresenter == null)
                {
                    return;
                }
                if (!(contentPresenter.DataContext is LegendRowVm))
                {
                    continue;
                }

                var label = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_labelOne");
                if (label != null && Math.Abs(label.MaxWidth - labelMaxWidth) > 0.00001)
                {
                    label.MaxWidth = labelMaxWidth;
                    // Changing a label's cap changes row widths, so the column width must be
                    // worked out again.
                    _columnWidthNeedsUpdate = true;
                }
            }
        }

        private double GetValueCeiling(double x)
        {
            // Rounds up to four decimal places. For example, 123.45671 becomes 123.4568.
            return Math.Ceiling(x * 10000) / 10000;
        }
    }
}
