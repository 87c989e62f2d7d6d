/*
 * Pairs a number with the paper unit it is measured in, so unit conversions can carry both
 * together.
 */
namespace TeltaTro.MelsaNex.Base
{
    public class DimensionedValue
    {
        public double Value { get; set; }
        public PaperUnits Units { get; set; }
        public DimensionedValue()
        {

        }
        public DimensionedValue(double value, PaperUnits units)
        {
            Value = value;
            Units = units;
        }
    }
}
