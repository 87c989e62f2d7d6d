/*
 * Pairs a WPF Point with an optional payload object, and orders instances by X alone so that
 * sorted lists and binary searches over data points work along the X axis.
 */
using System.Windows;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class PointWithData : System.IComparable,
                                 System.IComparable<PointWithData>
    {
        private Point _point;
        private object _additionalData;

        public PointWithData() { }
        public PointWithData(Point point)
            : this()
        {
            _point = point;
        }
        public PointWithData(Point point, object data)
            : this(point)
        {
            _additionalData = data;
        }

        public PointWithData(double x, double y)
            : this(new Point(x, y)) { }
        public PointWithData(double x, double y, object data)
            : this(x, y)
        {
            _additionalData = data;
        }

        /// <summary>
        /// Returns the wrapped point; converting a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator Point(PointWithData p)
        {
            return p.Point;
        }

        public Point Point
        {
            get { return _point; }
            set { _point = value; }
        }
        public object Data
        {
            get { return _additionalData; }
            set { _additionalData = value; }
        }

        public double X
        {
            get { return _point.X; }
        }
        public double Y
        {
            get { return _point.Y; }
        }

        /// <summary>
        /// Compares X only: (1,5) against (1,9) gives 0, and (2,0) against (3,0) gives -1, so
        /// points sharing an X count as equal. A null other throws.
        /// </summary>
        public int CompareTo(PointWithData other)
        {
            return (this.X.CompareTo(other.X));
        }

        public int CompareTo(object obj)
        {
            // Any other object, null included, makes this instance compare as smaller (-1).
            if (obj is PointWithData)
            {
                return this.CompareTo(obj as PointWithData);
            }
            else { return -1; }
        }
    }
}
