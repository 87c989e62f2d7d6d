using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Interop;
using System.Linq;
using TeltaTro.MelsaNex.Controllers;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TeltaTro.MelsaNex.Controls
{
   #region Initialization
   /// <summary>
   /// Interaction logic for LegendControl.xaml
   /// </summary>
   public partial class LegendControl : BasicFrameControl ,IDisposable, IFrame
   {
      bool _columnPanelInitted = false;

      /// <summary>
      /// Initializes a new instance of the <see cref="LegendControl"/> class.
      /// </summary>
      /// <param name="legendFlags"><see cref="LegendFlags"/></param>
      public LegendControl(LegendFlags legendFlags)
      {
         LegendFlags = legendFlags;
         Initialize();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="LegendControl"/> class.
      /// </summary>
      /// <param name="legendFlags"><see cref="LegendFlags"/></param>
      /// <param name="title">The title of the legend</param>
      /// <param name="subtitle">The subtitle of the legend</param>
      public LegendControl(LegendFlags legendFlags, string title, string subtitle)
      {
         LegendFlags = legendFlags;
         Title = title;
         Subtitle = subtitle;
         Initialize();
      }

      private void Initialize()
      {
         // Both handlers are removed again in FreeMemory. Any handler added here needs a matching
         // removal there.
         Loaded += LegendControlLoaded;
         LayoutUpdated += LegendControlLayoutUpdated;

         // Initialize our data structures
         LegendRows = new ObservableCollection<LegendRowVm>();
         // Two views share LegendRows. This one is filtered by IsVisible and sorted for display,
         // and it becomes the DataContext that both ItemsControls bind to. The unfiltered view at
         // _legendRowsUnfilteredView is used for index lookups that must also reach hidden rows.
         LegendRowsView = new CollectionViewSource {Source = LegendRows, Culture = Thread.CurrentThread.CurrentUICulture};
         LegendRowsView.Filter += LegendRowsViewFilter;
         DataContext = LegendRowsView.View;

         _columnPanelInitted = false;

         _legendRowsUnfilteredView = new CollectionViewSource { Source = LegendRows, Culture = Thread.CurrentThread.CurrentUICulture };

         // This call must stay last. The named parts (_gridColorBar, _itemsPanel, _titleBlock and
         // so on) exist only after it runs, so setters that touch them, such as DisplayAsColorBar
         // and ColorBarOrientation, cannot run before it.
         InitializeComponent();
      }

      static void LegendRowsViewFilter(object sender, FilterEventArgs e)
      {
         var legend = e.Item as LegendRowVm;
         if (legend == null)
            return;
         e.Accepted = legend.IsVisible;
      }
      #endregion

      #region Public Fields

      /// <summary>
      /// Title for the legend specified as a string
      /// </summary>
      public string Title
      {
         get { return _title; }
         set
         {
            // Empty strings are stored as null because the XAML DataTrigger collapses the title
            // block only when Title is null. Storing "" would leave an empty visible block that
            // still counts in MeasureDesiredSize.
            string newVal = string.IsNullOrEmpty(value) ? null : value;
            if (_title == newVal)
               return;

            _title = newVal;
            NotifyPropertyChanged("Title");
         }
      }

      private bool _displayAsColorBar = false;
      /// <summary>
      /// Determines whether the legend should attempt to display itself as a color bar.
      /// For this to work, the ColorBarOrientation must be properly set, and the ReferenceSample 
      /// must be null. If the parent Map instance cannot be found, the color bar can be specified
      /// via the ColorBarWidth and ColorBarHeight properties.
      /// Note that this property is used only for non-programmatic UI support, and does not affect
      /// legend SWT persistence.
      /// </summary>
      public bool DisplayAsColorBar
      {
         get { return _displayAsColorBar; }
         set
         {
            _displayAsColorBar = value;
            NotifyPropertyChanged("DisplayAsColorBar");

            if (_displayAsColorBar)
            {
               _gridColorBar.Visibility = Visibility.Visible;
               _itemsPanel.Visibility = Visibility.Collapsed;
                var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
                if (columnPanel != null)
                   columnPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
               _gridColorBar.Visibility = Visibility.Collapsed;
               _itemsPanel.Visibility = Visibility.Visible;
                var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
                if (columnPanel != null)
                    columnPanel.Visibility = Visibility.Visible;
            }
         }
      }

      private const double FallbackFontSize = 8.0;
      private string _title;
      private string _subtitle;
      private ISwatchDrawing _referenceSample;
      private int _regionSampleWidth;
      private int _regionSampleHeight;
      private int _lineSampleWidth;
      private double _colorbarWidth;
      private double _colorbarHeight;
      private double _referenceSampleWidth;
      private double _referenceSampleHeight;
      private Order _labelOrder;
      private LegendFlags _legendFlags;
      private double _labelMaxWidth = double.PositiveInfinity;
      private bool _showRecordCount;
      private int _columnsRequested;
      private double _containerHeightRequested;
      private TextAlignment _titleTextAlignment;
      private Orientation _colorBarOrientation = Orientation.Vertical;

      /// <summary>
      /// Subtitle for the legend specified as a string
      /// </summary>
      public string Subtitle
      {
         get { return _subtitle; }
         set
         {
            // Empty becomes null for the same reason as Title, so the subtitle block collapses.
            string newVal = string.IsNullOrEmpty(value) ? null : value;
            if (_subtitle == newVal)
               return;

            _subtitle = newVal;
            NotifyPropertyChanged("Subtitle");
         }
      }

      /// <summary>
      /// Sample symbol style that appears on top of the legend list. This style often demonstrates
      /// the relationship applied to the numeric range.
      /// If the ReferenceSample is non-null:
      /// <para>- no labels are shown for the underlying swatch bitmap giving rise to this sample</para>
      /// <para>- DisplayAsColorBar is false, until you explicitly set it</para>
      /// </summary>
      public ISwatchDrawing ReferenceSample
      {
         get { return _referenceSample; }
         set
         {
            // Reference comparison means only the same instance is skipped. An equal but distinct
            // drawing is frozen and stored again.
            if (ReferenceEquals(_referenceSample, value))
               return;

            // The drawing is frozen before it is stored. It is then immutable, and a caller
            // holding the same instance can no longer change it.
            if (null != value)
               value.Freeze();

            _referenceSample = value;
            NotifyPropertyChanged("ReferenceSample");

            // Setting null keeps the previous ReferenceSampleWidth and Height. The XAML collapses
            // the sample border on null, and MeasureDesiredSize ignores it when _referenceSample
            // is null.
            if (null != _referenceSample)
            {
               ReferenceSampleWidth = _referenceSample.Width;
               ReferenceSampleHeight = _referenceSample.Height;
            }
         }
      }

      public int RegionSampleWidth
      {
         get { return _regionSampleWidth; }
         set
         {
            if (_regionSampleWidth.CompareTo(value) == 0)
               return;
            _regionSampleWidth = value;
            NotifyPropertyChanged("RegionSampleWidth");
         }
      }

      public int RegionSampleHeight
      {
         get { return _regionSampleHeight; }
         set
         {
            if (_regionSampleHeight.CompareTo(value) == 0)
               return;
            _regionSampleHeight = value;
            NotifyPropertyChanged("RegionSampleHeight");
         }
      }

      public int LineSampleWidth
      {
         get { return _lineSampleWidth; }
         set
         {
            if (_lineSampleWidth.CompareTo(value) == 0)
               return;
            _lineSampleWidth = value;
            NotifyPropertyChanged("LineSampleWidth");
         }
      }

      public double ColorBarWidth
      {
         get { return _colorbarWidth; }
         set
         {
            if (_colorbarWidth.CompareTo(value) == 0)
               return;
            _colorbarWidth = value;
            // The swatch width and height swap roles with orientation. When horizontal,
            // ColorBarSwatchHeight returns ColorBarWidth, so only the dependent swatch property is
            // notified.
            NotifyPropertyChanged(IsHorizontal ? "ColorBarSwatchHeight" : "ColorBarSwatchWidth");
         }
      }

      public double ColorBarHeight
      {
         get { return _colorbarHeight; }
         set
         {
            if (_colorbarHeight.CompareTo(value) == 0)
               return;
            _colorbarHeight = value;
            // When horizontal, the bar's height is divided among the swatches across the bar, so
            // ColorBarSwatchWidth changes.
            NotifyPropertyChanged(IsHorizontal ? "ColorBarSwatchWidth" : "ColorBarSwatchHeight");
         }
      }

      public double ColorBarSwatchWidth
      {
         get
         {
            if (IsHorizontal)
            {
               // The bar length is split evenly over all rows, hidden rows included, because
               // LegendRows.Count is used rather than the visible count. For example, a length of
               // 200 with 4 rows gives swatches of 50. With no rows the result is 0, which avoids
               // a division by zero.
               return LegendRows.Count > 0 ? ColorBarHeight/LegendRows.Count : 0;
            }
            return ColorBarWidth;
         }
      }

      public double ColorBarSwatchHeight
      {
         get
         {
            if (IsHorizontal)
            {
               return ColorBarWidth;
            }

            // Vertical case, with the same split and zero-row rule as ColorBarSwatchWidth.
            return LegendRows.Count > 0 ? ColorBarHeight/LegendRows.Count : 0;
         }
      }

      public bool IsHorizontal
      {
         get { return ColorBarOrientation == Orientation.Horizontal; }
      }

      public double ReferenceSampleWidth
      {
         get { return _referenceSampleWidth; }
         set
         {
            if (_referenceSampleWidth.DoublesEqual(value))
               return;
            _referenceSampleWidth = value;
            NotifyPropertyChanged("ReferenceSampleWidth");
         }
      }

      public double ReferenceSampleHeight
      {
         get { return _referenceSampleHeight; }
         set
         {
            if (_referenceSampleHeight.DoublesEqual(value))
               return;
            _referenceSampleHeight = value;
            NotifyPropertyChanged("ReferenceSampleHeight");
         }
      }

      private double _bitmapOpacity = 1.0;
      public double BitmapOpacity
      {
         get { return _bitmapOpacity; }
         set
         {
            if (_bitmapOpacity.DoublesEqual(value))
               return;
            _bitmapOpacity = value;
            NotifyPropertyChanged("BitmapOpacity");
         }
      }

      /// <summary>
      /// Specifies how legend rows are ordered.
      /// When set to <see cref="Order"/>.Custom, it is assumed that the client
      /// directly manipulates display indices in one of two ways:
      /// - calling <see cref="SetRowDisplayIndex(int, int)"/>,
      /// - removing rows - all unmodified display indices for rows after the removed one(s) will shift (decrease) by however many rows were removed
      /// </summary>
      public Order LabelOrder
      {
         get { return _labelOrder; }
         set
         {
            // An order that the current LegendFlags do not permit is ignored without an error or
            // notification, so the previous order stays in effect.
            if (!ValidateLabelOrder(value, SupportsCustomOrder, SupportsDefaultOrder, SupportsLabelSorting))
               return;

            _labelOrder = value; 
            NotifyPropertyChanged("LabelOrder");

            // keep the unsorted view the same but move the sorted view
            LegendSorter.SortLegendRows(LegendRowsView, LabelOrder, HasAllOthers, true); // apply label sorting to the displayed view
            LegendSorter.SortLegendRows(_legendRowsUnfilteredView, LabelOrder, HasAllOthers, false); // apply custom sorting to the unfiltered view

            // The min and max labels read the first and last rows of the sorted view, so they
            // change whenever the sort changes.
            UpdateColorBarMinMaxLabels();
         }
      }
      #endregion

      #region Label Properties
      /// <summary>
      /// Maximum width of the Label property string
      /// Note: This does not set the width of the TextBlock control;
      /// only the widths of the labels (RangeLegendRowVm.LabelOne;
      /// RangeLegendRowVm.RangeFrom and RangeLegendRowVm.RangeTo) are 
      /// affected.
      /// This is important, because the Width, MinWidth, MaxWidth
      /// properties of the TextBlock are restricted by the Stretch value of the control.
      /// </summary>
      public double LabelMaxWidth
      {
         // The getter may overwrite _labelMaxWidth with the ColumnPanel's value once the panel is
         // initialized, so reading this property can change later reads of the field.
         get { return RefreshLabelMaxWidth(); }
         set
         {
            _labelMaxWidth = value;
            SetLabelMaxWidth();
         }
      }

      double RefreshLabelMaxWidth()
      {
         // Before the Loaded handler has found the ColumnPanel, the cached value is returned. It
         // starts at positive infinity.
         if (!_columnPanelInitted)
            return _labelMaxWidth;

         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         return RefreshLabelMaxWidth(columnPanel);
      }

      double RefreshLabelMaxWidth(ColumnPanel columnPanel)
      {
         if (!_columnPanelInitted)
            return _labelMaxWidth;

         // The cache is overwritten only when the panel reports its own value as set. Otherwise
         // the last cached value is kept.
         if (columnPanel != null && columnPanel.LabelMaxWidthIsSet())
         {
            _labelMaxWidth = columnPanel.LabelMaxWidth;
         }

         return _labelMaxWidth;
      }

      public bool LabelMaxWidthIsSet()
      {
         if (!_columnPanelInitted)
            return false;

         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         return columnPanel != null && columnPanel.LabelMaxWidthIsSet();
      }

      void SetLabelMaxWidth()
      {
         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         if (columnPanel == null)
            return;

         // Note: If legend rows are not visible then the ColumnPanel's
         // LabelMaxWidth will not be set properly.
         if (_labelMaxWidth > 0)
         {
            columnPanel.LabelMaxWidth = _labelMaxWidth;
            // The value is read back so the cache holds whatever the panel actually accepted.
            _labelMaxWidth = columnPanel.LabelMaxWidth;
         }
      }

      #endregion

      #region LegendFlags
      /// <summary>
      /// Returns whether an order is allowed by the given capabilities. Value orders are allowed
      /// only when label sorting is not supported, so the two families exclude each other. An Order
      /// value with no case here is accepted.
      /// </summary>
      public static bool ValidateLabelOrder(Order value, bool supportsCustomOrder, bool supportsDefaultOrder, bool supportsLabelSorting)
      {
         bool bValidAssignment = true;

         switch (value)
         {
            case Order.Custom:
               if (!supportsCustomOrder)
                  bValidAssignment = false;
               break;

            case Order.LabelAscending: // fall through
            case Order.LabelDescending:
               if (!supportsLabelSorting)
                  bValidAssignment = false;
               break;
            case Order.ValueAscending: // fall through
            case Order.ValueDescending:
               if (supportsLabelSorting)
                  bValidAssignment = false;
               break;

            case Order.Default:
               if (!supportsDefaultOrder)
                  bValidAssignment = false;
               break;
         }

         return bValidAssignment;
      }

      /// <summary>
      /// - LegendFlags of the legends once created, cannot be changed;
      ///   Once created, some operations are unsupported based upon these flags
      /// </summary>
      public LegendFlags LegendFlags
      {
         get { return _legendFlags; }
         set
         {	
            if (_legendFlags == value)
               return;
            var existingFlags = _legendFlags;
            _legendFlags = value;

            // Notifications are raised for both the old and the new flags, so a capability that
            // was switched off also refreshes its bindings. A flag present in both sets is
            // notified twice.
            FireLegendFlagsEvents(existingFlags);
            FireLegendFlagsEvents(_legendFlags);
         }
      }

      void FireLegendFlagsEvents(LegendFlags legendFlags)
      {
         if (legendFlags.HasFlag(LegendFlags.HasAllOthers))
            NotifyPropertyChanged("HasAllOthers");
         if (legendFlags.HasFlag(LegendFlags.SupportsRecordCount))
            NotifyPropertyChanged("SupportsRecordCount");
         if (legendFlags.HasFlag(LegendFlags.SupportsCustomOrder))
            NotifyPropertyChanged("SupportsCustomOrder");
         if (legendFlags.HasFlag(LegendFlags.SupportsDefaultOrder))
            NotifyPropertyChanged("SupportsDefaultOrder");
         if (legendFlags.HasFlag(LegendFlags.SupportsLabelSorting))
            NotifyPropertyChanged("SupportsLabelSorting");
      }

      public bool SupportsCustomOrder
      {
         get { return LegendFlags.HasFlag(LegendFlags.SupportsCustomOrder); }
      }

      public bool SupportsDefaultOrder
      {
         get { return LegendFlags.HasFlag(LegendFlags.SupportsDefaultOrder); }
      }

      public bool SupportsLabelSorting
      {
         get { return LegendFlags.HasFlag(LegendFlags.SupportsLabelSorting); }
      }

      public bool HasAllOthers
      {
         get { return LegendFlags.HasFlag(LegendFlags.HasAllOthers); }
      }

      public bool SupportsRecordCount
      {
         get { return LegendFlags.HasFlag(LegendFlags.SupportsRecordCount); }
      }

      public bool ShowRecordCount
      {
         get { return _showRecordCount; }
         set
         {
            if (_showRecordCount == value)
               return;
            _showRecordCount = value;
            // let the LegendRowVm's propagate watch this notify property
            NotifyPropertyChanged("ShowRecordCount");
         }
      }
      #endregion

      #region Column Properties
      public int ColumnsRequested
      {
         get { return _columnsRequested; }
         set
         {
            // Negative values are clamped to 0, which means no fixed column count. The early
            // return compares the raw value, not the clamped one.
            var valueToUse = value > 0 ? value : 0;
            if (_columnsRequested == value)
               return;
            // No change notification is raised. The value takes effect only in the Loaded handler
            // and in MeasureItemsPanelDesiredSize.
            _columnsRequested = valueToUse;
         }
      }

      public double ContainerHeightRequested
      {
         get { return _containerHeightRequested; }
         set
         {
            // Negative heights are clamped to 0. Setting 0 only stores the value and leaves the
            // current column arrangement unchanged.
            var valueToUse = (value > 0.0) ? value : 0.0;
            if (_containerHeightRequested.DoublesEqual(valueToUse))
               return;

            _containerHeightRequested = valueToUse;

            if (ContainerHeightRequested > 0)
               AutoArrangeColumns();
         }
      }


      /// <summary>
      /// Returns 0 while the ColumnPanel is not in the visual tree, for example before the template
      /// is applied.
      /// </summary>
      public int ColumnsNumber
      {
         get
         {
            var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
            return columnPanel != null ? columnPanel.ColumnCount : 0;
         }
      }

      public void AutoArrangeColumns()
      {
         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         if (columnPanel == null)
            return;

         // ColumnsRequested is reset first. Otherwise MeasureItemsPanelDesiredSize would reapply
         // the fixed-column arrangement and override the best fit.
         ColumnsRequested = 0;
         // Only visible rows are counted, because hidden rows are filtered out of the view that
         // the panel lays out.
         var rows = LegendRows.Count(row => row.IsVisible);
         columnPanel.SetColumnArrangement(ColumnArrangement.BestFit, 0, rows);

         // update column count
         columnPanel.InvalidateMeasure();
      }

      #endregion

      #region Construction / Event Handling
      /// <summary>
      /// The ColumnPanel exists only after the ItemsControl has generated its panel. Until this
      /// handler finds it, _columnPanelInitted stays false and the label width is only cached.
      /// </summary>
      void LegendControlLoaded(object sender, RoutedEventArgs e)
      {
         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         if (columnPanel == null)
            return;

         _columnPanelInitted = true;
         // Pushes any LabelMaxWidth that was set before the panel existed.
         SetLabelMaxWidth();

         if (ColumnsRequested <= 0)
            return;

         // apply column requested
         {
            // Fixed columns are applied only when a count was requested. Otherwise the panel keeps
            // its own arrangement.
            var rows = LegendRows.Count(row => row.IsVisible);
            columnPanel.SetColumnArrangement(ColumnArrangement.FixedColumns, ColumnsRequested, rows);
            columnPanel.InvalidateMeasure();
         }
      }

      public ItemsControl ItemsPanel
      {
         get { return _itemsPanel; }
      }

      public bool TitleFontEdited { get; protected set; }

      public bool SubtitleFontEdited { get; protected set; }

      public TextAlignment TitleAlignment
      {
         get { return _titleTextAlignment; }
         set
         {
            if (_titleTextAlignment == value)
               return;
            _titleTextAlignment = value;
            NotifyPropertyChanged("TitleAlignment");
         }
      }

      // property is here to support the VALUE trigger in LegendControl.xaml
      public bool HasItems
      {
         get { return LegendRows.Count > 0; }
      }

      /// <summary>
      /// A list of strings describing the ranges by which the source
      /// data were classified. Since the number of ranges is independent
      /// of the number of entries in StyleDefsList, a range label can
      /// describe more than one symbol or one polygon fill style. In addition,
      /// StylesList can describe more than one legend line per range label.
      /// </summary>
      public ObservableCollection<LegendRowVm> LegendRows { get; private set; }

      public CollectionViewSource LegendRowsView { get; private set; }

      /// <summary>
      /// This view is never filtered, so positions in it cover all rows, hidden ones included.
      /// </summary>
      CollectionViewSource _legendRowsUnfilteredView { get; set; }
      #endregion

      #region Legend Row Management


      public void Add(LegendRowVm row)
      {
         LegendRows.Add(row);
      }

      public void RemoveAllRows()
      {
         // Rows are disposed before Clear. Clearing first would lose the references needed to
         // dispose them.
         foreach (LegendRowVm row in LegendRows)
         {
            row.Dispose();
         }
         
         LegendRows.Clear();
      }

      public void RemoveUntaggedRows()
      {
         // ToList takes a snapshot, so removing from LegendRows does not invalidate the
         // enumeration. The second Where performs the removal, and only rows actually removed are
         // disposed.
         foreach (var row in LegendRows.Where(legendRowVm => !legendRowVm.Tag).ToList().Where(legendRowVm => LegendRows.Remove(legendRowVm)))
         {
            row.Dispose();
         }
      }

      /// <summary>
      /// Set row.Tag to false for all rows. This is used to help clean up
      /// after a modify/append.
      /// </summary>
      public void ClearRowTags()
      {
         foreach (var row in LegendRows)
            row.Tag = false;
      }
      #endregion

      #region Text Block Related
      /// <summary>
      /// Throws on an empty family name and returns false when the block is null. A size of zero or
      /// less is replaced with the fallback before the conversion below.
      /// </summary>
      static bool SetTextBlockFont(TextBlock textBlock, string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
      {
         // Cannot allow empty font string, as XAML cannot parse it (WPF 3.0)
         if (string.IsNullOrEmpty(fontFamily))
            throw new ArgumentException("Bad argument to LegendControl.SetTitleFont", "fontFamily");

         if (size <= 0)
            size = WpfHelper.PointsToWpfPixels(FallbackFontSize);

         if (null != textBlock)
         {
            textBlock.FontFamily = new FontFamily(fontFamily);
            textBlock.FontSize = WpfHelper.PointsToWpfPixels(size);
            textBlock.FontStyle = bItalic ? FontStyles.Italic : FontStyles.Normal;
            textBlock.FontWeight = bBold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.Foreground = new SolidColorBrush(fgColor);
            return true;
         }
         return false;
      }

      /// <summary>
      /// Returns textBlock font information
      /// </summary>
      static bool GetTextBlockFont(TextBlock textBlock, out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
      {
         var rc = false;
         fontFamily = null;
         size = 0;
         bItalic = false;
         bBold = false;
         fgColor = default(Color);

         if (null != textBlock)
         {
            rc = GetFontInfo(textBlock.FontFamily, textBlock.FontSize, textBlock.FontStyle, textBlock.FontWeight, textBlock.Foreground, out fontFamily, out size, out bItalic, out bBold, out fgColor);
            // Sizes are stored in WPF pixels, so they are converted back to points for the caller.
            // Set*Font takes points.
            size = WpfHelper.WpfPixelsToPoints(size);
         }
         return rc;
      }

      public static bool GetFontInfo(FontFamily fontFamily, double fontSize, FontStyle fontStyle, FontWeight fontWeight, Brush foreground, out string fontFamilyString, out double size, out bool bItalic, out bool bBold, out Color fgColor)
      {
         fontFamilyString = null;
         size = fontSize;
         bItalic = false;
         bBold = false;
         fgColor = default(Color);


         // A null family leaves all outputs at their defaults and returns false. The size output
         // is then still the raw input size.
         if (null != fontFamily)
         {
            // Never return the whole string; it may contained encoded face & family name info
            var index = fontFamily.Source.IndexOf(',');
            // Only the text before the first comma is returned, because Source can hold a fallback
            // list. For example, "Arial, Segoe UI" gives "Arial".
            fontFamilyString = index != -1 ? fontFamily.Source.Substring(0, index) : string.Copy(fontFamily.Source);
            bItalic = fontStyle == FontStyles.Italic;
            bBold = fontWeight == FontWeights.Bold;
            var fgBrush = foreground as SolidColorBrush;
            // A brush that is not a SolidColorBrush, such as a gradient, is reported as black.
            fgColor = (fgBrush != null) ? fgBrush.Color : Colors.Black;
            return true;
         }
         return false;
      }
      #endregion

      #region Title
      /// <summary>
      /// Sets the font for the legend title.
      /// Returns 'false' if the legend is in an internal invalid state.
      /// </summary>
      public bool SetTitleFont(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
      {
         if (SetTextBlockFont(_titleBlock, fontFamily, size, bItalic, bBold, fgColor))
         {
            TitleFontEdited = true;
            return true;
         }
         return false;
      }

      /// <summary>
      /// Returns legend title font information
      /// </summary>
      public bool GetTitleFont(out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
      {
         return GetTextBlockFont(_titleBlock, out fontFamily, out size, out bItalic, out bBold, out fgColor);
      }
      #endregion

      #region Subtitle
      /// <summary>
      /// Sets the font for the legend subtitle.
      /// Returns 'false' if the legend is in an internal invalid state.
      /// </summary>
      public bool SetSubtitleFont(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
      {
         if (SetTextBlockFont(_subtitleBlock, fontFamily, size, bItalic, bBold, fgColor))
         {
            SubtitleFontEdited = true;
            return true;
         }
         return false;
      }

      /// <summary>
      /// Returns legend subtitle font information
      /// </summary>
      public bool GetSubtitleFont(out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
      {
         return GetTextBlockFont(_subtitleBlock, out fontFamily, out size, out bItalic, out bBold, out fgColor);
      }
      #endregion

      #region Rows


      /// <summary>
      /// Sets the font for the legend row labels.
      /// Returns 'false' if the legend is in an internal invalid state.
      /// </summary>
      public bool SetRowsFont(string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
      {
         // Cannot allow empty font string, as XAML cannot parse it (WPF 3.0)
         if (string.IsNullOrEmpty(fontFamily))
            throw new ArgumentException("Bad argument to LegendControl.SetRowsFont", "fontFamily");

         if (size <= 0)
            size = WpfHelper.PointsToWpfPixels(FallbackFontSize);

         // The && chain stops at the first null block, so the blocks after it are not updated and
         // the result is false.
         var bResult = ApplyFont(_topLabelBlock, fontFamily, size, bItalic, bBold, fgColor)
           && ApplyFont(_bottomLabelBlock, fontFamily, size, bItalic, bBold, fgColor)
           && ApplyFont(_leftLabelBlock, fontFamily, size, bItalic, bBold, fgColor)
           && ApplyFont(_rightLabelBlock, fontFamily, size, bItalic, bBold, fgColor);

         var bFound = false;
         if (null != _itemsPanel)
         {
            _itemsPanel.FontFamily = new FontFamily(fontFamily);
            _itemsPanel.FontSize = WpfHelper.PointsToWpfPixels(size);
            _itemsPanel.FontStyle = bItalic ? FontStyles.Italic : FontStyles.Normal;
            _itemsPanel.FontWeight = bBold ? FontWeights.Bold : FontWeights.Normal;
            _itemsPanel.Foreground = new SolidColorBrush(fgColor);
            bFound = true;
         }

         // Uses the non-short-circuit &, so the result is true only if all four color bar label
         // blocks and the items panel were updated.
         return bResult & bFound;
      }

      private bool ApplyFont(TextBlock textBlock, string fontFamily, double size, bool bItalic, bool bBold, Color fgColor)
      {
         if (null != textBlock)
         {
            textBlock.FontFamily = new FontFamily(fontFamily);
            textBlock.FontSize = WpfHelper.PointsToWpfPixels(size);
            textBlock.FontStyle = bItalic ? FontStyles.Italic : FontStyles.Normal;
            textBlock.FontWeight = bBold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.Foreground = new SolidColorBrush(fgColor);
            return true;
         }
         return false;
      }

      /// <summary>
      /// Returns legend row font information
      /// </summary>
      public bool GetRowsFont(out string fontFamily, out double size, out bool bItalic, out bool bBold, out Color fgColor)
      {
         fontFamily = null;
         size = 0;
         bItalic = false;
         bBold = false;
         fgColor = default(Color);


         var bFound = false;

         // In color bar mode the font is read from the label block of the current orientation: top
         // when vertical, left when horizontal. The items panel font is ignored.
         if (DisplayAsColorBar)
         {
            TextBlock textBlock = _topLabelBlock;
            if (IsHorizontal)
               textBlock = _leftLabelBlock;
            if (textBlock != null)
            {
               var index = textBlock.FontFamily.Source.IndexOf(',');
               fontFamily = (index != -1) ? textBlock.FontFamily.Source.Substring(0, index) : string.Copy(textBlock.FontFamily.Source);
               size = WpfHelper.WpfPixelsToPoints(textBlock.FontSize);
               bItalic = textBlock.FontStyle == FontStyles.Italic;
               bBold = textBlock.FontWeight == FontWeights.Bold;
               var fgBrush = textBlock.Foreground as SolidColorBrush;
               fgColor = (fgBrush != null) ? fgBrush.Color : Colors.Black;
               bFound = true;
            }
         }
         else if (null != _itemsPanel)
         {
            int index = _itemsPanel.FontFamily.Source.IndexOf(',');
            fontFamily = (index != -1) ? _itemsPanel.FontFamily.Source.Substring(0, index) : string.Copy(_itemsPanel.FontFamily.Source);
            size = WpfHelper.WpfPixelsToPoints(_itemsPanel.FontSize);
            bItalic = _itemsPanel.FontStyle == FontStyles.Italic;
            bBold = _itemsPanel.FontWeight == FontWeights.Bold;
            var fgBrush = _itemsPanel.Foreground as SolidColorBrush;
            fgColor = (fgBrush != null) ? fgBrush.Color : Colors.Black;
            bFound = true;
         }
         return bFound;
      }
      #endregion

      #region Static utility methods
      public static double UnitsToInches(double units)
      {
         return (units * WpfHelper.DeviceIndependentPixelValue);
      }
      #endregion

      #region Style Properties

      /// <summary>
      /// Number of styles in a legend
      /// </summary>
      public int NumStyles
      {
         get
         {
            return LegendRows.Count;
         }
      }

      public int VisibleRowCount
      {
         get { return LegendRows.Count(row => row.IsVisible); }
      }


      /// <param name="displayIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      /// <returns>The index'th row at the passed-in ordering</returns>
      LabelRow GetRow(int displayIndex, bool useDefaultOrdering)
      {
         // The bounds check uses the full row count, so an index can refer to a hidden row.
         if ((displayIndex >= 0) && (displayIndex < LegendRows.Count))
         {
            if (useDefaultOrdering)
            {
               // Default ordering is the insertion order of LegendRows.
               return LegendRows[displayIndex];
            }

            // This moves the current item of the unfiltered view as a side effect. Position
            // follows that view's custom sort.
            if (_legendRowsUnfilteredView.View.MoveCurrentToPosition(displayIndex))
            {
               return _legendRowsUnfilteredView.View.CurrentItem as LabelRow;
            }
         }

         return null;
      }

      /// <summary>
      /// Is this style visible?
      /// </summary>
      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)
      /// Note: 0 <= rowIndex < backingCollection.Count()</param>
      public bool IsRowVisible(int rowIndex, bool useDefaultOrdering)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering);
         return (row != null) && row.IsVisible;
      }

      /// <summary>
      /// Used to set/modify the display index of the rowIndex'th underlying row and its DisplayedIndex property.
      /// <para>- after calling this, legend rows will no longer have equal OriginalIndex and DisplayedIndex</para>
      /// <para>-Note: 0 <= rowIndex < backingCollection.Count()</para>
      /// </summary>
      public bool SetRowDisplayIndex(int rowIndex, int newDisplayIndex)
      {
         // the given row index may not correspond to the display row index
         if ((rowIndex >= 0) && (rowIndex < LegendRows.Count))
         {
            // The row is resolved through the custom-sorted view. rowIndex is a position in
            // display order, not in LegendRows.
            var row = GetRow(rowIndex, useDefaultOrdering: false); // bypass displayed rows, to get the current view
            if (row != null)
            {
               // The view is not re-sorted here. RefreshView or setting LabelOrder applies the new
               // index.
               row.DisplayIndex = newDisplayIndex;
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Sets whether this style is visible.
      /// </summary>
      public bool SetRowVisible(int rowIndex, bool bVisible)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering: false); // bypass displayed rows, to get the current view
         if (row != null)
         {
            // The filtered view is not refreshed here. A hidden row stays on screen until
            // RefreshView runs.
            row.IsVisible = bVisible;
            UpdateColorBarMinMaxLabels();
            return true;
         }

         return false;
      }

      public void RefreshView()
      {
         // Both views are refreshed so that filtering and sorting reflect changes to row
         // visibility and display indexes.
         LegendRowsView.View.Refresh();
         _legendRowsUnfilteredView.View.Refresh();

         UpdateColorBarMinMaxLabels();
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public string GetRowText(int rowIndex, bool useDefaultOrdering)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering);
         return row == null ? string.Empty : row.Label;
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public int GetRowDisplayIndex(int rowIndex, bool useDefaultOrdering)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering);
         return (null == row) ? -1 : row.DisplayIndex;
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public int GetRowOriginalIndex(int rowIndex, bool useDefaultOrdering)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering);
         return (null == row) ? -1 : row.OriginalIndex;
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      public bool SetRowText(int rowIndex, string text)
      {
         LabelRow row = GetRow(rowIndex, useDefaultOrdering: false);
         if (null != row)
         {
            row.Label = text;
            // The min and max labels are recomputed only if the edited row is currently first or
            // last in the displayed view. Rows are matched by DisplayIndex.
            if (DisplayAsColorBar)
            {
               // Update the Min-Max Labels
               var collectionView = LegendRowsView.View;

               // Is this the minimum value?
               collectionView.MoveCurrentToFirst();
               var currentValue = collectionView.CurrentItem as LegendRowVm;
               if (currentValue != null && row.DisplayIndex == currentValue.DisplayIndex)
               {
                  UpdateColorBarMinMaxLabels();
               }
               else
               {
                  // Is this the maximum value?
                  collectionView.MoveCurrentToLast();
                  currentValue = collectionView.CurrentItem as LegendRowVm;
                  if (currentValue != null && row.DisplayIndex == currentValue.DisplayIndex)
                  {
                     UpdateColorBarMinMaxLabels();
                  }
               }

            }
            return true;
         }
         return false;
      }

      private void UpdateColorBarMinMaxLabels()
      {
         if (DisplayAsColorBar) // update the min and max labels
         {
            NotifyPropertyChanged("ColorBarMinLabel");
            NotifyPropertyChanged("ColorBarMaxLabel");
         }
      }

      public string ColorBarMinLabel
      {
         get
         {
            if (DisplayAsColorBar)
            {
               var collectionView = LegendRowsView.View;
               // The first row of the filtered, sorted view supplies the minimum label. An empty
               // view gives "".
               if (collectionView.MoveCurrentToFirst())
               {
                  var currentValue = collectionView.CurrentItem as LegendRowVm;
                  if (currentValue != null)
                     return currentValue.Label;
               }
            }
            return "";
         }
      }

      public string ColorBarMaxLabel
      {
         get { if (DisplayAsColorBar)
            {
               var collectionView = LegendRowsView.View;
               // The last row of the filtered, sorted view supplies the maximum label. An empty
               // view gives "".
               if (collectionView.MoveCurrentToLast())
               {
                  var currentValue = collectionView.CurrentItem as LegendRowVm;
                  if (currentValue != null)
                     return currentValue.Label;
               }
            }
            return "";
         }
      }

      public Orientation ColorBarOrientation
      {
         get { return _colorBarOrientation; }
         set
         {
            if (_colorBarOrientation == value)
               return;

            _colorBarOrientation = value;
            // Vertical bars show their labels beside the bar (top and bottom). Horizontal bars
            // show them below it (left and right).
            if (_colorBarOrientation == Orientation.Vertical)
            {
               _gridVerticalLabels.Visibility = Visibility.Visible;
               _gridHorizontalLabels.Visibility = Visibility.Collapsed;
            }
            else
            {
               _gridVerticalLabels.Visibility = Visibility.Collapsed;
               _gridHorizontalLabels.Visibility = Visibility.Visible;
            }

            NotifyPropertyChanged("ColorBarOrientation");
            NotifyPropertyChanged("ColorBarSwatchWidth");
            // Both swatch dimensions swap meaning with orientation, so both are notified.
            NotifyPropertyChanged("ColorBarSwatchHeight");

         }
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public int GetRowStyleType(int rowIndex, bool useDefaultOrdering)
      {
         var custRow = GetRow(rowIndex, useDefaultOrdering) as LegendRowVm;
         return null == custRow ? -1 : custRow.StyleType;
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public long? GetRowUseCount(int rowIndex, bool useDefaultOrdering)
      {
         var custRow = GetRow(rowIndex, useDefaultOrdering) as LegendRowVm;
         // A null count is returned both for a missing row and for a row whose Count is null.
         return null == custRow ? null : custRow.Count;
      }

      /// <param name="rowIndex">0-based index by which legend-internal ordering will be used (row.DisplayIndex),
      /// or by underlying legend-settings ordering (row.OriginalIndex)</param>
      /// <param name="useDefaultOrdering">specifies whether legend-internal ordering should be used</param>
      public UIntPtr GetRowStyleDefsHandle(int rowIndex, bool useDefaultOrdering)
      {
         var custRow = GetRow(rowIndex, useDefaultOrdering) as LegendRowVm;
         if (custRow != null)
         {
            ToolSettingsWrapper toolSettingsWrapper = custRow.GetStyleDefs();
            if (toolSettingsWrapper != null)
               return toolSettingsWrapper.FHandle;
         }
         // UIntPtr.Zero means either no row at that index or no style definitions on it.
         return UIntPtr.Zero;

      }
      #endregion
   
      #region Memory Management
      /// <summary>
      /// Also detaches handlers so the view and the control no longer call back into a disposed
      /// instance.
      /// </summary>
      void FreeMemory()
      {
         var rowCount = LegendRows.Count;
         for (var i = 0; i < rowCount; i++)
         {
            LegendRows[i].Dispose();
         }
         LegendRowsView.Filter -= LegendRowsViewFilter;

         Loaded -= LegendControlLoaded;
         LayoutUpdated -= LegendControlLayoutUpdated;
      }
      #endregion


      #region Sizing
      private bool MeasureColorBarDesiredSize(out Size desiredSize)
      {
         desiredSize = default(Size);

         // A collapsed bar has no meaningful actual size, so the caller reports NaN instead.
         if (_gridColorBar == null || _gridColorBar.Visibility == Visibility.Collapsed)
            return false;

         // Forces a synchronous layout so ActualWidth and ActualHeight reflect current content.
         // This can be expensive and must run on the UI thread.
         UpdateLayout();

         // The color bar actual size is based on
         // its inner contents which are sized
         // programmatically to match how
         // the map displays color bars.
         desiredSize.Width += _gridColorBar.ActualWidth;
         desiredSize.Height += _gridColorBar.ActualHeight;

         desiredSize.Width += _gridColorBar.Margin.Left + _gridColorBar.Margin.Right;
         desiredSize.Height += _gridColorBar.Margin.Top + _gridColorBar.Margin.Bottom;

         return true;
      }

      private bool MeasureItemsPanelDesiredSize(out Size desiredSize)
      {
         desiredSize = default(Size);

         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         if (columnPanel == null)
            return false;

         // The fixed arrangement is reapplied before layout, so a row count changed by visibility
         // edits is taken into account.
         if (ColumnsRequested > 0)
         {
            var rows = LegendRows.Count(row => row.IsVisible);
            columnPanel.SetColumnArrangement(ColumnArrangement.FixedColumns, ColumnsRequested, rows);
         }

         // Left alignment makes the panel size to its content rather than stretch to the frame, so
         // the measured width is the content width.
         _itemsPanel.HorizontalAlignment = HorizontalAlignment.Left;
         UpdateLayout();

         // updates legend column count
         desiredSize = columnPanel.MeasureDesiredSize();
         // Margins are added only to a real size. A NaN result is still returned with success, and
         // MeasureDesiredSize passes it on.
         if (!double.IsNaN(desiredSize.Width) && !double.IsNaN(desiredSize.Height))
         {
            desiredSize.Width += _itemsPanel.Margin.Left + _itemsPanel.Margin.Right;
            desiredSize.Height += _itemsPanel.Margin.Top + _itemsPanel.Margin.Bottom;
         }
         return true;
      }

      /// <summary>
      /// Returns desired size of windowContent, since it is computed by this.Content.DesiredSize property
      /// </summary>
      public Size MeasureDesiredSize()
      {
         Size desiredSize;
         if (DisplayAsColorBar)
         {
            // A NaN size signals that the control could not be measured. The caller must check for
            // it.
            if (!MeasureColorBarDesiredSize(out desiredSize))
            {
               // failed; likely because LegendUiManager's cached LegendControl may have detached from visual tree
               return new Size(double.NaN, double.NaN);
            }
         }
         else
         {
            if (!MeasureItemsPanelDesiredSize(out desiredSize))
            {
               // failed; likely because LegendUiManager's cached LegendControl may have detached from visual tree
               return new Size(double.NaN, double.NaN);
            }
         }

         Size titleSize = new Size();
         // Collapsed blocks (null title or subtitle) contribute nothing.
         if ((null != _titleBlock) && (Visibility.Visible == _titleBlock.Visibility))
         {
            titleSize.Width += _titleBlock.ActualWidth;
            titleSize.Height += _titleBlock.ActualHeight;

            titleSize.Width += _titleBlock.Margin.Left + _titleBlock.Margin.Right;
            titleSize.Height += _titleBlock.Margin.Top + _titleBlock.Margin.Bottom;
         }

         Size subtitleSize = new Size();
         if ((null != _subtitleBlock) && (Visibility.Visible == _subtitleBlock.Visibility))
         {
            subtitleSize.Width += _subtitleBlock.ActualWidth;
            subtitleSize.Height += _subtitleBlock.ActualHeight;

            subtitleSize.Width += _subtitleBlock.Margin.Left + _subtitleBlock.Margin.Right;
            subtitleSize.Height += _subtitleBlock.Margin.Top + _subtitleBlock.Margin.Bottom;
         }

         Size refSampleSize = new Size();
         if (null != _referenceSample)
         {
            refSampleSize.Width += _refSample.ActualWidth + _refSample.Margin.Left + _refSample.Margin.Right;
            refSampleSize.Height += _refSample.ActualHeight + _refSample.Margin.Top + _refSample.Margin.Bottom;
         }

         // The parts are stacked vertically in the StackPanel, so the widest part sets the width
         // and the heights add up. For example, a 100x200 body, a 150x20 title and no subtitle or
         // sample give 150x220.
         var size = new Size
         {
            Width = Math.Max(desiredSize.Width, Math.Max(titleSize.Width, Math.Max(subtitleSize.Width, refSampleSize.Width))),
            Height = desiredSize.Height + titleSize.Height + subtitleSize.Height + refSampleSize.Height
         };

         // When DesignerItem is inside the designer, its Content is a DesignerView.WindowContent which is a Control (NOT Border)
         // When DesignerItem is inside the designer, it is Content is a Border (with thick BorderThickness, so this thickness could impact the size returned here).

         var border = Content as Border;
         // The border thickness is added only when Content is a Border. A Control content adds
         // nothing.
         if (border != null)
         {
            size.Width += border.BorderThickness.Left + border.BorderThickness.Right;
            size.Height += border.BorderThickness.Top + border.BorderThickness.Bottom;
         }


         return size;
      }


      /// <summary>
      /// Calling this has UI thread issues, particularly if 'bRefreshView' is set to true.
      /// 'bRefreshView' should typically be set to false, until the caller figures out how to
      /// schedule/drive the calling this method to happen on the UI thread.
      /// </summary>
      public void UpdateControl(bool bUpdateRowDisplay = false)
      {
         if (bUpdateRowDisplay)
            RefreshView();

         // The host height is resized only for fixed columns or a reference sample. Otherwise the
         // frame keeps its size.
         if (ColumnsRequested > 0 || ReferenceSample != null)
         {
            // desired height may change after display update (ie: # of rows changes) 
            var desiredSize = MeasureDesiredSize();

            // Update the parent designer object to match the desired height. This
            // will trigger DesignerItem to invalidate and strecth its contents.
            var designerItem = MiVisualTreeHelper.FindParent<DesignerItem>(this);
            // This does nothing when the control is not inside a DesignerItem. A NaN height from
            // MeasureDesiredSize is passed through unchanged.
            if (designerItem != null)
               designerItem.SetContainerHeight(desiredSize.Height);
         }
      }
      #endregion

      #region Shared Sizing

      public bool UseSharedSizeColumns { get; set; }

      private void LegendControlLayoutUpdated(object sender, EventArgs e)
      {
         if (!UseSharedSizeColumns)
            return;

         // The maxima are reset on every layout pass. Otherwise widths from removed or shortened
         // rows would keep columns wide.
         _maxRangeFromIntWidth = 0.0;
         _maxRangeFromDecWidth = 0.0;
         _maxToWidth = 0.0;
         _maxRangeToIntWidth = 0.0;
         _maxRangeToDecWidth = 0.0;
         _maxLabelWidth = 0.0;
         _maxBinCountWidth = 0.0;

         var columnPanel = MiVisualTreeHelper.FindChild<ColumnPanel>(this);
         if (columnPanel == null)
            return;

         // The label width cache is refreshed before the measuring pass reads it through
         // LabelMaxWidthIsSet.
         RefreshLabelMaxWidth(columnPanel);

         // find the column sizes needed by this instance
         foreach (var child in columnPanel.Children)
         {
            GetDesiredColumnSizes(child as ContentPresenter);
         }

         // update the column sizes needed by this instance
         foreach (var child in columnPanel.Children)
         {
            SetDesiredColumnSizes(child as ContentPresenter);
         }
      }

      private double _maxRangeFromIntWidth;
      private double _maxRangeFromDecWidth;
      private double _maxToWidth;
      private double _maxRangeToIntWidth;
      private double _maxRangeToDecWidth;
      private double _maxLabelWidth;
      private double _maxBinCountWidth;
      private const int ToColExtraSpace = 12;
      private const int BinCountColExtraSpace = 8;

      /// <summary>
      /// Text widths are measured with the items panel font, not each block's own font. Labels
      /// styled differently from the panel would be mismeasured.
      /// </summary>
      private void GetDesiredColumnSizes(ContentPresenter contentPresenter)
      {
         if (contentPresenter == null)
            return;

         var typeface = new Typeface(_itemsPanel.FontFamily, _itemsPanel.FontStyle, _itemsPanel.FontWeight,
            _itemsPanel.FontStretch);
         var size = _itemsPanel.FontSize;
         var foreground = _itemsPanel.Foreground;
         var flowDirection = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft
            : FlowDirection.LeftToRight;

         // Get size of each range text box
         //
         if (contentPresenter.DataContext is RangeLegendRowVm)
         {
            // get range from
            var rangeFromInteger = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeFromInteger");
            if (rangeFromInteger != null)
            {
               var text = new FormattedText(rangeFromInteger.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               _maxRangeFromIntWidth = Math.Max(_maxRangeFromIntWidth, width);
            }

            var rangeFromDecimal = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeFromDecimal");
            if (rangeFromDecimal != null)
            {
               var text = new FormattedText(rangeFromDecimal.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               _maxRangeFromDecWidth = Math.Max(_maxRangeFromDecWidth, width);
            }

            var to = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_to");
            if (to != null)
            {
               var text = new FormattedText(to.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               // ToColExtraSpace pads the "to" column on both sides of its centered text. For
               // example, text 10 wide gives a column 22 wide.
               width += ToColExtraSpace; // add padding
               _maxToWidth = Math.Max(_maxToWidth, width);
            }

            var rangeToInteger = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeToInteger");
            if (rangeToInteger != null)
            {
               var text = new FormattedText(rangeToInteger.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               _maxRangeToIntWidth = Math.Max(_maxRangeToIntWidth, width);
            }

            var rangeToDecimal = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeToDecimal");
            if (rangeToDecimal != null)
            {
               var text = new FormattedText(rangeToDecimal.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               _maxRangeToDecWidth = Math.Max(_maxRangeToDecWidth, width);
            }

            var binCount = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_binCount");
            if (binCount != null)
            {
               var text = new FormattedText(binCount.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               width += BinCountColExtraSpace;
               _maxBinCountWidth = Math.Max(_maxBinCountWidth, width);
            }
         }

         // Get size of each data text box
         //
         else if (contentPresenter.DataContext is LegendRowVm)
         {
            // get relevant data
            if (LabelMaxWidthIsSet())
            {
               // A client control/window may not know how much column space was
               // already used when LabelMaxWidth is unset.
               _maxLabelWidth = _labelMaxWidth;
            }
            else
            {
               var labelOne = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_labelOne");
               if (labelOne != null)
               {
                  var text = new FormattedText(labelOne.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
                  var width = text.Width;
                  _maxLabelWidth = Math.Max(_maxLabelWidth, width);
               }
            }
            var binCount = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_binCount");
            if (binCount != null)
            {
               var text = new FormattedText(binCount.Text, CultureInfo.CurrentCulture, flowDirection, typeface, size, foreground);
               var width = text.Width;
               width += BinCountColExtraSpace;
               _maxBinCountWidth = Math.Max(_maxBinCountWidth, width);
            }
         }
      }

      private void SetDesiredColumnSizes(ContentPresenter contentPresenter)
      {
         var totalRangeTextColSize = _maxRangeFromIntWidth + _maxRangeFromDecWidth + _maxToWidth + _maxRangeToIntWidth +
                                     _maxRangeToDecWidth;

         // Make the LabelOne column as wide as the
         // combined range columns if needed.
         //
         if (_maxLabelWidth > totalRangeTextColSize)
         {
            // When labels are wider, the surplus goes to the last range column, so range rows line
            // up with label rows. For example, label 120 against a range total of 100 adds 20 to
            // the to-decimal column.
            _maxRangeToDecWidth += _maxLabelWidth - totalRangeTextColSize;
         }
         else
         {
            // After the first call the two totals are equal, so the balancing in later calls adds
            // nothing. Calling this once per child is therefore stable.
            _maxLabelWidth = totalRangeTextColSize;
         }

         // The balancing runs before the null check, so it still happens when the child is not a
         // ContentPresenter.
         if (contentPresenter == null)
            return;

         // Patch up the column text blocks
         if (contentPresenter.DataContext is RangeLegendRowVm)
         {
            var rangeFromInteger = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeFromInteger");
            if (rangeFromInteger != null)
            {
               rangeFromInteger.Width = _maxRangeFromIntWidth;
               // Integer parts are right-aligned and decimal parts left-aligned, so the decimal
               // points line up across rows.
               rangeFromInteger.TextAlignment = TextAlignment.Right;
            }

            var rangeFromDecimal = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeFromDecimal");
            if (rangeFromDecimal != null)
            {
               rangeFromDecimal.Width = _maxRangeFromDecWidth;
               rangeFromDecimal.TextAlignment = TextAlignment.Left;
            }

            var to = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_to");
            if (to != null)
            {
               to.Width = _maxToWidth;
               to.TextAlignment = TextAlignment.Center;
            }

            var rangeToInteger = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeToInteger");
            if (rangeToInteger != null)
            {
               rangeToInteger.Width = _maxRangeToIntWidth;
               rangeToInteger.TextAlignment = TextAlignment.Right;
            }

            var rangeToDecimal = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_rangeToDecimal");
            if (rangeToDecimal != null)
            {
               rangeToDecimal.Width = _maxRangeToDecWidth;
               rangeToDecimal.TextAlignment = TextAlignment.Left;
            }

            var binCount = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_binCount");
            if (binCount != null)
            {
               binCount.Width = _maxBinCountWidth;
               binCount.TextAlignment = TextAlignment.Right;
            }
         }
         else if (contentPresenter.DataContext is LegendRowVm)
         {
            var labelOne = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_labelOne");
            if (labelOne != null)
            {
               labelOne.Width = _maxLabelWidth;
               labelOne.TextAlignment = TextAlignment.Left;
            }

            var binCount = MiVisualTreeHelper.FindVisualChildByName<TextBlock>(contentPresenter, "_binCount");
            if (binCount != null)
            {
               binCount.Width = _maxBinCountWidth;
               binCount.TextAlignment = TextAlignment.Right;
            }
         }
      }

      #endregion

      #region layout

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      private bool _disposed;
      protected virtual void Dispose(bool disposing)
      {
         // Repeated calls do nothing. FreeMemory runs at most once, whether or not disposing is
         // true.
         if (!_disposed)
         {
            FreeMemory();
         }
         _disposed = true;
      }

      #endregion

      #region Designer-related
      public override void NotifyContentRemoved()
      {
         base.NotifyContentRemoved();
         // The controller is notified after the base handling, and only if one was assigned.
         if (LegendDesignerController != null)
            LegendDesignerController.NotifyLegendControlRemoved(this);
      }

      public ILegendDesignerController LegendDesignerController { get; set; }

      public IntPtr LegendDesignerWindow
      {
         get{ 
            // IntPtr.Zero means no controller is attached.
            return (LegendDesignerController == null) ? IntPtr.Zero : LegendDesignerController.GetLegendDesignerWindow();
         }
      }

      public int LegendFrameId
      {
         get { 
            // -1 means no controller is attached.
            return (LegendDesignerController == null) ? -1 : LegendDesignerController.GetLegendFrameId(this);
         }
      }
      #endregion
   }
}
