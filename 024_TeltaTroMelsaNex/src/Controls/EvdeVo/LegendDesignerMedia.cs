using TeltaTro.MelsaNex.Base;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeltaTro.MelsaNex.Controls.EvdeVo
{
    public class LegendDesignerMedia
    {
        /// <summary>
        /// Prepare the view for export to a clipboard
        /// </summary>
        /// <param name="view"></param>
        /// <param name="width">Width in Logical Units</param>
        /// <param name="height">Height in Logical Units</param>
        /// <param name="hRes">Horizontal resolution DPI</param>
        /// <param name="vRes">Vertical resolution DPI</param>
        /// <param name="scale">Scaling factor to produce final bitmap</param>
        /// <param name="bitmapWidth">Width of final bitmap in Device Space</param>
        /// <param name="bitmapHeight">Height of final bitmap In Device Space</param>
        /// <returns></returns>
        public static Visual BeginTiling(ILegendDesignerView view, double width, double height, double hRes, double vRes, double scale,
                                         out double bitmapWidth, out double bitmapHeight)
        {
            Visual visual = null;
            // The sizes start at zero so that a failed preparation returns a null visual with zero
            // sizes.
            bitmapWidth = bitmapHeight = 0.0;
            LegendDesignerControl legendDesignerControl = view as LegendDesignerControl;

            try
            {
                // Only a LegendDesignerControl carries the designer canvas that the export reads,
                // so any other view yields a null visual.
                if (legendDesignerControl == null)
                    throw new ApplicationException("Argument Exception: view was not a LagendDesignerControl->prepareViewForClipboardExport");

                visual = CreateCanvasForPrintOrExport(legendDesignerControl);
                // The bitmap size is passed through as given; hRes, vRes and scale are not used
                // here.
                bitmapWidth = width;
                bitmapHeight = height;
            }
            catch (ApplicationException ex)
            {
            }
            return visual;
        }

        private static Canvas CreateCanvasForPrintOrExport(LegendDesignerControl legendDesignerControl)
        {
            var tt = legendDesignerControl.Content;
            // A control with no content, or content that is not a FrameworkElement, has nothing to
            // render, so null is returned.
            if (tt == null)
                return null;

            var cc = tt as FrameworkElement;
            if (cc == null)
                return null;

            double scrollHorizontalOffset;
            double scrollVerticalOffset;
            GetScrollOffsets(legendDesignerControl, out scrollHorizontalOffset, out scrollVerticalOffset);

            // The export canvas matches the designer canvas's laid-out size, so every frame keeps
            // the same coordinates it has on screen.
            Canvas canvasFull = new Canvas
            {
                Background = new SolidColorBrush(Colors.Transparent),
                Width = legendDesignerControl._designerCanvas.ActualWidth,
                Height = legendDesignerControl._designerCanvas.ActualHeight
            };

            // Each visible frame is copied as a canvas painted with a brush of its content, placed
            // at the frame's own Left and Top. Hidden frames are left out of the output.
            foreach (DesignerItem di in legendDesignerControl._designerCanvas.Children)
            {
                if (di.Visibility == Visibility.Visible && di.Content is FrameworkElement)
                {
                    var frameworkElement = di.Content as FrameworkElement;
                    Canvas cv = CreateCanvasFromFrameworkElement(frameworkElement);
                    Canvas.SetLeft(cv, Canvas.GetLeft(di));
                    Canvas.SetTop(cv, Canvas.GetTop(di));
                    canvasFull.Children.Add(cv);
                }
            }
            // The canvas is never shown in a window, so it has to be measured and arranged here,
            // or it would have no layout size when rendered.
            canvasFull.Measure(new Size(legendDesignerControl._designerCanvas.ActualWidth, legendDesignerControl._designerCanvas.ActualHeight));
            canvasFull.Arrange(new Rect(0, 0, legendDesignerControl._designerCanvas.ActualWidth, legendDesignerControl._designerCanvas.ActualHeight));
            // When the view is not scrolled, the full canvas already starts at the visible origin.
            if (scrollHorizontalOffset.Equals(0.0) && scrollVerticalOffset.Equals(0.0))
            {
                return canvasFull;
            }
            else  // loop back to the showing portion
            {
                // When the view is scrolled, the canvas is redrawn shifted so that the visible
                // part starts at 0,0.
                return (CreateScrolledVisualBrush(canvasFull, scrollHorizontalOffset, scrollVerticalOffset));
            }
        }

        /// <summary>
        /// scrolled canvas provides 0 offset and require the actual offsets
        /// </summary>
        /// <param name="legendDesignerControl"></param>
        /// <param name="scrollHorizontalOffset"></param>
        /// <param name="scrollVerticalOffset"></param>
        private static void GetScrollOffsets(LegendDesignerControl legendDesignerControl, out double scrollHorizontalOffset, out double scrollVerticalOffset)
        {
            scrollHorizontalOffset = 0;
            scrollVerticalOffset = 0;
            // The offsets are only read when the canvas sits directly inside a ScrollViewer's
            // presenter. Otherwise both stay 0.
            var scv = VisualTreeHelper.GetParent(legendDesignerControl._designerCanvas) as ScrollContentPresenter;
            if (scv == null)  // not a scrolled canvas
                return;

            var offset = legendDesignerControl._designerCanvas.Margin;
            // The ScrollViewer offset is in scaled pixels, so it is divided by the canvas Scale
            // and the margin is taken off. For example, an offset of 200 at scale 2 with a left
            // margin of 10 gives 90.
            scrollHorizontalOffset = scv.ScrollOwner.HorizontalOffset / legendDesignerControl._designerCanvas.Scale - offset.Left;
            scrollVerticalOffset = scv.ScrollOwner.VerticalOffset / legendDesignerControl._designerCanvas.Scale - offset.Top;
        }

        /// <summary>
        /// Create a canvas from a DesignerItem (UserControl)
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <returns></returns>
        private static Canvas CreateCanvasFromFrameworkElement(FrameworkElement frameworkElement)
        {
            // The brush paints the frame's live visual at its current ActualWidth and
            // ActualHeight. A frame that has never been laid out gives a 0-by-0 canvas.
            VisualBrush vb = new VisualBrush(frameworkElement);
            return new Canvas
            {
                Width = frameworkElement.ActualWidth,
                Height = frameworkElement.ActualHeight,
                Background = vb
            };
        }


        /// <summary>
        /// Create a canvas painted with the scrolled portion of the full canvas
        /// </summary>
        /// <param name="fullCanvas"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <returns></returns>
        private static Canvas CreateScrolledVisualBrush(Canvas fullCanvas, double xOffset, double yOffset)
        {
            var canvasSize = new Size(fullCanvas.Width, fullCanvas.Height);
            // The absolute Viewbox starting at the offset shifts the full canvas up and left, so
            // the scrolled-in region lands at the top left. Stretch None keeps it at 1:1.
            VisualBrush vb = new VisualBrush(fullCanvas)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
                ViewboxUnits = BrushMappingMode.Absolute,
                TileMode = TileMode.None,
                Viewbox = new Rect(xOffset, yOffset, canvasSize.Width, canvasSize.Height)
            };

            var canvasPortion = new Canvas
            {
                Width = canvasSize.Width,
                Height = canvasSize.Height,
                Background = vb
            };
            // This canvas is also off-screen and needs its own layout pass before it can be
            // rendered.
            canvasPortion.Measure(new Size(canvasPortion.Width, canvasPortion.Height));
            canvasPortion.Arrange(new Rect(0, 0, canvasPortion.Width, canvasPortion.Height));
            return canvasPortion;
        }

        public static void EndTiling(Visual visual)
        {
        }

        /// <summary>
        /// render contents of view into a bitmap
        /// Return a RenderTargetBitmap to allow further manipulation if needed
        /// </summary>
        /// <param name="view"></param>
        /// <param name="width">Width in Logical Units</param>
        /// <param name="height">Height in Logical Units</param>
        /// <param name="hRes">Horizontal resolution DPI</param>
        /// <param name="vRes">Vertical resolution DPI</param>
        /// <returns></returns>
        public static RenderTargetBitmap RenderAsBitmap(ILegendDesignerView view, double width, double height, double hRes, double vRes)
        {
            LegendDesignerControl legendDesignerControl = view as LegendDesignerControl;
            RenderTargetBitmap rtb = null;

            try
            {
                if (legendDesignerControl == null)
                    throw new ApplicationException("Argument Exception: view was not a LagendDesignerControl->prepareViewForClipboardExport");

                // The requested size arrives in device units at hRes and vRes and is converted to
                // WPF pixels before any scale is computed.
                WpfHelper.ResizeToWpfPixels(ref width, ref height, hRes, vRes);

                var canvasFull = CreateCanvasForPrintOrExport(legendDesignerControl);

                Point topLeftFull = new Point(0, 0);
                Size logicalSize = new Size(width, height);    // the ultimate size might not be the same as the actual window size
                // but it may need to be scaled by pixels instead.

                double scale = 1.0;
                double actualScreenWidth = 1.0;
                double actualScreenHeigth = 1.0;

                // If the visible size cannot be read, scale stays 1. Otherwise the smaller ratio
                // fits both dimensions: 800x600 into a 400x200 view gives min(2, 3) = 2.
                if (legendDesignerControl.GetVisibleSize(ref actualScreenWidth, ref actualScreenHeigth))
                {
                    scale = Math.Min(width / actualScreenWidth, height / actualScreenHeigth);
                }

                rtb = WpfMedia.CreateRenderTargetBitmap(canvasFull, topLeftFull, logicalSize, hRes, vRes, scale, false);
            }
            catch (ApplicationException ex)
            {
            }
            // This is null when the view is not a LegendDesignerControl, because that exception is
            // swallowed.
            return rtb;
        }
    }
}
