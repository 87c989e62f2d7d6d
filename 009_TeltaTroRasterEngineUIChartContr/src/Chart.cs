/*
 * Hosts the chart's layers as stacked children of one grid and keeps the view state they draw from
 * as dependency properties. Every change of such a property, of the series collection or of the
 * chart's size ends in a PropertyChanged event carrying a property name, which the panels read to
 * decide what to redraw. FitToData recomputes Scale and Offset before that event when series or
 * size change. The mouse position comes back in through MarkerPoint, so the marker follows the
 * pointer by the same event path.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// A chart of data series and chart items. A data value v is drawn at x = v.X * Zoom.X / Scale.X - Offset.X
    /// and y = ChartPanelHeight - (v.Y * Zoom.Y / Scale.Y - Offset.Y); Scale and Offset are set so that the
    /// data of all series fills the chart at Zoom (1,1). The panels listen to PropertyChanged.
    /// </summary>
    public class Chart : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the name of the changed dependency property, or "DataCollection". It is
        /// raised through RaiseEvent, so nothing happens when no panel has subscribed yet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Series to plot. Adding or removing one refits the chart; a series changing its own
        /// values is not watched from here.
        /// </summary>
        private readonly ObservableCollection<DataSeries> _dataCollection = new ObservableCollection<DataSeries>();
        /// <summary>
        /// Items drawn over the data. No handler is attached, so changes to it neither refit the
        /// chart nor raise PropertyChanged from here.
        /// </summary>
        private readonly ObservableCollection<ChartItem> _chartItemCollection = new ObservableCollection<ChartItem>();

        /// <summary>
        /// Each property is created through Register, so its default is the third argument and any
        /// change to it is announced through PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty AllowSelectionProperty = Register("AllowSelection", typeof(bool), true);
        public static readonly DependencyProperty ChartTypeProperty = Register("ChartType", typeof(ChartType), ChartType.ScatterChart);
        public static readonly DependencyProperty MarkerBackgroundProperty = Register("MarkerBackground", typeof(Brush), Brushes.White);
        public static readonly DependencyProperty MarkerForegroundProperty = Register("MarkerForeground", typeof(Brush), Brushes.Black);
        public static readonly DependencyProperty MarkerLineBrushProperty = Register("MarkerLineBrush", typeof(Brush), Brushes.Gray);
        /// <summary>
        /// Stays null until the mouse first moves over the chart.
        /// </summary>
        public static readonly DependencyProperty MarkerPointProperty = Register("MarkerPoint", typeof(Point?), null);
        public static readonly DependencyProperty MarkerStyleProperty = Register("MarkerStyle", typeof(MarkerStyle), MarkerStyle.PopupMarker);
        public static readonly DependencyProperty OffsetProperty = Register("Offset", typeof(Point), new Point(0, 0));
        public static readonly DependencyProperty OuterFrameBrushProperty = Register("OuterFrameBrush", typeof(Brush), Brushes.Black);
        /// <summary>
        /// With the default Scale (1,1), Offset (0,0) and Zoom (1,1), a value (3,4) draws at x 3
        /// and y ChartPanelHeight - 4, until FitToData replaces Scale and Offset.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = Register("Scale", typeof(Point), new Point(1, 1));
        public static readonly DependencyProperty ShowOuterFrameProperty = Register("ShowOuterFrame", typeof(ChartOuterFrame), ChartOuterFrame.Left | ChartOuterFrame.Bottom);
        public static readonly DependencyProperty UseBlurredBackgroundForTextProperty = Register("UseBlurredBackgroundForText", typeof(bool), false);
        public static readonly DependencyProperty XAxisLabelProperty = Register("XAxisLabel", typeof(string), "X");
        public static readonly DependencyProperty YAxisLabelProperty = Register("YAxisLabel", typeof(string), "Y");
        /// <summary>
        /// Zoom multiplies pixels per data unit. FitToData uses the zoom current at fitting time,
        /// so the lowest values still land on the left and bottom edges.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = Register("Zoom", typeof(Point), new Point(1, 1));

        public Chart()
        {
            // Clipping keeps panned lines and symbols from painting outside the chart. Children
            // are added bottom to top, so each later layer paints over the earlier ones.
            ClipToBounds = true;
            Background = Brushes.Transparent;
            Children.Add(new GridLinesPanel());
            Children.Add(new DataPanel());
            Children.Add(new ChartItemsPanel());
            Children.Add(new FramePanel());
            Children.Add(new MarkerPanel());
            // Takes the mouse over the whole chart, so a click reaches the data panel once, through MouseLeftButtonDown.
            Children.Add(new Border { Background = Brushes.Transparent });

            // Refit when series are added or removed, and on resize, because Scale divides the
            // data range by the actual size.
            _dataCollection.CollectionChanged += DataCollectionChanged;
            SizeChanged += (s, e) => FitToData();
        }

        private static DependencyProperty Register(string name, System.Type type, object defaultValue)
        {
            // The callback runs on every change of the property on any Chart. It casts d back to
            // the owning chart and forwards the property's name.
            return DependencyProperty.Register(name, type, typeof(Chart),
                new PropertyMetadata(defaultValue, (d, e) => ((Chart)d).PropertyChanged.RaiseEvent(d, e.Property.Name)));
        }

        public ObservableCollection<DataSeries> DataCollection
        {
            get { return _dataCollection; }
        }

        public ObservableCollection<ChartItem> ChartItemCollection
        {
            get { return _chartItemCollection; }
        }

        /// <summary>
        /// The selected series, or null
        /// </summary>
        public DataSeries SelectedDataSeries
        {
            // If several series are flagged as selected, the first in collection order wins.
            get { return _dataCollection.FirstOrDefault(s => s.IsSelected); }
        }

        public double ChartPanelWidth
        {
            get { return ActualWidth; }
        }

        public double ChartPanelHeight
        {
            get { return ActualHeight; }
        }

        /// <summary>
        /// Whether drawings are cached as bitmaps: only where rendering is done by the graphics hardware
        /// </summary>
        public bool UseBitmapCache()
        {
            // The rendering tier is held in the upper 16 bits of RenderCapability.Tier.
            return (RenderCapability.Tier >> 16) == 2;
        }

        public bool AllowSelection
        {
            get { return (bool)GetValue(AllowSelectionProperty); }
            set { SetValue(AllowSelectionProperty, value); }
        }

        public ChartType ChartType
        {
            get { return (ChartType)GetValue(ChartTypeProperty); }
            set { SetValue(ChartTypeProperty, value); }
        }

        public Brush MarkerBackground
        {
            get { return (Brush)GetValue(MarkerBackgroundProperty); }
            set { SetValue(MarkerBackgroundProperty, value); }
        }

        public Brush MarkerForeground
        {
            get { return (Brush)GetValue(MarkerForegroundProperty); }
            set { SetValue(MarkerForegroundProperty, value); }
        }

        public Brush MarkerLineBrush
        {
            get { return (Brush)GetValue(MarkerLineBrushProperty); }
            set { SetValue(MarkerLineBrushProperty, value); }
        }

        /// <summary>
        /// The mouse position over the chart, in pixels
        /// </summary>
        public Point? MarkerPoint
        {
            get { return (Point?)GetValue(MarkerPointProperty); }
            set { SetValue(MarkerPointProperty, value); }
        }

        public MarkerStyle MarkerStyle
        {
            get { return (MarkerStyle)GetValue(MarkerStyleProperty); }
            set { SetValue(MarkerStyleProperty, value); }
        }

        /// <summary>
        /// The pan, in pixels
        /// </summary>
        public Point Offset
        {
            get { return (Point)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public Brush OuterFrameBrush
        {
            get { return (Brush)GetValue(OuterFrameBrushProperty); }
            set { SetValue(OuterFrameBrushProperty, value); }
        }

        /// <summary>
        /// Data units per pixel at Zoom (1,1)
        /// </summary>
        public Point Scale
        {
            get { return (Point)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public ChartOuterFrame ShowOuterFrame
        {
            get { return (ChartOuterFrame)GetValue(ShowOuterFrameProperty); }
            set { SetValue(ShowOuterFrameProperty, value); }
        }

        public bool UseBlurredBackgroundForText
        {
            get { return (bool)GetValue(UseBlurredBackgroundForTextProperty); }
            set { SetValue(UseBlurredBackgroundForTextProperty, value); }
        }

        public string XAxisLabel
        {
            get { return (string)GetValue(XAxisLabelProperty); }
            set { SetValue(XAxisLabelProperty, value); }
        }

        public string YAxisLabel
        {
            get { return (string)GetValue(YAxisLabelProperty); }
            set { SetValue(YAxisLabelProperty, value); }
        }

        public Point Zoom
        {
            get { return (Point)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Each move sets a new position and raises PropertyChanged for MarkerPoint.
            // GridLinesPanel ignores that name, so grid lines are not redrawn on every move.
            MarkerPoint = e.GetPosition(this);
        }

        private void DataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fit first, so listeners that react to DataCollection already see the new Scale and
            // Offset.
            FitToData();
            PropertyChanged.RaiseEvent(this, "DataCollection");
        }

        /// <summary>
        /// Sets Scale and Offset so that the extents of all series fill the chart.
        /// </summary>
        private void FitToData()
        {
            // NullDataSeries, and series whose minimum is NaN, add nothing to the extents.
            var series = _dataCollection.Where(s => !(s is NullDataSeries) && !double.IsNaN(s.MinX) && !double.IsNaN(s.MinY)).ToList();
            // With nothing to fit, or before layout gives the chart a size, Scale and Offset keep
            // their previous values, and the next SizeChanged retries.
            if (series.Count == 0 || ActualWidth <= 0 || ActualHeight <= 0)
                return;

            double minX = series.Min(s => s.MinX), maxX = series.Max(s => s.MaxX);
            double minY = series.Min(s => s.MinY), maxY = series.Max(s => s.MaxY);
            // A zero range (a single distinct value) counts as one unit, so the scale stays
            // finite. Example: X from 10 to 110 over 200 pixels gives Scale.X 100 / 200 = 0.5.
            var scale = new Point((maxX > minX ? maxX - minX : 1) / ActualWidth, (maxY > minY ? maxY - minY : 1) / ActualHeight);
            Scale = scale;
            // Offset puts the minimum at pixel 0. With Zoom.X 1, Offset.X is 10 / 0.5 = 20, so 10
            // maps to 0 and 110 maps to 220 - 20 = 200, the right edge. Setting Scale and Offset
            // separately raises two PropertyChanged events.
            Offset = new Point(minX * Zoom.X / scale.X, minY * Zoom.Y / scale.Y);
        }
    }
}
