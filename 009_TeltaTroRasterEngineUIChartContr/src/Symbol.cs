/*
 * Builds a WPF geometry for one symbol shape in a Size by Size box with its top-left at the
 * origin, so a caller places it by translating it to the point it marks. Fill, Stroke and
 * StrokeThickness are kept for whoever draws the geometry; RenderItem reads only Size and the
 * type.
 */
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// The shape of a symbol with its brushes and size; its geometry fills the square from (0,0) to (Size,Size).
    /// </summary>
    public class Symbol
    {
        private readonly SymbolType _type;

        public Symbol(SymbolType type)
        {
            _type = type;
            Fill = Brushes.Transparent;
            Stroke = Brushes.Black;
            StrokeThickness = 1;
            Size = 5;
        }

        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public double Size { get; set; }

        /// <summary>
        /// The symbol's geometry; a frozen one can't be given a transform afterwards.
        /// </summary>
        public virtual Geometry RenderItem(bool freeze)
        {
            // h is the midpoint. With the default Size 5, the triangle runs (2.5,0), (5,5), (0,5)
            // and the diamond touches the middle of each side.
            double s = Size, h = Size / 2;
            Geometry geometry;
            switch (_type)
            {
                case SymbolType.Circle:
                    geometry = new EllipseGeometry(new Point(h, h), h, h);
                    break;
                case SymbolType.Square:
                    geometry = new RectangleGeometry(new Rect(0, 0, s, s));
                    break;
                case SymbolType.Triangle:
                    geometry = Polygon(new Point(h, 0), new Point(s, s), new Point(0, s));
                    break;
                case SymbolType.Diamond:
                    geometry = Polygon(new Point(h, 0), new Point(s, h), new Point(h, s), new Point(0, h));
                    break;
                // None, and any value not listed, yields an empty path, so drawing it shows
                // nothing.
                default:
                    geometry = new PathGeometry();
                    break;
            }
            if (freeze)
                geometry.Freeze();
            return geometry;
        }

        private static Geometry Polygon(Point start, params Point[] points)
        {
            // IsClosed adds the edge from the last point back to the start point.
            var figure = new PathFigure { StartPoint = start, IsClosed = true };
            figure.Segments.Add(new PolyLineSegment(points, true));
            return new PathGeometry(new[] { figure });
        }
    }
}
