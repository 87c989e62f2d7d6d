/*
 * Draws the chart's outer frame: short tick marks and numeric labels along the left and bottom
 * edges, with an optional blurred halo behind the labels. RenderVisuals queues two dispatcher
 * calls at Loaded priority: the first draws ticks, labels and halo into three retained
 * DrawingVisuals, and the second rebuilds the panel's visual list from them. Tick positions come
 * from the spacing, scale, zoom, offset and start point held in the GridLinesPanel base. Every
 * fourth tick gets a label, counted so that the labelling stays in step with the start point.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
  internal class FramePanel : GridLinesPanel
  {
    /// <summary>
    /// Black is only the default until OnLoaded replaces this pen with one built from the chart's
    /// frame brush.
    /// </summary>
    protected Pen _framePen = new Pen(Brushes.Black, 1);

    DrawingVisual _frameTicksVisual = new DrawingVisual();
    DrawingVisual _frameLabelsVisual = new DrawingVisual();
    DrawingVisual _labelsBkVisual = new DrawingVisual();

    public FramePanel()
    {

      // The blur is set once here, so everything later drawn into this visual is blurred, which
      // turns its text into a soft halo.
      _labelsBkVisual.Effect = _BlurrEffect;
    }

    protected override void OnLoaded()
    {
      base.OnLoaded();
      // The chart is only read once the panel is loaded; freezing the pen makes it immutable so it
      // can be reused across renders.
      _framePen = new Pen(_chart.OuterFrameBrush, 1);
      _framePen.Freeze();
    }

    protected override void RenderVisuals()
    {
      // Clearing the visual list hides the frame entirely when the panel is not visible or the
      // chart asks for no outer frame.
      if (!(bool)this.IsVisible || (_chart != null && _chart.ShowOuterFrame == ChartOuterFrame.None))
      {
        _visuals.Clear();
        return;
      }
      // When blurred text backgrounds are off, this stays null and RenderFrameTicks skips every
      // halo drawing step.
      DrawingVisual labelsBkVisual = null;
      if (_chart.UseBlurredBackgroundForText)
        labelsBkVisual = _labelsBkVisual;

      // Both calls run at the same dispatcher priority, so they run in the order queued: the
      // visuals are redrawn before the second call puts them back into the list.
      this.Dispatcher.BeginInvoke(new Action<DrawingVisual, DrawingVisual, DrawingVisual>(RenderFrameTicks),
        DispatcherPriority.Loaded, _frameTicksVisual, _frameLabelsVisual, labelsBkVisual);

      this.Dispatcher.BeginInvoke(new ThreadStart(() =>
      {
        _visuals.Clear();
        _visuals.Add(_frameTicksVisual);
        _visuals.Add(labelsBkVisual);
        _visuals.Add(_frameLabelsVisual);
      }), DispatcherPriority.Loaded);
    }

    /// <summary>
    /// Redraws all three visuals in one pass: it walks the left edge and then the bottom edge in
    /// data steps, turns each step into a pixel position, draws a tick, and labels every fourth
    /// one.
    /// </summary>
    private void RenderFrameTicks(DrawingVisual ticksVisual, DrawingVisual labelsVisual, DrawingVisual labelsBkVisual)
    {
      DrawingContext ctxBk = null;
      using (DrawingContext ctx = ticksVisual.RenderOpen())
      {
        using (DrawingContext ctxLb = labelsVisual.RenderOpen())
        {
          double actualWidth = this.ActualWidth, actualHeight = this.ActualHeight;

          if (labelsBkVisual != null)
          {
            ctxBk = labelsBkVisual.RenderOpen();
            ctxBk.PushClip(new RectangleGeometry(new Rect(0, 0, actualWidth, actualHeight)));
          }

          // Every layer is clipped to the panel bounds so ticks and labels past the edges are cut
          // off.
          ctx.PushClip(new RectangleGeometry(new Rect(0, 0, actualWidth, actualHeight)));
          ctxLb.PushClip(new RectangleGeometry(new Rect(0, 0, actualWidth, actualHeight)));

          // i sets which tick is labelled first. For example, start 250 with spacing 50 gives 5 %
          // 4 = 1, so the first label lands three ticks later; start -100 gives 4 - 2 = 2.
          int i = (int)(Math.Abs(_startPoint.Y) / _currentSpacing.Y % 4);
          if (_startPoint.Y < 0)
            i = (int)(4 - Math.Abs(_startPoint.Y) / _currentSpacing.Y % 4);

          double startTick = Double.NaN;

          #region here we catch spacing changes and preventDividingbyZero - Double.PositiveInfinity or Double.NaN and do nothing
          if (Double.IsNaN(_currentSpacing.X) || Double.IsNaN(_currentSpacing.Y) || Double.IsInfinity(_currentSpacing.X) || Double.IsInfinity(_currentSpacing.Y) || _currentSpacing.X < Double.Epsilon || _currentSpacing.Y < Double.Epsilon)
            return;
          #endregion

          if ((_chart.ShowOuterFrame & ChartOuterFrame.Left) == ChartOuterFrame.Left)
          {
            // The loop covers the panel height in data units plus one extra step, so a tick can
            // still sit at the top edge.
            for (double y = 0d; y <= actualHeight * _currentScale.Y / _currentZoom.Y + _currentSpacing.Y; y += _currentSpacing.Y)
            {
              // Only the first tick position is fully converted from data to pixels; after that
              // each tick adds the same pixel step, spacing times zoom over scale.
              if (Double.IsNaN(startTick))
                startTick = ((y * _currentZoom.Y) - _currentOffset.Y * _currentScale.Y) / _currentScale.Y + _startPoint.Y * _currentZoom.Y / _currentScale.Y;
              else
                startTick += _currentSpacing.Y * _currentZoom.Y / _currentScale.Y;

              // The position is subtracted from the height because WPF's y axis points down while
              // the chart's points up.
              ctx.DrawLine(_framePen, new Point(4, actualHeight - startTick), new Point(0, actualHeight - startTick));

              // The post-increment moves the counter on every tick, so only ticks where it is a
              // multiple of four get a label.
              if ((i++) % 4 > 0)
                continue;

              //We need to determine how many times this text is painted for total blur effect
              FormattedText ftb = new FormattedText((y + _startPoint.Y).ToString()
               , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 9, Brushes.White);

              if (ctxBk != null)
              {
                // Drawing the same white text five times at one spot makes the blurred copy denser
                // behind the label.
                int count = 5;
                while (count-- > 0)
                  ctxBk.DrawText(ftb, new Point(5, actualHeight - startTick));
              }

              FormattedText ft = new FormattedText((y + _startPoint.Y).ToString()
                 , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 9, Brushes.White);
              // The halo text stays white while the readable label uses the chart's frame brush.
              ft.SetForegroundBrush(_chart.OuterFrameBrush);

              ctxLb.DrawText(ft, new Point(5, actualHeight - startTick));
            }
          }

          i = (int)(Math.Abs(_startPoint.X) / _currentSpacing.X % 4);
          if (_startPoint.X < 0)
            i = (int)(4 - Math.Abs(_startPoint.X) / _currentSpacing.X % 4);
          startTick = Double.NaN;
          // The bottom edge repeats the left edge's method on the X values, with its own label
          // phase and a fresh start tick.
          if ((_chart.ShowOuterFrame & ChartOuterFrame.Bottom) == ChartOuterFrame.Bottom)
          {
            for (double x = 0d; x <= actualWidth *_currentScale.X/_currentZoom.X + _currentSpacing.X; x+=_currentSpacing.X)
            {
              if (Double.IsNaN(startTick))
               startTick = ((x*_currentZoom.X)-_currentOffset.X*_currentScale.X)/_currentScale.X + _startPoint.X*_currentZoom.X/_currentScale.X;
              else
               startTick += _currentSpacing.X*_currentZoom.X/_currentScale.X;

              // Bottom ticks are 4 pixels long, rising from the lower edge.
              ctx.DrawLine(_framePen, new Point(startTick, actualHeight - 4), new Point(startTick, actualHeight));

              if ((i++) % 4 > 0)
              {
                continue;
              }

              //We need to determine how many times this text is painted for total blur effect
              FormattedText ftb = new FormattedText((x + _startPoint.X).ToString()
                , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 9, Brushes.White);

              // Bottom labels sit 15 pixels above the lower edge, with the halo drawn at the same
              // point.
              if (ctxBk != null)
              {
                int count = 5;
                while (count-- > 0)
                  ctxBk.DrawText(ftb, new Point(startTick, actualHeight - 15));
              }

              FormattedText ft = new FormattedText((x + _startPoint.X).ToString()
               , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 9, Brushes.White);
              ft.SetForegroundBrush(_chart.OuterFrameBrush);

              ctxLb.DrawText(ft, new Point(startTick, actualHeight - 15));
            }
          }

          // These Pops balance the PushClip calls made above. The halo context is not in a using
          // block, so it is closed by hand.
          ctx.Pop();
          ctxLb.Pop();

          if (ctxBk != null)
          {
            ctxBk.Pop();
            ctxBk.Close();
          }
        }
      }
    }
  }
}
