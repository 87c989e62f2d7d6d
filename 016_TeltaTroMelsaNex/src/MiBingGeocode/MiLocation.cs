/*
 * Plain holders for a geocoded result: a named place with a center point and a best-view rectangle
 * given by its south-west and north-east corners.
 */
namespace TeltaTro.MelsaNex.MiBingGeocode
{
    public class MiLocation
    {
        public MiLocation(string name, MiPoint center, MiRectangle bestview)
        {
            Name = name;
            Center = center;
            BestView = bestview;
        }

        public string Name { get; set; }
        public MiPoint Center { get; set; }
        /// <summary>
        /// Set only through the constructor, while Name and Center stay writable.
        /// </summary>
        public MiRectangle BestView { get; private set; }
    }

    public class MiPoint
    {
        /// <summary>
        /// BingGeocode fills X from the second value of each response pair and Y from the first.
        /// </summary>
        public MiPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class MiRectangle
    {
        public MiRectangle(MiPoint southWest, MiPoint northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }
        public MiPoint SouthWest { get; set; }
        public MiPoint NorthEast { get; set; }
    }
}
