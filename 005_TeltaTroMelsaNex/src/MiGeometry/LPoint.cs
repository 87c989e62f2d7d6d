namespace TeltaTro.MelsaNex.MiGeometry
{
	/// <summary>
	/// Represents a long point, that is an int based X Y coordinate
	/// </summary>
	public struct LPoint
	{
		/// <summary>
		/// X coordinate value
		/// </summary>
        public int X;

		/// <summary>
		/// Y coordinate value
		/// </summary>
        public int Y;

		/// <summary>
		/// Initializes a new instance of the <see cref="LPoint"/> struct.
		/// </summary>
		/// <param name="xValue">The x value.</param>
		/// <param name="yValue">The y value.</param>
        public LPoint(int xValue, int yValue)
        {
            X = xValue;
            Y = yValue;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="LPoint"/> struct.
		/// </summary>
		/// <param name="xValue">The x value.</param>
		/// <param name="yValue">The y value.</param>
        public LPoint(double xValue, double yValue)
        {
            // Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, 2.4 gives 2. The cast is
            // unchecked, so values beyond the int range give no meaningful result.
            X = (int)(xValue > 0 ? xValue + 0.5 : xValue - 0.5);
            Y = (int)(yValue > 0 ? yValue + 0.5 : yValue - 0.5);
        }

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            return "{X=" + X.ToString() + ",Y=" + Y.ToString() + "}";
        }

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the hash code for this instance.
		/// </returns>
		public override int GetHashCode()
        {
            // XOR makes swapped coordinates hash alike, so (1,2) and (2,1) collide.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// Indicates whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
		{
            if (obj is LPoint)
            {
                LPoint other = (LPoint)obj;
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
		public static bool operator ==(LPoint lhs, LPoint rhs)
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
		public static bool operator !=(LPoint lhs, LPoint rhs)
        {
            return !(lhs.Equals(rhs));
        }
    }
}
