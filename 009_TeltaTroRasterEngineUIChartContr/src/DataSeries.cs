using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// Represents a collection of points forming a single line, area or scatter plot on a chart.
    /// </summary>
    public class DataSeries : DependencyObject, INotifyPropertyChanged
    {
        #region Data and Private Members
        /// <summary>
        /// Set by MakeTidy; TransformDataPoints and OffsetVisual read it, so both depend on
        /// MakeTidy having run first.
        /// </summary>
        private Chart _chart;

        private PointCollection _dataPoints = new PointCollection();
        private DrawingVisual _visual = new DrawingVisual();
        /// <summary>
        /// A chart-space copy of DataPoints. TransformDataPoints rebuilds it and RenderVisual draws
        /// from it.
        /// </summary>
        private PointCollection _points = new PointCollection();

        private Pen _strokePen;
        private Pen _symbolStrokePen;
        
        /// <summary>
        /// The extents stay NaN until a non-empty DataPoints is coerced. An empty collection leaves
        /// whatever values were there before.
        /// </summary>
        private double _minX = double.NaN;
        private double _maxX = double.NaN;
        private double _minY = double.NaN;
        private double _maxY = double.NaN;

        /// <summary>
        /// A NullSymbol stands in until Symbol changes, so _symbol is never null when its Size or
        /// Fill is read.
        /// </summary>
        private Symbol _symbol = new NullSymbol();
        /// <summary>
        /// Rebuilt from scratch on every DataPoints change, so it never holds points from an
        /// earlier collection.
        /// </summary>
        private KdTree _kdTree = new KdTree();

        /// <summary>
        /// Event that allows the series to be bound to other UI elements.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (o, e) => { };
        #endregion

        #region Constructor
        /// <summary>
        /// Construct a new generic data series.
        /// </summary>
        public DataSeries()
            : base()
        {
            IsDirty = true;
            // Gives each instance its own empty collection instead of the single instance held in
            // the property metadata, which every series would otherwise share.
            ReadOnlyPointCollection coll = new ReadOnlyPointCollection();
            SetValue(DataSeries.DataPointsProperty, coll);
            // Built from the default Stroke and StrokeThickness. Pens here are frozen, so every
            // change replaces the pen rather than editing it.
            _strokePen = new Pen(Stroke, StrokeThickness);
            _strokePen.Freeze();
        }
        #endregion

        #region CallBacks
        #region SeriesLabel
        /// <summary>
        /// Provides Data Binding for the Series Label property.
        /// </summary>
        public static readonly DependencyProperty SeriesLabelProperty =
            DependencyProperty.Register("SeriesLabel", typeof(string), typeof(DataSeries),
            new PropertyMetadata("Series", OnSeriesLabelChanged));

        /// <summary>
        /// Callback for when the series label property changes.
        /// </summary>
        private static void OnSeriesLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).SeriesLabelChanged(e.NewValue as string);
            }
        }

        /// <summary>
        /// Called when a series label has changed.
        /// </summary>
        /// <param name="newLabel">The new value of the series label.</param>
        private void SeriesLabelChanged(string newLabel)
        {

        }

        /// <summary>
        /// Gets or Sets the displayed label name of the data series.
        /// </summary>
        public string SeriesLabel
        {
            get { return GetValue(DataSeries.SeriesLabelProperty) as string; }
            set
            {
                SetValue(DataSeries.SeriesLabelProperty, value); PropertyChanged.RaiseEvent(this, "SeriesLabel");
            }
        }
        #endregion

        #region Stroke
        /// <summary>
        /// Provides Data Binding for the Stroke property.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(DataSeries),
                new FrameworkPropertyMetadata(Brushes.Black, OnStrokeBrushChanged));

        /// <summary>
        /// Callback for when the Stroke property changes.
        /// </summary>
        private static void OnStrokeBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).StrokeBrushChanged(e.NewValue as Brush);
            }
        }

        /// <summary>
        /// Called when the Stroke property has changed.
        /// </summary>
        /// <param name="brush">The new Stroke.</param>
        private void StrokeBrushChanged(Brush brush)
        {
            // A null brush keeps the previous pen.
            if (brush != null)
            {
                // Freezing changes the caller's brush too, which cannot be modified afterwards. A
                // brush that cannot be frozen throws here.
                brush.Freeze();
                // Doubles the width while selected, matching IsSelectedChanged. For example,
                // thickness 3 gives a pen 6 wide.
                double thickness = (this.IsSelected ? this.StrokeThickness * 2 : this.StrokeThickness);
                _strokePen = new Pen(brush, thickness);
            }
            _strokePen.Freeze();
            IsDirty = true;
        }

        /// <summary>
        /// Gets or Sets the Stroke to be used whilst drawing the line feature.
        /// </summary>
        public Brush  Stroke
        {
            get
            {
                return GetValue(DataSeries.StrokeProperty) as Brush;
            }
            set
            {
                SetValue(DataSeries.StrokeProperty, value);
                // Bindings call SetValue directly and skip this setter, so for bound values the
                // change callback is what marks the series dirty.
                IsDirty = true;
            }
        }
        #endregion

        #region Symbol, Fill, and Stroke
        #region Symbol
        /// <summary>
        /// Provides Data Bindings for the Symbol property.
        /// </summary>
        public static readonly DependencyProperty SymbolProperty =
            DependencyProperty.Register("Symbol", typeof(SymbolType), typeof(DataSeries),
            new PropertyMetadata(SymbolType.None, OnSymbolChanged));

        /// <summary>
        /// Callback for when the Symbol property changes.
        /// </summary>
        private static void OnSymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).SymbolChanged((SymbolType)e.OldValue, (SymbolType)e.NewValue);
            }
        }

        /// <summary>
        /// Called when the Symbol changes.
        /// </summary>
        /// <param name="oldSymbol">The old symbol type.</param>
        /// <param name="newSymbol">The new symbol type.</param>
        private void SymbolChanged(SymbolType oldSymbol, SymbolType newSymbol)
        {
            IsDirty = true;
            // Every change creates a new symbol object, so fill, stroke, outline width and size
            // are copied onto it from the current properties.
            _symbol = Symbols.FromSymbolType(newSymbol);
            _symbol.Fill = this.SymbolFill;
            _symbol.Stroke = this.SymbolStroke;
            _symbol.StrokeThickness = 1;
            _symbolStrokePen = new Pen(_symbol.Stroke, _symbol.StrokeThickness);
            _symbolStrokePen.Freeze();
            // Size is reset to 3 on every symbol change.
            _symbol.Size = 3;
        }

        /// <summary>
        /// Gets or Sets the Symbol type to render the points as.
        /// </summary>
        public SymbolType Symbol
        {
            get
            {
                return (SymbolType)GetValue(DataSeries.SymbolProperty);
            }
            set
            {
                SetValue(DataSeries.SymbolProperty, value);
                IsDirty = true; PropertyChanged.RaiseEvent(this, "Symbol");
            }
        }
        #endregion

        #region SymbolFill
        /// <summary>
        /// Provides data bindings for SymbolFill property.
        /// </summary>
        public static readonly DependencyProperty SymbolFillProperty =
            DependencyProperty.Register("SymbolFill", typeof(Brush), typeof(DataSeries),
                new FrameworkPropertyMetadata(Brushes.Transparent, OnSymbolFillBrushChanged));

        /// <summary>
        /// Callback for when the SymbolFill Property changes.
        /// </summary>
        private static void OnSymbolFillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).SymbolFillBrushChanged(e.NewValue as Brush);
            }
        }

        /// <summary>
        /// Called when the SymbolFill brush changes.
        /// </summary>
        /// <param name="brush">The new Fill brush.</param>
        private void SymbolFillBrushChanged(Brush brush)
        {
            // Only the current symbol is updated. A later Symbol change copies SymbolFill again.
            _symbol.Fill = brush;
            IsDirty = true;
        }

        /// <summary>
        /// Gets or Sets the SymbolFill Brush.
        /// </summary>
        public virtual Brush SymbolFill
        {
            get
            {
                return GetValue(DataSeries.SymbolFillProperty) as Brush;
            }
            set
            {
                // value must be non-null and freezable. It is frozen in place before being stored.
                value.Freeze();
                SetValue(DataSeries.SymbolFillProperty, value);
                IsDirty = true;
            }
        }
        #endregion

        #region SymbolStroke
        /// <summary>
        /// Provides data bindings for SymbolStroke property.
        /// </summary>
        public static readonly DependencyProperty SymbolStrokeProperty =
            DependencyProperty.Register("SymbolStroke", typeof(Brush), typeof(DataSeries),
            new FrameworkPropertyMetadata(Brushes.Black, OnSymbolStrokeBrushChanged));

        /// <summary>
        /// Callback for when the SymbolStroke Property changes.
        /// </summary>
        private static void OnSymbolStrokeBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).SymbolStrokeBrushChanged(e.NewValue as Brush);
            }
        }

        /// <summary>
        /// Called when the SymbolStroke brush changes.
        /// </summary>
        /// <param name="brush">The new SymbolStroke brush.</param>
        private void SymbolStrokeBrushChanged(Brush brush)
        {
            _symbol.Stroke = brush;
            _symbolStrokePen = new Pen(_symbol.Stroke, _symbol.StrokeThickness);
            IsDirty = true;
        }

        /// <summary>
        /// Gets or Sets the SymbolStroke Brush.
        /// </summary>
        public Brush SymbolStroke
        {
            get
            {
                return (Brush)GetValue(DataSeries.SymbolStrokeProperty);
            }
            set
            {
                // Same rule as SymbolFill: value must be non-null and freezable.
                value.Freeze();
                SetValue(DataSeries.SymbolStrokeProperty, value);
                IsDirty = true;
            }
        }
        #endregion
        #endregion

        #region Fill
        /// <summary>
        /// Provides data bindings for Fill property.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(DataSeries),
                new FrameworkPropertyMetadata(Brushes.Transparent, OnFillBrushChanged));

        /// <summary>
        /// Callback for when the Fill property changes.
        /// </summary>
        private static void OnFillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Gets or Sets the Fill Brush.
        /// </summary>
        public virtual Brush Fill
        {
            get
            {
                return GetValue(DataSeries.FillProperty) as Brush;
            }
            set
            {
                // Same rule as SymbolFill: value must be non-null and freezable.
                value.Freeze();
                SetValue(DataSeries.FillProperty, value);
                IsDirty = true;
            }
        }
        #endregion

        #region Stroke Thickness
        /// <summary>
        /// Provides Data Bindings for the StrokeThickness property.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(DataSeries),
                new FrameworkPropertyMetadata(1.0, OnStrokeThicknessChanged, CoerceStrokeThicknessChanged));

        /// <summary>
        /// Keeps the StrokeThickness property between 1 and 10.
        /// </summary>
        private static object CoerceStrokeThicknessChanged(DependencyObject d, object baseValue)
        {
            if (baseValue is double)
            {
                // Values at or below 0 become 1 and values above 10 become 10. For example, -3
                // gives 1, 0.5 stays 0.5, and 12 gives 10.
                if ((double)baseValue <= 0) { return 1.0; }
                if ((double)baseValue > 10) { return 10.0; }
            }

            return baseValue;
        }


        /// <summary>
        /// Callback for when the StrokeThickness property changes.
        /// </summary>
        private static void OnStrokeThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).StrokeThicknessChanged((double)e.NewValue);
            }
        }

        /// <summary>
        /// Called when the StrokeThickness property changes.
        /// </summary>
        /// <param name="thickness">The new thickness.</param>
        private void StrokeThicknessChanged(double thickness)
        {
            _strokePen = new Pen(Stroke, thickness);
            _strokePen.Freeze();
        }

        /// <summary>
        /// Gets or Sets the StrokeThickness used when drawing.
        /// </summary>
        public double StrokeThickness
        {
            get
            {
                return (double)GetValue(DataSeries.StrokeThicknessProperty);
            }
            set
            {
                SetValue(DataSeries.StrokeThicknessProperty, value);
                IsDirty = true;
            }
        }
        #endregion

        #region StrokePattern
        /// <summary>
        /// Provides Data Bindings for the StrokePattern property.
        /// </summary>
        public static readonly DependencyProperty StrokePatternProperty =
            DependencyProperty.Register("StrokePattern", typeof(LinePattern), typeof(DataSeries),
                new PropertyMetadata(LinePattern.Solid, OnStrokePatternChanged));

        /// <summary>
        /// Callback for when the StrokePattern property changes.
        /// </summary>
        private static void OnStrokePatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).StrokePatternChanged((LinePattern)e.OldValue, (LinePattern)e.NewValue);
            }
        }

        /// <summary>
        /// Called when the StrokePatern has changed.
        /// </summary>
        /// <param name="oldChartType">The old stroke pattern.</param>
        /// <param name="newChartType">The new stroke pattern.</param>
        private void StrokePatternChanged(LinePattern oldChartType, LinePattern newChartType)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Gets or Sets the Stroke Pattern used when drawing the chart.
        /// </summary>
        public LinePattern StrokePattern
        {
            get
            {
                return (LinePattern)GetValue(DataSeries.StrokePatternProperty);
            }
            set
            {
                SetValue(DataSeries.StrokePatternProperty, value); IsDirty = true; PropertyChanged.RaiseEvent(this, "StrokePattern");
            }
        }
        #endregion

        #region IsSelected
        /// <summary>
        /// Provides Data Bindings for the IsSelected property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DataSeries),
                new PropertyMetadata(false, OnIsSelectedChanged));
        
        /// <summary>
        /// Callback for when the IsSelected property changes.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).IsSelectedChanged((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Called when the IsSelected property has been changed.
        /// </summary>
        /// <param name="isSelected">The new value of IsSelected.</param>
        private void IsSelectedChanged(bool isSelected)
        {
            IsDirty = true;

            // Coercion caps StrokeThickness at 10, so a selected series' pen is at most 20 wide.
            double thickness = (isSelected ? this.StrokeThickness * 2 : this.StrokeThickness);
            _strokePen = new Pen(Stroke, thickness);
            _strokePen.Freeze();

            // Symbol outlines are 2 wide while selected and 1 otherwise.
            _symbolStrokePen = new Pen(SymbolStroke, isSelected ? 2 : 1);
            _symbolStrokePen.Freeze();
            _symbol.Size = 3;
        }

        /// <summary>
        /// Gets or Sets whether the Featre is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(DataSeries.IsSelectedProperty, value);
                IsDirty = true;
                PropertyChanged.RaiseEvent(this, "IsSelected");
            }
        }
        #endregion

        #region IsPresorted
        /// <summary>
        /// Provides Data Bindings for the IsPresorted property.
        /// </summary>
        public static readonly DependencyProperty IsPresortedProperty =
            DependencyProperty.Register("IsPresorted", typeof(bool), typeof(DataSeries),
                new PropertyMetadata(true, OnIsPresortedChanged));

        /// <summary>
        /// Callback for when the IsPresorted property changes.
        /// </summary>
        private static void OnIsPresortedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).IsPresortedChanged((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Called when IsPresored property changes.
        /// </summary>
        /// <param name="isPresorted">The new value of IsPreSorted.</param>
        private void IsPresortedChanged(bool isPresorted)
        {

        }

        /// <summary>
        /// Gets or Sets whether the features being passed to the series are ordered.
        /// </summary>
        public bool IsPresorted
        {
            get { return (bool)GetValue(DataSeries.IsPresortedProperty); }
            set
            {
                // Sorting happens only when DataPoints is coerced, and IsPresortedChanged does
                // nothing. This must therefore be set before DataPoints to take effect.
                SetValue(DataSeries.IsPresortedProperty, value);
                IsDirty = true;
                PropertyChanged.RaiseEvent(this, "IsPresorted");
            }
        }
        #endregion

        #region DataPoints
        /// <summary>
        /// Provides Data Binding for the DataPoints property.
        /// </summary>
        public static readonly DependencyProperty DataPointsProperty =
            DependencyProperty.Register("DataPoints", typeof(ReadOnlyPointCollection), typeof(DataSeries),
                new PropertyMetadata(new ReadOnlyPointCollection(), OnDataPointsChanged, OnCoerceDataPoints));

        /// <summary>
        /// Sorts the new DataPoints by X when they are not presorted and updates the series extents.
        /// </summary>
        private static object OnCoerceDataPoints(DependencyObject d, object baseValue)
        {
            if (baseValue is ReadOnlyPointCollection)
            {
                // Empty input is returned unsorted and leaves MinX, MaxX, MinY and MaxY at their
                // previous values.
                if ((baseValue as ReadOnlyPointCollection).Count <= 0) { return baseValue; }

                if (d is DataSeries)
                {
                    DataSeries serie = d as DataSeries;

                    ReadOnlyPointCollection sortedCollection = ((ReadOnlyPointCollection)baseValue);
                    // With IsPresorted true (the default), the caller must supply points in
                    // ascending X. MinX, MaxX and NearestPoint rely on that order.
                    if (!serie.IsPresorted)
                    {
                        // OrderBy is a stable sort, so points with equal X keep their input order.
                        // The caller's collection is left untouched.
                        sortedCollection = new ReadOnlyPointCollection((baseValue as ReadOnlyPointCollection).OrderBy(p => p.X).ToList());
                    }

                    // After sorting, the first and last points hold the X extents. For example,
                    // (3,5),(1,-2),(2,7) sorts to X 1, 2, 3 and gives MinX 1, MaxX 3, MinY -2,
                    // MaxY 7. The extents are set here, before OnDataPointsChanged runs, so
                    // DataPointsChanged sees the new values.
                    serie.MinX = sortedCollection[0].X;
                    serie.MaxX = sortedCollection[sortedCollection.Count - 1].X;

                    double minY = double.PositiveInfinity;
                    double maxY = double.NegativeInfinity;

                    foreach (Point p in sortedCollection)
                    {
                        if (p.Y < minY) { minY = p.Y; }
                        if (p.Y > maxY) { maxY = p.Y; }
                    }

                    serie.MinY = minY;
                    serie.MaxY = maxY;

                    return sortedCollection;
                }

            }

            return baseValue;
        }

        /// <summary>
        /// Callback for then the DataPoints property changes.
        /// </summary>
        private static void OnDataPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).DataPointsChanged(e.NewValue as ReadOnlyPointCollection);
            }
        }

        /// <summary>
        /// Called when the DataPoints property changes.
        /// </summary>
        /// <param name="points">The new value of DataPoints.</param>
        private void DataPointsChanged(ReadOnlyPointCollection points)
        {
            IsDirty = true;

            _kdTree = new KdTree();
            // Pads the extents by 1 on every side. For example, X 0..10 and Y -2..7 give (-1, -3,
            // 11, 8).
            _kdTree.BoundingRect = new AxisAlignedRect(MinX - 1, MinY - 1, MaxX + 1, MaxY + 1);

            foreach (PointWithData p2d in points)
            {
                _kdTree.Insert(new Point2D(p2d));
            }
        }

        /// <summary>
        /// Gets or Sets the Data Points used by the DataSeries.
        /// </summary>
        public ReadOnlyPointCollection DataPoints
        {
            get
            {
                return (ReadOnlyPointCollection)GetValue(DataSeries.DataPointsProperty);
            }
            set
            {
                SetValue(DataSeries.DataPointsProperty, value);
                IsDirty = true;
            }
        }
        #endregion

        #region SelectedPoint
        /// <summary>
        /// Provides Data Bindings for the SelectedPoint property.
        /// </summary>
        public static readonly DependencyProperty SelectedPointProperty =
            DependencyProperty.Register("SelectedPoint", typeof(PointWithData), typeof(DataSeries),
                new PropertyMetadata(null, OnSelectedPointChanged));

        /// <summary>
        /// Callback for when the SelectedPoint property changes.
        /// </summary>
        private static void OnSelectedPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSeries)
            {
                (d as DataSeries).SelectedPointChanged(e.NewValue as PointWithData);
            }
        }

        /// <summary>
        /// Called when the SelectedPoint property has changed.
        /// </summary>
        /// <param name="selectedPoint">The new selectedPoint.</param>
        private void SelectedPointChanged(PointWithData selectedPoint)
        {
            IsDirty = true;
            // Listeners must match the name "SelectedPointChanged", which differs from the
            // property name SelectedPoint.
            PropertyChanged.RaiseEvent(this, "SelectedPointChanged");
        }

        /// <summary>
        /// Gets or Sets the SelectedPoint.
        /// </summary>
        public PointWithData SelectedPoint
        {
            get
            {
                return (PointWithData)GetValue(DataSeries.SelectedPointProperty);
            }
            set
            {
                SetValue(DataSeries.SelectedPointProperty, value);
                IsDirty = true;
            }
        }
        #endregion

        /// <summary>
        /// Gets whether the underlying <seealso cref="DrawingVisual"/> used 
        /// for rendering is outdated or not.
        /// </summary>
        /// <remarks>If true, then the underlying visual needs to be re-rendered.</remarks>
        public bool IsDirty { get; protected set; }
        #endregion

        #region Public Methods & Accessors
        /// <summary>
        /// Gets the <seealso cref="DrawingVisual"/> underlying rendering of the series.
        /// </summary>
        public DrawingVisual Visual
        {
            get { return _visual; }
            internal set { _visual = value; }
        }

        /// <summary>
        /// These are the extents of DataPoints in data units, written by OnCoerceDataPoints. The
        /// setters are public, so a subclass such as NullDataSeries can fix them.
        /// </summary>
        public double MinX
        {
            get
            {
                return _minX;
            }
            set
            {
                _minX = value;
            }
        }
        public double MinY
        {
            get
            {
                return _minY;
            }
            set
            {
                _minY = value;
            }
        }
        public double MaxX
        {
            get
            {
                return _maxX;
            }
            set
            {
                _maxX = value;
            }
        }
        public double MaxY
        {
            get
            {
                return _maxY;
            }
            set
            {
                _maxY = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Order matters: _chart must be stored before TransformDataPoints reads it, and
        /// RenderVisual draws from the _points that transform has just filled.
        /// </summary>
        public void MakeTidy(Chart chart)
        {
            _chart = chart;
            TransformDataPoints();
            // This is the only place IsDirty is cleared.
            this.IsDirty = false;
            RenderVisual(chart);
        }

        protected virtual void RenderVisual(Chart chart)
        {
            // Symbols show on scatter charts or for a selected series, and never when Symbol is
            // None.
            bool showSymbol = chart.ChartType == ChartType.ScatterChart || IsSelected;

            if (this.Symbol == SymbolType.None) { showSymbol = false; }

            // A fresh visual always replaces the old one. With fewer than 2 points it is left
            // empty.
            DrawingVisual visual = new DrawingVisual();
            if (_points.Count >= 2)
            {
                using (DrawingContext dc = visual.RenderOpen())
                {
                    //Using a clipping rect to hide lines outside of the viewport.
                    double x = (chart.Offset.X-512);
                    // The clip is a 2048-unit square starting 512 left of Offset.X. With Offset
                    // (1000, 200) it spans X 488..2536 and Y -1736..312. Y is negative because
                    // TransformDataPoints negates Y.
                    double y = -1536-chart.Offset.Y;
                    Geometry g = new RectangleGeometry(new Rect(x, y, 2048, 2048));
                    dc.PushClip(g);

                    PathGeometry pg = new PathGeometry();
                    PathFigure pf = new PathFigure();
                    pg.Figures = new PathFigureCollection(new PathFigure[] { pf });

                    PolyLineSegment line = new PolyLineSegment();

                    bool hitPoint = false;
                    Point p1 = _points[0];

                    for (int i = 0; (i < _points.Count); i++)
                    {
                        bool breakAfterRender = false;

                        //Peak Ahead
                        if (_points.Count > i + 1)
                        {
                            // Skips a point while the next one is still left of the clip edge, so
                            // drawing starts at the last point left of it and the segment crossing
                            // the edge is kept. With x at 488 and points at 100, 400 and 600,
                            // drawing starts at 400.
                            if (_points[i + 1].X < x) { continue; }
                        }

                        if (!hitPoint)
                        {
                            p1 = _points[i];
                            hitPoint = true;
                            // Only the area chart closes and fills the figure. For other chart
                            // types, Fill paints no area.
                            pf.IsFilled = (chart.ChartType == ChartType.AreaChart);
                            pf.IsClosed = (chart.ChartType == ChartType.AreaChart);
                            pf.Segments = new PathSegmentCollection(new PathSegment[] { line });
                            if (chart.ChartType == ChartType.AreaChart)
                            {
                                // Area figures start on the Y = 0 baseline below the first point
                                // and return to it after the loop.
                                pf.StartPoint = new Point(p1.X, 0);
                                line.Points.Add(p1);
                            }
                            else
                            { pf.StartPoint = new Point(p1.X, p1.Y); }

                            if (showSymbol)
                            {
                                double size = _symbol.Size;
                                // The selected point's symbol is drawn at double size, then the
                                // size is restored so other points keep the normal size.
                                if (this.SelectedPoint != null)
                                {
                                    if (this.SelectedPoint.Point.Equals(p1)) { _symbol.Size = 2 * size; }
                                }
                                Geometry pp = _symbol.RenderItem(false);
                                pp.Transform = new TranslateTransform(p1.X - _symbol.Size / 2, p1.Y - _symbol.Size / 2);
                                dc.DrawGeometry(_symbol.Fill, _symbolStrokePen, pp);
                                _symbol.Size = size;
                            }
                        }
                        else
                        {
                            // A point past the right clip edge is still drawn, then one more point
                            // is added and the loop stops. The line therefore leaves the viewport
                            // instead of ending at its edge.
                            if (_points[i].X > x + 2048) { breakAfterRender = true; }
                            p1 = _points[i];
                            line.Points.Add(p1);

                            if (showSymbol)
                            {
                                double size = _symbol.Size;
                                if (this.SelectedPoint != null)
                                {
                                    if (this.SelectedPoint.Point.Equals(p1)) { _symbol.Size = 2 * size; }
                                }
                                Geometry pp = _symbol.RenderItem(false);
                                pp.Transform = new TranslateTransform(p1.X - _symbol.Size / 2, p1.Y - _symbol.Size / 2);
                                dc.DrawGeometry(_symbol.Fill, _symbolStrokePen, pp);
                                _symbol.Size = size;
                            }

                            if (breakAfterRender && _points.Count > i + 1)
                            {
                                p1 = _points[i + 1];
                                line.Points.Add(p1);
                                // Without symbols the loop stops here, since that last point needs
                                // no symbol.
                                if (!showSymbol) { break; }
                                double size = _symbol.Size;
                                if (this.SelectedPoint != null)
                                {
                                    if (this.SelectedPoint.Point.Equals(p1)) { _symbol.Size = 2 * size; }
                                }
                                Geometry pp = _symbol.RenderItem(false);
                                pp.Transform = new TranslateTransform(p1.X - _symbol.Size / 2, p1.Y - _symbol.Size / 2);
                                dc.DrawGeometry(_symbol.Fill, _symbolStrokePen, pp);
                                _symbol.Size = size;
                                break;
                            }
                        }
                    }

                    // Closes the area back down to the baseline under the last point drawn.
                    if (chart.ChartType == ChartType.AreaChart) { line.Points.Add(new Point(p1.X, 0)); }

                    dc.DrawGeometry(this.Fill, _strokePen, pg);

                    // Pops the clip pushed above.
                    dc.Pop();
                }
            }

            Visual = visual;
        }

        private void TransformDataPoints()
        {
            // Without a chart, _points keeps its previous contents.
            if (this._chart == null) return;

            double leftAmount = 0;
            double topAmount = 0;

            // Gives chart units per data unit. For example, Zoom.X 10 and Scale.X 2 give 5.
            double scaleX = _chart.Zoom.X / _chart.Scale.X;
            double scaleY = _chart.Zoom.Y / _chart.Scale.Y;
            Point? lastWritten = null;

            _points.Clear();
            foreach (PointWithData p in DataPoints)
            {
            
                double newX = p.X * scaleX + leftAmount;
                // Y is negated so larger values are drawn higher. Data Y = 0 maps to 0, the
                // baseline used by area charts.
                double newY = -p.Y * scaleY + topAmount;
                Point thisPoint = new Point(newX, newY);

                // The first point is always kept.
                if (!lastWritten.HasValue) { lastWritten = thisPoint; }
                else
                {
                    // A point within 1 unit of the last kept point on both axes is dropped. From
                    // (10, 5), the point (10.6, 5.4) is dropped but (10.6, 6.2) is kept. Because
                    // the comparison is against the last kept point, a run of close points
                    // collapses to one. The X difference is signed, so a point behind in X with a
                    // close Y is also dropped.
                    if((thisPoint.X - lastWritten.Value.X) < 1)
                    {
                        if(Math.Abs(thisPoint.Y-lastWritten.Value.Y)<1)
                        { continue; }
                    }

                    lastWritten = thisPoint;
                }
                _points.Add(thisPoint);
            }
        }

        /// <summary>
        /// Applies the coefficients to the DrawingVisual offset to minimize the necessity for
        /// redrawing the data points when the only change is panning.
        /// </summary>
        public virtual void OffsetVisual()
        {
            // Reads _chart, so MakeTidy must have run first. For example, MinX 2, Zoom.X 10,
            // Scale.X 1 and Offset.X 5 give left 15.
            double left = this.MinX * _chart.Zoom.X / _chart.Scale.X - _chart.Offset.X;
            double top = _chart.ChartPanelHeight - this.MinY * _chart.Zoom.Y / _chart.Scale.Y + _chart.Offset.Y;
            Vector offset = new Vector(left, top);
            _visual.Offset = offset;
        }
        #endregion

        /// <summary>
        /// Gets the nearest point that this series contains to the provided 
        /// coordinates.
        /// </summary>
        /// <remarks>If the provided point falls at the exact reference of 2 data points, the point with the 
        /// greatest X is returned.</remarks>
        /// <param name="point">The coordinates to search from.</param>
        public PointWithData NearestPoint(Point point)
        {
            int previousIndex = 0;
            // Copies DataPoints on every call.
            List<PointWithData> list = DataPoints.ToList();
            // The search compares X only, so DataPoints must be sorted by X and Y is ignored.
            // An empty series has no nearest point.
            if (list.Count == 0) { return null; }
            int nearestIndex = list.BinarySearch(new PointWithData(point));

            // A miss gives the complement of the insertion index, which is the first point with
            // greater X. With duplicate X values, an exact match may land on any of them.
            if (nearestIndex < 0) { nearestIndex = ~nearestIndex; }
            if (nearestIndex > 0) { previousIndex = nearestIndex - 1; }
            
            PointWithData p;

            if (nearestIndex >= list.Count) { p= list[list.Count - 1]; }
            else if (nearestIndex == 0) { p = list[0]; }
            else
            {
                PointWithData nearest = list[nearestIndex];
                PointWithData previous = list[previousIndex];

                 p = nearest;
                // The comparison is strictly less-than, so a query exactly midway between two
                // points returns the one with greater X. For example, with X 1, 4, 9 and query 6,
                // the index is 2, and 6-4 < 9-6 returns X 4.
                if (point.X - previous.X < nearest.X - point.X)
                { p = previous; }                
            }

            return p;
        }

        public PointWithData NearestPoint2D(Point point)
        {
            // Searches the tree built from DataPoints in data coordinates, comparing both X and Y.
            // The result is a new object, so Data is not returned.
            Point2D p = _kdTree.Nearest(new Point2D(point));
            return p == null ? null : new PointWithData(p.X, p.Y);
        }
    }
}
