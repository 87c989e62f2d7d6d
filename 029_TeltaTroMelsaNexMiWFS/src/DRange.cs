/*
 * Immutable pair of double bounds with value equality: two ranges are equal only when both Min and
 * Max match, and == and != defer to Equals.
 */
namespace TeltaTro.MelsaNex.MiWFS
{
    public struct DRange
    {
        public readonly double Min;
        public readonly double Max;

        /// <summary>
        /// Integer bounds are widened to double, so new DRange(1, 5) equals new DRange(1.0, 5.0).
        /// </summary>
        public DRange(int minValue, int maxValue)
        {
            Min = minValue;
            Max = maxValue;
        }
        public DRange(double minValue, double maxValue)
        {
            Min = minValue;
            Max = maxValue;
        }

        public override string ToString()
        {
            return "{Min=" + Min.ToString() + ",Max=" + Max.ToString() + "}";
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes, so swapped bounds such as {1,5} and {5,1} hash alike even
            // though they are not equal.
            return Min.GetHashCode() ^ Max.GetHashCode();

        }

        public override bool Equals(object obj)
        {
            if (obj is DRange r)
            {
                if (Min.Equals(r.Min))
                    return Max.Equals(r.Max);

                return false;
            }

            return false;
        }

        public static bool operator ==(DRange lhs, DRange rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(DRange lhs, DRange rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
