using TeltaTro.RasterEngine.UI.PropertyGrid;
using Xunit;

namespace Tests.RasterPropertyGrid
{
    // The grid's number converters show double, float and decimal values through these roundings.
    public class NumberExtensionTests
    {
        [Fact]
        public void MidpointsRoundAwayFromZero()
        {
            Assert.Equal(3.0, 2.5.RoundedDoubleNumber());
            Assert.Equal(-3.0, (-2.5).RoundedDoubleNumber());
            Assert.Equal(0.13, 0.125.RoundedDoubleNumber(2));
            Assert.Equal(1.01m, 1.005m.RoundedDecimalNumber(2));
            Assert.Equal(3f, 2.5f.RoundedFloatNumber());
        }

        // A value no larger than one unit of the next digit is shown as it is rather than as zero.
        [Fact]
        public void ValuesBelowTheLastDigitAreNotRounded()
        {
            Assert.Equal(0.0005, 0.0005.RoundedDoubleNumber(2));
            Assert.Equal(-0.0005, (-0.0005).RoundedDoubleNumber(2));
            Assert.Equal(0.00005m, 0.00005m.RoundedDecimalNumber(3));
            Assert.Equal(0.0, 0.004.RoundedDoubleNumber(2));
        }
    }
}
