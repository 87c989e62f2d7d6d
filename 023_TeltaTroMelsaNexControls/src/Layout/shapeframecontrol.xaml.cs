using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Shape Frame wraps an Ellipse or Line, Polyline, or Polygon object
    /// so that it becomes an element of a LayoutPage, and is sized/rendered in the same way
    /// as a DesignerItem.
    /// Its stores the real graphic inside the Shape property.
    /// It has to implement the various UIElement methods needed in order
    /// to be treated by other code as a real UIElement (such as resize)
    /// The Shape property is set in the c'tor from the CanvasShape built by the static Create methods.
    /// ShapeFrameControl.Shape is an Ellipse, Line, rectangle (Canvasshape.IsRounded = false), rounded rectangle(Canvasshape.IsRounded = true), Polyline, or Polygon.
    /// </summary>
    public partial class ShapeFrameControl : BasicFrameControl, IShapeFrameControl
    {
        /// <summary>
        /// The real graphic: an Ellipse, Rectangle, Polyline or Polygon.
        /// </summary>
        public Shape Shape { get; set; }

        /// <summary>
        /// is this a line (only polyline can be a line)
        /// (if it is not a line, it is either a rectangle or an ellipse.
        /// </summary>
        public bool IsLinear => Shape is Polyline;

        private bool IsLinearOrPolygon => IsLinear || Shape is Polygon;

        /// <summary>
        /// dpi used when converting pen widths
        /// </summary>
        public double Dpi { get; set; }

        /// <summary>
        /// the CanvasShape holding the Shape
        /// </summary>
        public CanvasShape CanvasShape { get; set; }

        /// <summary>
        /// whether the pen width is measured in native pixels
        /// </summary>
        public bool PenWidthIsNativePixels => CanvasShape.IsPixels;

        /// <summary>
        /// c'tor.
        /// this is the main c'tor to use. shapeViewBox can be null if you're going
        /// to set it later from XAML.
        /// </summary>
        /// <param name="controller">a ILayoutController</param>
        /// <param name="canvasShape">the actual Shape on the Canvas</param>
        public ShapeFrameControl(ILayoutController controller, CanvasShape canvasShape)
        {
            // Shape and CanvasShape are assigned before InitializeComponent. A null canvasShape
            // throws NullReferenceException here.
            Shape = canvasShape.Shape;
            CanvasShape = canvasShape;
            Controller = controller; // may be null if this is not running in workspace
            InitializeComponent();
            // Without a controller, pen widths are converted at the WPF device-independent value.
            Dpi = controller != null ? controller.SystemDpi : WpfHelper.GetWpfDeviceIndPixel;
            if (ShapeViewbox != null)
            {
                ShapeViewbox.Stretch = Stretch.Fill;
            }
            // Fill stretches the shape to the frame in both directions, so its aspect ratio is not
            // kept. This matches the Viewbox's own Stretch.
            Shape.Stretch = Stretch.Fill;
            if (ShapeViewbox != null)
            {
                // ShapeViewbox exists only after InitializeComponent, so the shape can be attached
                // only after that call.
                ShapeViewbox.Child = Shape; // At this point  WPF has supposedly ensured that DependencyProperty values are set for the 
                // parent and the child, so setting the child replaces whatever was in there before.
            }
        }

        /// <summary>
        /// Gets a ILayoutController object.
        /// </summary>
        public ILayoutController Controller { get; protected set; }

        #region UIElement Members

        /// <summary>
        /// resize parent and children to the given dimensions.
        /// </summary>
        /// <param name="widthWpf">new width measured in wpf pixels</param>
        /// <param name="heightWpf">new width measured in wpf pixels</param>
        public override void Resize(double widthWpf, double heightWpf)
        {
            // The shape is clamped to its own minimums. With a MinWidth of 1, a width of 0 gives
            // 1.
            base.Resize(widthWpf, heightWpf);
            Shape.Width = Math.Max(Shape.MinWidth, widthWpf);
            Shape.Height = Math.Max(Shape.MinHeight, heightWpf);
        }

        #endregion

        #region IShapeFrame Members

        /// <summary>
        /// Returns a copy of the PointCollection of the parent Shape,
        /// as in wpf logical.
        /// </summary>
        /// <returns>
        /// Fake out by returning null for non-line and non-polygon.
        /// </returns>
        public PointCollection GetPointCollection()
        {
            if (CanvasShape == null)
                return null;
            if (!IsLinearOrPolygon)
                return null;
            // Points are made relative to the hosting item's canvas position, so
            // HostingDesignerItem must already be placed. If no Canvas.Left or Canvas.Top is set,
            // GetLeft or GetTop returns NaN.
            double originX = Canvas.GetLeft(HostingDesignerItem);
            double originY = Canvas.GetTop(HostingDesignerItem);
            return CanvasShape.GetPointCollection(originX, originY);
        }

        /// <summary>
        /// Get the Fill Style of the shape.
        /// </summary>
        /// <param name="shapeForeGroundBrush">brush to set for the shape's foreground.</param>
        /// <returns>True/False if successful</returns>
        public bool GetShapeFillStyle(out Brush shapeForeGroundBrush)
        {
            // Lines have no fill, so the brush comes back null and the result is false.
            if (IsLinear)
            {
                shapeForeGroundBrush = null;
                return false;
            }
            shapeForeGroundBrush = Shape.Fill;
            return true;
        }

        /// <summary>
        /// Get the Line Style
        /// </summary>
        /// <param name="penBrush">brush to set for the line color</param>
        /// <param name="penWidth">width in os pixel</param>
        public void GetShapeLineStyle(out Brush penBrush, out short penWidth)
        {
            penBrush = Shape.Stroke;
            // This requires a non-null Controller. CanvasShape.IsPixels chooses the unit for the
            // conversion.
            penWidth = Controller.WpfPixelsToPenWidth(Shape.StrokeThickness, Dpi, CanvasShape.IsPixels);
        }

        /// <summary>
        /// Set the Fill Style
        /// </summary>
        /// <param name="foregroundBrush">brush to set for the shape's foreground.</param>
        public void SetShapeFillStyle(Brush foregroundBrush)
        {
            Shape.Fill = foregroundBrush;
        }

        /// <summary>
        /// Set the indicated properties (all other Line properties remain unchanged)
        /// </summary>
        /// <param name="penBrush">brush for the line color</param>
        /// <param name="penWidth">width in os pixel</param>
        public void SetShapeLineStyle(Brush penBrush, short penWidth)
        {
            Shape.Stroke = penBrush;
            bool isPixels;
            // The stroke brush is always applied. Thickness and the hosting item's bounds change
            // only when the width or its unit changes, so resetting the same width never moves the
            // frame.
            double newStroke = Controller.PenWidthToWpfPixels(penWidth, out isPixels);
            if (CanvasShape.IsPixels != isPixels || !WpfHelper.DoublesEqual(newStroke, Shape.StrokeThickness))
            {
                // Assume last shape edit was a dblclick that resulted in changing the thickness and shape of the shape (lines and rectangles but not ellipses change shape in response to changing modelStroke)
                CanvasShape.IsPixels = isPixels;
                Shape.StrokeThickness = newStroke;
                if (HostingDesignerItem != null)
                {
                    // A new stroke width changes the shape's visual extent, so the hosting item is
                    // resized and repositioned to the new bounds. An empty rect leaves it as it
                    // was.
                    Rect visualRect = CanvasShape.GetVisualBounds(Canvas.GetLeft(HostingDesignerItem), Canvas.GetTop(HostingDesignerItem)); // the point collection in CanvasShape is already fixed
                    if (!visualRect.IsEmpty)
                    {
                        HostingDesignerItem.Width = visualRect.Width;
                        HostingDesignerItem.Height = visualRect.Height;
                        Canvas.SetLeft(HostingDesignerItem, visualRect.Left);
                        Canvas.SetTop(HostingDesignerItem, visualRect.Top);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the Fill and Line style at once.
        /// If this is a line, it only sets Line So it can be non-destructive to call this
        /// </summary>
        /// <param name="layoutFrameProperties">A LayoutFrameProperties with the appropriate attributes set</param>
        /// <param name="initialLayoutFrameProperties">the starting values of all the settings</param>
        /// <returns>True/False if successful</returns>
        public bool SetShapeStyle(LayoutFrameProperties layoutFrameProperties, LayoutFrameProperties initialLayoutFrameProperties)
        {
            bool needsRerender = false;
            // For lines only the border colour and width count. A change in fill colour alone is
            // ignored and returns false.
            if (IsLinear)
            {
                if (!WpfHelper.SolidColorBrushEquals(layoutFrameProperties.BorderColor, initialLayoutFrameProperties.BorderColor) ||
                    layoutFrameProperties.BorderPenWidth != initialLayoutFrameProperties.BorderPenWidth)
                {
                    SetShapeLineStyle(layoutFrameProperties.BorderColor, layoutFrameProperties.BorderPenWidth);
                    needsRerender = true;
                }
            }
            else if (!WpfHelper.SolidColorBrushEquals(layoutFrameProperties.BorderColor, initialLayoutFrameProperties.BorderColor) ||
                !WpfHelper.SolidColorBrushEquals(layoutFrameProperties.ForegroundColor, initialLayoutFrameProperties.ForegroundColor) ||
                layoutFrameProperties.BorderPenWidth != initialLayoutFrameProperties.BorderPenWidth)
            {
                // A change to any one of the three values re-applies both fill and line style.
                SetShapeFillStyle(layoutFrameProperties.ForegroundColor);
                SetShapeLineStyle(layoutFrameProperties.BorderColor, layoutFrameProperties.BorderPenWidth);
                needsRerender = true;
            }
            return needsRerender;
        }

        /// <summary>
        /// update the WorkspaceVersion of a LayoutFrameProperties to the most correct value
        /// </summary>
        /// <param name="layoutFrameProperties">the LayoutFrameProperties to update</param>
        public override void UpdateWorkspaceVersion(LayoutFrameProperties layoutFrameProperties)
        {
            if (layoutFrameProperties == null)
            {
                return; // no LayoutFrameProperties object to modify
            }

            // always do this first, to get all calcs made
            base.UpdateWorkspaceVersion(layoutFrameProperties);

            // now, if it's a Polyline, we want to bump it all the way up to 1520
            if (CanvasShape is CanvasPolylineShape)
            {
                layoutFrameProperties.WorkspaceVersion = Controls.WorkspaceVersionType.TeltaTro152OrHigher;
            }
        }

        /// <summary>
        /// setup the passed-in style properties from this shape
        /// </summary>
        /// <param name="layoutFrameProperties">the LayoutFrameProperties to fill in</param>
        /// <returns>true/false if successful</returns>
        public bool SetupStyleProperties(LayoutFrameProperties layoutFrameProperties)
        {
            bool success = false;
            if (layoutFrameProperties != null)
            {
                // The line type stays Vector unless a line yields non-empty geometry bounds.
                layoutFrameProperties.LineType = LayoutFrameProperties.BasicLineType.Vector;
                short penWidth;
                Brush borderBrush;
                if (IsLinear)
                {
                    GetShapeLineStyle(out borderBrush, out penWidth);
                    layoutFrameProperties.BorderColor = borderBrush;
                    layoutFrameProperties.BorderPenWidth = penWidth;
                    layoutFrameProperties.ShowLinePicker = true;
                    CanvasLineShape canvasLineShape = CanvasShape as CanvasLineShape;
                    if (canvasLineShape != null)
                    {
                        Rect rectangle = canvasLineShape.GetGeometryMbr(0, 0);
                        // The geometry bounds can be empty before a layout pass. One forced pass
                        // is tried, and if they are still empty the type stays Vector.
                        if (rectangle.IsEmpty)
                        {
                            UpdateLayout();
                            rectangle = canvasLineShape.GetGeometryMbr(0, 0);
                        }
                        if (!rectangle.IsEmpty)
                        {
                            // Zero width is tested first, so a line whose two points coincide is
                            // reported as VerticalLine.
                            if (WpfHelper.DoublesEqual(0, rectangle.Width))
                            {
                                layoutFrameProperties.LineType = LayoutFrameProperties.BasicLineType.VerticalLine;
                            }
                            else if (WpfHelper.DoublesEqual(0, rectangle.Height))
                            {
                                layoutFrameProperties.LineType = LayoutFrameProperties.BasicLineType.HorizontalLine;
                            }
                            else
                            {
                                layoutFrameProperties.LineType = LayoutFrameProperties.BasicLineType.AngledLine;
                            }
                        }
                    }
                }
                else
                {
                    Brush foregroundBrush;
                    GetShapeFillStyle(out foregroundBrush);
                    GetShapeLineStyle(out borderBrush, out penWidth);
                    layoutFrameProperties.ForegroundColor = foregroundBrush;
                    // The background takes the same brush as the foreground.
                    layoutFrameProperties.BackgroundColor = foregroundBrush;
                    layoutFrameProperties.BorderColor = borderBrush;
                    layoutFrameProperties.BorderPenWidth = penWidth;
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Get min width and height.
        /// Basically, these are fake so we don't have a problem with a ShapeFrame being
        /// too small to interact with.  They are a safety valve.
        /// </summary>
        /// <param name="minWidthWpf">minimum width in wpf pixels</param>
        /// <param name="minHeightWpf">minimum height in wpf pixels</param>
        /// <returns>true/false if successful</returns>
        public bool GetMinDimensions(out double minWidthWpf, out double minHeightWpf)
        {
            bool success = false;
            minWidthWpf = 0;
            minHeightWpf = 0;
            if (CanvasShape != null)
            {
                // Lines may have a zero minimum so they can be perfectly flat. Other shapes read
                // their minimums from HostingDesignerItem, which must be set.
                if (CanvasShape is CanvasLineShape)
                {
                    minWidthWpf = 0;
                    minHeightWpf = 0;
                }
                else
                {
                    minWidthWpf = HostingDesignerItem.MinWidth;
                    minHeightWpf = HostingDesignerItem.MinHeight;
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// show Line or Shape Style picker (applies to 1 Shape)
        /// </summary>
        public void ShowStylePicker()
        {
            if (Shape == null)
            {
                return;
            }
            List<DesignerItem> designerItems = new List<DesignerItem> { HostingDesignerItem };
            Controller.ShowFrameStyleDialog(designerItems, IsLinear);
        }

        /// <summary>
        /// Sets the MinHeight/MinWidth of the hosting, so can be dragged to 1 pixel and not clipped
        /// </summary>
        public void SetShapeMinimums()
        {
            if (HostingDesignerItem == null)
            {
                return;
            }
            // A 1-pixel minimum lets the frame be dragged down to a single pixel.
            HostingDesignerItem.MinHeight = 1;
            HostingDesignerItem.MinWidth = 1;
        }

        #endregion

        #region static Create methods

        private static double GetPenWidthAsWpf(ILayoutController controller, LayoutFrameProperties layoutFrameProperties, short penWidth, out bool isPixels)
        {
            isPixels = false;
            // A null controller or properties gives a width of 0 with isPixels false.
            if (controller == null || layoutFrameProperties == null)
            {
                return 0d;
            }
            double wpfPenWidth = controller.PenWidthToWpfPixels(penWidth, out isPixels);
            return wpfPenWidth;

        }

        /// <summary>
        /// creates something WPF can band with
        /// </summary>
        private static double GetWidthHeightPenWidth(ILayoutController controller, LayoutFrameProperties layoutFrameProperties, short penWidth, out bool isPixels, out double width, out double height)
        {
            isPixels = false;
            width = 0;
            height = 0;
            if (controller == null || layoutFrameProperties == null)
            {
                return 0d;
            }
            double wpfPenWidth = GetPenWidthAsWpf(controller, layoutFrameProperties, penWidth, out isPixels);

            // Make sure ShapeFrame Has Minimum Height & Width
            width = (layoutFrameProperties.Width <= 0) ? 1.0 : WpfHelper.InchesToWpfPixels(layoutFrameProperties.Width);
            height = (layoutFrameProperties.Height <= 0) ? 1.0 : WpfHelper.InchesToWpfPixels(layoutFrameProperties.Height);
            return wpfPenWidth;
        }

        /// <summary>
        /// Create an ellipse with the indicated properties.
        /// </summary>
        public static ShapeFrameControl CreateEllipseFrame(ILayoutController controller, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            // Any exception while building is swallowed and the method returns null, so callers
            // must check the result.
            try
            {
                bool isPixels;
                double width;
                double height;
                var wpfPenWidth = GetWidthHeightPenWidth(controller, layoutFrameProperties, penWidth, out isPixels, out width, out height);
                CanvasShape canvasShape = CanvasShape.Create(new Ellipse()
                {
                    Fill = foregroundBrush,
                    StrokeThickness = wpfPenWidth,
                    Stroke = borderBrush,
                    Width = width,
                    Height = height
                }, WpfHelper.InchesToWpfPixels(layoutFrameProperties.X1), WpfHelper.InchesToWpfPixels(layoutFrameProperties.Y1), width, height, false, isPixels);
                // A null CanvasShape is thrown here, caught below, and turns into a null result.
                if (canvasShape == null)
                {
                    throw new System.ArgumentNullException("canvasShape");
                }

                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// Create a rectangle with the indicated properties.
        /// </summary>
        public static ShapeFrameControl CreateRectangleFrame(ILayoutController controller, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                bool isPixels;
                double width;
                double height;
                double wpfPenWidth = GetWidthHeightPenWidth(controller, layoutFrameProperties, penWidth, out isPixels, out width, out height);
                CanvasShape canvasShape = CanvasShape.Create(new Rectangle()
                {
                    Fill = foregroundBrush,
                    StrokeThickness = wpfPenWidth,
                    Stroke = borderBrush,
                    Width = width,
                    Height = height
                }, WpfHelper.InchesToWpfPixels(layoutFrameProperties.X1), WpfHelper.InchesToWpfPixels(layoutFrameProperties.Y1), width, height, false, isPixels);
                if (canvasShape == null)
                {
                    throw new System.ArgumentNullException("canvasShape");
                }

                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// Create a Rounded rectangle with the indicated properties.
        /// </summary>
        public static ShapeFrameControl CreateRoundedRectangleFrame(double radiusX, double radiusY, ILayoutController controller, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                bool isPixels;
                double width;
                double height;
                double wpfPenWidth = GetWidthHeightPenWidth(controller, layoutFrameProperties, penWidth, out isPixels, out width, out height);
                // Radii arrive in inches and are converted like every other dimension.
                double radX = WpfHelper.InchesToWpfPixels(radiusX);
                double radY = WpfHelper.InchesToWpfPixels(radiusY);
                // The true argument marks the CanvasShape as rounded, unlike the plain rectangle.
                CanvasShape canvasShape = CanvasShape.Create(new Rectangle()
                {
                    Fill = foregroundBrush,
                    StrokeThickness = wpfPenWidth,
                    Stroke = borderBrush,
                    Width = width,
                    Height = height,
                    RadiusX = radX,
                    RadiusY = radY
                }, WpfHelper.InchesToWpfPixels(layoutFrameProperties.X1), WpfHelper.InchesToWpfPixels(layoutFrameProperties.Y1), width, height, true, isPixels);
                if (canvasShape == null)
                {
                    throw new System.ArgumentNullException("canvasShape");
                }

                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// Create a polyline.
        /// </summary>
        public static ShapeFrameControl CreatePolylineFrame(ILayoutController controller, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<System.Windows.Point> points)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                bool isPixels;
                double wpfPenWidth = GetPenWidthAsWpf(controller, layoutFrameProperties, penWidth, out isPixels);
                Polyline polyline = new Polyline()
                {
                    Fill = (Brush)Brushes.Transparent,
                    StrokeThickness = wpfPenWidth,
                    Stroke = borderBrush,
                };
                
                // A null point list gives a polyline with no points.
                if (points != null)
                {
                    foreach (System.Windows.Point point in points)
                    {
                        polyline.Points.Add(new System.Windows.Point(WpfHelper.InchesToWpfPixels(point.X), WpfHelper.InchesToWpfPixels(point.Y)));
                    }
                }
                CanvasPolylineShape canvasShape = new CanvasPolylineShape(polyline, isPixels);
                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// Create a polygon.
        /// </summary>
        public static ShapeFrameControl CreatePolygonFrame(ILayoutController controller, Brush fillBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, List<System.Windows.Point> points)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                bool isPixels;
                double wpfPenWidth = GetPenWidthAsWpf(controller, layoutFrameProperties, penWidth, out isPixels);
                Polygon polygon = new Polygon()
                {
                    Fill = fillBrush,
                    StrokeThickness = wpfPenWidth,
                    Stroke = borderBrush,
                };
                
                if (points != null)
                {
                    System.Windows.Point origin = new System.Windows.Point(); ;
                    for (int index = 0; index < points.Count; index++)
                    {
                        bool add = true;
                        // Polygon closes itself, so a final point equal to the first is dropped.
                        // The test is exact equality on the inch values. (0,0),(1,0),(1,1),(0,0)
                        // keeps three points.
                        System.Windows.Point lastMouseUp = points[index];
                        // A single-point list takes this branch, so its only point is always kept.
                        if (index == 0)
                        {
                            origin = lastMouseUp;
                        }
                        else if (index == points.Count - 1 &&
                            lastMouseUp == origin)
                        {
                            // last is same as first, so we don't want to add it
                            add = false;
                        }
                        if (add)
                        {
                            polygon.Points.Add(new System.Windows.Point(WpfHelper.InchesToWpfPixels(lastMouseUp.X), WpfHelper.InchesToWpfPixels(lastMouseUp.Y)));
                        }
                    }
                }
 
                CanvasPolygonShape canvasShape = new CanvasPolygonShape(polygon, isPixels);
                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// Create a line.
        /// Line creation is a combination of creating the actual line shape
        /// and setting the points collection, and this needs to happen *before* FinishShapeFrame,
        /// because without the points collection, WPF cannot know how big to make the line.
        ///
        /// The passed-in points are in inches and are converted to wpf pixels here.
        /// </summary>
        public static ShapeFrameControl CreateLineFrame(ILayoutController controller, Brush foregroundBrush, Brush borderBrush, short penWidth, LayoutFrameProperties layoutFrameProperties, double x1, double y1, double x2, double y2)
        {
            ShapeFrameControl shapeFrameControl = null;
            if (controller == null || layoutFrameProperties == null)
            {
                return null;
            }
            try
            {
                double x1Pixels = WpfHelper.InchesToWpfPixels(x1);
                double y1Pixels = WpfHelper.InchesToWpfPixels(y1);
                double x2Pixels = WpfHelper.InchesToWpfPixels(x2);
                double y2Pixels = WpfHelper.InchesToWpfPixels(y2);
                bool isPixels;
                double wpfPenWidth = GetPenWidthAsWpf(controller, layoutFrameProperties, penWidth, out isPixels);
                // The end points go both into the Polyline and into MousePoint1 and MousePoint2,
                // all in WPF pixels.
                CanvasLineShape canvasShape = new CanvasLineShape(
                        new Polyline()
                                {
                                    Fill = foregroundBrush,
                                    StrokeThickness = wpfPenWidth,
                                    Stroke = borderBrush,
                                    Points = { new System.Windows.Point(x1Pixels, y1Pixels), new System.Windows.Point(x2Pixels, y2Pixels) }
                                }, isPixels)
                                {
                                    MousePoint1 = new System.Windows.Point(x1Pixels, y1Pixels),
                                    MousePoint2 = new System.Windows.Point(x2Pixels, y2Pixels)
                                };

                shapeFrameControl = FinishShapeFrame(controller, layoutFrameProperties, canvasShape);
            }
            catch (System.Exception)
            {
            }
            return shapeFrameControl;
        }

        /// <summary>
        /// FinishShapeFrame
        /// </summary>
        private static ShapeFrameControl FinishShapeFrame(ILayoutController controller, LayoutFrameProperties layoutFrameProperties, CanvasShape canvasShape)
        {
            // The bounds must be computed before the control is built. The properties are
            // overwritten with the shape's actual size and position in inches.
            InitFrameBounds(layoutFrameProperties, canvasShape);
            return new ShapeFrameControl(controller, canvasShape);
        }

        /// <summary>
        /// Obtain the actual height and width from the Shape.
        /// </summary>
        private static void InitFrameBounds(LayoutFrameProperties layoutFrameProperties, CanvasShape canvasShape)
        {
            // InitVisualBounds must run before Shape.Width, Shape.Height, Left and Top are read.
            canvasShape.InitVisualBounds();

            layoutFrameProperties.Height = WpfHelper.WpfPixelsToInches(canvasShape.Shape.Height);
            layoutFrameProperties.Width = WpfHelper.WpfPixelsToInches(canvasShape.Shape.Width);
            layoutFrameProperties.X1 = WpfHelper.WpfPixelsToInches(canvasShape.Left);
            layoutFrameProperties.Y1 = WpfHelper.WpfPixelsToInches(canvasShape.Top);

            // The z-index goes on the Shape itself, taken from the properties.
            Canvas.SetZIndex(canvasShape.Shape, layoutFrameProperties.ZIndex);
        }
        #endregion
    }
}
