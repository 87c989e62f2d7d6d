/*
 * Draws every data series of the chart into one container visual and handles click selection. On
 * load, the series visuals go into the container and a 30 ms timer starts. Invalidate only sets
 * flags. Each tick, a Scale, Zoom, DataCollection or null change, or an offset far from the last
 * rebuild, replaces the container and redraws every series. Otherwise only dirty series are
 * redrawn. All redraws and swaps are queued on the dispatcher at Loaded priority, and Offset
 * changes just translate the container.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    class DataPanel : ChartPanel
    {
        /// <summary>
        /// _isDirty asks the next tick for a full rebuild, and _isOffset asks it to reposition. The
        /// threshold point is the container offset at the last offset-triggered rebuild.
        /// </summary>
        private bool _isDirty = false;
        private bool _isOffset = false;
        private DrawingVisual _visual;
        private Point _offsetInvalidateThreashold = new Point(0, 0);

        public DataPanel()
        {
            
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // The handler is attached to the chart, so clicks anywhere on the chart are handled.
            // The position is still measured relative to this panel.
            _chart.MouseLeftButtonDown +=
                (o, e) => OnMouseLeftButtonDown(e);

            _visual = new DrawingVisual();
            if (_chart.UseBitmapCache()) 
                _visual.CacheMode = new BitmapCache {SnapsToDevicePixels = true, EnableClearType = true, RenderAtScale = 1};

            foreach (DataSeries series in _chart.DataCollection)
            {
                // Placeholder series have no visual to add.
                if (series is NullDataSeries) continue;
                _visual.Children.Add(series.Visual);
            }

            _visuals.Add(_visual);

            // The container is positioned before the first tick.
            OffsetPanel();

            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Render)
            {Interval = TimeSpan.FromMilliseconds(30)};
            timer.Tick +=
                (o, e) => InvalidateItems();
            timer.Start();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Nothing happens before load or when the chart disallows selection.
            if (_chart == null || !_chart.AllowSelection) return;
            Point ptHitTest = e.GetPosition(this);

            EllipseGeometry hitArea = new EllipseGeometry(ptHitTest, 10, 10);

            // Perform the hit test against a given portion of the visual object tree.
            HitTestResult result = VisualTreeHelper.HitTest(this, ptHitTest);
            // When the exact point misses, a 5 x 5 grid of points is tried row by row from the
            // top-left, up to 2 px away. The first hit wins, which gives thin lines a small click
            // tolerance.
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-2, ptHitTest.Y-2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-1, ptHitTest.Y-2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X, ptHitTest.Y-2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+1, ptHitTest.Y-2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+2, ptHitTest.Y-2));

            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-2, ptHitTest.Y-1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-1, ptHitTest.Y-1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X, ptHitTest.Y-1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+1, ptHitTest.Y-1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+2, ptHitTest.Y-1));

            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-2, ptHitTest.Y));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-1, ptHitTest.Y));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+1, ptHitTest.Y));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+2, ptHitTest.Y));

            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-2, ptHitTest.Y+1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-1, ptHitTest.Y+1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X, ptHitTest.Y+1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+1, ptHitTest.Y+1));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+2, ptHitTest.Y+1));

            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-2, ptHitTest.Y+2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X-1, ptHitTest.Y+2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X, ptHitTest.Y+2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+1, ptHitTest.Y+2));
            if (result == null) result = VisualTreeHelper.HitTest(this, new Point(ptHitTest.X+2, ptHitTest.Y+2));

            if (result != null)
            {
                  // Perform action on hit visual object.
                HitTestCallback(result);
            }
        }

        public HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            // The exact type is compared, so a hit on a DrawingVisual subclass selects nothing.
            if (result.VisualHit.GetType() == typeof (DrawingVisual))
            {
                foreach (DataSeries series in _chart.DataCollection)
                {
                    if (series is NullDataSeries) continue;
                    if (series.Visual.Equals((DrawingVisual) result.VisualHit))
                    {
                        // Selecting a series clears any other selection, and clicking a selected
                        // series deselects it. Example: with A selected, clicking B leaves only B
                        // selected, and clicking B again selects none.
                        if (!series.IsSelected && _chart.SelectedDataSeries != null) _chart.SelectedDataSeries.IsSelected = false;

                        series.IsSelected = !series.IsSelected;
                        break;
                    }
                }
            }

            // Stop the hit test enumeration of objects in the visual tree.
            return HitTestResultBehavior.Stop;
        }

        public override void Invalidate(string propertyName)
        {
            if (_chart == null) return;
            // Scale, Zoom, a new data collection or the initial null call all need a full redraw.
            // Offset only moves the container.
            if (propertyName == null || 
                propertyName == "Scale" || 
                propertyName == "Zoom" || 
                propertyName == "DataCollection") _isDirty = true;
            if (propertyName == "Offset") _isOffset = true;
        }

        private void OffsetPanel()
        {
            // The container is shifted by the negated offset and anchored at the panel's bottom
            // edge, so data y = 0 lies on the bottom.
            double X = -_chart.Offset.X;
            double Y = _chart.ChartPanelHeight + _chart.Offset.Y;

            // A rebuild is forced once the offset drifts more than 256 px from the last rebuild
            // point. Example: with the threshold X at 0, offset.X 200 only translates, while 300
            // gives X = -300, which resets the threshold and rebuilds.
            if (Math.Abs(X - _offsetInvalidateThreashold.X) > 256 ||
                Math.Abs(Y - _offsetInvalidateThreashold.Y) > 256)
            {
                _offsetInvalidateThreashold = new Point(X,Y);
                _isDirty = true;
            }

            Vector offset = new Vector(X, Y);
            _visual.Offset = offset;
        }

        private void InvalidateItems()
        {
            bool draw = false;
            bool isDirty = false;

            if (_isDirty)
            {
                _isDirty = false;
                isDirty = true;
                draw = true;
                _visual.Children.Clear();
                // The replacement container keeps the current offset, so the redrawn series do not
                // jump.
                _visual = new DrawingVisual {Offset = _visual.Offset};
                if (_chart.UseBitmapCache())
                    _visual.CacheMode = new BitmapCache
                                                {SnapsToDevicePixels = true, EnableClearType = true, RenderAtScale = 1};

                using (DrawingContext drawingContext = _visual.RenderOpen())
                {
                    // A null fill and pen keep this panel-sized rectangle out of hit testing.
                    drawingContext.DrawRectangle(null, null, new Rect(0, 0, ActualWidth, ActualHeight));
                }
            }

            foreach (DataSeries series in _chart.DataCollection)
            {
                if (series is NullDataSeries) continue;
                // After a rebuild every series is redrawn into the new container. Otherwise only
                // series that report IsDirty are redrawn.
                if (series.IsDirty || isDirty)
                {
                    if (!draw)
                    {
                        draw = true;
                    }
                    // Series redraws run later at Loaded priority, not inside the timer tick.
                    Dispatcher.BeginInvoke(new Action<DataSeries>(InvalidateSeries),
                                           DispatcherPriority.Loaded, new object[] {series});
                }
            }

            if (draw)
            {
                // This swap is queued after the series jobs at the same priority, so it runs after
                // they have filled the new container.
                Dispatcher.BeginInvoke(new Action(delegate
                                                      {
                                                          _visuals.Clear();
                                                          _visuals.Add(_visual);
                                                      }),
                                       DispatcherPriority.Loaded, new object[] {});
            }

            if (_isOffset)
            {
                // The move is queued like the redraws, so it runs after any rebuild queued in this
                // tick.
                Dispatcher.BeginInvoke(new Action(OffsetPanel),
                                       DispatcherPriority.Loaded, new object[] {});
            }
        }

        private void InvalidateSeries(DataSeries series)
        {
            // The visual is removed before redrawing and re-added afterwards, so it sits in the
            // current container exactly once.
            if (_visual != null) _visual.Children.Remove(series.Visual);
            series.MakeTidy(_chart);
            if (_visual != null) _visual.Children.Add(series.Visual);
        }

        protected override void RenderVisuals()
        {
        }

    }
}
