namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// represents in integer sized rectangle
    /// </summary>
	public struct LRect
	{
        /// <summary>
        /// The X1 value (or west value)
        /// </summary>
		public int X1;

        /// <summary>
        /// The Y1 value (or south value)
        /// </summary>
		public int Y1;

        /// <summary>
        /// The X2 value (or east value)
        /// </summary>
		public int X2;

        /// <summary>
        /// The Y2 value (or north value)
        /// </summary>
		public int Y2;

        /// <summary>
        /// Initializes a new instance of the <see cref="LRect"/> struct.
        /// </summary>
        /// <param name="x1Val">The x1 value.</param>
        /// <param name="y1Val">The y1 value.</param>
        /// <param name="x2Val">The x2 value.</param>
        /// <param name="y2Val">The y2 value.</param>
        public LRect(int x1Val, int y1Val, int x2Val, int y2Val)
        {
            X1 = x1Val;
            Y1 = y1Val;
            X2 = x2Val;
            Y2 = y2Val;

            // Ensures X1 <= X2 and Y1 <= Y2, the same invariant that DRect keeps.
            Sort(); // sorts points
        }

        /// <summary>
        /// Sorts this instance.
        /// </summary>
        public void Sort()
        {
            int temp;

            // Swaps each axis independently, so (5,1,2,4) becomes (2,1,5,4).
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
    }
}
