/*
 * Hosts the chart's item visuals. A 30 ms Render-priority timer, started on load, walks the
 * chart's item collection and queues a redraw for each dirty item. Scale, Zoom and Offset changes
 * only reposition the existing visuals and never redraw them.
 */
using System;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    class ChartItemsPanel : ChartPanel
    {
        private bool _isDirty;

        public ChartItemsPanel()
        {

        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Render)
            { Interval = TimeSpan.FromMilliseconds(30) };
            timer.Tick +=
                (o, e) => InvalidateItems();
            timer.Start();
        }

        public override void Invalidate(string propertyName)
        {
            // Any other property name is ignored here. Items change appearance only through their
            // own IsDirty flag.
            if (propertyName == "Scale" || propertyName == "Zoom" || propertyName == "Offset")
            {
                foreach (ChartItem chartItem in _chart.ChartItemCollection)
                {
                    if (chartItem != null)
                        chartItem.OffsetVisual(_chart);
                }
            }
        }

        private void InvalidateItems()
        {
            foreach (ChartItem chartItem in _chart.ChartItemCollection)
            {
                if (chartItem.IsDirty || _isDirty)
                {
                    // Redraws are queued at Loaded priority rather than run inside the tick. An
                    // item still dirty on the next tick can therefore be queued again before the
                    // first job runs.
                    Dispatcher.BeginInvoke(new Action<ChartItem>(InvalidateItem),
                                           DispatcherPriority.Loaded, new object[] {chartItem});
                }
            }
            _isDirty = false;
        }

        private void InvalidateItem(ChartItem chartItem)
        {
            // The visual is removed before MakeTidy and added back after it, so it is never held
            // twice in the collection.
            _visuals.Remove(chartItem.Visual);
            chartItem.MakeTidy(_chart);
            _visuals.Add(chartItem.Visual);
        }

        protected override void RenderVisuals()
        {
        }
    }
}
