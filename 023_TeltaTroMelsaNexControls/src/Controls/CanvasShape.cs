using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Whether a designer canvas draws its current CanvasShape with the mouse (DrawAndListen) or
    /// leaves it alone (Ignore).
    /// </summary>
    public enum ShapeDrawOptions
    {
        Ignore,
        DrawAndListen
    }

    public delegate void ShapeAddedEventHandler(CanvasShape canvasShape, EventArgs e);

    /// <summary>
    /// A shape frame's graphic (Shape: an Ellipse, Rectangle, Polyline or Polygon) with where it
    /// lies on the canvas (Left, Top, WPF pixels), and the drawing of such a shape with the mouse
    /// on a designer canvas. Box shapes (ellipse, rectangle, line) are dragged out from
    /// MousePoint1 to MousePoint2, a click alone giving the shape's default size; polylines and
    /// polygons take a vertex per click and end with a double click. IsPixels tells whether the
    /// stroke width came from a MapBasic pen width in pixels (not points).
    /// </summary>
    public abstract class CanvasShape
    {
        protected CanvasShape(Shape shape, bool isPixels)
        {
            Shape = shape;
            IsPixels = isPixels;
            ShapeDrawOption = ShapeDrawOptions.DrawAndListen;
        }

        /// <summary>
        /// A shape to be drawn with the mouse, in the controller's 1 pixel pen (1 WPF pixel
        /// without one), black on white.
        /// </summary>
        protected CanvasShape(ILayoutController controller, Shape shape)
            : this(shape, true)
        {
            Controller = controller;
            double strokeThickness = 1;
            if (controller != null)
            {
                strokeThickness = controller.PenWidthToWpfPixels(1, out bool isPixels);
                IsPixels = isPixels;
            }
            shape.Stroke = Brushes.Black;
            shape.StrokeThickness = strokeThickness;
            if (!(shape is Polyline))
            {
                shape.Fill = Brushes.White;
            }
        }

        public ILayoutController Controller { get; }

        public Shape Shape { get; protected set; }

        public bool IsPixels { get; set; }

        /// <summary>
        /// A rectangle with rounded corners.
        /// </summary>
        public bool IsRounded { get; protected set; }

        public double Left { get; protected set; }

        public double Top { get; protected set; }

        public Point MousePoint1 { get; set; }

        public Point MousePoint2 { get; set; }

        public ShapeDrawOptions ShapeDrawOption { get; set; }

        public bool IsDrawInProgress { get; protected set; }

        /// <summary>
        /// Wraps an Ellipse or Rectangle placed at (left, top) with the given size (WPF pixels);
        /// null for any other shape.
        /// </summary>
        public static CanvasShape Create(Shape shape, double left, double top, double width, double height, bool isRounded, bool isPixels)
        {
            CanvasShape canvasShape;
            if (shape is Ellipse)
            {
                canvasShape = new EllipseCanvasShape(shape, isPixels);
            }
            else if (shape is Rectangle)
            {
                canvasShape = isRounded ? new RoundedRectangleCanvasShape(shape, isPixels) : new RectangleCanvasShape(shape, isPixels);
            }
            else
            {
                return null;
            }
            canvasShape.MousePoint1 = new Point(left, top);
            canvasShape.MousePoint2 = new Point(left + width, top + height);
            return canvasShape;
        }

        /// <summary>
        /// A new shape of the same kind, for the next one drawn with the mouse.
        /// </summary>
        public abstract CanvasShape CreateInstance(ILayoutController controller);

        /// <summary>
        /// Places and sizes the shape from its points: Left and Top are the top left corner,
        /// Shape.Width and Shape.Height the size (at least 1).
        /// </summary>
        public virtual void InitVisualBounds()
        {
            var box = new Rect(MousePoint1, MousePoint2);
            Left = box.Left;
            Top = box.Top;
            Shape.Width = Math.Max(1, box.Width);
            Shape.Height = Math.Max(1, box.Height);
        }

        /// <summary>
        /// Where the shape lies, with its current stroke, when its frame is at (left, top); empty
        /// when a new stroke does not change it (box shapes draw their stroke inside).
        /// </summary>
        public virtual Rect GetVisualBounds(double left, double top)
        {
            return Rect.Empty;
        }

        /// <summary>
        /// The vertices of a line, polyline or polygon as drawn in a frame at (originX, originY);
        /// null for box shapes.
        /// </summary>
        public virtual PointCollection GetPointCollection(double originX, double originY)
        {
            return null;
        }

        #region Drawing with the mouse

        /// <summary>
        /// The default size (WPF pixels) of a box shape drawn with a click alone.
        /// </summary>
        protected Size DefaultSize { get; set; } = new Size(WpfHelper.InchesToWpfPixels(1), WpfHelper.InchesToWpfPixels(1));

        public virtual void OnDrawMouseDown(Point point, int clickCount)
        {
            MousePoint1 = point;
            MousePoint2 = point;
            IsDrawInProgress = true;
        }

        public virtual void OnDrawMouseMove(Point point)
        {
            if (IsDrawInProgress)
            {
                MousePoint2 = point;
            }
        }

        /// <summary>
        /// True when the shape is complete and can be added.
        /// </summary>
        public virtual bool OnDrawMouseUp(Point point)
        {
            if (!IsDrawInProgress)
            {
                return false;
            }
            IsDrawInProgress = false;
            MousePoint2 = point;
            if (Math.Abs(MousePoint2.X - MousePoint1.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(MousePoint2.Y - MousePoint1.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                MousePoint2 = MousePoint1 + new Vector(DefaultSize.Width, DefaultSize.Height);
            }
            InitVisualBounds();
            return true;
        }

        /// <summary>
        /// The outline of the shape while it is drawn.
        /// </summary>
        public virtual Geometry GetDrawingGeometry()
        {
            return new RectangleGeometry(new Rect(MousePoint1, MousePoint2));
        }

        /// <summary>
        /// Whether a drawing was interrupted (by printing or a tool change) while in progress; the
        /// caller then ends it with EndShapeDraw.
        /// </summary>
        public virtual bool HandleInterruptedShapeDrawOperation(DesignerCanvas canvas)
        {
            return IsDrawInProgress;
        }

        /// <summary>
        /// Drops the shape being drawn.
        /// </summary>
        public void EndShapeDraw(DesignerCanvas canvas)
        {
            CancelDraw();
            canvas?.CancelDrawing();
        }

        public virtual void CancelDraw()
        {
            IsDrawInProgress = false;
        }

        #endregion
    }

    public class EllipseCanvasShape : CanvasShape
    {
        public EllipseCanvasShape()
            : this(null, 1.0, 1.0)
        {
        }

        /// <param name="width">default width in inches</param>
        /// <param name="height">default height in inches</param>
        public EllipseCanvasShape(ILayoutController controller, double width, double height)
            : base(controller, new Ellipse())
        {
            DefaultSize = new Size(WpfHelper.InchesToWpfPixels(width), WpfHelper.InchesToWpfPixels(height));
        }

        internal EllipseCanvasShape(Shape shape, bool isPixels)
            : base(shape, isPixels)
        {
        }

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            return new EllipseCanvasShape(controller, WpfHelper.WpfPixelsToInches(DefaultSize.Width), WpfHelper.WpfPixelsToInches(DefaultSize.Height));
        }

        public override Geometry GetDrawingGeometry()
        {
            return new EllipseGeometry(new Rect(MousePoint1, MousePoint2));
        }
    }

    public class RectangleCanvasShape : CanvasShape
    {
        public RectangleCanvasShape()
            : this(null, 1.0, 1.0)
        {
        }

        public RectangleCanvasShape(ILayoutController controller, double width, double height)
            : base(controller, new Rectangle())
        {
            DefaultSize = new Size(WpfHelper.InchesToWpfPixels(width), WpfHelper.InchesToWpfPixels(height));
        }

        internal RectangleCanvasShape(Shape shape, bool isPixels)
            : base(shape, isPixels)
        {
        }

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            return new RectangleCanvasShape(controller, WpfHelper.WpfPixelsToInches(DefaultSize.Width), WpfHelper.WpfPixelsToInches(DefaultSize.Height));
        }
    }

    public class RoundedRectangleCanvasShape : CanvasShape
    {
        public RoundedRectangleCanvasShape()
            : this(null, 0.25, 0.25, 1.0, 1.0)
        {
        }

        /// <param name="radiusX">corner radius in inches</param>
        /// <param name="radiusY">corner radius in inches</param>
        /// <param name="width">default width in inches</param>
        /// <param name="height">default height in inches</param>
        public RoundedRectangleCanvasShape(ILayoutController controller, double radiusX, double radiusY, double width, double height)
            : base(controller, new Rectangle { RadiusX = WpfHelper.InchesToWpfPixels(radiusX), RadiusY = WpfHelper.InchesToWpfPixels(radiusY) })
        {
            IsRounded = true;
            DefaultSize = new Size(WpfHelper.InchesToWpfPixels(width), WpfHelper.InchesToWpfPixels(height));
        }

        internal RoundedRectangleCanvasShape(Shape shape, bool isPixels)
            : base(shape, isPixels)
        {
            IsRounded = true;
        }

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            var rectangle = (Rectangle)Shape;
            return new RoundedRectangleCanvasShape(controller, WpfHelper.WpfPixelsToInches(rectangle.RadiusX), WpfHelper.WpfPixelsToInches(rectangle.RadiusY),
                WpfHelper.WpfPixelsToInches(DefaultSize.Width), WpfHelper.WpfPixelsToInches(DefaultSize.Height));
        }

        public override Geometry GetDrawingGeometry()
        {
            var rectangle = (Rectangle)Shape;
            return new RectangleGeometry(new Rect(MousePoint1, MousePoint2), rectangle.RadiusX, rectangle.RadiusY);
        }
    }

    /// <summary>
    /// Shapes drawn through their vertices (Points): lines, polylines and polygons. Their frame is
    /// the box round the vertices widened by half the stroke on every side.
    /// </summary>
    public abstract class CanvasVertexShape : CanvasShape
    {
        protected CanvasVertexShape(Shape shape, bool isPixels)
            : base(shape, isPixels)
        {
        }

        protected CanvasVertexShape(ILayoutController controller, Shape shape)
            : base(controller, shape)
        {
        }

        protected abstract PointCollection Points { get; }

        /// <summary>
        /// The box round the vertices (without the stroke) moved by (x, y); empty with fewer than
        /// two vertices.
        /// </summary>
        public Rect GetGeometryMbr(double x, double y)
        {
            if (Points == null || Points.Count < 2)
            {
                return Rect.Empty;
            }
            var box = new Rect(Points[0], Points[1]);
            foreach (var point in Points.Skip(2))
            {
                box.Union(point);
            }
            box.Offset(x, y);
            return box;
        }

        public override void InitVisualBounds()
        {
            var box = GetGeometryMbr(0, 0);
            if (box.IsEmpty)
            {
                return;
            }
            double half = Shape.StrokeThickness / 2;
            Left = box.Left - half;
            Top = box.Top - half;
            Shape.Width = Math.Max(1, box.Width + Shape.StrokeThickness);
            Shape.Height = Math.Max(1, box.Height + Shape.StrokeThickness);
        }

        /// <summary>
        /// The frame at (left, top) was laid out for the old stroke: the vertices stay where they
        /// are and the box grows or shrinks round them with the new stroke.
        /// </summary>
        public override Rect GetVisualBounds(double left, double top)
        {
            var box = GetGeometryMbr(0, 0);
            if (box.IsEmpty || double.IsNaN(left) || double.IsNaN(top))
            {
                return Rect.Empty;
            }
            double oldHalf = (Shape.Width - box.Width) / 2;
            double newHalf = Shape.StrokeThickness / 2;
            return new Rect(left + oldHalf - newHalf, top + oldHalf - newHalf,
                Math.Max(1, box.Width + Shape.StrokeThickness), Math.Max(1, box.Height + Shape.StrokeThickness));
        }

        /// <summary>
        /// The vertices scaled from their box to the shape's size, less the stroke, with the box's
        /// corner at (originX, originY) plus half the stroke.
        /// </summary>
        public override PointCollection GetPointCollection(double originX, double originY)
        {
            var box = GetGeometryMbr(0, 0);
            if (box.IsEmpty)
            {
                return null;
            }
            double half = Shape.StrokeThickness / 2;
            double width = Math.Max(0, (double.IsNaN(Shape.Width) ? box.Width + 2 * half : Shape.Width) - 2 * half);
            double height = Math.Max(0, (double.IsNaN(Shape.Height) ? box.Height + 2 * half : Shape.Height) - 2 * half);
            double scaleX = box.Width > 0 ? width / box.Width : 1;
            double scaleY = box.Height > 0 ? height / box.Height : 1;
            return new PointCollection(Points.Select(p => new Point(originX + half + (p.X - box.Left) * scaleX, originY + half + (p.Y - box.Top) * scaleY)));
        }
    }

    /// <summary>
    /// A straight line between two points (a two-point Polyline), dragged out like a box shape.
    /// </summary>
    public class CanvasLineShape : CanvasVertexShape
    {
        public CanvasLineShape()
            : this((ILayoutController)null)
        {
        }

        public CanvasLineShape(ILayoutController controller)
            : base(controller, new Polyline())
        {
            DefaultSize = new Size(WpfHelper.InchesToWpfPixels(1), 0);
        }

        public CanvasLineShape(Polyline polyline, bool isPixels)
            : base(polyline, isPixels)
        {
        }

        protected override PointCollection Points => ((Polyline)Shape).Points;

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            return new CanvasLineShape(controller);
        }

        public override bool OnDrawMouseUp(Point point)
        {
            if (!IsDrawInProgress)
            {
                return false;
            }
            IsDrawInProgress = false;
            MousePoint2 = point;
            if ((MousePoint2 - MousePoint1).Length < SystemParameters.MinimumHorizontalDragDistance)
            {
                MousePoint2 = MousePoint1 + new Vector(DefaultSize.Width, DefaultSize.Height);
            }
            ((Polyline)Shape).Points = new PointCollection { MousePoint1, MousePoint2 };
            InitVisualBounds();
            return true;
        }

        public override Geometry GetDrawingGeometry()
        {
            return new LineGeometry(MousePoint1, MousePoint2);
        }
    }

    /// <summary>
    /// A polyline drawn a vertex per click and ended with a double click; Backspace takes back
    /// the last vertex. While it is drawn the last vertex follows the mouse.
    /// </summary>
    public class CanvasPolylineShape : CanvasVertexShape
    {
        private readonly List<Point> _vertices = new List<Point>();
        private bool _completed;

        public CanvasPolylineShape()
            : this((ILayoutController)null)
        {
        }

        public CanvasPolylineShape(ILayoutController controller)
            : this(controller, new Polyline())
        {
        }

        protected CanvasPolylineShape(ILayoutController controller, Shape shape)
            : base(controller, shape)
        {
        }

        public CanvasPolylineShape(Polyline polyline, bool isPixels)
            : base(polyline, isPixels)
        {
        }

        protected CanvasPolylineShape(Shape shape, bool isPixels)
            : base(shape, isPixels)
        {
        }

        protected override PointCollection Points => ((Polyline)Shape).Points;

        /// <summary>
        /// The fewest vertices the shape needs.
        /// </summary>
        protected virtual int MinimumVertexCount => 2;

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            return new CanvasPolylineShape(controller);
        }

        public override void OnDrawMouseDown(Point point, int clickCount)
        {
            if (!IsDrawInProgress)
            {
                _vertices.Clear();
                _completed = false;
                _vertices.Add(point);
                _vertices.Add(point);
                IsDrawInProgress = true;
            }
            else if (clickCount >= 2)
            {
                // The first click of the double click already fixed this vertex.
                _vertices.RemoveAt(_vertices.Count - 1);
                _completed = true;
            }
            else
            {
                _vertices[_vertices.Count - 1] = point;
                _vertices.Add(point);
            }
        }

        public override void OnDrawMouseMove(Point point)
        {
            if (IsDrawInProgress && _vertices.Count > 0)
            {
                _vertices[_vertices.Count - 1] = point;
            }
        }

        /// <summary>
        /// True after the double click when the shape has enough distinct vertices; with too few it
        /// is dropped.
        /// </summary>
        public override bool OnDrawMouseUp(Point point)
        {
            if (!_completed)
            {
                return false;
            }
            _completed = false;
            IsDrawInProgress = false;
            var vertices = _vertices.Where((p, i) => i == 0 || p != _vertices[i - 1]).ToList();
            _vertices.Clear();
            if (vertices.Count < MinimumVertexCount)
            {
                return false;
            }
            SetPoints(new PointCollection(vertices));
            InitVisualBounds();
            MousePoint1 = new Point(Left, Top);
            MousePoint2 = new Point(Left + Shape.Width, Top + Shape.Height);
            return true;
        }

        protected virtual void SetPoints(PointCollection points)
        {
            ((Polyline)Shape).Points = points;
        }

        public override Geometry GetDrawingGeometry()
        {
            var geometry = new StreamGeometry();
            if (_vertices.Count > 0)
            {
                using (var context = geometry.Open())
                {
                    context.BeginFigure(_vertices[0], false, false);
                    context.PolyLineTo(_vertices.Skip(1).ToList(), true, false);
                }
            }
            return geometry;
        }

        /// <summary>
        /// Backspace takes back the last fixed vertex (the first one stays).
        /// </summary>
        public void HandleKeyOperationsOnShape(Key key)
        {
            if (key == Key.Back && IsDrawInProgress && _vertices.Count > 2)
            {
                _vertices.RemoveAt(_vertices.Count - 2);
            }
        }

        public override void CancelDraw()
        {
            base.CancelDraw();
            _completed = false;
            _vertices.Clear();
        }
    }

    /// <summary>
    /// A polygon, drawn like a polyline; it closes itself and needs three vertices.
    /// </summary>
    public class CanvasPolygonShape : CanvasPolylineShape
    {
        public CanvasPolygonShape()
            : this((ILayoutController)null)
        {
        }

        public CanvasPolygonShape(ILayoutController controller)
            : base(controller, new Polygon())
        {
        }

        public CanvasPolygonShape(Polygon polygon, bool isPixels)
            : base(polygon, isPixels)
        {
        }

        protected override PointCollection Points => ((Polygon)Shape).Points;

        protected override int MinimumVertexCount => 3;

        public override CanvasShape CreateInstance(ILayoutController controller)
        {
            return new CanvasPolygonShape(controller);
        }

        protected override void SetPoints(PointCollection points)
        {
            ((Polygon)Shape).Points = points;
        }
    }
}
