/*
 * Base for anything drawn on a chart as its own DrawingVisual. Setters raise IsDirty, and a panel
 * later calls MakeTidy, which clears the flag and lets the subclass redraw through RenderVisual.
 * OffsetVisual moves the visual to the pixel position of the data-space Position, using the
 * chart's zoom, scale, offset and panel height.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public abstract class ChartItem : DependencyObject
    {
        protected ChartItem()
        {
            // The cache renders the visual at twice its size.
            _visual.CacheMode = new BitmapCache(2);
            IsDirty = true;
        }

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Point), typeof(ChartItem),
                                        new FrameworkPropertyMetadata(new Point(0,0), OnPositionChanged));

        private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private Point _position = new Point(0, 0);

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set
            {
                SetValue(PositionProperty, value);
                IsDirty = true;
            }
        }

        private DrawingVisual _visual = new DrawingVisual();

        [Bindable(false)]
        public bool IsDirty { get; protected set; }
        [Bindable(false)]
        public DrawingVisual Visual { get { return _visual; } internal set { _visual = value; } }

        public void MakeTidy(Chart chart)
        {
            // The flag is cleared before drawing, so a setter called during RenderVisual marks the
            // item dirty again.
            IsDirty = false;
            RenderVisual(chart);
        }

        protected abstract void RenderVisual(Chart chart);

        public virtual void OffsetVisual(Chart chart, double size = 0)
        {
            // Example: Position.X 10, Zoom.X 2, Scale.X 1, Offset.X 5 and size 4 give 20 - 5 - 2 =
            // 13 px.
            double X = Position.X*chart.Zoom.X/chart.Scale.X - chart.Offset.X - size/2;
            // Y is flipped so larger data values sit higher. Example: panel height 300, Position.Y
            // 10, Zoom.Y 2, Scale.Y 1, Offset.Y 0 and size 4 give 300 - 20 + 0 - 2 = 278 px.
            double Y = chart.ChartPanelHeight - Position.Y*chart.Zoom.Y/chart.Scale.Y + chart.Offset.Y - size/2;

            Vector offset = new Vector(X, Y);
            _visual.Offset = offset;
        }

        protected abstract Geometry RenderItem();
    }
}
