/*
 * A read-only list of PointWithData, used as a chart's data points.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class ReadOnlyPointCollection : ReadOnlyCollection<PointWithData>
    {
        public ReadOnlyPointCollection()
            : base(new List<PointWithData>()) { }
        /// <summary>
        /// Wraps the given list without copying it.
        /// </summary>
        public ReadOnlyPointCollection(List<PointWithData> list)
            : base(list) { }
        public ReadOnlyPointCollection(IEnumerable<Point> list)
            : base(new List<PointWithData>()) 
        {
            // Each point becomes a PointWithData with no data.
            foreach (Point p in list)
            {
                Items.Add(new PointWithData(p));
            }
        }
    }
}
