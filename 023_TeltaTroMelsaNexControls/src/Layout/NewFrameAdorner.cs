/*
 * Draws a dashed gray rubber-band rectangle over a LayoutCanvas while the left button is dragged.
 * The start point comes from the constructor, and each move updates the end point and redraws. On
 * mouse up the adorner removes itself from the canvas's adorner layer and passes the release point
 * to the canvas to finish creating a new empty frame.
 */
namespace TeltaTro.MelsaNex.Controls.Layout
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    public class NewFrameAdorner : Adorner
    {
        private readonly LayoutCanvas _canvas;
        private Nullable<Point> _endPoint;
        private readonly Pen _rubberbandPen;
        private Nullable<Point> _startPoint;

        public NewFrameAdorner(LayoutCanvas canvas, Nullable<Point> dragStartPoint)
            : base(canvas)
        {
            _canvas = canvas;
            _startPoint = dragStartPoint;
            _rubberbandPen = new Pen(Brushes.Gray, 1.0);
            // A one-element dash array repeats the same length for dash and gap, here 2 pen
            // widths, shifted by an offset of 1.
            _rubberbandPen.DashStyle = new DashStyle(new double[] { 2.0 }, 1.0);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Capture keeps move and up events coming to the adorner after the pointer leaves
                // it.
                if (!this.IsMouseCaptured)
                    this.CaptureMouse();

                _endPoint = e.GetPosition(this);
                this.InvalidateVisual();
            }
            else
            {
                if (this.IsMouseCaptured) 
                    this.ReleaseMouseCapture();
            }

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured) 
                this.ReleaseMouseCapture();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(_canvas);
            if (layer != null) 
                layer.Remove(this);

            e.Handled = true;
            if (_canvas != null)
            {
                // The release point is measured relative to the canvas, not the adorner.
                _canvas.CompleteNewEmptyFrame(e.GetPosition(_canvas));
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Without a background the OnMouseMove event would not be fired
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(this.RenderSize));

            // Nothing is drawn until the first move sets an end point, or at all if the start
            // point is null.
            if (_startPoint.HasValue && _endPoint.HasValue)
                dc.DrawRectangle(Brushes.Transparent, _rubberbandPen, new Rect(_startPoint.Value, _endPoint.Value));
        }
    }
}
