namespace TeltaTro.MelsaNex.MiGeometry
{
	/// <summary>
	/// Represents a double precision point.
	/// </summary>
	public struct DPoint
	{
		/// <summary>
		/// X coordinate value
		/// </summary>
        public double X;

		/// <summary>
		/// Y coordinate value
		/// </summary>
        public double Y;

		/// <summary>
		/// Initializes a new instance of the <see cref="DPoint"/> struct.
		/// </summary>
		/// <param name="xValue">The x value.</param>
		/// <param name="yValue">The y value.</param>
        public DPoint(double xValue, double yValue)
        {
            X = xValue;
            Y = yValue;
        }

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            // Double.ToString() uses the current culture, so the decimal separator can be a comma.
            return "{X=" + X.ToString() + ",Y=" + Y.ToString() + "}";
        }

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
        public override int GetHashCode()
        {
            // XOR makes swapped coordinates hash alike, so (1,2) and (2,1) collide. Equal points
            // always hash equal.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

		/// <summary>
		/// Indicates whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">An object to compare to this instance.</param>
		/// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is DPoint)
            {
                DPoint other = (DPoint)obj;
                // Exact comparison with no tolerance. A point containing NaN is never equal to
                // itself, so == returns false for it.
                return X == other.X && Y == other.Y;
            }

            return false;
        }

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="lhs">The LHS.</param>
		/// <param name="rhs">The RHS.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
        public static bool operator ==(DPoint lhs, DPoint rhs)
        {
            return lhs.Equals(rhs);
        }

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="lhs">The LHS.</param>
		/// <param name="rhs">The RHS.</param>
		/// <returns>
		/// The result of the operator.
		/// </returns>
        public static bool operator !=(DPoint lhs, DPoint rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
