namespace TeltaTro.MelsaNex.Mws
{ 
  /// <summary>
  /// A 2 dimensional Coordinate
  /// </summary>
  public class MwsPoint
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public MwsPoint() { }

    /// <summary>
    /// Constructor with parameter initialization
    /// </summary>
    /// <param name="xVal">x - Coordinate</param>
    /// <param name="yVal">y - Coordinate</param>
    public MwsPoint(double xVal, double yVal)
    {
      // A plain mutable pair with no unit or coordinate system attached. The default constructor
      // leaves both values at 0.
      X = xVal;
      Y = yVal;
    }

    /// <summary>
    /// x - Coordinate
    /// </summary>
    public double X { get; set; }

    /// <summary>
    /// y - Coordinate
    /// </summary>
    public double Y { get; set; }
  };
}
