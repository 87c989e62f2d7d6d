using System;

namespace TeltaTro.MelsaNex.MiGeometry
{
	/// <summary>
	/// Represents a double precision rectangle
	/// </summary>
	public struct DRect
	{
		/// <summary>
		/// The X1 value (or west value)
		/// </summary>
        public double X1;

		/// <summary>
		/// The Y1 value (or south value)
		/// </summary>
		public double Y1;

		/// <summary>
		/// The X2 value (or east value)
		/// </summary>
		public double X2;

		/// <summary>
		/// The Y2 value (or north value)
		/// </summary>
        public double Y2;

		/// <summary>
		/// Initializes a new instance of the <see cref="DRect"/> struct.
		/// </summary>
		/// <param name="pnt1">The PNT1.</param>
		/// <param name="pnt2">The PNT2.</param>
		public DRect(DPoint pnt1, DPoint pnt2)
        {
            X1 = pnt1.X;
            Y1 = pnt1.Y;
            X2 = pnt2.X;
            Y2 = pnt2.Y;

            // After Sort, X1 <= X2 and Y1 <= Y2. PointInRect, RectInRect and RectOverlapsRect
            // depend on this. The fields are public, so later assignments can break it.
            Sort(); // sorts points
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="DRect"/> struct.
		/// </summary>
		/// <param name="x1Value">The x1 value.</param>
		/// <param name="y1Value">The y1 value.</param>
		/// <param name="x2Value">The x2 value.</param>
		/// <param name="y2Value">The y2 value.</param>
		public DRect(double x1Value, double y1Value, double x2Value, double y2Value)
        {
            X1 = x1Value;
            Y1 = y1Value;
            X2 = x2Value;
            Y2 = y2Value;

            Sort(); // sorts points
        }

		/// <summary>
		/// Gets the corners.
		/// </summary>
		/// <param name="points">The points.</param>
		public void GetCornersOfRect(DPoint[] points)
        {
            // The caller only receives corners when it passes an array of four or more elements.
            if(points == null || points.Length < 4)
                points = new DPoint[4];

            // Order: 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right. For example,
            // (0,0,2,1) gives (0,0), (0,1), (2,1), (2,0).
            points[0].X = points[1].X = X1; // left
            points[2].X = points[3].X = X2; // right

            points[0].Y = points[3].Y = Y1;	// bottom
            points[1].Y = points[2].Y = Y2;	// top
        }

		/// <summary>
		/// Corners of the rect
		/// </summary>
		/// <returns></returns>
		public DPoint[] Corners()
        {
            DPoint[] points = new DPoint[4];

            points[0].X = points[1].X = X1; // left
            points[2].X = points[3].X = X2; // right

            points[0].Y = points[3].Y = Y1; // bottom
            points[1].Y = points[2].Y = Y2; // top

            return points;
        }

		/// <summary>
		/// Returns the width of the rect (difference of X's)
		/// </summary>
		/// <returns></returns>
		public double Width()
        {
            // Abs keeps the width non-negative even when the fields were set unsorted.
            return Math.Abs(X2 - X1);
        }

		/// <summary>
		/// Returns and absolute height of the rect (difference of Y's)
		/// </summary>
		/// <returns></returns>
		public double Height()
        {
            // Abs keeps the height non-negative even when the fields were set unsorted.
            return Math.Abs(Y2 - Y1);
        }

		/// <summary>
		/// Sorts this instance.
		/// </summary>
		public void Sort()
        {
            double temp;

            if (X1 > X2)
            {
                temp = X1;
                X1 = X2;
                X2 = temp;
            }

            if (Y1 > Y2)
            {
                temp = Y1;
                Y1 = Y2;
                Y2 = temp;
            }
        }

		/// <summary>
		/// Checks if the point is inside the rect
		/// </summary>
		/// <param name="pnt">The PNT.</param>
		/// <returns></returns>
		public bool PointInRect(DPoint pnt)
        {
            // Inclusive on all four edges, so a corner point is inside.
            return pnt.X >= X1 && pnt.X <= X2 &&
                      pnt.Y >= Y1 && pnt.Y <= Y2;
        }

		/// <summary>
		/// Rects the in rect.
		/// </summary>
		/// <param name="rect">The rect.</param>
		/// <returns></returns>
		public bool RectInRect(DRect rect)
        {
            // True when this rect lies within rect, edges inclusive, so a rect is within itself.
            return
                (
                X1 >= rect.X1 &&
                X2 <= rect.X2 &&
                Y1 >= rect.Y1 &&
                Y2 <= rect.Y2
                );
        }

		/// <summary>
		/// Rects as special case the boundary line is considered within the confines
		/// </summary>
		/// <param name="rect">The rect.</param>
		/// <returns></returns>
		public bool RectOverlapsRect(DRect rect)
        {
            // Touching edges count as overlap. For example, (0,0,1,1) and (1,0,2,1) overlap.
            return
                (
                  X1 <= rect.X2 &&
                  X2 >= rect.X1 &&
                  Y1 <= rect.Y2 &&
                  Y2 >= rect.Y1
                );
        }
    }
}
