/*
 * Draws a live mouse marker over the chart, either a dashed crosshair with axis readouts or a
 * popup box with both coordinates. A 30 ms timer started in OnLoaded calls MarkerVisuals. Each
 * time, MarkerVisuals builds fresh visuals and queues two Loaded-priority dispatcher calls: one
 * draws the chosen marker style into them and the next swaps them into the visual list. Pixel
 * positions are turned into data values with the base panel's offset, scale and zoom.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
  internal class MarkerPanel : GridLinesPanel
  {
    /// <summary>
    /// Red pens are only defaults until OnLoaded rebuilds both from the chart's marker brush.
    /// </summary>
    protected Pen _markerPen = new Pen(Brushes.Red, 1);
    protected Pen _markerPenSolid = new Pen(Brushes.Red, 1);

    public MarkerPanel()
    {

    }

    protected override void OnLoaded()
    {
      base.OnLoaded();
      _markerPen = new Pen(_chart.MarkerLineBrush, 1);
      // A dash pattern of 4 units drawn and 2 units gap gives the crosshair its dashed look. The
      // solid pen is used for the popup box and its leader line.
      _markerPen.DashStyle = new DashStyle() { Dashes = new DoubleCollection() { 4, 2 } };
      _markerPen.Freeze();

      _markerPenSolid = new Pen(_chart.MarkerLineBrush, 1);
      _markerPenSolid.Freeze();

      // Redrawing is driven by this timer and not by RenderVisuals, so the marker follows the
      // mouse about 33 times a second.
      DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Render);
      dt.Interval = TimeSpan.FromMilliseconds(30);
      dt.Tick += (o, e) =>
        {
          MarkerVisuals();
        };
      dt.Start();
    }

    /// <summary>
    /// Left empty, so the base panel's render path draws nothing here; all drawing comes from the
    /// timer.
    /// </summary>
    protected override void RenderVisuals()
    {
    }

    /// <summary>
    /// Clears the marker when the mouse is off the chart, when the panel is hidden, or when the
    /// style is NoMarker.
    /// </summary>
    protected void MarkerVisuals()
    {
      if (_chart.IsMouseOver && (bool)this.IsVisible)
      {
        if (_chart.MarkerStyle == MarkerStyle.NoMarker)
        {
          _visuals.Clear();
          return;
        }

        // New visuals are made on each tick, so the ones currently shown are never redrawn while
        // they are displayed.
        DrawingVisual markerShapeVisual = new DrawingVisual();
        DrawingVisual markerLabelsVisual = new DrawingVisual();
        DrawingVisual labelsBkVisual = null;
        if (_chart.UseBlurredBackgroundForText)
        {
          labelsBkVisual = new DrawingVisual()
          {
            Effect = _BlurrEffect
          };
        }

        // The crosshair is the default; only PopupMarker switches to the box renderer.
        Action<DrawingVisual, DrawingVisual, DrawingVisual> rend = RenderCrossHairMarker;
        if (_chart.MarkerStyle == MarkerStyle.PopupMarker)
          rend = RenderPopupMarker;

        // Both calls share one priority and run in the order queued, so the visuals are drawn
        // before they replace the list.
        this.Dispatcher.BeginInvoke(rend
          , DispatcherPriority.Loaded, markerShapeVisual, markerLabelsVisual, labelsBkVisual);
        this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
              _visuals.Clear();
              _visuals.Add(markerShapeVisual);
              _visuals.Add(labelsBkVisual);
              _visuals.Add(markerLabelsVisual);

            })
        , DispatcherPriority.Loaded);
      }
      else
        _visuals.Clear();
    }

    /// <summary>
    /// Shows a half-transparent rounded box holding the X and Y data values, joined to the mouse
    /// point by a short line.
    /// </summary>
    private void RenderPopupMarker(DrawingVisual markerVisual, DrawingVisual labelsVisual, DrawingVisual labelsBkVisual)
    {
      if (_chart.MarkerPoint == null)
        return;

      Point position = (Point)_chart.MarkerPoint;

      DrawingContext ctx = markerVisual.RenderOpen();
      DrawingContext ctxLb = labelsVisual.RenderOpen();
      DrawingContext ctxBk = null;
      if (labelsBkVisual != null)
        ctxBk = labelsBkVisual.RenderOpen();

      double chartPanelHeight = _chart.ChartPanelHeight;

      // Flips the pixel y and converts it to data units. For example, height 400, mouse y 100,
      // offset 0, scale 1 and zoom 2 give (400 - 100) * 1 / 2 = 150.
      double y = (chartPanelHeight - position.Y + _currentOffset.Y) * _currentScale.Y / _currentZoom.Y;

      double x = (position.X + _currentOffset.X) * _currentScale.X / _currentZoom.X;

      FormattedText ft = new FormattedText(_chart.XAxisLabel + ": " + x.ToString()
        + "\n" + _chart.YAxisLabel + ": " + y.ToString()
        , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 11, _chart.MarkerBackground);

      // By default the box sits below and to the right of the cursor; each axis flips to the other
      // side when there is room for the box plus a 30-pixel margin.
      double xdelta = position.X;
      double ydelta = position.Y;
      double xdeltaText = xdelta + 5;
      double ydeltaText = ydelta + 5;

      // For example, mouse x 200 and text width 80: 200 > 110, so xdelta becomes 90, and the box
      // spans x 95 to 185. That right edge is exactly position.X - 15, where the leader line
      // starts.
      if (xdelta > ft.Width + 30)
      {
        xdelta = xdelta - (ft.Width + 30);
        xdeltaText = position.X - 15;
      }

      if (ydelta > ft.Height + 30)
      {
        ydelta = ydelta - (ft.Height + 30);
        ydeltaText = position.Y - 15;
      }

      // The text is first drawn in the background brush into the blurred layer, five times over,
      // to form a halo.
      if (ctxBk != null)
      {
        int count = 5;
        while (count-- > 0)
          ctxBk.DrawText(ft, new Point(xdelta + 10, ydelta + 10));
      }

      // The same text object is then switched to the foreground brush for the sharp copy.
      ft.SetForegroundBrush(_chart.MarkerForeground);

      ctxLb.DrawText(ft, new Point(xdelta + 10, ydelta + 10));

      // The opacity applies only to the box and line until the matching Pop.
      ctx.PushOpacity(0.5);
      ctx.DrawRoundedRectangle(_chart.MarkerBackground, _markerPenSolid,
        new Rect(xdelta + 5, ydelta + 5, ft.Width + 10, ft.Height + 10), 5, 5);

      ctx.DrawLine(_markerPenSolid, new Point(xdeltaText, ydeltaText), position);
      ctx.Pop();

      ctx.Close();
      ctxLb.Close();

      if (ctxBk != null)
        ctxBk.Close();
    }

    /// <summary>
    /// Draws dashed horizontal and vertical lines through the mouse point across the whole panel.
    /// The Y value is labelled at the right edge and the X value at the top.
    /// </summary>
    private void RenderCrossHairMarker(DrawingVisual markerVisual, DrawingVisual labelsVisual, DrawingVisual labelsBkVisual)
    {
      if (_chart.MarkerPoint == null)
        return;

      Point position = (Point)_chart.MarkerPoint;

      DrawingContext ctx = markerVisual.RenderOpen();
      DrawingContext ctxLb = labelsVisual.RenderOpen();
      DrawingContext ctxBk = null;
      if (labelsBkVisual != null)
        ctxBk = labelsBkVisual.RenderOpen();

      double chartPanelWidth = _chart.ChartPanelWidth;
      double chartPanelHeight = _chart.ChartPanelHeight;

      double y = (chartPanelHeight - position.Y + _currentOffset.Y) * _currentScale.Y / _currentZoom.Y;

      ctx.DrawLine(_markerPen, new Point(0, position.Y), new Point(chartPanelWidth, position.Y));
      FormattedText ft = new FormattedText(y.ToString(), CultureInfo.GetCultureInfo("en-us"),
         FlowDirection.LeftToRight, new Typeface("Verdana"), 9, _chart.MarkerBackground);
      // Right alignment makes the draw point the text's right edge, so the Y label ends 5 pixels
      // inside the panel.
      ft.TextAlignment = TextAlignment.Right;

      if (ctxBk != null)
      {
        int count = 5;
        while (count-- > 0)
          ctxBk.DrawText(ft, new Point(chartPanelWidth - 5, position.Y + 5));
      }

      ft.SetForegroundBrush(_chart.MarkerForeground);

      ctxLb.DrawText(ft, new Point(chartPanelWidth - 5, position.Y + 5));

      double x = (position.X + _currentOffset.X) * _currentScale.X / _currentZoom.X;//положение в Х


      // The vertical line runs the full panel height. Its X label sits 5 pixels right of the line
      // and 5 pixels below the top.
      ctx.DrawLine(_markerPen, new Point(position.X, 0), new Point(position.X, chartPanelHeight));
      ft = new FormattedText(x.ToString()
        , CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 9, _chart.MarkerBackground);

      //We need to determine how many times this text is painted for total blur effect
      if (ctxBk != null)
      {
        int count = 5;
        while (count-- > 0)
          ctxBk.DrawText(ft, new Point(position.X + 5, 5));
      }

      ft.SetForegroundBrush(_chart.MarkerForeground);

      ctxLb.DrawText(ft, new Point(position.X + 5, 5));


      // These contexts are not in using blocks, so each is closed here to commit its drawing into
      // its visual.
      ctx.Close();
      ctxLb.Close();

      if (ctxBk != null)
        ctxBk.Close();
    }
  }
}
