/*
 * Draws a single marker shape at its Position. The shape is a Symbol object built from the Symbol
 * dependency property. Each brush, thickness and size dependency property has a change callback
 * that copies the value into that Symbol and raises IsDirty. RenderVisual then draws the Symbol's
 * geometry and centres the visual on the point by the Symbol's size.
 */
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class ChartSymbol : ChartItem
    {
        public static readonly DependencyProperty SymbolProperty =
            DependencyProperty.Register("Symbol", typeof (SymbolType), typeof (ChartSymbol),
                                        new PropertyMetadata(SymbolType.None, OnSymbolChanged));

        private static void OnSymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartSymbol)
                (d as ChartSymbol).SymbolChanged((SymbolType) e.OldValue, (SymbolType) e.NewValue);
        }

        private void SymbolChanged(SymbolType oldSymbol, SymbolType newSymbol)
        {
            // Switching shape builds a fresh Symbol. Only properties whose base value source is
            // not Default are copied over, so unset properties keep the new Symbol's own defaults.
            _symbol = Symbols.FromSymbolType(newSymbol);
            if (IsSet(StrokeProperty)) _symbol.Stroke = Stroke;
            if (IsSet(FillProperty)) _symbol.Fill = Fill;
            if (IsSet(StrokeThicknessProperty)) _symbol.StrokeThickness = StrokeThickness;
            if (IsSet(SizeProperty)) _symbol.Size = Size;
            IsDirty = true;
        }

        private bool IsSet(DependencyProperty property)
        {
            // This is true for any value coming from a local set, style, binding or other
            // non-default source.
            return DependencyPropertyHelper.GetValueSource(this, property).BaseValueSource != BaseValueSource.Default;
        }

        public SymbolType Symbol
        {
            get { return (SymbolType) GetValue(SymbolProperty); }
            set
            {
                SetValue(SymbolProperty, value);
                IsDirty = true;
            }
        }

        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof (Brush), typeof (ChartSymbol),
                                        new FrameworkPropertyMetadata(Brushes.Black, OnStrokeBrushChanged));

        private static void OnStrokeBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartSymbol)
                (d as ChartSymbol).StrokeChanged((Brush) e.NewValue);
        }

        private void StrokeChanged(Brush strokeBrush)
        {
            // The callback runs only when the value actually changes, so setting the same brush
            // again does not mark the item dirty.
            _symbol.Stroke = strokeBrush;
            IsDirty = true;
        }

        public Brush Stroke
        {
            get { return (Brush) GetValue(StrokeProperty); }
            set
            {
                // The brush is frozen before it is stored. A null value throws here, and a brush
                // that cannot be frozen throws as well.
                value.Freeze();
                SetValue(StrokeProperty, value);
            }
        }

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof (Brush), typeof (ChartSymbol),
                                        new FrameworkPropertyMetadata(Brushes.Transparent, OnFillBrushChanged));

        private static void OnFillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartSymbol)
                (d as ChartSymbol).FillBrushChanged((Brush) e.NewValue);
        }

        private void FillBrushChanged(Brush fillBrush)
        {
            _symbol.Fill = fillBrush;
            IsDirty = true;
        }

        public virtual Brush Fill
        {
            get { return (Brush) GetValue(FillProperty); }
            set
            {
                value.Freeze();
                SetValue(FillProperty, value);
                // The setter raises IsDirty even when the value is unchanged and no callback
                // fires.
                IsDirty = true;
            }
        }

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof (double), typeof (ChartSymbol),
                                        new FrameworkPropertyMetadata((double) 1, OnStrokeThicknessChanged));

        private static void OnStrokeThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartSymbol)
                (d as ChartSymbol).StrokeThicknessChanged((double) e.NewValue);
        }

        private void StrokeThicknessChanged(double thickness)
        {
            _symbol.StrokeThickness = thickness;
            IsDirty = true;
        }

        public double StrokeThickness
        {
            get { return (double) GetValue(StrokeThicknessProperty); }
            // The setter has no IsDirty call of its own. Dirtiness comes only from the change
            // callback.
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof (double), typeof (ChartSymbol),
                                        new FrameworkPropertyMetadata((double) 5, OnSizeChanged));

        private static void OnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChartSymbol)
                (d as ChartSymbol).SizeChanged((double) e.NewValue);
        }

        private void SizeChanged(double size)
        {
            _symbol.Size = size;
            IsDirty = true;
        }

        public double Size
        {
            get { return (double) GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }


        /// <summary>
        /// Property changes made before any Symbol is set are applied to this initial object.
        /// </summary>
        private Symbol _symbol = Symbols.None;

        public ChartSymbol()
        {
        }

        protected override void RenderVisual(Chart chart)
        {
            DrawingVisual visual = Visual;

            // Visual has an internal setter, so it is checked before drawing.
            if (visual == null) return;

            using (DrawingContext context = visual.RenderOpen())
            {
                // The Symbol's own brushes and thickness are drawn, not the dependency property
                // values, which the callbacks keep in sync.
                context.DrawGeometry(_symbol.Fill, new Pen(_symbol.Stroke, _symbol.StrokeThickness),
                                     RenderItem());
            }

            OffsetVisual(chart, 0);
        }

        public override void OffsetVisual(Chart chart, double size = 0)
        {
            // The size argument is ignored and the Symbol's size is passed instead. With size 5,
            // the visual shifts 2.5 px left and up, which centres the shape on the point.
            base.OffsetVisual(chart, _symbol.Size);
        }

        protected override Geometry RenderItem()
        {
            return _symbol.RenderItem(true);
        }
    }
}
