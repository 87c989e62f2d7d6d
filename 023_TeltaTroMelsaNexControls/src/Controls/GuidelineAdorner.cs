/*
 * GuidelineSet keeps its own list of guidelines and answers whether it is empty or holds any
 * horizontal or vertical ones. GuidelineAdorner draws one guideline over its canvas at
 * ReferencePosition and lets the user drag it with the left mouse button. Button-down captures the
 * mouse, each move while captured sets ReferencePosition from the pointer, and button-up releases
 * capture. Every change of ReferencePosition invalidates the visual, so OnRender redraws the line
 * at the new place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The guidelines of a designer canvas, in the order they were added.
    /// </summary>
    public class GuidelineSet : IEnumerable<GuidelineAdorner>
    {
        private readonly List<GuidelineAdorner> _guidelines;

        public GuidelineSet(IEnumerable<GuidelineAdorner> guidelines)
        {
            // Copies the items at construction, so later changes to the passed sequence are not
            // seen here; a null sequence makes the List constructor throw.
            _guidelines = new List<GuidelineAdorner>(guidelines);
        }

        public bool IsEmpty => _guidelines.Count == 0;

        /// <summary>
        /// Any on an empty list gives false, so an empty set has neither horizontal nor vertical
        /// guidelines.
        /// </summary>
        public bool HasHorizontalGuidelines => _guidelines.Any(g => g.Orientation == GuidelineOrientation.Horizontal);

        public bool HasVerticalGuidelines => _guidelines.Any(g => g.Orientation == GuidelineOrientation.Vertical);

        public IEnumerator<GuidelineAdorner> GetEnumerator()
        {
            return _guidelines.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A guideline across a designer canvas: a horizontal line at Y = ReferencePosition or a
    /// vertical one at X = ReferencePosition (canvas coordinates). It can be dragged to another
    /// position; the selected items snap to it through the canvas's SnapTo*Guideline.
    /// </summary>
    public class GuidelineAdorner : Adorner
    {
        /// <summary>
        /// Width in pixels of the invisible grab line drawn under the 1-pixel dashed line.
        /// </summary>
        private const double HitThickness = 6;
        private readonly DesignerCanvas _canvas;
        private double _referencePosition;
        /// <summary>
        /// Set only by a successful mouse capture in button-down; moves and button-up do nothing
        /// unless it is true.
        /// </summary>
        private bool _dragging;

        public GuidelineAdorner(DesignerCanvas canvas, GuidelineOrientation orientation, double referencePosition)
            : base(canvas)
        {
            _canvas = canvas;
            Orientation = orientation;
            _referencePosition = referencePosition;
            // The cursor shows the drag direction: a horizontal line moves up and down, a vertical
            // one left and right.
            Cursor = orientation == GuidelineOrientation.Horizontal ? Cursors.SizeNS : Cursors.SizeWE;
        }

        public GuidelineOrientation Orientation { get; }

        public double ReferencePosition
        {
            get { return _referencePosition; }
            set
            {
                _referencePosition = value;
                // Without this the line would keep its old place on screen until something else
                // triggered a redraw.
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The line spans the whole rendered width or height of the canvas, read again on each
            // render.
            var size = AdornedElement.RenderSize;
            Point from, to;
            if (Orientation == GuidelineOrientation.Horizontal)
            {
                from = new Point(0, _referencePosition);
                to = new Point(size.Width, _referencePosition);
            }
            else
            {
                from = new Point(_referencePosition, 0);
                to = new Point(_referencePosition, size.Height);
            }
            // A wide transparent line under the visible one makes the guideline easy to grab.
            drawingContext.DrawLine(new Pen(Brushes.Transparent, HitThickness), from, to);
            var pen = new Pen(new SolidColorBrush(_canvas.GuidelineColor), 1) { DashStyle = DashStyles.Dash };
            drawingContext.DrawLine(pen, from, to);
            if (_canvas.ShowGuidelineRuler)
            {
                // A small marker at the ruler end of the line.
                var marker = new StreamGeometry();
                using (var ctx = marker.Open())
                {
                    // A closed, filled triangle pointing at the line's start. For a horizontal
                    // line at Y = 100 the points are (0,100), (8,96) and (8,104).
                    ctx.BeginFigure(from, true, true);
                    if (Orientation == GuidelineOrientation.Horizontal)
                    {
                        ctx.LineTo(new Point(from.X + 8, from.Y - 4), false, false);
                        ctx.LineTo(new Point(from.X + 8, from.Y + 4), false, false);
                    }
                    else
                    {
                        ctx.LineTo(new Point(from.X - 4, from.Y + 8), false, false);
                        ctx.LineTo(new Point(from.X + 4, from.Y + 8), false, false);
                    }
                }
                // Filled with the guideline colour and drawn without an outline.
                drawingContext.DrawGeometry(pen.Brush, null, marker);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // If capture fails, _dragging stays false and the guideline is not moved.
            _dragging = CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging && e.LeftButton == MouseButtonState.Pressed)
            {
                var p = e.GetPosition(_canvas);
                // The position is taken in canvas coordinates and clamped at 0, so dragging above
                // or left of the canvas, say to Y = -12, leaves the line at 0.
                ReferencePosition = Math.Max(0, Orientation == GuidelineOrientation.Horizontal ? p.Y : p.X);
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_dragging)
            {
                _dragging = false;
                // Releasing capture ends the drag; later moves leave the position unchanged.
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }
    }
}
