namespace TeltaTro.RasterEngine.UI.ChartControl
{
    /// <summary>
    /// A rectangle with sides parallel to the axes: the region a KdTree node covers.
    /// </summary>
    public class AxisAlignedRect
    {
        private readonly double _xMin, _yMin, _xMax, _yMax;

        public AxisAlignedRect(double xMin, double yMin, double xMax, double yMax)
        {
            _xMin = xMin;
            _yMin = yMin;
            _xMax = xMax;
            _yMax = yMax;
        }

        public double XMin { get { return _xMin; } }
        public double YMin { get { return _yMin; } }
        public double XMax { get { return _xMax; } }
        public double YMax { get { return _yMax; } }

        public bool Contains(Point2D p)
        {
            return p.X >= XMin && p.X <= XMax && p.Y >= YMin && p.Y <= YMax;
        }

        /// <summary>
        /// Squared distance from the point to the nearest point of the rectangle; 0 inside it.
        /// </summary>
        public double DistanceSquaredTo(Point2D p)
        {
            double dx = 0, dy = 0;
            if (p.X < XMin) dx = p.X - XMin;
            else if (p.X > XMax) dx = p.X - XMax;
            if (p.Y < YMin) dy = p.Y - YMin;
            else if (p.Y > YMax) dy = p.Y - YMax;
            return dx * dx + dy * dy;
        }
    }
}
